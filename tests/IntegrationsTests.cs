using System;
using System.Data;
using System.Linq;
using AxaptaCOMConnector;
using Wms_Classes;
using Xunit;

/// <summary>Dynamics AX jobs (issue 17) through their classes, against the AX connector stand-in.</summary>
public class IntegrationsTests
{
    /// <summary>The calls the stand-in received for Clase.Metodo carrying the given first argument.</summary>
    static AxaptaLlamada[] Recibido(string metodo, object primero)
    {
        lock (Axapta2Class.Recibidos)
            return Axapta2Class.Recibidos.Where(l => l.Metodo == metodo && l.Args.Length > 0 && Equals(l.Args[0], primero)).ToArray();
    }

    [Fact]
    public void PedidoDeVenta_ValidaElControlYDaDeAltaCabeceraYLineas()
    {
        var ax = new clsMELVIFEN_AxDataAccess();
        string cliente = TestDb.Unique("C");
        string pv = ax.GeneraPedidoVentaCab(cliente, "REF-1", "DEP", clsMELVIFEN_AxDataAccess.Moneda.USD, "G1");
        Assert.StartsWith("PV-", pv);
        var alta = Recibido("InsertPV", cliente).Single();
        Assert.Equal(new object[] { cliente, "REF-1", "DEP", "USD", "G1", null }, alta.Args);
        Assert.True(Recibido("findRefNL", "REF-1").Any());

        string linea = ax.GeneraDetallePedidoVenta("1", pv, "INV", "REF-1", cliente, "100.50");
        Assert.True(int.Parse(linea) > 0);
        Assert.Equal("OK", ax.ActualizaDetallePedidoVenta(int.Parse(linea), 90.5f));
        Assert.Equal("OK", ax.BorraDetallePedidoVenta(linea));
    }

    const string Db = "FH_TALRANO";

    /// <summary>Rows the stand-in answers for Clase.Metodo in this test: fields, then one array a row.</summary>
    static void Filas(string clave, string[] campos, params object[][] filas)
    {
        var l = filas.Select(f => campos.Select((c, i) => new { c, v = f[i] }).ToDictionary(x => x.c, x => x.v, StringComparer.OrdinalIgnoreCase)).ToList();
        lock (Axapta2Class.Recibidos) Axapta2Class.Datos[clave] = l;
    }

