/*
 * Placeholder screen shown while nobody is logged in. On construction it subscribes, publishes a
 * please-login title, clears the logged-in user and blanks its display name.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using NursingWorkStation.Models;

namespace NursingWorkStation.Features.Shell
{
    public class BlankViewModel : Screen
    {
        public BlankViewModel()
        {
            Util.EventAggregation.Subscribe(this);
            Util.EventAggregation.Publish(new ChangeTitleEvent(this, Properties.Resources.Please_Login));

            BRILEVIO.Data.Model.BRILEVIONode.Instance.LoggedInUser = null;
            DisplayName = "";
        }
    }
}
