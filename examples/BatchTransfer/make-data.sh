#!/bin/sh
# Example data files of the accounting service stand-in (stubs/Irw) for a /batch run of the master-data transfer:
# clients Alpha (this year and last) and Beta (last year), their addresses, ledger-account lengths, accounts, main
# functions, chart of accounts, cost centres and cost units, posting keys, articles, and Alpha's customers of each
# addressee kind with bank accounts and a supplier. Usage: sh make-data.sh <folder>; then IRW_DATA=<folder>.
set -e
mkdir -p "$1" && cd "$1"
Y=$(date +%Y); L=$((Y - 1))
A=a1a1a1a1-0000-0000-0000-000000000001; B=b2b2b2b2-0000-0000-0000-000000000002
cat > Mandanten.csv <<EOF
SddId;ZmsdNr;MandantenNr;BeraterNr;Unternehmensbezeichnung;Jahr;WjBeginn;LaengePersKtoNr
$A;1001;1001;4711;Alpha GmbH;$Y;${Y}0101;5
$A;1001;1001;4711;Alpha GmbH;$L;${L}0101;5
$B;1002;1002;4711;Beta KG;$L;${L}0101;5
EOF
cat > MandantAdressen.csv <<EOF
BeraterNr;MandantenNr;Strasse;PLZ;Ort
4711;1001;Hauptstr. 1;90402;Nürnberg
4711;1002;Ring 2;80331;München
EOF
cat > MandantDaten.csv <<EOF
BeraterNr;MandantenNr;Jahr;LaengeSachKtoNr;UStBesteuerungsart
4711;1001;$Y;4;Soll
4711;1001;$L;4;Soll
4711;1002;$L;4;Ist
EOF
cat > Sachkonten.csv <<EOF
BeraterNr;MandantenNr;Jahr;KontoNr;Beschriftung
4711;1001;$Y;12000000;Bank
4711;1001;$Y;84000000;Erlöse
4711;1002;$L;12000000;Bank Beta
EOF
cat > Hauptfunktionen.csv <<EOF
BeraterNr;MandantenNr;FunktionsErgaenzung;FunktionsErgaenzungText;BuProzSteuerAktuell;BuProzSteuerSubAktuell;GueltigVonAktuell;GueltigBisAktuell
4711;1001;100;Umsatzsteuer 19 %;19,00;0,00;01.01.2007;31.12.9999
EOF
cat > Kontenplan.csv <<EOF
BeraterNr;MandantenNr;Jahr;FE;WJ;KTOVON;KTOBIS;BESCHRIFTUNG
4711;1001;$Y;100;$Y;84000000;84009999;Erlöse 19 %
4711;1002;$L;0;$L;12000000;12009999;Bank
EOF
cat > Kostenstellen.csv <<EOF
BeraterNr;MandantenNr;Jahr;KostTyp;Kostenstelle;Langbezeichnung;Kurzbezeichnung
4711;1001;$Y;1;100;Verwaltung;Verw
4711;1001;$Y;1;200;Vertrieb;Vertr
4711;1001;$Y;2;7000;Projekt A;PrA
4711;1002;$L;1;100;Lager;Lag
EOF
cat > BuSchluessel.csv <<EOF
BeraterNr;MandantenNr;WjBeginn;BuSchl;BuProzSteuerAktuell;UstGesetz;FktBeschr;SachverhaltNr;SkiBuSchl
4711;1001;${Y}0101;9;19.00;UStG 12;Umsatzsteuer 19 %;1;9
4711;1002;${L}0101;8;7.00;UStG 12 Abs. 2;Umsatzsteuer 7 %;2;8
EOF
cat > Artikel.csv <<EOF
SddId;Id;Artikelnr;Bezeichnung
$A;art-1;A-100;Schraube
$A;art-2;A-200;Mutter
$B;art-3;B-1;Dübel
EOF
cat > Geschaeftspartner.xml <<EOF
<Partner>
  <Geschaeftspartner Id="11111111-0000-0000-0000-000000000001" Unternehmen="$A" Typ="Kunde" GeschaeftspartnerNummer="10001" KontonummerFachlich="10001" Geaendert="2020-01-01T00:00:00">
    <Adressat Typ="NatuerlichePerson" AdressatId="21111111-0000-0000-0000-000000000001" Nachname="Meier" Vorname="Anna" UStEgLaenderKennzeichen="DE" UStId="123456789">
      <Adresse Strasse="Weg 1" Plz="90402" Ort="Nürnberg" />
      <Kommunikation Medium="TelefonDienstlich" Inhalt="0911 1" />
      <Bankverbindung Iban="DE02120300000000202051" Bic="BYLADEM1001" Laenderkennzeichen="DE" Blz="12030000" Kontonummer="0000202051" BankBezeichnung="DKB" IstGeschaeftspartnerBank="false" />
      <Bankverbindung Iban="DE02500105170137075030" Bic="INGDDEFFXXX" Laenderkennzeichen="DE" Blz="50010517" Kontonummer="0137075030" BankBezeichnung="ING" IstGeschaeftspartnerBank="true" />
    </Adressat>
  </Geschaeftspartner>
  <Geschaeftspartner Id="11111111-0000-0000-0000-000000000002" Unternehmen="$A" Typ="Kunde" GeschaeftspartnerNummer="10002" KontonummerFachlich="10002" Geaendert="2020-01-01T00:00:00">
    <Adressat Typ="UnternehmenVereinigung" AdressatId="21111111-0000-0000-0000-000000000002" Unternehmensname="Muster GmbH" BezeichnungKurz="Muster">
      <Adresse Strasse="Allee 5" Plz="80331" Ort="München" />
      <Kommunikation Medium="EMailDienstlich" Inhalt="info@muster.example" />
      <Bankverbindung Iban="DE12500105170648489890" Bic="INGDDEFFXXX" Laenderkennzeichen="DE" Blz="50010517" Kontonummer="0648489890" BankBezeichnung="ING" IstGeschaeftspartnerBank="true" />
    </Adressat>
  </Geschaeftspartner>
  <Geschaeftspartner Id="11111111-0000-0000-0000-000000000003" Unternehmen="$A" Typ="Kunde" GeschaeftspartnerNummer="10003" KontonummerFachlich="10003" Geaendert="2020-01-01T00:00:00">
    <Adressat Typ="KeineAngabe" AdressatId="21111111-0000-0000-0000-000000000003" Name="Verein Sport">
      <Bankverbindung Iban="DE89370400440532013000" Bic="COBADEFFXXX" Laenderkennzeichen="DE" Blz="37040044" Kontonummer="0532013000" BankBezeichnung="Commerzbank" IstGeschaeftspartnerBank="true" />
    </Adressat>
  </Geschaeftspartner>
  <Geschaeftspartner Id="11111111-0000-0000-0000-000000000004" Unternehmen="$A" Typ="Kreditor" GeschaeftspartnerNummer="70001" KontonummerFachlich="70001" Geaendert="2020-01-01T00:00:00">
    <Adressat Typ="UnternehmenVereinigung" AdressatId="21111111-0000-0000-0000-000000000004" Unternehmensname="Lieferant AG" />
  </Geschaeftspartner>
</Partner>
EOF
