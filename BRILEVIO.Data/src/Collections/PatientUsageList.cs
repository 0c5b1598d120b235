using System.Collections.Generic;
using System.Linq;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data.Collections
{
    public class PatientUsageList : List<Usage>
    {
        /// <summary>
        /// The usages whose event links to no other event, in list order.
        /// </summary>
        public PatientUsageList GetTakenEvents()
        {
            PatientUsageList takenEvents = new PatientUsageList();
            takenEvents.AddRange(this.Where(usage => !usage.Event.LinkKey.HasValue));
            return takenEvents;
        }

        /// <summary>
        /// The usages whose event links to the given event (its returns and wastes), in list order;
        /// empty when there are none.
        /// </summary>
        public PatientUsageList GetLinkedEvents(int eventKey)
        {
            PatientUsageList linkedEvents = new PatientUsageList();
            linkedEvents.AddRange(this.Where(usage => usage.Event.LinkKey == eventKey));
            return linkedEvents;
        }
    }
}
