/*
 * Drives start-up, login, password change and department choice through the data-layer classes.
 * Results are checked on the returned objects and with direct SQL on the users, uservalidation,
 * errorlog, node and application tables. xUnit builds a new instance for each test, so the
 * constructor reloads the facility settings before every test. Tests that change a user's stored
 * state, through failed logins or a new password, use a user of their own. Tests that change the
 * node name or the selected department restore them in finally.
 */
using System.Linq;
using System.Net;
using System.Security;
using BRILEVIO.Data;
using BRILEVIO.Data.ADLogic;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Properties;
using Xunit;

namespace NursingWorkStation.Tests {
	/// <summary>Start-up, login, password change and department choice, as the shell and login dialogs call them (users of tests/data/10-users.sql).</summary>
	[Collection("MedServer")]
	public class SessionTests {
		/// <summary>
		/// The seeded password for the login users. Only echange's password is changed, and
		/// ChangePassword calls that are refused leave the others intact.
		/// </summary>
		public const string Password = "nurse123";

		public SessionTests() {
			Facility.Instance.SetApplicationParameters();
		}

		public static SecureString Secure(string text) {
			// NetworkCredential turns plain text into the SecureString that the login and password
			// calls take.
			return new NetworkCredential("", text).SecurePassword;
		}

		[Fact]
		public void StartupLoadsFacilitySettingsThisNodesDepartmentAndRecordsTheVersion() {
			Facility fa = Facility.Instance;
			fa.SetApplicationParameters();
			fa.RefreshAttributes();
			Department dept = fa.GetCurrentDepartment(false);
			BRILEVIONode.Instance.UpdateSWSActionTable("9.2.0.7");

			Assert.Equal(10, dept.Key);
			Assert.Equal("4 West", dept.Name);
			Assert.Equal(2, fa.DueWindow);
			Assert.True(fa.IsBRILEVIOPreConfigured);
			Assert.False(fa.IsBRILEVIOUserBased);
			Assert.False(fa.BRILEVIODisableQueuing);
			Assert.False(fa.BRILEVIODisableWasting);
			Assert.Equal(300, fa.BRILEVIOTimeOut);
			Assert.Equal(3, fa.NumLoginTries);
			Assert.Equal("9.2.0.7", MedServerFixture.Sql("select versionnumber from application where applicationkey = 1"));
			Assert.Equal("147|1", MedServerFixture.Sql("select statuskey, applicationkey from swsaction where appversion = '9.2.0.7'"));
		}

		[Fact]
		public void NonPreconfiguredStartupRegistersASharedNode() {
			try {
				// Registers this machine as the shared node under a fixed name, then checks the
				// node, application and configuration rows that were created.
				Assert.True(BRILEVIONode.Instance.NonPreconfigSetup());
				Assert.Equal("BRILEVIO-SHARED", BRILEVIONode.Instance.ComputerName);
				Assert.Equal("30|A|BRILEVIO-SHAREDNWS|14|57|N", MedServerFixture.Sql(
					"select n.departmentkey, n.nodestatus, a.applicationname, a.apptypekey, c.productcfgkey, c.cfgvalue " +
					"from node n join application a on a.nodekey = n.nodekey join appcfg c on c.applicationkey = a.applicationkey " +
					"where n.nodename = 'BRILEVIO-SHARED'"));
			}
			finally {
				// The computer name lives on the singleton node, so NWSTEST, the name the fixture
				// set, is restored for the tests that follow.
				BRILEVIONode.Instance.ComputerName = "NWSTEST";
			}
		}

