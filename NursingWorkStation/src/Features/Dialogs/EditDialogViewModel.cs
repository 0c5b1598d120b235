/*
 * Wraps an IEditDialog<T> in a closable screen. Save validates through the wrapped dialog and only
 * then asks it to save, while Cancel asks it whether closing is allowed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Caliburn.Micro;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Dialogs
{
    using Resources = NursingWorkStation.Properties.Resources;

    public class EditDialogViewModel<T> : Screen where T : class
    {
        public EditDialogViewModel(IEditDialog<T> editDialog, string dialogTitle)
        {
            EditDialog = editDialog;
            DialogTitle = dialogTitle;
            Message = new UIObservable<string>("");
        }

        #region Data Members

        public IEditDialog<T> EditDialog { get; set; }
        public string DialogTitle { get; set; }

        public UIObservable<string> Message { get; set; }

        #endregion

        #region Methods

        public void Save()
        {
            // Only failing results are kept; one or more of them keeps the dialog open and shows
            // the generic error text.
            List<ValidationResult> validationResults = EditDialog.Validate().Where(v => !v.IsValid).ToList();
            if (validationResults.Count > 0)
            {
                Message.Value = Resources.Error;
            }
            else
            {
                // Saved() can veto the close; when it returns true the dialog closes with result
                // true.
                if (EditDialog.Saved())
                {
                    TryClose(true);
                }
            }
        }

        public void Cancel()
        {
            // A false from Cancelled() leaves the dialog open; otherwise it closes with result
            // false.
            if (EditDialog.Cancelled())
            {
                TryClose(false);
            }
        }

        #endregion
    }
}