    [Fact]
    public void Conceptos_DeAxSeGuardanEnElCatalogoDeCuentas()
    {
        ProcessesITests.Sesion(Db);
        string c1 = TestDb.Unique("CON"), c2 = TestDb.Unique("CON");
        Filas("DMS2AX.getListConcepGtos", new[] { "ItemId", "AccountNum" }, new object[] { c1, "601-001" }, new object[] { c2, "601-002" });
        new clsFHL_Ax_Gasto().actualizaConceptos();
        var t = TestDb.Query("FH_DISTRIBUCION", "SELECT Ctc_NumeroCuenta, ID_PersonaUsuario FROM FHL_Contabilidad_Cat_Cuenta WHERE Ctc_Descripcion IN (@p0, @p1) ORDER BY Ctc_NumeroCuenta", c1, c2);
        Assert.Equal(new[] { "601-001", "601-002" }, t.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        Assert.Equal(1, Convert.ToInt32(t.Rows[0][1]));
    }

    [Fact]
    public void ProveedoresDeAx_SeGuardanComoOperadoresYSeConsultan()
    {
        ProcessesITests.Sesion(Db);
        string p1 = TestDb.Unique("P"), p2 = TestDb.Unique("P");
        Filas("DMS2AX.getListProv", new[] { "AccountNum", "Name" }, new object[] { p1, "Transportes O'Neil" }, new object[] { p2, "Otro" });
        new clsFHL_Ax_Gasto().actualizaProveedoresOperadores();
        var op = new clsMELVIFEN_AxOperador { ID_AxProveedor = p1 };
        var t = op.CargaDatos().Tables[0];
        Assert.Equal("Transportes O'Neil", t.Rows.Cast<DataRow>().Single()["AxPrv_Nombre"]);
        Assert.Single(TestDb.Query("FH_DISTRIBUCION", "SELECT 1 FROM MELVIFEN_Ax_Operador_Proveedor WHERE ID_AxProveedor = @p0", p2).Rows);
    }

    [Fact]
    public void PersonaFisica_CreaSuProveedorEnAx()
    {
        string nombre = TestDb.Unique("N");
        string cuenta = new clsMELVIFEN_AxOperador().InsertarProveedor(nombre + "|Calle 1|555|556|OPE|MXN|RFC010101AAA|MX|EFE|64000|NL|Monterrey|www|a@b.c|811|812|IVA16|alias|es-mx|Monterrey|Calle 1");
        Assert.StartsWith("PRV", cuenta);
        var alta = Axapta2Class.Recibidos.ToArray().Single(l => l.Metodo == "InsertarProveedor" && l.Args[0] is AxaptaRecord r && Equals(r.get_field("Name"), nombre));
        var reg = (AxaptaRecord)alta.Args[0];
        Assert.Equal("VendTable", reg.Tabla);
        Assert.Equal("RFC010101AAA", reg.get_field("VATNum"));
        Assert.Equal("Calle 1", reg.get_field("Street"));
    }

    [Fact]
    public void OrdenesDeCompraDeAx_SeExportanYSeConsultanEnWms()
    {
        ProcessesITests.Sesion(Db);
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        string prov = TestDb.Unique("PR"), oc1 = TestDb.Unique("OC"), oc2 = TestDb.Unique("OC");
        Filas("AXNET_DAO.getListPOVend", new[] { "PurchId", "CreatedDate", "DeliveryDate", "InvoiceAccount", "PurchName", "PurchStatus" },
            new object[] { oc1, new DateTime(2026, 3, 4), new DateTime(2026, 3, 20), prov, "Fletes del Norte", 1 },
            new object[] { oc2, new DateTime(2026, 3, 5), new DateTime(2026, 3, 21), prov, "Fletes del Norte", 3 });
        var oc = new clsMELVIFEN_Ax_OrdenCompra("EMP1", "", prov);
        oc.GetOrdenesCompraAX();
        Assert.Equal("", oc.ErrorAx);
        var t = TestDb.Query(Db, "SELECT Oc_NuOrdenCompra, Oc_Cuenta, DATE_FORMAT(Oc_FechaAlta, '%Y-%m-%d') FROM MELVIFEN_Ax_OrdenCompra WHERE Oc_NuProveedor = @p0 ORDER BY Oc_NuOrdenCompra", prov);
        Assert.Equal(new[] { oc1, oc2 }.OrderBy(x => x, StringComparer.Ordinal), t.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        Assert.Equal("EMP1", t.Rows[0][1]);
        Assert.Contains(t.Rows.Cast<DataRow>(), r => r[0].ToString() == oc1 && r[2].ToString() == "2026-03-04");

        var wms = new clsMELVIFEN_Ax_OrdenCompra { Oc_NumeroProveedor = prov }.GetOrdenesCompraWMS();
        Assert.Equal(2, wms.Tables[wms.Tables.Count - 1].Rows.Count);
    }

    [Fact]
    public void ProveedoresDeAx_SeListan()
    {
        string p1 = TestDb.Unique("V");
        Filas("AXNET_DAO.getListVendTable", new[] { "AccountNum", "Name", "ProvType", "Archivos", "VatNum" }, new object[] { p1, "Vendedor", 2, 1, "VEN010101AAA" });
        var ds = new clsMELVIFEN_Ax_Proveedor("EMP1", "", "").GetProveedoresAX();
        var r = ds.Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(p1, r["AccountNum"]);
        Assert.Equal("VEN010101AAA", r["RFC"]);
        Assert.Equal(2, r["ProvType"]);
    }

    [Fact]
    public void ClientesAx_SeConsultanPorDescripcion()
    {
        string c = TestDb.Unique("CL");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Ax_CustomerTable (AccountNum, Name) VALUES (@p0, @p1), (@p2, 'Otro')", c, "Cliente " + c, c + "X");
        var ds = new clsMELVIFEN_Ax_CustomerTable { BaseDeDatos = Db, Descripcion = "Cliente " + c }.ConsultaAx_CustomerTableADS();
        Assert.Equal(c, ds.Tables[0].Rows.Cast<DataRow>().Single()["AccountNum"]);
    }
}
