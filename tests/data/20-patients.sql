-- The patient, discrepancy and report tests' own rows (keys 50-99 and 100-199): nurses, patients with
-- visits, med orders with supplies and give schedules, one cabinet (DT 150) in department 10 stocking
-- them, dispense, waste and discrepancy events. Times are relative to the load, except the report
-- window rows (2020-01-01 and 2020-01-02 00:00:00).
INSERT INTO users (userkey, userfirstname, userlastname, usercardnumber, userstatus) VALUES
  (50, 'Nina', 'Nolan', 'N050', 'A'), (51, 'Walter', 'Witt', 'W051', 'A'), (52, 'Amy', 'Adams', 'A052', 'A');

INSERT INTO location VALUES (100, '401', 'Room 401'), (101, '402', 'Room 402'), (102, 'MED1', 'Med room'),
  (103, '403', 'Room 403'), (104, '404', 'Room 404');
INSERT INTO patient (patientkey, patientfirstname, patientlastname, patientidnumber, medicalrecordnumber,
  patientgender, patientallergies, patientbirthdate) VALUES
  (100, 'Ana', 'Alvarez', 'P100', 'MR100', 'F', 'Penicillin', '1960-05-04'),
  (101, 'Ben', 'Baker', 'P101', 'MR101', 'M', NULL, '1975-02-03'),
  (102, 'Carl', 'Closed', 'P102', 'MR102', 'M', NULL, '1980-01-01'),
  (103, 'Dora', 'Diaz', 'P103', 'MR103', 'F', NULL, '1990-07-07'),
  (104, 'Eli', 'Evans', 'P104', 'MR104', 'M', NULL, '1955-03-03');
INSERT INTO visit VALUES (100, 100, 100, 'A', 'V100', 1), (101, 101, 101, 'B', 'V101', 2),
  (102, 102, 100, 'C', 'V102', 3), (103, 103, 103, 'A', 'V103', 1), (104, 104, 104, 'A', 'V104', 1);

-- The cabinet: node/application 150 (a DT, apptypekey 10) of department 10, its dt row and locations.
INSERT INTO node VALUES (150, 10, 'DT4W', '10.0.0.150', 'A');
INSERT INTO application (applicationkey, nodekey, apptypekey, applicationname, versionnumber, applicationstatus)
  VALUES (150, 150, 10, 'DT4W', '9.1', 'A');
INSERT INTO dtcfg VALUES (150, 2);
INSERT INTO dt VALUES (150, 10, 'DT4W');
INSERT INTO dtloc VALUES (150, 100), (150, 101), (150, 102), (150, 103), (150, 104);
INSERT INTO cabinet VALUES (150, 'Main cabinet', 102);
INSERT INTO ctrlr VALUES (150, 6, 150, 150, 1, 'Drawer');
INSERT INTO physicalposition VALUES (150, 'Drawer 1 pocket 1'), (151, 'Drawer 1 pocket 2'), (152, 'Drawer 1 pocket 3');

INSERT INTO customerdefinedclass VALUES (100, 'Narcotic');
INSERT INTO supply (supplykey, supplytradename, supplygenericname, supplysize, supplysizeunits, supplyform,
  supplystrength, itemcode, witnessrequiredflag, pharmacycheckflag, deaclass, customerdefinedclasskey) VALUES
  (100, 'Morphine', 'morphine sulfate', '1', 'mL', 'Vial', '2 mg/mL', 'M100', 'Y', 'N', NULL, NULL),
  (101, 'Tylenol', 'acetaminophen', '1', 'tab', 'Tablet', '500 mg', 'A101', 'N', 'N', NULL, NULL),
  (102, 'Zofran', 'ondansetron', '1', 'tab', 'Tablet', '4 mg', 'Z102', 'N', 'Y', NULL, NULL);
INSERT INTO posgrp VALUES (150, 150, 100), (151, 150, 101), (152, 150, 102);
INSERT INTO supplypo (supplypositionkey, controllerkey, logicalposition, physicalposition, physicalpositionkey,
  positiongroupkey, supplykey, spdescription, spquantity, spminimumquantity, spmaximumquantity, compartment,
  lotnumber, expirationdate, inventorytypekey, inventorystatuskey, supplypostatus) VALUES
  (150, 150, 1, 1, 150, 150, 100, 'D1-P1', 10, 2, 20, 'A', 'LOT-A', '2030-01-01', 1, 1, 'A'),
  (151, 150, 2, 2, 151, 151, 101, 'D1-P2', 1, 5, 30, 'B', NULL, NULL, 1, 1, 'A'),
  (152, 150, 3, 3, 152, 152, 102, 'D1-P3', 0, 4, 10, 'C', NULL, NULL, 1, 1, 'I');
INSERT INTO supplylot VALUES (100, 100, 'LOT-A', '2030-01-01');
INSERT INTO supplypolot VALUES (150, 100, 100);
INSERT INTO barcode VALUES (100, 51, '0100'), (101, 51, '0101');
INSERT INTO status VALUES (15, 'S'), (16, 'D'), (17, 'W'), (38, 'R');

