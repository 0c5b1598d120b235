/*
 * Splash window that checks every 1.5 seconds for its view model and, once one is present, stops
 * the timer and calls Start on it.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace NursingWorkStation.Features.Shell
{
    public partial class StartupView : Window
    {
        private readonly DispatcherTimer m_StartupTimer;

        public StartupView()
        { 
            InitializeComponent();
            m_StartupTimer = new DispatcherTimer(DispatcherPriority.Normal);
            m_StartupTimer.Interval = TimeSpan.FromMilliseconds(1500);
            m_StartupTimer.Tick += StartProcess;
            m_StartupTimer.Start();
        }

        protected StartupViewModel ViewModel { get; set; }

        private void StartProcess(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                m_StartupTimer.Stop();
                ViewModel.Start();
            }
        }

        /// <summary>
        /// A new value that is not a StartupViewModel leaves ViewModel null, so the timer keeps
        /// ticking without starting anything.
        /// </summary>
        private void SetViewModel(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModel = e.NewValue as StartupViewModel;
        }
    }
}
