/*
 * Screen-based row model with the same fields as RightListItem; the constructor sets nothing, so
 * each value stays zero or null until it is assigned.
 */
using Caliburn.Micro;

namespace NursingWorkStation.Features.Users
{
    public class RightListItemViewModel : Screen
    {

        public int UserKey { get; set; }

        public int AccessKey { get; set; }

        public string AccessDescription { get; set; }

        public int SequenceNumber { get; set; }

        public int CustomerDefinedClassKey { get; set; }

        public string ProductFilter { get; set; }
        public RightListItemViewModel()
        {

        }
    }
}
