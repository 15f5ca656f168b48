/*
 * A contract with connect and disconnect calls that each return a bool, plus a settable
 * SqlConnection property.
 */
using System.Data.SqlClient;

namespace DMSStammdatenNorvoVio.Interface
{
    public interface IConApiConnection
    {
        bool Connect_DMSDB();
        SqlConnection SqlConnection { get; set; }
        bool Disconnect();
    }
}
