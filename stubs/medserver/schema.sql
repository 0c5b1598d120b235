-- Stand-in for the MedServer database, written from the SQL in BRILEVIO.Data: the tables,
-- sequences and view that the code names, each column typed as the code reads it (Oracle NUMBER
-- -> numeric, VARCHAR2 and one-letter flags -> varchar, DATE -> timestamp(0)), plus the pieces
-- that give Oracle's meaning where PostgreSQL differs. orafce (decode, nvl, to_date formats,
-- dual) is created by ./start; the database's search_path is public, oracle, pg_catalog.
SET search_path = public, oracle, pg_catalog;

-- Oracle date arithmetic: a date plus or minus a number counts days.
CREATE FUNCTION add_days(timestamp, numeric) RETURNS timestamp
  AS 'SELECT $1 + $2 * interval ''1 day''' LANGUAGE sql IMMUTABLE STRICT;
CREATE FUNCTION subtract_days(timestamp, numeric) RETURNS timestamp
  AS 'SELECT $1 - $2 * interval ''1 day''' LANGUAGE sql IMMUTABLE STRICT;
CREATE FUNCTION add_days(timestamp, integer) RETURNS timestamp
  AS 'SELECT $1 + $2 * interval ''1 day''' LANGUAGE sql IMMUTABLE STRICT;
CREATE FUNCTION subtract_days(timestamp, integer) RETURNS timestamp
  AS 'SELECT $1 - $2 * interval ''1 day''' LANGUAGE sql IMMUTABLE STRICT;
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = numeric, PROCEDURE = add_days);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = numeric, PROCEDURE = subtract_days);
CREATE OPERATOR + (LEFTARG = timestamp, RIGHTARG = integer, PROCEDURE = add_days);
CREATE OPERATOR - (LEFTARG = timestamp, RIGHTARG = integer, PROCEDURE = subtract_days);
-- decode for the shapes orafce lacks: search values of mixed number types (a NUMBER column
-- against integer literals) and more than eight arguments. NULL matches NULL, as in Oracle.
CREATE FUNCTION decode(e anycompatible, s1 anycompatible, r1 anyelement) RETURNS anyelement
  AS 'SELECT CASE WHEN e IS NOT DISTINCT FROM s1 THEN r1 END' LANGUAGE sql IMMUTABLE;
CREATE FUNCTION decode(e anycompatible, s1 anycompatible, r1 anyelement, d anyelement) RETURNS anyelement
  AS 'SELECT CASE WHEN e IS NOT DISTINCT FROM s1 THEN r1 ELSE d END' LANGUAGE sql IMMUTABLE;
CREATE FUNCTION decode(e anycompatible, s1 anycompatible, r1 text, s2 anycompatible, r2 text,
    s3 anycompatible, r3 text, d text) RETURNS text
  AS 'SELECT CASE WHEN e IS NOT DISTINCT FROM s1 THEN r1 WHEN e IS NOT DISTINCT FROM s2 THEN r2
    WHEN e IS NOT DISTINCT FROM s3 THEN r3 ELSE d END' LANGUAGE sql IMMUTABLE;
CREATE FUNCTION decode(e anycompatible, s1 anycompatible, r1 anyelement, s2 anycompatible, r2 anyelement,
    s3 anycompatible, r3 anyelement, s4 anycompatible, r4 anyelement, s5 anycompatible, r5 anyelement,
    s6 anycompatible, r6 anyelement, d anyelement) RETURNS anyelement
  AS 'SELECT CASE WHEN e IS NOT DISTINCT FROM s1 THEN r1 WHEN e IS NOT DISTINCT FROM s2 THEN r2
    WHEN e IS NOT DISTINCT FROM s3 THEN r3 WHEN e IS NOT DISTINCT FROM s4 THEN r4
    WHEN e IS NOT DISTINCT FROM s5 THEN r5 WHEN e IS NOT DISTINCT FROM s6 THEN r6 ELSE d END' LANGUAGE sql IMMUTABLE;
-- to_date on a DATE column (Oracle turns the date to text and back): the date itself, to the second.
CREATE FUNCTION to_date(timestamp, text) RETURNS timestamp
  AS 'SELECT date_trunc(''second'', $1)' LANGUAGE sql IMMUTABLE STRICT;

CREATE SEQUENCE nextqueuekey;
CREATE SEQUENCE nexterrlogkey;
CREATE SEQUENCE nextswsactionkey;
CREATE SEQUENCE nextnodekey;
CREATE SEQUENCE nextdtkey;
CREATE SEQUENCE nextuserkey;
CREATE SEQUENCE nexteventkey;
CREATE SEQUENCE nextpharmacycheckkey;

