/*
 * Drives the web app over HTTP the way a browser would. Browser keeps one cookie jar and the last
 * response's status, redirect Location, body and URL, and Post rebuilds the form from that last
 * body. Each Post must therefore follow a Get, or an earlier response, of the page whose form it
 * sends. Tests create their own users and orders directly in the account database, sign in through
 * the sign-in form, and judge each step by the redirect target or by the first column of the order
 * grid. Redirects are never followed, so a test reads Location and issues the next Get itself.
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
/// The WMSm web app (004_WMSm) through HTTP, as a browser uses it: sign-in, the master page's
/// guard, deep link and sign-out, the homes and the order list. Needs the started app
/// (WMS_WEB_URL, default http://127.0.0.1:8080) and db/ loaded.
/// </summary>
public class WebAppTests
{
    const string Home = "MELVIFEN_InicioWMS.aspx";
    const string Lista = "MELVIFEN_Prc_OrdenSalidaCabEs.aspx";
    /// <summary>
    /// Controls inside the master page's content placeholder are posted under this prefix, so field
    /// and button names must carry it.
    /// </summary>
    const string Cph = "ctl00$ContentPlaceHolder1$";

    /// <summary>One browser: cookies kept, redirects not followed, each form posted back with its hidden fields.</summary>
    class Browser
    {
        /// <summary>
        /// Automatic redirects are off so that the 302 and its Location can be asserted. The cookie
        /// container carries the session between requests.
        /// </summary>
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        public HttpStatusCode Status;
        public string Location = "", Body = "", Url = "";

        public Browser Get(string page)
        {
            // A path starting with / is taken as site-relative, like the Location values; anything
            // else is a page under /wms/.
            Url = TestDb.Web + (page.StartsWith("/") ? page : "/wms/" + page);
            return Read(http.GetAsync(Url).Result);
        }

        /// <summary>Posts the current page's form: its hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...), the given fields and an image-button click.</summary>
        public Browser Post(string imageButton, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            // Collects every hidden input of the last body with its HTML-decoded value. An input
            // without a name is skipped, and one without a value posts an empty string.
            foreach (Match m in Regex.Matches(Body, "<input[^>]*type=\"hidden\"[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"");
                if (name.Success) form.Add(Pair(name.Groups[1].Value, WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value)));
            }
            // fields holds name and value pairs in turn. A given name replaces a hidden field of
            // the same name instead of being posted twice.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form.RemoveAll(p => p.Key == fields[i]);
                form.Add(Pair(fields[i], fields[i + 1]));
            }
            // An image button is posted as its name plus .x and .y click coordinates, and the
            // server recognises the clicked button by these keys.
            form.Add(Pair(imageButton + ".x", "4"));
            form.Add(Pair(imageButton + ".y", "4"));
            // Url changes only in Get, so a Post always goes back to the page last fetched, even
            // after an earlier Post answered with a redirect.
            return Read(http.PostAsync(Url, new FormUrlEncodedContent(form)).Result);
        }

        static KeyValuePair<string, string> Pair(string k, string v) => new KeyValuePair<string, string>(k, v);

        Browser Read(HttpResponseMessage r)
        {
            Status = r.StatusCode;
            // Location is unescaped so that it can be compared with plain page names and query
            // values. Without the header it is empty.
            Location = r.Headers.Location == null ? "" : Uri.UnescapeDataString(r.Headers.Location.ToString());
            // The new body replaces the old one, so the next Post uses this response's form. Tests
            // that post twice from one page save Body and restore it.
            Body = r.Content.ReadAsStringAsync().Result;
            return this;
        }

        /// <summary>The first cell of each row of the grid with this id.</summary>
        public List<string> Column(string gridId)
        {
            // Takes the first table whose id ends with gridId, up to its first closing tag. For
            // each row that begins with a td cell, it returns that cell's trimmed, decoded text.
            // Header rows of th cells, and cells that hold markup, give nothing.
            var table = Regex.Match(Body, "<table[^>]*id=\"[^\"]*" + gridId + "\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(table, "<tr[^>]*>\\s*<td[^>]*>([^<]*)</td>").Cast<Match>().Select(m => WebUtility.HtmlDecode(m.Groups[1].Value).Trim()).ToList();
        }
    }

    /// <summary>A new active user with role 1 in the account database; returns its ID_Persona.</summary>
    static int NewUser(string db, string alias, string password)
    {
        // The alias doubles as the name. The user is active, with permission and role 1.
        TestDb.Query(db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena, ID_Estatus, ID_Permiso, ID_Roll) VALUES (@p0, @p0, @p1, 1, 1, 1)", alias, password);
        // The ID is read back by alias, which identifies the row only because callers pass unique
        // aliases.
        int id = Convert.ToInt32(TestDb.Query(db, "SELECT ID_Persona FROM MELVIFEN_Persona WHERE Per_Alias = @p0", alias).Rows[0][0]);
        // The role link is made for the shared entity whose database name matches db. INSERT
        // IGNORE leaves an existing link in place.
        TestDb.Query(db, "INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT @p0, ID_PersonaEntidad, 1 FROM FH_ADS.MELVIFEN_PersonaEntidad WHERE Pem_BaseDatos = @p1", id, db);
        return id;
    }

    static void NewOrder(string db, string id, int user, string referencia)
    {
        TestDb.Query(db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Referencia) VALUES (@p0, @p1, @p2)", id, user, referencia);
    }

    static Browser SignIn(string db, string alias, string password)
    {
        // Loads the account's sign-in page first so Post has its hidden fields, then sends alias
        // and password through the imgEntrar button.
        return new Browser().Get("MELVIFEN_InicioSesionEs.aspx?Per=" + db).Post("imgEntrar", "txtAlias", alias, "txtPassword", password);
    }

    [Fact]
    public void SignIn_refuses_a_wrong_password_and_sends_the_right_one_to_the_home_page()
    {
        string alias = TestDb.Unique("web");
        NewUser("FH_RENVEVEL", alias, "clave1");

        var wrong = SignIn("FH_RENVEVEL", alias, "otra");
        Assert.Equal(HttpStatusCode.OK, wrong.Status);
        Assert.Contains("Usuario Incorrecto.", wrong.Body);

        var right = SignIn("FH_RENVEVEL", alias, "clave1");
        // A wrong password stays on the page with status 200 and an error, while the right one
        // answers 302 to the home page with the alias in the query.
        Assert.Equal(HttpStatusCode.Found, right.Status);
        Assert.Contains("/wms/" + Home + "?Usuario=" + alias, right.Location);
    }

    [Fact]
    public void SignIn_takes_the_picked_role_and_the_pages_load_jquery_and_bootstrap_served_by_the_app()
    {
        string alias = TestDb.Unique("web");
        int user = NewUser("FH_RENVEVEL", alias, "clave6");
        // Role 5 is added for the same entity by copying the user's existing role rows.
        TestDb.Query("FH_RENVEVEL", "INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT ID_Persona, ID_PersonaEntidad, 5 FROM MELVIFEN_PersonaRoll WHERE ID_Persona = @p0", user);

        var b = new Browser().Get("MELVIFEN_InicioSesionEs.aspx?Per=FH_RENVEVEL");
        Assert.Matches("<option[^>]*value=\"5\">Supervisor</option>", b.Body);
        b.Post("imgEntrar", "txtAlias", alias, "txtPassword", "clave6", "ddl_ID_Roll", "5");
        Assert.Contains("/wms/" + Home + "?Usuario=" + alias, b.Location);
        // The home page must name the chosen role.
        string home = b.Get(b.Location).Body;
        Assert.Contains("(Supervisor)", home);
        foreach (var js in new[] { "lib/jquery/jquery.min.js", "lib/bootstrap4/js/bootstrap.min.js" })
        {
            Assert.Contains("<script src=\"" + js + "\">", home);
            // Each script path is relative to /wms/, so this Get fetches it from the app itself.
            Assert.Equal(HttpStatusCode.OK, b.Get(js).Status);
        }
    }

    [Fact]
    public void Master_sends_an_unsigned_visitor_to_sign_in_signs_in_from_a_deep_link_and_signs_out()
    {
        string alias = TestDb.Unique("web");
        NewUser("FH_RENVEVEL", alias, "clave2");

        // Without a session the master page redirects any page to sign-in, and after a failed
        // sign-in it does the same.
        Assert.Contains("/wms/MELVIFEN_InicioSesionEs.aspx", new Browser().Get(Lista).Location);
        // a failed sign-in is no session either
        var failed = SignIn("FH_RENVEVEL", alias, "mal");
        Assert.Contains("/wms/MELVIFEN_InicioSesionEs.aspx", failed.Get(Lista).Location);

        // The account and the Base64 alias and password in the query sign the visitor in. The
        // redirect drops the query and returns to the same page.
        var b = new Browser().Get(Lista + "?Per=FH_RENVEVEL&Log1=" + B64(alias) + "&Log2=" + B64("clave2"));
        Assert.Equal("/wms/" + Lista, b.Location);
        b.Get(Lista);
        Assert.Equal(HttpStatusCode.OK, b.Status);
        Assert.Contains(alias, b.Body);

        // Sign-out is the master page's own button, with the ctl00 prefix instead of the
        // placeholder's. Afterwards the list redirects to sign-in again.
        b.Post("ctl00$imgCerrarSesion");
        Assert.Equal("/wms/MELVIFEN_InicioSesionEs.aspx?Per=FH_RENVEVEL", b.Location);
        Assert.Contains("/wms/MELVIFEN_InicioSesionEs.aspx", b.Get(Lista).Location);
    }

    static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

    [Fact]
    public void Home_lists_the_users_orders_and_search_narrows_them()
    {
        string alias = TestDb.Unique("web"), k = TestDb.Unique("");
        int user = NewUser("FH_RENVEVEL", alias, "clave3");
        NewOrder("FH_RENVEVEL", "1-A" + k, user, "ALFA" + k);
        NewOrder("FH_RENVEVEL", "1-B" + k, user, "BETA" + k);
        // This order belongs to another user, so it must not be listed.
        NewOrder("FH_RENVEVEL", "1-C" + k, user + 100000, "ALFA" + k);

        var b = SignIn("FH_RENVEVEL", alias, "clave3");
        b.Get(b.Location);
        Assert.Equal(HttpStatusCode.OK, b.Status);
        // The grid lists only this user's orders, with 1-B before 1-A.
        Assert.Equal(new[] { "1-B" + k, "1-A" + k }, b.Column("grdOrdenSalida"));

        b.Post(Cph + "imgBuscaOrdenSalida", Cph + "txtBuscaOrdenSalida", "BETA" + k);
        Assert.Equal(new[] { "1-B" + k }, b.Column("grdOrdenSalida"));

        // Choosing an order posts its ticket with the edit button, and the reply redirects to the
        // editor without a query.
        b.Post(Cph + "imgMELVIFEN_Prc_OrdenSalidaCabEditEs", Cph + "txtID_Incidencia", "1-B" + k);
        Assert.Equal("/wms/MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx", b.Location);
    }

    [Fact]
    public void TalraNo_user_lands_on_the_ticket_list()
    {
        string alias = TestDb.Unique("web"), k = TestDb.Unique("");
        int user = NewUser("FH_TALRANO", alias, "clave4");
        NewOrder("FH_TALRANO", "2-T" + k, user, "TICKET" + k);

        var b = SignIn("FH_TALRANO", alias, "clave4");
        // A user of this account lands on a home page of its own, and opens its own editor page as
        // well.
        Assert.StartsWith("/wms/MELVIFEN_InicioWMSTalraNo.aspx", b.Location);
        b.Get(b.Location);
        Assert.Equal(HttpStatusCode.OK, b.Status);
        Assert.Equal(new[] { "2-T" + k }, b.Column("grdOrdenSalida"));

        var page = b.Body;
        b.Post(Cph + "imgMELVIFEN_Prc_OrdenSalidaCabEditEs", Cph + "txtID_Incidencia", "2-T" + k);
        Assert.Equal("/wms/MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo.aspx", b.Location);

        // the master's home button keeps a TalraNo user on the ticket list
        b.Body = page;
        b.Post("ctl00$imgMELVIFEN_InicioWMS");
        Assert.Equal("/wms/MELVIFEN_InicioWMSTalraNo.aspx", b.Location);
    }

    [Fact]
    public void Order_list_searches_and_opens_the_editor_for_a_new_or_the_picked_order()
    {
        string alias = TestDb.Unique("web"), k = TestDb.Unique("");
        int user = NewUser("FH_RENVEVEL", alias, "clave5");
        NewOrder("FH_RENVEVEL", "1-D" + k, user, "DELTA" + k);
        NewOrder("FH_RENVEVEL", "1-E" + k, user, "ECO" + k);

        var b = SignIn("FH_RENVEVEL", alias, "clave5").Get(Lista);
        Assert.Equal(new[] { "1-E" + k, "1-D" + k }, b.Column("grdOrdenSalida"));

        b.Post(Cph + "imgBuscaOrdenSalida", Cph + "txtBuscaOrdenSalida", "DELTA" + k);
        Assert.Equal(new[] { "1-D" + k }, b.Column("grdOrdenSalida"));

        var page = b.Body;
        // The new-order button opens the same editor, with no ticket posted.
        b.Post(Cph + "imgOrdenSalida_Nueva");
        Assert.Equal("/wms/MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx", b.Location);

        b.Body = page;
        b.Post(Cph + "imgOrdenSalida_Edita", Cph + "txtID_Incidencia", "1-D" + k);
        Assert.Equal("/wms/MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx", b.Location);
    }
}
