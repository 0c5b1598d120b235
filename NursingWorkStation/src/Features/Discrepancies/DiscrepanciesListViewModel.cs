/*
 * Backs the discrepancy screen. On construction it loads the current department's active
 * discrepancies, newest first, into DiscrepanciesList and subscribes to the event aggregator. A
 * DiscrepancySelectedEvent sets SelectedDiscrepancy and fills the Selected* label strings.
 * AddNote, Resolve, UnResolve and PrevAccesses act on that selection and do nothing when none is
 * set; Resolve and UnResolve refresh the labels by feeding the selection handler again. Print
 * builds a Discrepancy Resolution report from the label strings, and the ReportReadyEvent handler
 * sends a file whose path contains that name to the shell print verb.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using NursingWorkStation.Features.Reports;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using NursingWorkStation.Features.TaskAction;
using NursingWorkStation.Properties;
using System;
using NursingWorkStation.Util;
using NursingWorkStation.Models;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Reflection;

namespace NursingWorkStation.Features.Discrepancies
{
    public class DiscrepanciesListViewModel : Screen, Caliburn.Micro.IHandle<DiscrepancySelectedEvent>, Caliburn.Micro.IHandle<ReportReadyEvent>
    {
        /// <summary>
        /// Last key passed to SortDiscrepancyList. It is used only to mark the current option in
        /// the sort popup. It stays null until the first sort, even though the list starts out
        /// ordered by date.
        /// </summary>
        private string _sortKey;

        public ObservableCollection<PrevAccessListItem> PrevAccessList { get; set; }
        public ObservableCollection<DiscrepanciesListItemViewModel> DiscrepanciesList { get; set; }

        public UIObservable<string> SelectedDrugNameDisplay { get; set; }
        public UIObservable<string> SelectedDispenseQty { get; set; }
        public UIObservable<string> SelectedPositionDescription { get; set; }
        public UIObservable<string> SelectedPatientDisplay { get; set; }

        public UIObservable<string> SelectedUserCount { get; set; }
        public UIObservable<string> SelectedSystemCount { get; set; }
        public UIObservable<string> SelectedUserDispenseCount { get; set; }
        public UIObservable<string> SelectedSystemDispenseCount { get; set; }
        public UIObservable<string> SelectedNotes { get; set; }
        public UIObservable<string> SelectedIsResolved { get; set; }
        public UIObservable<bool> IsResolved { get; set; }

        /// <summary>
        /// Set only by the DiscrepancySelectedEvent handler. While it is null, every action method
        /// returns at once.
        /// </summary>
        private Discrepancy SelectedDiscrepancy { get; set; }
        private DiscrepanciesListItemViewModel SelectedDiscrepancyListItem { get; set; }
        /// <summary>
        /// Captured once at construction and used by Resolve, UnResolve and AddNote. AddNote's
        /// length check reads LoggedInUser again instead.
        /// </summary>
        private User CurrentUser { get; set; }


        public DiscrepanciesListViewModel()
        {
            CurrentUser = BRILEVIONode.Instance.LoggedInUser;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            PrevAccessList = new ObservableCollection<PrevAccessListItem>();

            // Ordered by EventDate descending, the same order as the "EventDate" sort option.
            var discrepancyInv = Facility.Instance.GetCurrentDepartment().GetActiveDiscrepancies(Facility.Instance.Discrepancies, true);

            DiscrepanciesList = new ObservableCollection<DiscrepanciesListItemViewModel>();
            foreach (Discrepancy t in discrepancyInv.OrderByDescending(t => t.EventDate))
            {
                DiscrepanciesList.Add(new DiscrepanciesListItemViewModel(t));
            }

            var currentDepartment = Facility.Instance.GetCurrentDepartment();
            if (currentDepartment == null)
            {
                throw new Exception(Resources.Invalid_Department_object);
            }

            DisplayName = "";
            SelectedDrugNameDisplay = new UIObservable<string>();
            SelectedDispenseQty = new UIObservable<string>();
            SelectedNotes = new UIObservable<string>();
            SelectedPatientDisplay = new UIObservable<string>();
            SelectedPositionDescription = new UIObservable<string>();
            SelectedSystemCount = new UIObservable<string>();
            SelectedSystemDispenseCount = new UIObservable<string>();
            SelectedUserCount = new UIObservable<string>();
            SelectedUserDispenseCount = new UIObservable<string>();
            SelectedIsResolved = new UIObservable<string>();
            SelectedDiscrepancy = null;
            // Subscribing is what routes DiscrepancySelectedEvent and ReportReadyEvent messages to
            // the Handle methods below.
            EventAggregation.Subscribe(this);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// This event  will be processed when a report is ready
        ///   which will  print the discrepancy resolution report
        /// </summary>
        /// <param name="message"></param>
        public void Handle(ReportReadyEvent message)
        {
            // Any other report file is ignored, so other screens' reports are not printed here.
            if (!message.ReportFile.Contains("Discrepancy Resolution"))
                return;

            var startInfo = new ProcessStartInfo();
            // With the "print" verb, the shell prints the file through whatever application is
            // registered for its file type.
            startInfo.Verb = "print";
            startInfo.FileName = message.ReportFile;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            var process = new Process();
            process.StartInfo = startInfo;
            if (!process.Start())
                return;
            // WaitForInputIdle throws InvalidOperationException when the started process has no
            // graphical message loop. The exception is swallowed so that the fixed wait still
            // runs.
            try { process.WaitForInputIdle(); } catch (InvalidOperationException) { }
            // After about three seconds, the printing application is asked to close its main
            // window. It is killed only if it is still running and that request fails.
            Thread.Sleep(3000);
            if (!process.HasExited && !process.CloseMainWindow())
            {
                process.Kill();
            }
        }

        /// <summary>
        /// Opens a popup with three sort options and a Cancel. Each option is flagged as current
        /// when it matches _sortKey, and choosing it calls SortDiscrepancyList.
        /// </summary>
        public void EditDiscrepancyListFilterSort()
        {
            var actions = new List<TaskActionViewModel>
                {   new TaskActionViewModel(() => SortDiscrepancyList("GenericName"),
                                            String.Format(Resources.By_Supply),
                                            "",
                                            _sortKey == "GenericName"),
                    new TaskActionViewModel(() => SortDiscrepancyList("EventStatus"),
                                            String.Format(Resources.By_Status),
                                            "",
                                            _sortKey == "EventStatus"),
                    new TaskActionViewModel(() => SortDiscrepancyList("EventDate"),
                                            String.Format(Resources.By_Date),
                                            "",
                                            _sortKey == "EventDate"),
                };
            var tasksVm = new TasksViewModel(actions, Resources.Discrepancy_List_Options);
            // Cancel only closes the popup and leaves the list and _sortKey unchanged.
            tasksVm.AddCloseAction(new TaskActionViewModel(tasksVm.TryClose, Resources.Cancel, "", false));
            CommonUIHelpers.ShowUserPopup(tasksVm);
            return;
        }

        public void SortDiscrepancyList(string sort)
        {
            // Every sort reloads from the department, passing false where the constructor passes
            // true. The result reflects current data rather than reordering the existing list
            // items.
            var discrepancyInv = Facility.Instance.GetCurrentDepartment().GetActiveDiscrepancies(Facility.Instance.Discrepancies, false);
            // The key is stored before the switch. An unknown key is therefore remembered while
            // the list stays as it was.
            _sortKey = sort;
            switch (sort)
            {
                case "GenericName":
                    DiscrepanciesList.Clear();
                    // A discrepancy with no Supply yields a null key, and the default string
                    // comparer places nulls first.
                    foreach (Discrepancy t in discrepancyInv.OrderBy(t => t.Supply?.GenericName))
                    {
                        DiscrepanciesList.Add(new DiscrepanciesListItemViewModel(t));
                    }
                    break;

                case "EventStatus":
                    DiscrepanciesList.Clear();
                    foreach (Discrepancy t in discrepancyInv.OrderBy(t => t.Status))
                    {
                        DiscrepanciesList.Add(new DiscrepanciesListItemViewModel(t));
                    }
                    break;

                case "EventDate":
                    DiscrepanciesList.Clear();
                    // Descending, so the newest events come first.
                    foreach (Discrepancy t in discrepancyInv.OrderByDescending(t => t.EventDate))
                    {
                        DiscrepanciesList.Add(new DiscrepanciesListItemViewModel(t));
                    }
                    break;

                default:
                    // For an unrecognised key the list is not cleared.
                    return;
            }
        }

        public void Handle(DiscrepancySelectedEvent message)
        {
            // The previous selection is dropped first. A null message or a null DiscrepancyItem
            // therefore leaves nothing selected.
            SelectedDiscrepancyListItem = null;
            SelectedDiscrepancy = null;
            if (PrevAccessList != null) PrevAccessList.Clear(); else PrevAccessList = new ObservableCollection<PrevAccessListItem>();

            // A null message clears the detail pane entirely, labels included.
            if (message == null)
            {
                SelectedDrugNameDisplay.Value = string.Empty;
                SelectedDispenseQty.Value = string.Empty;
                SelectedNotes.Value = string.Empty;
                SelectedPatientDisplay.Value = string.Empty;
                SelectedPositionDescription.Value = string.Empty;
                SelectedSystemCount.Value = string.Empty;
                SelectedSystemDispenseCount.Value = string.Empty;
                SelectedUserCount.Value = string.Empty;
                SelectedUserDispenseCount.Value = string.Empty;
                SelectedIsResolved.Value = string.Empty;
                return;
            }

            // Label prefixes are set before the model is checked. If DiscrepancyItem is null, the
            // pane shows the prefixes with no values. Drug name, position and notes have no
            // prefix.
            SelectedDrugNameDisplay.Value = String.Empty;
            SelectedDispenseQty.Value = Resources.Dispense_QTY_ + " ";
            SelectedNotes.Value = String.Empty;
            SelectedPatientDisplay.Value = Resources.Patient__ID__ + " ";
            SelectedPositionDescription.Value = String.Empty;
            SelectedSystemCount.Value = Resources.System_Count_ + " ";
            SelectedSystemDispenseCount.Value = Resources.System_Dispense_Count_ + " ";
            SelectedUserCount.Value = Resources.User_Count_ + " ";
            SelectedUserDispenseCount.Value = Resources.User_Dispense_Count_ + " ";
            SelectedIsResolved.Value = Resources.Is_Resolved_ + " ";
            SelectedDiscrepancyListItem = message.Model;
            Discrepancy discrepancy = message.Model.DiscrepancyItem;
            SelectedDiscrepancy = discrepancy;

            if (discrepancy == null) return;

            if (discrepancy.Supply != null) SelectedDrugNameDisplay.Value += discrepancy.Supply.FullDisplayName;
            // Counts are shown without sign. For example, a quantity of -3 is displayed as "3".
            SelectedDispenseQty.Value += Math.Abs(discrepancy.Quantity).ToString();
            if (discrepancy.SupplyPo != null) SelectedPositionDescription.Value = discrepancy.SupplyPo.Description;
            if (discrepancy.Patient != null)
            {
                // Each part is added only when present. Last "Doe", first "Ann" and ID "42" append
                // "Doe,Ann (42)"; with no first name the result is "Doe (42)".
                if (!String.IsNullOrEmpty(discrepancy.Patient.LastName)) SelectedPatientDisplay.Value += discrepancy.Patient.LastName;
                if (!String.IsNullOrEmpty(discrepancy.Patient.FirstName)) SelectedPatientDisplay.Value += "," + discrepancy.Patient.FirstName;
                if (!String.IsNullOrEmpty(discrepancy.Patient.IDNumber)) SelectedPatientDisplay.Value += " (" + discrepancy.Patient.IDNumber + ")";
            }
            SelectedUserCount.Value += Math.Abs(discrepancy.UserCountRemaining).ToString();
            SelectedSystemCount.Value += Math.Abs(discrepancy.SystemCountRemaining).ToString();
            SelectedUserDispenseCount.Value += Math.Abs(discrepancy.UserDispenseCount).ToString();
            SelectedSystemDispenseCount.Value += Math.Abs(discrepancy.SystemDispenseCount).ToString();
            SelectedNotes.Value += discrepancy.ResolutionText;
            if (discrepancy.IsResolved)
            {
                SelectedIsResolved.Value += Resources.Yes;
            }
            else
            {
                SelectedIsResolved.Value += Resources.No;
            }
        }

        /// <summary>
        /// Cancel, a null Note, an empty note and a whitespace-only note all return silently
        /// without saving anything.
        /// </summary>
        public void AddNote()
        {
            if (SelectedDiscrepancy == null)
                return;

            var vm = new AddNoteViewModel(SelectedDiscrepancy);
            bool result = CommonUIHelpers.ShowDialogWindow(vm, Resources.Add_Note, Resources.Ok.ToUpper(), Resources.Cancel);
            if (!result)
                return;

            if (vm.Note == null) return;

            if (String.IsNullOrEmpty(vm.Note.Value)) return;

            string resolveText = vm.Note.Value.Trim();
            if (String.IsNullOrEmpty(resolveText)) return;

            // Character validation runs on the trimmed text, before any length check.
            if (!BRILEVIONode.Instance.ValidateSentenceField(resolveText))
            {
                MsgBox.Show(Resources.The_note_contains_invalid_characters_, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Info);
                return;
            }

            // Used only for the length check. The note is appended to the existing text with 9
            // fixed characters plus the user's names and the formatted date. Example: 900 existing
            // characters, a 50-character note, "Doe,Ann" (6 name characters) and a 10-character
            // date give 900+50+9+6+10 = 975, which passes.
            var newResolutionText = SelectedDiscrepancy.ResolutionText + resolveText + " (" + BRILEVIONode.Instance.LoggedInUser.LastName + "," + BRILEVIONode.Instance.LoggedInUser.FirstName + " - " + DateTime.Now.ToString(Facility.Instance.GetCurrentDepartment().DateFormat) + ")\r\n";
            // A total above 990 characters is rejected and nothing is saved.
            if (newResolutionText.Length > 990)
            {
                MsgBox.Show(Resources.The_note_cannot_exceed_1000_characters_, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Info);
                return;
            }
            // The note is actually stored by Discrepancy.AddNote. The label then rereads
            // ResolutionText rather than using the preview string.
            SelectedDiscrepancy.AddNote(resolveText, CurrentUser);
            SelectedNotes.Value = SelectedDiscrepancy.ResolutionText;
        }

        /// <summary>
        /// Guards run in order. A missing selection, current user or discrepancy user returns
        /// silently. The remaining failures each show a warning or an error message and stop.
        /// </summary>
        public void UnResolve()
        {
            if (SelectedDiscrepancy == null)
                return;

            if (CurrentUser == null)
                return;

            if (SelectedDiscrepancy.User == null)
                return;

            if (!SelectedDiscrepancy.IsResolved)
            {
                MsgBox.Show(Resources.Discrepancy_is_not_resolved, Resources.Unresolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }

            if (!CurrentUser.HasAccess((int)AccessRight.Discrepancy))
            {
                MsgBox.Show(Resources.User_doesn_t_have_rights_to_unresolve_discrepancy, Resources.Unresolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }

            // The user attached to the discrepancy may not unresolve it, even with the Discrepancy
            // access right.
            if (CurrentUser.UserKey == SelectedDiscrepancy.User.UserKey)
            {
                MsgBox.Show(Resources.User_can_t_unresolve_own_discrepancy, Resources.Unresolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }

            if (!SelectedDiscrepancy.UnResolveDiscrepancy(CurrentUser))
            {
                MsgBox.Show(Resources.Error_unresolving_Discrepancy, Resources.Unresolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Error);
                return;
            }

            // The local flag is cleared only after UnResolveDiscrepancy reports success, so the
            // refreshed label shows No.
            SelectedDiscrepancy.IsResolved = false;

            // Refreshes the labels through the selection handler with a new wrapper.
            // SelectedDiscrepancyListItem then refers to this wrapper, not to the entry in
            // DiscrepanciesList.
            Handle(new DiscrepancySelectedEvent(new DiscrepanciesListItemViewModel(SelectedDiscrepancy)));

            MsgBox.Show(Resources.Discrepancy_successfully_Unresolved, Resources.Unresolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Info);

            return;
        }

        /// <summary>
        /// Uses the same guard sequence as UnResolve, plus a required note. A note must first be
        /// added with AddNote.
        /// </summary>
        public void Resolve()
        {
            if (SelectedDiscrepancy == null)
                return;
            if (CurrentUser == null)
                return;
            if (SelectedDiscrepancy.User == null)
                return;
            if (SelectedDiscrepancy.IsResolved)
            {
                MsgBox.Show(Resources.Discrepancy_is_already_resolved, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }
            if (!CurrentUser.HasAccess((int)AccessRight.Discrepancy))
            {
                MsgBox.Show(Resources.User_doesn_t_have_rights_to_resolve_discrepancy, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }
            if (CurrentUser.UserKey == SelectedDiscrepancy.User.UserKey)
            {
                MsgBox.Show(Resources.User_can_t_resolve_own_discrepancy, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }
            if (string.IsNullOrWhiteSpace(SelectedDiscrepancy.ResolutionText))
            {
                MsgBox.Show(Resources.Please_enter_a_note_prior_to_resolving_discrepancy, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Warning);
                return;
            }
            if (!SelectedDiscrepancy.ResolveDiscrepancy(CurrentUser))
            {
                MsgBox.Show(Resources.Error_resolving_discrepancy, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Error);
                return;
            }

            // Set only after ResolveDiscrepancy reports success, so the label refresh below shows
            // Yes.
            SelectedDiscrepancy.IsResolved = true;

            Handle(new DiscrepancySelectedEvent(new DiscrepanciesListItemViewModel(SelectedDiscrepancy)));

            MsgBox.Show(Resources.Discrepancy_successfully_resolved, Resources.Resolve_Discrepancy, MessageBoxButton.OK, ColorAccent.Info);

            return;
        }

        public void Print()
        {
            try
            {
                // The report receives a single record, built from the label strings currently
                // shown. Values therefore include their prefixes.
                var discrepancyResolutions = new List<DiscrepancyResolution>();
                DiscrepancyResolution dr = new DiscrepancyResolution();
                dr.DispenseQty = SelectedDispenseQty;
                dr.DrugNameDisplay = SelectedDrugNameDisplay;
                dr.Notes = SelectedNotes;
                dr.PatientDisplay = SelectedPatientDisplay;
                dr.PositionDescription = SelectedPositionDescription;
                dr.SystemCount = SelectedSystemCount;
                dr.SystemDispenseCount = SelectedSystemDispenseCount;
                dr.UserCount = SelectedUserCount;
                dr.UserDispenseCount = SelectedUserDispenseCount;
                discrepancyResolutions.Add(dr);

                Assembly assemblyInfo = Assembly.GetEntryAssembly();
                string directoryName = Path.GetDirectoryName(assemblyInfo.Location);
                // Built from the entry assembly's folder, for example <app
                // folder>\Reports\<ReportsLanguage>\Discrepancy Resolution.rdlc.
                string reportPath = directoryName + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\Discrepancy Resolution.rdlc";

                // The title "Discrepancy Resolution" is the same name the ReportReadyEvent handler
                // filters on.
                var printCompleted = new PrintReport(discrepancyResolutions, reportPath, "Discrepancy Resolution", true, DateTime.MinValue, DateTime.MinValue);
                if (!printCompleted.ReportSuccess)
                {
                    MsgBox.Show(Resources.An_error_occurred_generating_the_Discrepancy_Resolution_Report_);
                }
            }
            catch (Exception ex)
            {
                // Logs the outer message and then each inner exception's message, from outermost
                // to innermost.
                Logging.Error($"{ex.Message}");
                var innerException = ex.InnerException;
                while (innerException != null)
                {
                    Logging.Error($"{innerException.Message}");
                    innerException = innerException.InnerException;
                }
                MsgBox.Show(Resources.An_error_occurred_generating_the_Discrepancy_Resolution_Report_);
            }
            // Runs after both success and a caught failure. It restores the cursor and clears the
            // static PrintReport.reportInProgress flag.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            PrintReport.reportInProgress = false;
        }

        public void PrevAccesses()
        {
            if (SelectedDiscrepancy == null)
                return;
            // The dialog result is ignored; the dialog only displays data.
            var vm = new PrevAccessViewModel(SelectedDiscrepancy);
            CommonUIHelpers.ShowDialogWindow(vm, Resources.Previous_Accesses, Resources.Ok.ToUpper(), Resources.Cancel);
            return;
        }
    }


    /// <summary>
    /// Carries the list item chosen by the user. A null message passed to the handler clears the
    /// selection and the detail pane.
    /// </summary>
    public class DiscrepancySelectedEvent
    {
        public DiscrepancySelectedEvent(DiscrepanciesListItemViewModel model)
        {
            Model = model;
        }

        public DiscrepanciesListItemViewModel Model { get; set; }
    }
}
