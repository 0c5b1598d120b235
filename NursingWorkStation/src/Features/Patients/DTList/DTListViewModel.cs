/*
 * Holds a single DT name as a UI-observable value for display in a list row.
 */
using Caliburn.Micro;

namespace NursingWorkStation.Features.Patients.DTList
{
    public class DTListViewModel : Screen
    {
        public UIObservable<string> DtName { get; set; }
        public DTListViewModel(string dtName)
        {
            DtName = new UIObservable<string>(dtName, 0);
        }
    }
}
