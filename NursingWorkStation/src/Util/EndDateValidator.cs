/*
 * Validates an end date against a window rebuilt on every call. The window runs from midnight two
 * years before today to the current moment two years ahead, and DateRangeValidator checks it with
 * the given format.
 */
using System;
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class EndDateValidator : IValidator
    {
        private readonly IDateFormat m_DateFormat;

        public EndDateValidator(IDateFormat dateFormat)
        {
            m_DateFormat = dateFormat;
        }

        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        public ValidationResult Validate(string instance)
        {
            var min = DateTime.Now.Date.AddYears(-2);
            // Unlike min, max keeps the time of day, so with a format that includes time the upper
            // limit moves with the clock.
            var max = DateTime.Now.AddYears(2);
            return new DateRangeValidator(min,max, "End Date", m_DateFormat).Validate(instance);
        }

    }
}
