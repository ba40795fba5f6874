// Stand-in for the partner's SOAP gateway that clsMELVIFEN_WS_Interfaz.Envia posts an order's
// MELVIFEN_Wst_44 message to (the code's fixed https address; Web.config's PartnerGatewayUrl points
// it here). Each POST is kept and answered as ProcesaRespuesta reads it: MELVIFEN_Wst_03 with
// ID_Estatus 340 (accepted, a new UUIDReferencia) or 341 with a message (an order without lines
// or without its reference).
// GET /received shows what it received (SOAPAction, Authorization and body of each POST, oldest first).
//   dotnet PartnerGateway.dll [--port 8096]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

static class Program
{
    static readonly List<string> Received = new List<string>();

    static void Main(string[] args)
    {
        int port = 8096;
        for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--port") port = int.Parse(args[i + 1]);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("partner gateway stand-in on http://127.0.0.1:" + port + "/ (GET /received)");
        while (true)
        {
            var ctx = listener.GetContext();
            try { Handle(ctx); } catch (Exception ex) { Console.Error.WriteLine(ex.Message); }
            finally { ctx.Response.Close(); }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        string answer;
        if (ctx.Request.HttpMethod == "GET")
        {
            lock (Received) answer = string.Join("\n\n", Received);
            Write(ctx, "text/plain; charset=utf-8", answer);
            return;
        }
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        string entry = "SOAPAction: " + ctx.Request.Headers["SOAPAction"] + "\nAuthorization: " + ctx.Request.Headers["Authorization"] + "\n" + body;
        lock (Received) Received.Add(entry);
        Console.WriteLine(entry);
        var xml = XDocument.Parse(body);
        string mensaje = !xml.Descendants().Any(e => e.Name.LocalName == "Partida") ? "La orden no trae partidas"
            : xml.Descendants().Where(e => e.Name.LocalName == "Referencia").All(e => e.Value.Trim() == "") ? "La orden no trae referencia" : null;
        string estatus = mensaje == null ? "340" : "341";
        string referencia = mensaje == null ? Guid.NewGuid().ToString() : "";
        if (mensaje == null) mensaje = "Orden recibida";
        answer = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body><MELVIFEN_Wst_03>"
            + "<MELVIFEN_Wst_03_Header><ID_Estatus>" + estatus + "</ID_Estatus></MELVIFEN_Wst_03_Header>"
            + "<Wst_03_Detail><Mensaje>" + mensaje + "</Mensaje><UUIDReferencia>" + referencia + "</UUIDReferencia></Wst_03_Detail>"
            + "</MELVIFEN_Wst_03></soapenv:Body></soapenv:Envelope>";
        Write(ctx, "text/xml; charset=utf-8", answer);
    }

    static void Write(HttpListenerContext ctx, string type, string text)
    {
        byte[] b = Encoding.UTF8.GetBytes(text);
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = b.Length;
        ctx.Response.OutputStream.Write(b, 0, b.Length);
    }
}
