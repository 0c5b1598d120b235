/*
 * Runs the application's startup: it reloads appSettings, applies the configured culture and
 * refuses to start if another instance already holds the named mutex. It then logs the version,
 * registers view assemblies with Caliburn.Micro and creates the bootstrapper that opens the first
 * window. When kiosk mode is configured it hides the taskbar and installs a keyboard hook, and a
 * process-exit handler shows the taskbar again. Any exception during startup is logged, shown in a
 * message box and ends the application. Culture and kiosk values are written to the shared
 * Facility singleton, where other code reads them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using NursingWorkStation.Features.Shell;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using NursingWorkStation.Properties;
using System.Globalization;
using Raltavan.UI.Login.Keyboard.LogicalKeys;
using FluentValidation;
using BRILEVIO.Data;

namespace NursingWorkStation
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Created already owned and kept in a field, so the named mutex stays referenced, and
        /// held, for the lifetime of the app.
        /// </summary>
        private Mutex myMutex;
        /// <summary>
        /// Stays null unless kiosk mode is on at startup.
        /// </summary>
        public KeyboardHook keyboardHook = null;
        private void AppStartUp(object sender, StartupEventArgs e)
        {
            try
            {
                // Rereads appSettings from disk so values edited since the last read are used
                // instead of a cached copy.
                ConfigurationManager.RefreshSection("appSettings");
                // Culture is set before the mutex check so the duplicate-instance message below is
                // shown in the configured language.
                SetLanguage();
                bool createdNew = false;
                // With initiallyOwned true, the first process creates and owns the name, and any
                // later process gets createdNew false.
                myMutex = new Mutex(true, "NursingWorkStation", out createdNew);
                if (!createdNew)
                {
                    MessageBox.Show(NursingWorkStation.Properties.Resources.An_instance_of_Nursing_WorkStation_is_running_already___);
                    Current.Shutdown();
                    return;
                }

                // to display application version in the logs
                BRILEVIONode.Instance.GetFileVersionInfo();
                Logging.Info("Starting Nursing WorkStation version {0}", BRILEVIONode.Instance.ApplicationVersion);

                // this line is required for custom resources to load; it's for localisation
                AssemblySource.Instance.Add(Assembly.GetAssembly(new ProgressWaitResult().GetType())); // this will give unit tests access to views
                AssemblySource.Instance.Add(Assembly.GetAssembly(new MoveObjectEvent(Directions.Down).GetType()));  // this will give intergration tests access to views

                // The constructor does all the work by showing the startup window, so the instance
                // is not stored.
                new AppBootstrapper();

                // Registered only after the instance check passes, so a rejected second instance
                // never runs the taskbar restore.
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

                // KioskMode() also records the flag on Facility as a side effect.
                if (KioskMode())
                {
                    Taskbar tb = new Taskbar();
                    tb.Hide();
                    keyboardHook = new KeyboardHook("BlockSystemKeys");
                }
            }
            catch (Exception ex)
            {
                ShowUserAnExceptionAndExit(ex);
            }
        }

        /// <summary>
        /// Reads DefaultCulture from appSettings and falls back to en-US when the key is missing or
        /// the read fails. It then gives the culture to the culture helper and applies it to the
        /// current thread's culture and UI culture. An unknown culture name makes the CultureInfo
        /// constructor throw, which reaches AppStartUp's catch and ends the app.
        /// </summary>
        private void SetLanguage()
        {
            Facility fa = Facility.Instance;
            try
            {
                fa.DefaultCulture = ConfigurationManager.AppSettings["DefaultCulture"] != null ? ConfigurationManager.AppSettings["DefaultCulture"] : "en-US";
            }
            catch (Exception ex)
            {
                fa.DefaultCulture = "en-US"; // set to default culture
                Logging.Error("Unable to get DefaultCulture from config file. Exception - " + ex.Message.ToString(), false);
            }

            BelnoNorCultureInfo.Initialize("NursingWorkStation.Properties.Resources", typeof(AppBootstrapper).Assembly, Facility.Instance.DefaultCulture, true);
            BelnoNorCultureInfo.Culture = Facility.Instance.DefaultCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(BelnoNorCultureInfo.Culture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(BelnoNorCultureInfo.Culture);
        }

        /// <summary>
        /// A non-empty user setting wins and means true only when it reads true in any letter case.
        /// Otherwise the appSettings KioskMode key is parsed with Convert.ToBoolean, and a missing
        /// key means false. An unparsable value such as yes throws, is logged and gives false. The
        /// result is stored on Facility and returned.
        /// </summary>
        private bool KioskMode()
        {
            Facility fac = Facility.Instance;
            try
            {
                string nwnKioskModeValue = Settings.Default["KioskMode"] as string;

                if (!String.IsNullOrEmpty(nwnKioskModeValue))
                {
                    if (nwnKioskModeValue.ToLower() == "true")
                    {
                        fac.KioskMode = true;
                    }
                    else
                    {
                        fac.KioskMode = false;
                    }
                }
                else
                    fac.KioskMode = ConfigurationManager.AppSettings["KioskMode"] != null ? Convert.ToBoolean(ConfigurationManager.AppSettings["KioskMode"]) : false;
            }
            catch (Exception ex)
            {
                fac.KioskMode = false; // set to default
                Logging.Error("Unable to get KioskMode from config file. Exception - " + ex.Message.ToString(), false);
            }
            return fac.KioskMode;
        }

        /// <summary>
        /// Runs at process exit whatever the kiosk setting, so the taskbar is shown even if it was
        /// never hidden.
        /// </summary>
        private void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Taskbar tb = new Taskbar();
            tb.Show();
            // Collect, run pending finalizers, then collect again to reclaim objects those
            // finalizers released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Logs the message and stack trace, shows the message and shuts down; AppStartUp's catch
        /// uses it.
        /// </summary>
        static void ShowUserAnExceptionAndExit(Exception ex)
        {
            Logging.Error(ex.Message);
            Logging.Info("Stack Trace:{0}{1}", Environment.NewLine, ex.StackTrace);
            MessageBox.Show(ex.Message, NursingWorkStation.Properties.Resources.Application_Error);
            if (Application.Current != null)
            {
                // Added condition to prevent exception if 'Application.Current' is null. Happens if there was crash on a start up.
                Application.Current.Shutdown();
            }
        }
    }
}
