-- Definitions database of the power polygon view (EnerCo.sqlite): the cascading choices
-- country -> product family -> operating mode / pump series -> pump size -> stages.
CREATE TABLE country (ID INTEGER PRIMARY KEY, Name TEXT, Name_EN TEXT, Name_FR TEXT, CountryCode TEXT, LanguageCode INTEGER);
CREATE TABLE productfamily (ID INTEGER PRIMARY KEY, Name TEXT, Name_EN TEXT, Name_FR TEXT);
CREATE TABLE country_to_productfamily (Country_ID INTEGER, Productfamily_ID INTEGER);
CREATE TABLE version (ID INTEGER PRIMARY KEY, Designation TEXT, CalcMode TEXT);
CREATE TABLE productfamily_to_version (Productfamily_ID INTEGER, Version_ID INTEGER);
CREATE TABLE productfamily_version_to_numberpumps (ID INTEGER PRIMARY KEY, Productfamily_ID INTEGER, Version_ID INTEGER, NumberPumps INTEGER);
CREATE TABLE pumpseries (ID INTEGER PRIMARY KEY, Name TEXT);
CREATE TABLE productfamily_to_pumpseries (Productfamily_ID INTEGER, Pumpseries_ID INTEGER);
CREATE TABLE productfamily_version_to_pumpsize (ID INTEGER PRIMARY KEY, Productfamily_ID INTEGER, Version_ID INTEGER, Pumpsize INTEGER);
CREATE TABLE pumpseries_pumpsize_to_numberstages (ID INTEGER PRIMARY KEY, Pumpseries_ID INTEGER, Pumpsize INTEGER, NumberStages TEXT);
INSERT INTO country VALUES (1, 'Germany', 'Germany', 'Allemagne', 'DE', 1031), (2, 'United Kingdom', 'United Kingdom', 'Royaume-Uni', 'GB', 1033), (3, 'France', 'France', 'France', 'FR', 1036);
INSERT INTO productfamily VALUES (1, 'Booster', 'Booster', 'Surpresseur'), (2, 'Booster Compact', 'Booster Compact', 'Surpresseur compact');
INSERT INTO country_to_productfamily VALUES (1, 1), (1, 2), (2, 1), (3, 1), (3, 2);
INSERT INTO version VALUES (1, 'VP', 'mode_vp'), (2, 'FP', 'mode_fp');
INSERT INTO productfamily_to_version VALUES (1, 1), (1, 2), (2, 1);
INSERT INTO productfamily_version_to_numberpumps VALUES (1, 1, 1, 2), (2, 1, 1, 3), (3, 1, 2, 2), (4, 2, 1, 2);
INSERT INTO pumpseries VALUES (1, 'MV'), (2, 'MVS');
INSERT INTO productfamily_to_pumpseries VALUES (1, 1), (1, 2), (2, 1);
INSERT INTO productfamily_version_to_pumpsize VALUES (1, 1, 1, 10), (2, 1, 1, 5), (3, 1, 2, 5), (4, 2, 1, 5);
INSERT INTO pumpseries_pumpsize_to_numberstages VALUES (1, 1, 5, '3'), (2, 1, 5, '4'), (3, 1, 10, '2'), (4, 2, 5, '3');
