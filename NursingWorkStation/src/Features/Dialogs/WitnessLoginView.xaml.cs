/*
 * Login form code-behind that keeps the user ID box focused and, after each key release, checks
 * whether the typed user ID is a bar code; if so, it replaces the text with what
 * User.GetPasswordFromBarcode returns and moves focus to the password box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Dialogs
{
    public partial class WitnessLoginView : UserControl
    {
        public WitnessLoginView()
        {
            InitializeComponent();
        }

        private void UserId_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (UserId == null) { return; }
            // The plain text is wrapped in a SecureString for the User bar-code helpers, and empty
            // input returns before they run.
            System.Security.SecureString secureUserID = new System.Net.NetworkCredential("", UserId.Password).SecurePassword;
            if (string.IsNullOrEmpty(new System.Net.NetworkCredential("", secureUserID).Password)) { return; }
            if (new System.Net.NetworkCredential("", secureUserID).Password.Length == 0) { return; }

            // Check that the user typed a bar code into the User ID field
            if (User.IsBarcodePassword(secureUserID))
            {
                secureUserID = User.GetPasswordFromBarcode(secureUserID);
                UserId.Password = new System.Net.NetworkCredential("", secureUserID).Password;
                Password.Focus();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UserId.Focus();
        }

        /// <summary>
        /// The Clear and OK buttons both send focus back to the user ID box, ready for the next
        /// entry.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            UserId.Focus();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            UserId.Focus();
        }
    }
}
