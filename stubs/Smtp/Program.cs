// Stand-in for the SMTP server the code's System.Net.Mail.SmtpClient sends to (the host and port
// come from sp_FHL_ParametrosCorreo). Mono's SmtpClient ignores Web.config's pickup-directory
// setting, so this answers plain SMTP on 127.0.0.1 and writes each message, as received, to
// <dir>/<time>_<n>.eml. No TLS, no AUTH (SmtpClient then sends without logging in).
//   dotnet Smtp.dll --port 2525 --dir /path/to/mail
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

static class Program
{
    static int count;

    static void Main(string[] args)
    {
        int port = 2525;
        string dir = "mail";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--dir") dir = args[i + 1];
        }
        Directory.CreateDirectory(dir);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.Error.WriteLine("smtp stand-in on 127.0.0.1:" + port + ", messages to " + Path.GetFullPath(dir));
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => { try { Serve(client, dir); } catch (Exception e) { Console.Error.WriteLine(e.Message); } finally { client.Close(); } });
        }
    }

    static void Serve(TcpClient client, string dir)
    {
        var stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.Latin1);
        var writer = new StreamWriter(stream, Encoding.Latin1) { NewLine = "\r\n", AutoFlush = true };
        writer.WriteLine("220 localhost SMTP stand-in");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            string cmd = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
            if (cmd == "EHLO") { writer.WriteLine("250-localhost"); writer.WriteLine("250 8BITMIME"); }
            else if (cmd == "DATA")
            {
                writer.WriteLine("354 end with <CRLF>.<CRLF>");
                var message = new StringBuilder();
                while ((line = reader.ReadLine()) != null && line != ".")
                    message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                string name = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + Interlocked.Increment(ref count) + ".eml";
                File.WriteAllText(Path.Combine(dir, name), message.ToString(), Encoding.Latin1);
                writer.WriteLine("250 queued as " + name);
            }
            else if (cmd == "QUIT") { writer.WriteLine("221 bye"); return; }
            else writer.WriteLine("250 ok");
        }
    }
}
