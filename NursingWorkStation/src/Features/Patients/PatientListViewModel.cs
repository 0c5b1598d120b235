/*
 * Builds a patient screen: the department's patient list (all patients or the logged-in user's
 * own), a second list of patients with queued medication orders, and, for the selected patient,
 * usage rows and scheduled and unscheduled medication order rows. Selection, waste and queue
 * actions arrive as events through the aggregator the constructor subscribes to. Each handler
 * changes the user's queued orders or opens a dialog, then reloads the affected collection.
 * SelectedPatient, set when a patient is selected, is the state that later filter changes and
 * waste dialogs reload against. Filter and sort actions clear and refill the bound
 * ObservableCollections in place rather than replacing them.
 */
using Caliburn.Micro;
using Microsoft.Win32;
using NursingWorkStation.Features.Patients.DTList;
using NursingWorkStation.Features.Patients.MyPatients;
using NursingWorkStation.Features.Patients.PatientMedOrder;
using NursingWorkStation.Features.Patients.PatientUsage;
using NursingWorkStation.Features.TaskAction;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;


namespace NursingWorkStation.Features.Patients
{
    /// <summary>
    /// Handles four aggregator events: patient selection, usage row selection (waste), and med
    /// order selection and deselection (queue and unqueue).
    /// </summary>
    public class PatientListViewModel : Screen, Caliburn.Micro.IHandle<PatientSelectedEvent>, Caliburn.Micro.IHandle<PatientUsageSelectEvent>, Caliburn.Micro.IHandle<PatientMedOrderDeSelectEvent>, Caliburn.Micro.IHandle<PatientMedOrderSelectEvent>
    {
        /// <summary>
        /// When false, usage shows only taken events with no linked events. LoadPatients resets it
        /// to false through ChangeFilterState on every load.
        /// </summary>
        private bool showAllTakenEvents;
        /// <summary>
        /// Chooses between every med order of the patient (true) and only due orders (false) in
        /// LoadPatientMedOrders.
        /// </summary>
        private bool showAllMedOrders;
        /// <summary>
        /// Chooses whether LoadPatients keeps only patients found in myPatients or adds every
        /// active patient.
        /// </summary>
        private bool showMyPatients;
        /// <summary>
        /// Copied from each PatientSelectedEvent. When true, med order rows are added only if
        /// IsQueuedOrder matches them to a queued order.
        /// </summary>
        private bool showOnlyQueuedOrders;
        /// <summary>
        /// The user's own patient list, read in the constructor and again after the manage dialog
        /// closes. The filter reads this cached copy.
        /// </summary>
        private MyPatientList myPatients;
        /// <summary>
        /// Set only by the patient selection handler. The usage and med order reloads triggered by
        /// filters and the waste dialog read it, and with null they leave the lists empty.
        /// </summary>
        public Patient SelectedPatient;
        /// <summary>
        /// Last key passed to SortPatientList. It starts null, so no sort option is marked when the
        /// options popup first opens.
        /// </summary>
        private string _sortKey;

        public ObservableCollection<PatientListItemViewModel> Patients { get; set; }
        /// <summary>
        /// Patients with at least one queued med order, kept unique by PatientKey. It is added to
        /// here and on queuing, but nothing in this class removes entries.
        /// </summary>
        public ObservableCollection<PatientListItemViewModel> PatientsQueued { get; set; }
        public ObservableCollection<PatientUsageItemViewModel> PatientUsage { get; set; }
        public ObservableCollection<PatientMedOrderItemViewModel> PatientMedOrdersScheduled { get; set; }
        public ObservableCollection<PatientMedOrderItemViewModel> PatientMedOrdersUnScheduled { get; set; }

        public UIObservable<string> FilterButtonContent { get; set; }
        public UIObservable<string> FilterState { get; set; }
        public UIObservable<string> PatientListTitle { get; set; }
        public UIObservable<bool> HasScheduledMedOrders { get; set; }
        public UIObservable<bool> HasUnScheduledMedOrders { get; set; }
        public UIObservable<bool> HasMedOrders { get; set; }
        public UIObservable<bool> HasQueuedOrders { get; set; }
        public UIObservable<bool> HasNoUsage { get; set; }
        public UIObservable<bool> IsUsageSelected { get; set; }
        public UIObservable<bool> IsMedOrdersSelected { get; set; }
        public UIObservable<bool> QueuingEnabled { get; set; }
        /// <summary>
        /// Starts at 100. ShowHideQueuing only ever sets it to 0.
        /// </summary>
        public UIObservable<int> QueuingTabWidth { get; set; }

