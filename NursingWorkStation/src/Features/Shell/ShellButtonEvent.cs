using System.Collections.Generic;

namespace NursingWorkStation.Features.Shell
{
    /// <summary>
    /// Asks the shell to switch to one of the four main lists.
    /// </summary>
    public class ShellButtonEvent
    {
        public ButtonType ButtonPressed { get; set; }

        public ShellButtonEvent(ButtonType button)
        {
            ButtonPressed = button;
        }

        /// <summary>
        /// The shell handles every value; a new value also needs a branch in
        /// ShellViewModel.Handle(ShellButtonEvent).
        /// </summary>
        public enum ButtonType
        {
            /// <summary>
            /// Reports List
            /// </summary>
            Reports,

            /// <summary>
            /// Patient List
            /// </summary>
            Patients,

            /// <summary>
            /// Users List
            /// </summary>
            Users,

            /// <summary>
            /// Discrepancies List
            /// </summary>
            Discrepancies
        }
    }
}
