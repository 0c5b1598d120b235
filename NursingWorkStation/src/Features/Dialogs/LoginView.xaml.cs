/*
 * Code-behind for the login control that steers keyboard focus between the user id and password
 * boxes. Focus goes to the user id box once, when the control first loads. Each key release in
 * that box checks for a barcode password. The buttons send focus back to the user id box, except
 * Enter on the default button, which moves on to the password box.
 */
using System.Net;
using System.Windows.Controls;
using System.Windows.Input;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using Raltavan.UI.Login;

namespace NursingWorkStation.Features.Dialogs
{
   public partial class LoginView : UserControl
   {
      public LoginView()
      {
         InitializeComponent();
         Loaded += OnLoaded;
      }
      private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
      {
         this.UserId.DelayedFocus();
         // Unsubscribing stops focus from being pulled back to the user id box if the control is
         // loaded again.
         Loaded -= OnLoaded;
      }
      private void UserId_PreviewKeyUp(object sender, KeyEventArgs e)
      {
         if (UserId == null) return;
         // Empty input returns early, so the barcode check only runs once there is text.
         var securePassword = new NetworkCredential("", UserId.Password).SecurePassword;
         if (string.IsNullOrEmpty(new NetworkCredential("", securePassword).Password)) return;
         if (new NetworkCredential("", securePassword).Password.Length == 0) return;

         // If it's a barcode password, handle special
         if (User.IsBarcodePassword(securePassword))
         {
            // The decoded password replaces the raw barcode text in the box before focus moves on.
            securePassword = User.GetPasswordFromBarcode(securePassword);
            UserId.Password = new NetworkCredential("", securePassword).Password;

            // Go to next field
            Password.Focus();
         }
      }

      private void Ok_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         Button myButton = e.Source as Button;
         if (myButton != null)
         {
            // When Enter fires the default button while the user id box has focus, focus moves to
            // the password box and the click is marked handled.
            if (myButton.IsDefaulted)
            {
               if (UserId.IsFocused)
               {
                  Password.Focus();
                  e.Handled = true;
                  return;
               }
            }
         }
         UserId.Focus();
      }

      private void Clear_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         UserId.Focus();
      }
   }
}
