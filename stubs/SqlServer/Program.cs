// Stand-in for SQL Server (stubs/SqlServer): a small server that answers SQL Server's wire protocol
// (TDS 7.2+ as Mono's System.Data.SqlClient speaks it) on 127.0.0.1 and hands every batch to MariaDB,
// over one MariaDB connection per client connection, logged in with the client's own login and password.
//
//   dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll [--port 1433] [--bind 127.0.0.1]
//       [--mysql-host 127.0.0.1] [--mysql-port 3306] [--mysql-socket /path/mysqld.sock] [--verbose]
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn;

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433, mysqlPort = 3306;
        string bind = "127.0.0.1", mysqlHost = "127.0.0.1", socket = null;
        bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
            switch (args[i])
            {
                case "--port": port = int.Parse(Next()); break;
                case "--bind": bind = Next(); break;
                case "--mysql-host": mysqlHost = Next(); break;
                case "--mysql-port": mysqlPort = int.Parse(Next()); break;
                case "--mysql-socket": socket = Next(); break;
                case "--verbose": verbose = true; break;
                default:
                    Console.Error.WriteLine("usage: SqlServer [--port 1433] [--bind 127.0.0.1] [--mysql-host 127.0.0.1] [--mysql-port 3306] [--mysql-socket path] [--verbose]");
                    return 2;
            }
        }
        var opt = new Options(port, mysqlHost, mysqlPort, socket, verbose);
        var listener = new TcpListener(IPAddress.Parse(bind), port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on {bind}:{port}, MariaDB at {socket ?? mysqlHost + ":" + mysqlPort}");
        int id = 0;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var session = new TdsSession(client, opt, Interlocked.Increment(ref id));
            new Thread(session.Run) { IsBackground = true, Name = $"tds-read-{id}" }.Start();
        }
    }
}
