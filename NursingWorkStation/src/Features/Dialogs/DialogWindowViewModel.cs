using Caliburn.Micro;

namespace NursingWorkStation.Features.Dialogs
{
    /// <summary>
    /// Modal wrapper whose close result tells the caller which button was used.
    /// </summary>
    public class DialogWindowViewModel : Screen
    {
        public object DialogContent
        {
            get;
            set;
        }
        public string Title
        {
            get;
            set;
        }
        public string DefaultButtonTitle
        {
            get;
            set;
        }
        public string CancelButtonTitle
        {
            get;
            set;
        }

        public DialogWindowViewModel(object content, string title, string defaultButtonTitle, string cancelButtonTitle)
        {
            DialogContent = content;
            Title = title;
            DefaultButtonTitle = defaultButtonTitle;
            CancelButtonTitle = cancelButtonTitle;
        }

        /// <summary>
        /// Bound by name to the Cancel button and also called from the view's key handler.
        /// </summary>
        public void Cancel()
        {
            // The return value of the dialog window will be false.
            TryClose(false);
        }

        /// <summary>
        /// Bound by name to the Select button, which is also the default button for Return.
        /// </summary>
        public void Select()
        {
            // The return value of the dialog window will be true.
            TryClose(true);
        }
    }
}
