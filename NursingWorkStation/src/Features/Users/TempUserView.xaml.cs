/*
 * Code-behind for the temporary-user dialog: it shows the directory user name fields when the
 * facility uses Active Directory, and it turns list and combo selections into events published
 * through EventAggregation, which TempUserViewModel subscribes to.
 */
using System.Windows;
using System.Windows.Controls;
using NursingWorkStation.Features.Shared;
using NursingWorkStation.Features.Users;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using NursingWorkStation.Models;

namespace NursingWorkStation.Features.Users
{
    /// <summary>
    /// Interaction logic for TempUserView.xaml
    /// </summary>
    public partial class TempUserView : UserControl
    {
        public TempUserView()
        {
            InitializeComponent();
            SetADUserNameVisibility();
        }

        /// <summary>
        /// This only ever shows the fields; when Active Directory is off they keep whatever
        /// visibility the markup gives them.
        /// </summary>
        private void SetADUserNameVisibility()
        {
            
            var multifac = Facility.Instance.GetMultiFacility();
            if (multifac.UseActiveDirectory)
            {
                LabelADUserName.Visibility = Visibility.Visible;
                ADUserName.Visibility = Visibility.Visible;
            }
        }

        private void ProfileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change that only removes items has no added items and publishes nothing.
            if (e.AddedItems.Count > 0)
            {
                var itemSel = (ProfileListItem)e.AddedItems[0];
                EventAggregation.Publish(new UserProfileSelectedEvent(itemSel));
            }
        }

        private void SelectedDays_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var itemSel = (ComboBoxItem)e.AddedItems[0];
                // The chosen item's content text, such as "3", is what the view model later parses
                // as the number of days.
                EventAggregation.Publish(new UserNumberofDaysSelected(itemSel.Content.ToString()));
            }
        }


    }
}
