// Stand-in for the CFDI stamping service (SOAP 1.1, https://test.timbrado.com.mx/cfdi/, operation GeneraTimbre) that
// Wms_Classes.timbrado.ServicioTimbradoPruebasSoapClient calls. Listens on 127.0.0.1:<port> (--port, default 8098).
// The stamp (GeneraTimbreResult) is the TimbreFiscalDigital of the XML received: its UUID and seal are taken from the
// SHA-256 of the xmlBytes, so the same XML gets the same stamp. Bytes that are not XML, or a missing user in the
// AuthenticationHeader, get no stamp and the Error header with Codigo 301 / 300.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

static class Program
{
    const string Ns = "https://test.timbrado.com.mx/cfdi/";

    static void Main(string[] args)
    {
        string port = "8098";
        for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--port") port = args[i + 1];
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("stamping stand-in on 127.0.0.1:" + port);
        while (true)
        {
            var ctx = listener.GetContext();
            try { Answer(ctx); }
            catch (Exception e) { Console.WriteLine(e); ctx.Response.StatusCode = 500; }
            ctx.Response.Close();
        }
    }

    static void Answer(HttpListenerContext ctx)
    {
        XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", t = Ns;
        var env = XDocument.Load(ctx.Request.InputStream);
        string usuario = (string)env.Root.Element(s + "Header")?.Element(t + "AuthenticationHeader")?.Element(t + "Usuario");
        var b64 = (string)env.Root.Element(s + "Body")?.Element(t + "GeneraTimbre")?.Element(t + "xmlBytes");
        byte[] xml = Convert.FromBase64String(b64 ?? "");
        int codigo = 0; string descripcion = "Timbrado correctamente.", timbre = null;
        if (string.IsNullOrWhiteSpace(usuario)) { codigo = 300; descripcion = "Usuario no valido."; }
        else
        {
            try
            {
                var cfdi = XDocument.Load(new MemoryStream(xml));
                byte[] h = SHA256.HashData(xml);
                string hex = Convert.ToHexString(h);
                string uuid = new Guid(h.AsSpan(0, 16)).ToString().ToUpperInvariant();
                timbre = new XElement("TimbreFiscalDigital", new XAttribute("Version", "1.1"), new XAttribute("UUID", uuid),
                    new XAttribute("FechaTimbrado", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss")), new XAttribute("SelloCFD", hex),
                    new XAttribute("Comprobante", cfdi.Root.Name.LocalName)).ToString(SaveOptions.DisableFormatting);
            }
            catch (XmlException e) { codigo = 301; descripcion = "El XML no es valido: " + e.Message; }
        }
        var resp = new XDocument(new XElement(s + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", s),
            new XElement(s + "Header", new XElement(t + "Error", new XElement(t + "Codigo", codigo), new XElement(t + "Descripcion", descripcion))),
            new XElement(s + "Body", new XElement(t + "GeneraTimbreResponse", timbre == null ? null : new XElement(t + "GeneraTimbreResult", timbre)))));
        byte[] body = Encoding.UTF8.GetBytes(resp.Declaration + resp.ToString(SaveOptions.DisableFormatting));
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
    }
}
