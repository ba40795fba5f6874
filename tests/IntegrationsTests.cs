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
}
