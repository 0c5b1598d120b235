/*
 * Groups the help entries for one user control under its name. The constructor starts with an
 * empty name and an empty list, so entries can be added without a null check.
 */
using System;
using System.Collections.Generic;

namespace NursingWorkStation.Features.ContextHelp.Data {
    [Serializable]
    public class HelpUserControl {
        #region Public Properties
        public string Name { get; set; }
        public List<HelpControl> Controls { get; set; }
        #endregion

        #region Constructors
        public HelpUserControl() {
            Name = string.Empty;
            Controls = new List<HelpControl>();
        }
        #endregion
    }
}
