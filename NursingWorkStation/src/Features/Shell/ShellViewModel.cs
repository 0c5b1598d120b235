/*
 * Hosts the main window as a Caliburn.Micro conductor with one active screen, and owns login,
 * locking, inactivity logout, screen switching and shutdown. View actions and ShellButtonEvent
 * both go through the Internal* methods, which set the four list flags and publish
 * ShowScreenEvent. Handle(ShowScreenEvent) then swaps the active screen, rebuilds the title and
 * deletes generated report PDFs. DoLogin shows a modal login dialog and, on success, opens a fresh
 * patient list; on failure it closes the application, and the constructor ends the process. The
 * report date range lives on Facility.Instance: InternalReports sets defaults and Settings
 * overwrites them from the parameters dialog.
 */
using Caliburn.Micro;
using NursingWorkStation.Features.Dialogs;
using NursingWorkStation.Features.Discrepancies;
using NursingWorkStation.Features.Patients;
using NursingWorkStation.Features.Reports;
using NursingWorkStation.Features.Users;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace NursingWorkStation.Features.Shell
{
    public class ShellViewModel : Conductor<IScreen>.Collection.OneActive
        , Caliburn.Micro.IHandle<CloseApplicationEvent>
        , Caliburn.Micro.IHandle<ShowScreenEvent>
        , Caliburn.Micro.IHandle<ChangeTitleEvent>
        , Caliburn.Micro.IHandle<InactivityTimeoutEvent>
        , Caliburn.Micro.IHandle<ShellButtonEvent>
    {

        /// <summary>
        /// Each Internal* method, and every successful DoLogin, sets exactly one of the four
        /// Is*ListView flags true and the others false, so the view can mark which list is showing.
        /// </summary>
        public UIObservable<bool> IsPatientListView { get; set; }
        public UIObservable<bool> IsReportsListView { get; set; }
        public UIObservable<bool> IsUsersListView { get; set; }
        public UIObservable<bool> IsDiscrepanciesListView { get; set; }
        /// <summary>
        /// Set from the login dialog result; read by the constructor, the inactivity handler and
        /// CloseApplication_Logout.
        /// </summary>
        public UIObservable<bool> IsLoggedIn { get; set; }
        /// <summary>
        /// True only while the logged-in user holds the user management access right.
        /// </summary>
        public UIObservable<bool> UserManagerEnabled { get; set; }
        public UIObservable<string> FileVersion { get; set; }
        public UIObservable<string> AssemblyVersion { get; set; }
        public WindowManager WindowManager { get; set; }
        /// <summary>
        /// Created fresh by InternalReports and reused by Settings as the dialog's view model, so
        /// values entered there carry across Settings calls until the reports list is opened again.
        /// </summary>
        private ReportParametersViewModel ReportParams;
        public PatientListViewModel PatientListWindow { get; set; }
        public UIObservable<string> Title { get; set; }
        /// <summary>
        /// Inverse of Facility.Instance.KioskMode, refreshed on each DoLogin.
        /// </summary>
        public UIObservable<bool> KioskModeNotEnabled { get; set; }
        public ShellViewModel()
        {

            // The patient list is the first screen after login, so its flag starts true.
            IsPatientListView = new UIObservable<bool>(true);
            IsReportsListView = new UIObservable<bool>(false);
            IsUsersListView = new UIObservable<bool>(false);
            IsDiscrepanciesListView = new UIObservable<bool>(false);
            Title = new UIObservable<string>();
            // Assembly version prefixed by the localized label; when no version is available the
            // null-conditional leaves only the label and colon.
            AssemblyVersion = new UIObservable<string>(Properties.Resources.Version + ": " + Assembly.GetExecutingAssembly().GetName().Version?.ToString());
            // File version comes from the executable's version resource, which can differ from the
            // assembly version.
            FileVersion = new UIObservable<string>(Properties.Resources.Version + ": " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            IsLoggedIn = new UIObservable<bool>(false);
            UserManagerEnabled = new UIObservable<bool>(false);
            KioskModeNotEnabled = new UIObservable<bool>(true);

            WindowManager = new WindowManager();
            EventAggregation.Subscribe(this);

            // Deletes any generated report PDFs already in the reports folder before the first
            // login.
            CleanupReportDirectory();

            DoLogin();

            // A failed login has already run ExitApp inside DoLogin; exiting with code 1 stops the
            // process instead of leaving an empty shell.
            if (!IsLoggedIn.Value) Environment.Exit(1);
        }

        public void Handle(ChangeTitleEvent message)
        {
        }

        public void Handle(CloseApplicationEvent message)
        {
            CloseApplication();
        }

        public void Handle(ShellButtonEvent buttonEvent)
        {
            // Values matching none of the four branches are ignored.
            if (buttonEvent.ButtonPressed == ShellButtonEvent.ButtonType.Discrepancies) this.InternalDiscrepancies();
            else if (buttonEvent.ButtonPressed == ShellButtonEvent.ButtonType.Patients) this.InternalPatientList();
            else if (buttonEvent.ButtonPressed == ShellButtonEvent.ButtonType.Reports) this.InternalReports();
            else if (buttonEvent.ButtonPressed == ShellButtonEvent.ButtonType.Users) this.InternalUsers();
        }

        /// <summary>
        /// The four public actions are thin wrappers, so view actions and ShellButtonEvent share
        /// the same Internal* code.
        /// </summary>
        public void Discrepancies()
        {
            InternalDiscrepancies();
        }

        public void Users()
        {
            InternalUsers();
        }

        public void Reports()
        {
            InternalReports();
        }

        public void PatientList()
        {
            InternalPatientList();
        }

        public void Handle(InactivityTimeoutEvent message)
        {
            // The check keeps publishing while the login prompt sits idle; only a logged-in session times out.
            if (!IsLoggedIn.Value) return;
            // Replaces the current screen with the blank one and closes the old one, so its
            // content is not left behind the login prompt.
            ChangeActiveItem(new BlankViewModel(), true);

            // Closes every other open window, leaving only the shell.
            foreach (Window w in Application.Current.Windows)
            {
                if (w is ShellView) continue;

                w.Close();
            }

            // The user is cleared only after the other windows are closed, so the next DoLogin
            // starts with no user.
            BRILEVIONode.Instance.LoggedInUser = null;
            IsLoggedIn.Value = false;
            // If this login fails, DoLogin calls ExitApp and the application shuts down.
            DoLogin();
        }

        public void Handle(ShowScreenEvent message)
        {
            // Only a change of screen type triggers the switch; a published screen of the type
            // already active is dropped, along with the title update and PDF cleanup.
            if (ActiveItem.GetType() != message.Screen.GetType())
            {
                ActiveItem.Deactivate(close: true);
                ActivateItem(message.Screen);

                // The title is the department, then last and first name in parentheses with a
                // comma and no space, as in "Dept (Last,First)". With no user it is the localized
                // login label in parentheses. The department is blank when Facility.Instance or
                // its current department is null.
                string lastname = string.Empty;
                string firstname = string.Empty;
                string department = string.Empty;
                if (BRILEVIONode.Instance.LoggedInUser != null)
                {
                    lastname = BRILEVIONode.Instance.LoggedInUser.LastName;
                    firstname = BRILEVIONode.Instance.LoggedInUser.FirstName;
                }

                if (Facility.Instance != null)
                {
                    var department_facility = Facility.Instance.GetCurrentDepartment(false);
                    if (department_facility != null) department = department_facility.Name;
                }

                if (BRILEVIONode.Instance.LoggedInUser != null) Title.Value = string.Format("{0} ({1},{2})", department, lastname, firstname);
                else Title.Value = "(" + Properties.Resources.LOGIN + ")";

                // The shell takes its display name from the new screen.
                DisplayName = message.Screen.DisplayName;

                // Every screen switch also removes generated report PDFs.
                CleanupReportDirectory();
            }
        }

        /// <summary>
        /// Deletes generated report PDFs from the language-specific Reports folder under the
        /// application path.
        /// </summary>
        private void CleanupReportDirectory()
        {
            // Reader processes are ended first, since a PDF still open in a viewer may be locked
            // against deletion.
            KillAcrobat();
            foreach (string filter_suffix in Properties.Settings.Default.ReportList)
            {
                // The try sits inside the loop, so a missing folder or locked file for one entry
                // is logged and the next entry is still processed.
                try
                {
                    // Each ReportList entry is comma separated, and only its first field is used
                    // as the file name suffix; an entry "Daily,x" gives the pattern "*Daily.pdf".
                    var report_name_prefix = filter_suffix.Split(',')[0];
                    foreach (var file in new System.IO.DirectoryInfo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\").GetFiles("*" + report_name_prefix + ".pdf"))
                    {
                        file.Delete();
                    }
                    // Discrepancy resolution PDFs are removed on every iteration, which means they
                    // are only removed when ReportList has at least one entry.
                    foreach (var file in new System.IO.DirectoryInfo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\").GetFiles("*Discrepancy Resolution.pdf"))
                    {
                        file.Delete();
                    }
                }
                catch (Exception ex) { Logging.Fatal(ex); }
            }
        }

        /// <summary>
        /// Ends every process whose lowercased name starts with either of the two prefixes below.
        /// </summary>
        private void KillAcrobat()
        {
            // One try covers the whole scan, so the first failure to list or end a process stops
            // the loop and is logged.
            try
            {
                foreach (var process in Process.GetProcesses())
                {
                    if (process.ProcessName.ToLower().StartsWith("acrord32"))
                    {
                        process.Kill();
                    }
                    if (process.ProcessName.ToLower().StartsWith("reader"))
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex) { Logging.Fatal(ex); }
        }
        /// <summary>
        /// Keeps the conductor from being left without a screen: when the new item is null, a fresh
        /// patient list is activated in its place. The title is rebuilt the same way as in
        /// Handle(ShowScreenEvent).
        /// </summary>
        protected override void ChangeActiveItem(IScreen newItem, bool closePrevious)
        {
            base.ChangeActiveItem(newItem, closePrevious);

            if (newItem == null)
            {
                PatientListWindow = new PatientListViewModel();
                ActivateItem(PatientListWindow);
            }
            else
            {
                // Requires every non-null item to also implement IHaveDisplayName.
                DisplayName = (newItem as IHaveDisplayName).DisplayName;
            }

            string lastname = string.Empty;
            string firstname = string.Empty;
            string department = string.Empty;
            if (BRILEVIONode.Instance.LoggedInUser != null)
            {
                lastname = BRILEVIONode.Instance.LoggedInUser.LastName;
                firstname = BRILEVIONode.Instance.LoggedInUser.FirstName;
            }

            if (Facility.Instance != null)
            {
                var department_facility = Facility.Instance.GetCurrentDepartment(false);
                if (department_facility != null) department = department_facility.Name;
            }

            if (BRILEVIONode.Instance.LoggedInUser != null) Title.Value = string.Format("{0} ({1},{2})", department, lastname, firstname);
            else Title.Value = "(" + Properties.Resources.LOGIN + ")";
        }

        /// <summary>
        /// Closes every window except the shell and logs the message of each exception in the inner
        /// chain. It then shuts down through CloseApplication even if closing failed.
        /// </summary>
        public void ExitApp()
        {
            try
            {
                foreach (Window view in Application.Current.Windows)
                {
                    if (view is ShellView) continue;

                    view.Close();
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Application error closing windows (ShellViewModel): " + ex.Message);
                var inner = ex.InnerException;
                while (inner != null)
                {
                    Logging.Error("Application error closing windows (ShellViewModel): " + inner.Message);
                    inner = inner.InnerException;
                }
            }
            CloseApplication();
        }

        /// <summary>
        /// Asks the conductor to close, then deletes report PDFs; any exception and its inner
        /// exceptions are logged rather than rethrown.
        /// </summary>
        public void CloseApplication()
        {
            try
            {
                TryClose();
                CleanupReportDirectory();
            }
            catch (Exception ex)
            {
                Logging.Error("Application error (ShellViewModel): " + ex.Message);
                var inner = ex.InnerException;
                while (inner != null)
                {
                    Logging.Error("Application error (ShellViewModel): " + inner.Message);
                    inner = inner.InnerException;
                }
            }
        }

        /// <summary>
        /// Closes the application only when the new login failed and LoginViewModel reports that a
        /// login is required.
        /// </summary>
        public void CloseApplication_Logout()
        {
            DoLogin();

            if (!(bool)IsLoggedIn && LoginViewModel.LoginRequired())
            {
                CloseApplication();
            }
        }

        /// <summary>
        /// Shows the login dialog modally; its boolean result becomes IsLoggedIn.
        /// </summary>
        public void DoLogin()
        {
            var login = new LoginViewModel();

            IsLoggedIn.Value = CommonUIHelpers.ShowUserDialog(new UserDialogViewModel(login, dialogTitle: "RaltaVan"));
            // Reset before the access check, so a previous user's right does not carry over when
            // the next login fails.
            UserManagerEnabled.Value = false;
            KioskModeNotEnabled.Value = !Facility.Instance.KioskMode;
            if (IsLoggedIn.Value)
            {
                // The access-right enum is cast to its integer code for HasAccess.
                UserManagerEnabled.Value = BRILEVIONode.Instance.LoggedInUser.HasAccess((int)BRILEVIO.Data.AccessRight.BRILEVIOUserManagement);
                PatientListWindow = new PatientListViewModel();
                // Closes whatever screen was active and starts on a new patient list.
                ChangeActiveItem(PatientListWindow, true);

                IsPatientListView.Value = true;
                IsReportsListView.Value = false;
                IsUsersListView.Value = false;
                IsDiscrepanciesListView.Value = false;
            }
            else
                ExitApp();
        }

        /// <summary>
        /// Publishes a blank screen, whose constructor also clears the user and publishes the
        /// please-login title, then clears the user again and shows login.
        /// </summary>
        public void Lock()
        {
            EventAggregation.Publish(new ShowScreenEvent(new BlankViewModel()));
            BRILEVIONode.Instance.LoggedInUser = null;
            IsLoggedIn.Value = false;
            DoLogin();
            // This only happens if the window was closed and login was not valid. Normally the application stays active until
            // someone logs in.
            if (BRILEVIONode.Instance.LoggedInUser == null)
            {
                CloseApplication();
            }
        }

        /// <summary>
        /// Each Internal* method sets its own flag, clears the other three and publishes a new
        /// screen; Handle(ShowScreenEvent) does the actual switch.
        /// </summary>
        public void InternalDiscrepancies()
        {
            IsPatientListView.Value = false;
            IsReportsListView.Value = false;
            IsUsersListView.Value = false;
            IsDiscrepanciesListView.Value = true;

            EventAggregation.Publish(new ShowScreenEvent(new DiscrepanciesListViewModel()));
        }

        public void InternalUsers()
        {
            IsPatientListView.Value = false;
            IsReportsListView.Value = false;
            IsUsersListView.Value = true;
            IsDiscrepanciesListView.Value = false;

            EventAggregation.Publish(new ShowScreenEvent(new UserListViewModel()));
        }

        /// <summary>
        /// Opens context help for the shell window and the UserControl shown in its ActiveItem.
        /// Either is passed as null when the view is not a ShellView or holds no UserControl.
        /// </summary>
        public void Help()
        {
            UserControl userControl = null;
            var root = GetView();
            if (root is ShellView)
            {
                ShellView s = root as ShellView;
                if (s.ActiveItem != null)
                {
                    ContentControl c = s.ActiveItem;
                    if (c.Content is UserControl)
                    {
                        userControl = c.Content as UserControl;
                    }
                }
            }

            Window w = null;
            if (root is Window) w = root as Window;

            NursingWorkStation.Features.ContextHelp.HelpView help = new NursingWorkStation.Features.ContextHelp.HelpView(w, userControl);
            help.Show();
        }


        /// <summary>
        /// Unlike the other Internal* methods, this sets ActiveItem directly. The event published
        /// below therefore finds that type already active, and the handler skips its own title
        /// update and PDF cleanup.
        /// </summary>
        public void InternalPatientList()
        {
            PatientListWindow = new PatientListViewModel();
            ActiveItem = PatientListWindow;

            IsPatientListView.Value = true;
            IsReportsListView.Value = false;
            IsUsersListView.Value = false;
            IsDiscrepanciesListView.Value = false;

            EventAggregation.Publish(new ShowScreenEvent(PatientListWindow));
        }

        /// <summary>
        /// Acts only while the reports list is active, using the parameters view model created by
        /// InternalReports.
        /// </summary>
        public void Settings()
        {
            if (ActiveItem.GetType() == typeof(ReportsListViewModel))
            {
                bool ok = CommonUIHelpers.ShowUserDialog(new UserDialogViewModel(ReportParams, dialogTitle: "RaltaVan"));
                if (ok)
                {
                    var dateFormat = Facility.Instance.GetCurrentDepartment(false).DateFormat;

                    DateTime start_date = Convert.ToDateTime(ReportParams.SelectedStartDate.Value);
                    DateTime end_date = Convert.ToDateTime(ReportParams.SelectedEndDate.Value);

                    // Times are six-digit HHmmss text: "143005" adds 14 hours, 30 minutes and 5
                    // seconds. The end time is parsed only when the start time has six characters.
                    if (ReportParams.SelectedStartTime.Value.Length == 6)
                    {
                        // Start and end parsing have separate tries, so a bad end time keeps the
                        // parsed start; a failure midway keeps the parts already added.
                        try
                        {
                            start_date = start_date.AddHours(Convert.ToInt32(ReportParams.SelectedStartTime.Value.Substring(0, 2)));
                            start_date = start_date.AddMinutes(Convert.ToInt32(ReportParams.SelectedStartTime.Value.Substring(2, 2)));
                            start_date = start_date.AddSeconds(Convert.ToInt32(ReportParams.SelectedStartTime.Value.Substring(4, 2)));
                        }
                        catch (Exception ex)
                        {
                            BRILEVIO.Log.Logging.Error(ex.Message);
                        }
                        try
                        {
                            end_date = end_date.AddHours(Convert.ToInt32(ReportParams.SelectedEndTime.Value.Substring(0, 2)));
                            end_date = end_date.AddMinutes(Convert.ToInt32(ReportParams.SelectedEndTime.Value.Substring(2, 2)));
                            end_date = end_date.AddSeconds(Convert.ToInt32(ReportParams.SelectedEndTime.Value.Substring(4, 2)));
                        }
                        catch (Exception ex)
                        {
                            BRILEVIO.Log.Logging.Error(ex.Message);
                        }
                    }
                    // Stores the range on Facility.Instance, sets the PrintReport flag and
                    // publishes the new range to subscribers.
                    Facility.Instance.ReportStartDate = start_date;
                    Facility.Instance.ReportEndDate = end_date;
                    PrintReport.reportDateUpdated = true;
                    EventAggregation.Publish(new ReportParameterUpdateEvent(start_date, end_date));
                }
            }
        }

        public void InternalReports()
        {
            IsPatientListView.Value = false;
            IsReportsListView.Value = true;
            IsUsersListView.Value = false;
            IsDiscrepanciesListView.Value = false;

            // The default range runs from midnight three days before today to 23:59:59 today; if
            // today is day 10 of a month, it spans day 7 at 00:00 to day 10 at 23:59:59.
            Facility.Instance.ReportStartDate = DateTime.Today.AddHours(-72);
            Facility.Instance.ReportEndDate = DateTime.Today.AddHours(23).AddMinutes(59).AddSeconds(59);
            // A new parameters instance is created each time the reports list opens, and Settings
            // edits that one.
            ReportParams = new ReportParametersViewModel();
            EventAggregation.Publish(new ShowScreenEvent(new ReportsListViewModel()));
        }

        /// <summary>
        /// Shows a short notification popup through the shared WindowManager with the common popup
        /// settings.
        /// </summary>
        private void ShowNotification(string message)
        {
            var vm = new TaskNotificationViewModel(message, 1200);
            WindowManager.ShowPopup(vm, null, CommonUIHelpers.PopupSettings());
        }
    }
}
