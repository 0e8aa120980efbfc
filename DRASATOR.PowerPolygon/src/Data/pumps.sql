-- Curves database of the power polygon view (pumps.sqlite): Q [m3/h], H [m], P [kW] per pump
-- series, size, stages and speed, and the motor power of each curve set.
CREATE TABLE Pumps (Key TEXT, Baureihe TEXT, Groesse INTEGER, Stufen TEXT, Drehzahl INTEGER, Generation TEXT, Q TEXT, H TEXT, P TEXT, NPSH TEXT);
CREATE TABLE Pumps2Motors (Key TEXT, P2 REAL);
INSERT INTO Pumps VALUES
 ('MV5-3', 'MV', 5, '3', 2900, 'A', '0;1.5;3;4.5;6;7.5;8.5', '38;37;35;31.5;27;21;16.5', '0.55;0.7;0.85;0.98;1.1;1.2;1.25', '1;1.2;1.5;1.9;2.5;3.2;3.8'),
 ('MV5-4', 'MV', 5, '4', 2900, 'A', '0;1.5;3;4.5;6;7.5;8.5', '51;49.5;47;42;36;28;22', '0.72;0.92;1.12;1.3;1.45;1.58;1.65', '1;1.2;1.5;1.9;2.5;3.2;3.8'),
 ('MV10-2', 'MV', 10, '2', 2900, 'A', '0;3;6;9;12;14;16', '30;29.5;28;25.5;22;19;15.5', '0.9;1.2;1.5;1.8;2.05;2.2;2.3', '1.2;1.4;1.7;2.1;2.7;3.2;3.9'),
 ('MVS5-3', 'MVS', 5, '3', 2900, 'A', '0;1.5;3;4.5;6;7.5;8.5', '40;39;37;33;28.5;22;17', '0.6;0.75;0.9;1.03;1.15;1.25;1.3', '1;1.2;1.5;1.9;2.5;3.2;3.8');
INSERT INTO Pumps2Motors VALUES ('MV5-3', 1.5), ('MV5-4', 2.2), ('MV10-2', 3.0), ('MVS5-3', 1.5);
