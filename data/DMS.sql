-- Tables of the DMS database that the master-data transfer, the DQ Tool plug-ins and the DocTray mask use.
-- N_STAMMDATEN_EINSTELLUNGEN is left out: the program creates it itself when it is missing.

-- Master-data transfer (parts 002, 005, 011)
CREATE TABLE N_STAMMDATEN_AUSNAHMELISTEN (SYSROWID nvarchar(36) NOT NULL, BERATER_NR nvarchar(20), TYP nvarchar(30));
CREATE TABLE N_STAMMDATEN_MDT_NR (SYSROWID nvarchar(36), AUSNAHMELISTE_GUID nvarchar(36) NOT NULL, MANDANT_NR int);
CREATE TABLE N_STAMMDATEN_TIMESTAMPS (SYSROWID nvarchar(36) NOT NULL, KATEGORIE nvarchar(50), VALUE nvarchar(100), TIMESTAMP datetime NOT NULL);
CREATE TABLE N_MANDANT (MANDANT_ID nvarchar(9) NOT NULL, MANDANT_NR int, MANDANT_BEZ nvarchar(100), MANDANT_ORT nvarchar(50), MANDANT_PLZ nvarchar(10),
    MANDANT_STR nvarchar(100), MANDANT_STATUS nvarchar(20), MANDANT_USTBESTEUERUNG nvarchar(50),
    SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int, SYSROWID nvarchar(36));
CREATE TABLE N_DEBKRED (DEBKRED_ID nvarchar(25) NOT NULL, DEBKRED_MANDANTNR int, DEBKRED_NR nvarchar(20), DEBKRED_BEZ nvarchar(100), DEBKRED_KURZBEZ nvarchar(50),
    DEBKRED_SATZART nvarchar(1), DEBKRED_ORT nvarchar(50), DEBKRED_PLZ nvarchar(10), DEBKRED_STR nvarchar(100), DEBKRED_ZUSTELLZUSATZ nvarchar(100),
    DEBKRED_POSTFACH nvarchar(20), DEBKRED_TELNR nvarchar(50), DEBKRED_FAX nvarchar(50), DEBKRED_EMAIL nvarchar(100),
    DEBKRED_BANKKONTO nvarchar(30), DEBKRED_BANKORT nvarchar(100), DEBKRED_BLZ nvarchar(20), DEBKRED_LAENDERKZ nvarchar(5), DEBKRED_IBAN nvarchar(34),
    DEBKRED_SWIFT nvarchar(11), DEBKRED_ABW_KONTOINH nvarchar(100), DEBKRED_EGLAND nvarchar(5), DEBKRED_EGUSTID nvarchar(20), DEBKRED_ABW_NR nvarchar(20),
    DEBKRED_SDDUID nvarchar(50), DEBKRED_SDDNR nvarchar(50), DEBITOR_FAELLIGTAGE nvarchar(10), KREDITOR_ZS1FAELLIG nvarchar(10), KREDITOR_ZS2FAELLIG nvarchar(10),
    KREDITOR_ZS4FAELLIG nvarchar(10), KREDITOR_ZS5FAELLIG nvarchar(10), KREDITOR_ZSBRUTTO nvarchar(10),
    SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);
CREATE TABLE N_DEBKRED_KONTO (DEBKRED_ID nvarchar(25) NOT NULL, DEBKRED_LFD_NR int, DEBKRED_BANKKONTO nvarchar(30), DEBKRED_BANKORT nvarchar(100), DEBKRED_BLZ nvarchar(20),
    DEBKRED_LAENDERKZ nvarchar(5), DEBKRED_IBAN nvarchar(34), DEBKRED_SWIFT nvarchar(11), DEBKRED_ABW_KONTOINH nvarchar(100),
    SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);
CREATE TABLE N_KOST1 (KOST_ID nvarchar(23) NOT NULL, KOST_MANDANTNR int, KOST_NR nvarchar(20), KOST_TYP nvarchar(5), KOST_LANGBEZ nvarchar(70), KOST_KURZBEZ nvarchar(20),
    KOST_WJ datetime, SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);
CREATE TABLE N_KOST2 (KOST_ID nvarchar(23) NOT NULL, KOST_MANDANTNR int, KOST_NR nvarchar(20), KOST_TYP nvarchar(5), KOST_LANGBEZ nvarchar(70), KOST_KURZBEZ nvarchar(20),
    KOST_WJ datetime, SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);
