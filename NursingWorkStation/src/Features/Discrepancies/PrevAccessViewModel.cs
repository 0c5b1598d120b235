/*
 * Loads one discrepancy's previous accesses into a list for the previous-access dialog, limited to
 * a look-back period in days set for the facility.
 */
using System;
using System.Collections.ObjectModel;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Discrepancies
{
    public class PrevAccessViewModel
    {
        public ObservableCollection<PrevAccessListItem> PrevAccessList { get; set; }
        public Discrepancy DiscrepantItem { get; set; }

        public PrevAccessViewModel(Discrepancy discrepancy)
        {
            DiscrepantItem = discrepancy;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (PrevAccessList != null) PrevAccessList.Clear(); else PrevAccessList = new ObservableCollection<PrevAccessListItem>();

            var prevAccessDays = Facility.Instance.PreviousAccessDays;
            // Zero means 14 days. A positive value is negated, so 30 becomes -30 and the cutoff is
            // now minus 30 days. A negative value is used as it is.
            if (prevAccessDays == 0)
                prevAccessDays = 14;
            if (prevAccessDays > 0) prevAccessDays *= -1;
            foreach (var item in DiscrepantItem.GetPreviousAccesses(DateTime.Now.AddDays(prevAccessDays)))
            {
                PrevAccessList.Add(new PrevAccessListItem(item));
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }
}