		[Fact]
		public void LogsInWithUserNameAndPassword() {
			User user = new User();
			// ValidateUserField checks the user ID on its own, before the full login through the
			// constructor.
			Assert.True(user.ValidateUserField(Secure("bnurse")));

			user = new User("bnurse", Secure(Password));

			Assert.Equal(UserLoginState.ValidUser, user.LoginState);
			Assert.Equal(2, user.UserKey);
			Assert.True(user.HasAccess((int)AccessRight.BRILEVIOLogin));
			Assert.False(user.UserPasswordIsResetPassword());
			Assert.Equal('N', user.ForcePinChange);
			Assert.Equal(0, user.OutStandingWasteCount);
			string message;
			Assert.True(user.IsUserAssignedToDepartment(user.UserKey, Facility.Instance.GetCurrentDepartment(false).Key, out message));
			// A successful login is expected to set disableloginflag to 0 and stamp lastlogindate.
			Assert.Equal("0|t", MedServerFixture.Sql("select disableloginflag, lastlogindate is not null from users where userkey = 2"));
		}

		[Fact]
		public void ADCredentialsSavedForOfflineLoginAreFoundAgainAndALoginWithoutUserNameIsRefused() {
			// Deleting the offline file first leaves the credentials saved here as the file's only
			// content.
			System.IO.File.Delete(Common.ADEncryptOfflineFile);
			ADLogicController.SaveOffline("adnurse", Secure(Password), "Nurses");

			Assert.NotNull(ADLogicController.GetOfflineUser("adnurse", Secure(Password), "Nurses"));
			Assert.Null(ADLogicController.GetOfflineUser("adnurse", Secure("wrong"), "Nurses"));
			// A login with a null user name is refused.
			Assert.False(new ADServer().IsUserValid("localhost", "Nurses", null, Secure(Password), null, null));
		}

		[Fact]
		public void OutstandingWasteCountsOnlyWithinTheDepartmentsWarningHours() {
			Ward.Department(); // department 10 tracks outstanding waste for 4 hours
			// One waste event is one hour old and the other five hours old. Under the four-hour
			// window only the first counts, and both are deleted in finally.
			MedServerFixture.Sql("insert into event (eventkey, userkey, eventdate, quantity, eventstatus, outstandingwaste) values (191, 2, localtimestamp - interval '1 hour', -1, 16, 'O'), (192, 2, localtimestamp - interval '5 hours', -1, 16, 'O')");
			try {
				Assert.Equal(1, new User { UserKey = 2 }.OutStandingWasteCount);
			} finally {
				MedServerFixture.Sql("delete from event where eventkey in (191, 192)");
			}
		}

		[Fact]
		public void LogsInWithASwipedCard() {
			SecureString swiped = Secure(";55501003=");
			Assert.True(User.IsBarcodePassword(swiped));
			// The swiped text ";55501003=" yields the card number 55501003, which then logs in as
			// user 3.
			string cardNumber = new NetworkCredential("", User.GetPasswordFromBarcode(swiped)).Password;

			User user = new User(cardNumber, Secure(Password));

			Assert.Equal("55501003", cardNumber);
			Assert.Equal(UserLoginState.ValidUser, user.LoginState);
			Assert.Equal(3, user.UserKey);
		}

		[Fact]
		public void CountsFailedLoginsAndDisablesTheAccountAfterTheFacilitysTries() {
			// The first wrong password gives InvalidPin and sets disableloginflag to 1.
			Assert.Equal(UserLoginState.InvalidPin, new User("dfail", Secure("wrong1")).LoginState);
			Assert.Equal("1", MedServerFixture.Sql("select disableloginflag from users where userkey = 4"));
			new User("dfail", Secure("wrong2"));
			new User("dfail", Secure("wrong3"));

			// After the third failure, which matches NumLoginTries of 3, the flag is Y with a
			// selfdisabledate, and three errorlog rows exist. From then on even the right password
			// gives AccountDisabled.
			Assert.Equal("Y|t", MedServerFixture.Sql("select disableloginflag, selfdisabledate is not null from users where userkey = 4"));
			Assert.Equal("3", MedServerFixture.Sql("select count(*) from errorlog where userkey = 4"));
			Assert.Equal(UserLoginState.AccountDisabled, new User("dfail", Secure(Password)).LoginState);
		}

