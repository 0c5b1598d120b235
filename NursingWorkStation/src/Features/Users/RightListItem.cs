/*
 * Flattens a stored access right into a plain list row with its user and access keys, description,
 * sequence number, class key and product filter.
 */
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Users
{
    public class RightListItem
    {

        public int UserKey { get; set; }

        public int AccessKey { get; set; }

        public string AccessDescription { get; set; }

        public int SequenceNumber { get; set; }

        public int CustomerDefinedClassKey { get; set; }

        public string ProductFilter { get; set; }

        public RightListItem(BRILEVIO.Data.Model.Right right)
        {
            // A null right leaves every property at its default, which means zero keys and null
            // strings.
            if (right == null)
                return;
           
            UserKey = right.UserKey;
            AccessKey = right.AccessKey;
            if (right.AccessDescription != null)
            {
                // The description goes through BelnoNorCultureInfo.Get instead of being copied as
                // stored. That call is skipped when the description is null.
                AccessDescription = BelnoNorCultureInfo.Get(right.AccessDescription);
            }
            SequenceNumber = right.SequenceNumber;
            CustomerDefinedClassKey = right.CustomerDefinedClassKey;
            // A null product filter stays null rather than becoming empty.
            if (right.ProductFilter != null)
            {
                ProductFilter = right.ProductFilter;
            }
        }
    }
}