CREATE TABLE N_KONTO_SKIL (KONTO_ID nvarchar(19) NOT NULL, KONTO_NR nvarchar(10), KONTO_BEZ nvarchar(40), KONTO_ART nvarchar(1), KONTO_MANDANT_NR int,
    SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);
CREATE TABLE N_HAUPTFUNKTIONERG (FunktionsErgaenzung nvarchar(20) NOT NULL, FunktionsErgaenzungText nvarchar(100), BuProzSteuerAktuell decimal(9,2),
    BuProzSteuerSubAktuell decimal(9,2), GueltigVonAktuell nvarchar(30), GueltigBisAktuell nvarchar(30), MANDANT_NR int,
    SYSROWID nvarchar(36), SYSTIMESTAMP datetime, SYSINDEXSTATE int);
CREATE TABLE N_KONTENPLAN (SYSROWID nvarchar(36), SYSTIMESTAMP datetime, MANDANT_NR int, FunktionsErgaenzung nvarchar(20), WJ nvarchar(30), KTOVON int, KTOBIS int,
    STRECHTYP nvarchar(10), HAUPTFUNKTIONTYP nvarchar(10), HAUPTFUNKTIONNR nvarchar(10), F2PROZ nvarchar(10), F2PROZNKS nvarchar(10), F2KTO1 nvarchar(10),
    F2KTO2 nvarchar(10), SKIKTOFKT nvarchar(10), IHFTYP nvarchar(10), IHFNR nvarchar(10), IFEVON nvarchar(10), IFEBIS nvarchar(10), IFKTBESCHR nvarchar(100),
    BESCHRIFTUNG nvarchar(100), SKIBESCHRIFTUNG nvarchar(100), KONTENZWECK nvarchar(100), SIKONTENZWECK nvarchar(100), OPOSFUNKTION nvarchar(10),
    AUTOMAUSGLBELEGFELD1 nvarchar(10), KONTENZWECKNR nvarchar(10), ANSPFKT nvarchar(10), SKIANSPFKT nvarchar(10), SYSINDEXSTATE int);
CREATE TABLE N_BU_SCHLUESSEL (BU int NOT NULL, SACHVERHALT_NR int, MANDANT_NR int, MWST decimal(9,2), UST_GESETZ nvarchar(100), FKT_BESCHREIBUNG nvarchar(100),
    SKI nvarchar(10), SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int, SYSROWID nvarchar(36));
CREATE TABLE N_ARTIKEL (ARTIKEL_ID nvarchar(59) NOT NULL, ARTIKEL_UID nvarchar(50), ARTIKEL_NR nvarchar(50), ARTIKEL_BEZ nvarchar(100), MANDANT_ID nvarchar(9),
    MANDANT_NR int, SYSTIMESTAMP datetime, SYSMODIFYUSER nvarchar(50), SYSINDEXSTATE int);

-- Filing plan and status lists (plug-ins 008, 012; DocTray mask 009)
CREATE TABLE N_ARP_BEREICH (ARP_BEREICH_ID int NOT NULL, ARP_BEREICH_BEZ nvarchar(100), ARP_BEREICH_BEZ_DMS nvarchar(100), SYSINDEXSTATE int);
CREATE TABLE N_ARP_ORDNER (ARP_ORDNER_ID int NOT NULL, ARP_ORDNER_BEZ nvarchar(100), ARP_BEREICH_LINK int, SYSINDEXSTATE int);
CREATE TABLE N_ARP_REGISTER (ARP_REGISTER_ID int NOT NULL, ARP_REGISTER_BEZ nvarchar(100), ARP_ORDNER_LINK int, SYSINDEXSTATE int);
CREATE TABLE N_DOKU_STATUS (DOKU_STATUS_BEZ nvarchar(50) NOT NULL, DOKU_STATUS_NICHTEDITIERBAR int, SYSINDEXSTATE int);
CREATE TABLE N_BO_DOKU_STATUS (DOKU_STATUS_BEZ nvarchar(50) NOT NULL, DOKU_STATUS_NICHTEDITIERBAR int, SYSINDEXSTATE int);
CREATE TABLE N_BELEG_STATUS (BELEG_STATUS_BEZ nvarchar(50) NOT NULL, BELEG_STATUS_NICHTEDITIERBAR int, SYSINDEXSTATE int);

