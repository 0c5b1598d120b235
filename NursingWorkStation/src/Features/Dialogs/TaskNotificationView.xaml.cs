/*
 * Closes a notification popup after a delay: StartTimeout starts a timer, and on its first tick
 * ClosePopup stops and unhooks the timer and asks the DataContext view model to close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class TaskNotificationView : UserControl
    {
        public DispatcherTimer DispatcherTimer
        {
            get; set;
        }

        public TaskNotificationView()
        {
            InitializeComponent();
        }

        public void StartTimeout(double duration)
        {
            // Duration is in milliseconds, and each call replaces the timer held in the property.
            DispatcherTimer = new DispatcherTimer();
            DispatcherTimer.Interval = TimeSpan.FromMilliseconds(duration);
            DispatcherTimer.Tick += ClosePopup;
            DispatcherTimer.Start();
        }

        private void ClosePopup(object sender, EventArgs e)
        {
            DispatcherTimer.Stop();
            DispatcherTimer.Tick -= ClosePopup;
            // The cast throws if DataContext is not a TaskNotificationViewModel.
            TaskNotificationViewModel viewModel = (TaskNotificationViewModel)this.DataContext;
            viewModel.CloseNotification();
        }
    }
}