        public PatientListViewModel()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);

            FilterButtonContent = new UIObservable<string>();
            FilterState = new UIObservable<string>();
            PatientListTitle = new UIObservable<string>();
            HasMedOrders = new UIObservable<bool>(false);
            HasScheduledMedOrders = new UIObservable<bool>(false);
            HasUnScheduledMedOrders = new UIObservable<bool>(false);
            IsMedOrdersSelected = new UIObservable<bool>(false);
            HasQueuedOrders = new UIObservable<bool>(false);
            HasNoUsage = new UIObservable<bool>(false);
            IsUsageSelected = new UIObservable<bool>(false);
            QueuingEnabled = new UIObservable<bool>(true);
            QueuingTabWidth = new UIObservable<int>(100);

            showAllMedOrders = false;
            showOnlyQueuedOrders = false;

            // With an empty personal list the screen opens on all patients, otherwise on the
            // personal list.
            myPatients = BRILEVIONode.Instance.LoggedInUser.GetMyPatient();
            showMyPatients = myPatients.Count > 0;
            if (showMyPatients)
                PatientListTitle.Value = Properties.Resources.My_Patient_List;
            else
                PatientListTitle.Value = Properties.Resources.All_Patient_List;

            Patients = new ObservableCollection<PatientListItemViewModel>();
            PatientsQueued = new ObservableCollection<PatientListItemViewModel>();
            PatientUsage = new ObservableCollection<PatientUsageItemViewModel>();
            PatientMedOrdersScheduled = new ObservableCollection<PatientMedOrderItemViewModel>();
            PatientMedOrdersUnScheduled = new ObservableCollection<PatientMedOrderItemViewModel>();

            // Subscribing is what routes the four Handle methods' events to this instance.
            EventAggregation.Subscribe(this);
            EventAggregation.Publish(new ChangeTitleEvent(this, Facility.Instance.GetCurrentDepartment(false).Name));

