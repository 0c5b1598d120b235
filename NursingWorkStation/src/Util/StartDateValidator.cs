/*
 * Checks a start-date string by passing it to a DateRangeValidator whose window runs from midnight
 * two years before today up to the current moment, using the injected date format.
 */
using System;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class StartDateValidator : IValidator
    {
        private readonly IDateFormat m_DateFormat;

        public ValidationResult Validate(string instance)
        {
            var minDate = DateTime.Now.Date;
            minDate = minDate.AddYears(-2);

            return new DateRangeValidator(minDate, DateTime.Now, "Start Date", this.m_DateFormat).Validate(instance);
        }

        public StartDateValidator(IDateFormat dateFormat)
        {
            this.m_DateFormat = dateFormat;
        }
    }
}
