-- Example rows for the Status check (008): in each document table one document with an inactive status, one with an
-- unknown status and one with a valid status.
INSERT INTO N_DOKU_STATUS (DOKU_STATUS_BEZ, DOKU_STATUS_NICHTEDITIERBAR, SYSINDEXSTATE) VALUES
    ('Offen', 0, 0), ('Erledigt', 0, 0), ('Archiviert', 1, 0);
INSERT INTO N_BO_DOKU_STATUS (DOKU_STATUS_BEZ, DOKU_STATUS_NICHTEDITIERBAR, SYSINDEXSTATE) VALUES
    ('Offen', 0, 0), ('Erledigt', 0, 0), ('Archiviert', 1, 0);
INSERT INTO N_BELEG_STATUS (BELEG_STATUS_BEZ, BELEG_STATUS_NICHTEDITIERBAR, SYSINDEXSTATE) VALUES
    ('Erfasst', 0, 0), ('Gebucht', 0, 0), ('Storniert', 1, 0);
INSERT INTO I_ARCHIV (XHDOC, DOKU_NR, DOKU_STATUS, MANDANT_NR, MANDANT_BEZ, SYSINDEXSTATE) VALUES
    ('A1', 1, 'Archiviert', 1, 'Mandant 1', 0), ('A2', 2, 'Verschollen', 1, 'Mandant 1', 0), ('A3', 3, 'Offen', 1, 'Mandant 1', 0);
INSERT INTO I_KAMMER (XHDOC, DOKU_NR, DOKU_STATUS, MANDANT_NR, MANDANT_BEZ, SYSINDEXSTATE) VALUES
    ('K1', 1, 'Archiviert', 1, 'Mandant 1', 0), ('K2', 2, 'Verschollen', 1, 'Mandant 1', 0), ('K3', 3, 'Erledigt', 1, 'Mandant 1', 0);
INSERT INTO I_BELEG (XHDOC, BELEG_NR, BELEG_STATUS, MANDANT_NR, MANDANT_BEZ, SYSINDEXSTATE) VALUES
    ('B1', 1, 'Storniert', 1, 'Mandant 1', 0), ('B2', 2, 'Verschollen', 1, 'Mandant 1', 0), ('B3', 3, 'Gebucht', 1, 'Mandant 1', 0);
