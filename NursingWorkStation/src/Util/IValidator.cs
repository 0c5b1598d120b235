/*
 * Validates a string and returns a FluentValidation ValidationResult for it.
 */
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public interface IValidator
    {
        ValidationResult Validate(string instance);
    }
}
