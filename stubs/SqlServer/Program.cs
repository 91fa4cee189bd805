// SQL Server stand-in (not SQL Server): listens on TCP, speaks the part of TDS 7.4 that Mono's
// SqlClient uses for the DAL in DanaToAmoozyar2DAL, and hands every statement to PostgreSQL.
// Arguments: --port N (default 1433), --pg "Npgsql connection string", --data folder.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

static class Program
{
    static void Main(string[] args)
    {
        int port = 1433;
        string pg = "Host=127.0.0.1;Username=postgres", data = Path.GetTempPath();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--pg": pg = args[i + 1]; break;
                case "--data": data = args[i + 1]; break;
                default: throw new ArgumentException("unknown argument " + args[i]);
            }
        }
        data = Path.GetFullPath(data).TrimEnd('/') + "/";
        Directory.CreateDirectory(data);

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, data folder {data}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, pg, data).Run()) { IsBackground = true }.Start();
        }
    }
}
