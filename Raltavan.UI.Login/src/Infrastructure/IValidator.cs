/*
 * Declares a validator that checks a single string and returns a FluentValidation result.
 */
using FluentValidation.Results;

namespace Raltavan.UI.Login.Infrastructure
{
    public interface IValidator
    {
        ValidationResult Validate(string instance);
    }
}
