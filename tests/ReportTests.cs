using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BRILEVIO.Data.Model;
using Caliburn.Micro;
using NursingWorkStation.Features.Reports;
using NursingWorkStation.Models;
using NursingWorkStation.Util;
using Xunit;
using Resources = NursingWorkStation.Properties.Resources;

namespace NursingWorkStation.Tests {
	/// <summary>
	/// The report jobs as ReportsListViewModel.GenerateReport and DiscrepanciesListViewModel.Print run them: rows from
	/// ReportHelper or Inventory, rendered by PrintReport from the RDLCs that the 004 reference copies to the test
	/// output (BRILEVIONode.ApplicationPath needs an entry assembly, which the test host lacks), then the rows read
	/// back from the PDF that ReportReadyEvent hands on.
	/// </summary>
	[Collection("MedServer")]
	public class ReportTests : IHandle<ReportReadyEvent> {
		private static readonly string Reports = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports");
		private static readonly DateTime Start = DateTime.Now.AddDays(-1);
		private ReportReadyEvent ready;

		void IHandle<ReportReadyEvent>.Handle(ReportReadyEvent message) {
			ready = message;
		}

		[Fact]
		public void PatientUsageListsTheWardsTakesAndWastesNewestFirst() {
			Ward.Department();
			var rows = Render("Patient Usage", new ReportHelper().GetUsage(Start, DateTime.Now, "patient"), Start, DateTime.Now, out List<string> lines)
				.Where(r => new[] { "100", "101", "102", "107" }.Contains(r["EventKey"])).ToList();

			Assert.Contains("startDate: " + Start.ToString("MM/dd/yyyy HH:mm:ss"), lines);
			Assert.Equal(new[] { "101|Alvarez|Waste|1", "100|Alvarez|Dispensed|2", "102|Alvarez|Dispensed|1", "107|Alvarez|Dispensed|1" },
				rows.Select(r => r["EventKey"] + "|" + r["LastName"] + "|" + r["EventStatus"] + "|" + r["Quantity"]));
		}

		[Fact]
		public void NurseUsageListsTheTakesByNurse() {
			Ward.Department();
			var rows = Render("Nurse Usage", new ReportHelper().GetUsage(Start, DateTime.Now, "nurse"), Start, DateTime.Now, out _)
				.Where(r => new[] { "100", "101", "102", "107" }.Contains(r["EventKey"])).ToList();

			Assert.Equal(new[] { "102|Adams", "101|Nolan", "100|Nolan", "107|Nolan" }, rows.Select(r => r["EventKey"] + "|" + r["NurseLastName"]));
		}

		[Fact]
		public void InventorySummaryListsTheActivePockets() {
			Ward.Department();
			var rows = Render("Inventory Summary", new Inventory().GetInventorySummary(), DateTime.MinValue, DateTime.MinValue, out _)
				.Where(r => r["LOCATIONNUMBER"] == "MED1");

			Assert.Equal(new[] { "D1-P1|Morphine|10|LOT-A", "D1-P2|Tylenol|1|" },
				rows.Select(r => r["SPDESCRIPTION"] + "|" + r["SUPPLYTRADENAME"] + "|" + r["SPQUANTITY"] + "|" + r["LOTNUMBER"]));
		}

		[Fact]
		public void BelowMinimumListsThePocketUnderItsMinimum() {
			Ward.Department();
			var rows = Render("Below Minimum", new Inventory().GetBelowMinSummary(), DateTime.MinValue, DateTime.MinValue, out _)
				.Where(r => r["LOCATIONNUMBER"] == "MED1");

			Assert.Equal(new[] { "D1-P2|Tylenol|1|5" }, rows.Select(r => r["SPDESCRIPTION"] + "|" + r["SUPPLYTRADENAME"] + "|" + r["SPQUANTITY"] + "|" + r["SPMINIMUMQUANTITY"]));
		}

		[Fact]
		public void ScannerVerificationCountsEachNursesDispensesBySource() {
			Ward.Department();
			var rows = Render("Scanner Verification", new Inventory().GetVerificationSummary(Start, DateTime.Now), DateTime.MinValue, DateTime.MinValue, out _)
				.Where(r => r["DTNODENAME"] == "DT4W");

			Assert.Equal(new[] { "Adams, Amy|User|1", "Nolan, Nina|Scanner|2" }, rows.Select(r => r["CONCATUNSERNAME"] + "|" + r["TRANACTIONSOURCE"] + "|" + r["COUNTEVENTS"]));
		}

		[Fact]
		public void DiscrepanciesListsTheRangesDiscrepanciesWithTheirNotes() {
			Ward.Department();
			var rows = Render("Discrepancies", new ReportHelper().GetDiscrepancies(Start, DateTime.Now), DateTime.MinValue, DateTime.MinValue, out _);

			var morphine = rows.Single(r => r["PatientDisplay"] == "Alvarez, Ana");
			Assert.Equal(new[] { "morphine sulfate (Morphine) 2 mg/mL (Vial)", "Count checked.", "Dispensed", "6", "5" },
				new[] { morphine["DrugNameDisplay"], morphine["Notes"], morphine["StatusDescription"], morphine["SystemCount"], morphine["UserCount"] });
			Assert.DoesNotContain(rows, r => r["Notes"] == "Old count.");
		}