-- Document tables (plug-ins 006, 007, 008, 012; I_KAMMER also takes the index fields of the DocTray mask 009)
CREATE TABLE I_ARCHIV (XXSYSID int IDENTITY(1,1) NOT NULL, XHDOC nvarchar(50), UNIQUE_DOK_ID nvarchar(50), DOKU_NR int, TYPE nvarchar(50),
    MANDANT_ID nvarchar(9), MANDANT_NR int, MANDANT_BEZ nvarchar(100), DOKU_STATUS nvarchar(50),
    ARP_BEREICH_ID int, ARP_BEREICH_BEZ nvarchar(100), ARP_ORDNER_ID int, ARP_ORDNER_BEZ nvarchar(100), ARP_REGISTER_ID int, ARP_REGISTER_BEZ nvarchar(100),
    ARP_FACH_BEZ nvarchar(100), BETREFF nvarchar(255), BEMERKUNG nvarchar(max), ERLEDIGUNG_BEZ nvarchar(100), AUFTRAG_BEZ nvarchar(100), AUFTRAG_AJ_NR nvarchar(20),
    RA_RUBRUM nvarchar(255), RA_AKTEN_NR nvarchar(50), VJ int, JAHR int, ERSTELL_DATUM datetime, USER_MODIFYDATE datetime, SYSINDEXSTATE int);
CREATE TABLE I_BELEG (XXSYSID int IDENTITY(1,1) NOT NULL, XHDOC nvarchar(50), UNIQUE_DOK_ID nvarchar(50), BELEG_NR int, TYPE nvarchar(50),
    MANDANT_ID nvarchar(9), MANDANT_NR int, MANDANT_BEZ nvarchar(100), BELEG_STATUS nvarchar(50),
    BETREFF nvarchar(255), BEMERKUNG nvarchar(max), ERLEDIGUNG_BEZ nvarchar(100), VJ int, JAHR int, ERSTELL_DATUM datetime, USER_MODIFYDATE datetime, SYSINDEXSTATE int);
CREATE TABLE I_KAMMER (XXSYSID int IDENTITY(1,1) NOT NULL, XHDOC nvarchar(50), UNIQUE_DOK_ID nvarchar(50), DOKU_NR int, TYPE nvarchar(50),
    MANDANT_ID nvarchar(9), MANDANT_NR int, MANDANT_BEZ nvarchar(100), DOKU_STATUS nvarchar(50), DOKU_DATUM datetime,
    ARP_BEREICH_ID int, ARP_BEREICH_BEZ nvarchar(100), ARP_ORDNER_ID int, ARP_ORDNER_BEZ nvarchar(100), ARP_REGISTER_ID int, ARP_REGISTER_BEZ nvarchar(100),
    ARP_FACH_BEZ nvarchar(100), BETREFF nvarchar(255), BETREFF_EXT nvarchar(255), WI_BEZ nvarchar(255), BEMERKUNG nvarchar(max), BEMERKUNG_VORHANDEN int,
    BEMERKUNG_VIEW nvarchar(max), ERLEDIGUNG_BEZ nvarchar(100), KENNTNIS_BEZ nvarchar(max), AUTOR_BEZ nvarchar(100), ERSTELLER_BEZ nvarchar(100),
    WV_DATUM datetime, WV_CHECK int, LOESCH_DATUM datetime, LOESCH_CHECK int, PE_DATUM datetime, PE_CHECK int, PA_DATUM datetime, PA_CHECK int,
    READONLY_CHECK int, VORLAGE int, PRIORITAET nvarchar(50), FUNDSTELLE nvarchar(255),
    [EREIGNIS_KÜRZEL] nvarchar(100), EREIGNIS_JAHR nvarchar(4), EREIGNIS_GREMIUM nvarchar(100), EREIGNIS_TYP nvarchar(100),
    AKTENZEICHEN nvarchar(50), AZ_BEZEICHNUNG nvarchar(255), AZ_BEREICHNR nvarchar(20), AZ_BEREICH nvarchar(100), AZ_ZUSATZ nvarchar(100), AZ_JAHR nvarchar(4),
    LEHRGANG_SCHLUESSEL nvarchar(50), LEHRGANG_ID nvarchar(50), LEHRGANG_JAHR nvarchar(4), LEHRGANG_KURZNAME nvarchar(100),
    PERSON_ID nvarchar(50), PERSON_KENNUMMER nvarchar(50), PERSON_KURZNAME nvarchar(100),
    AUFTRAG_BEZ nvarchar(100), AUFTRAG_AJ_NR nvarchar(20), RA_RUBRUM nvarchar(255), RA_AKTEN_NR nvarchar(50),
    VJ int, JAHR int, ERSTELL_DATUM datetime, USER_MODIFYDATE datetime, SYSINDEXSTATE int);
