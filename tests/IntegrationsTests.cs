/*
 * Runs the Dynamics AX integration classes against the AX connector and checks both sides of each
 * exchange. Each test seeds rows through TestDb, or queues connector answers with Filas, then
 * calls one class method. It then asserts on the calls recorded in Axapta2Class.Recibidos (method,
 * arguments and returned value) and on the rows written back to the local databases. Recibidos and
 * Datos are shared by all tests. Lookups therefore filter on values made unique by TestDb.Unique
 * rather than on call position. Tests that depend on the web session call ProcessesITests.Sesion
 * first, and those that format dates or times also set the es-MX culture.
 */
using System;
using System.Data;
using System.Linq;
using AxaptaCOMConnector;
using Wms_Classes;
using Xunit;

/// <summary>Dynamics AX jobs through their classes, against the AX connector stand-in.</summary>
public class IntegrationsTests
{
    /// <summary>The calls the stand-in received for Clase.Metodo carrying the given first argument.</summary>
    static AxaptaLlamada[] Recibido(string metodo, object primero)
    {
        // Recibidos doubles as the lock object, so the filter and the ToArray snapshot run while
        // no other holder of that lock can append. A null primero matches any first argument, and
        // calls with no arguments are always excluded. For example, Recibido("InsertPV", cliente)
        // returns only the header call made with this test's unique customer.
        lock (Axapta2Class.Recibidos)
            return Axapta2Class.Recibidos.Where(l => l.Metodo == metodo && l.Args.Length > 0 && (primero == null || Equals(l.Args[0], primero))).ToArray();
    }

    /// <summary>
    /// The customer is unique, so exactly one InsertPV call can match. The currency enum is
    /// expected to reach AX as its name, "USD", and the unused sixth argument arrives as null.
    /// </summary>
    [Fact]
    public void PedidoDeVenta_ValidaElControlYDaDeAltaCabeceraYLineas()
    {
        var ax = new clsMELVIFEN_AxDataAccess();
        string cliente = TestDb.Unique("C");
        string pv = ax.GeneraPedidoVentaCab(cliente, "REF-1", "DEP", clsMELVIFEN_AxDataAccess.Moneda.USD, "G1");
        Assert.StartsWith("PV-", pv);
        var alta = Recibido("InsertPV", cliente).Single();
        Assert.Equal(new object[] { cliente, "REF-1", "DEP", "USD", "G1", null }, alta.Args);
        // Creating the header also looks up the reference through findRefNL, so the control is
        // validated as part of the same call.
        Assert.True(Recibido("findRefNL", "REF-1").Any());

        // The line number comes back as a string, parsed here to prove it is a positive integer;
        // the update and delete then reuse that same value.
        string linea = ax.GeneraDetallePedidoVenta("1", pv, "INV", "REF-1", cliente, "100.50");
        Assert.True(int.Parse(linea) > 0);
        Assert.Equal("OK", ax.ActualizaDetallePedidoVenta(int.Parse(linea), 90.5f));
        Assert.Equal("OK", ax.BorraDetallePedidoVenta(linea));
    }

    /// <summary>
    /// Database name passed to Sesion and to TestDb.Query for the local rows these tests write and
    /// read.
    /// </summary>
    const string Db = "FH_TALRANO";

    /// <summary>Rows the stand-in answers for Clase.Metodo in this test: fields, then one array a row.</summary>
    static void Filas(string clave, string[] campos, params object[][] filas)
    {
        // Pairs each row array with the field names by position, so f[i] is the value of
        // campos[i], and keys each row case-insensitively. A row shorter than campos throws at
        // f[i]. For example, campos { "ItemId", "AccountNum" } with { c1, "601-001" } gives one
        // dictionary with ItemId=c1 and AccountNum="601-001".
        var l = filas.Select(f => campos.Select((c, i) => new { c, v = f[i] }).ToDictionary(x => x.c, x => x.v, StringComparer.OrdinalIgnoreCase)).ToList();
        // Takes the same lock as Recibido, so replacing a key's answer does not overlap a read of
        // the recorded calls. Assigning by key overwrites any rows queued earlier for the same
        // Clase.Metodo.
        lock (Axapta2Class.Recibidos) Axapta2Class.Datos[clave] = l;
    }

