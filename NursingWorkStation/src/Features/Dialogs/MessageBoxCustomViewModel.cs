/*
 * Holds what a custom message box shows and the answer the user gave. The constructor turns the
 * MessageBoxButton choice into four boolean flags the view can bind to. Each button method stores
 * a MessageBoxResult before closing, so the caller reads Result after the window is gone.
 */
using System.Windows;
using Caliburn.Micro;
using NursingWorkStation.Models;

namespace NursingWorkStation.Features.Dialogs
{
    public class MessageBoxCustomViewModel : Screen
    {
        public MessageBoxCustomViewModel()
        {
        }

        public MessageBoxCustomViewModel(string messageText, string caption, MessageBoxButton button,
            ColorAccent colorAccent, bool custom, string errorCode = "")
        {
            MessageText = new UIObservable<string>(messageText);
            Caption = new UIObservable<string>(caption);
            // Under Caliburn.Micro, DisplayName doubles as the window title, so it mirrors the
            // caption.
            DisplayName = caption;
            Button = button;
            ColorAccent = colorAccent;
            ErrorCode = new UIObservable<string>(errorCode);
            // Each flag compares against one button set; for YesNo only ButtonGroupYesNo is true
            // and the other three are false.
            ButtonGroupOk = new UIObservable<bool>((button == MessageBoxButton.OK));
            ButtonGroupOkCancel = new UIObservable<bool>((button == MessageBoxButton.OKCancel));
            ButtonGroupYesNo = new UIObservable<bool>((button == MessageBoxButton.YesNo));
            ButtonGroupYesNoCancel = new UIObservable<bool>((button == MessageBoxButton.YesNoCancel));
        }

        #region Data Members

        public UIObservable<string> Caption { get; set; }
        public UIObservable<string> MessageText { get; set; }
        public UIObservable<string> ErrorCode { get; set; }
        public UIObservable<bool> ButtonGroupOk { get; set; }
        public UIObservable<bool> ButtonGroupOkCancel { get; set; }
        public UIObservable<bool> ButtonGroupYesNo { get; set; }
        public UIObservable<bool> ButtonGroupYesNoCancel { get; set; }
        public MessageBoxButton Button { get; set; }
        /// <summary>
        /// Stays MessageBoxResult.None, the enum's default, if the box closes without any button
        /// method running.
        /// </summary>
        public MessageBoxResult Result { get; set; }
        public ColorAccent ColorAccent { get; set; }
        #endregion

        public void Ok()
        {
            Result = MessageBoxResult.OK;
            TryClose();
        }

        public void Cancel()
        {
            Result = MessageBoxResult.Cancel;
            TryClose();
        }

        public void Yes()
        {
            Result = MessageBoxResult.Yes;
            TryClose();
        }

        public void No()
        {
            Result = MessageBoxResult.No;
            TryClose();
        }
    }
}
