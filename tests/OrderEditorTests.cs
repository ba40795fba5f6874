/*
 * Drives the outbound-order header and lines pages over raw HTTP, the way a browser would. Each
 * test adds its own rows to the database through TestDb and signs a new user in through the login
 * page with a Browser. It then posts forms and checks the page's alert message, its grid rows and
 * the rows written to the tables. Browser keeps one cookie session and builds every postback from
 * the HTML of the previous response, so each Post relies on the call before it having left the
 * right page in Body. NewScene, and usually NewOrderWithTwoProducts, build the starting state that
 * most tests continue from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The outbound-order editor (MELVIFEN_Prc_OrdenSalidaCabEditEs, MELVIFEN_Prc_OrdenSalidaDetEditEs)
/// through HTTP, as a browser uses it. Needs the started app (WMS_WEB_URL), db/ loaded and, for the
/// send, the partner gateway stand-in (PARTNER_URL, default http://127.0.0.1:8096).
/// </summary>
public class OrderEditorTests
{
    /// <summary>
    /// Used as the database for every TestDb.Query call, as the login page's Per parameter, and to
    /// pick which entities the new user is linked to.
    /// </summary>
    const string Db = "FH_RENVEVEL";
    const string Editor = "MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx";
    /// <summary>
    /// ASP.NET gives content controls this naming-container prefix, so posted field and button
    /// names must carry it to reach the server controls.
    /// </summary>
    const string Cph = "ctl00$ContentPlaceHolder1$";
    /// <summary>
    /// Read once when the type loads and used only to fetch what the gateway received, after a
    /// successful send.
    /// </summary>
    static readonly string Partner = Environment.GetEnvironmentVariable("PARTNER_URL") ?? "http://127.0.0.1:8096";

    /// <summary>One browser: cookies kept, redirects not followed; a post sends the form as a browser
    /// does (hidden and enabled text inputs, each list's selected option, checked boxes) with the given changes.</summary>
    class Browser
    {
        /// <summary>
        /// The cookie container carries the session from login to every later request. Redirects
        /// are not followed, so a 302 and its own body stay visible to the test.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        /// <summary>
        /// Status, Body and Url describe the last response only. Post sends back to Url and scrapes
        /// Body, so the first call on a Browser must be Get.
        /// </summary>
        public HttpStatusCode Status;
        public string Body = "", Url = "";

        public Browser Get(string page)
        {
            // Url is stored before the request so that later posts go back to this same page.
            Url = TestDb.Web + "/wms/" + page;
            return Read(http.GetAsync(Url).Result);
        }

        /// <summary>
        /// fields holds name/value pairs in turn, so its length must be even, or fields[i + 1] goes
        /// out of range. A null value drops the scraped field without adding a new one.
        /// </summary>
        public Browser Post(string imageButton, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            foreach (Match m in Regex.Matches(Body, "<input[^>]*>"))
            {
                string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
                // Disabled inputs, unchecked boxes, and types other than hidden or text are
                // skipped. This leaves out password inputs, which is why the login passes
                // txtPassword among the changes.
                if (name == null || Regex.IsMatch(m.Value, "\\sdisabled") || !(type == "hidden" || type == "text" || (type == "checkbox" && Regex.IsMatch(m.Value, "\\schecked")))) continue;
                // A checked box posts "on" whatever its value attribute says. An input with no
                // value attribute posts "".
                form.Add(Pair(name, type == "checkbox" ? "on" : Attr(m.Value, "value") ?? ""));
            }
            // Only matches selects whose name is the first attribute. The lazy match with
            // Singleline ends at the first closing tag, so each list is taken on its own.
            foreach (Match m in Regex.Matches(Body, "<select name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
            {
                // The selected option is found only when its attributes are written exactly as
                // selected then value. Otherwise the first option is used, as a browser would send
                // it.
                var opt = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (!opt.Success) opt = Regex.Match(m.Value, "<option value=\"([^\"]*)\"");
                // A list with no options posts nothing. Option values are HTML-decoded so that
                // entities are posted as plain characters.
                if (opt.Success) form.Add(Pair(m.Groups[1].Value, WebUtility.HtmlDecode(opt.Groups[1].Value)));
            }
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Every scraped entry with the same name is removed before the change is added, so
                // an override replaces the field instead of doubling it.
                form.RemoveAll(p => p.Key == fields[i]);
                if (fields[i + 1] != null) form.Add(Pair(fields[i], fields[i + 1]));
            }
            // ASP.NET treats an ImageButton as clicked when its name.x and name.y fields arrive.
            // The button name therefore must be the control's full posted name.
            form.Add(Pair(imageButton + ".x", "4"));
            form.Add(Pair(imageButton + ".y", "4"));
            // .Result blocks until the response arrives, keeping each step of a test in strict
            // order.
            return Read(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
        }

        /// <summary>A page method through its URL, as the page's script calls it (JSON in, JSON out).</summary>
        public string PageMethod(string method, string json)
        {
            // A page method is reached at the editor's path plus "/" plus the method name,
            // whatever page the browser last loaded. The session cookie goes with it.
            var r = http.PostAsync(TestDb.Web + "/wms/" + Editor + "/" + method, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            // Unlike Read, only 200 is accepted here.
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            return r.Content.ReadAsStringAsync().Result;
        }

        static string Attr(string tag, string name)
        {
            // The attribute must be in double quotes and preceded by whitespace. For example,
            // "name" does not match inside data-name="x", because a hyphen precedes it there.
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        static KeyValuePair<string, string> Pair(string k, string v) => new KeyValuePair<string, string>(k, v);

        Browser Read(HttpResponseMessage r)
        {
            Status = r.StatusCode;
            Body = r.Content.ReadAsStringAsync().Result;
            // Both 200 and 302 pass, so that redirects can be inspected. Any other status fails at
            // once, with the body's text, tags removed, as the message.
            Assert.True(Status == HttpStatusCode.OK || Status == HttpStatusCode.Found, Status + ": " + Regex.Replace(Body, "<[^>]+>", " "));
            return this;
        }

        /// <summary>The page's message (the alert its registered script shows), "" when none.</summary>
        public string Message => WebUtility.HtmlDecode(Regex.Match(Body, "alert\\('((?:[^'\\\\]|\\\\.)*)'\\)").Groups[1].Value);

        /// <summary>The rows of the grid with this id, each as its cells' text.</summary>
        public List<string[]> Rows(string gridId)
        {
            // The id only has to end with gridId, which matches ASP.NET's prefixed client ids.
            // Only the first such table is used, up to its first closing tag.
            var table = Regex.Match(Body, "<table[^>]*id=\"[^\"]*" + gridId + "\".*?</table>", RegexOptions.Singleline).Value;
            // Skip(1) drops the header row. If no table matches, the result is an empty list.
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
                .Select(tr => Regex.Matches(tr.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(td => WebUtility.HtmlDecode(Regex.Replace(td.Groups[1].Value, "<[^>]+>", "")).Trim()).ToArray())
                .ToList();
        }
    }

    /// <summary>A signed-in new user, a destination client with an address and two products (keys K+"A", K+"B").</summary>
    class Scene
    {
        /// <summary>
        /// K prefixes every name and key this scene creates. Cliente, Direccion, ProdA and ProdB
        /// hold the new rows' ids as strings, ready to compare with page text.
        /// </summary>
        public string K, Alias, Cliente, Direccion, ProdA, ProdB;
        public int User;
        public Browser B;
    }

    /// <summary>
    /// Returns the first cell of the first row. It throws when the query returns no rows.
    /// </summary>
    static string One(string sql, params object[] values) => Convert.ToString(TestDb.Query(Db, sql, values).Rows[0][0]);

    static Scene NewScene()
    {
        // K and Alias come from TestDb.Unique so that lookups by name or alias below find this
        // scene's rows.
        var s = new Scene { K = TestDb.Unique("OE"), Alias = TestDb.Unique("ed") };
        // The password 'clave' is the one posted at sign-in below.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena, ID_Estatus, ID_Permiso, ID_Roll) VALUES (@p0, @p0, 'clave', 1, 1, 1)", s.Alias);
        s.User = Convert.ToInt32(One("SELECT ID_Persona FROM MELVIFEN_Persona WHERE Per_Alias = @p0", s.Alias));
        // Links the user to every entity of FH_ADS whose database is Db. INSERT IGNORE lets a
        // duplicate link pass without failing the setup.
        TestDb.Query(Db, "INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT @p0, ID_PersonaEntidad, 1 FROM FH_ADS.MELVIFEN_PersonaEntidad WHERE Pem_BaseDatos = @p1", s.User, Db);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocio (Ene_RazonSocial, ID_Estatus) VALUES (@p0, 1)", "Cliente " + s.K);
        s.Cliente = One("SELECT ID_EntidadNegocio FROM MELVIFEN_EntidadNegocio WHERE Ene_RazonSocial = @p0", "Cliente " + s.K);
        TestDb.Query(Db, "INSERT INTO FHL_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_contacto, ID_Estatus) VALUES (@p0, @p1, 'Ana', 1)", s.Cliente, "Calle " + s.K);
        // One takes the first row, and the client has only this one address at this point.
        s.Direccion = One("SELECT ID_EntidadNegocioDireccion FROM FHL_EntidadNegocioDireccion WHERE ID_EntidadNegocio = @p0", s.Cliente);
        // Searching for K alone then finds exactly these two products.
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion, ID_Estatus) VALUES (@p0, 'Producto A', 1), (@p1, 'Producto B', 1)", s.K + "A", s.K + "B");
        s.ProdA = One("SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", s.K + "A");
        s.ProdB = One("SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", s.K + "B");
        // Posting from the login page signs the user in. The next Get leaves the editor's form in
        // Body, ready for the tests' posts.
        s.B = new Browser().Get("MELVIFEN_InicioSesionEs.aspx?Per=" + Db).Post("imgEntrar", "txtAlias", s.Alias, "txtPassword", "clave");
        s.B.Get(Editor);
        return s;
    }

    /// <summary>Finds the destination, searches the products and saves the header with both (3 of A, 5 of B) in one go; returns the ticket.</summary>
    static string NewOrderWithTwoProducts(Scene s, string distribucion)
    {
        // The destination search and the distribution choice go in the same postback. The
        // distribution is posted as its raw option value.
        s.B.Post(Cph + "imgBuscaDestino", Cph + "txtBuscaDestino", "Cliente " + s.K, Cph + "ddl_ID_ProcedimientoDistribucion", distribucion);
        s.B.Post(Cph + "imgBuscaProducto", Cph + "txtBuscaProducto", s.K);
        Assert.Equal(2, s.B.Rows("grdDetalleMasivo").Count);
        // Selected products go as "|"-separated entries of "product,quantity,,". For example, with
        // ids 17 and 18 the value is "17,3,,|18,5,,".
        s.B.Post(Cph + "imgGuardaDetalleMasivo", Cph + "txtOsa_Referencia", "Ref " + s.K,
            Cph + "txtID_Producto_Seleccionado", s.ProdA + ",3,,|" + s.ProdB + ",5,,");
        // The reference contains K, so it finds only this scene's order.
        string ticket = One("SELECT ID_Incidencia FROM FHL_OrdenSalida WHERE Osa_Referencia = @p0", "Ref " + s.K);
        Assert.Equal("Orden generada con éxito. Ticket " + ticket + ".", s.B.Message);
        return ticket;
    }

    /// <summary>
    /// Each line reads "product:quantity", with the quantity printed without decimals, for example
    /// "17:3".
    /// </summary>
    static List<string> Lines(string ticket) => TestDb.Query(Db, "SELECT ID_Producto, Osd_Cantidad FROM FHL_OrdenSalidaDetalle WHERE ID_Incidencia = @p0 ORDER BY ID_Producto", ticket)
        .Rows.Cast<System.Data.DataRow>().Select(r => r[0] + ":" + Convert.ToDecimal(r[1]).ToString("0")).ToList();

    [Fact]
    public void Header_needs_its_destination_and_a_saved_order_is_listed_on_the_home_page()
    {
        var s = NewScene();
        // Saved before any destination is chosen.
        s.B.Post(Cph + "imgGuardar");
        Assert.Equal("Es necesario el Cliente Destino", s.B.Message);
        // This client is added with no address, to reach the second check.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocio (Ene_RazonSocial, ID_Estatus) VALUES (@p0, 1)", "Sin entrega " + s.K);
        s.B.Post(Cph + "imgBuscaDestino", Cph + "txtBuscaDestino", "Sin entrega " + s.K);
        s.B.Post(Cph + "imgGuardar");                          // a destination without delivery addresses
        Assert.Equal("Es necesario el lugar de entrega destino", s.B.Message);
        // Neither failed save may have written an order for this user.
        Assert.Empty(TestDb.Query(Db, "SELECT 1 FROM FHL_OrdenSalida WHERE ID_PersonaUsuario = @p0", s.User).Rows);

        s.B.Post(Cph + "imgBuscaDestino", Cph + "txtBuscaDestino", "Cliente " + s.K);
        s.B.Post(Cph + "imgGuardar", Cph + "txtOsa_Referencia", "Ref " + s.K, Cph + "txtOsa_Observaciones", "urgente");
        // Looking up by user is enough, because this user has just one order.
        string ticket = One("SELECT ID_Incidencia FROM FHL_OrdenSalida WHERE ID_PersonaUsuario = @p0", s.User);
        Assert.Equal("Orden generada con éxito. Ticket " + ticket + ".", s.B.Message);
        // The client's only address is used as the delivery address without being picked.
        Assert.Equal(s.Direccion, One("SELECT ID_EntidadNegocioDireccionDestino FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket));

        s.B.Get("MELVIFEN_InicioWMS.aspx");
        Assert.Contains(ticket, s.B.Body);
        Assert.Contains("Ref " + s.K, s.B.Body);
        s.B.Get(Editor); // the order stays open in the editor
        // The open ticket shows as an input value.
        Assert.Contains("value=\"" + ticket + "\"", s.B.Body);
    }

    [Fact]
    public void A_delivery_address_added_to_the_destination_is_listed_selected_and_used_by_the_order()
    {
        var s = NewScene();
        s.B.Post(Cph + "imgBuscaDestino", Cph + "txtBuscaDestino", "Cliente " + s.K);
        s.B.Post(Cph + "imgGuardaEntidadNegocioDireccion", Cph + "txtEnd_Calle", "Calle Nueva " + s.K, Cph + "txtEnd_Contacto", "Eva", Cph + "txtEnd_CP", "64000");
        Assert.Equal("Dirección guardada.", s.B.Message);
        string id = One("SELECT ID_EntidadNegocioDireccion FROM MELVIFEN_EntidadNegocioDireccion WHERE ID_EntidadNegocio = @p0 AND End_Calle = @p1", s.Cliente, "Calle Nueva " + s.K);
        // Cph contains "$", so it is escaped before being used in the pattern.
        var list = Regex.Match(s.B.Body, "<select name=\"" + Regex.Escape(Cph) + "ddl_ID_EntidadNegocioDireccionDestino\".*?</select>", RegexOptions.Singleline).Value;
        Assert.Contains("<option value=\"" + s.Direccion + "\">Calle " + s.K + "</option>", list);
        // The new address comes back selected. Post sends the selected option, so the save below
        // uses it.
        Assert.Contains("<option selected=\"selected\" value=\"" + id + "\">Calle Nueva " + s.K + "</option>", list);

        s.B.Post(Cph + "imgGuardar", Cph + "txtOsa_Referencia", "Ref " + s.K);
        Assert.Equal(id, One("SELECT ID_EntidadNegocioDireccionDestino FROM FHL_OrdenSalida WHERE ID_PersonaUsuario = @p0", s.User));
    }

    [Fact]
    public void Lines_two_products_in_one_save_then_one_quantity_edited_and_the_other_deleted()
    {
        var s = NewScene();
        string ticket = NewOrderWithTwoProducts(s, "16");
        Assert.Equal(new[] { s.ProdA + ":3", s.ProdB + ":5" }, Lines(ticket));
        s.B.Get("MELVIFEN_InicioWMS.aspx");
        Assert.Contains(ticket, s.B.Body);

        s.B.Get(Editor);
        var rows = s.B.Rows("grdOrdenSalidaDetalle");
        // Cell 2 of each line row holds the product key.
        Assert.Equal(new[] { s.K + "A", s.K + "B" }, rows.Select(r => r[2]));
        // a click on a row fills the line, product and quantity fields (cells 0, 1 and 4)
        s.B.Post(Cph + "imgEditaPartida", Cph + "txtID_OrdenSalidaDetalle", rows[0][0], Cph + "txtID_Producto", rows[0][1], Cph + "txtCantidadEdita", "7");
        Assert.Equal("Datos Guardados", s.B.Message);
        // Deletes the second line, B, using its line and product ids from the grid.
        s.B.Post(Cph + "imgProductoElimina", Cph + "txtID_OrdenSalidaDetalle", rows[1][0], Cph + "txtID_Producto", rows[1][1]);
        Assert.Equal("Datos Guardados", s.B.Message);
        Assert.Equal(new[] { s.ProdA + ":7" }, Lines(ticket));
        Assert.Equal(new[] { s.K + "A" }, s.B.Rows("grdOrdenSalidaDetalle").Select(r => r[2]));

        // the lines page adds one through its own search
        s.B.Get("MELVIFEN_Prc_OrdenSalidaDetEditEs.aspx");
        // The lines page works on the order still open in this session.
        s.B.Post(Cph + "imgBuscaProducto", Cph + "txtBuscaProducto", s.K + "B");
        s.B.Post(Cph + "imgGuardar", Cph + "txtOsd_Cantidad", "2");
        Assert.Equal("Datos Guardados", s.B.Message);
        Assert.Equal(new[] { s.ProdA + ":7", s.ProdB + ":2" }, Lines(ticket));
    }

    [Fact]
    public void Send_to_operations_checks_stock_and_forwards_the_order_to_the_partner_gateway()
    {
        var s = NewScene();
        // The send test uses a different distribution option from the other tests.
        string ticket = NewOrderWithTwoProducts(s, "134");
        // Only A gets stock, 100 units in warehouse 1, so B is short.
        TestDb.Query(Db, "INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Cantidad) VALUES (1, @p0, 100)", s.ProdA);
        s.B.Get(Editor);

        s.B.Post(Cph + "imgEnviarOrdenSalida");   // B has no stock: the shortage dialog lists it
        // The shortage dialog is opened by script in the returned page.
        Assert.Contains("$('#modDisponibleValida').modal()", s.B.Body);
        // In the shortage grid, cell 2 holds the product id, not its key.
        Assert.Equal(new[] { s.ProdB }, s.B.Rows("grdDisponibleValida").Select(r => r[2]));
        // A null send date means the order has not gone to operations.
        Assert.Empty(TestDb.Query(Db, "SELECT 1 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0 AND Osa_FechaEnvioOperacion IS NOT NULL", ticket).Rows);

        // the partner refuses an order without its reference: nothing is sent
        s.B.Post(Cph + "imgGuardar", Cph + "txtOsa_Referencia", "");
        Assert.Equal("Datos guardados con éxito.", s.B.Message);
        s.B.Post(Cph + "imgEnviarConDisponibleParcial");
        Assert.Equal("No fue posible enviar la orden debido a un error en el Web Service de Boston. La orden no trae referencia", s.B.Message);
        Assert.Empty(TestDb.Query(Db, "SELECT 1 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0 AND Osa_FechaEnvioOperacion IS NOT NULL", ticket).Rows);

        s.B.Post(Cph + "imgGuardar", Cph + "txtOsa_Referencia", "Ref " + s.K);
        s.B.Post(Cph + "imgEnviarConDisponibleParcial");
        Assert.Equal("Orden " + ticket + " enviada a operación", s.B.Message);
        // A separate client without the session reads back what the gateway received.
        string received = new HttpClient().GetStringAsync(Partner + "/received").Result;
        Assert.Contains("<ID_Incidencia>" + ticket + "</ID_Incidencia>", received);
        // B is forwarded although it had no stock, because this was the partial send.
        Assert.Contains("<Prd_ClaveProducto>" + s.K + "B</Prd_ClaveProducto>", received);
        // A successful send stores the partner's reference on the order.
        Assert.NotEqual("", One("SELECT IFNULL(Osa_ReferenciaPartner, '') FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket));

        s.B.Post(Cph + "imgEnviarConDisponibleParcial");   // sent already
        Assert.Equal("La orden ya fue enviada a operación", s.B.Message);
    }

    [Fact]
    public void Favourite_is_switched_on_and_listed()
    {
        var s = NewScene();
        NewOrderWithTwoProducts(s, "16");
        s.B.Post(Cph + "imgFavoritos");
        // Pairs each hidden product-id field's name with its value, in page order.
        var boxes = Regex.Matches(s.B.Body, "name=\"([^\"]*hdnID_Producto)\"[^>]*value=\"(\\d+)\"").Cast<Match>().ToList();
        Assert.Equal(new[] { s.ProdA, s.ProdB }, boxes.Select(m => m.Groups[2].Value));
        // No favourite is switched on at first.
        Assert.DoesNotContain("checked", Regex.Match(s.B.Body, "<table[^>]*grdFavorito.*?</table>", RegexOptions.Singleline).Value);

        // The checkbox name is built from B's hidden field in the same row. A stays unchecked, so
        // it is not posted at all.
        s.B.Post(Cph + "imgGuardaFavorito", boxes[1].Groups[1].Value.Replace("hdnID_Producto", "chkID_Estatus"), "on");
        Assert.Equal("Favoritos guardados.", s.B.Message);
        s.B.Post(Cph + "imgFavoritos");
        // Exactly one box comes back checked.
        Assert.Single(Regex.Matches(s.B.Body, "<input[^>]*chkID_Estatus[^>]*checked[^>]*>"));
        Assert.Equal("1", One("SELECT ID_Estatus FROM MELVIFEN_PersonaProductoFavorito WHERE ID_Persona = @p0 AND ID_Producto = @p1", s.User, s.ProdB));
    }

    [Fact]
    public void Product_is_found_in_the_tickets_suitcase_or_reported_missing()
    {
        var s = NewScene();
        string ticket = NewOrderWithTwoProducts(s, "16");
        s.B.Post(Cph + "imgBuscaPrd", Cph + "txtBuscaPrd", s.K + "B");
        var rows = s.B.Rows("DatagridPrdMaleta");
        // A single row is found, whose first two cells are the ticket and B's key.
        Assert.Equal(new[] { ticket, s.K + "B" }, rows.Single().Take(2));
        s.B.Post(Cph + "imgBuscaPrd", Cph + "txtBuscaPrd", "nada" + s.K);
        Assert.Equal("El producto no está en el ticket " + ticket, s.B.Message);
    }

    [Fact]
    public void Page_methods_give_availability_delivery_data_and_pending_pickups()
    {
        var s = NewScene();
        string ticket = NewOrderWithTwoProducts(s, "16");
        // The JSON property names must match the page method's parameter names.
        string disp = s.B.PageMethod("Producto_Disponible_WS", "{\"strBusqueda\":\"" + s.K + "\",\"tempID_ProcedimientoDistribucion\":16}");
        Assert.Contains("\"Prd_ClaveProducto\":\"" + s.K + "A\"", disp);
        Assert.Contains("\"Prd_ClaveProducto\":\"" + s.K + "B\"", disp);
        string entrega = s.B.PageMethod("DatosEntrega_Consulta", "{\"strID_Incidencia\":\"" + ticket + "\"}");
        Assert.Contains("\"Ene_RazonSocial\":\"Cliente " + s.K + "\"", entrega);
        Assert.Contains("\"End_Calle\":\"Calle " + s.K + "\"", entrega);
        // The empty result comes wrapped in ASP.NET's "d" property.
        Assert.Equal("{\"d\":\"\"}", s.B.PageMethod("MaletaPendieteRecoleccion_DataList", "{}"));
    }

    [Fact]
    public void Picker_and_page_method_show_the_stock_available()
    {
        var s = NewScene();
        // A gets 12 units and B none, so the grid's rows read 12 and 0 in that order.
        TestDb.Query(Db, "INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Cantidad) VALUES (1, @p0, 12)", s.ProdA);
        s.B.Post(Cph + "imgBuscaProducto", Cph + "txtBuscaProducto", s.K);
        Assert.Equal(new[] { "12", "0" }, s.B.Rows("grdDetalleMasivo").Select(r => r[5]));   // Oed_CantidadDisponible
        string disp = s.B.PageMethod("Producto_Disponible_WS", "{\"strBusqueda\":\"" + s.K + "A\",\"tempID_ProcedimientoDistribucion\":16}");
        Assert.Contains("\"Oed_CantidadDisponible\":\"12\"", disp);
    }

    [Fact]
    public void Each_delivery_address_gives_its_own_service_time()
    {
        var s = NewScene();
        string cpA = TestDb.Unique("C"), cpB = TestDb.Unique("C");
        // The expected values line up with these rows: 150 minutes reads "2 hrs. 30 min." and 45
        // reads "45 min.". 150 raised by 20 percent is 180, read "3 hrs.", while the NULL
        // variation leaves 45 as it is.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_CodigoPostal (Cod_CodigoPostal, Cod_Colonia, Cod_TiempoEstimado, Cod_VariacionPorcentajeDistancia) VALUES (@p0, 'Centro', 45, NULL), (@p1, 'Sur', 150, 20)", cpA, cpB);
        // The scene's address gets the first postal code, and a second address gets the other one.
        TestDb.Query(Db, "UPDATE MELVIFEN_EntidadNegocioDireccion SET End_CP = @p0 WHERE ID_EntidadNegocioDireccion = @p1", cpA, s.Direccion);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_CP) VALUES (@p0, 'Otra calle', @p1)", s.Cliente, cpB);
        // MAX picks the address just inserted, since this client has only two.
        string otra = One("SELECT MAX(ID_EntidadNegocioDireccion) FROM MELVIFEN_EntidadNegocioDireccion WHERE ID_EntidadNegocio = @p0", s.Cliente);
        s.B.Post(Cph + "imgBuscaDestino", Cph + "txtBuscaDestino", "Cliente " + s.K);   // priority 1 (Normal) computes the time
        // per address: the picker's service times (normal|FH_Sur) and the saved commitment date's minutes from now
        Func<string, string> tiempos = dir =>
        {
            // Posts a change of the address list as its own postback, with __EVENTTARGET naming
            // the list. "x" only adds x.x and x.y fields.
            s.B.Post("x", "__EVENTTARGET", Cph + "ddl_ID_EntidadNegocioDireccionDestino", Cph + "ddl_ID_EntidadNegocioDireccionDestino", dir);
            // Saving writes the commitment date for the chosen address.
            s.B.Post(Cph + "imgGuardar", Cph + "txtOsa_Referencia", "Ref " + s.K);
            // The product search fills the picker, whose cells 11 and 14 hold the two service
            // times.
            s.B.Post(Cph + "imgBuscaProducto", Cph + "txtBuscaProducto", s.K);
            var r = s.B.Rows("grdDetalleMasivo")[0];
            // Divides the seconds by 300, rounds, and multiplies by 5, giving minutes to the
            // nearest 5. For example, 8,990 s / 300 ≈ 29.97 → 30 × 5 = 150.
            return r[11] + "|" + r[14] + "|" + One("SELECT ROUND(TIMESTAMPDIFF(SECOND, NOW(), Osa_FechaCompromisoInicio) / 300) * 5 FROM FHL_OrdenSalida WHERE ID_PersonaUsuario = @p0", s.User);
        };
        // The addresses are tried in turn on the same session and order, the new one first.
        Assert.Equal("2 hrs. 30 min.|3 hrs.|150", tiempos(otra));
        Assert.Equal("45 min.|45 min.|45", tiempos(s.Direccion));
    }

    [Fact]
    public void Bulk_add_lists_both_lines_in_the_grid_at_once()
    {
        var s = NewScene();
        NewOrderWithTwoProducts(s, "16");
        Assert.Equal(new[] { s.K + "A", s.K + "B" }, s.B.Rows("grdOrdenSalidaDetalle").Select(r => r[2]));
    }

    [Fact]
    public void Order_made_in_the_editor_is_tracked_by_its_short_number()
    {
        var s = NewScene();
        string ticket = NewOrderWithTwoProducts(s, "16");
        // The ticket is "1-" followed by the order's id, for example "1-42".
        Assert.Equal("1-" + One("SELECT ID_OrdenSalida FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket), ticket);
        // The tracking page is searched with only the part after the dash.
        s.B.Get("MELVIFEN_PrcSeguimientoGuias.aspx").Post(Cph + "btnBuscar", Cph + "txtID_Incidencia", ticket.Split('-')[1]);
        // No alert means the order was found.
        Assert.Equal("", s.B.Message);
        Assert.Contains("value=\"Ref " + s.K + "\"", s.B.Body);
    }

    [Fact]
    public void Lines_page_without_an_order_sends_the_user_to_the_header_page()
    {
        var s = NewScene();
        s.B.Get("MELVIFEN_Prc_OrdenSalidaDetEditEs.aspx");
        // The redirect is not followed, so the 302 itself is checked and its body names the editor
        // page.
        Assert.Equal(HttpStatusCode.Found, s.B.Status);
        Assert.Contains(Editor, s.B.Body);
    }
}
