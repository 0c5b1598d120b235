using System.Windows;

namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : Window
    {
        /// <summary>
        /// Hosts the WinForms ReportViewer inside WPF.
        /// </summary>
        public ReportView()
        {
            InitializeComponent();
        }
    }
}