CREATE TABLE users (
  userkey numeric PRIMARY KEY, usernameprefix varchar, userfirstname varchar, usermiddlename varchar,
  userlastname varchar, usernamesuffix varchar, awsusername varchar, usercardnumber varchar,
  adusername varchar, useremail varchar, bioregistration varchar, disableloginflag varchar,
  userstatus varchar, forcepinchange varchar, userprofilekey numeric, createdbyuserkey numeric,
  userpin numeric, previouspin numeric, lastpinchangedate timestamp(0), lastlogindate timestamp(0),
  loginexpireddate timestamp(0), selfdisabledate timestamp(0));
CREATE TABLE uservalidation (
  userkey numeric, mspw varchar, mspwupper varchar, dash varchar, version varchar, status varchar,
  resetpw varchar, creationdate timestamp(0));
CREATE TABLE userdept (userkey numeric, departmentkey numeric, expirationdate timestamp(0));
CREATE TABLE userprofile (userprofilekey numeric PRIMARY KEY, profiledescription varchar, productfilter varchar, nwsenabled varchar);
CREATE TABLE useraccess (userkey numeric, accesskey numeric);
CREATE TABLE accessright (
  accesskey numeric PRIMARY KEY, accessdescription varchar, sequencenumber numeric,
  customerdefinedclasskey numeric, productfilter varchar, accesstype varchar);
CREATE TABLE profileaccess (userprofilekey numeric, accesskey numeric);
CREATE TABLE reason (reasonkey numeric PRIMARY KEY, reasondescription varchar, reasontype varchar);
CREATE TABLE queueorder (
  queuekey numeric PRIMARY KEY, medicationorderkey numeric, giveschedulekey numeric, supplykey numeric,
  visitkey numeric, userkey numeric, departmentkey numeric, queuedate timestamp(0),
  queueorderstatus varchar, slidingrangeqty numeric, pharmacycheckkey numeric);

CREATE TABLE event (
  eventkey numeric PRIMARY KEY, supplypositionkey numeric, supplykey numeric, visitkey numeric,
  procedurekey numeric, medicationorderkey numeric, reasonkey numeric, userkey numeric,
  physiciankey numeric, witnessuserkey numeric, eventdate timestamp(0), quantity numeric,
  upcounts numeric, downcounts numeric, eventstatus numeric, linkkey numeric, lotkey numeric,
  unusedamount numeric, unusedunits varchar, usercountremaining numeric, systemcountremaining numeric,
  discrepancyflag varchar, routekey numeric, sitekey numeric, resolution varchar, billingstatus varchar,
  chartingstatus varchar, securitykey numeric, userdispensecount numeric, systemdispensecount numeric,
  physicalpositionkey numeric, originalscr numeric, eventpostdate timestamp(0), applicationkey numeric,
  autoresolvedeventkey numeric, locationkey numeric, withdrawappkey numeric, formkey numeric,
  giveschedulekey numeric, dispensegroup numeric, dispenseverified numeric, sessionid varchar,
  originalsupplykey numeric, notekey numeric, allergydisplayed numeric, pharmacycheckkey numeric,
  outstandingwaste varchar);
-- The schema that owns EVENT in the code's one schema-qualified insert.
CREATE SCHEMA belnonor;
CREATE VIEW belnonor.event AS SELECT * FROM event;

CREATE TABLE dscrplog (
  discrepancyeventkey numeric, resolutioneventkey numeric, resolutiontext varchar, resolutionflag varchar,
  userkey numeric);
CREATE TABLE physician (
  physiciankey numeric PRIMARY KEY, physicianfirstname varchar, physicianmiddlename varchar,
  physicianlastname varchar, physiciannamesuffix varchar, physiciannameprefix varchar,
  physiciancode varchar);
CREATE TABLE errorlog (
  errorlogkey numeric PRIMARY KEY, errorkey numeric, dtkey numeric, systemparm varchar,
  errorcodeparm varchar, errordate timestamp(0), userkey numeric);
CREATE TABLE swsaction (
  swsactionkey numeric PRIMARY KEY, statuskey numeric, appversion varchar, applicationkey numeric,
  actiondate timestamp(0));
CREATE TABLE application (
  applicationkey numeric PRIMARY KEY, nodekey numeric, apptypekey numeric, applicationname varchar,
  versionnumber varchar, sessionid varchar, lastlogindate timestamp(0), applicationstatus varchar);
