/*
 * Collects the texts and numbers that the program's parts share, grouped by purpose: connection
 * key, INI section and keys, message identifiers, view names, state keys and work item names. A
 * producer and a consumer of an entry reach the same text only by using the same constant.
 * Changing a value here changes it for every user of the constant, but not for any place that
 * spells the text out literally.
 */
namespace DMSStammdatenNorvoVio.Interface
{
    public class Globals
    {
        public class GlobalConsts
        {
            public const int Artikel                        = 0;
        }

        public static class ConnectionKeys
        {
            /// <summary>
            /// A lookup key, so the storing side and the reading side must both use this constant.
            /// </summary>
            public const string ConnectionKey         = "DMSStammdatenNorvoVio.Connection";
        }

        public static class IniKeys
        {
            /// <summary>
            /// The INI section name. The Key constants below name entries inside this section.
            /// </summary>
            public const string SectionStammdatenuebernahme = "RPClassic.Stammdaten";

            public const string KeyBuSchluessel             = "BuSchluessel";
            public const string KeyKontenplan               = "Kontenplan";
            public const string KeyHauptfunktionen          = "Hauptfunktionen";
            public const string KeyKundenNr                 = "KundenNr";
            public const string KeySachkontenBebucht        = "SachkontenBebucht";
            public const string KeyMandantBezKurz           = "MandantBezKurz";
        }

        public static class MessageIds
        {
            /// <summary>
            /// Message identifiers referenced as text. The values carry no meaning in this code
            /// beyond being distinct keys.
            /// </summary>
            public const string QuestionBeforeQuitWizard    = "DMS91000";
            public const string QuestionBeforeQuitWizard1   = "DMS91003";
            public const string WarningBeforeQuitWizard     = "DMS91001";
            public const string WarningBeforeQuitWizard1    = "DMS91002";
            public const string WarningBeforeQuitWizard2    = "DMS91004";
        }

        public static class SmartParts
        {
            /// <summary>
            /// All view names share the DMSStammdatenNorvoVio. prefix, which keeps them distinct from
            /// names registered under other prefixes.
            /// </summary>
            public const string StartPageView               = "DMSStammdatenNorvoVio.StartPageView";
            public const string WizardEmptyPageView         = "DMSStammdatenNorvoVio.WizardEmptyPageView";

            public const string WizardAllgemeinPageView     = "DMSStammdatenNorvoVio.WizardAllgemeinPageView";
            public const string WizardArtikelPageView       = "DMSStammdatenNorvoVio.WizardArtikelPageView";
            public const string WizardGeschaeftspartnerPageView = "DMSStammdatenNorvoVio.WizardGeschaeftspartnerPageView";
            public const string WizardKostenstellenPageView = "DMSStammdatenNorvoVio.WizardKostenstellenPageView";
            public const string WizardMandantenPageView     = "DMSStammdatenNorvoVio.WizardMandantenPageView";
            public const string WizardSachkontenPageView    = "DMSStammdatenNorvoVio.WizardSachkontenPageView";
            public const string WizardSummaryPageView       = "DMSStammdatenNorvoVio.WizardSummaryPageView";
            public const string WizardBearbeitenEinschlusslistePageView = "DMSStammdatenNorvoVio.WizardBearbeitenEinschlusslistePageView";
            public const string WizardResultPageView        = "DMSStammdatenNorvoVio.WizardResultPageView";
        }

        public static class StateKeys
        {
            /// <summary>
            /// Keys for shared state entries. A reader and a writer of an entry must use the same
            /// constant, or the lookup finds nothing.
            /// </summary>
            public const string DataTransferOptions           = "DMSStammdatenNorvoVio.DataTransferOptions";
            public const string DataTransferResult            = "DMSStammdatenNorvoVio.DataTransferResult";
            public const string ResultsMandanten              = "DMSStammdatenNorvoVio.ResultsMandanten";
            public const string AusnahmelisteBearbeiten       = "DMSStammdatenNorvoVio.AusnahmelisteBearbeiten";
            public const string SomethingChanged              = "DMSStammdatenNorvoVio.SomethingChanged";
        }

        public static class WorkItems
        {
            /// <summary>
            /// Work item identifiers. Like every constant here, they are matched as exact text.
            /// </summary>
            public const string ContentWorkItem               = "DMSStammdatenNorvoVio.Workflow.ContentWorkItem";
            public const string DataTransferWorkItem          = "DMSStammdatenNorvoVio.Workflow.DataTransferWorkItem";
        }
    }
}
