/*
 * These tests check how CheckAusnahmenListe decides from the exception lists in
 * DataTransferOptions whether a client is exported. Check builds the options and a Mandant from
 * the given numbers and returns the decision, and Liste builds one list. By default the entry of
 * the client's adviser decides. With UseMandantZmsdNr set, the first list decides and the adviser
 * is ignored.
 */
using DMSStammdatenNorvoVio.Data;
using DMSStammdatenNorvoVio.Interface;
using Xunit;

namespace Interface.Tests
{
    public class CheckAusnahmenListeTests
    {
        private static bool Check(string beraterNr, string mandantNr, bool useMandantZmsdNr, params AusnahmeListe[] listen)
        {
            var options = new DataTransferOptions { UseMandantZmsdNr = useMandantZmsdNr };
            options.Ausnahmelisten.AddRange(listen);
            return new CheckAusnahmenListe().CheckAusnahmenliste(new Mandant { BeraterNr = beraterNr, MandantNr = mandantNr }, options);
        }

        private static AusnahmeListe Liste(string berater, string typ, string werte)
        {
            return new AusnahmeListe { Berater = berater, Typ = typ, Werte = werte };
        }

        [Fact]
        public void AdviserModeAppliesTheAdvisersEntry()
        {
            var einschluss = Liste("1001", "Einschlussliste", "'100'; 200;;");
            var ausschluss = Liste("1002", "Ausschlussliste", "300");

            Assert.True(Check("1001", "200", false, einschluss, ausschluss));
            // " 200" in the list lets "200" pass but not "0200", so the numbers are compared as
            // text, not as numeric values.
            Assert.False(Check("1001", "0200", false, einschluss, ausschluss));
            Assert.False(Check("1002", "300", false, einschluss, ausschluss));
            Assert.True(Check("1002", "301", false, einschluss, ausschluss));
            // A client whose adviser has no entry is exported.
            Assert.True(Check("9999", "300", false, einschluss, ausschluss));
        }

        [Fact]
        public void StarAdmitsOrBlocksAllClientsOfTheAdviser()
        {
            Assert.True(Check("1001", "500", false, Liste("1001", "Einschlussliste", "*")));
            Assert.False(Check("1001", "500", false, Liste("1001", "Ausschlussliste", "*")));
        }

        [Fact]
        public void ClientNumberModeUsesTheFirstEntryAndIgnoresTheAdviser()
        {
            // The include list for adviser 1001 decides, and the later exclude list for adviser x
            // is never used.
            Assert.True(Check("x", "100", true, Liste("1001", "Einschlussliste", "100"), Liste("x", "Ausschlussliste", "100")));
            Assert.False(Check("x", "101", true, Liste("1001", "Einschlussliste", "100")));
            Assert.False(Check("x", "100", true, Liste("1001", "Ausschlussliste", "100")));
            // When there are no lists at all, this mode refuses the client.
            Assert.False(Check("x", "100", true));
        }
    }
}
