/*
 * Checks that a string's length falls inside an inclusive minimum and maximum, returning an empty
 * FluentValidation result on success or a single failure that names the field.
 */
using System.Collections.Generic;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class StringLengthValidator
    {
        private readonly string m_FieldName;
        private readonly int m_MaxLengthValue;
        private readonly int m_MinLengthValue;

        public StringLengthValidator(int minLength, int maxLength, string fieldName)
        {
            this.m_MinLengthValue = minLength;
            this.m_MaxLengthValue = maxLength;
            this.m_FieldName = fieldName;
        }

        public ValidationResult Validate(string instance)
        {
            // Null and whitespace-only input both count as length zero, so "   " fails whenever
            // the minimum is above zero.
            if (string.IsNullOrWhiteSpace(instance))
                instance = "";

            if ((instance.Length < this.m_MinLengthValue) || instance.Length > this.m_MaxLengthValue)
            {
                return new ValidationResult(this.GetFailure(instance));
            }

            return new ValidationResult();
        }

        /// <summary>
        /// The failure carries the normalized value; for example, min 1, max 50 and field Name give
        /// "Name must be between 1 and 50 characters long."
        /// </summary>
        private IEnumerable<ValidationFailure> GetFailure(string instance)
        {
            return new List<ValidationFailure>
            {
                new ValidationFailure(this.m_FieldName,
                    string.Format("{0} must be between {1} and {2} characters long.", this.m_FieldName,
                        this.m_MinLengthValue, this.m_MaxLengthValue), instance)
            };
        }
    }
}