    [Fact]
    public void Conceptos_DeAxSeGuardanEnElCatalogoDeCuentas()
    {
        // actualizaConceptos needs the session opened by Sesion before it runs.
        ProcessesITests.Sesion(Db);
        string c1 = TestDb.Unique("CON"), c2 = TestDb.Unique("CON");
        Filas("DMS2AX.getListConcepGtos", new[] { "ItemId", "AccountNum" }, new object[] { c1, "601-001" }, new object[] { c2, "601-002" });
        new clsFHL_Ax_Gasto().actualizaConceptos();
        // The two concepts are matched by their unique descriptions, and ordering by account
        // number makes the expected sequence 601-001 then 601-002.
        var t = TestDb.Query("FH_DISTRIBUCION", "SELECT Ctc_NumeroCuenta, ID_PersonaUsuario FROM FHL_Contabilidad_Cat_Cuenta WHERE Ctc_Descripcion IN (@p0, @p1) ORDER BY Ctc_NumeroCuenta", c1, c2);
        Assert.Equal(new[] { "601-001", "601-002" }, t.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        // The saved rows carry user id 1 in ID_PersonaUsuario.
        Assert.Equal(1, Convert.ToInt32(t.Rows[0][1]));
    }

    [Fact]
    public void ProveedoresDeAx_SeGuardanComoOperadoresYSeConsultan()
    {
        ProcessesITests.Sesion(Db);
        string p1 = TestDb.Unique("P"), p2 = TestDb.Unique("P");
        // The first supplier name contains an apostrophe, so the save must carry the quote through
        // intact for the later read to match.
        Filas("DMS2AX.getListProv", new[] { "AccountNum", "Name" }, new object[] { p1, "Transportes O'Neil" }, new object[] { p2, "Otro" });
        new clsFHL_Ax_Gasto().actualizaProveedoresOperadores();
        // CargaDatos looks the operator up by ID_AxProveedor, so setting only that field selects
        // the one supplier saved above.
        var op = new clsMELVIFEN_AxOperador { ID_AxProveedor = p1 };
        var t = op.CargaDatos().Tables[0];
        Assert.Equal("Transportes O'Neil", t.Rows.Cast<DataRow>().Single()["AxPrv_Nombre"]);
        // The second supplier must also be stored exactly once.
        Assert.Single(TestDb.Query("FH_DISTRIBUCION", "SELECT 1 FROM MELVIFEN_Ax_Operador_Proveedor WHERE ID_AxProveedor = @p0", p2).Rows);
    }

    [Fact]
    public void PersonaFisica_CreaSuProveedorEnAx()
    {
        string nombre = TestDb.Unique("N");
        // The supplier data goes in as one pipe-separated string. The name, street, tax number and
        // remaining fields are read positionally from it. The returned account must parse to a
        // positive integer.
        string cuenta = new clsMELVIFEN_AxOperador().InsertarProveedor(nombre + "|Calle 1|555|556|OPE|MXN|RFC010101AAA|MX|EFE|64000|NL|Monterrey|www|a@b.c|811|812|IVA16|alias|es-mx|Monterrey|Calle 1");
        Assert.True(int.Parse(cuenta) > 0);
        // The supplier record reaches AX as an AxaptaRecord in the first argument, so the call is
        // found by the record's Name field rather than by a plain argument.
        var alta = Axapta2Class.Recibidos.ToArray().Single(l => l.Metodo == "InsertarProveedor" && l.Args[0] is AxaptaRecord r && Equals(r.get_field("Name"), nombre));
        var reg = (AxaptaRecord)alta.Args[0];
        Assert.Equal("VendTable", reg.Tabla);
        // The tax-number position in the input string is expected to land in the record's VATNum
        // field.
        Assert.Equal("RFC010101AAA", reg.get_field("VATNum"));
        Assert.Equal("Calle 1", reg.get_field("Street"));
    }

    [Fact]
    public void OrdenesDeCompraDeAx_SeExportanYSeConsultanEnWms()
    {
        ProcessesITests.Sesion(Db);
        // es-MX is set because the export formats the AX dates under the current culture.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        string prov = TestDb.Unique("PR"), oc1 = TestDb.Unique("OC"), oc2 = TestDb.Unique("OC");
        // Two purchase orders for the same unique supplier, with different status values, so both
        // must be exported whatever their status.
        Filas("AXNET_DAO.getListPOVend", new[] { "PurchId", "CreatedDate", "DeliveryDate", "InvoiceAccount", "PurchName", "PurchStatus" },
            new object[] { oc1, new DateTime(2026, 3, 4), new DateTime(2026, 3, 20), prov, "Fletes del Norte", 1 },
            new object[] { oc2, new DateTime(2026, 3, 5), new DateTime(2026, 3, 21), prov, "Fletes del Norte", 3 });
        // The constructor takes the company, an empty second argument and the supplier. The
        // company is then stored in Oc_Cuenta of each exported row.
        var oc = new clsMELVIFEN_Ax_OrdenCompra("EMP1", "", prov);
        oc.GetOrdenesCompraAX();
        // An empty ErrorAx means the AX read and the local save both ran without recording an
        // error.
        Assert.Equal("", oc.ErrorAx);
        var t = TestDb.Query(Db, "SELECT Oc_NuOrdenCompra, Oc_Cuenta, DATE_FORMAT(Oc_FechaAlta, '%Y-%m-%d') FROM MELVIFEN_Ax_OrdenCompra WHERE Oc_NuProveedor = @p0 ORDER BY Oc_NuOrdenCompra", prov);
        // The expected ids are sorted ordinally so they line up with the SQL ORDER BY on the order
        // number. Both ids share a prefix and differ only in their unique suffix.
        Assert.Equal(new[] { oc1, oc2 }.OrderBy(x => x, StringComparer.Ordinal), t.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        Assert.Equal("EMP1", t.Rows[0][1]);
        // The AX creation date is stored as Oc_FechaAlta, so its date part must survive the
        // culture set above.
        Assert.Contains(t.Rows.Cast<DataRow>(), r => r[0].ToString() == oc1 && r[2].ToString() == "2026-03-04");

        // The WMS query filters by supplier only and returns the two orders exported above in the
        // last table of the DataSet.
        var wms = new clsMELVIFEN_Ax_OrdenCompra { Oc_NumeroProveedor = prov }.GetOrdenesCompraWMS();
        Assert.Equal(2, wms.Tables[wms.Tables.Count - 1].Rows.Count);
    }

    [Fact]
    public void ProveedoresDeAx_SeListan()
    {
        string p1 = TestDb.Unique("V");
        // The AX field VatNum is expected to come back renamed as the RFC column.
        Filas("AXNET_DAO.getListVendTable", new[] { "AccountNum", "Name", "ProvType", "Archivos", "VatNum" }, new object[] { p1, "Vendedor", 2, 1, "VEN010101AAA" });
        var ds = new clsMELVIFEN_Ax_Proveedor("EMP1", "", "").GetProveedoresAX();
        var r = ds.Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(p1, r["AccountNum"]);
        Assert.Equal("VEN010101AAA", r["RFC"]);
        // An int expected value means the ProvType column must hold a boxed int, because
        // Assert.Equal compares it as an object.
        Assert.Equal(2, r["ProvType"]);
    }

    [Fact]
    public void ClientesAx_SeConsultanPorDescripcion()
    {
        string c = TestDb.Unique("CL");
        // The second row has a different account and a different name, so the lookup by
        // description must leave it out for Single to pass.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Ax_CustomerTable (AccountNum, Name) VALUES (@p0, @p1), (@p2, 'Otro')", c, "Cliente " + c, c + "X");
        var ds = new clsMELVIFEN_Ax_CustomerTable { BaseDeDatos = Db, Descripcion = "Cliente " + c }.ConsultaAx_CustomerTableADS();
        Assert.Equal(c, ds.Tables[0].Rows.Cast<DataRow>().Single()["AccountNum"]);
    }

    [Fact]
    public void FacturaDeProveedor_SeValidaEnAxSeRegistraUnaVezYSeConsulta()
    {
        ProcessesITests.Sesion(Db);
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        string fac = TestDb.Unique("F"), oc = TestDb.Unique("OC");
        var f = new clsMELVIFEN_Ax_Factura("PRV001", "", 0) { Fac_NoFactura = fac, Oc_Empresa = "EMP1" };
        // ValidaFactura returns an object whose Fac_Numero must echo the invoice number sent.
        Assert.Equal(fac, f.ValidaFactura().Fac_Numero);
        // AX receives the invoice and the supplier passed to the constructor, with the four unused
        // argument slots null.
        Assert.Equal(new object[] { fac, "PRV001", null, null, null, null }, Recibido("ValidaFactura", fac).Single().Args);

        // Amount, date, paths, folio and status must all be set before
        // GuardaDocumentos_OrdenCompra, because the later query reads amount and date back.
        f.Oc_NuOrdenCompra = oc; f.Fac_MontoFactura = 1160.5m; f.Fac_FechaFactura = new DateTime(2026, 3, 7);
        f.Fac_RutaPDF = "f.pdf"; f.Fac_RutaXML = "f.xml"; f.Fac_Folio = "A1"; f.ID_Estatus = 1;
        // An empty string means the first save succeeded.
        Assert.Equal("", f.GuardaDocumentos_OrdenCompra());
        // Saving the same invoice a second time returns a refusal message instead of adding a row.
        // This is what makes the Single in the next query hold.
        Assert.Contains("ya está registrada", f.GuardaDocumentos_OrdenCompra());

        // The documents are queried by purchase order alone, which must yield the single invoice
        // saved above.
        var r = new clsMELVIFEN_Ax_Factura { Oc_NuOrdenCompra = oc }.ConsultaDocumentos_OrdenCompra().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(fac, r["Fac_NoFactura"]);
        Assert.Equal(1160.5m, Convert.ToDecimal(r["Fac_MontoFactura"]));
        Assert.Equal(new DateTime(2026, 3, 7), Convert.ToDateTime(r["Fac_FechaFactura"]));
    }

    [Fact]
    public void ReporteFacturaRevision_JuntaOrdenesDeAxConSusFacturas()
    {
        ProcessesITests.Sesion(Db);
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        string prov = TestDb.Unique("PR"), oc = TestDb.Unique("OC"), fac = TestDb.Unique("F");
        Filas("AXNET_DAO.getListPOVend", new[] { "PurchId", "CreatedDate", "DeliveryDate", "InvoiceAccount", "PurchName", "PurchStatus" },
            new object[] { oc, new DateTime(2026, 3, 4), new DateTime(2026, 3, 20), prov, "Fletes del Norte", 3 });
        // The invoice is saved locally for the same supplier and order as the queued AX purchase
        // order, so the report can join the two.
        new clsMELVIFEN_Ax_Factura(prov, "", 0) { Fac_NoFactura = fac, Oc_NuOrdenCompra = oc, Fac_MontoFactura = 99m, ID_Estatus = 1 }.GuardaDocumentos_OrdenCompra();

        var rep = new clsMELVIFEN_Ax_OrdenCompra("EMP1", "", prov);
        rep.GeneraDatos_OrdenCompra_Reporte();
        // GeneraDatos_OrdenCompra_Reporte leaves its result in the web session under lst_ReporteAX
        // rather than returning it. It relies on the session set up at the start of the test.
        var r = ((DataSet)System.Web.HttpContext.Current.Session["lst_ReporteAX"]).Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(oc, r["Oc_NuOrdenCompra"]);
        // The single joined row shows the order with its status description and the saved invoice
        // number.
        Assert.Equal("Facturado", r["Oc_EstatusDesc"]);
        Assert.Equal(fac, r["Oc_NoFactura"]);
        // None of these three values is seeded by this test, and Oc_Importe does not carry the
        // invoice amount of 99. They come from the connector's answers. The decimal literal also
        // requires the column to hold a decimal.
        Assert.Equal(1250m, r["Oc_Importe"]);
        Assert.Equal("601-001", r["Oc_CuentaContable"]);
        Assert.Equal("Fletes", r["Oc_Concepto"]);
    }

    [Fact]
    public void LineasDeOrdenDeCompra_SeLeenDeAx()
    {
        string oc = TestDb.Unique("OC");
        // The detail class is nested in clsMELVIFEN_Ax_OrdenCompra and is built from the order
        // number and the company.
        var ds = new clsMELVIFEN_Ax_OrdenCompra.clsMELVIFEN_Ax_OrdenCompraDetalle(oc, "EMP1").GetOrdenesCompraAXDetalle();
        // Exactly one getListPOLines call must be made for this order.
        Assert.Single(Recibido("getListPOLines", oc));
        var t = ds.Tables[ds.Tables.Count - 1];
        Assert.Equal(2, t.Rows.Count);
        Assert.Equal("Flete", t.Rows[0]["Ocd_DescripcionProducto"]);
        // The expected value is a double, so Ocd_ImporteTotalSinIVA must hold a boxed double for
        // this object comparison to pass.
        Assert.Equal(1000.0, t.Rows[0]["Ocd_ImporteTotalSinIVA"]);
    }

    /// <summary>A ticket of the given entity in FH_DISTRIBUCION (its database: FH_TALRANO).</summary>
    static string Ticket(int entidad)
    {
        // Inserts the ticket with only its id and its entity. The entity id decides which path the
        // send methods take, as the refused tickets later show.
        string t = TestDb.Unique("T");
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, ID_PersonaEntidad) VALUES (@p0, @p1)", t, entidad);
        return t;
    }

    [Fact]
    public void GastosDeViaje_SeEnvianAAxYSeMarcanEnviados()
    {
        ProcessesITests.Sesion(Db);
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        // Entity 2899 is the one whose expenses are accepted. The same flow with entity 2 is
        // refused at the end of the test.
        string t = Ticket(2899), item = TestDb.Unique("IT");
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO FHL_Contabilidad_Cat_Cuenta (Ctc_NumeroCuenta, Ctc_Descripcion) VALUES ('601-009', @p0)", item);
        // Reads back the generated ID_Cuenta of the concept just inserted and uses it as
        // ID_Concepto on the expense rows.
        long concepto = Convert.ToInt64(TestDb.Query("FH_DISTRIBUCION", "SELECT ID_Cuenta FROM FHL_Contabilidad_Cat_Cuenta WHERE Ctc_Descripcion = @p0", item).Rows[0][0]);
        // The kilometre readings give the expected KMRecorrido: 1090 minus 1000 is 90.
        TestDb.Query(Db, "INSERT INTO FHL_GastoViaje (ID_Incidencia, Gav_FechaSalida, Gav_FechaLlegada, VendAccount, Ciudad_Origen, Ciudad_Destino, Unidad, KMInicial, KMFinal) " +
            "VALUES (@p0, '2026-03-02 07:30', '2026-03-03 18:15', 'PRV001', 'Monterrey', 'Saltillo', 'ECO-12', 1000, 1090)", t);
        // Two expense rows on the same ticket and concept (350 with 56 tax, and 120 with 0 tax),
        // both in status 1 and record status 302.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_IngresoEgreso (ID_Incidencia, ID_Concepto, ID_Estatus, ID_EstatusRegistro, Ieg_Importe, Ieg_Iva) VALUES (@p0, @p1, 1, 302, 350.00, 56), (@p0, @p1, 1, 302, 120.00, 0)", t, concepto);

        var g = new clsFHL_Ax_Gasto(t) { BaseDeDatos = Db, ID_PersonaUsuario = 1 };
        // The result message is passed as the assertion message, so a failure shows why the send
        // was refused.
        Assert.True(g.enviaGastosAxPorTicket(), g.MensajeDeResultado);

        // Recibido(…, null) accepts any first argument. The header record is then picked by Folio,
        // which holds the ticket id.
        var cab = (AxaptaRecord)Recibido("InsertCompGtos", null).Select(l => l.Args[0]).OfType<AxaptaRecord>().Single(r => Equals(r.get_field("Folio"), t));
        Assert.Equal("CajaCReemGtosTable", cab.Tabla);
        // Under es-MX the arrival date reaches AX as day/month/year text.
        Assert.Equal("03/03/2026", cab.get_field("Fecha_Llegada"));
        Assert.Equal("90", cab.get_field("KMRecorrido"));
        var llamada = Recibido("InsertCompGtos", null).Single(l => l.Args[0] is AxaptaRecord r && Equals(r.get_field("Folio"), t));
        Assert.Equal(new object[] { "07:30", "18:15" }, new[] { llamada.Args[1], llamada.Args[2] }); // departure, then arrival time
        // One line call per expense row, each carrying the ticket id as its first argument.
        var lineas = Axapta2Class.Recibidos.ToArray().Where(l => l.Metodo == "InsertCompGtosLines" && Equals(l.Args[0], t)).ToArray();
        Assert.Equal(2, lineas.Length);
        // The concept's description, not its numeric id, is what reaches AX as the item, with tax
        // group IVA16 beside it.
        Assert.Equal(item, lineas[0].Args[3]);
        Assert.Equal("IVA16", lineas[0].Args[4]);

        var e = TestDb.Query(Db, "SELECT ID_Estatus, Ieg_AxRecID, Ieg_AxRecIDPadre, Ieg_FechaEnvioAxapta FROM MELVIFEN_IngresoEgreso WHERE ID_Incidencia = @p0 ORDER BY ID_IngresoEgreso", t);
        // After the send, every expense row on the ticket must have status 405, a positive AX
        // record id and a send date.
        Assert.All(e.Rows.Cast<DataRow>(), r => { Assert.Equal(405, Convert.ToInt32(r[0])); Assert.True(Convert.ToInt64(r[1]) > 0); Assert.False(r[3] is DBNull); });
        // The first local row stores the value the connector returned for the first line call,
        // which ties each row to its AX line.
        Assert.Equal(lineas[0].Respuesta, Convert.ToInt32(e.Rows[0][1]));
        // Both rows store the same parent record id.
        Assert.Equal(Convert.ToInt64(e.Rows[0][2]), Convert.ToInt64(e.Rows[1][2]));

        var otro = new clsFHL_Ax_Gasto(Ticket(2)) { BaseDeDatos = Db };
        // A ticket of entity 2 is refused, and the refusal must leave a non-empty explanation.
        Assert.False(otro.enviaGastosAxPorTicket());
        Assert.NotEqual("", otro.MensajeDeResultado);
    }

    [Fact]
    public void SolicitudDeDeposito_SeEnviaAAxYSeConsulta()
    {
        ProcessesITests.Sesion(Db);
        string t = Ticket(2899);
        // The deposit request row supplies the vendor account, total and unit that
        // generaSolicitudDeposito sends.
        TestDb.Query(Db, "INSERT INTO FHL_Gastos_SolicitudDeposito (ID_Incidencia, ID_PersonaOperador, CuentaContable, TotalSolicitudDeposito, EcoUnidad) VALUES (@p0, 7, 'PRV001', 1500.00, 'ECO-12')", t);
        var g = new clsFHL_Ax_Gasto(t);
        Assert.True(g.generaSolicitudDeposito(), g.MensajeDeResultado);
        // The request reaches AX as a SolicitudDepCheqTable record, found by its Folio equal to
        // the ticket id.
        var sol = Recibido("InsertSolicitud", null).Select(l => l.Args[0]).OfType<AxaptaRecord>().Single(r => Equals(r.get_field("Folio"), t));
        Assert.Equal("SolicitudDepCheqTable", sol.Tabla);
        Assert.Equal("PRV001", sol.get_field("VendAccount"));
        // The concept text is fixed by the class and does not come from the seeded row.
        Assert.Equal("Deposito por Viaje Foraneo", sol.get_field("Concepto"));

        var r = new clsFHL_Ax_Gasto(t) { BaseDeDatos = Db }.Consulta_Gastos_SolicitudDeposito().Tables[0].Rows.Cast<DataRow>().Single();
        // The id kept in ID_SolicitudDepositoSistemaContable after the send must match the id
        // stored on the local row. Its status stays 1.
        Assert.Equal(g.ID_SolicitudDepositoSistemaContable, Convert.ToInt32(r["ID_SolicitudDepositoSistemaContable"]));
        Assert.Equal(1, Convert.ToInt32(r["ID_Estatus"]));

        // a ticket with no request is refused before AX is called
        var sin = new clsFHL_Ax_Gasto(Ticket(2899));
        Assert.False(sin.generaSolicitudDeposito());
        // The refusal message names an active manifest.
        Assert.Contains("Manifiesto activo", sin.MensajeDeResultado);
    }

    [Fact]
    public void GuiaDeEmbarque_SeEnviaAAxConSusControles()
    {
        ProcessesITests.Sesion(Db);
        // Entity 2921 is the one whose guides are accepted. A ticket of entity 2899 is refused at
        // the end of the test.
        string t = Ticket(2921), guia = TestDb.Unique("G");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_OrdenSalidaGuia (ID_Incidencia, No_Guia, Factura, ClaveCliente, Destino, Gui_Fecha) VALUES (@p0, @p1, 'FAC-9', 'CLI-1', 'DIR01', '2026-03-09 16:45')", t, guia);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_OrdenSalidaRelacionControles (ID_Incidencia, Referencia, Pedimento, Aduana, Peso, Bultos, Alto, Largo, Ancho) VALUES " +
            "(@p0, 'REF-A', 6001234, '240', 12.5, 3, 1, 2, 3), (@p0, 'REF-B', 6001235, '240', 8, 1, 1, 1, 1)", t);

        var g = new clsMELVIFEN_Prc_Guia_NL(t);
        Assert.True(g.enviaGuiaAxPorTicket(), g.MensajeDeResultado);

        var cab = Recibido("InsertGuia", guia).Single();
        // The guide date reaches AX split in two: the date part with midnight time, and the time
        // as "16:45" text.
        Assert.Equal(new object[] { guia, "FAC-9", "CLI-1", "DIR01", new DateTime(2026, 3, 9), "16:45" }, cab.Args);
        var det = Axapta2Class.Recibidos.ToArray().Where(l => l.Metodo == "InsertGDetalle" && l.Args[0] is AxaptaRecord r && Equals(r.get_field("No_Guia"), guia))
            .Select(l => (AxaptaRecord)l.Args[0]).ToArray();
        // One InsertGDetalle call per control row, in insertion order, found by the guide number
        // inside each record.
        Assert.Equal(new[] { "REF-A", "REF-B" }, det.Select(r => r.get_field("Referencia")));
        // The numeric pedimento stored locally reaches AX as text.
        Assert.Equal("6001234", det[0].get_field("Pedimento"));

        // The value AX returned for the header call is saved as Gui_AxRecID.
        Assert.Equal(cab.Respuesta, Convert.ToInt32(TestDb.Query(Db, "SELECT Gui_AxRecID FROM MELVIFEN_OrdenSalidaGuia WHERE ID_Incidencia = @p0", t).Rows[0][0]));
        // Both control rows must have an AX record id and a send date after the send.
        var c = TestDb.Query(Db, "SELECT Osc_AxRecID FROM MELVIFEN_OrdenSalidaRelacionControles WHERE ID_Incidencia = @p0 AND Osc_FechaEnvioAx IS NOT NULL", t);
        Assert.Equal(2, c.Rows.Count);
        // Once every control of the ticket is marked as sent, debeEnviarControles reports nothing
        // left to send.
        Assert.False(g.debeEnviarControles());

        // sent again: the header and the lines already in AX are updated, the lines with their data
        int recDet = (int)Axapta2Class.Recibidos.ToArray().First(l => l.Metodo == "InsertGDetalle" && l.Args[0] is AxaptaRecord r && Equals(r.get_field("No_Guia"), guia)).Respuesta;
        Assert.True(new clsMELVIFEN_Prc_Guia_NL(t).enviaGuiaAxPorTicket());
        // On the resend, the stored record id of the first line travels as the second argument,
        // which marks the call as an update of that AX line.
        var act = Axapta2Class.Recibidos.ToArray().Where(l => l.Metodo == "InsertGDetalle" && Equals(l.Args[1], recDet)).Single();
        Assert.Equal("REF-A", ((AxaptaRecord)act.Args[0]).get_field("Referencia"));

        // another entity's ticket is refused with code 4
        var otro = new clsMELVIFEN_Prc_Guia_NL(Ticket(2899));
        Assert.False(otro.enviaGuiaAxPorTicket());
        Assert.Contains("No se implementado", otro.MensajeDeResultado);
    }

