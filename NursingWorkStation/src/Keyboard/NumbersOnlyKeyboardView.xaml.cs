/*
 * Code-behind for a number-entry keyboard window. It sends each on-screen key press either to its
 * view model or to KeyProcessing, which edits the Text box. Cancel on the on-screen keyboard, or
 * Cancel or Escape on a physical keyboard, calls ViewModel.Cancel, and Return calls
 * ViewModel.Complete. Every other on-screen key edits the box, and other physical keys are left to
 * the text box.
 */
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Keyboard.Controls;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public partial class NumbersOnlyKeyboardView
    {
        public NumbersOnlyKeyboardView()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, because that call creates the named
            // NumberKeyboard element.
            NumberKeyboard.KeyPressedEvent += KeyPressedEvent;
        }

        public NumbersOnlyKeyboardViewModel ViewModel { get; set; }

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
        /// ViewModel stays null until this runs, and stays null if DataContext is another type.
        /// Selecting all means the first key typed replaces the whole starting value.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();

            ViewModel = DataContext as NumbersOnlyKeyboardViewModel;
        }

        /// <summary>
        /// Dragging with the left button held moves the window.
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
