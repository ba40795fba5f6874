/*
 * Checks the EDI X12 945 output built by clsMELVIFEN_EDI_Writer, plus the packing and invoicing
 * classes that work on the same outbound orders. Orden seeds a destination address, an order
 * header and two detail lines for a fresh ticket. The writer must then be driven in order: load
 * from the ticket, save (which assigns ID_Edi_945), then write the text file named after the
 * ticket and that id. The manifest test runs the same chain once per ticket listed in a manifest.
 * The packing and invoicing tests reuse Orden for their order data.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>EDI X12 945 of an outbound order through clsMELVIFEN_EDI_Writer.</summary>
public class IntegrationsTestsEdi
{
    /// <summary>
    /// Database holding the orders and the 945 tables. Manifests are read from FH_DISTRIBUCION
    /// instead.
    /// </summary>
    const string Db = "FH_TALRANO";

    /// <summary>An outbound order (ticket) with two lines, addressed to Av. Juarez 100, Guadalajara, JA 44100, MEX.</summary>
    internal static string Orden(string po)
    {
        string t = TestDb.Unique("OS");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_Numero, End_Ciudad, End_Estado, End_CP, ID_Pais) " +
            "VALUES (1, 'Av. Juarez', '100', 'GUADALAJARA', 'JA', '44100', 'MEX'); " +
            "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Orden, Osa_Referencia, Osa_FechaEmbarque, Osa_Guia, Osa_Peso, Osa_Bultos, Osa_ContactoEntrega, ID_EntidadNegocioDireccionDestino) " +
            "VALUES (@p0, @p1, @p2, '2026-04-06 10:00', 'GUIA-77', 125.5, 4, 'Tienda Centro', LAST_INSERT_ID())", t, "ORD-" + t, po);
        TestDb.Query(Db, "INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad, Osd_Lote) " +
            "SELECT ID_OrdenSalida, ID_Incidencia, 5001, 10, 'L-1' FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0 UNION ALL " +
            "SELECT ID_OrdenSalida, ID_Incidencia, 5002, 3, 'L-2' FROM FHL_OrdenSalida WHERE ID_Incidencia = @p0", t);
        return t;
    }

    [Fact]
    public void Edi945_SeCargaDeLaOrdenSeGuardaYElArchivoTieneSusSegmentos()
    {
        ProcessesITests.Sesion(Db);
        string po = TestDb.Unique("PO"), t = Orden(po);
        var w = new clsMELVIFEN_EDI_Writer { BaseDeDatos = Db, ID_Incidencia = t, ID_PersonaUsuario = 1 };
        // Each step returns false with a message on failure. Save must come before generaTxt
        // because the file name and control numbers use ID_Edi_945.
        Assert.True(w.Edi_945_CargaDesdeIncidencia(), w.MensajeDeResultado);
        Assert.True(w.Edi_945_Guarda(), w.MensajeDeResultado);
        Assert.True(w.generaTxt(), w.MensajeDeResultado);

        // The file name joins the ticket id and the saved 945 id.
        string archivo = "c:\\tmp\\Edi945\\Edi_945_" + t + "_" + w.ID_Edi_945 + ".txt";
        // Segments end in "~" plus CRLF. RemoveEmptyEntries drops the empty piece after the final
        // terminator.
        string[] seg = File.ReadAllText(archivo).Split(new[] { "~\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        Assert.StartsWith("ISA*00*", seg[0]);
        Assert.Contains(seg, s => s == "ST*945*0001");
        // W06 carries "ORD-" plus the ticket as order number, the ship date as yyyyMMdd, the
        // ticket, and ends with the purchase order.
        Assert.Contains(seg, s => s.StartsWith("W06*F*ORD-" + t + "*20260406*" + t) && s.EndsWith("*" + po));
        // One LX loop per detail line, so two.
        Assert.Equal(2, seg.Count(s => s.StartsWith("LX*")));
        // The product id appears zero-padded to twelve digits and plain, with the ordered quantity
        // 10 shown twice.
        Assert.Contains(seg, s => s.StartsWith("W12*CC*10*10*0*EA*000000005001*VN*5001"));
        Assert.Contains(seg, s => s == "N9*LT*L-2");
        Assert.Contains(seg, s => s.StartsWith("W03*13*125.5*KG"));
        // The interchange control number is the 945 id padded to nine digits; an id of 42 gives
        // 000000042.
        Assert.Contains(seg, s => s.StartsWith("IEA*1*" + w.ID_Edi_945.ToString("000000000")));
        // ST to SE inclusive excludes ISA and GS at the start and GE and IEA at the end, hence
        // Length minus 4. SE sits third from last.
        Assert.Equal("SE*" + (seg.Length - 4) + "*0001", seg[seg.Length - 3]); // segments from ST to SE

        // The save stores one detail row per order line, and the purchase order in the header's
        // W06 column.
        Assert.Equal(2, Convert.ToInt32(TestDb.Query(Db, "SELECT COUNT(*) FROM MELVIFEN_Edi_945_Detalle WHERE ID_Edi_945 = @p0", w.ID_Edi_945).Rows[0][0]));
        Assert.Equal(po, TestDb.Query(Db, "SELECT Edi_945_W0606 FROM MELVIFEN_Edi_945 WHERE ID_Edi_945 = @p0", w.ID_Edi_945).Rows[0][0]);

        // an unknown ticket is refused
        var x = new clsMELVIFEN_EDI_Writer { BaseDeDatos = Db, ID_Incidencia = TestDb.Unique("NO"), ID_PersonaUsuario = 1 };
        // A ticket with no order cannot be loaded.
        Assert.False(x.Edi_945_CargaDesdeIncidencia());
    }

    [Fact]
    public void Edi945_PorManifiesto_GeneraUnArchivoPorOrden()
    {
        ProcessesITests.Sesion(Db);
        string m = TestDb.Unique("MAN"), o1 = Orden("P1"), o2 = Orden("P2");
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_Manifiesto (ID_Incidencia) VALUES (@p0)", m);
        // Each manifest line points at one ticket together with its database name and sequence,
        // which is how the writer knows where to load each order from.
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_ManifiestoDetalle (ID_Manifiesto, ID_IncidenciaTicket, Mad_BaseDatos, Mad_Secuencia) " +
            "SELECT ID_Manifiesto, @p1, @p3, 1 FROM FHL_Manifiesto WHERE ID_Incidencia = @p0 UNION ALL SELECT ID_Manifiesto, @p2, @p3, 2 FROM FHL_Manifiesto WHERE ID_Incidencia = @p0", m, o1, o2, Db);
        var w = new clsMELVIFEN_EDI_Writer { ID_IncidenciaManifiesto = m };
        Assert.True(w.Edi_945_GeneraDesdeManifiesto(), w.MensajeDeResultado);
        // The message reports how many 945 transactions were produced.
        Assert.Equal("2 transacciones EDI - 945 generadas.", w.MensajeDeResultado);
        foreach (var o in new[] { o1, o2 })
        {
            var id = TestDb.Query(Db, "SELECT ID_Edi_945 FROM MELVIFEN_Edi_945 WHERE ID_Incidencia = @p0", o);
            Assert.Single(id.Rows); // the trial save was rolled back
            Assert.Contains("W06*F*ORD-" + o, File.ReadAllText("c:\\tmp\\Edi945\\Edi_945_" + o + "_" + id.Rows[0][0] + ".txt"));
        }
        // A manifest that does not exist yields false.
        Assert.False(new clsMELVIFEN_EDI_Writer { ID_IncidenciaManifiesto = TestDb.Unique("NO") }.Edi_945_GeneraDesdeManifiesto());
    }

    [Fact]
    public void Empaque_GuardaPaquetesYSusLineasSinPasarDeLoPedido()
    {
        string t = Orden(TestDb.Unique("PO"));
        var e = new Wms_Classes.clsMELVIFEN_Prc_Empaque { BasedeDatos = Db, id_incidencia = t, ID_PersonaUsuario = 1, NEmpaque = "CAJA-1", ID_Estatus = 1, ID_TipoCaja = 2 };
        // The store name comes from the order's delivery contact, as seeded by Orden.
        Assert.Equal("Tienda Centro", e.CargaTiendas().Tables[0].Rows[0]["Tienda"]);
        var g = e.GuardaEmpaque().Tables[0].Rows[0];
        Assert.Equal(0, Convert.ToInt32(g["Error"]));
        // The first save returns the new package id. Setting it on the object turns the next
        // GuardaEmpaque into an update, so no second package is added, as CargaEmpaque confirms
        // below.
        e.id_OrdenSalidaDetalleEmpaque = Convert.ToInt32(g["ID_OrdenSalidaDetalleEmpaque"]);
        Assert.Equal(0, Convert.ToInt32(e.GuardaEmpaque().Tables[0].Rows[0]["Error"])); // saved again with its id: an update

        e.id_producto = 5001; e.cantidad = 6; e.id_procesado = 1;
        // Packs 6 of the 10 ordered units of product 5001 into the package.
        Assert.Equal(0, Convert.ToInt32(e.GuardaDetalleEmpaque().Tables[0].Rows[0]["Error"]));
        e.cantidad = 5; // only 4 of 10 left
        // With 6 of 10 already packed, 5 more exceeds what was ordered. The request is refused
        // with a message in ErrorDesc, and the package keeps only the 6.
        Assert.Contains("excede", e.GuardaDetalleEmpaque().Tables[0].Rows[0]["ErrorDesc"].ToString());

        Assert.Equal(6m, Convert.ToDecimal(e.CargaDetalleEmpaque().Tables[0].Rows.Cast<DataRow>().Single()["Cantidad"]));
        // The product list reports how much of each product is already packed.
        var prod = e.CargaProducto().Tables[0].Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["ID_Producto"]) == 5001);
        Assert.Equal(6m, Convert.ToDecimal(prod["Empacado"]));
        Assert.Single(e.CargaEmpaque().Tables[0].Rows);
        // Four packing types are expected, none of them seeded by this test.
        Assert.Equal(4, e.CargaTipoEmpaque().Tables[0].Rows.Count);
    }

    [Fact]
    public void Facturacion_GuardaElPedidoDeVentaYReportaPorDestino()
    {
        string pv = TestDb.Unique("PV");
        var f = new Wms_Classes.clsMELVIFEN_Prc_Facturacion { DataBase = Db, ConsecutivoPV = pv, NoInventario = "INV-1", ID_Departamento = 3, ID_Moneda = "USD", Referencia = "REF-1", ID_RecID = 5001 };
        // The pedido de venta is saved under its unique consecutive number, with the currency
        // stored as given.
        Assert.True(f.GuardaPedidoVenta(), f.MensajeDeResultado);
        Assert.Equal("USD", TestDb.Query(Db, "SELECT ID_Moneda FROM MELVIFEN_PedidoVentaCab WHERE Pvc_ConsecutivoPV = @p0", pv).Rows[0][0]);
        // Without a consecutive number and the other header fields, the save is refused.
        Assert.False(new Wms_Classes.clsMELVIFEN_Prc_Facturacion { DataBase = Db, ID_Moneda = "USD" }.GuardaPedidoVenta());

        string t = Orden(TestDb.Unique("PO")), destino = TestDb.Unique("Tienda ");
        // A unique contact name makes the order's destination identifiable among other rows in the
        // report.
        TestDb.Query(Db, "UPDATE FHL_OrdenSalida SET Osa_ContactoEntrega = @p1 WHERE ID_Incidencia = @p0", t, destino);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_IngresoEgreso (ID_Incidencia, ID_Concepto, ID_Estatus, Ieg_Importe, Ieg_Iva, Ieg_ImporteConIva) VALUES (@p0, 1, 1, 100, 16, 116)", t);
        // The report covers the window from yesterday to tomorrow and groups amounts by
        // destination. The seeded tax-inclusive amount of 116 must come through for this
        // destination.
        var r = new Wms_Classes.clsMELVIFEN_Prc_Facturacion { DataBase = Db, FechaInicio = DateTime.Today.AddDays(-1), FechaTermino = DateTime.Today.AddDays(1) }
            .consultaFacturacionDestinos().Tables[0].Rows.Cast<DataRow>().Single(x => x["Destino"].ToString() == destino);
        Assert.Equal(116m, Convert.ToDecimal(r["ImporteConIva"]));
        var c = new Wms_Classes.clsMELVIFEN_Prc_Facturacion { DataBase = Db, Referencia = "", FechaInicio = DateTime.Today.AddDays(-1), FechaTermino = DateTime.Today.AddDays(1) };
        // The calculation succeeds with an empty reference over the same window.
        Assert.True(c.GeneraCalculo(), c.MensajeDeResultado);
    }

    [Fact]
    public void Facturacion_GuardaLaReferenciaTalCualTrasGenerarElCalculo()
    {
        string pv = TestDb.Unique("PV");
        var f = new Wms_Classes.clsMELVIFEN_Prc_Facturacion { DataBase = Db, ConsecutivoPV = pv, NoInventario = "INV-1", ID_Departamento = 3, ID_Moneda = "USD", Referencia = "REF-1", ID_RecID = 5001,
            FechaInicio = DateTime.Today.AddDays(-1), FechaTermino = DateTime.Today.AddDays(1) };
        // GeneraCalculo runs first on the same object, and its result is ignored. The save
        // afterwards must still store the reference exactly as given, "REF-1".
        f.GeneraCalculo();
        Assert.True(f.GuardaPedidoVenta(), f.MensajeDeResultado);
        Assert.Equal("REF-1", TestDb.Query(Db, "SELECT Pvc_Referencia FROM MELVIFEN_PedidoVentaCab WHERE Pvc_ConsecutivoPV = @p0", pv).Rows[0][0]);
    }
}
