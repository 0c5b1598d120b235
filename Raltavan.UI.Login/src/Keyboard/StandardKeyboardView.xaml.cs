/*
 * Hosts a general text entry dialog for an on-screen keyboard, bound to the
 * StandardKeyboardViewModel held in its DataContext. On-screen and physical keys route Cancel and
 * Return to the view model. Other on-screen keys edit the text box, and its text is then mirrored
 * into EnteredText. ViewModel is assigned in OnLoad, and the view model closes the window through
 * TryClose.
 */
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Infrastructure;
using Raltavan.UI.Login.Keyboard.Controls;

namespace Raltavan.UI.Login.Keyboard
{
    /// <summary>
    /// Interaction logic for StandardKeyboardView.xaml
    /// </summary>
    public partial class StandardKeyboardView : Window, IKeyboardView
    {
        public StandardKeyboardViewModel ViewModel { get; set; }

        public StandardKeyboardView()
        {
            InitializeComponent();
            Keyboard.KeyPressedEvent += KeyPressedEvent;
        }

        /// <summary>
        /// Cancel and Return end the dialog. Other keys are applied to the text box by
        /// KeyProcessing, and the result is copied to EnteredText after each key.
        /// </summary>
        void KeyPressedEvent(object sender, KeyPressedArgs args)
        {
            switch (args.VirtualKeyCode)
            {
                case LogicalKeys.VirtualKeyCode.Cancel:
                    ViewModel.Cancel();
                    break;

                case LogicalKeys.VirtualKeyCode.Return:
                    ViewModel.Complete();
                    break;

                default:
                    KeyProcessing.ProcessKey(args, Text);
                    ViewModel.EnteredText = Text.Text;
                    break;
            }
        }

        void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();
            ViewModel = DataContext as StandardKeyboardViewModel;
            ViewModel.View = this;
            // Limits the text box to the view model's MaximumLength.
            Text.MaxLength = ViewModel.MaximumLength;
        }

        void Move(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Escape and Cancel both cancel, and Return completes. Other keys go on to the text box.
        /// </summary>
        void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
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

        #region IKeyboardView Members

        public Window View { get; set; }

        /// <summary>
        /// The DialogResult value becomes the return of ShowDialog.
        /// </summary>
        public void TryClose(bool result)
        {
            DialogResult = result;
            Close();
        }

        #endregion
    }
}
