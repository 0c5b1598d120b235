namespace NursingWorkStation.Features.Users
{
    /// <summary>
    /// Interaction logic for UserListItemView.xaml
    /// </summary>
    public partial class UserListItemView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This constructor does not call InitializeComponent, so the XAML content is never loaded
        /// here.
        /// </summary>
        public UserListItemView()
        {
        }
    }
}
