-- Example saved options of the master-data transfer (as the wizard stores them): every section, customers only,
-- business partners by delta, cost centres and accounts also of last year.
CREATE TABLE N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN xml);
INSERT INTO N_STAMMDATEN_EINSTELLUNGEN (EINSTELLUNGEN) VALUES ('<DataTransferOptions><MandantEnabled>true</MandantEnabled><GeschaeftspartnerEnabled>true</GeschaeftspartnerEnabled><GeschaeftspartnerDelta>true</GeschaeftspartnerDelta><KundenUebernehmen>true</KundenUebernehmen><KostenstellenEnabled>true</KostenstellenEnabled><KostenstellenVorjahr>true</KostenstellenVorjahr><SachkontenEnabled>true</SachkontenEnabled><SachkontenVorjahr>true</SachkontenVorjahr><ArtikelEnabled>true</ArtikelEnabled></DataTransferOptions>');
