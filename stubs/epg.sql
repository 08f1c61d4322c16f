CREATE TABLE lineups (identifier, displayorder);
CREATE TABLE services (identifier, callsign, id, loaderprovidedid);
CREATE TABLE servicelineups (identifier, lineup, service, isprimary);
INSERT INTO lineups VALUES (1, 1), (2, 2);
INSERT INTO services VALUES (1, 'TV1', 'DVBT:8438:4097:17', 0), (2, 'TV2', 'DVBT:8438:4097:4660', 0);
INSERT INTO servicelineups VALUES (1, 1, 1, 1), (2, 2, 2, 1);
