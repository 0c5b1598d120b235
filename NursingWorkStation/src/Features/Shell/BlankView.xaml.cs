namespace NursingWorkStation.Features.Shell
{
    /// <summary>
    /// Interaction logic for BlankView.xaml
    /// </summary>
    public partial class BlankView 
    {
        /// <summary>
        /// Empty placeholder shown while nobody is logged in.
        /// </summary>
        public BlankView()
        {
            InitializeComponent();
        }
    }
}
