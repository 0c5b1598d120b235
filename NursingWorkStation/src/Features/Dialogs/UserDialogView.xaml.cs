/*
 * Code-behind for the user dialog window that lets the user drag the window with the left mouse
 * button.
 */
using System.Windows;
using System.Windows.Input;

namespace NursingWorkStation.Features.Dialogs
{
 /// <summary>
 /// Interaction logic for UserDialogView.xaml
 /// </summary>
   public partial class UserDialogView
   {
      public UserDialogView()
      {
         InitializeComponent();
      }

      private void Move(object sender, MouseButtonEventArgs e)
      {
         if (e.LeftButton == MouseButtonState.Pressed)
         {
            DragMove();
         }
      }
   }
}
