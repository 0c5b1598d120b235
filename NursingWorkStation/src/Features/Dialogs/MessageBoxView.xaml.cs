using System.Windows;
using System.Windows.Input;

namespace NursingWorkStation.Features.Dialogs
{
   public partial class MessageBoxView
   {
      /// <summary>
      /// Set in OnLoad from DataContext; the button handlers assume it is non-null.
      /// </summary>
      private MessageBoxViewModel m_ViewModel;

      public MessageBoxView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// The window has no title bar, so dragging the border with the left button moves it.
      /// </summary>
      public void Move(object sender, MouseButtonEventArgs e)
      {
         if (e.LeftButton == MouseButtonState.Pressed)
         {
            DragMove();
         }
      }
      // Ok button click
      private void Ok(object sender, RoutedEventArgs e)
      {
         m_ViewModel.Ok();
      }

      // Yes button click
      private void Yes(object sender, RoutedEventArgs e)
      {
         m_ViewModel.Yes();
      }

      // No button click
      private void No(object sender, RoutedEventArgs e)
      {
         m_ViewModel.No();
      }

      // Cancel button click
      private void Cancel(object sender, RoutedEventArgs e)
      {
         m_ViewModel.Cancel();
      }

      // Window core
      private void OnLoad(object sender, RoutedEventArgs e)
      {
         // Grab and cast our view model to this view
         m_ViewModel = DataContext as MessageBoxViewModel;

         // Set the focus to the OK button
         DefaultButton.Focus();
      }
   }
}