CREATE TABLE node (
  nodekey numeric PRIMARY KEY, departmentkey numeric, nodename varchar, ipaddress varchar, nodestatus varchar);
CREATE TABLE appcfg (applicationkey numeric, productcfgkey numeric, cfgvalue varchar);
CREATE TABLE dtcfg (dtkey numeric, productcfgkey numeric);
CREATE TABLE department (
  departmentkey numeric PRIMARY KEY, departmentname varchar, productfilter varchar, timezoneinfokey numeric,
  brilevioqueueenabled varchar, requirereason varchar, dttimeout numeric, usagedisplayhrs numeric,
  dropleadingdigits numeric, droptrailingdigits numeric, dateformat varchar, medorderdisplayhrs numeric,
  pharmacycheckprefix varchar, queuepurgehrs numeric, mypatientpurgehrs numeric, lockouthrs numeric,
  lockoutresetdays numeric, lockoutnarc varchar, countremainingtimeout numeric, hidefromfindindept varchar,
  hidefromfindotherfac varchar, lockoutoverride varchar, lockoutmedorder varchar, brileviotimeout numeric,
  brileviowasteenabled varchar, trackoutstandingwaste varchar,
  outstandingwastewarninghrs numeric, prnorderstopdate varchar, scheduledorderstopdate varchar, language varchar);
CREATE TABLE facility (
  facilitykey numeric PRIMARY KEY, duewindow numeric, latewindow numeric, automatedpharmacycheck varchar,
  pharmacycheckexpiration numeric, nwspreconfig varchar, nwsuserbased varchar, queuepurgehrs numeric,
  nwsqueueenabled varchar, nwstimeout numeric, nwswasteenabled varchar, numlogintries numeric,
  newpasswordversion varchar);
CREATE TABLE multifacility (
  multifacilitykey numeric PRIMARY KEY, facilityname varchar, useactivedirectory varchar,
  activedirectorygroup varchar, activedirectoryip varchar, aduserenable varchar, adserviceaccountuser varchar,
  adserviceaccountpw varchar, addomainname varchar, numlogintries numeric, maxpreviouspw numeric,
  minpreviouspwdays numeric, minadminpwlength numeric, requireadminpwlower varchar, requireadminpwupper varchar,
  requireadminpwnumber varchar, requireadminpwspecial varchar, minuserpwlength numeric,
  requireuserpwlower varchar, requireuserpwupper varchar, requireuserpwnumber varchar,
  requireuserpwspecial varchar, systemmedorderoverride timestamp(0), allowbioonlylogin varchar,
  resethashedpw varchar, resethashedupperpw varchar, resethashedpwversion varchar);
CREATE TABLE facilitydept (multifacilitykey numeric, departmentkey numeric);
CREATE TABLE timezoneinfo (timezoneinfokey numeric PRIMARY KEY, windowstzid varchar);
CREATE TABLE medorder (
  medicationorderkey numeric PRIMARY KEY, visitkey numeric, orderingphysiciankey numeric, medorderstatus numeric,
  placerordernumber varchar, routekey numeric, frequency varchar, medicationstartdate timestamp(0),
  medicationstopdate timestamp(0), ordercomments varchar, pharmacychecked varchar, prnflag varchar,
  orderreceivedate timestamp(0), orderplacedate timestamp(0), specialinstructions varchar, ivflag varchar,
  minprninterval numeric, ivrate varchar, onetimeorderflag varchar, newchangedflag varchar,
  medordertypeflag varchar, dose numeric, doseunits varchar, medordergroupkey numeric);
CREATE TABLE medordersupply (
  medicationorderkey numeric, supplykey numeric, dose numeric, doseunits varchar, quantity numeric,
  supplyform varchar, volume numeric, volumeunits varchar, sequencenumber numeric, minquantity numeric,
  maxquantity numeric);
CREATE TABLE giveschedule (
  giveschedulekey numeric PRIMARY KEY, medicationorderkey numeric, givetime timestamp(0), givestatus varchar,
  userkey numeric);
CREATE TABLE supply (
  supplykey numeric PRIMARY KEY, supplytradename varchar, supplygenericname varchar, supplysize varchar,
  supplysizeunits varchar, supplyform varchar, supplystrength varchar, itemcode varchar, ndccode varchar,
  promptpatspec varchar, supplyalerttext varchar, highalertflag varchar, refrigerated varchar,
  witnessrequiredflag varchar, pharmacycheckflag varchar, deaclass numeric, customerdefinedclasskey numeric,
  rtrnmedstodrw varchar);
