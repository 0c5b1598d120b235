/*
 * Generic edit dialog contract: result of type T, saved and cancelled checks, validation.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace NursingWorkStation.Util
{
    public interface IEditDialog<T>
    {
        T Result { get; set; }
        bool Saved();
        bool Cancelled();
        /// <summary>
        /// ValidationResult here is the WPF controls type, not the FluentValidation one.
        /// </summary>
        IEnumerable<ValidationResult> Validate();
    }
}
