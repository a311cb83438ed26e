// Plain stand-in of the game's data server (ping.php, send.php): a small HTTP server on this machine (127.0.0.1, a free port)
// that answers the ping and stores the forms that are posted. Started by the host part (tests, example), which points the game
// at `address` through the setting HOMO_DATA_SERVER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public sealed class DataServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly List<Dictionary<string, string>> _received = new List<Dictionary<string, string>>();

    public string address { get; }
    public string pong = "0"; // what ping.php answers: "0" means online to the game
    public string refused; // a level name whose forms send.php answers "0", a failed query, instead of "1"
    public int pings { get; private set; }

    public DataServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        address = "http://127.0.0.1:" + port + "/data/";
        listener.Prefixes.Add(address);
        listener.Start();
        listener.BeginGetContext(onRequest, null);
    }

    // the forms posted to send.php, in their order
    public Dictionary<string, string>[] received
    {
        get { lock (_received) return _received.ToArray(); }
    }

    void onRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(onRequest, null);
        }
        catch (Exception) { return; } // stopped
        string page = context.Request.Url.AbsolutePath.Substring(context.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
        string answer = "404";
        if (page == "ping.php")
        {
            pings++;
            answer = pong;
        }
        else if (page == "send.php" && context.Request.HttpMethod == "POST")
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('='))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : string.Empty);
            lock (_received) _received.Add(form);
            answer = form.TryGetValue("level_name", out string level) && level == refused ? "0" : "1";
        }
        else context.Response.StatusCode = 404;
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    public void Dispose() => listener.Close();
}
