/*
 * Checks that posting a receipt or an outbound order for FH_BOSTON sends one message to the
 * partner gateway, and that a refused message leaves the posting undone. Producto and Recibo build
 * a uniquely keyed product and a two-line receipt, and Sent reads back what the gateway logged.
 * Each test runs in a fixed order. It first posts without a reference, which is refused and leaves
 * status 1. It then saves a reference and posts again, reaching status 2. It then inspects the
 * logged message and its stored reply, and finally confirms that a repeat posting is rejected. One
 * makes the status checks read the database directly instead of trusting the class's own fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

/// <summary>
/// FH_BOSTON's posting interface: a posted receipt or outbound order sends its message to the
/// partner gateway stand-in (stubs/PartnerGateway, PARTNER_URL, default http://127.0.0.1:8096), which accepts it (340)
/// or refuses an order without its reference (341): the posting then stays undone.
/// </summary>
public class ProcessesIBostonTests : IDisposable
{
    /// <summary>
    /// xUnit creates one instance per test and disposes it afterwards, so clearing
    /// HttpContext.Current here stops any web context a test set from leaking into the next test on
    /// the same thread.
    /// </summary>
    public void Dispose() => HttpContext.Current = null;

    const string Db = "FH_BOSTON";
    /// <summary>
    /// The PARTNER_URL environment variable overrides the gateway base address; Sent appends
    /// "/received" to it.
    /// </summary>
    static readonly string Partner = Environment.GetEnvironmentVariable("PARTNER_URL") ?? "http://127.0.0.1:8096";
    /// <summary>
    /// Each logged message starts with this header line, and Sent appends the transaction name plus
    /// a newline, so a longer transaction name sharing the prefix does not match.
    /// </summary>
    const string Accion = "SOAPAction: http://integration.partner.example/int/services/mexico3pl/v1/MEXICO3PLPortType/";

    /// <summary>The one message of this transaction that the gateway accepted for the test's product (the envelope is indented: spaces between tags dropped).</summary>
    static string Sent(string transaccion, string clave) => Regex.Replace(new HttpClient().GetStringAsync(Partner + "/received").Result, ">\\s+<", "><")
        .Split(new[] { "\n\n" }, StringSplitOptions.None).Single(m => m.StartsWith(Accion + transaccion + "\n") && m.Contains(">" + clave + "<") && m.Contains("<Referencia>Ref "));
    /// <summary>
    /// Returns the first column of the first row as text; it throws if the query returns no rows,
    /// which fails the test instead of comparing against a blank.
    /// </summary>
    static string One(string sql, params object[] v) => TestDb.Query(Db, sql, v).Rows[0][0].ToString();

    /// <summary>
    /// Uses reflection on the compile-time type T to set every readable, writable, non-indexed
    /// string property that is still null to "", so the save methods receive empty strings wherever
    /// the test set nothing.
    /// </summary>
    static T Vacios<T>(T o)
    {
        foreach (var pr in typeof(T).GetProperties())
            if (pr.PropertyType == typeof(string) && pr.CanWrite && pr.CanRead && pr.GetIndexParameters().Length == 0 && pr.GetValue(o) == null)
                pr.SetValue(o, "");
        return o;
    }

    static int Producto(string clave)
    {
        // The unique key doubles as the description, so the lookup below finds exactly this row.
        TestDb.Query(Db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, @p0)", clave);
        return Convert.ToInt32(One("SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", clave));
    }

    /// <summary>A receipt with two lines of product p (10 and 5).</summary>
    static clsFHL_prc_OrdenEntrada Recibo(int p, string referencia)
    {
        // The caller controls the reference: an empty one produces the refused posting, and "Ref "
        // + key produces the accepted one.
        var oe = Vacios(new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_Procedimiento = 1, ID_PersonaEntidad = 2,
            ID_PersonaUsuario = 1, ID_Estatus = 1, Oen_Referencia = referencia });
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        foreach (var (qty, tarima) in new[] { (10f, "T1"), (5f, "T2") })
        {
            // The detail id is reset to 0 and the same object is reused for both lines; the second
            // test reads these back as two lines holding 10 and 5.
            oe.ID_OrdenEntradaDetalle = 0; oe.ID_Producto = p; oe.ID_Almacen = 1; oe.ID_Localidad = "A-01";
            oe.Oed_CantidadAsn = qty; oe.Oed_CantidadRecibida = qty; oe.Oed_Tarima = tarima;
            Assert.True(oe.GuardaOrdenEntradaDetalle(), oe.Error_OrdenEntrada);
        }
        return oe;
    }

    [Fact]
    public void Posted_receipt_sends_its_Wst_43R_to_the_partner_a_refused_one_stays_unposted()
    {
        // Establishes the FH_BOSTON session the posting code reads; Dispose clears it afterwards.
        ProcessesITests.Sesion(Db);
        string clave = TestDb.Unique("BOS");
        // Built with an empty reference so the first posting is the refused case.
        var oe = Recibo(Producto(clave), "");

        // the gateway refuses a receipt without its reference: the posting is rolled back
        Assert.False(oe.Afecta_Entrada());
        Assert.Equal("La orden no trae referencia", oe.Error_OrdenEntrada);
        // Reads the status from the table rather than from oe, which proves the rollback happened
        // in the database.
        Assert.Equal("1", One("SELECT ID_Estatus FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", oe.ID_Incidencia));

        oe.Oen_Referencia = "Ref " + clave;
        // The header must be saved with the new reference before posting, because the posting
        // reads the stored order.
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        Assert.Equal("2", One("SELECT ID_Estatus FROM FHL_OrdenEntrada WHERE ID_Incidencia = @p0", oe.ID_Incidencia));
        // Sent matches on both the product key and "<Referencia>Ref ", so only the accepted
        // attempt's message qualifies; Single fails if it was logged twice.
        string sent = Sent("MELVIFEN_Wst_43R", clave);
        // with the login of the PartnerGatewayUsuario / PartnerGatewayPassword settings (App.config: wms / wms)
        Assert.Contains("\nAuthorization: Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("wms:wms")) + "\n", sent);
        Assert.Contains("<ID_Incidencia>" + oe.ID_Incidencia + "</ID_Incidencia><Referencia>Ref " + clave + "</Referencia><Tipo>ENTRADA</Tipo>", sent);
        Assert.Contains("<Partida><Prd_ClaveProducto>" + clave + "</Prd_ClaveProducto><Cantidad>10</Cantidad><Lote></Lote><Tarima>T1</Tarima></Partida>"
            + "<Partida><Prd_ClaveProducto>" + clave + "</Prd_ClaveProducto><Cantidad>5</Cantidad>", sent);
        // the partner's reply is stored and marks the message sent
        Assert.Contains("Orden recibida", One("SELECT e.Xen_XML FROM MELVIFEN_XML_Saliente s JOIN MELVIFEN_XML_Entrante e ON e.ID_XML_Entrante = s.ID_XML_Entrante"
            + " WHERE s.ID_Incidencia = @p0 AND s.Xsa_Transaccion = 'Wst_43R' AND s.Xsa_FechaEnvio IS NOT NULL", oe.ID_Incidencia));

        // A third posting is rejected with the status-prefixed message and sends nothing new.
        Assert.False(oe.Afecta_Entrada());
        Assert.Equal("2 La orden de entrada ya fue afectada al inventario.", oe.Error_OrdenEntrada);
    }

    [Fact]
    public void Posted_outbound_order_sends_its_Wst_02R_to_the_partner_a_refused_one_stays_unposted()
    {
        ProcessesITests.Sesion(Db);
        string clave = TestDb.Unique("BOS");
        // A posted receipt with a reference supplies the stock lines that the outbound order draws
        // from.
        var oe = Recibo(Producto(clave), "Ref " + clave);
        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        // Ordered by detail id, so index 0 is the 10-unit line and index 1 the 5-unit line.
        var lineas = TestDb.Query(Db, "SELECT d.ID_OrdenEntradaDetalle FROM FHL_OrdenEntradaDetalle d JOIN FHL_OrdenEntrada o ON o.ID_OrdenEntrada = d.ID_OrdenEntrada"
            + " WHERE o.ID_Incidencia = @p0 ORDER BY 1", oe.ID_Incidencia).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])).ToArray();

        var os = Vacios(new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = "", ID_PersonaEntidad = 2, ID_PersonaUsuario = 1,
            ID_EntidadNegocioClienteOrigen = 1, ID_EntidadNegocioClienteDestino = 2, ID_Estatus = 1, Osa_Referencia = "" });
        // Starts with an empty reference so the first settlement is refused.
        Assert.True(os.GuardaOrdenSalida(), os.ErrorDesc);
        for (int i = 0; i < 2; i++)
        {
            // 8 - 4 * i gives 8 units from the 10-unit line and 4 from the 5-unit line, each
            // within that line's quantity; the detail id is reset to 0 so each pass adds a line.
            os.ID_OrdenSalidaDetalle = 0; os.ID_Producto = oe.ID_Producto; os.Osd_Cantidad = 8 - 4 * i; os.ID_OrdenEntradaDetalle = lineas[i]; os.Oda_Cantidad = 8 - 4 * i;
            // The save reports success as an "error" column equal to "0" in its first table.
            Assert.Equal("0", os.GuardaOrdenSalidaDetalle().Tables[0].Rows[0]["error"].ToString());
        }

        // as a program posts for FH_BOSTON: a transaction, the posting, then the message settles it
        Func<clsFHL_Prc_OrdenSalida> afecta = () =>
        {
            // A fresh object loaded only by ticket is built on every call, so the second attempt
            // does not inherit the refused attempt's state or transaction.
            var o = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = os.ID_Incidencia, ID_PersonaUsuario = 1 };
            Assert.True(o.BeginTransaction());
            var ds = o.Afecta_Salida();
            // The posting's outcome is in the last table of the returned set.
            Assert.Equal("0", ds.Tables[ds.Tables.Count - 1].Rows[0]["error"].ToString());
            return o;
        };
        var refused = afecta();
        Assert.False(refused.EnviaNotificacionBostonSalidaAfectada());   // no reference: the gateway refuses, the posting is rolled back
        Assert.Equal("La orden no trae referencia", refused.Error_OrdenSalida);
        // Status 1 in the table shows the refused message rolled back the posting made inside the
        // transaction.
        Assert.Equal("1", One("SELECT ID_Estatus FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", os.ID_Incidencia));

        os.Osa_Referencia = "Ref " + clave;
        Assert.True(os.GuardaOrdenSalida(), os.ErrorDesc);
        // After the reference is saved, the same sequence succeeds.
        Assert.True(afecta().EnviaNotificacionBostonSalidaAfectada());
        Assert.Equal("2", One("SELECT ID_Estatus FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", os.ID_Incidencia));
        string sent = Sent("MELVIFEN_Wst_02R", clave);
        Assert.Contains("<ID_Incidencia>" + os.ID_Incidencia + "</ID_Incidencia><Referencia>Ref " + clave + "</Referencia>", sent);
        Assert.Contains("<Partida><Prd_ClaveProducto>" + clave + "</Prd_ClaveProducto><Cantidad>8</Cantidad></Partida>"
            + "<Partida><Prd_ClaveProducto>" + clave + "</Prd_ClaveProducto><Cantidad>4</Cantidad></Partida>", sent);
        // Exactly one outgoing row has both a send date and a linked reply, so the refused attempt
        // left no settled row.
        Assert.Equal("1", One("SELECT COUNT(*) FROM MELVIFEN_XML_Saliente WHERE ID_Incidencia = @p0 AND Xsa_FechaEnvio IS NOT NULL AND ID_XML_Entrante IS NOT NULL", os.ID_Incidencia));

        // A posting outside any transaction is checked first for an already-posted order and
        // answers in the first table's Descripcion column.
        var twice = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Incidencia = os.ID_Incidencia, ID_PersonaUsuario = 1 }.Afecta_Salida();
        Assert.Equal("La orden de salida ya fue afectada.", twice.Tables[0].Rows[0]["Descripcion"].ToString());
    }
}
