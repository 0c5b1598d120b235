/*
 * Rejects strings whose length falls outside 1 to MaxLength by building a StringLengthValidator on
 * every call. Changes to FieldName or MaxLength therefore apply at the next Validate.
 */
using FluentValidation;
using FluentValidation.Results;

namespace NursingWorkStation.Util
{
    public class NonEmptyValidator : IValidator
    {
        public string FieldName { get; set; }
        public int MaxLength { get; set; }

        public NonEmptyValidator(int maxLength, string fieldName = "Field")
        {
            FieldName = fieldName;
            MaxLength = maxLength;
        }

        public ValidationResult Validate(string instance)
        {
            var validator = new StringLengthValidator(1, MaxLength, FieldName);
            return validator.Validate(instance);
        }
    }
}
