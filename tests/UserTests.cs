/*
 * Runs the Users screen's operations against the shared database fixture, as the manager who logs
 * in in the constructor. Each test calls a User or UserDetail method, then reads the affected
 * tables through MedServerFixture.Sql. That call returns columns joined by "|" and rows joined by
 * newlines. The tests rely on seeded users with fixed keys, and several of them change those rows.
 */
using System;
using System.Linq;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using Xunit;

namespace NursingWorkStation.Tests {
	/// <summary>The Users screen's jobs, done by the logged-in manager (user 1, Charge Nurse profile) as the user list view model calls them.</summary>
	[Collection("MedServer")]
	public class UserTests {
		/// <summary>
		/// xUnit builds a new instance for each test, so every test logs the manager in afresh.
		/// </summary>
		private readonly User manager;

		public UserTests() {
			Facility.Instance.SetApplicationParameters();
			manager = new User("aadmin", SessionTests.Secure(SessionTests.Password));
		}

		/// <summary>
		/// A null expiration shows as nothing after the bar, as in "10|".
		/// </summary>
		private static string DeptRow(int userKey) {
			return MedServerFixture.Sql("select departmentkey, expirationdate from userdept where userkey = " + userKey);
		}

		[Fact]
		public void ListsTheDepartmentsUsersWithTheirProfiles() {
			UserDetailList users = Facility.Instance.GetCurrentDepartment().GetDepartmentUsers(true);

			UserDetail bea = users.Single(u => u.UserKey == 2);
			Assert.Equal("Bea|Nurse|1002|bnurse|Nurse|Y", string.Join("|", bea.UserFirstName, bea.UserLastName, bea.UserCardNumber, bea.AWSUserName, bea.UserProfileDescription, bea.BRILEVIOEnabled));
			// The list includes user 7 even though that user's expiration has already passed.
			Assert.True(users.Single(u => u.UserKey == 7).ExpirationDate < DateTime.Now);
		}

		[Fact]
		public void ShowsAUsersAccessRightsInSequence() {
			RightList rights = new UserDetail().GetUsersAccessRights(1);

			Assert.Equal(new[] { "6 Witness", "16 Administrate", "20 BRILEVIO Login", "78 BRILEVIO User Management" },
				rights.Select(r => r.AccessKey + " " + r.AccessDescription));
		}

		[Fact]
		public void CreatesATemporaryUserWithAProfileWhoLogsInWithTheResetPassword() {
			UserProfile nurse = new UserProfile().GetUserProfiles().Single(p => p.ProfileDescription == "Nurse");
			// An empty result means every required field passed, even with a blank AD user name.
			Assert.Equal(string.Empty, new UserDetail { UserFirstName = "Tia", UserLastName = "Temp", UserCardNumber = "T2001", ADUserName = "" }.UnvalidatedUserField());

			Assert.True(manager.CreateTempUser("T2001", "Tia", "Temp", "", DateTime.Now.AddDays(2), nurse.UserProfileKey));
			// The second create fails although its card number differs only in letter case, so the
			// duplicate check ignores case.
			Assert.False(manager.CreateTempUser("t2001", "Tom", "Twin", "", DateTime.Now.AddDays(1), nurse.UserProfileKey));

			User temp = new User("T2001", SessionTests.Secure("9999"));
			Assert.Equal(UserLoginState.ValidUser, temp.LoginState);
			Assert.True(temp.UserPasswordIsResetPassword());
			Assert.Equal("Tia|1|1|0", MedServerFixture.Sql("select userfirstname, createdbyuserkey, userprofilekey, disableloginflag from users where usercardnumber = 'T2001'"));
			// The new user's rights are exactly 6 (Witness) and 20 (BRILEVIO Login).
			Assert.Equal("6,20", MedServerFixture.Sql("select string_agg(accesskey::text, ',' order by accesskey) from useraccess where userkey = " + temp.UserKey));
			// The trailing "t" is how PostgreSQL prints a true boolean, here meaning the
			// expiration lies in the future.
			Assert.Equal("10|t", MedServerFixture.Sql("select departmentkey, expirationdate > localtimestamp from userdept where userkey = " + temp.UserKey));
		}

