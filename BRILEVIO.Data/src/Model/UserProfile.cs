/*
 * Holds one user profile's key, description, product filter and enabled flag, and can fetch the
 * full profile list through MedServerData.
 */
using System;
using BRILEVIO.Log;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    public class UserProfile
    {
        public int UserProfileKey { get; set; }
        public string ProfileDescription { get; set; }
        public string ProductFilter { get; set; }
        public char BRILEVIOEnabled { get; set; }

        public UserProfile()
        {
        }

        public Collections.UserProfileList GetUserProfiles()
        {
            Collections.UserProfileList Profiles = new Collections.UserProfileList();
            // On failure the exception is logged and the empty list created above is returned; on
            // success the list from the data layer is returned as is.
            try
            {
                MedServerData sd = new MedServerData();
                Profiles = sd.GetUserProfiles();
            }
            catch (Exception e)
            {
                Logging.Fatal(e);
                return Profiles;
            }

            return Profiles;
        }
    }
}
