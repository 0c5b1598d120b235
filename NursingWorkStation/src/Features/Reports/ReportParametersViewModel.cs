/*
 * Dialog model for editing the report date range as four strings, seeded from the facility's
 * stored report range: dates in the current culture's short date form and times as six-digit
 * HHmmss text. The Get actions open on-screen keyboards, and each replaces its field unless the
 * user cancels. Ok runs Validate, which parses the four strings, joins them into one time span and
 * checks that span against a range of seconds. Any failure shows a message and keeps the dialog
 * open; otherwise CloseDialog(true) is called.
 */
using BRILEVIO.Data.Model;
using FluentValidation.Results;
using BRILEVIO.Log;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Features.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Caliburn.Micro;
    using Keyboard;
    using Models;
    using BRILEVIOResources = Properties.Resources;
    using Util;

    /// <summary>
    ///     Presents a dialog and workflow for entering report parameters.
    /// </summary>
    public class ReportParametersViewModel : Screen, IUserDialog
    {
        /// <summary>
        /// Start date
        /// </summary>
        public UIObservable<string> SelectedStartDate { get; set; }

        /// <summary>
        /// End date
        /// </summary>
        public UIObservable<string> SelectedEndDate { get; set; }

        /// <summary>
        /// Start time
        /// </summary>
        public UIObservable<string> SelectedStartTime { get; set; }

        /// <summary>
        /// End time
        /// </summary>
        public UIObservable<string> SelectedEndTime { get; set; }

        #region IUserDialog Members

        /// <summary>
        /// Close action
        /// </summary>
        public Action<bool> CloseDialog { get; set; }

        #endregion

        /// <summary>
        /// The "d" format gives the current culture's short date and "HHmmss" a 24-hour time, for
        /// example 083000 for 08:30. Validate reads these back with Convert.ToDateTime under the
        /// same culture and with the "hhmmss" pattern.
        /// </summary>
        public ReportParametersViewModel()
        {
            var enteredDateFormat = Facility.Instance.GetCurrentDepartment().DateFormat;
            SelectedStartDate = new UIObservable<string>(Facility.Instance.ReportStartDate.ToString("d"));
            SelectedStartTime = new UIObservable<string>(Facility.Instance.ReportStartDate.ToString("HHmmss"));
            SelectedEndDate = new UIObservable<string>(Facility.Instance.ReportEndDate.ToString("d"));
            SelectedEndTime = new UIObservable<string>(Facility.Instance.ReportEndDate.ToString("HHmmss"));
        }

        public void Ok()
        {
            // Validate is an iterator, so ToList is what runs it. Any parse error shows its own
            // warning boxes during this call, and the failed range result is then shown again here
            // with the combined error text.
            var validatorResults = Validate().Where(v => !v.IsValid).ToList();            
            if (validatorResults.Count > 0)
            {
                var msgTitle = BRILEVIOResources.Error_Setting_Report_Dates;
                Util.MsgBox.Show(ValidatorHelpers.GetAllErrorDescriptions(validatorResults), msgTitle, ColorAccent.Error);
                return;
            }

            // CloseDialog must have been assigned by the code that shows this dialog; true reports
            // that the entered range was accepted.
            CloseDialog(true);
        }


        /// <summary>
        ///     Validate the form.
        /// </summary>
        /// <returns>List of ValidationResult</returns>
        public IEnumerable<ValidationResult> Validate()
        {
            // ts keeps this zero value if any parse throws. Zero is below the lower bound of
            // .00001 used at the end, which is how a parse error turns into an invalid result.
            var ts = new TimeSpan();

            try
            {
                // Convert.ToDateTime uses the current culture, matching the "d" format the fields
                // were seeded with. Unparseable text throws a FormatException into the catch
                // below.
                var startDate = Convert.ToDateTime(SelectedStartDate.Value);
                TimeSpan startTime;
                // Input longer than six characters is cut to six before parsing. A failed
                // TryParseExact throws, so the error is shown and the range check fails.
                if (!TimeSpan.TryParseExact(GetLimitedValue(SelectedStartTime.Value, 6), "hhmmss",
                    CultureInfo.InvariantCulture, out startTime))
                    throw new FormatException();
                var endDate = Convert.ToDateTime(SelectedEndDate.Value);
                TimeSpan endTime;
                if (!TimeSpan.TryParseExact(GetLimitedValue(SelectedEndTime.Value, 6), "hhmmss",
                    CultureInfo.InvariantCulture, out endTime))
                    throw new FormatException();
                // Example: a start on one day at 220000 and an end on the next day at 060000 give
                // 8 hours, which is 28800 seconds and inside the range. An end before the start
                // gives a negative span, which fails.
                ts = endDate + endTime - (startDate + startTime);
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                var iex = ex.InnerException;
                Util.MsgBox.Show(ex.Message, BRILEVIOResources.Invalid_Date_Format, MessageBoxButton.OK, ColorAccent.Warning, "");

                // Each message in the inner exception chain gets its own warning box, starting
                // from the outermost.
                while (iex != null)
                {
                    Util.MsgBox.Show(iex.Message, BRILEVIOResources.Invalid_Date_Format, MessageBoxButton.OK, ColorAccent.Warning, "");
                    iex = iex.InnerException;
                }
            }

            // The accepted span runs from .00001 to 126144000 seconds, which is 1460 days of 86400
            // seconds. Equal start and end moments give 0, so they fail.
            yield return new DecimalRangeValidator(.00001M, 126144000, BRILEVIOResources.Date_Range).Validate(ts.TotalSeconds.ToString());  //.00001M to avoid seconds with "00000"
        }

        /// <summary>
        /// Keeps only the first length characters; for example, "0830001" becomes "083000". Shorter
        /// text is returned unchanged and then fails the exact six-digit parse.
        /// </summary>
        private string GetLimitedValue(string value, int length)
        {
            if (value.Length > length)
            {
                value = value.Substring(0, length);
            }
            return value;
        }

        /// <summary>
        ///     Before the view deactivated.
        /// </summary>
        /// <param name="close">Close value.</param>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Action for clicking on date picker
        /// </summary>
        public void GetSelectedEndDate()
        {
            var enteredDateFormat = Facility.Instance.GetCurrentDepartment().DateFormat;
            // The field's current text must parse as a date, since this call sits outside any try.
            // The keyboard opens at that date, uses the department date format and runs
            // ValidateEndDate on each entry.
            var currentDate = Convert.ToDateTime(SelectedEndDate.Value);
            var result = new KeyboardText().GetDateInput(currentDate, BRILEVIOResources.End_Date, BRILEVIOResources.Enter_Date, Facility.Instance.GetCurrentDepartment().DateFormat, ValidateEndDate);
            if (!result.WasCancelled) { SelectedEndDate.Value = result.EnteredText; }
        }

        /// <summary>
        /// Action for clicking on date picker
        /// </summary>
        public void GetSelectedStartDate()
        {
            var enteredDateFormat = Facility.Instance.GetCurrentDepartment().DateFormat;
            // Same precondition as the end date: the current start text must already parse as a
            // date, or Convert.ToDateTime throws.
            var currentDate = Convert.ToDateTime(SelectedStartDate.Value);
            var result = new KeyboardText().GetDateInput(currentDate, BRILEVIOResources.Start_Date, BRILEVIOResources.Enter_Date, Facility.Instance.GetCurrentDepartment().DateFormat, ValidateStartDate);
            if (!result.WasCancelled) { SelectedStartDate.Value = result.EnteredText; }
        }

        /// <summary>
        /// Validate the end date on input
        /// </summary>
        /// <param name="arg">Date in string format</param>
        /// <returns>Validation result</returns>
        private KeyboardValidationResult ValidateEndDate(string arg)
        {
            // Turns the validator's result into the keyboard's result type, passing IsValid
            // together with the error description so the keyboard can reject bad input.
            var validator = new EndDateValidator(new DefaultDateFormatProvider());
            var val = validator.Validate(arg);
            return new KeyboardValidationResult(val.IsValid, ValidatorHelpers.GetErrorDescription(val));
        }

        /// <summary>
        /// Validate the start date on input
        /// </summary>
        /// <param name="arg">Date in string format</param>
        /// <returns>Validation result</returns>
        private KeyboardValidationResult ValidateStartDate(string arg)
        {
            // Same adaptation as ValidateEndDate, using the start-date rules.
            var validator = new StartDateValidator(new DefaultDateFormatProvider());
            var val = validator.Validate(arg);
            return new KeyboardValidationResult(val.IsValid, ValidatorHelpers.GetErrorDescription(val));
        }

        /// <summary>
        /// Action for clicking on time entry
        /// </summary>
        public void GetSelectedEndTime()
        {
            var currentTime = SelectedEndTime.Value;
            // The entered text is stored as it is; whether it is a valid HHmmss time is checked
            // only when Ok runs Validate.
            var result = new KeyboardText().GetKeyboardInput(KeyboardTypes.NumbersOnly, currentTime.ToString(), BRILEVIOResources.End_Time, 6, "");
            if (!result.WasCancelled) { SelectedEndTime.Value = result.EnteredText; }
        }

        /// <summary>
        /// Action for clicking on time entry
        /// </summary>
        public void GetSelectedStartTime()
        {
            var currentTime = SelectedStartTime.Value;
            // As with the end time, only Validate parses this text later, cutting it to six
            // characters first.
            var result = new KeyboardText().GetKeyboardInput(KeyboardTypes.NumbersOnly, currentTime, BRILEVIOResources.Start_Time, 6, "");
            if (!result.WasCancelled) { SelectedStartTime.Value = result.EnteredText; }
        }

    }
}