		[Fact]
		public void EditsAUsersNamesProfileAndExpiration() {
			UserDetail hal = Facility.Instance.GetCurrentDepartment().GetDepartmentUsers(true).Single(u => u.UserKey == 9);
			int oldProfileKey = hal.UserProfileKey;
			hal.UserFirstName = "Hank";
			hal.UserCardNumber = "2009";
			hal.UserProfileKey = 3;
			DateTime expiration = new DateTime(2031, 5, 6, 7, 8, 9);

			Assert.Equal(string.Empty, hal.UnvalidatedUserField());
			// The result is true for 1002, Bea's card, and false for the unused 2009, so true
			// marks a card number another user already holds.
			Assert.True(manager.EditUserCheck("1002", 9));
			Assert.False(manager.EditUserCheck("2009", 9));
			Assert.True(manager.UpdateUserData(hal, oldProfileKey));
			Assert.True(manager.ChangeExpiration(9, expiration));

			Assert.Equal("Hank|2009|3", MedServerFixture.Sql("select userfirstname, usercardnumber, userprofilekey from users where userkey = 9"));
			// Moving Hal to profile 3 leaves him with rights 17 and 20.
			Assert.Equal("17,20", MedServerFixture.Sql("select string_agg(accesskey::text, ',' order by accesskey) from useraccess where userkey = 9"));
			// The expiration is kept down to the second.
			Assert.Equal("10|2031-05-06 07:08:09", DeptRow(9));
		}

		[Fact]
		public void ResetsAPinToTheResetPassword() {
			Assert.True(manager.ResetUser(11));

			User reset = new User("jreset", SessionTests.Secure("9999"));
			Assert.Equal(UserLoginState.ValidUser, reset.LoginState);
			Assert.True(reset.UserPasswordIsResetPassword());
			Assert.Equal('Y', reset.ForcePinChange);
			Assert.Equal("37600|1234", MedServerFixture.Sql("select userpin, previouspin from users where userkey = 11"));
			// After the reset, user 11 has two validation rows, and only the one with status A has
			// its reset flag set.
			Assert.Equal("A|Y\nI|N", MedServerFixture.Sql("select status, resetpw from uservalidation where userkey = 11 order by status"));
		}

		[Fact]
		public void DisablesAndEnablesAUser() {
			Assert.True(manager.Disable(12));
			// The same credentials that worked before now give AccountDisabled, so disabling
			// blocks login rather than removing the account.
			Assert.Equal(UserLoginState.AccountDisabled, new User("ktoggle", SessionTests.Secure(SessionTests.Password)).LoginState);

			Assert.True(manager.Enable(12));
			Assert.Equal(UserLoginState.ValidUser, new User("ktoggle", SessionTests.Secure(SessionTests.Password)).LoginState);
		}

		[Fact]
		public void MakesATemporaryUserPermanent() {
			Assert.True(manager.RemoveExpirationOtherUser(13));

			Assert.Equal("10|", DeptRow(13));
		}

		[Fact]
		public void ChangingOtherUsersNeedsTheUserManagementRight() {
			User nurse = new User("bnurse", SessionTests.Secure(SessionTests.Password));

			// Bea lacks right 78, so each change is refused.
			Assert.False(nurse.Disable(6));
			Assert.False(nurse.ChangeExpiration(6, DateTime.Now.AddDays(1)));
			Assert.False(nurse.RemoveExpirationOtherUser(7));
			Assert.Equal("0", MedServerFixture.Sql("select disableloginflag from users where userkey = 6"));
			// Only user 7 comes back: user 6 still has no expiration and user 7 keeps its own, so
			// the refused calls changed nothing.
			Assert.Equal("7", MedServerFixture.Sql("select userkey from userdept where userkey in (6, 7) and expirationdate is not null"));
		}
	}
}
