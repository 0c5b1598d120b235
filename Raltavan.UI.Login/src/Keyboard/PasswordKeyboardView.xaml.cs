/*
 * Hosts a password entry dialog for an on-screen keyboard, bound to the PasswordKeyboardViewModel
 * held in its DataContext. Keys from the on-screen keyboard and from the physical keyboard both
 * end in the view model's Cancel or Complete. Other on-screen keys edit the text box, and its text
 * is then copied into EnteredText. The key handlers rely on ViewModel, which OnLoad assigns. The
 * view model closes the window through TryClose.
 */
using System.Windows;
using System.Windows.Input;
using Raltavan.UI.Login.Infrastructure;
using Raltavan.UI.Login.Keyboard.Controls;

namespace Raltavan.UI.Login.Keyboard
{
    /// <summary>
    /// Interaction logic for PasswordKeyboardView.xaml
    /// </summary>
    public partial class PasswordKeyboardView : Window, IKeyboardView
    {
        public PasswordKeyboardViewModel ViewModel { get; set; }

        public PasswordKeyboardView()
        {
            InitializeComponent();
            Keyboard.KeyPressedEvent += KeyPressedEvent;
        }

        /// <summary>
        /// Cancel and Return end the dialog. Any other key is applied to the text box by
        /// KeyProcessing, and the resulting text is copied to EnteredText so the view model sees
        /// each edit.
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
            ViewModel = DataContext as PasswordKeyboardViewModel;
            ViewModel.View = this;
            // Caps typing at the length the caller gave the view model.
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
        /// Escape and Cancel both cancel, and Return completes. Every other key is left to the text
        /// box.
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

        /// <summary>
        /// Disables Cut and Copy on the password box so the entered text cannot reach the
        /// clipboard. Other commands keep their normal availability.
        /// </summary>
        void HandleCanExecuteForPasswordTextBox(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Copy)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Links a newly assigned view model back to this window as soon as DataContext changes. A
        /// null or other type is ignored.
        /// </summary>
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewmodel = e.NewValue as PasswordKeyboardViewModel;
            if (viewmodel != null)
                viewmodel.View = this;
        }

        #region IKeyboardView Members

        public Window View { get; private set; }

        /// <summary>
        /// Setting DialogResult before Close decides what ShowDialog returns to the caller.
        /// </summary>
        public void TryClose(bool result)
        {
            DialogResult = result;
            Close();
        }

        #endregion
    }
}
