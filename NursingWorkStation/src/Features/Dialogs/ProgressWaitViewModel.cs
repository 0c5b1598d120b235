using System;
using Caliburn.Micro;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Dialogs
{
   /// <summary>
   /// Wait screen with an optional timeout and abort button; CompleteAction receives whether it
   /// timed out or was aborted.
   /// </summary>
   public class ProgressWaitViewModel : Screen
   {
      public ProgressWaitViewModel(string message, int maximumWait, bool userCanAbort, Action<ProgressWaitResult> onComplete)
      {
         // Setup default action to do when finished
         Message = message;
         MaximumWait = maximumWait;
         UserCanAbort = userCanAbort;
         CompleteAction = onComplete;
         WaitResult = new ProgressWaitResult();
         WaitResult.TimedOut = false;
         WaitResult.UserAborted = false;
      }

      public int MaximumWait { get; set; }
      public string Message { get; set; }
      public bool UserCanAbort { get; set; }
      public Action<ProgressWaitResult> CompleteAction { get; set; }
      public ProgressWaitResult WaitResult { get; set; }

      // Access to our view
      public ProgressWaitView View { get; set; }

      // Callback to wire up our view model to the our view
      protected override void OnViewLoaded(object view)
      {
         // The view is wired here because it exists only once loaded; a MaximumWait of zero or
         // less means no timeout.
         View = (ProgressWaitView) view;
         View.SetTimeout(MaximumWait);
         View.Start();
         View.ViewModel = this;
         base.OnViewLoaded(view);
      }

      // User abort
      public void Abort()
      {
         WaitResult.UserAborted = true;
         Close();
      }

      // Take a slice of failure and timed out
      public void TimedOut()
      {
         if (WaitResult.UserAborted)
         {
            return;
         }
         WaitResult.TimedOut = true;
         Close();
      }

      // Close the view
      public void Close()
      {
         // The cursor is restored and the screen closed before the callback runs, so the callback
         // may open other dialogs.
         View.Stop();
         TryClose();
         if (CompleteAction != null)
         {
            CompleteAction(WaitResult);
         }
      }
   }
}