		/// <summary>
		/// Printed twice, as a nurse may: the PDF goes beside the layout, not over it (there is no Orig copy to restore it
		/// from), and the usage report last chosen in the reports list (PrintReport.reportSelected) adds no date parameters.
		/// </summary>
		[Fact]
		public void DiscrepancyResolutionPrintsTheSelectedDiscrepancyAgainAndAgain() {
			Discrepancy d = Ward.Department().GetActiveDiscrepancies(24, true).Single(x => x.EventKey == 102);
			var row = new DiscrepancyResolution {
				DrugNameDisplay = d.Supply.FullDisplayName, DispenseQty = Resources.Dispense_QTY_ + " " + Math.Abs(d.Quantity),
				PatientDisplay = Resources.Patient__ID__ + " " + d.Patient.LastName + "," + d.Patient.FirstName + " (" + d.Patient.IDNumber + ")",
				PositionDescription = d.SupplyPo.Description, Notes = d.ResolutionText,
				SystemCount = Resources.System_Count_ + " " + d.SystemCountRemaining, UserCount = Resources.User_Count_ + " " + d.UserCountRemaining
			};
			string layout = Path.Combine(Reports, BelnoNorCultureInfo.ReportsLanguage, "Discrepancy Resolution.rdlc");
			PrintReport.reportSelected = "Patient Usage";
			EventAggregation.Subscribe(this);

			for (int i = 0; i < 2; i++)
				Assert.True(new PrintReport(new List<DiscrepancyResolution> { row }, layout, "Discrepancy Resolution", true, DateTime.MinValue, DateTime.MinValue).ReportSuccess);

			Assert.True(ready.ReportSuccess);
			Assert.Equal(Path.ChangeExtension(layout, "pdf"), ready.ReportFile);
			var printed = Table(PdfLines(ready.ReportFile)).Single();
			Assert.Equal(new[] { "Dispense QTY: 1", "Patient (ID): Alvarez,Ana (P100)", "Count checked.", "System Count: 6" },
				new[] { printed["DispenseQty"], printed["PatientDisplay"], printed["Notes"], printed["SystemCount"] });
		}

		/// <summary>
		/// A list report as GenerateReport makes it: the layout restored from Reports/Orig/&lt;language&gt; (CopyOriginal),
		/// then PrintReport; the rows of the PDF that ReportReadyEvent names.
		/// </summary>
		private List<Dictionary<string, string>> Render(string name, IEnumerable rows, DateTime start, DateTime end, out List<string> lines) {
			string layout = Path.Combine(Reports, BelnoNorCultureInfo.ReportsLanguage, name + " 90.rdlc");
			File.Copy(Path.Combine(Reports, "Orig", BelnoNorCultureInfo.ReportsLanguage, name + " 90.rdlc"), layout, true);
			EventAggregation.Subscribe(this);

			Assert.True(new PrintReport(rows, layout, name, true, start, end).ReportSuccess);

			Assert.True(ready.ReportSuccess);
			lines = PdfLines(ready.ReportFile);
			return Table(lines);
		}

		/// <summary>The text of each "(...) Tj" the report stand-in writes, in WinAnsi with \( \) \\ and octal escapes.</summary>
		private static List<string> PdfLines(string pdf) {
			Encoding winAnsi = Encoding.GetEncoding(1252);
			return Regex.Matches(winAnsi.GetString(File.ReadAllBytes(pdf)), @"\(((?:\\.|[^\\)])*)\) Tj").Cast<Match>()
				.Select(m => Regex.Replace(m.Groups[1].Value, @"\\([0-7]{3}|.)",
					e => e.Groups[1].Value.Length == 3 ? winAnsi.GetString(new[] { Convert.ToByte(e.Groups[1].Value, 8) }) : e.Groups[1].Value))
				.ToList();
		}

		/// <summary>
		/// The rows under the field names, each as field -> text. Cells are split by " | " and a line too wide is
		/// wrapped at a space, so wrapped lines are joined back with a space until the row has all its cells.
		/// </summary>
		private static List<Dictionary<string, string>> Table(List<string> lines) {
			var joined = new List<string>();
			foreach (string line in lines.SkipWhile(l => !l.Contains(" | ")).TakeWhile(l => !Regex.IsMatch(l, @"^\d+ / \d+$"))) {
				string last = joined.LastOrDefault();
				if (last != null && (last.EndsWith("|") || joined.Count > 1 && Cells(last).Length < Cells(joined[0]).Length))
					joined[joined.Count - 1] = last + " " + line;
				else
					joined.Add(line);
			}
			string[] fields = Cells(joined[0]);
			return joined.Skip(1).Select(r => fields.Zip(Cells(r), (f, v) => new { f, v }).ToDictionary(c => c.f, c => c.v)).ToList();
		}

		private static string[] Cells(string row) {
			return row.Split(new[] { " | " }, StringSplitOptions.None);
		}
	}
}
