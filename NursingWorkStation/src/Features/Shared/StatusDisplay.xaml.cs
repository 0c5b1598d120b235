namespace NursingWorkStation.Features.Shared
{
    /// <summary>
    /// Interaction logic for StatusDisplay.xaml
    /// </summary>
    public partial class StatusDisplay
    {
        /// <summary>
        /// Status banner at the top of a screen; it shows nothing of its own.
        /// </summary>
        public StatusDisplay()
        {
            InitializeComponent();
        }
    }
}
