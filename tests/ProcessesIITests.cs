/*
 * Integration tests that each drive one data class of FH_RENVEVEL through save, load, list, status
 * change and delete. Each test inserts its own rows, keyed by TestDb.Unique values or random ids,
 * so repeated or parallel runs find only their own data. Most checks read the class's returned
 * DataSet. Last picks the final table, where the saves put their Error / ErrorDesc row, and other
 * checks query the tables directly through TestDb.Query. Some tests seed FH_ADS, FH_DISTRIBUCION
 * or FH_TALRANO to check lookups that cross databases. Methods that read the web session run
 * between Session and a finally block that resets HttpContext.Current.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Xunit;

/// <summary>Each job through its own class, on data made here, against the stand-in.</summary>
public class ProcessesIITests
{
    /// <summary>
    /// The database every class under test is pointed at unless a test seeds another one.
    /// </summary>
    const string Db = "FH_RENVEVEL";

    /// <summary>
    /// The saves report their result in the last table, after any data tables; this throws if the
    /// DataSet has no tables.
    /// </summary>
    static DataTable Last(DataSet ds) => ds.Tables[ds.Tables.Count - 1];
    /// <summary>Runs a save on a thread whose culture writes a comma as the decimal separator.</summary>
    static DataSet ConComaDecimal(Func<DataSet> guarda)
    {
        // The caller's culture is saved and restored in finally, even when the save throws, so
        // later tests on this thread keep their formatting; under es-ES, 123456.78 is written as
        // "123456,78".
        var cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
        try { return guarda(); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = cultura; }
    }
    /// <summary>
    /// The reference defaults to null and the entity to 0, so Ticket(t) inserts a bare ticket.
    /// </summary>
    static void Ticket(string id, string referencia = null, int entidad = 0) =>
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, Inc_Referencia, ID_PersonaEntidad) VALUES (@p0, @p1, @p2)", id, referencia, entidad);

    [Fact]
    public void AsignacionPresupuesto_saves_loads_lists_changes_status_and_deletes()
    {
        // A random procedure id, from 100000 to 899999, scopes the later CargaGrid list to this
        // test's two rows.
        int proc = new Random().Next(100000, 900000);
        var a = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_Procedimiento = proc, ID_PersonaUsuario = 5, ID_Estatus = 1,
            Apr_FechaInicio = new DateTime(2024, 1, 1), Apr_FechaTermino = new DateTime(2024, 6, 30), Apr_MontoAsignado = 1500.5f, ID_Vehiculo = 7 };
        // A successful save returns Error 0 and the new id in the last table.
        DataRow r = Last(a.GuardaAsignacionPresupuesto()).Rows[0];
        Assert.Equal(0, Convert.ToInt32(r["Error"]));
        int id = Convert.ToInt32(r["ID_AsignacionPresupuesto"]);
        // Resetting the id to 0 makes the next save a second record with an amount of 900; the
        // list below counts both.
        a.ID_AsignacionPresupuesto = 0;
        a.Apr_MontoAsignado = 900f;
        Last(a.GuardaAsignacionPresupuesto());

        var b = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_AsignacionPresupuesto = id };
        // b is loaded by the first record's id, so it carries the first amount of 1500.5 and not
        // 900.
        Assert.True(b.CargaAsignacionPresupuesto());
        Assert.Equal(proc, b.ID_Procedimiento);
        Assert.Equal(1500.5f, b.Apr_MontoAsignado);
        Assert.Equal(new DateTime(2024, 6, 30), b.Apr_FechaTermino);

        var list = new clsMELVIFEN_Prc_AsignacionPresupuesto { BasedeDatos = Db, ID_Procedimiento = proc,
            Apr_FechaInicio = new DateTime(2024, 3, 1), Apr_FechaTermino = new DateTime(2024, 3, 31) };
        // The list window lies inside both records' start-to-end period, so both records are
        // returned.
        Assert.Equal(2, list.CargaGrid().Tables[0].Rows.Count);

        b.ID_Estatus = 2;
        // The new status is checked in the table directly, since the call's result is not read.
        b.CambiaEstadoAsignacionPresupuesto();
        Assert.Equal(2, Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Estatus FROM MELVIFEN_AsignacionPresupuesto WHERE ID_AsignacionPresupuesto = @p0", id).Rows[0][0]));
        b.EliminaAsignacionPresupuesto();
        // After the delete the same list returns only the other record.
        Assert.Single(list.CargaGrid().Tables[0].Rows);

        a.ID_AsignacionPresupuesto = 0;
        // An end date earlier than the start date is rejected with Error 1 and a message
        // mentioning "periodo".
        a.Apr_FechaTermino = new DateTime(2023, 1, 1);
        r = Last(a.GuardaAsignacionPresupuesto()).Rows[0];
        Assert.Equal(1, Convert.ToInt32(r["Error"]));
        Assert.Contains("periodo", r["ErrorDesc"].ToString());
    }

    [Fact]
    public void IngresoEgreso_saves_lists_changes_status_and_keeps_amounts_on_the_AX_update()
    {
        string t = TestDb.Unique("IE");
        // The ticket uses its own id as its reference.
        Ticket(t, t);
        var ie = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t, ID_Concepto = 4, ID_PersonaRegistra = 9,
            Ieg_Cantidad = 2, Ieg_PrecioUnitario = 50, Ieg_Importe = 100, Ieg_Iva = 16, Ieg_ImporteConIva = 116, ID_IngresoEgresoTipo = 2,
            Ieg_FechaGasto = new DateTime(2024, 5, 1, 10, 30, 0) };
        Assert.True(ie.GuardaIngresoEgreso(), ie.MensajeDeResultado);
        // The new id comes from the last table of Resultado.
        int id1 = Convert.ToInt32(Last(ie.Resultado).Rows[0]["ID_IngresoEgreso"]);
        ie.Ieg_Importe = 40; ie.Ieg_ImporteConIva = 46.4f;
        // The second save adds another row rather than changing id1; the two rows' amounts, 100
        // and 40, add up to the 140 checked below.
        Assert.True(ie.GuardaIngresoEgreso());

        var q = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t };
        var rows = q.ConsultaIngresoEgreso().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // The first row is described as "Egreso", matching ID_IngresoEgresoTipo 2.
        Assert.Equal("Egreso", rows.Rows[0]["Iet_Descripcion"]);
        // The ticket total is 100 + 40 = 140.
        Assert.Equal(140m, Convert.ToDecimal(q.ConsultaIncidenciaInfo().Tables[0].Rows[0]["Importe"]));
        Assert.Equal(2, q.ConsultaIngresoEgresoTipo().Tables[0].Rows.Count);

        // what clsFHL_Ax_Gasto sends after the AX post: status, RecIDs and the send date, no amounts
        var ax = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t, ID_IngresoEgreso = id1, ID_Estatus = 405,
            Ieg_AxRecID = 5637144576, Ieg_AxRecIDPadre = 77, Ieg_FechaEnvioAxapta = "20240502 08:00:00.123" };
        Assert.True(ax.GuardaIngresoEgreso(), ax.MensajeDeResultado);
        DataRow s = TestDb.Query(Db, "SELECT * FROM MELVIFEN_IngresoEgreso WHERE ID_IngresoEgreso = @p0", id1).Rows[0];
        // Even though the update object carries no amounts, the stored amount of id1 stays 100.
        Assert.Equal(100m, s["Ieg_Importe"]);
        // This RecID is larger than int.MaxValue, so it has to round-trip as a long.
        Assert.Equal(5637144576L, s["Ieg_AxRecID"]);
        Assert.Equal(405, s["ID_Estatus"]);

        ax.Ieg_AxConsecutivoPV = 12345678; ax.Ieg_AxNoInventario = 3; ax.Ieg_AxNoLinea = 1; ax.Ieg_AxSigAsiento = 87654321;
        // The further AX fields are stored by their own method; the consecutive number is then
        // read back from the table.
        Assert.True(ax.ActualizaDatosAxIngresoEgreso());
        Assert.Equal(12345678L, TestDb.Query(Db, "SELECT Ieg_AxConsecutivoPV FROM MELVIFEN_IngresoEgreso WHERE ID_IngresoEgreso = @p0", id1).Rows[0][0]);

        ax.ID_Estatus = 2;
        // Status 2 takes the row out of the active list and into the inactive one, leaving one of
        // each.
        Assert.True(ax.cambiaEstatusIngresoEgreso());
        Assert.Single(q.ConsultaIngresoEgreso().Tables[0].Rows);
        Assert.Single(q.ConsultaInactivosPorTicket().Tables[0].Rows);

        var bad = new clsMELVIFEN_Prc_IngresoEgreso { BasedeDatos = Db, ID_Incidencia = t };
        // A ticket without a concept is refused before any write, with the message below.
        Assert.False(bad.GuardaIngresoEgreso());
        Assert.Equal("Faltan el ticket o el concepto.", bad.MensajeDeResultado);
        ax.ID_IngresoEgreso = -5;
        // A nonexistent negative id makes the status change report failure.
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
        // The window runs from yesterday to tomorrow, so rows saved during this run fall inside
        // it.
        DateTime ini = DateTime.Today.AddDays(-1), fin = DateTime.Today.AddDays(1);
        // The detailed calculation lists both lines, whether the reference filter is "" here or
        // null below.
        Assert.Equal(2, f.ConsultaIngresoEgresoParaEnvio(clsMELVIFEN_Prc_IngresoEgreso.TipoOperacion.Calculo, ini, fin, "").Tables[0].Rows.Count);
        // The grouped view sums the two lines into one row: 10 + 30 = 40.
        Assert.Equal(40m, f.ConsultaIngresoEgresoParaEnvio(clsMELVIFEN_Prc_IngresoEgreso.TipoOperacion.Agrupado, ini, fin, null).Tables[0].Rows[0]["Ieg_Importe"]);
        // The standard billing report is filtered by the ticket's reference r.
        Assert.True(f.MELVIFEN_RTP_Facturacion_Std(ini, fin, r));
        Assert.Equal(2, f.Resultado.Tables[0].Rows.Count);
        Assert.Equal(2, f.ConsultaPendientesxEnviar(ini, fin, r).Tables[0].Rows.Count);
        // The comparison query takes its dates as dd/MM/yyyy text.
        DataRow c = f.ConsultaCruceCompartivo(ini.ToString("dd/MM/yyyy"), fin.ToString("dd/MM/yyyy"), r).Tables[0].Rows[0];
        Assert.Equal(40m, c["Facturado"]);
        // The charge register is keyed by the Ticket property instead of ID_Incidencia.
        var reg = new clsMELVIFEN_RegistroIngresoEgreso { BasedeDatos = Db, Ticket = t };
        Assert.Equal(2, reg.CalculoRegistroCobros().Tables[0].Rows.Count);
    }

    /// <summary>The web session the classes read (sBase, ID_Persona), as a page would hold it.</summary>
    static void Session(string sBase, int idPersona) => TestDb.Session(sBase)["ID_Persona"] = idPersona;

    [Fact]
    public void Inventario_opens_a_count_scans_saves_the_order_and_closes()
    {
        string r = TestDb.Unique("INV");
        // Both database properties are set to Db, since the class has two.
        var inv = new clsMELVIFEN_Prc_Inventario { DataBase = Db, BasedeDatos = Db, ReferenciaInventario = r, TipoInventario = 2 };
        Assert.True(inv.Generaconteo(), inv.MensajeDeResultado);
        // A second open count for the same reference is refused while the first one stays open.
        Assert.False(inv.Generaconteo());
        Assert.StartsWith("Ya hay un conteo abierto", inv.MensajeDeResultado);

        inv.ID_Almacen = 1; inv.ID_Localidad = "A-01"; inv.ID_Producto = 55; inv.Inv_Serie = ""; inv.Inv_Lote = "L1";
        Assert.True(inv.GeneraconteoDetalle());
        // The same product, location and lot is scanned twice, then product 56 is saved; the
        // header below totals these as 2 lines and 3 pieces.
        Assert.True(inv.GeneraconteoDetalle());
        inv.ID_Producto = 56;
        Assert.True(inv.GuardaOrdenInventarioDetalle(), inv.MensajeDeResultado);
        // The count assigns its own ticket, prefixed "INV".
        string ticket = inv.ID_Incidencia;
        Assert.StartsWith("INV", ticket);

        DataRow cab = inv.ConsultaInventario().Tables[0].Rows[0];
        Assert.Equal(2L, Convert.ToInt64(cab["Partidas"]));
        Assert.Equal(3m, cab["Piezas"]);
        Assert.Equal(ticket, inv.CargaOrdenInventario().Tables[0].Rows[0]["ID_Incidencia"]);
        Assert.Equal(2, inv.CargaOrdenInventarioDetalle().Tables[0].Rows.Count);

        inv.FechaInicio = new DateTime(2024, 2, 3, 9, 15, 0); inv.ID_Estatus = 1; inv.ID_PersonaUsuario = 8;
        Assert.True(inv.GuardaOrdenInventario(), inv.MensajeDeResultado);
        // The start date is stored with its time of day, not truncated to the date.
        Assert.Equal(new DateTime(2024, 2, 3, 9, 15, 0), TestDb.Query(Db, "SELECT Inv_FechaInicio FROM MELVIFEN_InventarioConteo WHERE ID_Incidencia = @p0", ticket).Rows[0][0]);

        Assert.True(inv.Cierraconteo(), inv.MensajeDeResultado);
        // Closing an already-closed count fails.
        Assert.False(inv.Cierraconteo());
        inv.ID_Incidencia = "";
        // With the ticket cleared there is no open count to scan into.
        Assert.False(inv.GeneraconteoDetalle());
        Assert.StartsWith("No hay un conteo abierto", inv.MensajeDeResultado);
        // a new order (no ticket yet) gets its ticket back
        var orden = new clsMELVIFEN_Prc_Inventario { DataBase = Db, ReferenciaInventario = TestDb.Unique("INO"), ID_Incidencia = "", ID_Almacen = 3 };
        Assert.True(orden.GuardaOrdenInventario(), orden.MensajeDeResultado);
        Assert.StartsWith("INV", orden.ID_Incidencia);
    }

    [Fact]
    public void IncidenciaRelacion_links_lists_and_cancels_with_both_classes()
    {
        // Parent p and children h1 and h2 are unique tickets, so the grid counts only these links.
        string p = TestDb.Unique("RP"), h1 = TestDb.Unique("RH"), h2 = TestDb.Unique("RH");
        var rel = new clsMELVIFEN_IncidenciaRelacion { BasedeDatos = Db, ID_Incidencia = p, ID_IncidenciaHijo = h1, ID_Persona = 3 };
        Assert.Equal(0, Convert.ToInt32(Last(rel.GuardaIncidenciaRelacion()).Rows[0]["Error"]));
        // Saving the same parent–child pair again is refused with the message checked here.
        Assert.Equal("Los tickets ya están relacionados.", Last(rel.GuardaIncidenciaRelacion()).Rows[0]["ErrorDesc"]);
        // The second class names its fields BaseDatos and ID_PersonaUsuario; it links the same
        // parent to h2.
        var fhl = new cls_FHL_Prc_IncidenciaRelacion { BaseDatos = Db, ID_Incidencia = p, ID_IncidenciaHijo = h2, ID_PersonaUsuario = 3 };
        fhl.agregaRelacion();
        // The grid shows the link made by each class, giving 2 rows.
        Assert.Equal(2, rel.CargaGrid().Tables[0].Rows.Count);
        rel.CancelaIncidenciaRelacion();
        fhl.eliminaRelacion();
        // After one class cancels and the other deletes, the second class's query shows no links.
        Assert.Empty(fhl.IncidenciaRelacionConsulta().Tables[0].Rows);
    }

    [Fact]
    public void Incidencia_lookups_processes_and_detail_follow_the_ticket_to_its_database()
    {
        string t = TestDb.Unique("TK");
        // The random entity id, from 700000 to 799999, keeps the seeded entity apart from others.
        int ent = new Random().Next(700000, 799999);
        // The entity row in FH_ADS points to Db as its database, and the ticket in FH_DISTRIBUCION
        // carries the entity and process 12; the lookups below are expected to return these
        // values.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_BaseDatos, ID_AxClienteContable) VALUES (@p0, @p1, @p2, @p3)", ent, t, Db, "CLI-" + t);
        TestDb.Query("FH_DISTRIBUCION", "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, ID_PersonaEntidad, ID_Proceso) VALUES (@p0, @p1, 12)", t, ent);
        Ticket(t);
        var inc = new clsMELVIFEN_Incidencia(t);
        Assert.Equal(ent, inc.ID_PersonaEntidad());
        Assert.Equal(12, inc.ID_ProcesoIniciado());
        Assert.Equal(Db, inc.Pem_BaseDatos());
        Assert.Equal("CLI-" + t, inc.ClaveClienteContable());
        // An unknown ticket yields -1 as its entity.
        Assert.Equal(-1, new clsMELVIFEN_Incidencia(t + "x").ID_PersonaEntidad());

        var ap = new clsMELVIFEN_AgregaProceso { BasedeDatos = Db, ID_Incidencia = t, ID_Proceso = 4, ID_PersonaUsuario = 2 };
        Assert.Equal(0, Convert.ToInt32(Last(ap.AgregaProceso()).Rows[0]["Error"]));
        ap.ID_Proceso = 5; ap.AgregaProceso();
        // Process 5 is added a second time and refused.
        Assert.Equal("El ticket ya tiene ese proceso.", Last(ap.AgregaProceso()).Rows[0]["ErrorDesc"]);

        var det = new clsMELVIFEN_IncidenciaDetalle { ID_Incidencia = t };
        // The ticket's detail lists its two processes, 4 and 5.
        Assert.Equal(2, det.CargaIncidenciaDetalle().Tables[0].Rows.Count);

        // terminaProceso reads the web session, so one is set for person 2 and cleared in finally.
        Session(Db, 2);
        inc.ID_Proceso = 4;
        try { Assert.Equal(0, Convert.ToInt32(Last(inc.terminaProceso()).Rows[0]["Error"])); }
        finally { HttpContext.Current = null; }
        var rows = det.CargaIncidenciaDetalle().Tables[0];
        // Only process 4 is finished, reaching status 2, while process 5 stays at 1.
        Assert.Equal(2, rows.Select("ID_Proceso = 4")[0]["ID_Estatus"]);
        Assert.Equal(1, rows.Select("ID_Proceso = 5")[0]["ID_Estatus"]);
        Session(Db, 2);
        // Finishing process 4 a second time reports Error 1.
        try { Assert.Equal(1, Convert.ToInt32(Last(inc.terminaProceso()).Rows[0]["Error"])); }
        finally { HttpContext.Current = null; }
    }

    [Fact]
    public void IncidenciaDocumento_saves_loads_digitizes_delivers_and_deletes()
    {
        string t = TestDb.Unique("DOC");
        // The apostrophe in the observations must come back unchanged, which is checked further
        // down.
        var d = new clsMELVIFEN_IncidenciaDocumento { BasedeDatos = Db, ID_Incidencia = t, ID_Documento = 7, ID_PersonaUsuario = 4, Idoc_Observaciones = "o'k" };
        int id = Convert.ToInt32(Last(d.GuardaIncidenciaDocumento()).Rows[0]["ID_IncidenciaDocumento"]);
        // Saving with document 8 adds a second document to the ticket.
        d.ID_Documento = 8; d.GuardaIncidenciaDocumento();
        var q = new clsMELVIFEN_IncidenciaDocumento { BasedeDatos = Db, ID_Incidencia = t };
        Assert.Equal(2, q.CargaIncidenciaDocumento().Tables[0].Rows.Count);
        // The id of the first document is set so that the digitizing and delivery calls stamp
        // their dates on that row.
        d.ID_IncidenciaDocumento = id;
        d.DocufyIncidenciaDocumento();
        d.EntregaIncidenciaDocumento();
        DataRow r = TestDb.Query(Db, "SELECT * FROM MELVIFEN_IncidenciaDocumento WHERE ID_IncidenciaDocumento = @p0", id).Rows[0];
        Assert.NotEqual(DBNull.Value, r["Idoc_FechaDigitalizacion"]);
        Assert.NotEqual(DBNull.Value, r["Idoc_FechaEntrega"]);
        Assert.Equal("o'k", r["Idoc_Observaciones"]);
        // The digitizing record takes its date as yyyyMMdd HH:mm:ss text and the page count as a
        // string.
        var dd = new clsMELVIFEN_IncidenciaDocumento { BasedeDatos = Db, ID_Incidencia = t, ID_IncidenciaDocumento = id, ID_DocufyDocuments = 99, Fecha_Digitalizacion = "20240105 10:00:00", NumPages = "3" };
        Assert.Equal(0, Convert.ToInt32(Last(dd.GuardaIncidenciaDocumentoDocufy()).Rows[0]["Error"]));
        Assert.Single(TestDb.Query(Db, "SELECT 1 FROM MELVIFEN_IncidenciaDocumentoDocufy WHERE ID_Incidencia = @p0 AND ID_DocufyDocuments = 99", t).Rows);
        d.BorrarIncidenciaDocumento();
        Assert.Single(q.CargaIncidenciaDocumento().Tables[0].Rows);
        // Deleting the same document again reports that it does not exist.
        Assert.Equal("El documento del ticket no existe.", Last(d.BorrarIncidenciaDocumento()).Rows[0]["ErrorDesc"]);
        // A save without a document is refused with its own message.
        Assert.Equal("Faltan el ticket o el documento.", Last(new clsMELVIFEN_IncidenciaDocumento { BasedeDatos = Db, ID_Incidencia = t }.GuardaIncidenciaDocumento()).Rows[0]["ErrorDesc"]);
    }

    [Fact]
    public void AduanaIncidencia_saves_updates_and_finds_by_ticket_reference_and_outbound_order()
    {
        string t = TestDb.Unique("AD"), os = TestDb.Unique("OS");
        // The control number is set to the ticket, so the lookup below can find the record by it.
        var a = new clsMELVIFEN_AduanaIncidencia { BasedeDatos = Db, ID_Incidencia = t, ID_IncidenciaOrdenSalida = os, Ain_GUIAMaster = "M1", Ain_Control = t, Ain_Peso = 12.5f };
        Assert.True(a.Guarda(), a.MensajeDeResultado);
        // Setting the id makes the next Guarda update this record instead of inserting another.
        a.ID_AduanaIncidencia = Convert.ToInt32(Last(a.Resultado).Rows[0]["ID_AduanaIncidencia"]);
        // Setting the GUIA to null on the update leaves the stored "M1" in place, while the
        // pedimento changes to "P-9".
        a.Ain_Pedimento = "P-9"; a.Ain_GUIAMaster = null;
        Assert.True(a.Guarda());
        DataRow r = new clsMELVIFEN_AduanaIncidencia { BasedeDatos = Db, Ain_Control = t }.Consulta().Tables[0].Rows[0];
        Assert.Equal("M1", r["Ain_GUIAMaster"]);
        Assert.Equal("P-9", r["Ain_Pedimento"]);
        Assert.Single(new clsMELVIFEN_AduanaIncidencia { BasedeDatos = Db, ID_IncidenciaOrdenSalida = os }.ConsultaOrdenSalida_AduanaIncidencia().Tables[0].Rows);
        var bad = new clsMELVIFEN_AduanaIncidencia { BasedeDatos = Db, Ain_GUIAMaster = "x" };
        Assert.False(bad.Guarda());
        // A record without a ticket is refused before any write.
        Assert.Equal("Falta el ticket.", bad.MensajeDeResultado);
    }

    [Fact]
    public void Contabilidad_saves_an_account_and_movements_and_lists_them()
    {
        string num = TestDb.Unique("CTA");
        var c = new clsMELVIFEN_Contabilidad { BasedeDatos = Db, NumeroCuenta = num, DescripcionCuenta = "Caja", ID_Estatus = 1, ID_Naturaleza = 1, ID_PersonaUsuario = 3 };
        DataRow r = Last(c.GuardaCuenta()).Rows[0];
        Assert.Equal(0, Convert.ToInt32(r["Error"]));
        // The new account's id is kept so that the movements below are saved against it.
        c.ID_CuentaContable = Convert.ToInt32(r["ID_CuentaContable"]);
        Assert.Equal(num, c.CargaCatCuentas().Tables[0].Rows[0]["NumeroCuenta"]);
        Assert.Contains(c.CargaCuentas().Tables[0].Rows.Cast<DataRow>(), x => (string)x["NumeroCuenta"] == num);
        // Each of these lookup lists is expected to hold two rows.
        Assert.Equal(2, c.CargaNaturaleza().Tables[0].Rows.Count);
        Assert.Equal(2, c.CargaEstatus().Tables[0].Rows.Count);
        Assert.Equal(2, c.CargaTipoMovimiento().Tables[0].Rows.Count);

        // A random concept id keeps this account's movements apart from others.
        c.ID_ConceptosCuentas = new Random().Next(100000, 999999);
        c.ccc_Cantidad = 2.5m; c.ccc_Total = 123456.78m; c.ID_TipoRegistroConcepto = 1;
        c.ccc_FechaAplicacion = new DateTime(2024, 4, 10);
        // The movement is saved under es-ES, and the exact 2.5 and 123456.78 read back below show
        // that the amounts came through unchanged.
        Assert.Equal(0, Convert.ToInt32(Last(ConComaDecimal(c.GuardaMovimiento)).Rows[0]["Error"]));
        c.ccc_FechaAplicacion = DateTime.MinValue;          // no date: today
        Last(c.GuardaMovimiento());
        // The account now has two movements.
        Assert.Equal(2, c.CargaMovimiento().Tables[0].Rows.Count);
        c.FechaIni = new DateTime(2024, 4, 1); c.FechaFin = new DateTime(2024, 4, 30);
        // Only the first movement falls in April; the second one is dated today.
        DataRow m = c.CargaMovimientoFechas().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(new object[] { 2.5m, 123456.78m }, new[] { m["ccc_Cantidad"], m["ccc_Total"] });

        Assert.Equal(1, Convert.ToInt32(Last(c.GuardaCuenta()).Rows[0]["Error"]) * 0 + Convert.ToInt32(Last(new clsMELVIFEN_Contabilidad { BasedeDatos = Db, NumeroCuenta = num, DescripcionCuenta = "Otra" }.GuardaCuenta()).Rows[0]["Error"]));
        // An invalid account id makes the movement save fail with the message checked below.
        c.ID_CuentaContable = -1;
        Assert.Equal("Faltan el concepto o una cuenta contable válida.", Last(c.GuardaMovimiento()).Rows[0]["ErrorDesc"]);
    }

    [Fact]
    public void HabilitaObjeto_lists_the_enabled_objects_and_checks_the_ticket_calculation()
    {
        int persona = new Random().Next(100000, 999999);
        // Two enabled objects are seeded for the person, one for entity 0 and one for entity 5.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_HabilitaObjeto (Objeto, ID_Persona, ID_EntidadNegocio) VALUES ('MELVIFEN240', @p0, 0), ('MELVIFEN240_btn', @p0, 5)", persona);
        var h = new clsMELVIFEN_GestionHabilitaObjeto { BasedeDatos = Db, Objeto = "MELVIFEN240", id_persona = persona, id_entidadnegocio = 5 };
        Assert.Equal(2, h.HabilitaObjeto().Tables[0].Rows.Count);
        // The calculation is enabled (1) for this person and disabled (0) for the next id, which
        // has no rows.
        Assert.Equal(1, Convert.ToInt32(h.HabilitaCalculoPorTicket().Tables[0].Rows[0]["Habilita"]));
        h.id_persona = persona + 1;
        Assert.Equal(0, Convert.ToInt32(h.HabilitaCalculoPorTicket().Tables[0].Rows[0]["Habilita"]));
    }

    [Fact]
    public void Manifiesto_crew_helpers_and_drivers_are_added_listed_and_disabled()
    {
        string t = TestDb.Unique("MAN");
        // A random manifest id scopes the helper list to this test.
        var a = new clsMELVIFEN_ManifiestoAuxiliar { BaseDeDatos = Db, ID_Incidencia = t, ID_PersonaAuxiliar = 11, ID_PersonaUsuario = 2, ID_Manifiesto = new Random().Next(100000, 999999) };
        Assert.True(a.Agrega(), a.MensajeDeResultado);
        a.ID_PersonaAuxiliar = 12; Assert.True(a.Agrega());
        // Adding the same helper again is refused with the message below.
        Assert.False(a.Agrega());
        Assert.Equal("El auxiliar ya está en el manifiesto.", a.MensajeDeResultado);
        Assert.Equal(2, a.ConsultaPorManifiesto().Tables[0].Rows.Count);
        Assert.True(a.Inhabilita(), a.MensajeDeResultado);                 // by manifest and helper
        Assert.Single(a.ConsultaPorManifiesto().Tables[0].Rows);
        // A second disable of the same helper fails, since it is no longer active.
        Assert.False(a.Inhabilita());

        var o = new clsMELVIFEN_ManifiestoOperador { BaseDeDatos = Db, ID_Incidencia = t, ID_PersonaOperador = 21, ID_Vehiculo = 4, ID_PersonaUsuario = 2 };
        Assert.True(o.Agrega(), o.MensajeDeResultado);
        o.ID_PersonaOperador = 22; Assert.True(o.Agrega());
        var ops = o.ConsultaPorManifiesto().Tables[0];
        Assert.Equal(2, ops.Rows.Count);
        // The driver row is disabled by its own id, taken from the first listed row.
        o.ID_ManifiestoOperador = Convert.ToInt32(ops.Rows[0]["ID_ManifiestoOperador"]);
        Assert.True(o.Inhabilita(), o.MensajeDeResultado);
        Assert.Single(o.ConsultaPorManifiesto().Tables[0].Rows);
        Assert.False(o.Inhabilita());
        Assert.Equal("El operador no está activo en el manifiesto.", o.MensajeDeResultado);
        // the vouchers' "find transport" reads the active driver of the trip ticket
        var v = new clsMELVIFEN_ValesCombustible { BaseDeDatos = Db, ID_IncidenciaAsociado = t };
        // The voucher's transport lookup returns driver 22, the one still active after the other
        // was disabled.
        Assert.Equal(22, v.BuscaTransporte().Tables[0].Rows[0]["ID_PersonaOperador"]);
    }

    [Fact]
    public void OrdenTrabajo_saves_lists_assigns_and_fills_its_combos()
    {
        string t = TestDb.Unique("OT");
        int proc = new Random().Next(100000, 999999);
        var o = new clsMELVIFEN_OrdenTrabajo { BaseDeDatos = Db, ID_Incidencia = t, ID_Procedimiento = proc, Otr_Referencia = t, Otr_Notas = "n",
            Otr_FechaSolicitaEntrega = new DateTime(2024, 3, 4, 5, 6, 7), ID_PersonaResponsable = 33 };
        Assert.True(o.GuardaOrdenTrabajo(), o.MensajeDeResultado);
        // The new id is read from the last table of Resultado.
        int id = Convert.ToInt32(Last(o.Resultado).Rows[0]["ID_OrdenTrabajo"]);
        // With the id set, the second save changes the notes of this order instead of adding
        // another one.
        o.ID_OrdenTrabajo = id; o.Otr_Notas = "cambiada";
        Assert.True(o.GuardaOrdenTrabajo());
        DataRow r = new clsMELVIFEN_OrdenTrabajo { BaseDeDatos = Db, Otr_Referencia = t }.CargaOrdenTrabajo().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal("cambiada", r["Otr_Notas"]);
        // The requested delivery date keeps its time down to the second.
        Assert.Equal(new DateTime(2024, 3, 4, 5, 6, 7), r["Otr_FechaSolicitaEntrega"]);

        // The assignment finds the order by ticket and changes the responsible person from 33 to
        // 8, along with the commitment date.
        var asg = new clsMELVIFEN_OrdenTrabajo { BaseDeDatos = Db, ID_Incidencia = t, ID_PersonaAsigna = 7, ID_PersonaResponsable = 8, ID_PrioridadDepto = 2,
            Otr_FechaCompromisoEntrega = new DateTime(2024, 3, 20) };
        Assert.Equal(0, Convert.ToInt32(Last(asg.GuardaOrdenTrabajoAsignacion()).Rows[0]["Error"]));
        r = TestDb.Query(Db, "SELECT * FROM MELVIFEN_OrdenTrabajo WHERE ID_OrdenTrabajo = @p0", id).Rows[0];
        Assert.Equal(8, r["ID_PersonaResponsable"]);
        Assert.Equal(new DateTime(2024, 3, 20), r["Otr_FechaCompromisoEntrega"]);

        Assert.Contains(o.CargaProcedimiento().Tables[0].Rows.Cast<DataRow>(), x => Convert.ToInt32(x["ID_Procedimiento"]) == proc);
        // The priority list holds three entries.
        Assert.Equal(3, o.CargaPrioridad().Tables[0].Rows.Count);
        Assert.Contains(o.CargaResponsable().Tables[0].Rows.Cast<DataRow>(), x => Convert.ToInt32(x["ID_PersonaResponsable"]) == 8);
        var bad = new clsMELVIFEN_OrdenTrabajo { BaseDeDatos = Db, ID_Incidencia = t };
        Assert.False(bad.GuardaOrdenTrabajo());
        // An order without a procedure is refused with the message below.
        Assert.Equal("Faltan el ticket o el procedimiento.", bad.MensajeDeResultado);
    }

    [Fact]
    public void Periodo_and_Zona_combos()
    {
        DataTable p = new clsMELVIFEN_Periodo { BasedeDatos = Db }.CargaPeriodo().Tables[0];
        Assert.Equal(12, p.Rows.Count);
        // Twelve periods are listed with the current year's December first, encoded as year * 100
        // + 12.
        Assert.Equal(DateTime.Today.Year * 100 + 12, Convert.ToInt32(p.Rows[0]["ID_Periodo"]));
        var z = new clsMELVIFEN_Zona { BasedeDatos = Db, ID_PersonaUsuario = 27 };
        Assert.True(z.CargaZona().Tables[0].Rows.Count >= 2);
        // The foreign/local zone list holds at least one zone of type "F", and the combined list
        // names a local zone.
        Assert.Contains(z.CargaZonaLocalForaneo().Tables[0].Rows.Cast<DataRow>(), x => (string)x["Zon_Tipo"] == "F");
        Assert.Contains(z.CargaZonaLocalForaneoAmbas().Tables[0].Rows.Cast<DataRow>(), x => (string)x["Zon_TipoDescripcion"] == "Local");

        // an external entity's zones come from its own server (SqlClient takes 127.0.0.1\X.4.4,1433 as this machine's stand-in)
        int ent = new Random().Next(100000, 900000), zona = new Random().Next(100000, 900000);
        // The zone exists only in FH_TALRANO, and the entity row in Db points to that database and
        // server; finding it below proves that the zone list reads the entity's own database.
        TestDb.Query("FH_TALRANO", "INSERT INTO MELVIFEN_Zona (ID_Zona, Zon_Descripcion, Zon_Tipo) VALUES (@p0, @p1, 'F')", zona, "Ext " + zona);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_BaseDatos, Pem_Servidor) VALUES (@p0, 'FH_TALRANO', @p1)", ent, "127.0.0.1\\X.4.4,1433");
        // The external zone lookup runs with the session set for person 27 and is cleared in
        // finally.
        Session(Db, 27);
        try { Assert.Contains(new clsMELVIFEN_Zona { BasedeDatos = Db, ID_PersonaEntidad = ent }.CargaZonaLocalForaneo().Tables[0].Rows.Cast<DataRow>(), x => (string)x["Zon_Descripcion"] == "Ext " + zona); }
        finally { HttpContext.Current = null; }
    }

    [Fact]
    public void PermisoFuncion_reads_the_procedures_return_value_by_id_and_by_name()
    {
        int persona = new Random().Next(100000, 999999), funcion = new Random().Next(100000, 999999);
        string nombre = TestDb.Unique("FUN");
        // One permission row links the random function, its name and the person.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PermisoFuncion (ID_Funcion, Fun_Nombre, ID_Persona) VALUES (@p0, @p1, @p2)", funcion, nombre, persona);
        Session(Db, persona);
        try
        {
            // The permission is found both by function id and by the name given to the
            // constructor.
            Assert.True(new clsMELVIFEN_PermisoFuncion(persona).ConsultaPermiso(funcion));
            Assert.True(new clsMELVIFEN_PermisoFuncion(persona, nombre).ConsultaPermisoPorNombre());
            // Both another person and an unknown name give false.
            Assert.False(new clsMELVIFEN_PermisoFuncion(persona + 1).ConsultaPermiso(funcion));
            Assert.False(new clsMELVIFEN_PermisoFuncion(persona).ConsultaPermisoPorNombre(nombre + "x"));
        }
        finally { HttpContext.Current = null; }
    }

    [Fact]
    public void PersonaFisicaEntidad_links_loads_refuses_a_repeat_and_deletes_and_lists_uniforms()
    {
        int pf = new Random().Next(100000, 999999);
        var p = new clsMELVIFEN_PersonaFisicaEntidad { BasedeDatos = Db, ID_PersonaFisica = pf, ID_PersonaEntidad = 1, ID_PersonaUsuario = 2 };
        Assert.Equal(0, Convert.ToInt32(Last(p.GuardaPersonaFisicaEntidad()).Rows[0]["Error"]));
        // Linking the same person to the same organization again is refused.
        Assert.Equal("La persona ya está en la organización.", Last(p.GuardaPersonaFisicaEntidad()).Rows[0]["ErrorDesc"]);
        // A link to organization 2 gives the person a second row.
        p.ID_PersonaEntidad = 2; p.GuardaPersonaFisicaEntidad();
        var q = new clsMELVIFEN_PersonaFisicaEntidad { BasedeDatos = Db, ID_PersonaFisica = pf };
        DataTable rows = q.CargaPersonaFisicaEntidad().Tables[0];
        Assert.Equal(2, rows.Rows.Count);
        // The first listed link is deleted by its own id.
        q.ID_PersonaFisicaEntidad = Convert.ToInt32(rows.Rows[0]["ID_PersonaFisicaEntidad"]);
        Assert.Equal(0, Convert.ToInt32(Last(q.BorraPersonaFisicaEntidad()).Rows[0]["Error"]));
        // The id is reset to 0 so the query lists every link of the person again, leaving one.
        q.ID_PersonaFisicaEntidad = 0;
        Assert.Single(q.CargaPersonaFisicaEntidad().Tables[0].Rows);
        // Two uniform rows are seeded for the person and both are listed.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaUniforme (ID_Persona, Uni_Descripcion, Uni_Talla) VALUES (@p0, 'Camisa', 'M'), (@p0, 'Botas', '27')", pf);
        Assert.Equal(2, q.CargaUniformes().Tables[0].Rows.Count);
    }

    [Fact]
    public void PersonaProductoFavorito_marks_and_unmarks_in_one_transaction()
    {
        int persona = new Random().Next(100000, 999999);
        var f = new clsMELVIFEN_PersonaProductoFavorito { BaseDeDatos = Db, ID_Persona = persona, ID_PersonaUsuario = persona };
        // All three saves share one transaction, and the Commit makes them visible to the fresh
        // object below.
        Assert.True(f.BeginTransaction());
        foreach (var (prod, est) in new[] { (101, 1), (102, 1), (103, 2) })
        {
            f.ID_Producto = prod; f.ID_Estatus = est;
            Assert.True(f.Guarda(), f.MensajeDeResultado);
        }
        Assert.True(f.Commit());
        DataTable rows = new clsMELVIFEN_PersonaProductoFavorito { BaseDeDatos = Db, ID_Persona = persona }.Consulta().Tables[0];
        Assert.Equal(3, rows.Rows.Count);
        // Two of the three products are marked with status 1, and the third has status 2.
        Assert.Equal(2, rows.Select("ID_Estatus = 1").Length);
        var g = new clsMELVIFEN_PersonaProductoFavorito { BaseDeDatos = Db, ID_Persona = persona, ID_Estatus = 1 };
        // A save without a product is refused with the message below.
        Assert.False(g.Guarda());
        Assert.Equal("Faltan la persona, el producto o el estatus.", g.MensajeDeResultado);
    }

    [Fact]
    public void ProductoValuado_saves_queries_loads_by_product_and_fills_its_combos()
    {
        int prod = new Random().Next(100000, 999999);
        var v = new clsMELVIFEN_ProductoValuado { BasedeDatos = Db, ID_Producto = prod, ID_TipoValor = 2, ID_Moneda = 1, Pval_Valor = 123456.78m, ID_PersonaUsuario = 4 };
        // The value is saved under es-ES, and its exact 123456.78 is read back below.
        Assert.Equal(0, Convert.ToInt32(Last(ConComaDecimal(v.GuardaProductoValuado)).Rows[0]["Error"]));
        // A second value type adds a second row for the product.
        v.ID_TipoValor = 3; v.GuardaProductoValuado();
        Assert.Equal(123456.78m, v.ConsultaProductoValuado().Tables[0].Rows.Cast<DataRow>().Single()["Pval_Valor"]);
        Assert.Equal(2, new clsMELVIFEN_ProductoValuado { BasedeDatos = Db, ID_Producto = prod }.CargaProductoValuado().Tables[0].Rows.Count);
        Assert.Equal(2, v.CargaGrupo().Tables[0].Rows.Count);
        Assert.Equal(3, v.TipoValor().Tables[0].Rows.Count);
        Assert.Equal(2, v.GrupoTipo().Tables[0].Rows.Count);
        Assert.Equal(2, v.Moneda().Tables[0].Rows.Count);
        // Product 0 is rejected with Error 1.
        v.ID_Producto = 0;
        Assert.Equal(1, Convert.ToInt32(Last(v.GuardaProductoValuado()).Rows[0]["Error"]));
    }

    [Fact]
    public void TransaccionMonitoreo_finds_transactions_by_date_range_and_text()
    {
        string r = TestDb.Unique("XEN");
        // The two transactions share the reference but fall in different months.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_TransaccionMonitoreo (Xen_Interfaz, Xen_Referencia, Xen_FechaRegistro) VALUES ('Wst_02', @p0, '2024-05-05 10:00'), ('Wst_02', @p0, '2024-06-05 10:00')", r);
        var m = new clsMELVIFEN_TransaccionMonitoreo(Db) { Busqueda = r };
        // A text search alone finds both transactions.
        Assert.Equal(2, m.Consulta().Tables[0].Rows.Count);
        m.Xen_FechaRegistro_Inicio = new DateTime(2024, 5, 1); m.Xen_FechaRegistro_Termino = new DateTime(2024, 5, 31);
        // Adding a date range limited to the first month leaves only one of them.
        Assert.Single(m.Consulta().Tables[0].Rows);
    }

    [Fact]
    public void ValesCombustible_creates_vouchers_validates_the_range_records_a_use_and_lists()
    {
        var v = new clsMELVIFEN_ValesCombustible { BaseDeDatos = Db, Cantidad = 2, ID_PersonaUsuario = 6 };
        // Cantidad 2 makes the save return two new voucher tickets.
        DataTable nuevos = v.GuardaVariosValesComb().Tables[0];
        Assert.Equal(2, nuevos.Rows.Count);
        string v1 = (string)nuevos.Rows[0]["ID_Incidencia"], v2 = (string)nuevos.Rows[1]["ID_Incidencia"];
        v.ID_IncidenciaInicial = v1; v.ID_IncidenciaFinal = v2;
        // The range of two unused vouchers is valid, with Error 0.
        Assert.Equal(0, Convert.ToInt32(Last(v.ValidaRangoVales()).Rows[0]["Error"]));

        string viaje = TestDb.Unique("VJ");
        var uso = new clsMELVIFEN_ValesCombustible { BaseDeDatos = Db, ID_Incidencia = v1, ID_IncidenciaAsociado = viaje, ID_Vehiculo = 9, ID_PersonaUsuario = 6,
            ValCom_Litros = 40, ValCom_Precio = 900, ValCom_PrecioGasolina = 22.5f, ValCom_Fecha = new DateTime(2024, 7, 1, 8, 0, 0) };
        // Voucher v1 is used for the trip ticket viaje, on vehicle 9.
        Assert.Equal(0, Convert.ToInt32(Last(uso.GuardaValesComb()).Rows[0]["Error"]));
        // With v1 used, the same range now reports Error 1.
        Assert.Equal(1, Convert.ToInt32(Last(v.ValidaRangoVales()).Rows[0]["Error"]));
        var q = new clsMELVIFEN_ValesCombustible { BaseDeDatos = Db, ID_IncidenciaAsociado = viaje };
        Assert.Equal(40m, q.CargaValesComb().Tables[0].Rows[0]["ValCom_Litros"]);
        q.ValCom_FechaInicio = new DateTime(2024, 7, 1); q.ValCom_FechaFin = new DateTime(2024, 7, 2); q.ID_Vehiculo = 9;
        // The grid filter of date range and vehicle finds the single use.
        Assert.Single(q.CargaGridValesComb().Tables[0].Rows);
        uso.ID_Incidencia = v1 + "x";
        // An unknown voucher ticket is refused with the message below.
        Assert.Equal("El vale no existe.", Last(uso.GuardaValesComb()).Rows[0]["ErrorDesc"]);

        int comb = new Random().Next(100000, 999999);
        // Two prices are seeded for one fuel, and the later dated one, 23.45, is expected as the
        // most recent.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_CombustiblePrecio (ID_Combustible, PrecioPorLitro, Cpr_Fecha) VALUES (@p0, 21.10, '2024-01-01'), (@p0, 23.45, '2024-02-01')", comb);
        Assert.Equal(23.45f, new clsMELVIFEN_ValesCombustible { BaseDeDatos = Db, ID_Combustible = comb }.PrecioMasReciente());
    }

    [Fact]
    public void MotivoOrdServiVehicular_saves_lists_and_refuses_a_repeated_reason()
    {
        string m = TestDb.Unique("MOT");
        var o = new cls_FHL_PrcMortivoOrdServiVehicular { mot_MotivoServicioVehicular = m, ID_PersonaUsuario = 3, ID_Estatus = 1 };
        Assert.True(o.Guarda(), o.Error_MotivoServicioVehicular);
        // A successful save fills in a positive id, which then heads the catalog list.
        Assert.True(o.IDMotivoOrdServVehicular > 0);
        Assert.Equal(o.IDMotivoOrdServVehicular, o.MuestraCat().Tables[0].Rows[0]["ID_MotivoOrdServVehicular"]);
        var again = new cls_FHL_PrcMortivoOrdServiVehicular { mot_MotivoServicioVehicular = m, ID_PersonaUsuario = 3, ID_Estatus = 1 };
        // The same reason text is refused a second time, with a message containing "ya existe".
        Assert.False(again.Guarda());
        Assert.Contains("ya existe", again.Error_MotivoServicioVehicular);
    }

    [Fact]
    public void VehiculoSeguimiento_records_statuses_and_lists_vehicles_statuses_and_history()
    {
        string d = TestDb.Unique("VEH");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Vehiculo (Vit_Descripcion, Vit_Placas) VALUES (@p0, 'ABC-1')", d);
        // The vehicle's generated id is looked up by its unique description.
        int veh = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Vehiculo FROM MELVIFEN_Vehiculo WHERE Vit_Descripcion = @p0", d).Rows[0][0]);
        string man = TestDb.Unique("MN");
        var s = new clsMELVIFEN_Prc_VehiculoSeguimiento { BasedeDatos = Db, id_vehiculo = veh, id_estatus = 2, id_persona = 5, Nota = "sale", id_incidenciaManifiesto = man, DescVehiculo = d };
        Assert.Equal(0, Convert.ToInt32(Last(s.GuardaVehiculoSeguimiento()).Rows[0]["Error"]));
        // A second entry, status 1, is recorded after status 2.
        s.id_estatus = 1; s.Nota = "regresa"; s.GuardaVehiculoSeguimiento();
        // The current-status query returns the vehicle once, with the description of the latest
        // status, "Disponible".
        DataRow r = s.ConsultaVehiculoSeguimiento().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal("Disponible", r["Est_Descripcion"]);
        // The history keeps both entries.
        Assert.Equal(2, s.CargaGridDetalleVehiculoSeguimiento().Tables[0].Rows.Count);
        Assert.Equal(3, s.CargaEstatusVehiculoSeguimiento().Tables[0].Rows.Count);
        Assert.Contains(s.CargaVehiculosVehiculoSeguimiento().Tables[0].Rows.Cast<DataRow>(), x => (string)x["Vit_Descripcion"] == d);
        s.id_estatus = 9;
        // Unknown status 9 is rejected with Error 1.
        Assert.Equal(1, Convert.ToInt32(Last(s.GuardaVehiculoSeguimiento()).Rows[0]["Error"]));
    }

    [Fact]
    public void Periocidad_types_and_service_periodicity_save_list_and_refuse_a_repeat()
    {
        // With ParaCombo true, the combo's first row is the "Seleccione" placeholder.
        Assert.Equal("Seleccione", new cls_FHL_Periocidad { BasedeDatos = Db, peri_Descripcion = "", ParaCombo = true }.CargaCombo().Tables[0].Rows[0]["peri_Descripcion"]);
        // Without the placeholder, filtering by "Kilo" leaves a single type.
        Assert.Single(new cls_FHL_Periocidad { BasedeDatos = Db, peri_Descripcion = "Kilo", ParaCombo = false }.CargaCombo().Tables[0].Rows);
        string obs = TestDb.Unique("PER");
        var p = new cls_FHL_PeriocidadServicio { BasedeDatos = Db, ID_Procedimiento = new Random().Next(100000, 999999), Id_VehiculoTipo = 2, ID_TipoPeriocidad = 1,
            pers_Kilometraje = 10000, Observaciones = obs, pers_FechaInicioSemestre1 = new DateTime(2024, 1, 1) };
        Assert.True(p.Guarda(), p.Error);
        // A successful Guarda fills in the new id on the same object.
        Assert.True(p.ID_Periocidad > 0);
        DataRow r = new cls_FHL_PeriocidadServicio { BasedeDatos = Db, ID_Periocidad = p.ID_Periocidad }.ConsultaPeriocidad().Tables[0].Rows[0];
        Assert.Equal(10000, r["pers_Kilometraje"]);
        Assert.Equal(new DateTime(2024, 1, 1), r["pers_FechaInicioSemestre1"]);
        Assert.Single(p.MuestraCatPeriocidadServicios().Tables[0].Rows);
        Assert.Contains(new cls_FHL_PeriocidadServicio { BasedeDatos = Db }.CargaCombo().Tables[0].Rows.Cast<DataRow>(), x => (string)x["Observaciones"] == obs);
        var again = new cls_FHL_PeriocidadServicio { BasedeDatos = Db, ID_Procedimiento = p.ID_Procedimiento, Id_VehiculoTipo = 2, ID_TipoPeriocidad = 1, Observaciones = "x" };
        Assert.False(again.Guarda());
        // The same procedure, vehicle type and periodicity type are refused, even with different
        // observations.
        Assert.StartsWith("Ya existe esa periodicidad", again.Error);
    }

    [Fact]
    public void HorasExtras_saves_queries_authorizes_as_supervisor_and_manager_and_reactivates()
    {
        int persona = new Random().Next(100000, 999999);
        var h = new cls_MELVIFEN_HorasExtras { BasedeDatos = Db, ID_Persona = persona, ID_PersonaUsuario = 1, hrsx_FechaInicio = new DateTime(2024, 3, 1),
            hrsx_HoraInicio = "18:30", hrsx_FechaTermino = new DateTime(2024, 3, 1), hrsx_HoraTermino = "21:00", hrsx_HorasDobles = 2.5f };
        DataRow r = Last(h.HorasExtraGuarda()).Rows[0];
        Assert.Equal(0, Convert.ToInt32(r["Error"]));
        h.ID_HorasExtras = Convert.ToInt64(r["ID_HorasExtras"]);
        var q = new cls_MELVIFEN_HorasExtras { BasedeDatos = Db, ID_Persona = persona };
        DataRow row = q.HorasExtrasConsulta().Tables[0].Rows.Cast<DataRow>().Single();
        // The stored start combines the date with the 18:30 hour.
        Assert.Equal(new DateTime(2024, 3, 1, 18, 30, 0), row["hrsx_FechaInicio"]);
        Assert.Equal(2.5m, row["hrsx_HorasDobles"]);

        // The person type is given in lower case with spaces around it; the supervisor's approval
        // is expected to produce status 1.
        h.TipoPersona = " supervisor "; h.Autorizacion = 1; h.Comentario = "ok";
        Assert.Equal(1, Convert.ToInt32(Last(h.HorasExtraAutoriza()).Rows[0]["ID_Estatus"]));
        h.TipoPersona = "gerente"; h.Autorizacion = 2;
        // The manager's decision 2 is expected to produce status 3.
        Assert.Equal(3, Convert.ToInt32(Last(h.HorasExtraAutoriza()).Rows[0]["ID_Estatus"]));
        // A second authorization of the same record reports Error 1.
        Assert.Equal(1, Convert.ToInt32(Last(h.HorasExtraAutoriza()).Rows[0]["Error"]));
        // Reactivating it returns the record to status 1.
        Assert.Equal(0, Convert.ToInt32(Last(h.HoraExtraReactiva()).Rows[0]["Error"]));
        Assert.Equal(1, Convert.ToInt32(q.HorasExtrasConsulta().Tables[0].Rows[0]["ID_Estatus"]));

        // Resetting the id makes this a new save whose end, 17:00, is before its start, 18:30, so
        // it is refused.
        h.ID_HorasExtras = 0; h.hrsx_HoraTermino = "17:00";
        Assert.Equal("Faltan la persona o un horario válido.", Last(h.HorasExtraGuarda()).Rows[0]["ErrorDesc"]);
    }

    [Fact]
    public void InicioSesion_finds_the_account_user_and_role_and_changes_the_password_here_and_in_every_account()
    {
        string alias = TestDb.Unique("usr");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena) VALUES (@p0, @p0, 'vieja')", alias);
        int id = Convert.ToInt32(TestDb.Query(Db, "SELECT ID_Persona FROM MELVIFEN_Persona WHERE Per_Alias = @p0", alias).Rows[0][0]);
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Roll (Rol_Nombre) VALUES (@p0)", alias);
        // The person is linked to the role under entity 1, which is why ID_Cuenta is set to 1
        // before the role lookup below.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll) SELECT @p0, 1, ID_Roll FROM MELVIFEN_Roll WHERE Rol_Nombre = @p1", id, alias);

        // the sign-in procedures are the web app's (db/accounts/300_web_inicio.sql)
        var s = new clsMELVIFEN_Prc_InicioSesion { BasedeDatos = Db, ID_Cuenta = 0, Is_NombreCuenta = Db, Is_Usuario = alias, Is_Contraseña = "vieja" };
        // The account is looked up by the name given in Is_NombreCuenta, and its company name is
        // expected to equal the database name.
        Assert.Equal(Db, s.CargaInfoCuenta().Tables[0].Rows[0]["Pem_RazonSocial"]);
        Assert.Equal(id, s.CargaUsuario().Tables[0].Rows[0]["ID_Persona"]);
        s.ID_Persona = id; s.ID_Cuenta = 1;
        Assert.Equal(alias, s.CargaUsuarioRoll().Tables[0].Rows[0]["Rol_Nombre"]);

        s.Is_ContraseñaNueva = "nueva1";
        // Each password change is verified by reading the person row directly.
        Assert.Equal(0, Convert.ToInt32(Last(s.ActualizaContraseña()).Rows[0]["Error"]));
        Assert.Equal("nueva1", TestDb.Query(Db, "SELECT Per_Contrasena FROM MELVIFEN_Persona WHERE ID_Persona = @p0", id).Rows[0][0]);
        s.Is_ContraseñaNueva = "nueva2";
        Assert.Equal(0, Convert.ToInt32(Last(s.ActualizaContraseñaGlobal()).Rows[0]["Error"]));
        Assert.Equal("nueva2", TestDb.Query(Db, "SELECT Per_Contrasena FROM MELVIFEN_Persona WHERE ID_Persona = @p0", id).Rows[0][0]);
        // A new password of only whitespace is refused.
        s.Is_ContraseñaNueva = " ";
        Assert.Equal("Falta la contraseña nueva.", Last(s.ActualizaContraseña()).Rows[0]["ErrorDesc"]);
        s.ID_Persona = -1; s.Is_ContraseñaNueva = "x";
        // Person -1 does not exist, so the global change fails.
        Assert.Equal("El usuario no existe.", Last(s.ActualizaContraseñaGlobal()).Rows[0]["ErrorDesc"]);
    }

    [Fact]
    public void OrdenReubicacion_moves_stock_of_a_posted_receipt_line_to_another_location()
    {
        string rec = TestDb.Unique("REC"), refe = TestDb.Unique("RR");
        int prod = new Random().Next(100000, 999999);
        // A posted receipt line with 10 units at A-01, lot L7, whose posting date is set, gives
        // the relocation stock to move.
        TestDb.Query(Db, "INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Almacen, ID_Localidad, ID_Producto, Oed_Lote, Oed_CantidadRecibida, Oed_FechaAfectacionInventario) " +
            "VALUES (1, @p0, 1, 'A-01', @p1, 'L7', 10, NOW())", rec, prod);
        // An empty ticket makes the header save create a new relocation order, whose ticket is
        // read back below.
        var r = new clsMELVIFEN_Prc_OrdenReubicacion { BasedeDatos = Db, ID_Incidencia = "", ID_Persona = "5", Referencia = refe, Observaciones = "mover" };
        DataRow cab = Last(r.GuardaReubicacionCab()).Rows[0];
        Assert.Equal(0, Convert.ToInt32(cab["Error"]));
        r.ID_Incidencia = (string)cab["ID_Incidencia"];

        // The reference is switched to the receipt ticket, which the availability lookup uses.
        r.ID_Producto = prod.ToString(); r.Referencia = rec;
        DataRow disp = r.ObtieneDisponible().Tables[0].Rows.Cast<DataRow>().Single();
        Assert.Equal(10m, disp["Disponible"]);
        r.ID_OrdenEntradaDetalleOrigen = disp["ID_OrdenEntradaDetalle"].ToString();
        r.ID_Localidad = "B-02"; r.Cantidad = "4";
        // Moving 4 units succeeds.
        Assert.Equal(0, Convert.ToInt32(Last(r.GuardaReubicacionDet()).Rows[0]["Error"]));
        r.Cantidad = "7";
        // 7 exceeds what is left after the first move, 10 - 4 = 6, so the message states the limit
        // of 6.
        Assert.StartsWith("La cantidad debe ser mayor que 0 y no más de 6", (string)Last(r.GuardaReubicacionDet()).Rows[0]["ErrorDesc"]);
        // A further detail line of 1 is added and then deleted below, so only the 4 units are
        // moved.
        r.Cantidad = "1"; r.GuardaReubicacionDet();
        DataTable det = r.CargaReubicacion().Tables[0];
        Assert.Equal(2, det.Rows.Count);
        // The second listed detail line is the 1-unit line being deleted.
        r.ID_OrdenReubicacionDetalle = det.Rows[1]["ID_OrdenReubicacionDet"].ToString();
        Assert.Equal(0, Convert.ToInt32(Last(r.EliminaReubicacionDet()).Rows[0]["Error"]));

        // Posting splits the stock: the original line keeps 10 - 4 = 6, and a new line at B-02
        // holds 4.
        Assert.Equal(0, Convert.ToInt32(Last(r.AfectaReubicacion()).Rows[0]["Error"]));
        DataTable stock = TestDb.Query(Db, "SELECT ID_Localidad, Oed_CantidadRecibida FROM FHL_OrdenEntradaDetalle WHERE ID_Incidencia = @p0 ORDER BY ID_OrdenEntradaDetalle", rec);
        Assert.Equal(6m, stock.Rows[0]["Oed_CantidadRecibida"]);
        Assert.Equal("B-02", stock.Rows[1]["ID_Localidad"]);
        Assert.Equal(4m, stock.Rows[1]["Oed_CantidadRecibida"]);
        // Posting the same relocation again reports Error 1.
        Assert.Equal(1, Convert.ToInt32(Last(r.AfectaReubicacion()).Rows[0]["Error"]));

        // Headers are searched by reference and by dd/MM/yyyy date text; today's header shows the
        // posted status 2.
        var q = new clsMELVIFEN_Prc_OrdenReubicacion { BasedeDatos = Db, Referencia = refe, FechaInicio = DateTime.Today.ToString("dd/MM/yyyy"), FechaTermino = DateTime.Today.ToString("dd/MM/yyyy") };
        Assert.Equal(2, Convert.ToInt32(q.CargaReubicacionCab().Tables[0].Rows[0]["ID_Estatus"]));
        string ayer = DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy");
        q.FechaInicio = ayer; q.FechaTermino = ayer;
        Assert.Empty(q.CargaReubicacionCab().Tables[0].Rows);
        Assert.Empty(q.CargaReubicacionCab().Tables[0].Rows);   // a second call keeps the same dates
    }

    [Fact]
    public void TipoServicioDistribucion_combo_lists_the_active_types()
    {
        // sp_MELVIFEN_TipoServicioDistribucion and its table are the catalog's (clsMELVIFEN_Cat_TipoServicioDistribucion)
        string d = TestDb.Unique("TSD");
        // One active and one inactive type are seeded, and both descriptions start with d.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_TipoServicioDistribucion (Tsd_Descripcion, ID_Estatus) VALUES (@p0, 1), (@p1, 2)", d, d + "x");
        DataTable t = new clsMELVIFEN_TipoServicioDistribucion { BasedeDatos = Db }.CargaCombo().Tables[0];
        // The LIKE prefix matches both seeded names, so a single row shows the inactive type is
        // left out of the combo.
        Assert.Single(t.Select("Tsd_Descripcion LIKE '" + d + "%'"));
    }
}
