/*
 * View model for a modal message box. The constructor copies the text, caption, button choice and
 * colour accent into bindable values. It also turns the MessageBoxButton choice into four flags,
 * at most one of them true, so the view shows the matching button group. Each button method stores
 * its MessageBoxResult in Result before calling TryClose, so a caller reads Result after the
 * dialog closes.
 */
using System.Windows;
using Caliburn.Micro;
using NursingWorkStation.Models;

namespace NursingWorkStation.Features.Dialogs
{
   public class MessageBoxViewModel : Screen
   {
      /// <summary>
      /// Leaves every bindable property null.
      /// </summary>
      public MessageBoxViewModel()
      {
      }

      /// <summary>
      /// errorCode defaults to empty when the caller passes none.
      /// </summary>
      public MessageBoxViewModel(string messageText, string caption, MessageBoxButton button, ColorAccent colorAccent, string errorCode = "")
      {
         MessageText = new UIObservable<string>(messageText);
         Caption = new UIObservable<string>(caption);
         DisplayName = caption; // So we can find this view by title
         Button = button;
         ColorAccent = colorAccent;
         ErrorCode = new UIObservable<string>(errorCode);

         // Button state flags for binding
         ButtonGroupOk = new UIObservable<bool>(button == MessageBoxButton.OK);
         // For example, with MessageBoxButton.YesNo only ButtonGroupYesNo is true and the other
         // three flags are false.
         ButtonGroupOkCancel = new UIObservable<bool>(button == MessageBoxButton.OKCancel);
         ButtonGroupYesNo = new UIObservable<bool>(button == MessageBoxButton.YesNo);
         ButtonGroupYesNoCancel = new UIObservable<bool>(button == MessageBoxButton.YesNoCancel);
      }

      public UIObservable<string> Caption { get; set; }
      public UIObservable<string> MessageText { get; set; }
      public UIObservable<string> ErrorCode { get; set; }
      public UIObservable<bool> ButtonGroupOk { get; set; }
      public UIObservable<bool> ButtonGroupOkCancel { get; set; }
      public UIObservable<bool> ButtonGroupYesNo { get; set; }
      public UIObservable<bool> ButtonGroupYesNoCancel { get; set; }
      public MessageBoxButton Button { get; set; }
      /// <summary>
      /// Holds the default MessageBoxResult.None until one of the button methods runs.
      /// </summary>
      public MessageBoxResult Result { get; set; }
      public ColorAccent ColorAccent { get; set; }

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
