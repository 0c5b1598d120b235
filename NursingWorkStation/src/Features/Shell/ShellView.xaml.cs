/*
 * Main application window that keeps a clock on screen, watches for user inactivity and turns its
 * navigation buttons into events on the shared aggregator. Two dispatcher timers drive it. One
 * polls system idle time every 5 seconds and publishes InactivityTimeoutEvent once idle time
 * passes the configured timeout; the other refreshes the time and date every 15 seconds.
 * Subscribing in the constructor lets other parts of the program restart the inactivity timer or
 * move keyboard focus to a named text box. The Settings element is shown only while Reports is the
 * chosen section.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Caliburn.Micro;
using NursingWorkStation.Util;
using NursingWorkStation.Features.Reports;
using NursingWorkStation.Features.Users;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Shell
{
    public partial class ShellView : Window, Caliburn.Micro.IHandle<SetFocusEvent>, Caliburn.Micro.IHandle<InactivityTimeoutChangedEvent>, Caliburn.Micro.IHandle<InactivityTimeoutRestartTimerEvent>
    {
        private readonly DispatcherTimer m_InactivityTimer;
        private readonly DispatcherTimer m_UpdateScreenTimer;
        int m_InactivityTimeoutInSeconds = 120;
        InactivityTimeoutModes m_InactivityTimeoutMode = InactivityTimeoutModes.Default;

        public ShellView()
        {
            InitializeComponent();

            Department dept = Facility.Instance.GetCurrentDepartment();

            // A preconfigured workstation with a current department takes its timeout from that
            // department and otherwise from the facility. The 120 seconds set on the field is
            // replaced here either way.
            if (Facility.Instance.IsBRILEVIOPreConfigured && dept != null)
                m_InactivityTimeoutInSeconds = dept.BRILEVIOTimeOut;
            else
                m_InactivityTimeoutInSeconds = Facility.Instance.BRILEVIOTimeOut;

            m_UpdateScreenTimer = new DispatcherTimer(DispatcherPriority.Normal);
            // At SystemIdle priority this tick runs only when the dispatcher has no
            // higher-priority work queued, so the check does not hold up input or rendering.
            m_InactivityTimer = new DispatcherTimer(DispatcherPriority.SystemIdle);
            m_InactivityTimer.Tick += InactivityCheck;
            m_InactivityTimer.Interval = TimeSpan.FromSeconds(5);
            m_InactivityTimer.Start();

            StartUpdateTimer();

            //Initial Check
            UpdateCheck(null, null);

            // Subscribing only after both timers are created means a restart message never finds
            // the inactivity timer unset.
            EventAggregation.Subscribe(this);

            Settings.Visibility = Visibility.Collapsed;
        }

        private void InactivityCheck(object sender, EventArgs e)
        {
            // With a 120-second timeout, 125 seconds without input passes the strictly greater
            // test, while exactly 120 does not. Because polling happens every 5 seconds, the event
            // can arrive up to about 5 seconds after the limit. Each later tick that still finds
            // the user idle publishes it again.
            var idleTime = IdleTime.GetIdleTime();

            if (idleTime.IdleTime.TotalSeconds > m_InactivityTimeoutInSeconds)
            {
                m_InactivityTimer.Start();
                EventAggregation.Publish(new InactivityTimeoutEvent());
            }
        }

        public void Handle(InactivityTimeoutChangedEvent message)
        {
        }

        public void Handle(InactivityTimeoutRestartTimerEvent message)
        {
            // restarts the timer for inactivity timeout that could have been disabled
            m_InactivityTimer.Start();
        }

        public void Handle(SetFocusEvent message)
        {
            if (message.ElementName == null) return;
            // FindLogicalNode matches by element Name through the logical tree. Anything found
            // that is not a TextBox is left unfocused.
            var c = LogicalTreeHelper.FindLogicalNode(this, message.ElementName);
            if (c != null)
            {
                if (c is TextBox continueTextBox)
                {
                    _ = continueTextBox.Focus();
                }
            }
        }

        private void UpdateCheck(object sender, EventArgs e)
        {
            // The date uses the current department's pattern, falling back to the resource pattern
            // when there is no facility or no current department.
            CurrentTime.Text = DateTime.Now.ToString(Properties.Resources.hhmmtt);

            Facility facility = Facility.Instance;
            Department dept = null;

            if (facility != null)
            {
                dept = facility.GetCurrentDepartment();
                if (dept != null)
                {
                    CurrentDate.Text = DateTime.Now.ToString(dept.DateFormat);
                    return;
                }
            }

            CurrentDate.Text = DateTime.Now.ToString(Properties.Resources.MMddyyyy);
        }

        private void SetLoaded(object sender, RoutedEventArgs e)
        {
            EventAggregation.Publish(new WindowLoadedEvent());
        }

        private void ExitApp(object sender, RoutedEventArgs e)
        {
            EventAggregation.Publish(new CloseApplicationEvent());
        }

        private void StartUpdateTimer()
        {
            m_UpdateScreenTimer.Interval = TimeSpan.FromSeconds(15);
            m_UpdateScreenTimer.Tick += UpdateCheck;
            m_UpdateScreenTimer.Start();
        }

        private void CheckKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Prior)
            {
            }
        }

        private void CheckKeyDown(object sender, KeyEventArgs e)
        {
            //prevent Alt+F4 from closing the window
            if ((e.Key == Key.System) && (e.SystemKey == Key.F4))
            {
                // Alt+F4 arrives as Key.System, with the real key in SystemKey. It is swallowed
                // only when no debugger is attached, so the window can still be closed that way
                // while debugging.
                if (!System.Diagnostics.Debugger.IsAttached)
                {
                    e.Handled = true;
                }
            }
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
        }

        private void DragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void PatientList_Click(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
            EventAggregation.Publish(new ShellButtonEvent(ShellButtonEvent.ButtonType.Patients));
        }

        private void Reports_Click(object sender, RoutedEventArgs e)
        {
            // Reports is the one section that shows the Settings element; every other button
            // collapses it before publishing its ShellButtonEvent.
            Settings.Visibility = Visibility.Visible;
            EventAggregation.Publish(new ShellButtonEvent(ShellButtonEvent.ButtonType.Reports));
        }

        private void Users_Click(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
            EventAggregation.Publish(new ShellButtonEvent(ShellButtonEvent.ButtonType.Users));
        }

        private void Discrepancies_Click(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
            EventAggregation.Publish(new ShellButtonEvent(ShellButtonEvent.ButtonType.Discrepancies));
        }

        /// <summary>
        /// These handlers only change Settings visibility and publish nothing.
        /// </summary>
        private void PatientList_Click_1(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
        }

        private void Reports_OnClick(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Visible;
        }

        private void Users_OnClick(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
        }

        private void Discrepancies_OnClick(object sender, RoutedEventArgs e)
        {
            Settings.Visibility = Visibility.Collapsed;
        }

        private void MinimizeApp(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}