    [Fact]
    public void Controles_SeBuscanEnAxYElEnvioPorTicketNoEstaTerminado()
    {
        ProcessesITests.Sesion(Db);
        string control = TestDb.Unique("CTL");
        // The reference is padded with spaces. The findRefNL check below expects the trimmed
        // control, so the class trims it before calling AX.
        var info = new clsMELVIFEN_Ax_Controles { Referencia = " " + control + " " }.obtieneInformacionDeControl();
        var r = info.Tables[0].Rows.Cast<DataRow>().Single();
        // Aduana and Bultos come back as text columns, hence the string expectations.
        Assert.Equal("240", r["Aduana"]);
        Assert.Equal("3", r["Bultos"]);
        Assert.Single(Recibido("findRefNL", control));

        // entity 2921's send reads the ticket's controls, then stops: the AX call was never written (code 5)
        string t = Ticket(2921);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_OrdenSalidaRelacionControles (ID_Incidencia, Referencia, Pedimento, Aduana, Peso, Bultos) VALUES (@p0, 'REF-A', 6001234, '240', 12.5, 3)", t);
        var env = new clsMELVIFEN_Ax_Controles(t);
        Assert.False(env.enviaControlesAxPorTicket());
        // The error code is read from the Error column of the first row of the last table in
        // Resultado.
        Assert.Equal(5, Convert.ToInt32(env.Resultado.Tables[env.Resultado.Tables.Count - 1].Rows[0]["Error"]));
    }

