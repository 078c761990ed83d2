// A stand-in for SQL Server, for machines where SQL Server can't be had. It serves named instances
// on loopback: the SQL Server Browser's instance look-up on UDP 1434, and on each instance's TCP
// port the part of TDS that SqlClient needs for a login and a plain SQL batch. SQLite runs the SQL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// One served instance: its databases by name (master always) and its TCP listener.
    /// </summary>
    internal class Instance
    {
        public string Name { get; }
        public Dictionary<string, SqlDatabase> Databases { get; } = new Dictionary<string, SqlDatabase>(StringComparer.OrdinalIgnoreCase);
        public TcpListener Listener { get; } = new TcpListener(IPAddress.Loopback, 0);
        public int Port { get { return ((IPEndPoint)Listener.LocalEndpoint).Port; } }

        /// <summary>
        /// Loads each &lt;Database&gt;.sql file of the folder as one database; no folder serves master alone.
        /// </summary>
        public Instance(string name, string folder)
        {
            Name = name;
            if (!string.IsNullOrEmpty(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.sql"))
                {
                    Databases[Path.GetFileNameWithoutExtension(file)] = SqlDatabase.Load(File.ReadAllText(file));
                }
            }
            if (!Databases.ContainsKey("master"))
            {
                Databases["master"] = SqlDatabase.Load(string.Empty);
            }
            Databases["master"].ListDatabases(Databases.Keys);
        }
    }

    internal static class Program
    {
        private const int BrowserPort = 1434;
        private const byte BrowserInstanceRequest = 0x04;
        private const byte BrowserResponse = 0x05;

        /// <summary>
        /// Arguments: NAME=folder (or NAME alone for master only), one per instance.
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn NAME=folder [NAME[=folder] ...]");
                return 2;
            }

            var instances = new Dictionary<string, Instance>(StringComparer.OrdinalIgnoreCase);
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=', 2);
                var instance = new Instance(parts[0], parts.Length > 1 ? parts[1] : null);
                instance.Listener.Start();
                instances[instance.Name] = instance;
                new Thread(() => Accept(instance)) { IsBackground = true }.Start();
                Console.WriteLine("{0}: tcp {1}, databases {2}", instance.Name, instance.Port, string.Join(", ", instance.Databases.Keys));
            }

            using (var browser = new UdpClient(new IPEndPoint(IPAddress.Loopback, BrowserPort)))
            {
                Console.WriteLine("listening");
                while (true)
                {
                    var client = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = browser.Receive(ref client);
                    Instance instance;
                    if (request.Length > 1 && request[0] == BrowserInstanceRequest &&
                        instances.TryGetValue(Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0'), out instance))
                    {
                        byte[] text = Encoding.ASCII.GetBytes(string.Format(
                            "ServerName;{0};InstanceName;{1};IsClustered;No;Version;11.0.0.0;tcp;{2};;",
                            Environment.MachineName, instance.Name, instance.Port));
                        var response = new byte[3 + text.Length];
                        response[0] = BrowserResponse;
                        response[1] = (byte)text.Length;
                        response[2] = (byte)(text.Length >> 8);
                        text.CopyTo(response, 3);
                        browser.Send(response, response.Length, client);
                    }
                }
            }
        }

        private static void Accept(Instance instance)
        {
            while (true)
            {
                TcpClient client = instance.Listener.AcceptTcpClient();
                new Thread(() =>
                {
                    using (client)
                    {
                        try
                        {
                            new TdsSession(client.GetStream(), instance).Run();
                        }
                        catch (IOException)
                        {
                            // The client went away.
                        }
                    }
                }) { IsBackground = true }.Start();
            }
        }
    }
}
