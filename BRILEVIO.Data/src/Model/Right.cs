/*
 * Plain record of one user access right with its description, sequence and product filter;
 * CustomerDefinedClassKey starts at -1 rather than 0.
 */
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    public class Right
    {
        public Right()
        {
            CustomerDefinedClassKey = -1; 
        }
        public int UserKey { get; set; }
        public int AccessKey { get; set; }
        public string AccessDescription { get; set; }
        public int SequenceNumber { get; set; }
        public int CustomerDefinedClassKey { get; set; }
        public string ProductFilter { get; set; }
    }
}
