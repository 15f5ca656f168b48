// Stand-in for the SQL Server that holds the DMS database: listens on 127.0.0.1 and serves each client
// connection on its own thread; the data lives in one SQLite file that all connections share.
//   dotnet stubs/SqlServer/bin/SqlServer.dll <port> <sqlite-file> <schema.sql>
using System.Net;
using System.Net.Sockets;

namespace SqlServer;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: SqlServer <port> <sqlite-file> <schema.sql>");
            return 2;
        }
        var databasePath = Path.GetFullPath(args[1]);
        Session.LoadSchema(databasePath, args[2]);
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine($"SqlServer stand-in listening on 127.0.0.1:{args[0]}, data in {databasePath}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var session = new Session(client, databasePath);
            new Thread(() =>
            {
                try { session.Run(); }
                catch (Exception exception) { Console.Error.WriteLine("SqlServer: connection ended: " + exception.Message); }
            }) { IsBackground = true }.Start();
        }
    }
}
