/*
 * Code-behind for a password keyboard window. On-screen Cancel and Return go to the view model,
 * and every other on-screen key goes to KeyProcessing, which edits the Text box. Physical Cancel,
 * Escape and Return are mapped the same way. A CanExecute handler stops the Cut and Copy commands
 * on the password text box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public partial class PasswordKeyboardView 
    {
        public PasswordKeyboardView()
        {
            InitializeComponent();
            // Keyboard here is the named keyboard element that InitializeComponent creates, so the
            // subscription has to follow that call.
            Keyboard.KeyPressedEvent += KeyPressedEvent;
    }

        public PasswordKeyboardViewModel ViewModel { get; set; }

        private void KeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;
                case VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;
                default:
                    KeyProcessing.ProcessKey(args, Text);
                    break;
            }
        }

        /// <summary>
        /// Until this runs, ViewModel is null, and it stays null if DataContext is another type.
        /// Selecting all lets the first key typed replace the starting text.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();

            ViewModel = DataContext as PasswordKeyboardViewModel;
        }

        /// <summary>
        /// Moves the window while the left button is held.
        /// </summary>
        private void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Cancel:
                    ViewModel.Cancel();
                    break;
                case Key.Return:
                    ViewModel.Complete();
                    break;
                case Key.Escape:
                    ViewModel.Cancel();
                    break;
            }
        }

        /// <summary>
        /// Cut and copy are not allowed on the password text box
        /// </summary>
        private void HandleCanExecuteForPasswordTextBox(object sender, CanExecuteRoutedEventArgs e)
        {
            // Marking the query Handled stops it routing further, so Cut and Copy stay disabled.
            // Every other command, including Paste, is left to normal handling.
            if (Equals(e.Command, ApplicationCommands.Cut) || Equals(e.Command, ApplicationCommands.Copy))
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }
    }
}
