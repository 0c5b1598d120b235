namespace NursingWorkStation.Features.TaskAction
{
    /// <summary>
    /// Interaction logic for TasksView.xaml
    /// </summary>
    public partial class TasksView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Lays out task buttons in a uniform grid.
        /// </summary>
        public TasksView()
        {
            InitializeComponent();
        }
    }
}
