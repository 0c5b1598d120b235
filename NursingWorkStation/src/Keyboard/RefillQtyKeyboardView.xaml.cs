/*
 * A draggable window that holds an on-screen keyboard and a text box, paired with a view model
 * that validates and returns the entered text. Presses from the keyboard control reach
 * KeyPressedEvent. There, Cancel and Return call the view model's Cancel and Complete, and every
 * other key is passed to KeyProcessing.ProcessKey along with the text box. OnLoad focuses and
 * selects the text box and reads the view model from DataContext, which the two closing keys rely
 * on. Complete runs the optional validator and keeps the window open when the text is rejected,
 * while Cancel restores the original text.
 */
using Caliburn.Micro;
using Raltavan.UI.Login.Keyboard.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VirtualKeyCode = Raltavan.UI.Login.Keyboard.LogicalKeys.VirtualKeyCode;
using Raltavan.UI.Login.Keyboard;
namespace NursingWorkStation.Keyboard
{
    public partial class RefillQtyKeyboardView : Window
    {
        #region Constructors

        public RefillQtyKeyboardView()
        {
            this.InitializeComponent();
            this.Keyboard.KeyPressedEvent += KeyPressedEvent;
        }
        #endregion

        #region Methods

        public RefillQtyKeyboardViewModel ViewModel { get; set; }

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
                    // Every other key, including ordinary characters, goes to KeyProcessing
                    // together with the Text box control.
                    KeyProcessing.ProcessKey(args, Text);
                    break;
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            Text.Focus();
            Text.SelectAll();
            // The as cast yields null when DataContext is not a RefillQtyKeyboardViewModel.
            ViewModel = DataContext as RefillQtyKeyboardViewModel;
        }
        private void Move(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down, so presses of other buttons are
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        #endregion
    }
    public class RefillQtyKeyboardViewModel : Screen, IKeyboard
    {
        #region Constructors

        public RefillQtyKeyboardViewModel(string title, string text, string watermark, int maximumLength, Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
        {
            // A null, empty or blank title falls back to the Entertext resource, which also
            // becomes DisplayName.
            if (string.IsNullOrWhiteSpace(title))
            {
                title = Properties.Resources.Entertext;
            }

            WindowTitle = new UIObservable<string>(title, 0);
            Text = new UIObservable<string>(text, changeAction, maximumLength);
            Watermark = new UIObservable<string>(watermark, 0);

            // The starting text is kept so that Cancel can report it as EnteredText.
            m_OriginalText = text;
            m_Validator = validator;
            DisplayName = title;
        }

        #endregion

        #region Properties

        public UIObservable<string> WindowTitle { get; set; }
        public UIObservable<string> Text { get; set; }
        public UIObservable<string> Watermark { get; set; }
        public string EnteredText { get; set; }
        private readonly string m_OriginalText;
        private readonly Func<string, KeyboardValidationResult> m_Validator;
        #endregion

        #region Methods

        public void Complete()
        {

            // Without a validator, any text is accepted.
            if (m_Validator != null)
            {
                KeyboardValidationResult validationResult = m_Validator(Text.Value);

                // On failure the warning shows the validator's message, and the method returns
                // without setting EnteredText or closing.
                if (validationResult.IsValid == false)
                {
                    Util.MsgBox.Show(validationResult.Message, Properties.Resources.InvalidData, MessageBoxButton.OK, Models.ColorAccent.Warning, "");
                    return;
                }
            }

            EnteredText = Text.Value;
            // EnteredText is assigned before closing, so it already holds the accepted text once
            // the window has closed with a true result.
            TryClose(true);
        }

        public void Cancel()
        {
            // Cancel discards edits: EnteredText gets the original text back, and the close passes
            // false.
            EnteredText = m_OriginalText;
            TryClose(false);
        }
        #endregion
    }
}
