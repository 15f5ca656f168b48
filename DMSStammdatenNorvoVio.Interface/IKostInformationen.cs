/*
 * A contract holding one DataTable together with the client, adviser, WjBeginn and KostTyp texts
 * and an OutputFile path. All members are settable.
 */
using System.Data;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IKostInformationen
    {
        DataTable Kostenstellen { get; set; }
        string MandantNr { get; set; }
        string Berater { get; set; }
        string WjBeginn { get; set; }
        string KostTyp { get; set; }
        string OutputFile { get; set; }
    }
}
