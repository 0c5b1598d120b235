-- The tests' own facility: one multi-facility, one department (key 10) with this workstation's
-- node NWSTEST and its application (apptypekey 14), and a second department (key 20).
INSERT INTO facility VALUES (1, 2, 1, 'Y', 24, 'Y', 'N', 12, 'Y', 300, 'Y', 3, 'Y');
INSERT INTO timezoneinfo VALUES (1, 'UTC');
INSERT INTO multifacility (multifacilitykey, facilityname, useactivedirectory, aduserenable, numlogintries,
  maxpreviouspw, minpreviouspwdays, minadminpwlength, requireadminpwlower, requireadminpwupper,
  requireadminpwnumber, requireadminpwspecial, minuserpwlength, requireuserpwlower, requireuserpwupper,
  requireuserpwnumber, requireuserpwspecial, resethashedpwversion)
  VALUES (1, 'Test Hospital', 'N', 'N', 3, 3, 0, 8, 'Y', 'Y', 'Y', 'N', 6, 'Y', 'N', 'Y', 'N', '9.1');
INSERT INTO department (departmentkey, departmentname, productfilter, timezoneinfokey, brilevioqueueenabled,
  requirereason, dttimeout, usagedisplayhrs, dateformat, medorderdisplayhrs, pharmacycheckprefix, queuepurgehrs,
  mypatientpurgehrs, brileviotimeout, brileviowasteenabled, trackoutstandingwaste, outstandingwastewarninghrs,
  prnorderstopdate, scheduledorderstopdate, language)
  VALUES (10, '4 West', 'Y', 1, 'Y', 'Y', 60, 48, 'MM/dd/yyyy', 48, 'PC', 12, 24, 120, 'Y', 'Y', 4, '24', '24', 'English'),
         (20, 'ICU', 'Y', 1, 'Y', 'N', 60, 48, 'dd/MM/yyyy', 48, 'PC', 12, 24, 60, 'Y', 'N', 4, '24', '24', 'English');
INSERT INTO facilitydept VALUES (1, 10), (1, 20);
INSERT INTO node VALUES (1, 10, 'NWSTEST', '127.0.0.1', 'A');
INSERT INTO application (applicationkey, nodekey, apptypekey, applicationname, versionnumber, applicationstatus)
  VALUES (1, 1, 14, 'NWSTEST', '9.1', 'A');
SELECT setval('nextnodekey', 100), setval('nextdtkey', 100), setval('nextuserkey', 100),
  setval('nexteventkey', 1000), setval('nextqueuekey', 100), setval('nextpharmacycheckkey', 100);
