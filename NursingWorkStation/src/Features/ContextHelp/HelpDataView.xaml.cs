/*
 * Shows help text in a popup window by copying the given string into the HelpContextView text
 * element.
 */
using System;
using System.Windows;
using BRILEVIO.Log;

namespace NursingWorkStation.Features.ContextHelp {
    /// <summary>
    /// Interaction logic for HelpDataView.xaml
    /// </summary>
    public partial class HelpDataView {
        #region Constructors

        public HelpDataView(string helpFile) {
            InitializeComponent();

            // Null or empty text leaves the element as the markup defines it. An exception while
            // setting the text is logged by its message and not rethrown.
            if (!String.IsNullOrEmpty(helpFile)) {
                try {
                    HelpContextView.Text = helpFile;
                }
                catch (Exception ex) {
                    Logging.Error(ex.Message);
                }
            }
        }
        #endregion
    }
}
