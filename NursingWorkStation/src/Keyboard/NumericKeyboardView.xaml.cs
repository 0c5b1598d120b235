/*
 * Code-behind for a numeric keyboard window. Each on-screen key goes to the view model for Cancel
 * or Return and to KeyProcessing for all other editing of the Text box. Physical Cancel and Escape
 * cancel and Return completes, while other physical keys are left to the text box itself.
 */
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public partial class NumericKeyboardView
    {
        public NumericKeyboardView()
        {
            InitializeComponent();
            // NumberKeyboard exists only after InitializeComponent, so the subscription has to
            // come after that call.
            NumberKeyboard.KeyPressedEvent += KeyPressedEvent;
        }

        public NumericKeyboardViewModel ViewModel { get; set; }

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
        /// ViewModel is null until the window loads, or if DataContext is not a
        /// NumericKeyboardViewModel. With all the text selected, the first key typed replaces the
        /// starting value.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();

            ViewModel = DataContext as NumericKeyboardViewModel;
        }

        /// <summary>
        /// Moves the window while the left mouse button is held.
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
    }
}
