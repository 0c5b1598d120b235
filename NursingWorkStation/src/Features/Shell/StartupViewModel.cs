/*
 * Runs one application startup step behind a message and decides whether startup continues. Start
 * awaits StartupTask, or pauses 1.5 seconds when none is given. On success it calls ContinueWith,
 * unsubscribes and closes; a result with HasError shows its message and error code and closes
 * without continuing. While subscribed, any Exception published on the aggregator shows an error
 * box and ends the process.
 */
using Caliburn.Micro;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using System;
using System.Threading.Tasks;



namespace NursingWorkStation.Features.Shell
{
    public class StartupViewModel : Screen, Caliburn.Micro.IHandle<Exception>
    {
        public UIObservable<string> Message { get; set; }

        public string ApplicationName { get; set; }

        /// <summary>
        /// A function that when invoked does nothing but return a StartupResult object
        /// This is how we check the BRILEVIO system starts up. Think of login or reading of settings
        /// </summary>
        /// <value>The startup task.</value>
        public Func<Task<StartupResult>> StartupTask { get; set; }

        /// <summary>
        /// Starts as a no-error result, so it is never null even when no task runs.
        /// </summary>
        public StartupResult Result { get; set; }

        protected Action ContinueWith { get; set; }

        public StartupViewModel(string applicationName, string message, Func<Task<StartupResult>> startupTask, Action continueWith)
        {
            ApplicationName = applicationName;
            Message = new UIObservable<string>(message);
            EventAggregation.Subscribe(this);
            StartupTask = startupTask;
            Result = new StartupResult { HasError = false };
            ContinueWith = continueWith;
        }

        /// <summary>
        /// After showing the source and message, ends the process with exit code 1.
        /// </summary>
        public void Handle(Exception ex)
        {
            MsgBox.Show(string.Format("{0}{1}{2}", ex.Source, Environment.NewLine, ex.Message),
                                        Properties.Resources.Application_Startup_Failed,
                                        ColorAccent.Error);

            Environment.Exit(1);
        }

        public async void Start()
        {
            // this means there's no actual task to run.. just wait
            if (StartupTask == null) await Wait(1500);
            else
            {
                Result = await StartupTask();
                if (Result.HasError)
                {
                    // An empty or whitespace message is replaced by the contact-support text.
                    if (String.IsNullOrWhiteSpace(Result.Message)) Result.Message = Properties.Resources.Please_contact_support;
                    MsgBox.Show(Result.Message, Properties.Resources.Application_Startup_Failed, ColorAccent.Error, Result.ErrorCode);
                    TryClose();
                    return;
                }
            }
            ContinueWith();
            EventAggregation.Unsubscribe(this);
            TryClose();
        }

        public static Task Wait(int time)
        {
            // Sleeps on a thread-pool thread, so the awaiting UI thread is not blocked.
            return Task.Run(() => System.Threading.Thread.Sleep(time));
        }
    }
}
