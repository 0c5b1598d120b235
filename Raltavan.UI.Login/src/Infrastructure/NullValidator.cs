/*
 * Validator that accepts every string, returning an empty ValidationResult.
 */
using FluentValidation.Results;

namespace Raltavan.UI.Login.Infrastructure
{
    public class NullValidator : IValidator
    {
        public ValidationResult Validate(string instance) => new ValidationResult();
    }
}
