// Stand-in for the operator's config server, which SpecialOp.FetchConfig asks at boot for
// http://config.example/runningsister/runningsister.conf and which can't be had here. This one serves
// runningsister.conf (the columns of SpecialOpConfig; the row for Config.VERSION turns the offer switches
// on, with a short idle time) on 127.0.0.1 and a port of the command line (8780 by default). The game
// reaches it through the standard proxy setting, http_proxy=http://127.0.0.1:PORT; any other request
// gets 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class ConfigServer
{
    public const string ConfigPath = "/runningsister/runningsister.conf";

    /// <summary>Serves the file on 127.0.0.1:port (0 takes a free port; the listener's endpoint tells which) until the listener stops.</summary>
    public static TcpListener Start(int port, string file)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { return; }
                _ = Task.Run(() => Answer(client, file));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client, string file)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            // Through a proxy the target is the whole URL; asked directly, it is the path.
            string target = request.Length > 1 ? request[1] : "";
            Uri uri;
            string path = target.StartsWith("http://") && Uri.TryCreate(target, UriKind.Absolute, out uri) ? uri.AbsolutePath : target;
            bool found = request[0] == "GET" && path == ConfigPath;
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not found");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: "
                + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }

    public static void Main(string[] args)
    {
        TcpListener listener = Start(args.Length > 0 ? int.Parse(args[0]) : 8780, Path.Combine(AppContext.BaseDirectory, "runningsister.conf"));
        Console.WriteLine("Config server on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + ConfigPath + " (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }
}
