/*
 * Dialog contract holding a settable Action<bool> callback named CloseDialog.
 */
using System;

namespace NursingWorkStation.Util
{
    public interface IUserDialog
    {
        Action<bool> CloseDialog { get; set; }
    }
}
