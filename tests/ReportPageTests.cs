/*
 * Drives the WMSm report and tracking pages over HTTP with a small cookie-keeping client. Each
 * test seeds rows through TestDb, signs in a freshly created user, posts a button on the home page
 * or a tracking page, and then reads the reply. Excel downloads are opened with NPOI and compared
 * row by row. Tracking pages are checked through input values and grid cells scraped by regular
 * expressions. Browser holds only the last response, and Post rebuilds the form from that body, so
 * a Post must follow a Get or Post of the same page. Keys from TestDb.Unique keep each test's rows
 * apart from the other data in the shared databases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

/// <summary>
/// The WMSm Excel reports (home page button → MELVIFEN_Prc_GeneraExcel, filled by the FlexCel
/// stand-in) and the ticket / suitcase tracking pages, through HTTP as a signed-in user. Needs the
/// started app (WMS_WEB_URL) and db/ loaded.
/// </summary>
public class ReportPageTests
{
    /// <summary>
    /// Controls inside the master page's content placeholder post under this prefix, so posted
    /// field names must carry it for ASP.NET to bind them to the page's controls.
    /// </summary>
    const string Cph = "ctl00$ContentPlaceHolder1$";
    /// <summary>The home page's script that opens the report popup (ScriptManager.RegisterStartupScript).</summary>
    const string Popup = "window.open('MELVIFEN_Prc_GeneraExcel.aspx'";

    /// <summary>One browser: cookies kept, redirects not followed, forms posted back with their hidden fields.</summary>
    class Browser
    {
        /// <summary>
        /// Redirects are not followed so the sign-in 302 can be asserted and its Location read by
        /// hand; the cookie container carries the session and sign-in cookies into every later
        /// request.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        /// <summary>
        /// Every field here is overwritten by Read after each response; Body is also set directly
        /// by a test to post again from an earlier page.
        /// </summary>
        public HttpStatusCode Status;
        public string Location = "", Body = "", Url = "", ContentType = "";
        public byte[] Bytes;

        public Browser Get(string page)
        {
            // A path starting with "/" is used as given, such as a redirect Location; a bare page
            // name is put under /wms/, e.g. "X.aspx" becomes TestDb.Web + "/wms/X.aspx". Url is
            // kept because Post sends the form back to it.
            Url = TestDb.Web + (page.StartsWith("/") ? page : "/wms/" + page);
            return Read(http.GetAsync(Url).Result);
        }

        /// <summary>Posts the page's form: its hidden fields and the given ones (a button as name/value, an image button as name.x/name.y).</summary>
        public Browser Post(params string[] fields)
        {
            // The form is rebuilt from the current Body: every hidden input, which includes the
            // ASP.NET view state fields, is sent back with its HTML-decoded value.
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
                // Name and value are matched separately inside the tag, so attribute order does
                // not matter; a hidden input without a value attribute is sent as "".
                if (name.Success) form[name.Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            // Fields come as name/value pairs and overwrite hidden fields with the same name; an
            // odd count throws at fields[i + 1].
            for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
            return Read(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
        }

        /// <summary>
        /// Read records the whole reply before returning, so a test can chain Get(...).Post(...)
        /// and read the result from the same object.
        /// </summary>
        Browser Read(HttpResponseMessage r)
        {
            Status = r.StatusCode;
            Location = r.Headers.Location == null ? "" : r.Headers.Location.ToString();
            ContentType = r.Content.Headers.ContentType == null ? "" : r.Content.Headers.ContentType.MediaType;
            // The raw bytes are kept for the Excel downloads; Body is the same bytes decoded as
            // UTF-8, which is only meaningful for HTML replies.
            Bytes = r.Content.ReadAsByteArrayAsync().Result;
            Body = System.Text.Encoding.UTF8.GetString(Bytes);
            return this;
        }

        /// <summary>
        /// Finds the first input whose id ends with the given id, which matches names with ASP.NET
        /// prefixes such as ctl00_ContentPlaceHolder1_txtX; it yields "" when no input or no value
        /// attribute is found, and the unknown-ticket checks rely on that.
        /// </summary>
        public string Input(string id) =>
            WebUtility.HtmlDecode(Regex.Match(Regex.Match(Body, "<input[^>]*id=\"[^\"]*" + id + "\"[^>]*>").Value, "value=\"([^\"]*)\"").Groups[1].Value);

        /// <summary>The rows of the grid with this id, each as its cells' text.</summary>
        public List<string[]> Grid(string gridId)
        {
            // The lazy match ends at the first closing table tag after the grid's opening tag;
            // when the grid is not rendered the match is "", and the method returns an empty list.
            var table = Regex.Match(Body, "<table[^>]*id=\"[^\"]*" + gridId + "\".*?</table>", RegexOptions.Singleline).Value;
            // Skip(1) drops the header row; each cell has its tags stripped, is HTML-decoded and
            // trimmed, so a cell holding only &nbsp; comes out as "".
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
                .Select(tr => Regex.Matches(tr.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(td => WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray())
                .ToList();
        }
    }

    /// <summary>A new active user with role 1 in the account database, signed in; returns the browser on the home page.</summary>
    static Browser SignIn(string db, out int user)
    {
        // A unique alias avoids clashing with users left by earlier runs, and the same alias is
        // used as both name and login.
        string alias = TestDb.Unique("rpt");
        TestDb.Query(db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena, ID_Estatus, ID_Permiso, ID_Roll) VALUES (@p0, @p0, 'clave', 1, 1, 1)", alias);
        // The new id is read back by the unique alias and returned to the caller as the user,
        // which owns the tickets in the user-filtered report.
        user = Convert.ToInt32(TestDb.Query(db, "SELECT ID_Persona FROM MELVIFEN_Persona WHERE Per_Alias = @p0", alias).Rows[0][0]);
        // Links the user with role 1 to the account entity whose Pem_BaseDatos is db, in the
        // shared FH_ADS database; INSERT IGNORE lets an existing link pass without error.
        TestDb.Query(db, "INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT @p0, ID_PersonaEntidad, 1 FROM FH_ADS.MELVIFEN_PersonaEntidad WHERE Pem_BaseDatos = @p1", user, db);
        // The sign-in page takes the database in its Per query value, and the image button is
        // posted as .x/.y coordinates, which ASP.NET treats as a click whatever their values.
        var b = new Browser().Get("MELVIFEN_InicioSesionEs.aspx?Per=" + db).Post("txtAlias", alias, "txtPassword", "clave", "imgEntrar.x", "4", "imgEntrar.y", "4");
        // A successful sign-in answers 302; following its Location by hand lands on the home page,
        // where the report buttons are.
        Assert.Equal(HttpStatusCode.Found, b.Status);
        return b.Get(b.Location);
    }

    /// <summary>The first sheet's rows (from the fourth: title, blank, headers come first), cells as text.</summary>
    static List<string[]> Rows(byte[] xls)
    {
        var sheet = new HSSFWorkbook(new MemoryStream(xls)).GetSheetAt(0);
        var fmt = new DataFormatter();
        var rows = new List<string[]>();
        // Index 3 is the fourth row, the first data row; a missing row is kept as an empty array
        // so indexes still line up, and callers skip it with Length > 0.
        for (int r = 3; r <= sheet.LastRowNum; r++)
        {
            var row = sheet.GetRow(r);
            // Plain numbers are written with the invariant culture, so 5 becomes "5" whatever the
            // machine culture; dates and text go through DataFormatter, which applies the cell
            // format. Only cells that exist are listed, so a gap shifts later columns left.
            rows.Add(row == null ? new string[0] : row.Cells.Select(c => c.CellType == CellType.Numeric && !DateUtil.IsCellDateFormatted(c)
                ? c.NumericCellValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : fmt.FormatCellValue(c)).ToArray());
        }
        return rows;
    }

    [Fact]
    public void Expiry_report_downloads_a_workbook_of_the_stock_with_expiry_dates()
    {
        // Product keys k+"A" and k+"B" let the test pick its own rows out of a report that lists
        // the whole stock.
        string k = TestDb.Unique("CAD");
        TestDb.Query("FH_RENVEVEL", "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Leche'), (@p1, 'Queso')", k + "A", k + "B");
        // Three lots are stored: A/L1 with 12 units expiring later, B/L2 with 5 units expiring
        // earlier, and B/L3 with 7 units and no expiry date.
        TestDb.Query("FH_RENVEVEL", "INSERT INTO FHL_Inventario (ID_Producto, Inv_Lote, Inv_Cantidad, Inv_FechaCaducidad) " +
            "SELECT ID_Producto, 'L1', 12, '2030-02-01' FROM FHL_Producto WHERE Prd_ClaveProducto = @p0 UNION ALL " +
            "SELECT ID_Producto, 'L2', 5, '2030-01-15' FROM FHL_Producto WHERE Prd_ClaveProducto = @p1 UNION ALL " +
            "SELECT ID_Producto, 'L3', 7, NULL FROM FHL_Producto WHERE Prd_ClaveProducto = @p1", k + "A", k + "B");

        var b = SignIn("FH_RENVEVEL", out _);
        // A plain button is clicked by posting its name with its text as the value.
        b.Post(Cph + "imgPrdCaducidad", "Caducidades");
        Assert.Contains(Popup, b.Body);
        b.Get("MELVIFEN_Prc_GeneraExcel.aspx");
        Assert.Equal(HttpStatusCode.OK, b.Status);
        Assert.Equal("application/excel", b.ContentType);

        var mine = Rows(b.Bytes).Where(r => r.Length > 0 && r[0].StartsWith(k)).ToList();
        // Expected order is B then A because the B lot expires sooner; the undated L3 lot is
        // absent, so exactly two rows match.
        Assert.Equal(new[] { k + "B", k + "A" }, mine.Select(r => r[0]));     // soonest expiry first, none without a date
        // Cells 1 to 3 are description, lot and quantity of the B lot; cell 4 is its expiry date
        // formatted day/month/year.
        Assert.Equal(new[] { "Queso", "L2", "5" }, mine[0].Skip(1).Take(3));
        Assert.Equal("15/01/2030", mine[0][4]);
    }

    [Fact]
    public void TalraNo_tickets_report_downloads_the_users_tickets()
    {
        // Signing in first yields the user id that owns two of the tickets inserted below.
        var b = SignIn("FH_TALRANO", out int user);
        string k = TestDb.Unique("");
        // Two tickets belong to the signed-in user and a third to user + 100000, another id, so
        // the check below shows the report filters by user.
        TestDb.Query("FH_TALRANO", "INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Referencia, Osa_ContactoEntrega, Osa_FechaRegistro) VALUES " +
            "(@p0, @p2, 'REF1', 'Ana', '2030-01-01'), (@p1, @p2, 'REF2', 'Luis', '2030-01-02'), (@p3, @p2 + 100000, 'OTRO', 'Eva', '2030-01-03')",
            "2-R" + k, "2-S" + k, user, "2-T" + k);

        // The image button needs both the .x and .y coordinates under the placeholder prefix to
        // count as a click.
        b.Post(Cph + "imgMELVIFEN_PrcSeguimiento.x", "4", Cph + "imgMELVIFEN_PrcSeguimiento.y", "4");
        Assert.Contains(Popup, b.Body);
        b.Get("MELVIFEN_Prc_GeneraExcel.aspx");
        Assert.Equal("application/excel", b.ContentType);

        var rows = Rows(b.Bytes);
        // 2-S sorts before 2-R because it was registered later, and 2-T is absent because it
        // belongs to the other user.
        Assert.Equal(new[] { "2-S" + k, "2-R" + k }, rows.Select(r => r[0]));   // only this user's, newest first
        Assert.Equal(new[] { "REF2" }, rows[0].Skip(1).Take(1));
        Assert.Contains("Luis", rows[0]);
    }

    /// <summary>A ticket with a destination, an address and two status-history rows; returns its id.</summary>
    static string NewTicket(string db, string k)
    {
        // Ticket ids use the "2-" prefix followed by the unique key.
        string id = "2-" + k;
        // The destination entity is named with the key so the next inserts can find it and its
        // single address by name.
        TestDb.Query(db, "INSERT INTO MELVIFEN_EntidadNegocio (Ene_RazonSocial) VALUES (@p0)", "Cliente " + k);
        TestDb.Query(db, "INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_CP) SELECT ID_EntidadNegocio, 'Calle 5', '01000' FROM MELVIFEN_EntidadNegocio WHERE Ene_RazonSocial = @p0", "Cliente " + k);
        // The order takes the entity and address ids through a join on that name, with status 1
        // and reference "IDENT" + k, which the pages show as the identifier.
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Referencia, Osa_ContactoEntrega, ID_Estatus, ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino) " +
            "SELECT @p0, @p1, 'Ana', 1, d.ID_EntidadNegocio, d.ID_EntidadNegocioDireccion FROM MELVIFEN_EntidadNegocioDireccion d JOIN MELVIFEN_EntidadNegocio e USING (ID_EntidadNegocio) WHERE e.Ene_RazonSocial = @p2",
            id, "IDENT" + k, "Cliente " + k);
        // The two process names go into the shared FH_ADS catalogue with the key as suffix, so the
        // LIKE '%' + k below selects exactly these two.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Proceso (Prc_Nombre) VALUES (@p0), (@p1)", "Recolectado " + k, "Entregado " + k);
        // One history row per process: the Recolectado row gets the earlier timestamp, and the
        // tests expect the history to be listed in that order.
        TestDb.Query(db, "INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso, ID_Estatus, Ide_FechaRegistro) " +
            "SELECT @p0, ID_Proceso, 1, IF(Prc_Nombre LIKE 'Recolectado%', '2030-01-01 09:00', '2030-01-02 10:00') FROM FH_ADS.FHL_Proceso WHERE Prc_Nombre LIKE CONCAT('%', @p1)", id, k);
        return id;
    }

    [Fact]
    public void Ticket_tracking_shows_the_header_and_status_history_and_says_when_the_ticket_is_unknown()
    {
        string k = TestDb.Unique("G");
        string id = NewTicket("FH_TALRANO", k);
        // The tracking page is fetched first so that the search post carries its view state.
        var b = SignIn("FH_TALRANO", out _).Get("MELVIFEN_PrcSeguimientoGuias.aspx");

        b.Post(Cph + "txtID_Incidencia", id, Cph + "btnBuscar.x", "4", Cph + "btnBuscar.y", "4");
        Assert.Equal("IDENT" + k, b.Input("txtIdentificador"));
        Assert.Equal("Cliente " + k, b.Input("txtEntidad"));
        Assert.Equal("Ana", b.Input("txtContacto"));
        // The address is shown as street and postal code joined by ", ".
        Assert.Equal("Calle 5, 01000", b.Input("txtDireccion"));
        var history = b.Grid("grdSeguimiento");
        // Exactly the two status rows from NewTicket, earliest first.
        Assert.Equal(2, history.Count);
        Assert.Contains("Recolectado " + k, history[0]);
        Assert.Contains("Entregado " + k, history[1]);

        // The second search posts from the result page, now in Body, with a ticket number that
        // does not exist.
        b.Post(Cph + "txtID_Incidencia", "2-NO" + k, Cph + "btnBuscar.x", "4", Cph + "btnBuscar.y", "4");
        Assert.Contains("No se encontro informacion del ticket proporcionado", b.Body);
        // An unknown ticket clears the header field and renders no grid rows.
        Assert.Equal("", b.Input("txtIdentificador"));
        Assert.Empty(b.Grid("grdSeguimiento"));
    }

    [Fact]
    public void Suitcase_tracking_lists_the_suitcases_and_shows_the_history_of_one_on_the_ticket()
    {
        string k = TestDb.Unique("M");
        string id = NewTicket("FH_TALRANO", k);
        // Two suitcase products are created, but only the red one is added to the ticket, with
        // quantity 2.
        TestDb.Query("FH_TALRANO", "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'Maleta roja'), (@p1, 'Maleta azul')", k + "R", k + "A");
        TestDb.Query("FH_TALRANO", "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) " +
            "SELECT o.ID_OrdenSalida, o.ID_Incidencia, p.ID_Producto, 2 FROM FHL_OrdenSalida o, FHL_Producto p WHERE o.ID_Incidencia = @p0 AND p.Prd_ClaveProducto = @p1", id, k + "R");
        // Product ids are read back as text because the dropdown uses them as option values.
        string roja = TestDb.Query("FH_TALRANO", "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", k + "R").Rows[0][0].ToString();
        string azul = TestDb.Query("FH_TALRANO", "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", k + "A").Rows[0][0].ToString();

        var b = SignIn("FH_TALRANO", out _).Get("MELVIFEN_SeguimientoMaletas.aspx");
        // The dropdown lists products as "key - description" with ID_Producto as the value.
        Assert.Matches("<option[^>]*value=\"" + roja + "\">" + k + "R - Maleta roja</option>", b.Body);
        // The first page is kept so that the second search can be posted from the untouched form.
        var page = b.Body;

        b.Post(Cph + "txtID_Incidencia", id, Cph + "ddl_Maleta", roja, Cph + "btnBuscar.x", "4", Cph + "btnBuscar.y", "4");
        Assert.Equal("IDENT" + k, b.Input("txtIdentificador"));
        var history = b.Grid("grdSeguimiento");
        Assert.Equal(2, history.Count);
        // The first history row names the chosen suitcase, and the second is the ticket's
        // delivered status.
        Assert.Contains(k + "R - Maleta roja", history[0]);
        Assert.Contains("Entregado " + k, history[1]);

        // Body is reset to the first page, so Post takes its hidden fields from that form rather
        // than from the result page.
        b.Body = page;
        b.Post(Cph + "txtID_Incidencia", id, Cph + "ddl_Maleta", azul, Cph + "btnBuscar.x", "4", Cph + "btnBuscar.y", "4");
        // The blue suitcase exists but is not on the ticket, so the page gives a message naming
        // the ticket and shows an empty grid.
        Assert.Contains("La maleta seleccionada no viene en el ticket " + id, b.Body);
        Assert.Empty(b.Grid("grdSeguimiento"));
    }

    [Fact]
    public void A_report_is_mailed_with_its_workbook_to_the_reports_recipients()
    {
        string k = TestDb.Unique("Rep");
        // A menu entry described by the unique key stands for the report; recipients are keyed by
        // its ID_Menu.
        TestDb.Query("FH_RENVEVEL", "INSERT INTO MELVIFEN_Menu (Men_Descripcion, Men_URL) VALUES (@p0, 'MELVIFEN_Prc_GeneraExcel.aspx')", k);
        // UNION ALL inserts two recipient rows for the same menu entry, both built from the
        // lower-cased key.
        TestDb.Query("FH_RENVEVEL", "INSERT INTO FHL_ReporteDestinatario (ID_Menu, reDes_CorreoElectronico) SELECT ID_Menu, CONCAT(@p1, '@localhost') FROM MELVIFEN_Menu WHERE Men_Descripcion = @p0 " +
            "UNION ALL SELECT ID_Menu, CONCAT(@p1, '.b@localhost') FROM MELVIFEN_Menu WHERE Men_Descripcion = @p0", k, k.ToLower());

        // Archivo gives the file name; the last check expects the attachment under that name.
        var u = new ClsUtilities { Archivo = Path.Combine(Path.GetTempPath(), k + ".xls") };
        // The report is sent with the key as its name, a four-byte stream as the workbook and
        // "Reporte " + k as the text checked in the mail below.
        u.EnviaReporte("FH_RENVEVEL", k, new MemoryStream(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }), "Reporte " + k);

        string mail = null;
        // Sending may finish after the call returns, so the mail directory is polled up to 50
        // times with a 100 ms sleep after each try, about 5 s, for a .eml file containing this
        // report's text.
        for (int i = 0; i < 50 && mail == null; i++, System.Threading.Thread.Sleep(100))
            mail = Directory.Exists(TestDb.RunDir("mail", "WMS_MAIL_DIR")) ? Directory.GetFiles(TestDb.RunDir("mail", "WMS_MAIL_DIR"), "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("Reporte " + k)) : null;
        Assert.NotNull(mail);
        // Both recipients of the menu entry must be addressed in the same message.
        Assert.Contains(k.ToLower() + "@localhost", mail);
        Assert.Contains(k.ToLower() + ".b@localhost", mail);
        Assert.Contains("ADS Envio de Reporte " + k + " FH_RENVEVEL", mail);
        Assert.Contains(k + ".xls", mail);   // the workbook attached under Archivo's name
    }

    [Fact]
    public void Ticket_tracking_does_not_show_a_full_ticket_number_of_another_entity()
    {
        string k = TestDb.Unique("G");
        // The ticket is stored under the full number "2921-" + k without an entity or address, and
        // searching for that number must give the not-found reply.
        TestDb.Query("FH_TALRANO", "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Referencia, ID_Estatus) VALUES (@p0, @p1, 1)", "2921-" + k, "IDENT" + k);
        var b = SignIn("FH_TALRANO", out _).Get("MELVIFEN_PrcSeguimientoGuias.aspx");
        b.Post(Cph + "txtID_Incidencia", "2921-" + k, Cph + "btnBuscar.x", "4", Cph + "btnBuscar.y", "4");
        Assert.Contains("No se encontro informacion del ticket proporcionado", b.Body);
        Assert.Equal("", b.Input("txtIdentificador"));
    }
}
