/*
 * Holds a notification message and a display time in milliseconds; once the view loads, it starts
 * the view's timeout, and the timer's tick later calls CloseNotification.
 */
using Caliburn.Micro;

using System.Windows.Threading;

namespace NursingWorkStation.Features.Dialogs
{
    public class TaskNotificationViewModel : Screen
    {
        public string Message
        {
            get; set;
        }

        public int Duration
        {
            get; set;
        }

        public TaskNotificationViewModel(string message, int duration)
        {
            Message = message;
            Duration = duration;
        }

        public TaskNotificationViewModel(string message)
        {
            Message = message;
            // The default display time of 1200 milliseconds is 1.2 seconds.
            Duration = 1200;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // The cast throws if the loaded view is not a TaskNotificationView.
            TaskNotificationView viewToLoad = (TaskNotificationView)view;
            viewToLoad.StartTimeout(Duration);
        }

        public void CloseNotification()
        {
            TryClose();
        }
    }
}
