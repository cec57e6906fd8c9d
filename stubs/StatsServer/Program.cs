// Stand-in for the game's stats server (a game's server is not rebuilt): an HttpListener on a loopback
// address and port from the command line. It prints one line per request (method, path, form fields) and
// answers 200 "OK". It runs until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

public static class Program
{
    public static int Main(string[] args)
    {
        int port;
        if (args.Length != 2 || !int.TryParse(args[1], out port) || port < 1 || port > 65535)
        {
            Console.Error.WriteLine("usage: StatsServer <loopback address> <port>   e.g. 127.0.0.1 8085");
            return 1;
        }
        IPAddress address;
        bool isLocalhost = args[0] == "localhost";
        if (!isLocalhost && (!IPAddress.TryParse(args[0], out address) || !IPAddress.IsLoopback(address)))
        {
            Console.Error.WriteLine("refused: " + args[0] + " is not a loopback address (use 127.0.0.1 or localhost)");
            return 2;
        }
        string prefix = "http://" + args[0] + ":" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        try
        {
            listener.Start();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("could not listen on " + prefix + ": " + e.Message);
            return 1;
        }
        Console.WriteLine("Stats server listening on " + prefix);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    private static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        List<string> fields = new List<string>();
        ParseUrlEncoded(request.Url.Query.TrimStart('?'), fields);
        string body;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        string type = request.ContentType ?? string.Empty;
        if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
        {
            ParseUrlEncoded(body, fields);
        }
        else if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
        {
            ParseMultipart(body, Parameter(type, "boundary"), fields);
        }
        Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + (fields.Count > 0 ? " " + string.Join(" ", fields) : string.Empty));
        byte[] answer = Encoding.UTF8.GetBytes("OK");
        context.Response.StatusCode = 200;
        context.Response.ContentType = "text/plain";
        context.Response.ContentLength64 = answer.Length;
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    private static void ParseUrlEncoded(string text, List<string> fields)
    {
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
            fields.Add(Unescape(name) + "=" + Unescape(value));
        }
    }

    private static string Unescape(string text)
    {
        return Uri.UnescapeDataString(text.Replace('+', ' '));
    }

    private static void ParseMultipart(string body, string boundary, List<string> fields)
    {
        if (string.IsNullOrEmpty(boundary))
        {
            return;
        }
        foreach (string part in body.Split("--" + boundary))
        {
            int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (split < 0)
            {
                continue;
            }
            string headers = part.Substring(0, split);
            string value = part.Substring(split + 4);
            if (value.EndsWith("\r\n", StringComparison.Ordinal))
            {
                value = value.Substring(0, value.Length - 2);
            }
            string name = Parameter(headers, "name");
            string file = Parameter(headers, "filename");
            fields.Add(name + "=" + (file == null ? value : "[file " + file + ", " + value.Length + " chars]"));
        }
    }

    // The value of `key=value` or `key="value"` in a header such as Content-Type or Content-Disposition.
    private static string Parameter(string header, string key)
    {
        foreach (string piece in header.Split(';', '\n'))
        {
            string p = piece.Trim();
            if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
            {
                return p.Substring(key.Length + 1).Trim().Trim('"');
            }
        }
        return null;
    }
}
