/*
 * Turns one PreviousAccess record into plain display strings for the previous-access grid. It also
 * hosts that grid in a user control that clears its cell selection whenever the selection changes.
 * PrevAccessViewModel creates one PrevAccessListItem per record it fetches, and the grid binds to
 * those strings.
 */
using System;
using System.Windows.Controls;
using BRILEVIO.Data.Model;


namespace NursingWorkStation.Features.Discrepancies
{
    public class PrevAccessListItem
    {
        public string EventQty { get; set; }
        public string PositionDescription { get; set; }
        public string EventStatus { get; set; }
        public string UserName { get; set; }
        public string UserCountRemaining { get; set; }
        public string UserDispenseCount { get; set; }
        public string PatientName { get; set; }
        public string EventDate { get; set; }
        public string SystemCountRemaining { get; set; }
        public string SystemDispenseCount { get; set; }

        public PrevAccessListItem(PreviousAccess prevAccess)
        {
            // Every field starts empty. A null prevAccess, or any missing sub-object, yields
            // blanks instead of nulls in the grid.
            EventQty = String.Empty;
            PositionDescription = String.Empty;
            EventStatus = String.Empty;
            UserName = String.Empty;
            UserCountRemaining = String.Empty;
            UserDispenseCount = String.Empty;
            PatientName = String.Empty;
            EventDate = String.Empty;
            SystemCountRemaining = String.Empty;
            SystemDispenseCount = String.Empty;
            if (prevAccess == null) return;

            if (prevAccess.Patient != null)
            {
                // Produces "Last,First" unless both parts are empty. With only a last name "Doe"
                // the result is "Doe,".
                if (String.IsNullOrEmpty(prevAccess.Patient.LastName) && String.IsNullOrEmpty(prevAccess.Patient.FirstName)) PatientName = String.Empty;
                else PatientName = prevAccess.Patient.LastName + ","  + prevAccess.Patient.FirstName;
            }
            if (prevAccess.PreviousAccessEvent != null)
            {
                // Uses the department's date format followed by a 24-hour time, for example the
                // date then "14:05:09".
                EventDate = prevAccess.PreviousAccessEvent.EventDate.ToString(Facility.Instance.GetCurrentDepartment().DateFormat + " HH:mm:ss");
                EventQty = prevAccess.PreviousAccessEvent.Quantity.ToString();
                EventStatus = BRILEVIO.Data.EventStatusToString.Convert(prevAccess.PreviousAccessEvent.EventStatus);
                // Each count is nullable and stays empty when null. Otherwise it is shown without
                // sign, so -2 becomes "2".
                if(prevAccess.PreviousAccessEvent.SystemDispenseCount != null) SystemDispenseCount = Math.Abs(prevAccess.PreviousAccessEvent.SystemDispenseCount.Value).ToString();
                if (prevAccess.PreviousAccessEvent.UserCountRemaining != null) UserCountRemaining = Math.Abs(prevAccess.PreviousAccessEvent.UserCountRemaining.Value).ToString();
                if (prevAccess.PreviousAccessEvent.UserDispenseCount != null) UserDispenseCount = Math.Abs(prevAccess.PreviousAccessEvent.UserDispenseCount.Value).ToString();
                if (prevAccess.PreviousAccessEvent.SystemCountRemaining != null) SystemCountRemaining = Math.Abs(prevAccess.PreviousAccessEvent.SystemCountRemaining.Value).ToString();
            }
            if (prevAccess.User != null)
            {
                // There is no empty check here, so a user with neither name shows as ",".
                UserName = prevAccess.User.LastName + "," + prevAccess.User.FirstName;                
            }
            if (prevAccess.SupplyPo != null)
            {
                PositionDescription = prevAccess.SupplyPo.Description;
            }
        }
    }

    /// <summary>
    /// Interaction logic for PrevAccessView.xaml
    /// </summary>
    public partial class PrevAccessView : UserControl
    {
        public PrevAccessView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing every selection keeps the grid display-only.
        /// </summary>
        private void PrevAccessList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PrevAccessList.UnselectAllCells();
        }
    }
}
