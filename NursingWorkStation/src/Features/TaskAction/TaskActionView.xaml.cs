namespace NursingWorkStation.Features.TaskAction
{
    /// <summary>
    /// Interaction logic for TaskActionView.xaml
    /// </summary>
    public partial class TaskActionView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Hosts one task button whose Execute is bound by name.
        /// </summary>
        public TaskActionView()
        {
            InitializeComponent();
        }
    }
}
