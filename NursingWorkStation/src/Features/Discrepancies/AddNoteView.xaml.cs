/*
 * Code-behind for the note entry control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Discrepancies
{
    public partial class AddNoteView : UserControl
    {
        public AddNoteView()
        {
            InitializeComponent();
        }
    }
}
