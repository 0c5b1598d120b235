/*
 * Builds the display text for one usage linked to a main usage row: the unused quantity, the
 * status with medication-order or override wording and the event date, and the acting user. A null
 * usage or event leaves all three strings empty.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using System;
using System.Text;
namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class PatientUsageLinkedItemViewModel : Screen
    {
        public string Qty { get; set; }
        public string StatusDate { get; set; }
        public string UserAction { get; set; }
        public Usage Usage { get; set; }

        public PatientUsageLinkedItemViewModel(Usage usage)
        {
            Qty = string.Empty;
            StatusDate = string.Empty;
            UserAction = string.Empty;
            if (usage == null)
                return;

            if (usage.Event == null)
                return;

            // The unused amount is rounded to three decimals and shown without its sign, then
            // followed by UnusedUnits; for example, -1.2344 becomes 1.234.
            if (usage.Event.UnUsedAmount.HasValue)
            {
                Qty = Properties.Resources.Qty + ": " + Math.Abs(Math.Round(usage.Event.UnUsedAmount.Value,3)).ToString() + " " + usage.Event.UnusedUnits;
            }
            bool medOrderEvnt = false;

            // As in PatientUsageItemViewModel, only a key above zero counts as a medication-order
            // event.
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

            UserAction = Properties.Resources.By_User + " " + usage.User.LastName + "," + usage.User.FirstName;
            Usage = usage;
        }
    }
}
