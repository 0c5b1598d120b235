/*
 * A plain help entry of name, header and text that HelpView matches by name against on-screen
 * controls. The constructor sets empty strings, so no property starts null.
 */
namespace NursingWorkStation.Features.ContextHelp {
    public class HelpItem {
        #region Public Properties

        public string Name { get; set; }
        public string Header { get; set; }
        public string Content { get; set; }

        #endregion

        #region Constructors

        public HelpItem() {
            Name = string.Empty;
            Header = string.Empty;
            Content = string.Empty;
        }
        #endregion
    }
}
