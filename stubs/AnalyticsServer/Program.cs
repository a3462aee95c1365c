// Stand-in for the analytics server: accepts the game's event POSTs (sent through a proxy
// setting, so any host and path), prints each JSON body on one line and answers "ok".
// Usage: AnalyticsServer PORT. Runs until killed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

static class Program
{
    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        Console.Out.Flush();

        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            {
                try
                {
                    Handle(client.GetStream());
                }
                catch (IOException)
                {
                    // client went away mid-request
                }
            }
        }
    }

    static void Handle(NetworkStream stream)
    {
        string head = ReadHead(stream);
        if (head == null)
        {
            return;
        }
        string[] lines = head.Split("\r\n");
        string method = lines[0].Split(' ')[0];

        int contentLength = 0;
        for (int i = 1; i < lines.Length; i++)
        {
            int colon = lines[i].IndexOf(':');
            if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
            {
                contentLength = int.Parse(lines[i].Substring(colon + 1).Trim());
            }
        }

        byte[] body = new byte[contentLength];
        int read = 0;
        while (read < contentLength)
        {
            int n = stream.Read(body, read, contentLength - read);
            if (n == 0)
            {
                return;
            }
            read += n;
        }

        if (method == "POST")
        {
            Console.WriteLine(Encoding.UTF8.GetString(body));
            Console.Out.Flush();
        }

        byte[] response = Encoding.ASCII.GetBytes(
            "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
        stream.Write(response, 0, response.Length);
        stream.Flush();
    }

    // Reads up to and including the blank line after the headers; returns the text before it,
    // or null if the connection closes first.
    static string ReadHead(NetworkStream stream)
    {
        MemoryStream buffer = new MemoryStream();
        int matched = 0;
        byte[] end = { (byte)'\r', (byte)'\n', (byte)'\r', (byte)'\n' };
        while (matched < 4)
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                return null;
            }
            buffer.WriteByte((byte)b);
            matched = b == end[matched] ? matched + 1 : (b == '\r' ? 1 : 0);
        }
        string text = Encoding.Latin1.GetString(buffer.GetBuffer(), 0, (int)buffer.Length);
        return text.Substring(0, text.Length - 4);
    }
}