CREATE TABLE route (routekey numeric PRIMARY KEY, routedescription varchar);
CREATE TABLE site (sitekey numeric PRIMARY KEY, sitedescription varchar);
CREATE TABLE customerdefinedclass (customerdefinedclasskey numeric PRIMARY KEY, description varchar);
CREATE TABLE supplylot (lotkey numeric, supplykey numeric, lotnumber varchar, expirationdate timestamp(0));
CREATE TABLE supplypolot (supplypositionkey numeric, lotkey numeric, supplykey numeric);
CREATE TABLE supplypo (
  supplypositionkey numeric PRIMARY KEY, controllerkey numeric, logicalposition numeric, physicalposition numeric,
  physicalpositionkey numeric, positiongroupkey numeric, supplykey numeric, spdescription varchar,
  spquantity numeric, spminimumquantity numeric, spmaximumquantity numeric, compartment varchar,
  lotnumber varchar, expirationdate timestamp(0), inventorytypekey numeric, inventorystatuskey numeric,
  supplypostatus varchar);
CREATE TABLE physicalposition (physicalpositionkey numeric PRIMARY KEY, ppdescription varchar);
CREATE TABLE posgrp (positiongroupkey numeric, dtkey numeric, supplykey numeric);
CREATE TABLE ctrlr (
  controllerkey numeric PRIMARY KEY, controllertypekey numeric, dtkey numeric, cabinetkey numeric,
  sequencenumber numeric, controllerconfiguration varchar);
CREATE TABLE cabinet (cabinetkey numeric PRIMARY KEY, cabinetdescription varchar, locationkey numeric);
CREATE TABLE dt (dtkey numeric PRIMARY KEY, departmentkey numeric, nodename varchar);
CREATE TABLE dtloc (dtkey numeric, locationkey numeric);
CREATE TABLE visit (
  visitkey numeric PRIMARY KEY, patientkey numeric, locationkey numeric, bednumber varchar,
  visitnumber varchar, visitstatus numeric);
CREATE TABLE location (locationkey numeric PRIMARY KEY, locationnumber varchar, locationdescription varchar);
CREATE TABLE patient (
  patientkey numeric PRIMARY KEY, patientfirstname varchar, patientmiddlename varchar, patientlastname varchar,
  patientnameprefix varchar, patientnamesuffix varchar, patientidnumber varchar, medicalrecordnumber varchar,
  patientgender varchar, patientallergies varchar, patientbirthdate timestamp(0));
CREATE TABLE userpatient (userkey numeric, departmentkey numeric, patientkey numeric, addeddate timestamp(0));
CREATE TABLE pharmacycheck (
  pharmacycheckkey numeric PRIMARY KEY, approvingpharmacist varchar, code varchar, creationdate timestamp(0),
  expirationdate timestamp(0), statuskey numeric, patientkey numeric, userkey numeric, supplykey numeric,
  departmentkey numeric);
CREATE TABLE status (statuskey numeric PRIMARY KEY, statustype varchar);
CREATE TABLE barcode (tablekey numeric, barcodetype numeric, barcode varchar);

-- A patient's usage: each event with its supply and user, eventdate as text 'dd-Mon-yyyy hh24:mi:ss'.
CREATE VIEW v_patientusagey2k AS
SELECT e.eventkey, e.supplypositionkey, e.supplykey, e.visitkey, e.procedurekey, e.medicationorderkey,
       e.reasonkey, e.userkey, e.physiciankey, e.witnessuserkey,
       to_char(e.eventdate, 'DD-Mon-YYYY HH24:MI:SS') AS eventdate,
       e.quantity, e.eventstatus, e.linkkey, e.lotkey, e.usercountremaining, e.systemcountremaining,
       s.supplytradename, s.supplygenericname, s.itemcode, s.supplysize, s.supplysizeunits, s.supplystrength,
       s.supplyform, s.witnessrequiredflag, e.userdispensecount, e.systemdispensecount, e.giveschedulekey,
       e.dispensegroup, u.userfirstname, u.userlastname, s.promptpatspec, s.deaclass,
       s.customerdefinedclasskey, s.refrigerated, e.discrepancyflag, e.outstandingwaste, e.unusedamount,
       e.unusedunits
  FROM event e
  LEFT JOIN supply s ON s.supplykey = e.supplykey
  LEFT JOIN users u ON u.userkey = e.userkey;
