/*
 * Plain data holder for one company, filled by MandantDataProvider and read by MandantWriter, with
 * no logic of its own.
 */
using System;
using DMSStammdatenNorvoVio.Interface;

namespace DMSStammdatenNorvoVio.Data
{
    public sealed class Mandant : IMandant
    {
        public Mandant()
        {
        }

        public string MandantBez { get; set; }
        public string MandantID { get; set; }
        public string MandantNr { get; set; }
        public string MandantOrt { get; set; }
        public string MandantPLZ { get; set; }
        public string MandantStr { get; set; }
        public string BeraterNr { get; set; }
        public Guid MandantGuid { get; set; }
        public int Jahr { get; set; }

        /// <summary>
        /// MandantNrRewe always holds MandantenNr, even when MandantNr holds ZmsdNr; it is the
        /// number used to open accounting connections.
        /// </summary>
        public string MandantNrRewe { get; set; }
        public int LaengeSachKtoNr { get; set; }
        public string UStBesteuerung { get; set; }
        public string WjBeginn { get; set; }
    }
}
