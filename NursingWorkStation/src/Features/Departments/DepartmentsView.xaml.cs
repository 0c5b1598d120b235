/*
 * Lets a user pick one department. DepartmentsViewModel loads the user's departments through
 * Facility.Instance, wraps each in a DepartmentListItemViewModel for the list, and selects one on
 * its own when there is exactly one. The chosen key travels through the shared
 * Facility.Instance.SelectedDepartmentKey: the view's selection handler writes it and Ok reads it,
 * with 0 meaning none chosen.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Departments
{

    /// <summary>
    /// A list row wrapping a DepartmentInfo. The constructor copies its name, key and facility
    /// fields into properties and keeps the object itself; with null, every member keeps its
    /// default.
    /// </summary>
    public class DepartmentListItemViewModel : Screen
    {
        #region public fields
        public string DepartmentName { get; set; }
        public int DepartmentKey { get; set; }
        public int MultiFacilityKey { get; set; }
        public string MultiFacilityName { get; set; }
        #endregion

        #region Constructors
        public DepartmentListItemViewModel(DepartmentInfo departmentInfo)
        {
            if (departmentInfo == null) return;
            DepartmentName = departmentInfo.DepartmentName;
            DepartmentKey = departmentInfo.DepartmentKey;
            MultiFacilityKey = departmentInfo.MultiFacilityKey;
            MultiFacilityName = departmentInfo.MultiFacilityName;
            DepartmentInfo = departmentInfo;
        }
        #endregion

        public DepartmentInfo DepartmentInfo;
    }

    /// <summary>
    /// Interaction logic for DepartmentsView.xaml
    /// </summary>
    public partial class DepartmentsView
    {
        #region Constructors
        public DepartmentsView() {
          InitializeComponent();
        }
        #endregion

        #region Event Logic
        private void Ok_Click(object sender, RoutedEventArgs e) {
            if (UserDepartments.SelectedItems == null) return;
        }

        private void UserDepartments_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Only the first added item is read. A change that adds nothing, such as clearing the
            // selection, makes AddedItems empty and leaves the stored key as it was.
            if (e.AddedItems.Count == 0) return;
            // The cast assumes the list holds DepartmentListItemViewModel rows, and any other item
            // type throws here.
            var selectedDepartment = (DepartmentListItemViewModel) e.AddedItems[0];
            Facility.Instance.SelectedDepartmentKey = selectedDepartment.DepartmentKey;
        }
        #endregion
    }

    public class DepartmentsViewModel : Screen {

        #region public properties
        public ObservableCollection<DepartmentListItemViewModel> UserDepartments { get; set; }
        public int UserKey { get; set; }
        public int DepartmentCount { get; set; }

        #endregion

        #region Constructors
        public DepartmentsViewModel(int userKey) {
            DepartmentCount = 0;
            // The key is cleared so Ok cannot accept one left by an earlier selection. This must
            // come before LoadUserDepartments, which sets the key when only one department exists.
            Facility.Instance.SelectedDepartmentKey = 0;
            // Init
            UserDepartments = new ObservableCollection<DepartmentListItemViewModel>();
            UserKey = userKey;
            LoadUserDepartments();
            EventAggregation.Subscribe(this);
        }
        #endregion

        #region Business Logic
        private void LoadUserDepartments() {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // A null result becomes an empty list, so the count is 0 instead of a null
            // dereference.
            var userDepartments = Facility.Instance.GetUserDepartments(UserKey) ?? new DepartmentList();
            DepartmentCount = userDepartments.Count;
            // If only one department available, select it and continue.
            if (DepartmentCount == 1) {
                // The single department is selected and loaded at once, and the list stays empty
                // since there is nothing to choose. The cursor is reset on every return path.
                Facility.Instance.SelectedDepartmentKey = userDepartments[0].DepartmentKey;
                Facility.Instance.GetCurrentDepartment(true);
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }
            // If no departments, something is wrong
            if (userDepartments.Count == 0) {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }
            // Ordinal comparison sorts by character code, so it is case-sensitive: Zeta comes
            // before alpha.
            userDepartments.Sort((x, y) => string.CompareOrdinal(x.DepartmentName, y.DepartmentName));
            // More than one
            foreach (DepartmentInfo item in userDepartments) {
                UserDepartments.Add(new DepartmentListItemViewModel(item));
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        #endregion

        #region methods
        public void Ok() {
            // A key of 0 means nothing was chosen, either by the user or by the single-department
            // case, so the dialog stays open.
            if (Facility.Instance.SelectedDepartmentKey == 0) {
                MsgBox.Show(Resources.Please_select_a_department_, Resources.Department_Selection, MessageBoxButton.OK, ColorAccent.Info, "");
                return;
            }
            Facility.Instance.GetCurrentDepartment(true);
            // Closes the screen with a true result once the department has been loaded.
            TryClose(true);
        }
        #endregion
    }


}
