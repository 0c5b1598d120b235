/*
 * A keyboard window for general text entry, whose view model only forwards its arguments to
 * QWERTYKeyboardViewModel. On-screen Cancel and Return keys call the view model's Cancel and
 * Complete, and other keys go to KeyProcessing.ProcessKey along with the text box. The window also
 * handles physical key presses in OnKeyDown, where Escape cancels as well.
 */
using Raltavan.UI.Login.Keyboard.Controls;
using System;
using System.Windows;
using System.Windows.Input;
using VirtualKeyCode = Raltavan.UI.Login.Keyboard.LogicalKeys.VirtualKeyCode;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public partial class StandardKeyboardView : Window
    {
        #region Constructors

        public StandardKeyboardView()
        {
            this.InitializeComponent();
            this.Keyboard.KeyPressedEvent += KeyPressedEvent;
        }
        #endregion

        #region Methods

        public StandardKeyboardViewModel ViewModel { get; set; }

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

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();
            // ViewModel is null if DataContext is not a StandardKeyboardViewModel, so both key
            // handlers depend on OnLoad having run with the right data context.
            ViewModel = DataContext as StandardKeyboardViewModel;
        }

        private void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Cancel and Escape both cancel, and Return completes. Every other physical key is
            // left to default handling, since e.Handled is never set.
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
                default:
                    break;
            }
        }

        #endregion
    }
    public class StandardKeyboardViewModel : QWERTYKeyboardViewModel
    {
        #region Constructors

        /// <summary>
        /// All six arguments go unchanged to the base constructor.
        /// </summary>
        public StandardKeyboardViewModel(string title, string text, string watermark, int maximumLength, Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
            : base(title, text, watermark, maximumLength, validator, changeAction) { }

        #endregion
    }
}
