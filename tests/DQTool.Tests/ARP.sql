-- Example rows for the ARP check (012): a filing plan with a folder of a missing area and a register of a missing
-- folder, one correct document and one document of each fault kind.
INSERT INTO N_ARP_BEREICH (ARP_BEREICH_ID, ARP_BEREICH_BEZ, ARP_BEREICH_BEZ_DMS, SYSINDEXSTATE) VALUES
    (1, 'Verwaltung', 'Verwaltung', 0), (2, 'Finanzen', 'Finanzen', 0);
INSERT INTO N_ARP_ORDNER (ARP_ORDNER_ID, ARP_ORDNER_BEZ, ARP_BEREICH_LINK, SYSINDEXSTATE) VALUES
    (10, 'Personal', 1, 0), (11, 'Haushalt', 2, 0), (12, 'Altordner', 9, 0);
INSERT INTO N_ARP_REGISTER (ARP_REGISTER_ID, ARP_REGISTER_BEZ, ARP_ORDNER_LINK, SYSINDEXSTATE) VALUES
    (100, 'Bewerbungen', 10, 0), (101, 'Rechnungen', 11, 0), (102, 'Altregister', 99, 0);
-- 1 area name wrong; 2 folder id of another folder; 3 unknown register id; 4 dead register; 5 dead folder; 6 correct;
-- 7 area name wrong, in the second package
INSERT INTO I_ARCHIV (XHDOC, UNIQUE_DOK_ID, DOKU_NR, ARP_BEREICH_ID, ARP_BEREICH_BEZ, ARP_ORDNER_ID, ARP_ORDNER_BEZ,
    ARP_REGISTER_ID, ARP_REGISTER_BEZ, MANDANT_NR, MANDANT_BEZ, SYSINDEXSTATE) VALUES
    ('X1', 'A0000000-0000-0000-0000-000000000001', 1, 1, 'Verwaltng', 10, 'Personal', 100, 'Bewerbungen', 1, 'Mandant 1', 0),
    ('X2', 'A0000000-0000-0000-0000-000000000002', 2, 2, 'Finanzen', 10, 'Haushalt', 101, 'Rechnungen', 1, 'Mandant 1', 0),
    ('X3', 'A0000000-0000-0000-0000-000000000003', 3, 2, 'Finanzen', 11, 'Haushalt', 105, 'Rechnungen', 1, 'Mandant 1', 0),
    ('X4', 'A0000000-0000-0000-0000-000000000004', 4, 1, 'Verwaltung', 10, 'Personal', 102, 'Altregister', 1, 'Mandant 1', 0),
    ('X5', 'A0000000-0000-0000-0000-000000000005', 5, 1, 'Verwaltung', 12, 'Altordner', 0, '', 1, 'Mandant 1', 0),
    ('X6', 'A0000000-0000-0000-0000-000000000006', 6, 1, 'Verwaltung', 10, 'Personal', 100, 'Bewerbungen', 1, 'Mandant 1', 0),
    ('X7', 'A0000000-0000-0000-0000-000000000007', 500001, 1, 'Verwaltng', 10, 'Personal', 100, 'Bewerbungen', 1, 'Mandant 1', 0);
