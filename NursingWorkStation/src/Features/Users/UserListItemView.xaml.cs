namespace NursingWorkStation.Features.Users
{
    /// <summary>
    /// Interaction logic for UserListItemView.xaml
    /// </summary>
    public partial class UserListItemView : System.Windows.Controls.UserControl
    {
        public UserListItemView()
        {
            InitializeComponent();
        }
    }
}
