/*
 * Checks that a string parses as an int inside an inclusive range. It returns a FluentValidation
 * result that is empty on success or holds one failure naming the field and both bounds.
 */
using System.Collections.Generic;
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class IntegerRangeValidator 
    {
        readonly int m_MinValue;
        readonly int m_MaxValue;
        readonly string m_FieldName;      

        public IntegerRangeValidator(int min, int max, string fieldName)
        {
            m_MaxValue = 0;

            m_MinValue = min;
            m_MaxValue = max;
            m_FieldName = fieldName;
        }

        /// <summary>
        /// Blank input, text that int.TryParse rejects (including numbers past Int32 limits) and
        /// out-of-range values all give the same single failure. With min 1 and max 10, "10" passes
        /// while "11", "abc" and " " fail.
        /// </summary>
        public ValidationResult Validate(string instance)
        {
            if (string.IsNullOrWhiteSpace(instance))
            {
                return new ValidationResult(this.GetFailure(instance));
            }

            int value;
            var success = int.TryParse(instance, out value);

            if (!success)
            {
                return new ValidationResult(this.GetFailure(instance));
            }

            if (value < m_MinValue || value > m_MaxValue)
            {
                return new ValidationResult(this.GetFailure(instance));
            }
            return new ValidationResult();
        }

        private IEnumerable<ValidationFailure> GetFailure(string instance)
        {
            return new List<ValidationFailure>
            {
                new ValidationFailure(m_FieldName, $"{m_FieldName} must be between {m_MinValue} and {m_MaxValue}", instance)
            };
        }
    }
}
