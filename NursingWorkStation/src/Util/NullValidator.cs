/*
 * Accepts any input, null included, by returning an empty result with no failures.
 */
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class NullValidator : IValidator
    {
        public ValidationResult Validate(string instance)
        {
            return new ValidationResult();
        }
    }
}
