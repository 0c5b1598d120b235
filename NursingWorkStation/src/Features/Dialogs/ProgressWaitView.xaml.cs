/*
 * Code-behind for the progress wait control. It shows a wait cursor while active. Given a positive
 * timeout in milliseconds, it runs a dispatcher timer that reports expiry to its view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace NursingWorkStation.Features.Dialogs
{
   public partial class ProgressWaitView : UserControl
   {
      private DispatcherTimer m_Timeout;

      public ProgressWaitView()
      {
         InitializeComponent();
      }

      public ProgressWaitViewModel ViewModel { get; set; }

      // Set the time out
      public void SetTimeout(int timeout)
      {
         if (timeout > 0)
         {
            // The timeout is in milliseconds. A value of zero or less starts no timer, so the wait
            // must end another way.
            m_Timeout = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, timeout), DispatcherPriority.Background, TimedOut, Dispatcher);
            m_Timeout.Start();
         }
      }

      // A slice of time out
      private void TimedOut(object sender, EventArgs e)
      {
         // Stopping first makes the timer fire only once.
         m_Timeout.Stop();
         ViewModel.TimedOut();
      }

      // Set the wait cursor
      public void Start()
      {
         Mouse.OverrideCursor = Cursors.Wait;
      }

      // Restore the arrow cursor
      public void Stop()
      {
         Mouse.OverrideCursor = Cursors.Arrow;
      }
   }
}
