/*
 * Tests form-post to the asmx endpoints of the web methods FHL_Wst_02, 03, 43 and 44, then check
 * the replies and what the calls left behind: database rows, the daily log, saved JSON files and
 * what the shop recorded. The helpers open a session row, create products with stock in warehouse
 * 1, and build the order JSON that FHL_Wst_02 receives. Every key, EAN, reference and UUID comes
 * from TestDb.Unique, so repeated runs against the same database do not collide.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Xml.Linq;
using Xunit;

/// <summary>The web service Wst_02 (002_part) through its URL, HTTP POST, against the started web
/// server (WMS_WEB_URL), the stand-ins and the shop stand-in (stubs/Shop on 127.0.0.1:8095).</summary>
public class WebServiceTests
{
    /// <summary>
    /// Every query in these tests runs against this database.
    /// </summary>
    const string Db = "FH_RENVEVEL";
    const string Shop = "http://127.0.0.1:8095";
    /// <summary>
    /// One client is shared by all tests; a request that exceeds three minutes makes the blocking
    /// .Result throw, failing the test.
    /// </summary>
    static readonly HttpClient Http = new HttpClient { Timeout = System.TimeSpan.FromMinutes(3) };

    /// <summary>
    /// Arguments alternate name, value (even index is the name), so an odd count throws at
    /// nameValues[i + 1]; all methods, 03 to 44 included, are posted to Wst_02.asmx, e.g.
    /// Call("FHL_Wst_03", "UUID", u, "referencia", r) sends UUID=u&amp;referencia=r.
    /// </summary>
    static string Call(string method, params string[] nameValues)
    {
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < nameValues.Length; i += 2) form.Add(new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]));
        var r = Http.PostAsync(TestDb.Web + "/ws/Wst_02.asmx/" + method, new FormUrlEncodedContent(form)).Result;
        string body = r.Content.ReadAsStringAsync().Result;
        // A non-success status fails the test and shows the response body as the message.
        Assert.True(r.IsSuccessStatusCode, body);
        // The method's string comes back wrapped in one XML element; Root.Value joins all its
        // text, giving the bare reply.
        return XDocument.Parse(body).Root.Value;
    }

    /// <summary>What the shop stand-in received for one product (JSON array).</summary>
    static string Received(string sku) => Http.GetStringAsync(Shop + "/received?sku=" + sku).Result;

    static string NewUuid()
    {
        // The session belongs to user 27 with status 1; calls that expect code 340 depend on this
        // row existing.
        string uuid = TestDb.Unique("uuid-");
        TestDb.Query(Db, "INSERT INTO FHL_Wst_Sesion (Wst_Ses_UUID, ID_PersonaUsuario, ID_Estatus) VALUES (@p0, 27, 1)", uuid);
        return uuid;
    }

    /// <summary>A product with a unique key and EAN and <paramref name="stock"/> on hand; returns its ID_Producto.</summary>
    static int NewProduct(string clave, string ean, int stock)
    {
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_EAN, Prd_Descripcion) VALUES (@p0, @p1, 'prueba Wst')", clave, ean);
        // The new ID is read back by product key, which relies on that key being unique; Rows[0]
        // throws if the insert did not land.
        int id = System.Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", clave).Rows[0][0]);
        // Stock goes to warehouse 1, the same warehouse that Order puts in its JSON.
        TestDb.Query(Db, "INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Cantidad) VALUES (1, @p0, @p1)", id, stock);
        return id;
    }

    /// <summary>
    /// The JSON is built by plain concatenation without escaping, so the reference and keys must
    /// hold no quotes; line one asks 5 of clave1 with lot L-01, line two 2.5 of clave2 with no lot.
    /// </summary>
    static string Order(string referencia, string clave1, string clave2) =>
        "{\"Osa_Referencia\":\"" + referencia + "\",\"ID_Almacen\":1,\"ID_EntidadNegocioClienteOrigen\":10,\"ID_EntidadNegocioDireccionOrigen\":100," +
        "\"ID_EntidadNegocioClienteDestino\":20,\"ID_EntidadNegocioDireccionDestino\":200,\"Osa_FechaEmbarque\":\"20261214\"," +
        "\"Osa_FechaCompromisoInicio\":\"20261215 09:00\",\"Osa_FechaCompromisoTermino\":\"20261215 18:00\"," +
        "\"Detalle\":[{\"Prd_ClaveProducto\":\"" + clave1 + "\",\"Osd_Cantidad\":5,\"Osd_Lote\":\"L-01\"}," +
        "{\"Prd_ClaveProducto\":\"" + clave2 + "\",\"Osd_Cantidad\":2.5}]}";

    [Fact]
    public void Wst_02_stores_a_two_line_order_and_answers_340()
    {
        string a = TestDb.Unique("PA"), b = TestDb.Unique("PB"), referencia = TestDb.Unique("REF");
        // Each product has stock 1 though the order asks 5 and 2.5, so the expected 340 shows the
        // order is stored regardless of stock.
        int idA = NewProduct(a, TestDb.Unique("E"), 1), idB = NewProduct(b, TestDb.Unique("E"), 1);

        string reply = Call("FHL_Wst_02", "UUID", NewUuid(), "JsonWst_02", Order(referencia, a, b));

        Assert.Equal("{\"CodigoResultado\":\"340\",\"MensajeResultado\":\"Transacción Exitosa\"}", reply);
        // Ordering by detail ID makes row 0 the first JSON line and row 1 the second.
        var lines = TestDb.Query(Db, "SELECT d.ID_Producto, d.Osd_Cantidad, d.Osd_Lote, o.ID_Almacen, o.ID_EntidadNegocioClienteDestino " +
            "FROM FHL_OrdenSalida o JOIN FHL_OrdenSalidaDetalle d ON d.ID_OrdenSalida = o.ID_OrdenSalida " +
            "WHERE o.Osa_Referencia = @p0 ORDER BY d.ID_OrdenSalidaDetalle", referencia);
        Assert.Equal(2, lines.Rows.Count);
        Assert.Equal(idA, System.Convert.ToInt32(lines.Rows[0]["ID_Producto"]));
        Assert.Equal(5m, System.Convert.ToDecimal(lines.Rows[0]["Osd_Cantidad"]));
        Assert.Equal("L-01", lines.Rows[0]["Osd_Lote"]);
        Assert.Equal(idB, System.Convert.ToInt32(lines.Rows[1]["ID_Producto"]));
        Assert.Equal(2.5m, System.Convert.ToDecimal(lines.Rows[1]["Osd_Cantidad"]));
        // Destination client 20 is the value Order hard-codes.
        Assert.Equal(20, System.Convert.ToInt32(lines.Rows[0]["ID_EntidadNegocioClienteDestino"]));
    }

    [Fact]
    public void Wst_02_answers_341_for_an_unknown_UUID_and_for_an_order_that_was_not_saved()
    {
        // This UUID is never inserted into FHL_Wst_Sesion, so the first call must be refused.
        string a = TestDb.Unique("PA"), referencia = TestDb.Unique("REF"), uuid = TestDb.Unique("nadie-");
        NewProduct(a, TestDb.Unique("E"), 1);

        Assert.Equal("{\"CodigoResultado\":\"341\",\"MensajeResultado\":\"El UUID " + uuid + " no es válido.\"}",
            Call("FHL_Wst_02", "UUID", uuid, "JsonWst_02", Order(referencia, a, a)));

        // the procedures refuse the unknown product: no order, and the answer is not 340 (S1 §7)
        string missing = TestDb.Unique("NOEXISTE");
        // The second call reuses the same reference with a valid session, so the zero-row check
        // below covers both refused calls.
        Assert.Equal("{\"CodigoResultado\":\"341\",\"MensajeResultado\":\"El producto " + missing + " no existe.\"}",
            Call("FHL_Wst_02", "UUID", NewUuid(), "JsonWst_02", Order(referencia, a, missing)));
        Assert.Equal(0, TestDb.Query(Db, "SELECT ID_OrdenSalida FROM FHL_OrdenSalida WHERE Osa_Referencia = @p0", referencia).Rows.Count);
    }

    /// <summary>The name the web service gave the JSON file of the order of a reference (FHL_Wst_Entrante).</summary>
    static string JsonArchivo(string referencia) => (string)TestDb.Query(Db, "SELECT Wst_Json_ArchivoNombre FROM FHL_Wst_Entrante WHERE Wst_Json LIKE @p0", "%" + referencia + "%").Rows[0][0];

    [Fact]
    public void Wst_02_writes_its_steps_to_the_daily_log_beside_its_assembly()
    {
        string referencia = TestDb.Unique("REF");
        // P-0001 and P-0002 must already exist; the reply is not checked, only the log and the
        // file name recorded in FHL_Wst_Entrante.
        Call("FHL_Wst_02", "UUID", NewUuid(), "JsonWst_02", Order(referencia, "P-0001", "P-0002"));
        var hoy = System.DateTime.Today;
        // Month and day are not zero-padded, so month 3, day 5 reads log_<year>_3_5.txt.
        string log = System.IO.File.ReadAllText(ReportsExcelTests.Root + "/002_part/bin/log_" + hoy.Year + "_" + hoy.Month + "_" + hoy.Day + ".txt");
        Assert.Contains(" | GUARDA PROCESO Json_EscribeEnDisco ", log);
        Assert.Contains(JsonArchivo(referencia), log);
    }

    [Fact]
    public void Wst_02_keeps_the_json_file_of_each_of_two_orders_sent_in_the_same_second()
    {
        // Both orders share one session and are sent back to back, so their file names must still
        // differ for both files to survive.
        string uno = TestDb.Unique("REF"), dos = TestDb.Unique("REF"), uuid = NewUuid();
        Call("FHL_Wst_02", "UUID", uuid, "JsonWst_02", Order(uno, "P-0001", "P-0002"));
        Call("FHL_Wst_02", "UUID", uuid, "JsonWst_02", Order(dos, "P-0001", "P-0002"));
        // off Windows the code's "<app>\JSON_Entrante\...\<name>" is one file name beside the application's folder
        foreach (string referencia in new[] { uno, dos })
            Assert.Contains(referencia, System.IO.File.ReadAllText(System.Linq.Enumerable.Single(System.IO.Directory.GetFiles(ReportsExcelTests.Root, "*" + JsonArchivo(referencia)))));
    }

    [Fact]
    public void Wst_03_answers_the_status_of_the_order_of_a_reference()
    {
        string referencia = TestDb.Unique("REF"), ticket = TestDb.Unique("T");
        // The order is inserted directly with status 2 and ticket as ID_Incidencia, without going
        // through FHL_Wst_02.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Referencia, ID_Estatus) VALUES (@p0, @p1, 2)", ticket, referencia);
        string uuid = NewUuid();

        string reply = Call("FHL_Wst_03", "UUID", uuid, "referencia", referencia);

        // StartsWith leaves any text after the status free.
        Assert.StartsWith("{\"CodigoResultado\":\"340\",\"MensajeResultado\":\"Orden de salida " + ticket + ", referencia " + referencia + ": ID_Estatus 2", reply);
        // The ticket plus "x" is used as a reference that matches no order.
        Assert.Equal("{\"CodigoResultado\":\"341\",\"MensajeResultado\":\"No existe orden de salida con la referencia " + ticket + "x.\"}",
            Call("FHL_Wst_03", "UUID", uuid, "referencia", ticket + "x"));
    }

    [Fact]
    public void Wst_43_pushes_the_stock_of_a_tickets_products_to_the_shop()
    {
        string ticket = TestDb.Unique("T"), eanA = TestDb.Unique("E"), eanB = TestDb.Unique("E");
        // Stock 7 and 0 let one test cover both the in-stock and out-of-stock answers.
        int idA = NewProduct(TestDb.Unique("PA"), eanA, 7), idB = NewProduct(TestDb.Unique("PB"), eanB, 0);
        // The ticket serves as both ID_Incidencia and reference.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Referencia) VALUES (@p0, @p0)", ticket);
        // UNION ALL adds two detail lines, one per product, both under the order found by the
        // ticket.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad) " +
            "SELECT ID_OrdenSalida, ID_Incidencia, @p1, 1 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0 UNION ALL " +
            "SELECT ID_OrdenSalida, ID_Incidencia, @p2, 1 FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", ticket, idA, idB);

        // No UUID is sent; tipo 1 with the ticket selects the products to push.
        string reply = Call("FHL_Wst_43", "tipo", "1", "ID_Incidencia", ticket);

        Assert.Contains("ID_Producto: " + eanA + " --> Resultado: {", reply);
        // The shop is queried by EAN, so the service identifies products to it by EAN, one request
        // each.
        Assert.Contains("\"qty\":7,\"via\":\"product\"", Received(eanA));
        Assert.Contains("\"is_in_stock\":true", Received(eanA));
        Assert.Contains("\"qty\":0,\"via\":\"product\"", Received(eanB));
        Assert.Contains("\"is_in_stock\":false", Received(eanB));
    }

    [Fact]
    public void Wst_44_pushes_the_whole_stock_to_the_shop_in_one_bulk_request()
    {
        string ean = TestDb.Unique("E");
        NewProduct(TestDb.Unique("PA"), ean, 12);

        // No parameters: the whole inventory is sent, and the new product's stock of 12 must be
        // among it.
        string reply = Call("FHL_Wst_44");

        Assert.StartsWith("Inventory Picture --> Resultado: {\"bulk_uuid\"", reply);
        // via bulk shows the quantity arrived through the bulk request, not a per-product one.
        Assert.Contains("\"qty\":12,\"via\":\"bulk\"", Received(ean));
    }
}
