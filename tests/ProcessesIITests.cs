using System;
using System.Data;
using System.Linq;
using Xunit;

/// <summary>Processes II (issue 15): each job through its own class, on data made here, against the stand-in.</summary>
public class ProcessesIITests
{
    const string Db = "FH_RENVEVEL";

    static DataTable Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1];
    static void Ticket(string id, string referencia = null, int entidad = 0) =>
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, Inc_Referencia, ID_PersonaEntidad) VALUES (@p0, @p1, @p2)", id, referencia, entidad);

    [Fact]
    public void AsignacionPresupuesto_saves_loads_lists_changes_status_and_deletes()
    {
        int proc = new Random().Next(100000, 900000);
        var a = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_Procedimiento = proc, ID_PersonaUsuario = 5, ID_Estatus = 1,
            Apr_FechaInicio = new DateTime(2024, 1, 1), Apr_FechaTermino = new DateTime(2024, 6, 30), Apr_MontoAsignado = 1500.5f, ID_Vehiculo = 7 };
        DataRow r = Last(a.GuardaAsignacionPresupuesto()).Rows[0];
        Assert.Equal(0, Convert.ToInt32(r["Error"]));
        int id = Convert.ToInt32(r["ID_AsignacionPresupuesto"]);
        a.ID_AsignacionPresupuesto = 0;
        a.Apr_MontoAsignado = 900f;
        Last(a.GuardaAsignacionPresupuesto());

        var b = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_AsignacionPresupuesto = id };
        Assert.True(b.CargaAsignacionPresupuesto());
        Assert.Equal(proc, b.ID_Procedimiento);
        Assert.Equal(1500.5f, b.Apr_MontoAsignado);
        Assert.Equal(new DateTime(2024, 6, 30), b.Apr_FechaTermino);

        var list = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_Procedimiento = proc,
            Apr_FechaInicio = new DateTime(2024, 3, 1), Apr_FechaTermino = new DateTime(2024, 3, 31) };
        Assert.Equal(2, list.CargaGrid().Tables[0].Rows.Count);

        b.ID_Estatus = 2;
        b.CambiaEstadoAsignacionPresupuesto();
        Assert.Equal(2, Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Estatus FROM MELVIFEN_AsignacionPresupuesto WHERE ID_AsignacionPresupuesto = @p0", id).Rows[0][0]));
        b.EliminaAsignacionPresupuesto();
        Assert.Single(list.CargaGrid().Tables[0].Rows);

        a.ID_AsignacionPresupuesto = 0;
        a.Apr_FechaTermino = new DateTime(2023, 1, 1);
        r = Last(a.GuardaAsignacionPresupuesto()).Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Contains("periodo", r["ErrorDesc"].ToString());
    }

    [Fact]
    public void IngresoEgreso_saves_lists_changes_status_and_keeps_amounts_on_the_AX_update()
    {
        string t = TestDb.Unique("IE");
        Ticket(t, t);
        var ie = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t, ID_Concepto = 4, ID_PersonaRegistra = 9,
            Ieg_Cantidad = 2, Ieg_PrecioUnitario = 50, Ieg_Importe = 100, Ieg_Iva = 16, Ieg_ImporteConIva = 116, ID_IngresoEgresoTipo = 2,
            Ieg_FechaGasto = new DateTime(2024, 5, 1, 10, 30, 0) };
        Assert.True(ie.GuardaIngresoEgreso(), ie.MensajeDeResultado);
        int id1 = Convert.ToInt32(Last(ie.Resultado).Rows[0]["ID_IngresoEgreso"]);
        ie.Ieg_Importe = 40; ie.Ieg_ImporteConIva = 46.4f;
        Assert.True(ie.GuardaIngresoEgreso());

        var q = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t };
        var rows = q.ConsultaIngresoEgreso().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        Assert.Equal("Egreso", rows.Rows[0]["Iet_Descripcion"]);
        Assert.Equal(140m, Convert.ToDecimal(q.ConsultaIncidenciaInfo().Tables[0].Rows[0]["Importe"]));
        Assert.Equal(2, q.ConsultaIngresoEgresoTipo().Tables[0].Rows.Count);

        // what clsFHL_Ax_Gasto sends after the AX post: status, RecIDs and the send date, no amounts
        var ax = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t, ID_IngresoEgreso = id1, ID_Estatus = 405,
            Ieg_AxRecID = 5637144576, Ieg_AxRecIDPadre = 77, Ieg_FechaEnvioAxapta = "20240502 08:00:00.123" };
        Assert.True(ax.GuardaIngresoEgreso(), ax.MensajeDeResultado);
        DataRow s = TestDb.Query(Db, "SELECT * FROM MELVIFEN_IngresoEgreso WHERE ID_IngresoEgreso = @p0", id1).Rows[0];
        Assert.Equal(100m, s["Ieg_Importe"]);
        Assert.Equal(5637144576L, s["Ieg_AxRecID"]);
        Assert.Equal(405, s["ID_Estatus"]);

        ax.Ieg_AxConsecutivoPV = 12345678; ax.Ieg_AxNoInventario = 3; ax.Ieg_AxNoLinea = 1; ax.Ieg_AxSigAsiento = 87654321;
        Assert.True(ax.ActualizaDatosAxIngresoEgreso());
        Assert.Equal(12345678L, TestDb.Query(Db, "SELECT Ieg_AxConsecutivoPV FROM MELVIFEN_IngresoEgreso WHERE ID_IngresoEgreso = @p0", id1).Rows[0][0]);

        ax.ID_Estatus = 2;
        Assert.True(ax.cambiaEstatusIngresoEgreso());
        Assert.Single(q.ConsultaIngresoEgreso().Tables[0].Rows);
        Assert.Single(q.ConsultaInactivosPorTicket().Tables[0].Rows);

        var bad = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t };
        Assert.False(bad.GuardaIngresoEgreso());
        Assert.Equal("Faltan el ticket o el concepto.", bad.MensajeDeResultado);
        ax.ID_IngresoEgreso = -5;
        Assert.False(ax.cambiaEstatusIngresoEgreso());
    }

    [Fact]
    public void Facturacion_reports_the_lines_of_a_ticket_grouped_and_by_reference()
    {
        string t = TestDb.Unique("FA"), r = TestDb.Unique("Ref");
        Ticket(t, r);
        foreach (var imp in new[] { 10f, 30f })
            new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t, ID_Concepto = 1, Ieg_Importe = imp }.GuardaIngresoEgreso();
        var f = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t };
        DateTime ini = DateTime.Today.AddDays(-1), fin = DateTime.Today.AddDays(1);
        Assert.Equal(2, f.ConsultaIngresoEgresoParaEnvio(clsMELVIFEN_Prc_IngresoEgreso.TipoOperacion.Calculo, ini, fin, "").Tables[0].Rows.Count);
        Assert.Equal(40m, f.ConsultaIngresoEgresoParaEnvio(clsMELVIFEN_Prc_IngresoEgreso.TipoOperacion.Agrupado, ini, fin, null).Tables[0].Rows[0]["Ieg_Importe"]);
        Assert.True(f.MELVIFEN_RTP_Facturacion_Std(ini, fin, r));
        Assert.Equal(2, f.Resultado.Tables[0].Rows.Count);
        Assert.Equal(2, f.ConsultaPendientesxEnviar(ini, fin, r).Tables[0].Rows.Count);
        DataRow c = f.ConsultaCruceCompartivo(ini.ToString("dd/MM/yyyy"), fin.ToString("dd/MM/yyyy"), r).Tables[0].Rows[0];
        Assert.Equal(40m, c["Facturado"]);
        var reg = new clsMELVIFEN_RegistroIngresoEgreso { BasedeDatos = Db, Ticket = t };
        Assert.Equal(2, reg.CalculoRegistroCobros().Tables[0].Rows.Count);
    }
}
