/*
 * Checks that a string is a date inside a fixed range. Blank text, text that does not exactly
 * match the provider's format string, and dates outside the bounds all fail with the same message.
 * The bounds are inclusive. The IDateFormat given at construction supplies the pattern and
 * culture, and also formats the bounds in the message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class DateRangeValidator : IValidator
    {
        private readonly DateTime m_MinValue;

        private readonly DateTime m_MaxValue;

        private readonly string m_FieldName;

        private readonly IDateFormat m_FormatProvider;

        public DateRangeValidator(DateTime min, DateTime max, string fieldName, IDateFormat formatProvider)
        {
            m_MinValue = min;
            m_MaxValue = max;
            m_FieldName = fieldName;
            m_FormatProvider = formatProvider;
        }

        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        public ValidationResult Validate(string instance)
        {
            // no date is set therefore the values is false
            if (string.IsNullOrWhiteSpace(instance))
            {
                return new ValidationResult(GetFailure(instance));
            }

            DateTime result;
            // date is incorrect format therefore the value is false
            if (!DateTime.TryParseExact(instance, m_FormatProvider.FormatString, m_FormatProvider,
                DateTimeStyles.None, out result))
            {
                // TryParseExact needs the whole text to match FormatString, so extra spaces or a
                // different separator fail here.
                return new ValidationResult(GetFailure(instance));
            }

            // date not in valid range
            if (result < m_MinValue || result > m_MaxValue)
            {
                return new ValidationResult(GetFailure(instance));
            }

            // An empty ValidationResult has no failures, which FluentValidation reports as valid.
            return new ValidationResult();
        }

        /// <summary>
        /// Gets the failure.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        private IEnumerable<ValidationFailure> GetFailure(string instance)
        {
            // The message names the field and shows both bounds in the same format the user is
            // expected to type; the attempted text is kept on the failure.
            return new List<ValidationFailure>()
            {
                new ValidationFailure(m_FieldName,
                    string.Format("{0} must be between {1} and {2}", m_FieldName, m_MinValue.ToString(m_FormatProvider.FormatString), m_MaxValue.ToString(m_FormatProvider.FormatString)), instance)
            };
        }
    }
}
