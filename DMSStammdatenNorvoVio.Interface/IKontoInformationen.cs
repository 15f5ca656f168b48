/*
 * A contract bundling three DataTables for one client number. Its Trim methods take an account
 * length and return DataTables.
 */
using System.Data;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IKontoInformationen
    {
        DataTable Hauptfunktionserg { get; set; }
        DataTable Kontenplan { get; set; }
        string MandantNr { get; set; }
        DataTable Sachkonten { get; set; }
        DataTable TrimSachkonten(int sachKtoLaenge);
        DataTable TrimKontenplan(int sachKtoLaenge);
    }
}
