// Stand-in for SQL Server: a small TDS server on 127.0.0.1 that hands the SQL to SQLite
// (Microsoft.Data.Sqlite). It takes any login, runs SQL batches, sp_executesql and stored
// procedure calls, and transactions, and turns the T-SQL the AlbeDex library writes into SQLite.
//   dotnet run --project stubs/SqlServer -- [port (14330)] [database file (sqlserver.db)]
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
        string database = Path.GetFullPath(args.Length > 1 ? args[1] : "sqlserver.db");
        using (var setup = Session.Open(database))
        {
            new SqliteCommand("PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS __procs (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)", setup).ExecuteNonQuery();
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1,{port} with {database}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() =>
            {
                try { new Session(client, database).Run(); }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { client.Close(); }
            }) { IsBackground = true }.Start();
        }
    }
}
