// Stand-in for the WCF e-mail service WS_Email (contract IEmail, operation EnviarEmail) that
// 004_WMSm/src/WCFEmailMELVIFEN/Reference.cs calls over basicHttpBinding (SOAP 1.1). It answers the
// SOAP request on 127.0.0.1 and writes each message to <dir>/<time>_<n>/: message.txt (From, To,
// Copy, Subject, Header, Alias, Priority and the body) and every attachment under its own name.
// It replies EmailResult Error 0.
//   dotnet EmailService.dll --port 8097 --dir /path/to/email
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

static class Program
{
    static int count;

    static void Main(string[] args)
    {
        int port = 8097;
        string dir = "email";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--dir") dir = args[i + 1];
        }
        Directory.CreateDirectory(dir);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.Error.WriteLine("e-mail service stand-in on http://127.0.0.1:" + port + "/, messages to " + Path.GetFullPath(dir));
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try { Serve(ctx, dir); }
            catch (Exception e) { Console.Error.WriteLine(e); ctx.Response.StatusCode = 500; ctx.Response.Close(); }
        }
    }

    static string Child(XElement e, string name)
    {
        XElement c = e.Elements().FirstOrDefault(x => x.Name.LocalName == name);
        return c == null ? "" : c.Value;
    }

    static void Serve(HttpListenerContext ctx, string dir)
    {
        string body;
        using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
        XElement settings = XDocument.Parse(body).Descendants().First(x => x.Name.LocalName == "settings");
        string folder = Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "_" + Interlocked.Increment(ref count));
        Directory.CreateDirectory(folder);
        var sb = new StringBuilder();
        foreach (string f in new[] { "From", "To", "Copy", "Subject", "Header", "Alias", "Priority", "Signature", "Sistema" })
            sb.Append(f).Append(": ").Append(Child(settings, f)).Append('\n');
        sb.Append('\n').Append(Child(settings, "Message")).Append('\n');
        File.WriteAllText(Path.Combine(folder, "message.txt"), sb.ToString());
        XElement att = settings.Elements().FirstOrDefault(x => x.Name.LocalName == "Attachments");
        if (att != null)
            foreach (XElement a in att.Elements())
            {
                string name = Child(a, "Name");
                name = name.Substring(name.LastIndexOfAny(new[] { '\\', '/' }) + 1);   // a Windows path's file name too
                string bin = Child(a, "Binary");
                if (name != "" && bin != "") File.WriteAllBytes(Path.Combine(folder, name), Convert.FromBase64String(bin));
            }
        Console.Error.WriteLine("message written to " + folder);
        string reply = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>"
            + "<EnviarEmailResponse xmlns=\"http://tempuri.org/\"><EnviarEmailResult xmlns:a=\"http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">"
            + "<a:Description>Operacion realizada con exito.</a:Description><a:Error>0</a:Error></EnviarEmailResult></EnviarEmailResponse></s:Body></s:Envelope>";
        byte[] bytes = Encoding.UTF8.GetBytes(reply);
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }
}
