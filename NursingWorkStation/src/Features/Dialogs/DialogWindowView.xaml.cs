/*
 * Code-behind for a dialog window that the user can drag with the left mouse button and that sends
 * key presses to the view model's Cancel and Select; SetViewModel fills the ViewModel property
 * from a dependency property change.
 */
using System.Windows;
using System.Windows.Input;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class DialogWindowView
    {
        public DialogWindowViewModel ViewModel
        {
            get;
            set;
        }

        public DialogWindowView()
        {
            InitializeComponent();
        }

        public void Move(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so this check guards the call.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CheckKeyPress(object sender, KeyEventArgs e)
        {
            // Return closes the dialog with true, and Cancel or Escape closes it with false; all
            // other keys are ignored.
            switch (e.Key)
            {
                case Key.Cancel:
                    ViewModel.Cancel();
                    break;
                case Key.Return:
                    ViewModel.Select();
                    break;
                case Key.Escape:
                    ViewModel.Cancel();
                    break;
            }
        }
        private void SetViewModel(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as-cast gives null when the new value is not a DialogWindowViewModel.
            ViewModel = e.NewValue as DialogWindowViewModel;
        }
    }
}
