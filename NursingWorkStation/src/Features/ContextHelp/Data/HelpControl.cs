/*
 * Holds one help entry: the name of the control it belongs to, a header and the help text. The
 * type is marked serializable.
 */
using System;

namespace NursingWorkStation.Features.ContextHelp.Data {
    [Serializable]
    public class HelpControl {
        #region Public Properties

        public string Name { get; set; }
        public string Header { get; set; }
        public string Content { get; set; }

        #endregion
    }
}
