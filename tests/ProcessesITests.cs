using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Xunit;

/// <summary>Process classes (issue 14): receipts, outbound orders, production, manifests, ... through their public classes.</summary>
public class ProcessesITests
{
    const string Db = "FH_TALRANO";

    /// <summary>The pages run these classes with Session["sBase"] set to the account database: the same here.</summary>
    internal static void Sesion(string db)
    {
        // Mono switches the process to the web configuration when System.Web starts; outside a web server that finds no
        // settings, so the test keeps the program's own configuration (App.config) as a page's Web.config would give it.
        var cfg = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
        var propio = cfg.GetValue(null);
        var ctx = new HttpContext(new HttpRequest("", "http://127.0.0.1/wms/", ""), new HttpResponse(new StringWriter()));
        var items = new SessionStateItemCollection();
        SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("t", items,
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        HttpContext.Current = ctx;
        cfg.SetValue(null, propio);
        HttpContext.Current.Session["sBase"] = db;
        HttpContext.Current.Session["ID_Persona"] = "1";
    }

    /// <summary>The pages fill every text property from their text boxes (""): the same here for what the test leaves unset.</summary>
    static T Vacios<T>(T o)
    {
        foreach (var pr in typeof(T).GetProperties())
            if (pr.PropertyType == typeof(string) && pr.CanWrite && pr.CanRead && pr.GetIndexParameters().Length == 0 && pr.GetValue(o) == null)
                pr.SetValue(o, "");
        return o;
    }

    static int Producto() => new Random().Next(100000, 999999999);

    /// <summary>Makes a receipt with two lines of product p (qty 10 and 5) and returns the class after saving.</summary>
    static clsFHL_prc_OrdenEntrada Recibo(int p, string referencia)
    {
        var oe = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = "", ID_Procedimiento = 1, ID_PersonaEntidad = 2,
            ID_PersonaUsuario = 1, ID_Estatus = 1, Oen_Referencia = referencia };
        Vacios(oe);
        Assert.True(oe.GuardaOrdenEntrada(), oe.Error_OrdenEntrada);
        foreach (var (qty, tarima) in new[] { (10m, "T1"), (5m, "T2") })
        {
            oe.ID_OrdenEntradaDetalle = 0;
            oe.ID_Producto = p; oe.ID_Almacen = 1; oe.ID_Localidad = "A-01";
            oe.Oed_CantidadAsn = (float)qty; oe.Oed_CantidadRecibida = (float)qty; oe.Oed_Tarima = tarima;
            Assert.True(oe.GuardaOrdenEntradaDetalle(), oe.Error_OrdenEntrada);
        }
        return oe;
    }

    [Fact]
    public void Receipt_with_two_lines_is_saved_posted_and_shows_in_stock_posting_twice_is_refused()
    {
        Sesion(Db);
        int p = Producto();
        string r = TestDb.Unique("REC");
        var oe = Recibo(p, r);
        Assert.StartsWith("OE", oe.ID_Incidencia);

        var cab = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, Oen_Referencia = r, FechaInicio = "", FechaTermino = "" }.ConsultaOrdenesEntrada();
        Assert.Equal(oe.ID_Incidencia, cab.Tables[0].Rows[0]["ID_Incidencia"]);
        var det = new clsFHL_prc_OrdenEntrada { BasedeDatos = Db, ID_Incidencia = oe.ID_Incidencia, ClaveProducto = "0", Oed_Tarima = "" }.ConsultaOrdenEntradaDetalle(true);
        Assert.Equal(2, det.Tables[0].Rows.Count);

        Assert.True(oe.Afecta_Entrada(), oe.Error_OrdenEntrada);
        var stock = new clsFHL_Prc_OrdenSalida { BasedeDatos = Db, ID_Producto = p, ID_Almacen = 1 }.Existencia();
        Assert.Equal(15m, Convert.ToDecimal(stock.Tables[0].Rows[0]["Existencia"]));

        Assert.False(oe.Afecta_Entrada());
        Assert.Contains("ya fue afectada", oe.Error_OrdenEntrada);
    }
}