    [Fact]
    public void AyudantesGenericos_LeenYEscribenEnAxYDejanBitacora()
    {
        var ax = new clsMELVIFEN_AxDataAccess();
        string reg = TestDb.Unique("R");
        // Escribe builds a record of the named table from the paired field and value arrays, then
        // returns the call's outcome as the text "True".
        Assert.Equal("True", ax.Escribe("DMS2AX", "InsertRegistro", "MiTabla", new[] { "Campo1", "Campo2" }, new[] { reg, "v2" }));
        var esc = Recibido("InsertRegistro", null).Select(l => (AxaptaRecord)l.Args[0]).Single(r => Equals(r.get_field("Campo1"), reg));
        Assert.Equal("MiTabla", esc.Tabla);
        // The tax groups come back in this order under the taxItemGroup column.
        Assert.Equal(new[] { "IVA16", "IVA0" }, ax.ObtieneTaxGroup().Tables[0].Rows.Cast<DataRow>().Select(r => r["taxItemGroup"].ToString()));
        // GetData returns the answer for the given Clase.Metodo as a table. getListProv yields two
        // rows here.
        Assert.Equal(2, ax.GetData("DMS2AX", "getListProv").Tables[0].Rows.Count);
        Assert.Equal("OK", ax.EliminaDetalleGastos(77));
        // The padded invoice number is trimmed before the call, so the recorded first argument is
        // "F-1". Last() picks the newest such call, since other tests may search the same value.
        Assert.Equal("OK", ax.ConsultaFactura("DMS2AX", "BuscaFactura", " F-1 "));
        Assert.Equal(new object[] { "F-1", null, null, null, null, null }, Recibido("BuscaFactura", "F-1").Last().Args);

        string linea = TestDb.Unique("BIT");
        // bitacora appends the text to a log file named after today's date.
        clsMELVIFEN_AxDataAccess.bitacora(linea);
        // The folder path is built from today's year, month and day, ending in a yyyyMMdd.txt
        // file, so the test reads the same file bitacora wrote.
        string archivo = System.IO.Path.Combine("c:\\tmp\\Bitacora\\SistemaContable\\" + DateTime.Today.ToString("yyyy") + "\\" + DateTime.Today.ToString("MM") + "\\" + DateTime.Today.ToString("dd") + "\\" + DateTime.Today.ToString("yyyyMMdd") + ".txt");
        // Each logged entry appears after a "| " separator.
        Assert.Contains("| " + linea, System.IO.File.ReadAllText(archivo));
    }

