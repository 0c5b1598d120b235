/*
 * Screen-based row model for a profile that holds its key, an observable description and a product
 * filter; nothing here fills these from stored data.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Users
{
    public class ProfileListItemViewModel:Screen
    {

        public int UserProfileKey { get; set; }

        public UIObservable<string> ProfileDescription { get; set; }

        public string ProductFilter { get; set; }


        public ProfileListItemViewModel()
        {
            ProfileDescription = new UIObservable<string>("");
        }
    }
}
