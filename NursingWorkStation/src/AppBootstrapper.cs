/*
 * Builds the startup sequence: the bootstrapper's constructor opens a progress window whose view
 * model is handed DbConnect as its work and a callback that opens the shell window. DbConnect runs
 * on a thread-pool thread and fills the Facility and node singletons with host name, culture,
 * database server, port, SID, protocol and two numeric limits. Each value comes from user settings
 * first, then appSettings, then a built-in default. It then either checks for this computer's
 * department or runs the non-preconfigured setup, and reports any failure in a StartupResult
 * instead of throwing. Unhandled dispatcher exceptions are shown to the user and end the app.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using NursingWorkStation.Features.Shell;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using NursingWorkStation.Properties;
using Binding = System.Windows.Data.Binding;


namespace NursingWorkStation
{
    public class AppBootstrapper : Bootstrapper
    {
        /// <summary>
        /// useApplication: true makes the base bootstrapper attach to the running WPF Application,
        /// which is how OnUnhandledException below is reached.
        /// </summary>
        public AppBootstrapper()
            : base(useApplication: true)
        {
            try
            {
                var windowManager = new WindowManager();

                // Passes a title, a checking message with the application version, the DbConnect
                // task factory and the callback that opens ShellViewModel; StartupViewModel
                // decides when these run.
                var progressVM = new StartupViewModel(
                    Resources.Nursing_WorkStation,
                    Resources.Checking_Database_BRILEVIO + " " + BRILEVIONode.Instance.ApplicationVersion, /*Message*/
                    DbConnect, /*BRILEVIO Database Connection Task*/
                    () => windowManager.ShowWindow(new ShellViewModel())); /*Action*/

                // Only the progress window is opened here; the shell window appears through the
                // callback above.
                windowManager.ShowWindow(progressVM);
            }
            catch (Exception ex)
            {
                ShowUserAnExceptionAndExit(ex);
            }
        }

        /// <summary>
        /// Unlike the App version, this one shows the message without logging it first.
        /// </summary>
        static void ShowUserAnExceptionAndExit(Exception ex)
        {
            MessageBox.Show(ex.Message, Resources.Application_Error);
            if (Application.Current != null)
            {
                // Added condition to prevent exception if 'Application.Current' is null. Happens if there was crash on a start up.
                Application.Current.Shutdown();
            }
        }

        protected override void OnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ShowUserAnExceptionAndExit(e.Exception);
            // Marking the exception handled stops the dispatcher from ending the process itself,
            // leaving shutdown to the call above.
            e.Handled = true;
        }

        /// <summary>
        /// Every exception inside the body is caught below and turned into a result with HasError
        /// true, so callers inspect the result instead of catching.
        /// </summary>
        public Task<StartupResult> DbConnect()
        {
            return Task.Run(() =>
            {
                // Starts as success; only the outer catch changes it.
                var result = new StartupResult { HasError = false };
                try
                {
                    ConfigurationManager.RefreshSection("appSettings");
                    // The machine name is the fallback and stays if the HOST block below throws.
                    BRILEVIONode.Instance.ComputerName = Environment.MachineName;
                    // Bugfix 100233: Corporate Multi-user: Multi-User login is taking 23 seconds to locate the Nursing WorkStation Computer.
                    // Moved 49 lines of code from 'Shell\StartupViewModel.cs' to here to get all database values asychronusly on app start.

                    //If client ComputerName entry is non-existent in General.config, use default ComputerName of machine.
                    try
                    {
                        // A non-empty user setting HOST takes precedence over appSettings.
                        string nwnNodeValue = Settings.Default["HOST"] as string;

                        if (!String.IsNullOrEmpty(nwnNodeValue))
                        {
                            BRILEVIONode.Instance.ComputerName = nwnNodeValue;
                        }
                        else
                        {
                            BRILEVIONode.Instance.ComputerName = ConfigurationManager.AppSettings["HOST"].ToString() != null ? ConfigurationManager.AppSettings["HOST"] : "";
                            // The literal NWSHOSTNAME in appSettings is treated as unset and
                            // replaced by the machine name.
                            if (BRILEVIONode.Instance.ComputerName == "NWSHOSTNAME")
                                BRILEVIONode.Instance.ComputerName = Environment.MachineName;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Error("Unable to load NodeName from config file. Exception - " + ex.Message.ToString(), false);
                    }

                    // Repeats the DefaultCulture read from App.SetLanguage with the same fallback;
                    // both write the same Facility property.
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

                    // Each following setting uses the same scheme: assign the default, then try
                    // the non-empty user setting, else the appSettings key, else the default. On
                    // any exception the default is restored and logged, so one bad value never
                    // stops the others.
                    fa.DBServer = "medsvr";
                    try
                    {
                        string nwnDBServerValue = Settings.Default["DBServer"] as string;

                        if (!String.IsNullOrEmpty(nwnDBServerValue))
                        {
                            fa.DBServer = nwnDBServerValue;
                        }
                        else
                        {
                            fa.DBServer = ConfigurationManager.AppSettings["DBServer"] != null ? ConfigurationManager.AppSettings["DBServer"] : "medsvr";
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.DBServer = "medsvr";
                        Logging.Error("Unable to load Database server name from config file. Exception - " + ex.Message.ToString());
                    }
                    Logging.Info("DBServer = " + fa.DBServer);

                    fa.DBPort = "1521";
                    try
                    {
                        string nwnDBPortValue = Settings.Default["DBPort"] as string;

                        if (!String.IsNullOrEmpty(nwnDBPortValue))
                        {
                            fa.DBPort = nwnDBPortValue;
                        }
                        else
                        {
                            fa.DBPort = ConfigurationManager.AppSettings["DBPort"] != null ? ConfigurationManager.AppSettings["DBPort"] : "1521";
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.DBPort = "1521";
                        Logging.Error("Unable to load Database server port from config file. Exception - " + ex.Message.ToString());
                    }
                    Logging.Info("DBPort = " + fa.DBPort);

                    fa.Database_SID = "Trac";
                    try
                    {
                        string nwnDatabaseValue = Settings.Default["Database"] as string;

                        if (!String.IsNullOrEmpty(nwnDatabaseValue))
                        {
                            fa.Database_SID = nwnDatabaseValue;
                        }
                        else
                        {
                            fa.Database_SID = ConfigurationManager.AppSettings["Database"].ToString() != null ? ConfigurationManager.AppSettings["Database"].ToString() : "Trac";
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.Database_SID = "Trac";
                        Logging.Error("Unable to load Database SID from config file. Exception - " + ex.Message.ToString(), false);
                    }
                    Logging.Info("Database = " + fa.Database_SID);

                    fa.ConnectionProtocol = "TCP";
                    try
                    {
                        // The protocol starts as TCP and only becomes TCPS when asked. A user
                        // setting of anything but true, in any case, keeps TCP without consulting
                        // appSettings.
                        string nwnSSlConnectionValue = Settings.Default["UseSSLConnection"] as string;

                        if (!String.IsNullOrEmpty(nwnSSlConnectionValue))
                        {
                            if (nwnSSlConnectionValue.ToLower() == "true")
                            {
                                fa.ConnectionProtocol = "TCPS";
                            }
                        }
                        else
                        {
                            // BugFix_97046 Code release issue with multiple check-in or check-out
                            if (ConfigurationManager.AppSettings["UseSSLConnection"].ToString() != "NWSSSLValue")
                            {
                                // Reached only when appSettings does not hold the literal
                                // NWSSSLValue, which is treated as unset and keeps TCP.
                                // Convert.ToBoolean accepts true or false in any case; other text
                                // throws and the catch restores TCP.
                                bool useSslConnection = ConfigurationManager.AppSettings["UseSSLConnection"] != null ? Convert.ToBoolean(ConfigurationManager.AppSettings["UseSSLConnection"]) : false;
                                if (useSslConnection)
                                {
                                    fa.ConnectionProtocol = "TCPS";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.ConnectionProtocol = "TCP"; // set to default TCP connection
                        Logging.Error("Unable to get UseSSLConnection from config file. Exception - " + ex.Message.ToString(), false);
                    }

                    fa.Discrepancies = 72; // DEFAULT BEHAVIOUR 72hrs
                    try
                    {
                        // A missing or non-int user setting becomes 0 through the nullable cast.
                        int nwnDiscrepanciesValue = Settings.Default["Discrepancies"] as int? ?? new int();

                        // Both 0 and the default 72 defer to appSettings. Example: a user setting
                        // of 48 gives 48; a user setting of 72 with appSettings 24 gives 24;
                        // neither set gives 72.
                        if (nwnDiscrepanciesValue != 0 && nwnDiscrepanciesValue != 72)
                        {
                            fa.Discrepancies = nwnDiscrepanciesValue;
                        }
                        else
                        {
                            fa.Discrepancies = ConfigurationManager.AppSettings["Discrepancies"] != null ? Convert.ToInt32(ConfigurationManager.AppSettings["Discrepancies"]) : 72;
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.Discrepancies = 72;
                        Logging.Error("Unable to load Discrepancies from config file. Exception - " + ex.Message);
                    }

                    fa.PreviousAccessDays = 14;
                    try
                    {
                        int nwnPreviousAccessDaysValue = Settings.Default["PreviousAccessDays"] as int? ?? new int();

                        // Same rule as Discrepancies with default 14: a user setting of 7 gives 7,
                        // while 14 or 0 defers to appSettings and otherwise to 14.
                        if (nwnPreviousAccessDaysValue != 0 && nwnPreviousAccessDaysValue != 14)
                        {
                            fa.PreviousAccessDays = nwnPreviousAccessDaysValue;
                        }
                        else
                        {
                            fa.PreviousAccessDays = ConfigurationManager.AppSettings["PreviousAccessDays"] != null ? Convert.ToInt32(ConfigurationManager.AppSettings["PreviousAccessDays"]) : 14;
                        }
                    }
                    catch (Exception ex)
                    {
                        fa.PreviousAccessDays = 14;
                        Logging.Error("Unable to load PreviousAccessDays from config file. Exception - " + ex.Message);
                    }

                    // Runs after all configuration values above are in place; an exception from
                    // either call skips the rest and lands in the outer catch.
                    fa.SetApplicationParameters();
                    fa.RefreshAttributes();

                    if (fa.IsBRILEVIOPreConfigured)
                    {
                        // Looks up the department for the current computer name; null means this
                        // computer is not configured, and startup fails with a message naming it.
                        var department = fa.GetCurrentDepartment(false);
                        if (department == null)
                            throw new Exception(Resources.Client + " (" + BRILEVIONode.Instance.ComputerName + ") " + Resources.not_configured_in_MedServer);
                    }
                    else
                    {
                        BRILEVIONode.Instance.NonPreconfigSetup();
                    }

                    // moved from ShellView.cs to NursingWorkStation, to avoid multiple checks
                    BRILEVIONode.Instance.UpdateSWSActionTable(BRILEVIONode.Instance.ApplicationVersion);
                }
                catch (Exception ex)
                {
                    // Keeps both the message text and the exception object on the result.
                    result.Message = ex.Message;
                    result.StartupException = ex;
                    result.HasError = true;
                }
                // Reached on success and failure alike, so the task always completes with a
                // result.
                return result;
            });
        }
    }
}
