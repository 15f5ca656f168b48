-- Example rows for the UniqueDocId check (006): two documents sharing an id, two empty ids, a missing and a malformed id,
-- and a document with a valid id of its own.
INSERT INTO I_ARCHIV (XHDOC, UNIQUE_DOK_ID, DOKU_NR, SYSINDEXSTATE) VALUES
    ('A1', '6F9619FF-8B86-D011-B42D-00C04FC964FF', 1, 0), ('A2', '6F9619FF-8B86-D011-B42D-00C04FC964FF', 2, 0),
    ('A3', '', 3, 0), ('A4', NULL, 4, 0), ('A5', 'keine-guid', 5, 0), ('A6', '7A1B2C3D-0000-4000-8000-00000000000A', 6, 0),
    ('A7', '', 7, 0);
INSERT INTO I_BELEG (XHDOC, UNIQUE_DOK_ID, BELEG_NR, SYSINDEXSTATE) VALUES
    ('B1', '7A1B2C3D-0000-4000-8000-00000000000B', 1, 0);
