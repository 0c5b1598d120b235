/*
 * Copies a stored user profile's key, description and product filter into a flat item that the
 * temporary-user dialog lists as its profile choices.
 */
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Users
{
    public class ProfileListItem
    {
        public int UserProfileKey { get; set; }

        public string ProfileDescription { get; set; }

        public string ProductFilter { get; set; }

        public ProfileListItem(BRILEVIO.Data.Model.UserProfile uProfile)
        {
            UserProfileKey = uProfile.UserProfileKey;
            // Null fields are skipped, so the matching properties stay null as well.
            if (uProfile.ProfileDescription != null)
                ProfileDescription = uProfile.ProfileDescription;
            if (uProfile.ProductFilter != null)
                ProductFilter = uProfile.ProductFilter;
            
        }
    }
}
