// Stand-in for the internet time service that NetTime asks: a loopback HTTP server (127.0.0.1, a
// free port) answering every GET with the device's current local time as "yyyy-MM-dd HH:mm:ss",
// a form NetTime.SplitTime's Convert.ToDateTime reads. Local time, like NetTime's own fallback.
// Started by the host, which points NetTime.timeURL at the returned address.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class TimeServerHost
{
    static readonly object gate = new object();
    static HttpListener listener;
    static string url;

    /// <summary>Starts the server if it is not running; returns its URL, e.g. "http://127.0.0.1:40123/".</summary>
    public static string Start()
    {
        lock (gate)
        {
            if (listener != null)
            {
                return url;
            }
            for (int attempt = 0; ; attempt++)
            {
                string address = "http://127.0.0.1:" + FreePort() + "/";
                HttpListener candidate = new HttpListener();
                candidate.Prefixes.Add(address);
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    // The port was taken between the probe and the bind; try another.
                    candidate.Close();
                    if (attempt >= 4)
                    {
                        throw;
                    }
                    continue;
                }
                listener = candidate;
                url = address;
                new Thread(Serve) { IsBackground = true, Name = "TimeServer" }.Start(candidate);
                return url;
            }
        }
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void Serve(object state)
    {
        HttpListener server = (HttpListener)state;
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = server.GetContext();
            }
            catch (Exception)
            {
                return; // the listener closed
            }
            try
            {
                HttpListenerResponse response = context.Response;
                if (context.Request.HttpMethod != "GET")
                {
                    response.StatusCode = 405;
                    response.Close();
                    continue;
                }
                byte[] body = Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                response.ContentType = "text/plain; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
            catch (Exception)
            {
                // The client went away; serve the next one.
            }
        }
    }
}
