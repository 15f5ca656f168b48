/*
 * A contract for one client record as returned by IMandantDataProvider. It has text fields for
 * number, description and address, a BeraterNr that CheckAusnahmenListe uses to pick an entry, a
 * Guid, and the Jahr and LaengeSachKtoNr numbers.
 */
using System;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IMandant
    {
        string MandantBez { get; set; }
        string MandantID { get; set; }
        string MandantNr { get; set; }
        string MandantOrt { get; set; }
        string MandantPLZ { get; set; }
        string MandantStr { get; set; }

        string BeraterNr { get; set; }
        Guid MandantGuid { get; set; }
        int Jahr { get; set; }
        string MandantNrRewe { get; set; }
        int LaengeSachKtoNr { get; set; }
        string UStBesteuerung { get; set; }
        string WjBeginn { get; set; }
    }
}
