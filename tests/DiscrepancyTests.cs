/*
 * Checks a department's discrepancy list, note and resolution updates, and the pocket accesses
 * before a discrepancy, against rows the MedServer fixture loads once for the whole collection.
 * The server is shared, so changes persist between tests: only event 104 is written to, and the
 * other tests read 102, 106 and 130.
 */
using System;
using System.Linq;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using Xunit;

namespace NursingWorkStation.Tests {
	[Collection("MedServer")]
	public class DiscrepancyTests {
		[Fact]
		public void ListsTheActiveDiscrepanciesOfTheDepartment() {
			var list = Ward.Department().GetActiveDiscrepancies(24, true);

			Discrepancy d = list.Single(x => x.EventKey == 102);
			// Boxed values are compared with Equals, so the counts must stay decimal literals (5m,
			// 6m); an int 5 would not equal a decimal 5.
			Assert.Equal(new object[] { "Morphine", "Alvarez", "Adams", 5m, 6m, 1, 2, "Count checked.", false },
				new object[] { d.Supply.TradeName, d.Patient.LastName, d.User.LastName, d.UserCountRemaining, d.SystemCountRemaining,
					d.UserDispenseCount, d.SystemDispenseCount, d.ResolutionText, d.IsResolved });
			Assert.Equal(EventStatus.Taken, d.Status);
			Assert.Equal(ControllerType.DrawerModule, d.SupplyPo.ControllerType);
			// Event 106 lies outside a 24-hour window but inside 72 hours, as the last test shows.
			Assert.DoesNotContain(list, x => x.EventKey == 106);
		}

		[Fact]
		public void AddsANoteThenResolvesAndUnresolves() {
			User nurse = Ward.Nurse();
			Discrepancy d = Ward.Department().GetActiveDiscrepancies(24, true).Single(x => x.EventKey == 104);

			Assert.True(d.AddNote("Recounted", nurse));
			// Only the start is checked because more text follows the nurse's name.
			Assert.StartsWith("Recounted (Nolan,Nina - ", MedServerFixture.Sql("select resolutiontext from dscrplog where discrepancyeventkey = 104"));

			Assert.True(d.ResolveDiscrepancy(nurse));
			// Sql joins columns with |, so this reads resolution flag Y and user key 50.
			Assert.Equal("Y|50", MedServerFixture.Sql("select resolutionflag, userkey from dscrplog where discrepancyeventkey = 104"));
			Assert.True(d.UnResolveDiscrepancy(nurse));
			// psql prints NULL as an empty string, so "|50" means the flag was cleared while the
			// user key stayed.
			Assert.Equal("|50", MedServerFixture.Sql("select resolutionflag, userkey from dscrplog where discrepancyeventkey = 104"));
		}

		[Fact]
		public void ListsThePocketsAccessesBeforeTheDiscrepancy() {
			Discrepancy d = Ward.Department().GetActiveDiscrepancies(24, true).Single(x => x.EventKey == 102);

			var accesses = d.GetPreviousAccesses(DateTime.Now.AddDays(-1));

			// The expected order is 108 and then 107, and the second access, 107, carries the
			// patient.
			Assert.Equal(new[] { 108, 107 }, accesses.Select(a => a.PreviousAccessEvent.EventKey));
			Assert.Equal("Alvarez", accesses[1].Patient.LastName);
		}

		[Fact]
		public void ListsTheAccessesOfADispenserSlotAndItsCabinetsIOController() {
			Discrepancy d = Ward.Department().GetActiveDiscrepancies(24, true).Single(x => x.EventKey == 130);
			Assert.Equal(ControllerType.VialDispenser, d.SupplyPo.ControllerType);

			var accesses = d.GetPreviousAccesses(DateTime.Now.AddDays(-1));

			// Per the test name, a dispenser slot's accesses include those of its cabinet's IO
			// controller.
			Assert.Equal(new[] { 132, 133 }, accesses.Select(a => a.PreviousAccessEvent.EventKey));
			Assert.Equal("Nolan", accesses[0].User.LastName);
		}

		[Fact]
		public void TheActiveWindowCountsWholeDaysOfTheHoursGiven() {
			Department dept = Ward.Department();

			Assert.Contains(dept.GetActiveDiscrepancies(72, true), x => x.EventKey == 106);
			// Per the test name, the window counts whole days, so 23 hours drops 102 while 24
			// keeps it.
			Assert.DoesNotContain(dept.GetActiveDiscrepancies(23, true), x => x.EventKey == 102);
		}
	}
}
