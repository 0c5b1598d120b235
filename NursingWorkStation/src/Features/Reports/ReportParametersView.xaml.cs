/*
 * Code-behind for the report parameters view; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Reports
{
    public partial class ReportParametersView : UserControl
    {
        public ReportParametersView()
        {
            InitializeComponent();
        }
    }
}
