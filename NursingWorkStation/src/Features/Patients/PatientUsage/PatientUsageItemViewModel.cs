/*
 * Builds the display text for one patient usage row and for the rows of its linked usages. The
 * constructor starts each text empty and each flag false, then returns early if the usage or its
 * event is null. Otherwise it loads lot info, composes the quantity, lot and expiry text, writes
 * status wording for a medication order or an override, names the acting user, and reads dose and
 * high-alert data from the supply. Each linked usage is wrapped in its own
 * PatientUsageLinkedItemViewModel.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using System;
using System.Text;

namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class PatientUsageItemViewModel : Screen
    {
        public string Qty { get; set; }
        public string DrugNameDisplay { get; set; }
        public string StatusDate { get; set; }
        public string UserAction { get; set; }
        public Usage Usage { get; set; }
        public PatientUsageList LinkedEvents { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<PatientUsageLinkedItemViewModel> LinkedItems { get; set; }
        public UIObservable<bool> IsUsageHighAlert { get; set; }
        public UIObservable<string> OrderDose { get; set; }
        public UIObservable<bool> HasSupplyDose { get; set; }

        public PatientUsageItemViewModel(Usage usage, PatientUsageList linkedEvents)
        {
            Qty = string.Empty;
            DrugNameDisplay = string.Empty;
            StatusDate = string.Empty;
            UserAction = string.Empty;
            IsUsageHighAlert = new UIObservable<bool>(false);
            HasSupplyDose = new UIObservable<bool>(false);
            OrderDose = new UIObservable<string>();

            if (usage == null)
                return;

            if (usage.Event == null)
                return;

            // This must run before the LotInfo checks below, because they read what it loads.
            usage.Event.GetLotInfo(); // load the lot info

            // The quantity is shown as an absolute value, so an event quantity of -2 appears as 2.
            if (usage.Event.Quantity.HasValue)
            {
                Qty = Properties.Resources.Qty + ": " + Math.Abs(usage.Event.Quantity.Value).ToString();
            }
            if (usage.Event.LotInfo != null)
            {
                if (!String.IsNullOrWhiteSpace(usage.Event.LotInfo.LotNumber))
                {
                    Qty = Qty + " " + Properties.Resources.Lot + ": " + usage.Event.LotInfo.LotNumber;
                }
                // An expiration date equal to DateTime.MinValue counts as none and adds no text.
                // When DefaultCulture is fr-CA the date is written yyyy-MM-dd; other cultures get
                // dd-MMM-yyyy.
                if (usage.Event.LotInfo.ExpirationDate > System.DateTime.MinValue)
                {
                    if (BelnoNorCultureInfo.DefaultCulture == "fr-CA")
                        Qty = Qty + " " + Properties.Resources.Exp_Date + ": " + usage.Event.LotInfo.ExpirationDate.ToString("yyyy-MM-dd");
                    else
                        Qty = Qty + " " + Properties.Resources.Exp_Date + ": " + usage.Event.LotInfo.ExpirationDate.ToString("dd-MMM-yyyy");
                }
                
            }
            // A usage without a supply, as the null check further down allows, shows no name.
            DrugNameDisplay = usage.Supply != null ? usage.Supply.FullDisplayName : string.Empty;
            // Only a MedicationOrderKey with a value above zero marks a medication-order event; a
            // null, zero or negative key gets the override wording.
            bool medOrderEvnt = false;

            if (usage.Event.MedicationOrderKey.HasValue)
            {
                if (usage.Event.MedicationOrderKey.Value > 0)
                {
                    medOrderEvnt = true;
                }
            }
            StatusDate = EventStatusToString.Convert(usage.Event.EventStatus);
            if (medOrderEvnt == true)
                StatusDate = StatusDate + " " + Properties.Resources.by_MedOrder + " @ " + usage.Event.EventDateString;
            else
                StatusDate = StatusDate + " " + Properties.Resources.by_Override + " @ " + usage.Event.EventDateString;

            // The name is written as last name, a comma, then first name with no space, and
            // usage.User must be non-null here.
            UserAction = Properties.Resources.By_User + " " + usage.User.LastName + "," + usage.User.FirstName;
            if (usage.Supply != null)
            {
                // HasSupplyDose stays false only when both Dose and DoseUnits are null or empty;
                // either one alone produces the dose line.
                if (string.IsNullOrEmpty(usage.Supply.Dose) && string.IsNullOrEmpty(usage.Supply.DoseUnits))
                {
                    HasSupplyDose.Value = false;
                }
                else
                {
                    OrderDose.Value = Properties.Resources.Dose + ": " + usage.Supply.Dose + " " + usage.Supply.DoseUnits;
                    HasSupplyDose.Value = true;
                }
                IsUsageHighAlert.Value = usage.Supply.IsHighAlert;
            }
            // Usage, LinkedEvents and LinkedItems are assigned only when neither early return
            // above was taken.
            Usage = usage;
            LinkedEvents = linkedEvents;

            LinkedItems = new System.Collections.ObjectModel.ObservableCollection<PatientUsageLinkedItemViewModel>();
            // Each entry of linkedEvents becomes one linked row, in the list's enumeration order.
            foreach (Usage item in LinkedEvents)
            {
                LinkedItems.Add(new PatientUsageLinkedItemViewModel(item));
            }
        }

    }
}
