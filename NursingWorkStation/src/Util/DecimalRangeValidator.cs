using System.Collections.Generic;
using System.ComponentModel.Design;
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    /// <summary>
    /// Text passes only if non-blank, a decimal, and within min..max inclusive. For example, with 1
    /// and 30, "0" and "abc" fail while "30" passes.
    /// </summary>
    public class DecimalRangeValidator
    {
        private readonly decimal m_MinValue;
        private readonly decimal m_MaxValue;
        private readonly string m_FieldName;

        public DecimalRangeValidator(decimal min, decimal max, string fieldName)
        {
            m_MinValue = min;
            m_MaxValue = max;
            m_FieldName = fieldName;

        }

        /// <summary>
        /// Validates the specified instance.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        public ValidationResult Validate(string instance)
        {

            // no value is set therefore the value is false
            if (string.IsNullOrWhiteSpace(instance))
            {
                return new ValidationResult(GetFailure(instance));
            }

            // decimal.TryParse uses the current culture set at startup, so the decimal separator
            // follows DefaultCulture.
            decimal enteredValue;
            // value is incorrect format therefore the value is false
            if (!decimal.TryParse(instance, out enteredValue))
            {
                return new ValidationResult(GetFailure(instance));
            }

            // value not in valid range
            if (enteredValue < m_MinValue || enteredValue > m_MaxValue)
            {
                return new ValidationResult(GetFailure(instance));
            }

            return new ValidationResult();
        }

        /// <summary>
        /// Gets the failure.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns></returns>
        private IEnumerable<ValidationFailure> GetFailure(string instance)
        {
            return new List<ValidationFailure>()
			{
				new ValidationFailure(m_FieldName,
					string.Format("{0} must be between {1} and {2} days", m_FieldName, m_MinValue, m_MaxValue), instance)
			};
        }
    }
}
