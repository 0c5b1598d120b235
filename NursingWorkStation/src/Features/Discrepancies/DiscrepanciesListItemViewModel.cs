using Caliburn.Micro;
using System;
using System.Text;
using System.Windows;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Discrepancies
{
    public class DiscrepanciesListItemViewModel : Screen
    {
        // Collection Properties
        public string EventStatus { get; set; }
        public string GenericName { get; set; }
        public string EventDate { get; set; }
        public Discrepancy DiscrepancyItem { get; set; }

        /// <summary>
        /// Flattens one discrepancy into display strings for a list row.
        /// </summary>
        public DiscrepanciesListItemViewModel(Discrepancy discrepancy)
        {
            DiscrepancyItem = discrepancy;

            // Defensive check to make sure we have some valid data.
            if(discrepancy == null)
            {
                // With a null discrepancy every display string stays null and DiscrepancyItem is
                // null.
                return;
            }

            // Check for a valid Supply object (sometimes we just don't have one), and fill in automatically if not.
            if (discrepancy.Supply == null)
            {
                GenericName = Properties.Resources.n_a;
            }
            else
            {
                GenericName = discrepancy.Supply.GenericName;
            }

            // Status is a long string of characters and has a converter class to change it to user readable format. Reuse it here.
            EventStatus = BRILEVIO.Data.EventStatusToString.Convert(discrepancy.Status);

            // Use the current department and dateformat to display Date of event on discrepancy screen. Countries vary.
            EventDate = discrepancy.EventDate.ToString(Facility.Instance.GetCurrentDepartment(false).DateFormat + " HH:mm:ss");
        }
    }
}
