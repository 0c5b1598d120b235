/*
 * Code-behind for a single discrepancy list row; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Discrepancies
{
    public partial class DiscrepanciesListItemView : UserControl
    {
        public DiscrepanciesListItemView()
        {
            InitializeComponent();
        }
    }
}
