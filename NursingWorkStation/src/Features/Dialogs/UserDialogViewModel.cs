/*
 * Hosts an IUserDialog as a titled dialog. When the inner dialog is a Screen, its activation and
 * closing follow this one, and it receives a CloseDialog callback that closes this host with a
 * result.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Dialogs
{
    public class UserDialogViewModel : Screen
    {
        public UserDialogViewModel(IUserDialog userDialog, string dialogTitle)
        {
            UserDialog = userDialog;
            var screen = userDialog as Screen;
            if (screen != null)
            {
                screen.ConductWith(this);
            }
            DialogTitle = dialogTitle;
            UserDialog.CloseDialog = CloseDialog;
        }

        public IUserDialog UserDialog { get; set; }
        public string DialogTitle { get; set; }

        private void CloseDialog(bool result = false)
        {
            TryClose(result);
        }
    }
}
