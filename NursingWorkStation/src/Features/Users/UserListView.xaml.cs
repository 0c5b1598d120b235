/*
 * Code-behind for a WPF user-list view that narrows its fields on small screens, shows the Active
 * Directory user-name fields only when the facility settings enable them, and forwards user and
 * profile selections as events through EventAggregation. Two data grids clear their cell selection
 * whenever it changes, so they never keep a highlighted cell.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using System.Windows;
using System.Windows.Controls;
using BRILEVIO.Data.Model;
using NursingWorkStation.Features.Users;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using System.Data.Common;

namespace NursingWorkStation.Features.Users
{
    #region Interaction logic for UserListView.xaml

    public partial class UserListView : UserControl
    {
      
        public UserListView()
        {
            InitializeComponent();

            // A primary screen 1024 or fewer pixels wide (e.g. 1024x768) gets these fixed widths;
            // at 1280 the XAML widths stay.
            if (SystemParameters.FullPrimaryScreenWidth <= 1024)
            {
                //resize the controls for low resolution
                UserList.Width = 250;
                SelectedFirstName.Width = 200;
                SelectedMiddleName.Width = 200;
                SelectedLastName.Width = 200;
                SelectedCardNumber.Width = 200;
                SelectedUserName.Width = 200;
                SelectedADUserName.Width = 200;
                // WPF lets MinWidth win over Width, so MinWidth is lowered too, or a larger XAML
                // minimum would keep the field wide.
                SelectedProfileDescription.MinWidth = 200;
                SelectedProfileDescription.Width = 200;
                SelectedExpirationDate.Width = 200;
            }

            SetADUserNameVisibility();
        }

        private void SetADUserNameVisibility()
        {
            var CurrentFacsettings = (Facility.Instance.GetMultiFacility(false));
            // There is no else branch, so with Active Directory off the XAML visibility of these
            // fields stays as declared.
            if (CurrentFacsettings.UseActiveDirectory == true)
            {
                //show it
                LabelADUserName.Visibility = Visibility.Visible;
                ADUserName.Visibility = Visibility.Visible;
            }
            
        }
        private void UserSelected(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection leaves AddedItems empty and publishes nothing; if several
            // rows are added, only the first is published.
            if (e.AddedItems.Count > 0)
            {
                // The hard cast throws if the list holds anything other than
                // UserListItemViewModel.
                var item = (UserListItemViewModel) e.AddedItems[0];
                EventAggregation.Publish(new UserSelectedEvent(item));
            }
        }

        private void RightList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is DataGrid dgrd)) return;
            dgrd.UnselectAllCells();
        }

        private void RightCDCList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(sender is DataGrid dgrd)) return;
            dgrd.UnselectAllCells();
        }
      
        private void SelectedProfileDescription_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (ProfileListItem) e.AddedItems[0];
                EventAggregation.Publish(new UserProfileSelectedEvent(item));
            }
        }
    }

    #endregion
}
