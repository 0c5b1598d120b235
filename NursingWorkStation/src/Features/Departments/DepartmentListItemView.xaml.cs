/*
 * Code-behind for a department list item that only loads its markup.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Departments
{
   public partial class DepartmentListItemView : UserControl
   {
      public DepartmentListItemView()
      {
         InitializeComponent();
      }
   }
}
