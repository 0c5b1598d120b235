/*
 * Checks the queries behind the reports (usage, discrepancies, inventory, below-minimum and
 * verification summaries) against rows seeded by the shared MedServer fixture.
 */
using System;
using System.Linq;
using BRILEVIO.Data.Model;
using Xunit;

namespace NursingWorkStation.Tests {
	[Collection("MedServer")]
	public class ReportDataTests {
		/// <summary>
		/// Other rows in the same 24-hour window are filtered out, so the order checks see only
		/// these seeded events.
		/// </summary>
		private static readonly int[] Seeded = { 100, 101, 102, 107 };

		[Fact]
		public void PatientUsageIsNewestFirst() {
			var usage = Ward.Department().GetUsage(DateTime.Now.AddDays(-1), DateTime.Now, "patient").Where(u => Seeded.Contains(u.Event.EventKey)).ToList();

			// Newest first puts 101 before 100, then 102 and 107.
			Assert.Equal(new[] { 101, 100, 102, 107 }, usage.Select(u => u.Event.EventKey));
			Assert.Equal("Alvarez", usage[0].Patient.LastName);
		}

		[Fact]
		public void NurseUsageIsByNurseName() {
			var usage = Ward.Department().GetUsage(DateTime.Now.AddDays(-1), DateTime.Now, "nurse").Where(u => Seeded.Contains(u.Event.EventKey)).ToList();

			// Sorted by nurse name, Adams (102) comes before the three Nolan rows.
			Assert.Equal(new[] { 102, 101, 100, 107 }, usage.Select(u => u.Event.EventKey));
			Assert.Equal(new[] { "Adams", "Nolan", "Nolan", "Nolan" }, usage.Select(u => u.User.LastName));
		}

		[Fact]
		public void ListsTheUnresolvedDiscrepanciesOfTheRange() {
			var list = Ward.Department().GetDiscrepancies(DateTime.Now.AddDays(-1), DateTime.Now);

			Discrepancy d = list.Single(x => x.EventKey == 102);
			Assert.Equal("Morphine", d.Supply.TradeName);
			Assert.Equal("Count checked.", d.ResolutionText);
			Assert.DoesNotContain(list, x => x.EventKey == 106);
		}

		[Fact]
		public void SummarisesTheActivePocketsOfTheDepartment() {
			// Called only for its side effects before the Inventory queries, which take no
			// department argument.
			Ward.Department();
			var rows = new Inventory().GetInventorySummary().Where(r => r.LOCATIONNUMBER == "MED1").ToList();

			// The keys come back as decimals and are sorted here because the summary's own order
			// isn't asserted.
			Assert.Equal(new[] { 150m, 151m }, rows.Select(r => r.SUPPLYPOSITIONKEY).OrderBy(k => k));
			Assert.Equal(new object[] { "Morphine", "D1-P1", 10m }, new object[] { rows[0].SUPPLYTRADENAME, rows[0].SPDESCRIPTION, rows[0].SPQUANTITY });
		}

		[Fact]
		public void ListsThePocketsBelowTheirMinimum() {
			Ward.Department();
			var rows = new Inventory().GetBelowMinSummary().Where(r => r.LOCATIONNUMBER == "MED1").ToList();

			// Single also asserts that MED1 has just one pocket below its minimum.
			Assert.Equal(new object[] { "Tylenol", "D1-P2", 1m }, new object[] { rows.Single().SUPPLYTRADENAME, rows[0].SPDESCRIPTION, rows[0].SPQUANTITY });
		}

		[Fact]
		public void CountsScannerAndUserVerifiedDispensesByNurse() {
			Ward.Department();
			var rows = new Inventory().GetVerificationSummary(DateTime.Now.AddDays(-1), DateTime.Now).Where(r => r.DTNODENAME == "DT4W").ToList();

			// Each row is one nurse and one transaction source with its count of events.
			Assert.Equal(new[] { "Adams, Amy|User|1", "Nolan, Nina|Scanner|2" },
				rows.Select(r => r.CONCATUNSERNAME + "|" + r.TRANACTIONSOURCE + "|" + r.COUNTEVENTS));
		}

		[Fact]
		public void AReportWindowLeavesOutItsStartAndKeepsItsEnd() {
			Department dept = Ward.Department();
			DateTime start = new DateTime(2020, 1, 1), end = new DateTime(2020, 1, 2);

			// The fixed 2020 window should give only event 121; per the test name, a row at the
			// start is left out and a row at the end is kept.
			Assert.Equal(new[] { 121 }, dept.GetUsage(start, end, "patient").Select(u => u.Event.EventKey));
			Assert.Equal(new[] { 121 }, dept.GetDiscrepancies(start, end).Select(d => d.EventKey));
		}
	}
}
