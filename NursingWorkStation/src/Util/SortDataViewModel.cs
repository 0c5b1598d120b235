/*
 * Plain pair of a display description and the field name to sort by, with no behavior. Both
 * strings can be replaced after construction.
 */
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;

namespace NursingWorkStation.Util
{
    public class SortDataViewModel
    {
        public string SortByDescription { get; set; }
        public string SortByField { get; set; }

        public SortDataViewModel(string sortByDescription, string sortByField)
        {
            SortByDescription = sortByDescription;
            SortByField = sortByField;
        }
    }
}
