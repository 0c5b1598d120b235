/*
 * Code-behind for the custom message box. Once loaded, it caches its DataContext as the view
 * model, and each button click forwards to the matching view model method, which records the
 * result and closes.
 */
using System.Windows.Input;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class MessageBoxCustomView
    {
        private MessageBoxCustomViewModel m_ViewModel;

        public MessageBoxCustomView()
        {
            InitializeComponent();
        }

        public void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Ok(object sender, System.Windows.RoutedEventArgs e)
        {
            m_ViewModel.Ok();
        }

        private void Yes(object sender, System.Windows.RoutedEventArgs e)
        {
            m_ViewModel.Yes();
        }

        private void No(object sender, System.Windows.RoutedEventArgs e)
        {
            m_ViewModel.No();
        }

        private void Cancel(object sender, System.Windows.RoutedEventArgs e)
        {
            m_ViewModel.Cancel();
        }

        private void OnLoad(object sender, System.Windows.RoutedEventArgs e)
        {
            // The click handlers depend on this cached reference, so it stays null if the
            // DataContext is some other type.
            m_ViewModel = DataContext as MessageBoxCustomViewModel;
            DefaultButton.Focus();
        }
    }
}
