/*
 * Flattens FluentValidation results into display text, with one error message per line, for a
 * single result or for many results joined together.
 */
using System.Collections.Generic;
using System.Text;
using FluentValidation.Results;

namespace Raltavan.UI.Login.Infrastructure
{
    public static class ValidatorHelpers
    {
        public static string GetErrorDescription(this ValidationResult validationResult)
        {
            var sb = new StringBuilder();
            foreach (var validationFailure in validationResult.Errors)
            {
                sb.AppendLine(validationFailure.ErrorMessage);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Each result's text gets an extra line break, so a blank line separates results and a
        /// valid result adds only an empty line.
        /// </summary>
        public static string GetAllErrorDescriptions(IEnumerable<ValidationResult> validationResults)
        {
            var sb = new StringBuilder();
            foreach (var validationResult in validationResults)
            {
                sb.AppendLine(validationResult.GetErrorDescription());
            }

            return sb.ToString();
        }
    }
}
