/*
 * Drives the ticket editor page over HTTP with a small browser imitation and checks both what the
 * page shows and the rows it leaves in the account database. NewTicketEditor seeds a user, a
 * store, a warehouse's stock and two products through TestDb, signs in and opens the editor;
 * CreateTicket saves a header, and each test then clicks buttons and checks the result. All state
 * sits in one Browser: each Post rebuilds the form from the last Body and sends it to the last
 * Url. Every Post must therefore follow the Get or Post that rendered the page holding that
 * control.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The TalraNo ticket editor (MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo) through HTTP, as a browser
/// uses it from the ticket list. Needs the started app (WMS_WEB_URL), db/ loaded and, for sending to
/// production, the e-mail service stand-in writing to WMS_EMAIL_DIR (default .run/email).
/// </summary>
public class TalraNoEditorTests
{
    /// <summary>
    /// The account database: SQL runs against it, the sign-in page gets it as Per, and the account
    /// drop-down shows it as option text.
    /// </summary>
    const string Db = "FH_TALRANO";
    /// <summary>
    /// The naming-container prefix of controls on content pages. It goes into Browser.Prefix only
    /// after sign-in, because the sign-in page's fields do not carry it.
    /// </summary>
    const string Cph = "ctl00$ContentPlaceHolder1$";

    /// <summary>One browser: cookies kept, redirects not followed; a post sends the page's whole form as rendered.</summary>
    class Browser
    {
        /// <summary>
        /// Redirects are not followed, so a test can read the Location header and then Get the
        /// target itself. The cookie container carries the session from sign-in to every later
        /// request.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        /// <summary>
        /// Location is empty when the response is not a redirect. Url is the page every Post goes
        /// back to, and Prefix is put before every field and control name that Post is given.
        /// </summary>
        public string Location = "", Body = "", Url = "", Prefix = "";

        /// <summary>
        /// Sets Url, so later Posts go back to this page.
        /// </summary>
        public Browser Get(string page)
        {
            Url = TestDb.Web + "/wms/" + page;
            return Read(http.GetAsync(Url).Result);
        }

        /// <summary>Posts the form with the given fields changed; a name ending in "$" (a drop-down) is an AutoPostBack change, otherwise an image-button click.</summary>
        public Browser Post(string control, params string[] fields)
        {
            // Rebuilds what a browser would submit from the last rendered Body: named inputs, one
            // value per select, and textareas. Then it applies the overrides and the clicked
            // control.
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Body, "<input[^>]*>"))
            {
                string type = Attr(m.Value, "type");
                // Buttons are left out because only the clicked one is sent. Checkboxes are never
                // sent, so the server reads every box as unchecked.
                if (type == "image" || type == "submit" || type == "checkbox") continue;
                // Values are HTML-decoded because they are rendered escaped, and hidden state such
                // as the view state must go back exactly as it was.
                if (Attr(m.Value, "name") != "") form[Attr(m.Value, "name")] = WebUtility.HtmlDecode(Attr(m.Value, "value"));
            }
            foreach (Match m in Regex.Matches(Body, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // Matches only where selected="selected" comes before value in the option tag.
                // Without a match, the first option's value is taken.
                var opt = Regex.Match(m.Groups[2].Value, "<option[^>]*selected=\"selected\"[^>]*value=\"([^\"]*)\"");
                if (!opt.Success) opt = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                // A select with no option is not posted.
                if (opt.Success) form[m.Groups[1].Value] = WebUtility.HtmlDecode(opt.Groups[1].Value);
            }
            foreach (Match m in Regex.Matches(Body, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            // The fields are name/value pairs; an odd count throws on the missing value. Overrides
            // replace scraped values of the same name.
            for (int i = 0; i < fields.Length; i += 2) form[Prefix + fields[i]] = fields[i + 1];
            // Names starting with "ddl" are posted as an AutoPostBack change through
            // __EVENTTARGET. Anything else is posted as an image-button click through its .x/.y
            // coordinates.
            if (control.StartsWith("ddl")) form["__EVENTTARGET"] = Prefix + control;
            else { form[Prefix + control + ".x"] = "4"; form[Prefix + control + ".y"] = "4"; }
            // Blocks on .Result, so the test runs one request at a time.
            return Read(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
        }

        /// <summary>The last message the page shows (clsMELVIFEN_Utils.muestraError: an alert).</summary>
        public string Alert => Regex.Matches(Body, "alert\\('((?:[^'\\\\]|\\\\.)*)'\\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).LastOrDefault() ?? Body;

        /// <summary>
        /// Returns "" when the attribute is absent, since a failed match's group value is empty. It
        /// needs whitespace before the name and double quotes around the value.
        /// </summary>
        static string Attr(string tag, string name) => Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"").Groups[1].Value;

        Browser Read(HttpResponseMessage r)
        {
            // Unescaped so that it can be compared with a plain path, as in NewTicketEditor.
            Location = r.Headers.Location == null ? "" : Uri.UnescapeDataString(r.Headers.Location.ToString());
            Body = r.Content.ReadAsStringAsync().Result;
            return this;
        }
    }

    /// <summary>A new user of the account, a store with one address, a warehouse and two products in stock; the editor opened for a new ticket.</summary>
    static Browser NewTicketEditor(out string store, out int[] products)
    {
        // Every later SELECT looks up its row by this alias and takes Rows[0], so the alias must
        // not repeat across runs.
        string alias = TestDb.Unique("tk");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena, ID_Estatus, ID_Permiso, ID_Roll) VALUES (@p0, @p0, 'clave', 1, 1, 1)", alias);
        // Links the new user to the account entity whose Pem_BaseDatos is Db. Without that link
        // the account is not offered after sign-in.
        TestDb.Query(Db, "INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT p.ID_Persona, e.ID_PersonaEntidad, 1 FROM MELVIFEN_Persona p, FH_ADS.MELVIFEN_PersonaEntidad e WHERE p.Per_Alias = @p0 AND e.Pem_BaseDatos = @p1", alias, Db);
        TestDb.Query(Db, "INSERT INTO FHL_EntidadNegocio (Ene_RazonSocial) VALUES (@p0)", "TIENDA " + alias);
        store = TestDb.Query(Db, "SELECT ID_EntidadNegocio FROM FHL_EntidadNegocio WHERE Ene_RazonSocial = @p0", "TIENDA " + alias).Rows[0][0].ToString();
        TestDb.Query(Db, "INSERT INTO FHL_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle) VALUES (@p0, 'Calle 1')", store);
        products = new int[2];
        for (int i = 0; i < 2; i++)
        {
            TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Producto de prueba')", alias + "-" + i);
            products[i] = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", alias + "-" + i).Rows[0][0]);
            // Stock of 50 per product in warehouse 1, the warehouse CreateTicket selects.
            TestDb.Query(Db, "INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Cantidad) VALUES (1, @p0, 50)", products[i]);
        }
        var b = new Browser().Get("MELVIFEN_InicioSesionEs.aspx?Per=" + Db);
        // Posted while Prefix is still empty, so the sign-in fields go without the container
        // prefix.
        b.Post("imgEntrar", "txtAlias", alias, "txtPassword", "clave");
        b.Prefix = Cph;
        // The home page answers this click with a redirect, which is checked and then followed by
        // hand.
        b = b.Get("MELVIFEN_InicioWMSTalraNo.aspx").Post("imgMELVIFEN_Prc_OrdenSalidaCabEditEs");
        Assert.Equal("/wms/MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo.aspx", b.Location);
        return b.Get("MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo.aspx");
    }

    /// <summary>Fills the header (store, address, warehouse, date) and saves: a new ticket; returns its id.</summary>
    static string CreateTicket(Browser b, string store, string referencia)
    {
        // Choosing the store posts back first, so the page loads that store's data before the
        // save.
        b.Post("ddl_ID_EntidadNegocioClienteDestino", "ddl_ID_EntidadNegocioClienteDestino", store);
        // The date and hour fields end up as one datetime column, which the first test checks.
        b.Post("imgGuardar", "txtOsa_Referencia", referencia, "ddlAlmacen", "1", "txtOsa_ContactoEntrega", "Juan",
               "txtOsa_FechaCompromisoTermino", "2026-12-20", "txtHoraIncidencia", "10:30");
        Assert.Equal("Se ha generado el ticket de salida.", b.Alert);
        // The id is a string; the tracking test shows its "2-<consecutive>" form.
        return TestDb.Query(Db, "SELECT ID_Incidencia FROM FHL_OrdenSalida WHERE Osa_Referencia = @p0", referencia).Rows[0][0].ToString();
    }

    [Fact]
    public void Ticket_is_created_gets_two_products_loses_one_line_and_keeps_its_package_count()
    {
        var b = NewTicketEditor(out string store, out int[] prd);
        Assert.Matches("<option selected=\"selected\" value=\"2\">FH_TALRANO</option>", b.Body);   // the user's one account, preselected
        string referencia = TestDb.Unique("REF");
        string ticket = CreateTicket(b, store, referencia);
        var row = TestDb.Query(Db, "SELECT ID_Estatus, ID_Almacen, ID_EntidadNegocioClienteDestino, Osa_AreaContacto, Osa_FechaCompromisoTermino FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket).Rows[0];
        // Status 1 for a new ticket; sending to production sets 2.
        Assert.Equal("1", row[0].ToString());
        Assert.Equal(store, row[2].ToString());
        Assert.Equal(new DateTime(2026, 12, 20, 10, 30, 0), Convert.ToDateTime(row[4]));

        // the available products of the warehouse, then both added at once, as lines whose ids pass 32767
        TestDb.Query(Db, "ALTER TABLE FHL_OrdenSalidaDetalle AUTO_INCREMENT = 40000");
        b.Post("imgBuscaProducto");
        Assert.Contains("Producto de prueba", b.Body);
        // Entries are "product,quantity,code" joined by "|", with a trailing "|". Here 3 + 2 gives
        // the 5 pieces asserted below.
        b.Post("imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", prd[0] + ",3,F-1|" + prd[1] + ",2,F-2|");
        var lines = TestDb.Query(Db, "SELECT ID_OrdenSalidaDetalle, ID_Producto, Osd_Cantidad FROM FHL_OrdenSalidaDetalle WHERE ID_Incidencia = @p0 ORDER BY ID_OrdenSalidaDetalle", ticket);
        Assert.Equal(2, lines.Rows.Count);
        Assert.Contains("Total Piezas : 5", b.Body);

        // The rows are ordered by id, so row 0 is the line of prd[0], which was sent first.
        b.Post("imgProductoElimina", "txtID_OrdenSalidaDetalle", lines.Rows[0][0].ToString(), "txtID_Producto", prd[0].ToString());
        Assert.Contains("Se ha eliminado la partida seleccionada.", b.Body);
        lines = TestDb.Query(Db, "SELECT ID_Producto FROM FHL_OrdenSalidaDetalle WHERE ID_Incidencia = @p0", ticket);
        // Single throws unless exactly one line is left.
        Assert.Equal(prd[1].ToString(), lines.Rows.Cast<System.Data.DataRow>().Single()[0].ToString());

        b.Post("imgAceptarNoBultos", "txtNoBultosReco", "4");
        Assert.Contains("Se han actualizado los datos.", b.Body);
        Assert.Equal("4", TestDb.Query(Db, "SELECT Osa_Bultos FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket).Rows[0][0].ToString());

        // the inventory query lists the stock of every warehouse
        b.Post("imgBuscaProductoConsultaInventario");
        Assert.Contains("modDetalleMasivoConsultaInventario", b.Body);
    }

    [Fact]
    public void Sending_to_production_changes_the_status_and_mails_the_picking_list_inside_and_to_the_client()
    {
        var b = NewTicketEditor(out string store, out int[] prd);
        string ticket = CreateTicket(b, store, TestDb.Unique("REF"));
        b.Post("imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", prd[0] + ",3,F-1|" + prd[1] + ",2,F-2|");

        b.Post("imgEnviarOrdenSalida");
        Assert.Equal("Se ha enviado el ticket a produccion.", b.Alert);
        Assert.Equal("2", TestDb.Query(Db, "SELECT ID_Estatus FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket).Rows[0][0].ToString());
        Assert.EndsWith("_" + ticket + "_ACUSE.jpg", TestDb.Query(Db, "SELECT Osa_QrCode FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket).Rows[0][0].ToString());

        // The folder may hold messages from other tests and runs. Only messages whose text
        // contains this ticket's id are counted.
        var mails = Directory.GetDirectories(TestDb.RunDir("email", "WMS_EMAIL_DIR")).Select(d => new { d, text = File.ReadAllText(Path.Combine(d, "message.txt")) })
                             .Where(m => m.text.Contains(ticket)).ToList();
        // One message to production and one to the client.
        Assert.Equal(2, mails.Count);
        Assert.Contains(mails, m => m.text.Contains("To: produccion@talrano.example"));
        Assert.Contains(mails, m => m.text.Contains("To: cliente@talrano.example"));
        foreach (var m in mails)
        {
            // Only the PDF header is checked, read as text.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(m.d, "ListaSurtido" + ticket + ".pdf")));
            Assert.Single(Directory.GetFiles(m.d, "*_" + ticket + "_ACUSE.jpg"));
        }

        // a ticket already in production is not sent again
        b.Post("imgEnviarOrdenSalida");
        Assert.Equal("El ticket ya fue enviado a produccion.", b.Alert);
    }

    [Fact]
    public void Ticket_is_tracked_by_its_short_number()
    {
        var b = NewTicketEditor(out string store, out int[] prd);
        string referencia = TestDb.Unique("REF"), ticket = CreateTicket(b, store, referencia);
        Assert.StartsWith("2-", ticket);   // <ID_PersonaEntidad>-<consecutive>
        // Substring(2) drops the "2-" asserted above, so the search uses only the consecutive.
        b.Get("MELVIFEN_PrcSeguimientoGuias.aspx").Post("btnBuscar", "txtID_Incidencia", ticket.Substring(2));
        Assert.Contains("value=\"" + referencia + "\"", b.Body);
        Assert.Contains("value=\"" + ticket + "\"", b.Body);
    }

    [Fact]
    public void Bulk_save_reports_a_refused_line_although_a_later_one_is_saved()
    {
        var b = NewTicketEditor(out string store, out int[] prd);
        string ticket = CreateTicket(b, store, TestDb.Unique("REF"));
        // The first entry has quantity 0 and the second 2. The zero line is refused and the 2 line
        // is still saved.
        b.Post("imgGuardaDetalleMasivo", "txtID_Producto_Seleccionado", prd[0] + ",0,F-1|" + prd[1] + ",2,F-2|");
        Assert.Equal("La cantidad debe ser mayor a cero.", b.Alert);
        // The only row left is the line of prd[1].
        Assert.Single(TestDb.Query(Db, "SELECT 1 FROM FHL_OrdenSalidaDetalle WHERE ID_Incidencia = @p0", ticket).Rows);
    }
}
