/*
 * Checks the validators behind 004's entry fields, plus two small helpers. The date format
 * providers take their format from the department that Ward.Department loads, and the date
 * validators parse text with that format and check it against ranges counted from today. The
 * numeric, length and name validators take their limits and field names from constructor arguments
 * and put them into their messages. Only the date tests need the database. The last two tests
 * cover the login library's keyboard callback and the event status label.
 */
using System;
using BRILEVIO.Data;
using FluentValidation.Results;
using NursingWorkStation.Util;
using Xunit;

namespace NursingWorkStation.Tests {
	/// <summary>
	/// The rules under 004's entry fields, with department 10's date format (MM/dd/yyyy): report start and end dates
	/// (ReportParametersViewModel, DefaultDateFormatProvider), a user's expiration (UserListViewModel,
	/// DateTimeFormatProvider), the report range and temporary user's days and hours, and the user name fields.
	/// </summary>
	[Collection("MedServer")]
	public class RuleTests {
		/// <summary>
		/// Must equal department 10's format, so strings built with it parse under the providers.
		/// </summary>
		private const string Date = "MM/dd/yyyy";

		[Fact]
		public void TheDateFormatProvidersUseTheDepartmentsFormatTheOneWithTimeAddingIt() {
			Ward.Department();

			Assert.Equal(Date, new DefaultDateFormatProvider().FormatString);
			Assert.Equal(Date + " HH:mm:ss", new DateTimeFormatProvider().FormatString);
		}

		[Fact]
		public void AReportStartDateLiesInTheLastTwoYearsUpToNow() {
			Ward.Department();
			var start = new StartDateValidator(new DefaultDateFormatProvider());

			Assert.True(start.Validate(DateTime.Today.ToString(Date)).IsValid);
			Assert.True(start.Validate(DateTime.Today.AddYears(-2).ToString(Date)).IsValid);
			// Exactly two years back is still valid, and one day further back fails.
			Assert.False(start.Validate(DateTime.Today.AddYears(-2).AddDays(-1).ToString(Date)).IsValid);
			ValidationResult tomorrow = start.Validate(DateTime.Today.AddDays(1).ToString(Date));
			// The message prints its upper bound from DateTime.Now in the date-only format, so
			// only the day shows.
			Assert.Equal("Start Date must be between " + DateTime.Today.AddYears(-2).ToString(Date) + " and " + DateTime.Now.ToString(Date),
				Assert.Single(tomorrow.Errors).ErrorMessage);
		}

		[Fact]
		public void AnEndDateMayRunTwoYearsAhead() {
			Ward.Department();
			var end = new EndDateValidator(new DefaultDateFormatProvider());

			Assert.True(end.Validate(DateTime.Today.AddYears(2).ToString(Date)).IsValid);
			Assert.False(end.Validate(DateTime.Today.AddYears(2).AddDays(1).ToString(Date)).IsValid);
		}

		[Fact]
		public void AnExpirationNeedsItsTimeAndLiesFromTodayToTwoYearsOn() {
			Ward.Department();
			var expiration = new ExpirationDateValidator(new DateTimeFormatProvider());

			Assert.True(expiration.Validate(DateTime.Today.ToString(Date + " HH:mm:ss")).IsValid);
			// Text with no time part does not match the date-time format and fails.
			Assert.False(expiration.Validate(DateTime.Today.ToString(Date)).IsValid);
			Assert.False(expiration.Validate(DateTime.Today.AddSeconds(-1).ToString(Date + " HH:mm:ss")).IsValid);
			// The valid span runs from today at midnight to two years on, and one second outside
			// either end fails.
			Assert.False(expiration.Validate(DateTime.Today.AddYears(2).AddSeconds(1).ToString(Date + " HH:mm:ss")).IsValid);
		}

		[Theory]
		[InlineData("")]
		[InlineData("2024-01-01")]
		public void ADateNotInTheFormatFails(string text) {
			Ward.Department();

			// Even the widest range rejects empty text and year-first text, so the failure comes
			// from the format alone.
			Assert.False(new DateRangeValidator(DateTime.MinValue, DateTime.MaxValue, "Date", new DefaultDateFormatProvider()).Validate(text).IsValid);
		}

		/// <summary>The report range in seconds as ReportParametersViewModel checks it: above zero, at most 1460 days.</summary>
		[Theory]
		[InlineData("126144000", true)]
		[InlineData("0", false)]
		[InlineData("126144000.5", false)]
		[InlineData("", false)]
		[InlineData("soon", false)]
		public void TheReportRangeRunsForwardForAtMost1460Days(string seconds, bool valid) {
			// 1460 days × 86400 seconds = 126144000, which is the inclusive maximum. The minimum
			// of .00001 rules out 0, and 126144000.5 fails for being above the maximum.
			Assert.Equal(valid, new DecimalRangeValidator(.00001M, 126144000, "Date Range").Validate(seconds).IsValid);
		}

		[Fact]
		public void ATemporaryUsersHoursAreWholeFrom0To23() {
			var hours = new IntegerRangeValidator(0, 23, "Hours");

			Assert.True(hours.Validate("0").IsValid);
			Assert.True(hours.Validate("23").IsValid);
			Assert.Equal("Hours must be between 0 and 23", Assert.Single(hours.Validate("24").Errors).ErrorMessage);
			// A fractional value fails because the hours must be whole, and blank text below fails
			// as a non-number.
			Assert.False(hours.Validate("1.5").IsValid);
			Assert.False(hours.Validate(" ").IsValid);
		}

		[Fact]
		public void ALengthCountsBlankAsEmptyAndKeepsTheSpacesOfText() {
			var length = new StringLengthValidator(2, 5, "Code");

			Assert.True(length.Validate("ab").IsValid);
			Assert.True(length.Validate("abcde").IsValid);
			Assert.False(length.Validate("abcdef").IsValid);
			// Blank text counts as empty and falls short of the minimum of 2, while " a " keeps
			// its spaces and counts as 3 characters.
			Assert.False(length.Validate("   ").IsValid);
			Assert.True(length.Validate(" a ").IsValid);
		}

		[Fact]
		public void ANameFieldMustHoldOneToItsMaximumCharacters() {
			var firstName = new NonEmptyValidator(30, "First Name");

			Assert.True(firstName.Validate("Ann").IsValid);
			Assert.False(firstName.Validate(new string('x', 31)).IsValid);
			// An empty name fails with a message naming the bounds from 1 to the given maximum.
			Assert.Equal("First Name must be between 1 and 30 characters long.", Assert.Single(firstName.Validate("").Errors).ErrorMessage);
		}

		[Fact]
		public void TheLoginLibrarysKeyboardTellsItsCallerOfEachChangeToTheText() {
			string changed = null;
			// The last constructor argument is the callback, which must receive the text each time
			// Text.Value changes.
			var keyboard = new Raltavan.UI.Login.Keyboard.StandardKeyboardViewModel("User ID", "", "", 20, null, text => changed = text);

			keyboard.Text.Value = "bnurse";

			Assert.Equal("bnurse", changed);
		}

		[Theory]
		[InlineData(EventStatus.Taken, "Dispensed")]
		[InlineData(EventStatus.Login, "Unknown")]
		public void AnEventStatusShowsAsItsLabel(EventStatus status, string label) {
			// Taken shows as "Dispensed", while a status with no label of its own, such as Login,
			// shows as "Unknown".
			Assert.Equal(label, EventStatusToString.Convert(status));
		}
	}
}
