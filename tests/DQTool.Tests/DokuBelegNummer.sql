-- Example rows for the DokuBelegNummer check (007): a document and a receipt with the number 0, two documents sharing
-- a number, and documents with numbers of their own.
INSERT INTO I_ARCHIV (XHDOC, UNIQUE_DOK_ID, DOKU_NR, SYSINDEXSTATE) VALUES
    ('A1', 'A1', 0, 0), ('A2', 'A2', 7, 0), ('A3', 'A3', 7, 0), ('A4', 'A4', 8, 0), ('A5', 'A5', 20, 0);
INSERT INTO I_BELEG (XHDOC, UNIQUE_DOK_ID, BELEG_NR, SYSINDEXSTATE) VALUES
    ('B1', 'B1', 0, 0), ('B2', 'B2', 5, 0);
