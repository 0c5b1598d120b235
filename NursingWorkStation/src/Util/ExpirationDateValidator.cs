/*
 * Validates an expiration date between today and the same day two years later. Both bounds are at
 * midnight and are recomputed on every call, so any past date fails.
 */
using System;
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class ExpirationDateValidator : IValidator
    {
        private readonly IDateFormat m_DateFormat;

        public ExpirationDateValidator(IDateFormat dateFormat)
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
            // Today itself passes because the lower bound is inclusive.
            var min = DateTime.Now.Date;
            var max = DateTime.Now.Date.AddYears(2);
            return new DateRangeValidator(min,max, "Expiration Date", m_DateFormat).Validate(instance);
        }

    }
}
