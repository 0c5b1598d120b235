-- Session and Users tests' own rows (user keys 1-49): access rights, three profiles, users of department 10
-- with one active 9.1 password row each, and a department (30) with no product filter for a shared node.
-- Every seeded password is 'nurse123' with dash 's1': mspw = User.EncryptPw91('nurse123' + 's1', false) and
-- mspwupper = User.EncryptPw91('nurse123', true), both computed with the project's own User class.
INSERT INTO accessright (accesskey, accessdescription, sequencenumber, productfilter, accesstype) VALUES
  (6, 'Witness', 6, NULL, 'A'), (16, 'Administrate', 16, NULL, 'A'), (17, 'Discrepancy', 17, NULL, 'A'),
  (20, 'BRILEVIO Login', 20, NULL, 'A'), (78, 'BRILEVIO User Management', 78, NULL, 'A');
INSERT INTO userprofile VALUES (1, 'Nurse', NULL, 'Y'), (2, 'Charge Nurse', NULL, 'Y'), (3, 'Float Nurse', NULL, 'Y');
INSERT INTO profileaccess VALUES (1, 6), (1, 20), (2, 6), (2, 16), (2, 20), (2, 78), (3, 17), (3, 20);
INSERT INTO department (departmentkey, departmentname, timezoneinfokey) VALUES (30, 'Pharmacy', 1);

-- 1 manager, 2 nurse (user name login), 3 card swipe, 4 failed logins, 5 password change, 6 two departments,
-- 7 expired in 10, 8 witness, 9 edited, 10 disabled, 11 reset, 12 disabled and enabled, 13 temporary
INSERT INTO users (userkey, userfirstname, userlastname, awsusername, usercardnumber, disableloginflag, userstatus,
  userprofilekey, userpin) VALUES
  (1, 'Ann', 'Admin', 'aadmin', '1001', '0', 'A', 2, 1234), (2, 'Bea', 'Nurse', 'bnurse', '1002', '0', 'A', 1, 1234),
  (3, 'Cal', 'Swipe', 'cswipe', '55501003', '0', 'A', 1, 1234), (4, 'Dan', 'Fail', 'dfail', '1004', '0', 'A', 1, 1234),
  (5, 'Eve', 'Change', 'echange', '1005', '0', 'A', 1, 1234), (6, 'Fay', 'Multi', 'fmulti', '1006', '0', 'A', 1, 1234),
  (7, 'Gil', 'Expired', 'gexpired', '1007', '0', 'A', 1, 1234), (8, 'Gus', 'Witness', 'gwitness', '1008', '0', 'A', 1, 1234),
  (9, 'Hal', 'Edit', 'hedit', '1009', '0', 'A', 1, 1234), (10, 'Ida', 'Disabled', 'idisabled', '1010', 'Y', 'A', 1, 1234),
  (11, 'Jon', 'Reset', 'jreset', '1011', '0', 'A', 1, 1234), (12, 'Kim', 'Toggle', 'ktoggle', '1012', '0', 'A', 1, 1234),
  (13, 'Lou', 'Temp', 'ltemp', '1013', '0', 'A', 1, 1234);
INSERT INTO useraccess SELECT u.userkey, pa.accesskey FROM users u JOIN profileaccess pa ON pa.userprofilekey = u.userprofilekey
  WHERE u.userkey BETWEEN 1 AND 49;
INSERT INTO uservalidation SELECT userkey, 'K1ndL/ewMaZsafj8nNLWrA==', 'iP5Qy/TtM+ypXFEdem0U1g==', 's1', '9.1', 'A', 'N',
  localtimestamp(0) - interval '30 days' FROM users WHERE userkey BETWEEN 1 AND 49;
INSERT INTO userdept SELECT userkey, 10, NULL FROM users WHERE userkey BETWEEN 1 AND 49 AND userkey NOT IN (7, 13);
INSERT INTO userdept VALUES (6, 20, NULL), (7, 10, localtimestamp(0) - interval '1 day'),
  (13, 10, localtimestamp(0) + interval '2 days');
