/*
 * Describes the help for one window: its name, the help entries for controls placed directly on
 * it, and one nested group per user control. The constructor sets an empty name and empty lists,
 * so none of them starts null.
 */
using System;
using System.Collections.Generic;

namespace NursingWorkStation.Features.ContextHelp.Data {
    [Serializable]
    public class HelpWindow {
        #region Public Properties

        public string Name { get; set; }
        public List<HelpControl> Controls { get; set; }
        public List<HelpUserControl> UserControls { get; set; }

        #endregion

        #region Constructors

        public HelpWindow() {
            Name = string.Empty;
            Controls = new List<HelpControl>();
            UserControls = new List<HelpUserControl>();
        }

        #endregion
    }
}
