/*
 * Wraps a WasteReason for grid display by copying its Description into ReasonDescription.
 */
using BRILEVIO.Data.Model;


namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class WasteReasonItemViewModel
    {
        public string ReasonDescription { get; set; }
        public WasteReason Reason { get; set; }
        public WasteReasonItemViewModel(WasteReason reason)
        {
            ReasonDescription = string.Empty;
            // A null reason leaves the description empty and Reason null, and
            // WasteViewModel.Handle ignores such an item.
            if (reason == null)
                return;

            ReasonDescription = reason.Description;
            Reason = reason;
        }
    }
}