INSERT INTO physician (physiciankey, physicianfirstname, physicianlastname, physiciancode) VALUES (100, 'Paul', 'House', 'DR100');
INSERT INTO route VALUES (100, 'Oral'), (101, 'IV');
INSERT INTO site VALUES (100, 'Left arm');
INSERT INTO reason VALUES (100, 'Dropped', 'W'), (101, 'Refused', NULL), (102, 'Override', 'O');

-- Visit 100: 100 scheduled (due now), 101 PRN, 102 scheduled but not due, 103 cancelled, 104 stopped
-- three days ago. Visit 103: order 110 (new, to acknowledge). Visit 104: order 120 (for the waste).
INSERT INTO medorder (medicationorderkey, visitkey, orderingphysiciankey, medorderstatus, placerordernumber,
  routekey, frequency, medicationstartdate, medicationstopdate, prnflag, onetimeorderflag, newchangedflag,
  medordertypeflag, dose, doseunits, medordergroupkey) VALUES
  (100, 100, 100, 11, 'ORD100', 101, 'Q6H', localtimestamp - interval '1 day', localtimestamp + interval '2 days', 'N', NULL, 'N', 'U', 2, 'mg', 1),
  (101, 100, 100, 9, 'ORD101', 100, 'PRN', localtimestamp - interval '1 day', NULL, 'Y', NULL, NULL, NULL, 500, 'mg', 2),
  (102, 100, 100, 11, 'ORD102', 100, 'Q12H', localtimestamp - interval '1 day', NULL, 'N', NULL, NULL, NULL, 4, 'mg', 3),
  (103, 100, 100, 4, 'ORD103', 100, 'Q8H', localtimestamp - interval '1 day', NULL, 'N', NULL, NULL, NULL, 1, 'mg', 4),
  (104, 100, 100, 9, 'ORD104', 100, 'Daily', localtimestamp - interval '5 days', localtimestamp - interval '3 days', 'N', NULL, NULL, NULL, 1, 'mg', 5),
  (110, 103, 100, 9, 'ORD110', 100, 'PRN', localtimestamp - interval '1 day', NULL, 'Y', NULL, 'N', NULL, 500, 'mg', 1),
  (120, 104, 100, 11, 'ORD120', 101, 'Q6H', localtimestamp - interval '1 day', NULL, 'N', NULL, NULL, NULL, 2, 'mg', 1);
INSERT INTO medordersupply (medicationorderkey, supplykey, dose, doseunits, quantity, supplyform, sequencenumber,
  minquantity, maxquantity) VALUES
  (100, 100, 2.5, 'mg', 1, 'Vial', 1, NULL, NULL), (101, 101, 500, 'mg', 1, 'Tablet', 1, NULL, NULL),
  (102, 102, 4, 'mg', 1, 'Tablet', 1, 1, 3), (103, 101, 1, 'mg', 1, 'Tablet', 1, NULL, NULL),
  (104, 101, 1, 'mg', 1, 'Tablet', 1, NULL, NULL), (110, 101, 500, 'mg', 1, 'Tablet', 1, NULL, NULL),
  (120, 100, 2, 'mg', 1, 'Vial', 1, NULL, NULL);
INSERT INTO giveschedule VALUES
  (100, 100, localtimestamp + interval '30 minutes', ' ', NULL),
  (101, 100, localtimestamp + interval '30 hours', ' ', NULL),
  (102, 100, localtimestamp - interval '3 hours', 'G', 50),
  (103, 102, localtimestamp + interval '10 hours', ' ', NULL),
  (110, 120, localtimestamp - interval '1 hour', 'D', 50);

-- Order 102's schedule is queued by another nurse (52); pharmacy codes for patient 100 / Zofran:
-- one active, one expired.
INSERT INTO queueorder VALUES (50, 102, 103, 102, 100, 52, 10, localtimestamp, 'A', NULL, NULL);
INSERT INTO pharmacycheck VALUES
  (60, 'Phil Pharm', 'RX100', localtimestamp - interval '1 hour', localtimestamp + interval '1 day', 157, 100, 52, 102, 10),
  (61, 'Phil Pharm', 'RXOLD', localtimestamp - interval '2 days', localtimestamp - interval '1 day', 157, 100, 52, 102, 10);