            DisplayName = "";
            SelectedPatient = null;
            // Must run before any patient is selected, because Handle(PatientSelectedEvent) reads
            // QueuingEnabled to decide whether to load med orders.
            ShowHideQueuing();
            // Deferred at Background priority on the UI dispatcher, so the constructor returns
            // before the patient list is fetched and filled.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(LoadPatients));
        }

        public void FilterByMyPatients()
        {
            // LoadPatients only adds rows, so each caller clears Patients first to avoid
            // duplicates.
            Patients.Clear();
            showMyPatients = true;
            PatientListTitle.Value = Properties.Resources.My_Patient_List;
            LoadPatients();
        }

        public void FilterByAllPatients()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            Patients.Clear();
            showMyPatients = false;
            PatientListTitle.Value = Properties.Resources.All_Patient_List;
            LoadPatients();
        }

        public void ManageMyPatientsList()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            var windowManager = new WindowManager();
            var viewModel = new MyPatientsViewModel();
            // ShowDialog is modal, so the personal list is re-read only after the manage dialog
            // closes, picking up its changes. The view then switches to the personal filter even
            // if the list is now empty.
            windowManager.ShowDialog(viewModel);
            myPatients = BRILEVIONode.Instance.LoggedInUser.GetMyPatient();
            showMyPatients = true;
            PatientListTitle.Value = Properties.Resources.My_Patient_List;
            Patients.Clear();
            LoadPatients();
        }

        public void ShowLocations()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            var windowManager = new WindowManager();
            var viewModel = new AllDTListViewModel();
            windowManager.ShowDialog(viewModel);
        }

        public void ShowHideQueuing()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            var dept = Facility.Instance.GetCurrentDepartment(false);
            // The department's profile DT count decides whether queuing is offered at all. With
            // zero the queuing tab is hidden by zero width.
            var qCount = dept.ProfileDTCount();

            QueuingEnabled.Value = qCount > 0;
            if (qCount == 0)
            {
                QueuingTabWidth.Value = 0;
            }
        }

        public void ViewMedOrders()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            IsUsageSelected.Value = false;
            IsMedOrdersSelected.Value = true;
        }

        public void ViewUsage()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            IsUsageSelected.Value = true;
            IsMedOrdersSelected.Value = false;
        }

        public void EditMedOrderUsageView()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            List<TaskActionViewModel> actions = new List<TaskActionViewModel>();

            // Builds two mutually exclusive options for the active tab. The fourth argument
            // carries the current state, so the option in effect is the one passed true.
            if (IsMedOrdersSelected)
            {
                actions.Add(new TaskActionViewModel(() => SelectMedOrders(false), string.Format(Properties.Resources.Show_Due), "", !showAllMedOrders));
                actions.Add(new TaskActionViewModel(() => SelectMedOrders(true), string.Format(Properties.Resources.Show_All__Dept_), "", showAllMedOrders));
            }
            else
            {
                // "No returns or wastes" calls UsageFilter(true). That reaches
                // ChangeFilterState(false), which sets showAllTakenEvents false, the mode that
                // hides taken events with linked events.
                actions.Add(new TaskActionViewModel(() => UsageFilter(true), string.Format(Properties.Resources.Show_Dispenses_That_Have_No_Returns_or_Wastes), "", !showAllTakenEvents));
                actions.Add(new TaskActionViewModel(() => UsageFilter(false), string.Format(Properties.Resources.Show_All_Usage), "", showAllTakenEvents));
            }

            TasksViewModel taskListViewModel = new TasksViewModel(actions, 1, Properties.Resources.Profile_Options);
            // Cancel only closes the popup, leaving every filter as it was.
            taskListViewModel.AddCloseAction(new TaskActionViewModel(taskListViewModel.TryClose, Properties.Resources.Cancel, "", false));
            CommonUIHelpers.ShowUserPopup(taskListViewModel);
        }

        public void SelectMedOrders(bool allMedOrders)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            showAllMedOrders = allMedOrders;
            // Rebuilds both med order lists for the current patient. With no patient selected it
            // returns without clearing them.
            LoadPatientMedOrders(SelectedPatient);
        }

        public void EditPatientListFilterSort()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            // The entries alternate between sort keys and patient filters. The three entries with
            // empty text call SortPatientList(""), which returns at once, so choosing them does
            // nothing.
            List<TaskActionViewModel> actions = new List<TaskActionViewModel>
            {
                new TaskActionViewModel(() => SortPatientList("PatientLastName"), string.Format(Properties.Resources.By_Last_Name), "", _sortKey == "PatientLastName"),
                new TaskActionViewModel(() => FilterByMyPatients(), string.Format(Properties.Resources.My_Patients), "", showMyPatients),
                new TaskActionViewModel(() => SortPatientList("PatientFirstName"), string.Format(Properties.Resources.By_First_Name), "", _sortKey == "PatientFirstName"),
                new TaskActionViewModel(() => FilterByAllPatients(), string.Format(Properties.Resources.All_Patients__Dept__), "", !showMyPatients),
                new TaskActionViewModel(() => SortPatientList("PatientID"), string.Format(Properties.Resources.Patient_ID), "", _sortKey == "PatientID"),
                new TaskActionViewModel(() => ManageMyPatientsList(), string.Format(Properties.Resources.Manage_My_Patients_List), "", false),
                new TaskActionViewModel(() => SortPatientList("PatientVistNumber"), string.Format(Properties.Resources.Visit_Number), "", _sortKey == "PatientVistNumber"),
                new TaskActionViewModel(() => SortPatientList(""), "", "", false),
                new TaskActionViewModel(() => SortPatientList("PatientDOB"), string.Format(Properties.Resources.DOB), "", _sortKey == "PatientDOB"),
                new TaskActionViewModel(() => SortPatientList(""), "", "", false),
                new TaskActionViewModel(() => SortPatientList("RoomAndBed"), string.Format(Properties.Resources.Room_Number), "", _sortKey == "RoomAndBed"),
                new TaskActionViewModel(() => SortPatientList(""), "", "", false)
            };

            TasksViewModel taskListViewModel = new TasksViewModel(actions, 2, Properties.Resources.Patient_List_Options);
            taskListViewModel.AddCloseAction(new TaskActionViewModel(taskListViewModel.TryClose, Properties.Resources.Cancel, "", false));
            CommonUIHelpers.ShowUserPopup(taskListViewModel);
        }

        public void SortPatientList(string sortBy)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            // Null or empty keys return before _sortKey is changed, so the current sort stays
            // marked.
            if (string.IsNullOrEmpty(sortBy))
                return;

            List<PatientListItemViewModel> patientList = new List<PatientListItemViewModel>();
            // A copy is sorted because ObservableCollection has no Sort. The bound collection is
            // then refilled from the copy.
            foreach(PatientListItemViewModel item in Patients) { patientList.Add(item); }

            // Stored even for a key the switch does not know. In that case the list is refilled
            // unchanged.
            _sortKey = sortBy;
            switch (sortBy)
            {
                case "PatientLastName":
                    // string.Compare is culture-aware and puts null before any string. List.Sort
                    // is unstable, so equal names may swap places.
                    patientList.Sort((x, y) => string.Compare(x.Patient.LastName, y.Patient.LastName));
                    break;
                case "PatientFirstName":
                    patientList.Sort((x, y) => string.Compare(x.Patient.FirstName, y.Patient.FirstName));
                    break;
                case "PatientID":
                    patientList.Sort((x, y) => string.Compare(x.Patient.IDNumber, y.Patient.IDNumber));
                    break;
                case "PatientVistNumber":
                    patientList.Sort((x, y) => string.Compare(x.Patient.ActiveVisitNumber, y.Patient.ActiveVisitNumber));
                    break;
                case "PatientDOB":
                    // Dates compare chronologically, oldest birth date first.
                    patientList.Sort((x, y) => DateTime.Compare(x.Patient.BirthDate, y.Patient.BirthDate));
                    break;
                case "RoomAndBed":
                    patientList.Sort((x, y) => string.Compare(x.Patient.Room, y.Patient.Room));
                    break;
            }
            
            // Sorting covers only the rows currently shown. A later LoadPatients adds rows in
            // ordinal last-name order without reapplying _sortKey.
            Patients.Clear();
            foreach (PatientListItemViewModel item in patientList)
            {
                this.Patients.Add(item);
            }
        }

        private void ChangeFilterState(bool doShowAllTakenEvents)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            var dept = Facility.Instance.GetCurrentDepartment(false);
            // With no current department the filter state and labels are left unchanged.
            if (dept == null)
                return;

            if (doShowAllTakenEvents)
            {
                // The button text names the opposite choice from the mode just set, so pressing it
                // switches modes.
                showAllTakenEvents = true;
                FilterButtonContent.Value = Properties.Resources.Show_Dispenses_That_Have_No_Returns_or_Wastes;
                // The status line includes the department's UsageHrs between the two resource
                // strings.
                FilterState.Value = String.Format("{0} {1} {2}", Properties.Resources.Open_Dispenses, dept.UsageHrs, Properties.Resources.hours);
            }
            else
            {
                showAllTakenEvents = false;
                FilterButtonContent.Value = Properties.Resources.Show_All;
                FilterState.Value = String.Format("{0} {1} {2}", Properties.Resources.Open_Dispenses, dept.UsageHrs, Properties.Resources.hours);
            }
        }

        public void Handle(PatientSelectedEvent message)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            if (message == null)
                return;

            if (message.Model == null)
                return;

            // The WinForms wait cursor covers the loads below, which may fetch from the data
            // layer.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            SelectedPatient = message.Model.Patient;
            showOnlyQueuedOrders = message.ShowOnlyQueuedOrders;
            // doRefresh true asks the patient for fresh usage on every new selection.
            LoadPatientUsage(message.Model.Patient, true);
            // Med orders are loaded only when queuing is enabled, so HasMedOrders may still hold
            // an earlier patient's value here. That is why the check below also requires
            // QueuingEnabled.
            if (QueuingEnabled.Value)
                LoadPatientMedOrders(message.Model.Patient);
            // Opens on the med orders tab when the patient has orders and queuing is on. Otherwise
            // the usage tab is shown.
            if (HasMedOrders.Value && QueuingEnabled.Value)
            {
                IsMedOrdersSelected.Value = true;
                IsUsageSelected.Value = false;
            }
            else
            {
                IsMedOrdersSelected.Value = false;
                IsUsageSelected.Value = true;
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void LoadPatients()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // The progress dialog stays open until the end of the method. An exception before
            // dialog.Close would leave it up.
            var dialog = CommonUIHelpers.ShowProgressWait(Properties.Resources.Please_Wait__Loading_Patient_List_, 0, false, null);

            var department = Facility.Instance.GetCurrentDepartment(false);
            // Queued orders are fetched once per load and matched to patients by visit key below.
            var queuedOrders = BRILEVIONode.Instance.LoggedInUser.GetQueuedMedOrders();
            var allPatients = department.GetActivePatients(true);
            // Ordinal comparison sorts by character code. For example, "Zeta" comes before "abel"
            // because upper-case letters have lower codes.
            allPatients.Sort((x, y) => String.CompareOrdinal(x.LastName, y.LastName));
            foreach (var patient in allPatients)
            {
                if (showMyPatients)
                {
                    // Personal-list membership is matched by PatientKey against the cached
                    // myPatients.
                    if (myPatients.Any(userPatient => userPatient.PatientKey == patient.PatientKey))
                        this.Patients.Add(new PatientListItemViewModel(patient));
                }
                else
                {
                    this.Patients.Add(new PatientListItemViewModel(patient));
                }
                // The queued check runs for every active patient, even one the personal filter
                // kept out of Patients. So PatientsQueued can list patients that Patients does
                // not.
                foreach (var item in queuedOrders)
                {
                    if (patient.ActiveVisitKey == item.VisitKey)
                    {
                        // The PatientKey check stops a patient with several queued orders from
                        // being added more than once, and also stops duplicates across reloads,
                        // since PatientsQueued is not cleared.
                        if (!PatientsQueued.Any(userPatient => userPatient.Patient.PatientKey == patient.PatientKey))
                            PatientsQueued.Add(new PatientListItemViewModel(patient));
                        // Only ever set to true here. Nothing in this method sets it back to
                        // false.
                        HasQueuedOrders.Value = true;
                    }
                }
            }

            // Every load resets usage to the "no returns or wastes" mode and refreshes the filter
            // labels.
            ChangeFilterState(false);

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            dialog.Close();
        }

        public void Handle(PatientUsageSelectEvent message)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            // Returns quietly unless the event carries a usage row with an underlying event.
            if (message == null)
                return;

            if (message.Model == null)
                return;

            if (message.Model.Usage == null)
                return;

            if (message.Model.Usage.Event == null)
                return;

            // Department can disable wasting to the profile department OR the hospital can disable wasting 
            bool isWasteDisabled = false;
            var profile = Facility.Instance.GetCurrentDepartment(false);
            // A pre-configured facility takes the flag from the current department. Otherwise the
            // facility-wide flag applies.
            if (Facility.Instance.IsBRILEVIOPreConfigured)
            {
                if (profile.BRILEVIODisableWasting)
                    isWasteDisabled = true;
            }
            else
            {
                if (Facility.Instance.BRILEVIODisableWasting)
                    isWasteDisabled = true;
            }

            if (isWasteDisabled)
            {
                MsgBox.Show(Properties.Resources.Waste_is_not_enabled_, Properties.Resources.Patient_Usage, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Info);
            }
            else
            {
                // Only these three dispense statuses can be wasted. Any other status returns
                // without a message.
                switch (message.Model.Usage.Event.EventStatus)
                {
                    case EventStatus.Taken:
                    case EventStatus.DispensePatientSpecific:
                    case EventStatus.DispenseClosedVisit:
                        break;
                    default:
                        return;
                }

                User witness = null;
                if (message.Model.Usage.Supply.WitnessRequired)
                {
                    witness = CommonUIHelpers.CanIGetAWitness(string.Empty, Properties.Resources.Witness_Required_to_Waste_Supply__Please_enter_a_User_ID_and_password_for_Waste_);
                    if (witness == null)
                    {
                        // When the witness prompt is cancelled, the usage rows are rebuilt with
                        // doRefresh false, and no waste dialog is shown.
                        LoadPatientUsage(SelectedPatient, false);
                        return;
                    }
                }

                var windowManager = new WindowManager();
                var viewModel = new WasteViewModel(message.Model.Usage);
                // Null when the supply needs no witness. Otherwise it holds the user returned by
                // the witness prompt.
                viewModel.Witness = witness;
                windowManager.ShowDialog(viewModel);

                // The modal dialog has closed by now, so the reload with doRefresh true fetches
                // usage again and can show what the dialog recorded.
                LoadPatientUsage(SelectedPatient, true);
            }
        }

        private void LoadPatientUsage(Patient patient, bool doRefresh)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            // Clearing the existing collection keeps the same instance bound to the view, and only
            // creates one when the property is null.
            if (this.PatientUsage == null)
                this.PatientUsage = new ObservableCollection<PatientUsageItemViewModel>();
            else
                this.PatientUsage.Clear();

            // Returns after clearing, so a null patient shows an empty list. HasNoUsage keeps its
            // previous value.
            if (patient == null)
                return;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (showAllTakenEvents)
            {
                // Show-all mode: one row for each taken event from GetTakenEvents, each paired
                // with its linked events.
                PatientUsageList rawTakenEvents = patient.GetAllPatientUsage(doRefresh);
                PatientUsageList takenEvents = rawTakenEvents.GetTakenEvents();

                // HasNoUsage is true when the patient has no usage events at all.
                HasNoUsage.Value = rawTakenEvents.Count == 0;
                foreach (var item in takenEvents)
                {
                    // Linked events are found by the taken event's EventKey within the same raw
                    // list.
                    PatientUsageList relatedEvents = rawTakenEvents.GetLinkedEvents(item.Event.EventKey);
                    this.PatientUsage.Add(new PatientUsageItemViewModel(item, relatedEvents));
                }
            }
            else
            {
                PatientUsageList rawTakenEvents = patient.GetAllPatientUsage(doRefresh);
                PatientUsageList takenEvents = rawTakenEvents.GetTakenEvents();

                // Counts raw usage, not shown rows. A patient whose only taken events all have
                // linked events shows no rows while HasNoUsage is false.
                HasNoUsage.Value = rawTakenEvents.Count == 0;
                foreach (var item in takenEvents)
                {
                    PatientUsageList relatedEvents = rawTakenEvents.GetLinkedEvents(item.Event.EventKey);
                    // A row is kept only if it has no linked events. For example, with two taken
                    // events and one linked entry on the first, this mode shows one row and
                    // show-all shows two.
                    if (relatedEvents == null || relatedEvents.Count == 0)
                        this.PatientUsage.Add(new PatientUsageItemViewModel(item, relatedEvents));
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        private void LoadPatientMedOrders(Patient patient)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            // With no patient both lists keep their previous rows.
            if (patient == null)
                return;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            List<MedOrder> patientMedOrdeList;
            if (showAllMedOrders)
            {
                // Show-all reads every order with refresh true. The default mode asks only for due
                // orders.
                patientMedOrdeList = patient.GetAllMedOrders(true);
            }
            else
            {
                patientMedOrdeList = patient.GetDueMedOrders();
            }
            var queuedOrders = BRILEVIONode.Instance.LoggedInUser.GetQueuedMedOrders();
            if (PatientMedOrdersScheduled == null)
                PatientMedOrdersScheduled = new ObservableCollection<PatientMedOrderItemViewModel>();
            else
                PatientMedOrdersScheduled.Clear();

            if (PatientMedOrdersUnScheduled == null)
                PatientMedOrdersUnScheduled = new ObservableCollection<PatientMedOrderItemViewModel>();
            else
                PatientMedOrdersUnScheduled.Clear();

            // Counts orders, not rows, so it can be true while date or queue filtering leaves both
            // lists empty.
            HasMedOrders.Value = patientMedOrdeList.Count > 0;
            HasScheduledMedOrders.Value = false;
            HasUnScheduledMedOrders.Value = false;

            // Scheduled orders give one row per give schedule, or one row with a null schedule key
            // when they have none. Unscheduled orders give one row each.
            foreach (var order in patientMedOrdeList)
            {
                if (order.IsScheduled)
                {
                    if (order.GiveSchedules != null && order.GiveSchedules.Count > 0)
                    {
                        foreach (var schedule in order.GiveSchedules)
                        {
                            if (showAllMedOrders)
                            {
                                var item = new PatientMedOrderItemViewModel(order, schedule.Key, patient.PatientKey);
                                // IsQueuedOrder is evaluated first, so it always runs. Its side
                                // effects (queue keys, pre-selection) apply even when
                                // showOnlyQueuedOrders is false and the row would be added anyway.
                                if (IsQueuedOrder(queuedOrders, item) || !showOnlyQueuedOrders)
                                    PatientMedOrdersScheduled.Add(item);
                            }
                            else
                            {
                                // In due mode only due or late schedules become rows. For example,
                                // an order with three schedules where one is due gives one row.
                                if (schedule.IsDue || schedule.IsLate)
                                {
                                    var item = new PatientMedOrderItemViewModel(order, schedule.Key, patient.PatientKey);
                                    if (IsQueuedOrder(queuedOrders, item) || !showOnlyQueuedOrders)
                                        PatientMedOrdersScheduled.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        var item = new PatientMedOrderItemViewModel(order, null, patient.PatientKey);
                        if (IsQueuedOrder(queuedOrders, item) || !showOnlyQueuedOrders)
                            PatientMedOrdersScheduled.Add(item);
                    }
                    // Set once the order is scheduled, whether or not any of its rows passed the
                    // filters.
                    HasScheduledMedOrders.Value = true;
                }
                else
                {
                    var item = new PatientMedOrderItemViewModel(order, null, patient.PatientKey);
                    if (IsQueuedOrder(queuedOrders, item) || !showOnlyQueuedOrders)
                        PatientMedOrdersUnScheduled.Add(item);
                    HasUnScheduledMedOrders.Value = true;
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Matches a row against queued orders by medication order key, give schedule key and visit
        /// key. Each match copies queue keys onto the row and marks it selected, and the result is
        /// true if any entry matched.
        /// </summary>
        public bool IsQueuedOrder(List<QueuedMedOrder> queuedOrder, PatientMedOrderItemViewModel medOrder)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            bool returnQueuedOrder = false;
            foreach (var item in queuedOrder)
            {
                // The loop does not stop at the first match. An order queued once per supply
                // matches several entries, and each copies its QueueKey onto its own supply.
                if (medOrder.MedicationOrderKey == item.MedicationOrderKey &&
                    medOrder.GiveSheduleKey == item.GiveScheduleKey &&
                    medOrder.VisitKey == item.VisitKey)
                {
                    // The row's own QueueKey is taken only from the entry whose SupplyKey equals
                    // the row's supply.
                    if (medOrder.SupplyKey == item.SupplyKey)
                        medOrder.QueueKey = item.QueueKey;

                    foreach (var supplyItem in medOrder.MedOrderSpplies)
                    {
                        if (supplyItem.SupplyKey == item.SupplyKey)
                        {
                            supplyItem.QueueKey = item.QueueKey;
                        }
                    }
                    // Pre-selecting a matched row shows it as already queued when the list
                    // appears.
                    medOrder.IsSelected = true;
                    medOrder.IsPreSelected = true;
                    returnQueuedOrder = true;
                }
            }
            return returnQueuedOrder;
        }

        public void UsageFilter(bool? showAll)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);

            // Null toggles the current mode. A value v sets showAllTakenEvents to !v, so
            // UsageFilter(true) shows only dispenses without linked events.
            if (!showAll.HasValue)
                ChangeFilterState(!showAllTakenEvents);
            else
                ChangeFilterState(!showAll.Value);

            // Rebuilds rows with doRefresh false for the current patient. With no patient selected
            // it leaves the list empty.
            LoadPatientUsage(SelectedPatient, false);
        }

        // ----------------------- Med Orders - Queue Items ------------------------

        public void Handle(PatientMedOrderSelectEvent message)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            try
            {
                // New/Change order flag acknowledge
                message.Model.AckChangeNewStatus();
                message.Model.NewOrChanged.Value = "";

                var dept = Facility.Instance.GetCurrentDepartment(false);
                // The same pre-configured rule as wasting: department flag when pre-configured,
                // facility flag otherwise. A disabled result returns after acknowledging.
                if (Facility.Instance.IsBRILEVIOPreConfigured)
                {
                    if (dept.DisableQueuing)
                        return;
                }
                else
                {
                    if (Facility.Instance.BRILEVIODisableQueuing)
                        return;
                }

                // Each supply is queued separately and gets its own QueueKey back, which
                // Handle(PatientMedOrderDeSelectEvent) later removes as a group.
                if (message.Model.MedOrderSpplies != null && message.Model.MedOrder.OrderSupplies.Count > 0)
                {
                    foreach (var item in message.Model.MedOrderSpplies)
                    {
                        double? slideRangeQty = null;
                        // The quantity is passed only for a sliding-range supply that has a value.
                        // Otherwise null goes through.
                        if (item.IsSlidingRange)
                            if (item.SlidingRangeQuantity != null)
                                slideRangeQty = (double)item.SlidingRangeQuantity;

                        int? pharmCheckKey = null;
                        if (item.IsPharmacyCheckRequired)
                        {
                            if (item.PharmacyCheckKey != null)
                            {
                                // A pharmacy check key of -1 is treated the same as no key, so
                                // null is sent.
                                if (item.PharmacyCheckKey != -1)
                                    pharmCheckKey = item.PharmacyCheckKey;
                            }
                        }
                        item.QueueKey = BRILEVIONode.Instance.LoggedInUser.QueuedMedOrders(message.Model.MedicationOrderKey, message.Model.GiveSheduleKey,
                                item.SupplyKey, message.Model.VisitKey, slideRangeQty, pharmCheckKey);
                    }
                }
                double? slideRangeQuantity = null;
                // The nullable flags are cast to bool, which throws if they have no value. The
                // row-level quantity and check key come from the first order supply, so an empty
                // OrderSupplies throws here. Both cases end in the catch below.
                if ((bool)message.Model.IsSlidingRange)
                    if (message.Model.MedOrder.OrderSupplies[0].SlidingRangeQty != null)
                        slideRangeQuantity = (double)message.Model.MedOrder.OrderSupplies[0].SlidingRangeQty;

                int? pharmacyCheckKey = null;
                if ((bool)message.Model.IsPharmacyCheckRequired)
                {
                    if (message.Model.MedOrder.OrderSupplies[0].PharmacyCheckKey != null)
                    {
                        if (message.Model.MedOrder.OrderSupplies[0].PharmacyCheckKey != -1)
                            pharmacyCheckKey = message.Model.MedOrder.OrderSupplies[0].PharmacyCheckKey;
                    }
                }

                // The row itself is queued as well, under its own SupplyKey, and the returned key
                // is stored on the row.
                message.Model.QueueKey = BRILEVIONode.Instance.LoggedInUser.QueuedMedOrders(message.Model.MedicationOrderKey, message.Model.GiveSheduleKey,
                        message.Model.SupplyKey, message.Model.VisitKey, slideRangeQuantity, pharmacyCheckKey);

                if (!PatientsQueued.Any(userPatient => userPatient.Patient.PatientKey == message.Model.PatientKey))
                    PatientsQueued.Add(Patients.First(userPatient => userPatient.Patient.PatientKey == message.Model.PatientKey));
                HasQueuedOrders.Value = true;
            }
            catch (Exception ex)
            {
                // Logs first, then shows the outer message and each inner exception's message in
                // turn, one message box per level.
                Logging.Fatal(ex);
                Exception exInner = ex.InnerException;
                MsgBox.Show(ex.Message, Properties.Resources.Unable_to_Queue_Order, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                while (exInner != null)
                {
                    MsgBox.Show(exInner.Message, Properties.Resources.Unable_to_Queue_Order, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                    exInner = exInner.InnerException;
                }
            }
        }

        public void Handle(PatientMedOrderDeSelectEvent message)
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            var dept = Facility.Instance.GetCurrentDepartment(false);
            // When queuing is disabled this returns before touching any queue state, so the row
            // keeps its QueueKey.
            if (Facility.Instance.IsBRILEVIOPreConfigured)
            {
                if (dept.DisableQueuing)
                    return;
            }
            else
            {
                if (Facility.Instance.BRILEVIODisableQueuing)
                    return;
            }

            try
            {
                // With more than one supply every queued entry of the medication order is removed
                // at once, since each supply was queued separately; otherwise only the row's own
                // queue key is removed. Either way the row reads as unqueued afterwards.
                if (message.Model.MedOrder.OrderSupplies.Count() > 1)
                {
                    BRILEVIONode.Instance.LoggedInUser.RemoveQueuedOrdersOfMedorder(message.Model.MedicationOrderKey);
                    message.Model.QueueKey = null;
                    foreach (var supplyItem in message.Model.MedOrderSpplies)
                        supplyItem.QueueKey = null;
                }
                else
                {
                    // A row without a QueueKey was never queued, so there is nothing to remove.
                    // Its key is still set to null below.
                    if (message.Model.QueueKey != null)
                        BRILEVIONode.Instance.LoggedInUser.RemoveQueuedMedOrder((int)message.Model.QueueKey);

                    message.Model.QueueKey = null;
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                Exception exInner = ex.InnerException;
                // Same reporting as the queue handler: one message box for the outer exception and
                // one for each inner exception.
                MsgBox.Show(ex.Message, Properties.Resources.Unable_to_Remove_Queue_Order, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                while (exInner != null)
                {
                    MsgBox.Show(exInner.Message, Properties.Resources.Unable_to_Remove_Queue_Order, System.Windows.MessageBoxButton.OK, Models.ColorAccent.Error);
                    exInner = exInner.InnerException;
                }
            }
        }

        public void GetPatientTextFromKeyboard()
        {
            Logging.Info(MethodBase.GetCurrentMethod().ReflectedType.Name + " - " + MethodBase.GetCurrentMethod().Name);
            Keyboard.KeyboardText patientSearchKeyboard = new Keyboard.KeyboardText();
            // Opens the standard on-screen keyboard with an empty starting text and the patient
            // search title.
            KeyTextResult patientSearch = patientSearchKeyboard.GetKeyboardInput(KeyboardTypes.Standard, string.Empty, Properties.Resources.Patient_Search, 10, Properties.Resources.Search);
            // Only a confirmed entry is published, and that includes an empty string. Receivers of
            // PatientSearchEvent do the searching.
            if (patientSearch.WasCancelled == false)
            {
                EventAggregation.Publish(new PatientSearchEvent(patientSearch.EnteredText));
            }
        }
    }
}