		[Fact]
		public void ChangesThePasswordAndRefusesAPreviousOne() {
			User user = new User("echange", Secure(Password));
			string message = null;

			Assert.True(user.ChangePassword(Secure(Password), Secure("newpass45"), ref message));
			Assert.Equal(UserLoginState.ValidUser, new User("echange", Secure("newpass45")).LoginState);
			// After the change, uservalidation holds two rows for user 5, one for the old password
			// and one for the new.
			Assert.Equal("A|N|9.1\nI|N|9.1", MedServerFixture.Sql("select status, resetpw, version from uservalidation where userkey = 5 order by status"));

			// Changing back to the first password is refused as too close to a previous one.
			Assert.False(user.ChangePassword(Secure("newpass45"), Secure(Password), ref message));
			Assert.Equal(Resources.Password_change_failed_ + " " + Resources.New_password_is_too_close_to_a_previous_password_, message);
		}

		[Fact]
		public void ListsTheUsersDepartmentsAndSelectsOne() {
			// User 6 is expected in two departments of the same facility.
			DepartmentList departments = Facility.Instance.GetUserDepartments(6);
			string message;

			Assert.Equal(new[] { "4 West|Test Hospital", "ICU|Test Hospital" },
				departments.Select(d => d.DepartmentName + "|" + d.MultiFacilityName).OrderBy(s => s));
			Assert.True(new User().IsUserAssignedToDepartment(6, 20, out message));
			try {
				// Selecting ICU changes the singleton's current department, so finally resets the
				// key to 0 and reloads, as Ward.Department does.
				Facility.Instance.SelectedDepartmentKey = departments.Single(d => d.DepartmentName == "ICU").DepartmentKey;
				Assert.Equal("ICU", Facility.Instance.GetCurrentDepartment(true).Name);
			}
			finally {
				Facility.Instance.SelectedDepartmentKey = 0;
				Facility.Instance.GetCurrentDepartment(true);
			}
		}

		[Fact]
		public void AcceptsAWitnessWithTheWitnessRightInThisDepartment() {
			User witness = new User("gwitness", Secure(Password));
			string message;

			Assert.Equal(UserLoginState.ValidUser, witness.LoginState);
			Assert.True(witness.HasAccess((short)AccessRight.Witness));
			Assert.True(witness.IsUserAssignedToDepartment(witness.UserKey, Facility.Instance.GetCurrentDepartment().Key, out message));
		}

		[Theory]
		[InlineData(7, 10, "User has expired at this department.")]
		[InlineData(7, 20, "User is not assigned to this department.")]
		public void RefusesADepartmentTheUserIsNotAssignedTo(int userKey, int deptKey, string expected) {
			string message;
			Assert.False(new User().IsUserAssignedToDepartment(userKey, deptKey, out message));
			Assert.Equal(expected, message);
		}

		[Theory]
		[InlineData("idisabled", UserLoginState.AccountDisabled)]
		[InlineData("nosuchuser", UserLoginState.UserNotFound)]
		public void RefusesADisabledAccountAndAnUnknownUser(string userId, UserLoginState expected) {
			Assert.Equal(expected, new User(userId, Secure(Password)).LoginState);
		}

		[Theory]
		[InlineData("aadmin", 8, "abcdefgh1", "Please provide a stronger password including lower case, upper case, number.")]
		[InlineData("bnurse", 6, "abcdefgh", "Please provide a stronger password including lower case and number.")]
		[InlineData("bnurse", 6, "pässwort1", "An invalid character was found in the password.")]
		public void PasswordRulesDependOnTheAdministrateRightAndRefuseOtherCharacters(string userId, int minLength, string weak, string expected) {
			User user = new User(userId, Secure(Password));
			string message = null;

			// GetMinPwLength depends on the Administrate right: 8 for aadmin and 6 for bnurse. The
			// required character classes differ as well, and a letter such as ä is refused
			// outright.
			Assert.Equal(minLength, Facility.Instance.GetMultiFacility(false).GetMinPwLength(user.HasAccess((int)AccessRight.Administrate)));
			Assert.False(user.ChangePassword(Secure(Password), Secure(weak), ref message));
			Assert.Equal(Resources.Password_change_failed_ + " " + expected, message);
		}
	}
}