    [Fact]
    public void DireccionesDeEntregaDeAx_YProveedoresDeWms()
    {
        ProcessesITests.Sesion(Db);
        string cli = TestDb.Unique("CLI");
        // Delivery addresses are fetched from AX for the customer key, with one lookupDestinos
        // call per request.
        var dirs = new clsMELVIFEN_Prc_Guia_NL { ClaveCliente = cli }.obtieneDireccionesDeEntrega();
        Assert.Equal(new[] { "DIR01", "DIR02" }, dirs.Tables[0].Rows.Cast<DataRow>().Select(r => r["Codigo_Direccion"].ToString()));
        Assert.Single(Recibido("lookupDestinos", cli));

        // A random company id between 100000 and 999999998 keeps this test's supplier row apart
        // from rows left by earlier runs, since ConsultaProveedoresWMS filters by company only.
        int empresa = new Random().Next(100000, 999999999);
        TestDb.Query("Expediente", "INSERT INTO Ax_Proveedores (Prov_ID_Empresa, Prov_Numero, Prov_Nombre) VALUES (@p0, 'PRV001', 'Transportes Uno')", empresa);
        var p = new clsMELVIFEN_Ax_Proveedor("EMP1", "", "") { Prov_ID_Empresa = empresa };
        Assert.Equal("PRV001", p.ConsultaProveedoresWMS().Tables[0].Rows.Cast<DataRow>().Single()["Prov_Numero"]);
    }
}