-- Events. Visit 100: 100 taken (with waste 101 linked), 107 taken earlier, 102 a discrepant take
-- (resolution event 103), 106 an old discrepancy (resolution 109); 108 a restock of the same pocket.
-- Visit 101: discrepancy 104 (resolution 105) for note/resolve. Visit 104: 110 taken, to waste.
-- 120/121 (discrepant takes) sit on the report window's edges.
INSERT INTO event (eventkey, supplypositionkey, supplykey, visitkey, medicationorderkey, reasonkey, userkey,
  physiciankey, witnessuserkey, eventdate, quantity, eventstatus, linkkey, lotkey, usercountremaining,
  systemcountremaining, discrepancyflag, routekey, sitekey, userdispensecount, systemdispensecount,
  applicationkey, giveschedulekey, dispenseverified, outstandingwaste) VALUES
  (100, 150, 100, 100, 100, NULL, 50, 100, NULL, localtimestamp - interval '1 hour', -2, 16, NULL, 100, 8, 8, NULL, 100, 100, NULL, NULL, 150, 102, 99, NULL),
  (101, 150, 100, 100, 100, 100, 50, 100, 51, localtimestamp - interval '50 minutes', 1, 17, 100, 100, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 150, 102, NULL, NULL),
  (107, 150, 100, 100, 100, NULL, 50, 100, NULL, localtimestamp - interval '5 hours', -1, 16, NULL, 100, 10, 10, NULL, NULL, NULL, NULL, NULL, 150, NULL, 99, NULL),
  (108, 150, 100, NULL, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '3 hours', 10, 15, NULL, 100, 11, 11, NULL, NULL, NULL, NULL, NULL, 150, NULL, NULL, NULL),
  (102, 150, 100, 100, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '2 hours', -1, 16, NULL, 100, 5, 6, 'Y', NULL, NULL, 1, 2, 150, NULL, 101, NULL),
  (103, 150, 100, NULL, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '90 minutes', 1, 38, 102, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 150, NULL, NULL, NULL),
  (106, 150, 100, 100, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '50 hours', -1, 16, NULL, 100, 7, 8, 'Y', NULL, NULL, 1, 2, 150, NULL, NULL, NULL),
  (109, 150, 100, NULL, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '49 hours', 1, 38, 106, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 150, NULL, NULL, NULL),
  (104, 151, 101, 101, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '4 hours', -1, 16, NULL, NULL, 3, 4, 'Y', NULL, NULL, 1, 2, 150, NULL, NULL, NULL),
  (105, 151, 101, NULL, NULL, NULL, 52, NULL, NULL, localtimestamp - interval '3 hours', 1, 38, 104, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 150, NULL, NULL, NULL),
  (110, 150, 100, 104, 120, NULL, 50, 100, NULL, localtimestamp - interval '30 minutes', -2, 16, NULL, 100, 6, 6, NULL, NULL, NULL, NULL, NULL, 150, 110, NULL, 'O'),
  (120, 150, 100, 100, NULL, NULL, 50, NULL, NULL, '2020-01-01 00:00:00', -1, 16, NULL, NULL, NULL, NULL, 'Y', NULL, NULL, 1, 2, 150, NULL, NULL, NULL),
  (121, 150, 100, 100, NULL, NULL, 50, NULL, NULL, '2020-01-02 00:00:00', -1, 16, NULL, NULL, NULL, NULL, 'Y', NULL, NULL, 1, 2, 150, NULL, NULL, NULL);
INSERT INTO dscrplog VALUES (102, 103, 'Count checked.', NULL, 52), (106, 109, 'Old count.', NULL, 52),
  (104, 105, NULL, NULL, NULL), (120, NULL, NULL, NULL, NULL), (121, NULL, NULL, NULL, NULL);
-- Rows past their purge hours (department 10: my patients 24 h, queue 12 h) beside fresh ones, for nurse 51.
INSERT INTO userpatient VALUES (51, 10, 100, localtimestamp - interval '1 hour'), (51, 10, 101, localtimestamp - interval '30 hours');
INSERT INTO queueorder VALUES (51, 101, NULL, 101, 100, 51, 10, localtimestamp - interval '13 hours', 'A', NULL, NULL),
  (52, 104, NULL, 101, 100, 51, 10, localtimestamp - interval '1 hour', 'A', NULL, NULL);
-- A vial dispenser (controller 151) and the cabinet's I/O controller (152): discrepancy 130 (resolution 131)
-- in the dispenser's slot, after a take from that slot (132) and an access through the I/O controller (133).
INSERT INTO ctrlr VALUES (151, 7, 150, 150, 2, 'Vial dispenser'), (152, 9, 150, 150, 3, 'IO');
INSERT INTO supplypo (supplypositionkey, controllerkey, logicalposition, physicalposition, supplykey, spdescription)
  VALUES (153, 151, 1, 1, 101, 'VD-1');
INSERT INTO event (eventkey, supplypositionkey, supplykey, userkey, eventdate, quantity, eventstatus, linkkey,
  usercountremaining, systemcountremaining, discrepancyflag, userdispensecount, systemdispensecount, securitykey) VALUES
  (130, 153, 101, 52, localtimestamp - interval '1 hour', -1, 16, NULL, 3, 4, 'Y', 1, 2, NULL),
  (131, 153, 101, 52, localtimestamp - interval '30 minutes', 1, 38, 130, NULL, NULL, NULL, NULL, NULL, NULL),
  (132, 153, 101, 50, localtimestamp - interval '2 hours', -1, 16, NULL, 4, 4, NULL, NULL, NULL, NULL),
  (133, NULL, NULL, 52, localtimestamp - interval '3 hours', 0, 15, NULL, NULL, NULL, NULL, NULL, NULL, 152);
INSERT INTO dscrplog VALUES (130, 131, NULL, NULL, NULL);
