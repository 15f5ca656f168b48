// Stand-in for the PeldeRel shared data layer (Torderel.PeldeRel.Shared.Interfaces.DomainModel, .Services.Data):
// the filing plan's areas, folders and registers, and the connection to the DMS database.
using System.Collections.Generic;
using System.Data.SqlClient;
using Torderel.PeldeRel.Shared.Interfaces.DomainModel;

namespace Torderel.PeldeRel.Shared.Interfaces.DomainModel
{
    /// <summary>An area of the filing plan (N_ARP_BEREICH).</summary>
    public interface IArea
    {
        int Identifier { get; }
        string Description { get; }
    }

    /// <summary>A folder of the filing plan (N_ARP_ORDNER) and the area it is linked to.</summary>
    public interface IFolder
    {
        int Identifier { get; }
        string Name { get; }
        IArea Area { get; }
    }

    /// <summary>A register of the filing plan (N_ARP_REGISTER) and the folder it is linked to.</summary>
    public interface IRegister
    {
        int Identifier { get; }
        string Name { get; }
        IFolder Folder { get; }
    }
}

namespace Torderel.PeldeRel.Shared.Interfaces.Services.Data
{
    /// <summary>The open connection to the DMS database and the transaction its commands run in.</summary>
    public class DmsDataModelConnectionHandler
    {
        public DmsDataModelConnectionHandler(SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            SqlConnection = sqlConnection;
            SqlTransaction = sqlTransaction;
        }

        public SqlConnection SqlConnection { get; }
        public SqlTransaction SqlTransaction { get; }
    }

    public interface IDmsDataModelConnectionManager
    {
        DmsDataModelConnectionHandler GetConnectionHandler();
    }

    /// <summary>Reads the objects of one domain type.</summary>
    public interface IDmsDataModelAccess<T>
    {
        IEnumerable<T> Read();
    }

    public interface IDmsDataModelAccessService
    {
        /// <summary>Access to the objects of type T, over the given connection or, when null, the service's own.</summary>
        IDmsDataModelAccess<T> AsDataModelAccess<T>(DmsDataModelConnectionHandler connectionHandler) where T : class;
    }
}
