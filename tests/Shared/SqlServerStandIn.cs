// Test helper: starts the SQL Server stand-in (stubs/SqlServer, built by DMS.sln) on a free port of this machine,
// with a fresh SQLite file and the shipped schema data/DMS.sql, and stops it again on Dispose.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Shared
{
    public sealed class SqlServerStandIn : IDisposable
    {
        private readonly Process process;
        private readonly string databaseFile;

        public SqlServerStandIn()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (root != null && !File.Exists(Path.Combine(root.FullName, "DMS.sln")))
            {
                root = root.Parent;
            }
            if (root == null)
            {
                throw new InvalidOperationException("DMS.sln not found above " + AppDomain.CurrentDomain.BaseDirectory);
            }
            var server = Path.Combine(root.FullName, "stubs", "SqlServer", "bin", "SqlServer.dll");
            if (!File.Exists(server))
            {
                throw new InvalidOperationException(server + " is missing; build DMS.sln first.");
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            databaseFile = Path.Combine(Path.GetTempPath(), "dms-" + Guid.NewGuid().ToString("N") + ".sqlite");
            var schema = Path.Combine(root.FullName, "data", "DMS.sql");
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" {Port} \"{databaseFile}\" \"{schema}\"") { UseShellExecute = false });

            // Ready once it accepts a connection; gone if it stopped on a bad schema or a taken port.
            for (var waited = 0; ; waited += 100)
            {
                if (process.HasExited || waited > 30000)
                {
                    Dispose();
                    throw new InvalidOperationException("The SQL Server stand-in did not start on port " + Port + ".");
                }
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, Port);
                        break;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public int Port { get; }

        /// <summary>For System.Data.SqlClient; any user, password and database name are accepted.</summary>
        public string ConnectionString => $"Data Source=127.0.0.1,{Port};Initial Catalog=DMS;User ID=D_A_DMSDB;Password=dms;Pooling=false";

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit(5000);
            }
            process.Dispose();
            foreach (var file in new[] { databaseFile, databaseFile + "-wal", databaseFile + "-shm" })
            {
                File.Delete(file);
            }
        }
    }
}
