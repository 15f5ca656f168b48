/*
 * Decides whether one client may be exported by matching its client number against the inclusion
 * or exclusion entries held in the transfer options. CheckAusnahmenliste picks which entry
 * applies, GetAusschlusslisteFuerBeraterNr finds the entry for the client's adviser, and
 * WertPrüfen tests whether the number is listed. An inclusion entry exports only the listed
 * clients, and an exclusion entry exports all the others.
 */
using System.Collections.Generic;
using System.Linq;

namespace DMSStammdatenNorvoVio.Interface
{
    public class CheckAusnahmenListe
    {
        /// <summary>
        /// Prüft ,ob der Mandant Exportfähig ist oder nicht.
        /// </summary>
        public bool CheckAusnahmenliste(IMandant mdt, DataTransferOptions dataTransferOptions)
        {
            // In this mode the adviser is ignored and only the first entry is applied, and "*" has
            // no special meaning.
            if (dataTransferOptions.UseMandantZmsdNr)
            {
                if (dataTransferOptions.Ausnahmelisten.Count > 0)
                {
                    AusnahmeListe ausnahmeListe = dataTransferOptions.Ausnahmelisten[0];
                    // The type is compared exactly with "Einschlussliste". Any other text,
                    // including null, is handled as an exclusion list.
                    if (ausnahmeListe.Typ == "Einschlussliste")
                    {
                        if (WertPrüfen(ausnahmeListe, mdt))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (!WertPrüfen(ausnahmeListe, mdt))
                        {
                            return true;
                        }
                    }
                }
            } 
            else if (dataTransferOptions.Ausnahmelisten.Count > 0)
            {
                        // This picks the entry whose Berater equals the client's BeraterNr. A
                        // client whose adviser has no entry is always exported.
                        AusnahmeListe ausnahmeListe = GetAusschlusslisteFuerBeraterNr(dataTransferOptions.Ausnahmelisten, mdt.BeraterNr);

                        if (ausnahmeListe == null)
                        {
                            return true;
                        }

                        if (ausnahmeListe.Typ == "Einschlussliste")
                        {
                            // For an inclusion entry, "*" admits every client of the adviser. For
                            // example, Werte "*" exports client 500 even though 500 is not listed.
                            if (WertPrüfen(ausnahmeListe, mdt) ||  ausnahmeListe.Werte == "*")
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // For an exclusion entry, "*" blocks every client of the adviser.
                            // Otherwise only the listed numbers are blocked.
                            if (!WertPrüfen(ausnahmeListe, mdt) && ausnahmeListe.Werte != "*")
                            {
                                return true;
                            }
                        }
            }
            // This is reached whenever no rule admits the client, including when Ausnahmelisten is
            // empty in either branch.
            return false;
        }


 
        /// <summary>
        /// A linear search that returns the first match, so a second entry for the same adviser is
        /// never consulted. The comparison is exact and case-sensitive.
        /// </summary>
        private AusnahmeListe GetAusschlusslisteFuerBeraterNr(List<AusnahmeListe> ausnahmelisten, string beraterNr)
        {
            foreach (AusnahmeListe ausnahmeListe in ausnahmelisten)
            {
                if (beraterNr == ausnahmeListe.Berater)
                {
                    return ausnahmeListe;
                }
            }
            return null;
        }


        private static bool WertPrüfen(AusnahmeListe ausnahmeListe, IMandant mdt)
        {
            char[] charsToTrim = { ' ', '\'' };
            // Splits on ';', drops empty pieces and strips spaces and single quotes before an
            // exact match. For example, "'100'; 200;;" yields 100 and 200, so MandantNr "200"
            // matches but "0200" does not. Werte must not be null.
            return ausnahmeListe.Werte.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim(charsToTrim)).ToList().Contains(mdt.MandantNr);
        }
    }
}
