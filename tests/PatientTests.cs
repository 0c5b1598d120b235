/*
 * Runs the patient-side data layer against the shared test database. The Ward helper reloads
 * department 10 from the facility settings and logs a nurse into the singleton node. Each test
 * then reads or writes patients, med orders, queued orders, pharmacy checks, usage and waste
 * through the model classes, and checks the result through the returned objects or through raw SQL
 * with MedServerFixture.Sql. Facility and BRILEVIONode are process-wide singletons, so every test
 * reaches Ward.Department before it relies on department settings. The one test that inserts rows
 * by hand deletes them again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using NursingWorkStation.Features.Patients.PatientMedOrder;
using Xunit;

namespace NursingWorkStation.Tests {
	/// <summary>Department 10 as the program loads it at startup, and nurse 50 (tests/data/20-patients.sql) logged in.</summary>
	internal static class Ward {
		public static Department Department() {
			// Resetting the selected key to 0 before reloading means a department chosen earlier,
			// such as the ICU that SessionTests selects, is not carried into these tests.
			Facility.Instance.SelectedDepartmentKey = 0;
			Facility.Instance.SetApplicationParameters();
			return Facility.Instance.GetCurrentDepartment(true);
		}

		/// <summary>
		/// Besides returning the user, this sets the node's logged-in user. The waste and
		/// view-model tests call it only for that side effect, and the waste row is then expected
		/// to carry user 50.
		/// </summary>
		public static User Nurse(int key = 50, string first = "Nina", string last = "Nolan") {
			User user = new User { UserKey = key, FirstName = first, LastName = last };
			BRILEVIONode.Instance.LoggedInUser = user;
			return user;
		}

		public static Patient Patient(int patientKey) {
			// Single throws when the key is missing from the active list or appears twice, so
			// asking for a patient without an open or on-hold visit fails here.
			return Department().GetActivePatients(true).Single(p => p.PatientKey == patientKey);
		}
	}

	[Collection("MedServer")]
	public class PatientTests {
		[Fact]
		public void ListsTheOpenAndOnHoldPatientsOfTheDepartment() {
			var patients = Ward.Department().GetActivePatients(true);

			Patient ana = patients.Single(p => p.PatientKey == 100);
			// The two object arrays are compared element by element, so the seven fields are
			// checked in one assertion.
			Assert.Equal(new object[] { "Alvarez", "Ana", "P100", "V100", "401", "A", 100 },
				new object[] { ana.LastName, ana.FirstName, ana.IDNumber, ana.ActiveVisitNumber, ana.Room, ana.Bed, ana.ActiveVisitKey });
			Assert.Equal(new DateTime(1960, 5, 4), ana.BirthDate);
			Assert.Equal(VisitStatus.Visit_OnHold, patients.Single(p => p.PatientKey == 101).VisitStatus);
			// Patient 101 is listed with an on-hold visit, while patient 102 must be absent from
			// the active list.
			Assert.DoesNotContain(patients, p => p.PatientKey == 102);
		}

		[Fact]
		public void AddsAndClearsMyPatients() {
			Ward.Department();
			User nurse = Ward.Nurse();
			// Clearing first removes my-patient rows that an earlier test left for nurse 50, so
			// the list ends up holding exactly the two keys added below.
			nurse.ClearMyPatient();

			nurse.AddMyPatient(100);
			nurse.AddMyPatient(104);
			// OrderBy makes the check independent of the order in which GetMyPatient returns the
			// patients.
			Assert.Equal(new[] { 100, 104 }, nurse.GetMyPatient().Select(p => p.PatientKey).OrderBy(k => k));

			nurse.ClearMyPatient();
			Assert.Empty(nurse.GetMyPatient());
		}

		[Fact]
		public void LoadsAPatientsDueAndAllMedOrdersWithSuppliesAndSchedules() {
			Patient ana = Ward.Patient(100);

			List<MedOrder> due = ana.GetDueMedOrders(true);
			// The due orders are expected in key order, so due[0] below is order 100. Orders 102
			// and 104 show up only in the all-orders list.
			Assert.Equal(new[] { 100, 101 }, due.Select(o => o.MedicationOrderKey));
			MedOrder scheduled = due[0];
			Assert.Equal(new[] { 100 }, scheduled.GiveSchedules.Select(g => g.Key));
			Assert.Equal("Morphine", scheduled.OrderSupplies.Single().SupplyItem.TradeName);
			Assert.Equal("IV", scheduled.OrderSupplies.Single().SupplyRoute.Description);
			Assert.NotNull(scheduled.OrderSupplies.Single().LastDispenseDate);
			Assert.True(due[1].IsPRN);

			List<MedOrder> all = ana.GetAllMedOrders(true);
			Assert.Equal(new[] { 100, 101, 102, 104 }, all.Select(o => o.MedicationOrderKey));
			Assert.Equal(new[] { 100 }, all[0].GiveSchedules.Select(g => g.Key));
			// With the order asserted just above, all[2] is order 102. Its single supply carries a
			// sliding range from 1 to 3.
			MedOrderSupply range = all[2].OrderSupplies.Single();
			Assert.True(range.IsSlidingRange);
			Assert.Equal(new int?[] { 1, 3 }, new[] { range.MinQuantity, range.MaxQuantity });
		}

		[Fact]
		public void EachSupplyOfAMultiSupplyOrderShowsItsOwnNewestDispense() {
			// Gives order 101 a second supply (100) and gives supply 101 a dispense event from
			// three hours ago. The finally block removes both, so other tests still see the seeded
			// rows.
			MedServerFixture.Sql("insert into medordersupply (medicationorderkey, supplykey, dose, doseunits, quantity, supplyform, sequencenumber) values (101, 100, 1, 'mg', 1, 'Vial', 2)");
			MedServerFixture.Sql("insert into event (eventkey, supplykey, visitkey, userkey, eventdate, quantity, eventstatus, applicationkey) values (190, 101, 100, 50, localtimestamp - interval '3 hours', -1, 16, 150)");
			try {
				// With two supplies on one order, each supply must get its own newest dispense.
				// Supply 101 gets the event just inserted, and supply 100 keeps its own recent
				// one.
				List<MedOrderSupply> supplies = Ward.Patient(100).GetDueMedOrders(true).Single(o => o.MedicationOrderKey == 101).OrderSupplies;

				Assert.NotNull(supplies.Single(s => s.SupplyItem.SupplyKey == 101).LastDispenseDate);
				Assert.True(supplies.Single(s => s.SupplyItem.SupplyKey == 100).LastDispenseDate > DateTime.Now.AddMinutes(-90)); // event 100, not 102 or 107
			} finally {
				MedServerFixture.Sql("delete from event where eventkey = 190; delete from medordersupply where medicationorderkey = 101 and supplykey = 100");
			}
		}

		[Fact]
		public void AMultiSupplyOrderTakesItsSlidingRangeAndPharmacyCheckFromItsFirstSupply() {
			Ward.Nurse();
			List<MedOrder> all = Ward.Patient(100).GetAllMedOrders(true);
			MedOrder zofranFirst = all.Single(o => o.MedicationOrderKey == 102);
			MedOrder morphineFirst = all.Single(o => o.MedicationOrderKey == 100);
			// Each order gets the other's first supply as a second entry, so the two orders lead
			// with different supplies.
			zofranFirst.OrderSupplies.Add(morphineFirst.OrderSupplies[0]);
			morphineFirst.OrderSupplies.Add(zofranFirst.OrderSupplies[0]);

			// Order 102 leads with the supply that needs a pharmacy check and has a sliding range,
			// so both flags are true. Morphine leads order 100, so that row needs no check even
			// though its second supply does.
			var checkedRow = new PatientMedOrderItemViewModel(zofranFirst, null, 100);
			Assert.True(checkedRow.IsPharmacyCheckRequired.Value);
			Assert.True(checkedRow.IsSlidingRange.Value);

			var uncheckedRow = new PatientMedOrderItemViewModel(morphineFirst, null, 100);
			Assert.False(uncheckedRow.IsPharmacyCheckRequired.Value);
		}

		[Fact]
		public void QueuesAndUnqueuesAnOrder() {
			Ward.Department();
			User nurse = Ward.Nurse();

			// The new queue key comes back as an int? and is used below to find the row and then
			// remove it.
			int? queueKey = nurse.QueuedMedOrders(100, 100, 100, 100, null, null);
			Assert.Contains(nurse.GetQueuedMedOrders(), q => q.QueueKey == queueKey && q.MedicationOrderKey == 100 && q.GiveScheduleKey == 100);
			Assert.False(nurse.IsMedOrderQueuedByAnotherUser(100, 100));
			// The nurse's own queued order does not count as another user's. The pair (102, 103)
			// is expected to be held by a different user in the seeded rows.
			Assert.True(nurse.IsMedOrderQueuedByAnotherUser(102, 103));

			Assert.True(nurse.RemoveQueuedMedOrder(queueKey.Value));
			Assert.DoesNotContain(nurse.GetQueuedMedOrders(), q => q.QueueKey == queueKey);

			nurse.QueuedMedOrders(100, 100, 100, 100, null, null);
			// This second row for order 100 has no schedule key. RemoveQueuedOrdersOfMedorder must
			// delete it too, which the direct row count confirms.
			nurse.QueuedMedOrders(100, null, 100, 100, null, null);
			Assert.True(nurse.RemoveQueuedOrdersOfMedorder(100));
			Assert.Equal("0", MedServerFixture.Sql("select count(*) from queueorder where medicationorderkey = 100"));
		}

		[Fact]
		public void AQueueKeyPastTheSixteenBitRangeIsReadBack() {
			Ward.Department();
			User nurse = Ward.Nurse();
			// Moves the queue key sequence past 40000. The next key then exceeds 32767, the
			// largest signed 16-bit value, and must still round-trip through insert, read, match
			// and delete.
			MedServerFixture.Sql("select setval('nextqueuekey', 40000)");

			int? queueKey = nurse.QueuedMedOrders(100, 100, 100, 100, null, null);
			Assert.True(queueKey > 40000);
			Assert.Contains(nurse.GetQueuedMedOrders(), q => q.QueueKey == queueKey);
			Assert.False(nurse.IsMedOrderQueuedByAnotherUser(100, 100));
			Assert.True(nurse.RemoveQueuedMedOrder(queueKey.Value));
		}

		[Fact]
		public void EntersAPharmacyCheckCodeByHandOrFindsAnUnusedOne() {
			Department dept = Ward.Department();
			User nurse = Ward.Nurse();
			// An order is queued first so that the pharmacy check found below can be attached to
			// this queue row.
			int? queueKey = nurse.QueuedMedOrders(102, 103, 102, 100, null, null);

			var typed = new PharmacyCheck { Code = "MAN1", ApprovingPharmacist = "Pat Pharm", CreationDate = DateTime.Now,
				ExpirationDate = DateTime.Now, StatusKey = (int)PharmacyCheckStatus.Used, PatientKey = 100, UserKey = nurse.UserKey, SupplyKey = 102, DepartmentKey = dept.Key };
			// InsertPharmacyCode fills PharmacyCheckKey, and the query below uses that key to read
			// back exactly this row with its approver, status and nurse.
			Assert.True(typed.InsertPharmacyCode());
			Assert.Equal("Pat Pharm|159|50", MedServerFixture.Sql("select approvingpharmacist, statuskey, userkey from pharmacycheck where code = 'MAN1' and pharmacycheckkey = " + typed.PharmacyCheckKey));

			var found = new PharmacyCheck { Code = "RX100", PatientKey = 100, SupplyKey = 102 };
			bool expired = false;
			string pharmacist;
			// The lookup matches code, patient and supply. It returns the stored check key (60)
			// and hands the approving pharmacist back through the out parameter.
			Assert.True(found.FindUnusedPharmacyCode(ref expired, out pharmacist));
			Assert.Equal(60, found.PharmacyCheckKey);
			Assert.Equal("Phil Pharm", pharmacist);

			// Writes the found check key onto the queue row created above, and confirms it with a
			// direct read.
			Assert.True(found.UpdateQueueOrder(queueKey.Value, found.PharmacyCheckKey));
			Assert.Equal("60", MedServerFixture.Sql("select pharmacycheckkey from queueorder where queuekey = " + queueKey));
		}

		[Fact]
		public void AnExpiredOrUnknownPharmacyCodeIsNotFound() {
			Ward.Department();
			bool expired = false;
			string pharmacist;
			// The same expired flag is passed to both calls. RXOLD sets it to true, and the lookup
			// for the wrong patient must set it back to false, so it is assigned on each call.
			Assert.False(new PharmacyCheck { Code = "RXOLD", PatientKey = 100, SupplyKey = 102 }.FindUnusedPharmacyCode(ref expired, out pharmacist));
			Assert.True(expired);
			Assert.False(new PharmacyCheck { Code = "RX100", PatientKey = 101, SupplyKey = 102 }.FindUnusedPharmacyCode(ref expired, out pharmacist));
			Assert.False(expired);
		}

		[Fact]
		public void StoresTheSlidingRangeQuantityOnTheQueuedOrder() {
			Ward.Department();
			User nurse = Ward.Nurse();
			int? queueKey = nurse.QueuedMedOrders(102, null, 102, 100, null, null);

			// The fractional quantity must be stored and read back unrounded as 2.5.
			Assert.True(new PharmacyCheck().UpdateQueueOrderRange(queueKey.Value, 2.5m));

			Assert.Equal(2.5m, nurse.GetQueuedMedOrders().Single(q => q.QueueKey == queueKey).SlidingRangeQty);
		}

		[Fact]
		public void UnderFrenchCanadianTheDueOrdersUsageRowsAndAFractionalRangeAreFoundAndKept() {
			CultureInfo before = Thread.CurrentThread.CurrentCulture;
			// Under fr-CA the decimal separator is a comma. The due query, the usage date range,
			// the 4.5 range quantity and the text "1.5" below must all still work with that
			// culture active.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-CA"); // as App sets it from DefaultCulture
			try {
				List<MedOrder> due = Ward.Patient(100).GetDueMedOrders(true);
				Assert.Equal(new[] { 100 }, due[0].GiveSchedules.Select(g => g.Key));
				Assert.Contains(Ward.Department().GetUsage(DateTime.Now.AddDays(-1), DateTime.Now, "patient"), u => u.Event.EventKey == 100);

				User nurse = Ward.Nurse();
				int? queueKey = nurse.QueuedMedOrders(102, null, 102, 100, null, null);
				new PharmacyCheck().UpdateQueueOrderRange(queueKey.Value, 4.5m);
				Assert.Equal(4.5m, nurse.GetQueuedMedOrders().Single(q => q.QueueKey == queueKey).SlidingRangeQty);
				// "1.5" is read with a decimal point even under fr-CA: 1.5 hours × 3600 = 5400
				// seconds.
				Assert.Equal(5400, new Department(10, "4 West") { ScheduledOrderStopDate = "1.5" }.GetScheduledOrderStopDateInSeconds());
			} finally {
				// Restored in finally, so later tests on this thread do not run under fr-CA.
				Thread.CurrentThread.CurrentCulture = before;
			}
		}

		[Fact]
		public void AcknowledgesANewOrder() {
			Patient dora = Ward.Patient(103);
			MedOrder order = dora.GetAllMedOrders(true).Single();
			Assert.Equal(MedOrderChangeFlag.New, order.ChangeFlag);

			// The acknowledgement clears newchangedflag. Because psql prints NULL as an empty
			// field, coalesce turns it into the text "null" so the check can tell NULL from an
			// empty string. A fresh load must then no longer report New.
			Assert.True(order.AckChangeNewStatus());

			Assert.Equal("null", MedServerFixture.Sql("select coalesce(newchangedflag, 'null') from medorder where medicationorderkey = 110"));
			Assert.NotEqual(MedOrderChangeFlag.New, dora.GetAllMedOrders(true).Single().ChangeFlag);
		}

		[Fact]
		public void ListsTheCabinetsStockingTheOrderedSupplies() {
			Department dept = Ward.Department();

			// Without a visit, each cabinet lists the supplies it stocks along with the quantity
			// at the cabinet. With visit 100, cabinet 150 must list exactly supplies 100, 101 and
			// 102.
			ApplicationInfo dt = dept.GetMedOrderDTs(true).Single(a => a.ApplicationKey == 150);
			Assert.Equal("DT4W", dt.NodeName);
			Assert.Equal(10m, dt.SupplyList.Find(s => s.SupplyKey == 100).QuantityAtDT);
			Assert.Equal("1 mL", dt.SupplyList.Find(s => s.SupplyKey == 100).SizeAndUnits);

			ApplicationInfo forVisit = dept.GetMedOrderDTs(true, 100).Single(a => a.ApplicationKey == 150);
			Assert.Equal(new[] { 100, 101, 102 }, forVisit.SupplyList.Select(s => s.SupplyKey).OrderBy(k => k));
			Assert.Equal("Tylenol", forVisit.SupplyList.Find(s => s.SupplyKey == 101).TradeName);
			Assert.Equal("1 tab", forVisit.SupplyList.Find(s => s.SupplyKey == 101).SizeAndUnits);
		}

		[Fact]
		public void ListsAPatientsUsageWithTakenAndLinkedEvents() {
			Patient ana = Ward.Patient(100);

			var usage = ana.GetAllPatientUsage(true);
			// Assert.Subset checks that the four event keys are all among the usage rows, while
			// other rows may appear as well. Events 106 and 121 must be left out.
			Assert.Subset(new HashSet<int>(usage.Select(u => u.Event.EventKey)), new HashSet<int> { 100, 101, 102, 107 });
			Assert.DoesNotContain(usage, u => u.Event.EventKey == 106 || u.Event.EventKey == 121);

			Usage taken = usage.GetTakenEvents().Single(u => u.Event.EventKey == 100);
			Assert.DoesNotContain(usage.GetTakenEvents(), u => u.Event.EventKey == 101);
			Assert.Equal("Morphine", taken.Supply.TradeName);
			// The expected dose text is built with 2.5m.ToString() so that it follows the current
			// culture, just as the stored dose does.
			Assert.Equal(2.5m.ToString(), taken.Supply.Dose);
			Assert.Equal(-2m, taken.Event.Quantity);
			// Event 101 is expected only as an event linked to 100, not as a taken event.
			Assert.Equal(new[] { 101 }, usage.GetLinkedEvents(100).Select(u => u.Event.EventKey));
		}

		[Fact]
		public void WastesADoseWithAReasonAndAWitness() {
			Ward.Nurse();
			// Works on patient 104's taken event 110 as nurse 50, with user 51 as the witness.
			Usage taken = Ward.Patient(104).GetAllPatientUsage(true).GetTakenEvents().Single(u => u.Event.EventKey == 110);
			List<WasteReason> reasons = Facility.Instance.GetWasteReasons(true);
			Assert.Equal(new[] { "Dropped", "Refused" }, reasons.Select(r => r.Description));
			User witness = new User { UserKey = 51 };

			decimal available = taken.GetAvailableWasteQty();
			Assert.Equal(2m, available);
			// The whole available quantity of 2 is wasted, so GetAvailableWasteQty must return 0
			// afterwards.
			Assert.True(taken.InsertWasteEvent(available, available, reasons[0], witness));
			Assert.True(taken.UnDismissOrder());
			Assert.True(taken.UpdateOutStandingWaste("W"));

			// The waste row is found by its link to event 110. It must carry the quantity, the
			// reason, the witness, the logged-in nurse and the order key of the taken event.
			Assert.Equal("17|2|100|51|50|120", MedServerFixture.Sql("select eventstatus, quantity, reasonkey, witnessuserkey, userkey, medicationorderkey from event where linkkey = 110"));
			Assert.Equal(0m, taken.GetAvailableWasteQty());
			// The brackets keep a single-space status from being lost when Sql trims psql's
			// output. UnDismissOrder is expected to leave givestatus as one space.
			Assert.Equal(" ", MedServerFixture.Sql("select '[' || givestatus || ']' from giveschedule where giveschedulekey = 110").Trim('[', ']'));
			Assert.Equal("W", MedServerFixture.Sql("select outstandingwaste from event where eventkey = 110"));
		}

		[Fact]
		public void OnlyAnOrderPastItsStopDateAndAllowanceIsPastStopDate() {
			List<MedOrder> all = Ward.Patient(100).GetAllMedOrders(true);

			Assert.True(all.Single(o => o.MedicationOrderKey == 104).IsPastStopDate());
			Assert.False(all.Single(o => o.MedicationOrderKey == 100).IsPastStopDate());
			Assert.False(all.Single(o => o.MedicationOrderKey == 101).IsPastStopDate());
		}

		/// <summary>
		/// Traced cases: a schedule 90 minutes ahead is due but one 180 minutes ahead is not. One
		/// 30 minutes past is both due and late, one 90 minutes past is late only, and a Given
		/// schedule is neither.
		/// </summary>
		[Theory]
		[InlineData(90, GiveScheduleStatus.Available, true, false)]
		[InlineData(180, GiveScheduleStatus.Available, false, false)]
		[InlineData(-30, GiveScheduleStatus.Available, true, true)]
		[InlineData(-90, GiveScheduleStatus.Available, false, true)]
		[InlineData(-30, GiveScheduleStatus.Given, false, false)]
		public void AScheduleIsDueInsideTheFacilityWindowsAndLateAfterItsTime(int minutesFromNow, GiveScheduleStatus status, bool due, bool late) {
			// Loads the facility settings whose due windows these cases depend on.
			Ward.Department();
			var schedule = new GiveSchedule { GiveTime = DateTime.Now.AddMinutes(minutesFromNow), Status = status };

			Assert.Equal(due, schedule.IsDue);
			Assert.Equal(late, schedule.IsLate);
		}

		[Fact]
		public void MyPatientsAndQueuedOrdersOlderThanTheirPurgeHoursAreLeftOut() {
			Ward.Department();
			// For nurse 51, only patient 100 and queue key 52 may remain once rows older than
			// their purge hours are left out.
			User nurse = Ward.Nurse(51, "Walter", "Witt");

			Assert.Equal(new[] { 100 }, nurse.GetMyPatient().Select(p => p.PatientKey));
			Assert.Equal(new[] { 52 }, nurse.GetQueuedMedOrders().Select(q => q.QueueKey));
		}
	}
}
