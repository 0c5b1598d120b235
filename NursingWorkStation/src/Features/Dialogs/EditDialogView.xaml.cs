/*
 * Code-behind for the edit dialog window; Move lets the user drag the window while the left mouse
 * button is held.
 */
using System.Windows;
using System.Windows.Input;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class EditDialogView : Window
    {
        public EditDialogView()
        {
            InitializeComponent();
        }

        private void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
