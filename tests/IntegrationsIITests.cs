/*
 * Exercises the B2B jobs against a live database: port types, shipment statuses, customs 3B18
 * status, 3B3 reports in both versions, incoming partner XML, input validators, the stamping
 * client and the FTP upload. Each test makes its own rows with unique keys from TestDb.Unique or
 * random nine-digit ids, so reruns do not collide with older data. It drives the classes through
 * their public methods and then reads the tables back with plain SQL. Most tests end by showing
 * one rejected input and the message that comes with it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>B2B jobs (3B3, catalogs, 3B18) through their classes, on data made here.</summary>
public class IntegrationsIITests
{
    const string Db = "FH_TALRANO";

    /// <summary>
    /// Saves a shipment status under account user 1 and returns its new id, read from the row
    /// LastRow() hands back after Guarda. A failed save stops the test with the class's own
    /// message.
    /// </summary>
    static int Estatus(string clave, string desc)
    {
        var o = new clsMELVIFEN_B2B_ShipmentStatus(Db, 1) { Bsp_Clave = clave, Bsp_Descripcion = desc, ID_PersonaUsuario = 1 };
        Assert.True(o.Guarda(), o.MensajeDeResultado);
        return Convert.ToInt32(o.LastRow()["ID_B2B_ShipmentStatus"]);
    }

    [Fact]
    public void TiposDePuerto_SeGuardanYSeListanParaElCombo_LaClaveRepetidaSeRechaza()
    {
        string c1 = TestDb.Unique("PT"), c2 = TestDb.Unique("PT");
        // Both claves come from TestDb.Unique, so the catalog gains two rows that only this run
        // owns.
        foreach (var c in new[] { c1, c2 })
            Assert.True(new clsMELVIFEN_B2B_PortType(Db, 1) { BPT_Clave = c, BPT_Descripcion = "Puerto " + c, ID_PersonaUsuario = 1 }.Guarda());
        // Only the clave is set here; the save is expected to fail on the repeated clave and to
        // report "ya existe".
        var dup = new clsMELVIFEN_B2B_PortType(Db, 1) { BPT_Clave = c1 };
        Assert.False(dup.Guarda());
        Assert.Contains("ya existe", dup.MensajeDeResultado);
        var t = new clsMELVIFEN_B2B_PortType(Db, 1).Consulta().Tables[0];
        // Filtering by the two new claves keeps rows from other runs out of the comparison.
        var mias = t.Rows.Cast<DataRow>().Where(r => r["BPT_Clave"].ToString() == c1 || r["BPT_Clave"].ToString() == c2).ToList();
        // ClaveDescripcion is expected as clave, " - ", description. Both sides are sorted so the
        // row order from Consulta does not matter.
        Assert.Equal(new[] { c1 + " - Puerto " + c1, c2 + " - Puerto " + c2 }.OrderBy(x => x), mias.Select(r => r["ClaveDescripcion"].ToString()).OrderBy(x => x));
    }

    [Fact]
    public void EstatusDeEmbarque_SeGuardanYSeConsultan_LaClaveVaciaSeRechaza()
    {
        string c1 = TestDb.Unique("SS"), c2 = TestDb.Unique("SS");
        int id1 = Estatus(c1, "Recogido"), id2 = Estatus(c2, "Entregado");
        // With ID_B2B_ShipmentStatus set, Consulta is expected to return exactly that one status,
        // which Single() enforces.
        var o = new clsMELVIFEN_B2B_ShipmentStatus(Db, 1) { ID_B2B_ShipmentStatus = id2 };
        Assert.Equal(c2 + " - Entregado", o.Consulta().Tables[0].Rows.Cast<DataRow>().Single()["ClaveDescripcion"]);
        // The description is set but the clave is left empty, and the save must fail.
        var vacio = new clsMELVIFEN_B2B_ShipmentStatus(Db, 1) { Bsp_Descripcion = "sin clave" };
        Assert.False(vacio.Guarda());
        // Ids are expected to grow in the order the statuses were created.
        Assert.True(id1 < id2);
    }

    [Fact]
    public void EstatusAduanal3B18_SeGuarda_SinPedimentoSeRechaza()
    {
        // A random nine-digit incidence keeps this run's 3B18 header apart from other runs.
        int incidencia = new Random().Next(100000000, 999999999);
        TestDb.Query(Db, "INSERT INTO B2B_3B18CAB (ID_Incidencia) VALUES (@p0)", incidencia);
        // MAX picks the newest header for the incidence, which is the one just inserted.
        int cab = Convert.ToInt32(TestDb.Query(Db, "SELECT MAX(ID_B2B_3B18_Cab) FROM B2B_3B18CAB WHERE ID_Incidencia = @p0", incidencia).Rows[0][0]);
        string p1 = TestDb.Unique("PED"), p2 = TestDb.Unique("PED");
        var o = new clsB2B_3B18_Imp_Aduana_Estatus { BaseDeDatos = Db, ID_B2B_3B18_Cab = cab, ID_Incidencia = incidencia, ID_PersonaUsuario = 1, ID_Estatus = 1,
            IAE_Pedimento = p1, IAE_AduanaClave = "240", IAE_AduanaNombre = "Nuevo Laredo", IAE_FechaAduanaLlegada = new DateTime(2026, 12, 1, 9, 30, 0), IAE_Retenido = true };
        Assert.True(o.Guarda(), o.MensajeDeResultado);
        // Saving again with a different pedimento is expected to add a second row under the same
        // header, as the count of two below confirms, not to overwrite the first.
        o.IAE_Pedimento = p2; o.IAE_Retenido = false; o.IAE_FechaAduanaLibera = new DateTime(2026, 12, 2);
        Assert.True(o.Guarda(), o.MensajeDeResultado);
        var t = TestDb.Query(Db, "SELECT IAE_Pedimento, IAE_Retenido, IAE_FechaAduanaLlegada, IAE_FechaAduanaLibera FROM B2B_3B18_Imp_Aduana_Estatus WHERE ID_B2B_3B18_Cab = @p0 ORDER BY 1", cab);
        Assert.Equal(2, t.Rows.Count);
        var r1 = t.Rows.Cast<DataRow>().Single(r => r[0].ToString() == p1);
        // The arrival time must come back with its hour and minutes, and the retained flag as
        // true, for the first pedimento's row.
        Assert.Equal(new DateTime(2026, 12, 1, 9, 30, 0), Convert.ToDateTime(r1[2]));
        Assert.True(Convert.ToBoolean(r1[1]));
        // An empty pedimento must make Guarda fail, even on an object that has already saved
        // twice.
        o.IAE_Pedimento = "";
        Assert.False(o.Guarda());
    }

    [Fact]
    public void Reporte3B3v12_SeGuardaSeEscribeYPosicionaElSiguienteEstatus_SinEstatusSeRechaza()
    {
        int incidencia = new Random().Next(100000000, 999999999);
        // s2 is created right after s1, so it is the next status in creation order.
        int s1 = Estatus(TestDb.Unique("SS"), "Recogido"), s2 = Estatus(TestDb.Unique("SS"), "En transito");
        string guia = TestDb.Unique("TRK");
        var o = new clsMELVIFEN_B2B_3B3_V12 { BaseDeDatos = Db, ID_PersonaUsuario = 1, ID_Incidencia = incidencia, ID_B2B_ShipmentStatus = s1,
            B3B3_StatusEvent_DateTime_DT = new DateTime(2026, 12, 10, 8, 0, 0), B3B3_StatusEvent_Description = "Recogido en planta",
            B3B3_TrackingReference_ShipmentTrackingIdentifier = guia, B3B3_ShipVia_CityName = "Monterrey" };
        Assert.True(o.Guarda(), o.MensajeDeResultado);
        // ConsultaSeguimiento is expected to return the event just saved, with its guide and event
        // time unchanged.
        var seg = o.ConsultaSeguimiento().Tables[0];
        Assert.Equal(guia, seg.Rows[0]["B3B3_TrackingReference_ShipmentTrackingIdentifier"]);
        Assert.Equal(new DateTime(2026, 12, 10, 8, 0, 0), Convert.ToDateTime(seg.Rows[0]["B3B3_StatusEvent_DateTime_DT"]));

        var combo = new clsMELVIFEN_B2B_ShipmentStatus(Db, 1) { ID_Incidencia = incidencia };
        // The ordered in-transit query must run before asignaValores, which is expected to place
        // the combo on s2, the status after the one already reported for this incidence.
        combo.Consulta_OnTransit_Ordenado();
        combo.asignaValores();
        Assert.Equal(s2, combo.ID_B2B_ShipmentStatus_Combo_Posiciona);

        Assert.True(o.B2B_ShipmentStatus_ID_XML_Tipo(), o.MensajeDeResultado);

        // The yyyy, MM and dd folder names act as placeholders. EscribeXML is expected to put
        // today's year, month and day in their place before writing the file.
        string dir = Path.Combine(Path.GetTempPath(), TestDb.Unique("b2b"), "yyyy", "MM", "dd");
        o.DirectorioSalida = dir;
        o.XML = "<Pip3B3ShipmentStatusNotification><Guia>" + guia + "</Guia></Pip3B3ShipmentStatusNotification>";
        o.EscribeXML();
        // The expected folder is built by the same substitution with DateTime.Now, so the
        // assertion holds on any day the test runs.
        Assert.Equal(Path.Combine(dir.Replace("yyyy", DateTime.Now.ToString("yyyy")).Replace("MM", DateTime.Now.ToString("MM")).Replace("dd", DateTime.Now.ToString("dd"))), Path.GetDirectoryName(o.RutaSalida));
        Assert.Equal(o.XML, File.ReadAllText(o.RutaSalida));

        TestDb.Query(Db, "INSERT INTO B2B_3B18CAB (ID_Incidencia) VALUES (@p0)", incidencia);
        // The 3B3 object is pointed at a freshly inserted 3B18 header, so ActulizaGuia has a row
        // to write the confirmed guide into.
        o.ID_B2B_3B18_Cab = Convert.ToInt32(TestDb.Query(Db, "SELECT MAX(ID_B2B_3B18_Cab) FROM B2B_3B18CAB WHERE ID_Incidencia = @p0", incidencia).Rows[0][0]);
        o.C3b18_GUIAConfirmada = guia;
        Assert.True(o.B2B_3b18CAB_ActulizaGuia(), o.MensajeDeResultado);
        Assert.Equal(guia, TestDb.Query(Db, "SELECT C3b18_GUIAConfirmada FROM B2B_3B18CAB WHERE ID_B2B_3B18_Cab = @p0", o.ID_B2B_3B18_Cab).Rows[0][0]);

        // A zero status id must make Guarda fail.
        o.ID_B2B_ShipmentStatus = 0;
        Assert.False(o.Guarda());
    }

    /// <summary>A ticket of the account (numeric id, as the 3B3 classes carry it) with its reference.</summary>
    static int Incidencia(string referencia)
    {
        // Seeding from a new Guid gives each call its own sequence. Two new Random() objects made
        // in the same clock tick would produce the same numbers.
        int id = new Random(Guid.NewGuid().GetHashCode()).Next(100000000, 999999999);
        // The ticket gets a reference, which the 3B3 v11 XML is expected to carry as its
        // OrderNumber.
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Incidencia (ID_Incidencia, Inc_Referencia) VALUES (@p0, @p1)", id.ToString(), referencia);
        return id;
    }

    [Fact]
    public void Genera3b3v11_EscribeElTextoYSuXmlYLosRegistra_EstatusInexistenteSeRechaza()
    {
        // The output folder keeps the yyyy/MM/dd placeholders, which Genera3b3 is expected to
        // replace with today's date.
        string salida = Path.Combine(Path.GetTempPath(), "wms_b2b_3b3", "yyyy", "MM", "dd");
        // ON DUPLICATE KEY UPDATE makes the ID_b2b_out parameter point at this folder whether or
        // not an earlier run created it.
        TestDb.Query("FH_GESTION", "INSERT INTO FH_GestionParametro (Pag_Parametro, Pag_Valor) VALUES ('ID_b2b_out', @p0) ON DUPLICATE KEY UPDATE Pag_Valor = @p0", salida);
        string carrier = TestDb.Unique("SCAC");
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Carrier (Car_Descripcion) VALUES (@p0)", carrier);
        // The carrier is looked up by its unique description to get its generated id. The XML is
        // expected to carry that description as ScacCode.
        int idCarrier = Convert.ToInt32(TestDb.Query(Db, "SELECT id_Carrier FROM MELVIFEN_Carrier WHERE Car_Descripcion = @p0", carrier).Rows[0][0]);
        string pedido = TestDb.Unique("ORD");
        int inc = Incidencia(pedido);
        string c1 = TestDb.Unique("PU"), c2 = TestDb.Unique("DL");
        int s1 = Estatus(c1, "Recogido/Pickup"), s2 = Estatus(c2, "Entregado en destino");

        // One report is generated per status, under the same ticket and carrier, so the ticket
        // ends with two 3B3 headers.
        foreach (var s in new[] { s1, s2 })
        {
            var o = new clsMELVIFEN_B2B_3b3_v11_01 { BaseDeDatos = Db, ID_Incidencia = inc, ID_Carrier = idCarrier, ID_B2B_ShipmentStatus = s, ID_PersonaUsuario = 1 };
            Assert.True(o.Genera3b3(), o.MensajeError + " " + o.MensajeDeResultado + " " + o.strError);
            Assert.StartsWith(salida.Replace("yyyy", DateTime.Now.ToString("yyyy")).Replace("MM", DateTime.Now.ToString("MM")).Replace("dd", DateTime.Now.ToString("dd")), o.RutaSalida);
            // A .TXT sibling of the XML is expected beside it, with four lines, the last being the
            // SSH record.
            string[] txt = File.ReadAllLines(Path.ChangeExtension(o.RutaSalida, ".TXT"));
            Assert.Equal(4, txt.Length);
            Assert.StartsWith("SSH|", txt[3]);
            var xml = System.Xml.Linq.XDocument.Load(o.RutaSalida).Root.Element("SSH");
            Assert.Equal(pedido, xml.Element("OrderNumber").Value);
            Assert.Equal(carrier, xml.Element("ScacCode").Value);
            Assert.Equal(s == s1 ? c1 : c2, xml.Element("ShipCode").Value);
            // For s1, whose description is "Recogido/Pickup", the expected ShipDescription is only
            // the text before the slash.
            Assert.Equal(s == s1 ? "Recogido" : "Entregado en destino", xml.Element("ShipDescription").Value);
            // The 3B3 header links to the outgoing XML record. That record must hold the file's
            // name and its exact contents, under XML type 4.
            var reg = TestDb.Query(Db, "SELECT x.ID_XML_Tipo, x.Xsa_XML_ArchivoNombre, x.Xsa_XML FROM B2B_3B3CAB c JOIN MELVIFEN_XML_Saliente x ON x.ID_XML_Saliente = c.ID_XML_Saliente WHERE c.ID_B2B_3B3_Cab = @p0", o.ID_B2B_3B3_Cab);
            Assert.Equal(4, Convert.ToInt32(reg.Rows[0][0]));
            Assert.Equal(Path.GetFileName(o.RutaSalida), reg.Rows[0][1]);
            Assert.Equal(File.ReadAllText(o.RutaSalida), reg.Rows[0][2]);
        }
        // Exactly two headers are expected for the ticket, one per Genera3b3 call above.
        Assert.Equal(2L, Convert.ToInt64(TestDb.Query(Db, "SELECT COUNT(*) FROM B2B_3B3CAB WHERE ID_Incidencia = @p0", inc).Rows[0][0]));

        // Status 999999999 is not expected to exist, so generation must fail with a "no existe"
        // message.
        var mal = new clsMELVIFEN_B2B_3b3_v11_01 { BaseDeDatos = Db, ID_Incidencia = inc, ID_Carrier = idCarrier, ID_B2B_ShipmentStatus = 999999999, C3B3_SSHShipCode = "X", ID_PersonaUsuario = 1 };
        Assert.False(mal.Genera3b3());
        Assert.Contains("no existe", mal.MensajeDeResultado);
    }

    /// <summary>
    /// Builds a two-line MELVIFEN_Wst_02 message. The second line's quantity comes from the caller,
    /// so a test can make it non-numeric while everything else stays valid.
    /// </summary>
    static string Wst02(string uuid, string referencia, string cantidad) =>
        "<?xml version=\"1.0\" encoding=\"utf-8\"?><MELVIFEN_Wst_02><ID_PersonaEntidad>2</ID_PersonaEntidad><UUID>" + uuid + "</UUID><Osa_Referencia>" + referencia +
        "</Osa_Referencia><Detalle><Prd_ClaveProducto>P-1</Prd_ClaveProducto><Osd_Cantidad>5</Osd_Cantidad></Detalle>" +
        "<Detalle><Prd_ClaveProducto>P-2</Prd_ClaveProducto><Osd_Cantidad>" + cantidad + "</Osd_Cantidad></Detalle></MELVIFEN_Wst_02>";

    /// <summary>As a receiving service would: recognise the root, write it to disk, validate against the XSD, file it by account and date, store it and its acknowledgement.</summary>
    static clsXML_Functions.clsMELVIFEN_XML_Entrante Recibe(string xml, string nombre)
    {
        // The XSD is read from an XSD folder under the test run's base directory.
        var x = new clsXML_Functions.clsMELVIFEN_XML_Entrante { strXML = xml, XML_ArchivoNombre = nombre,
            XSD_Ruta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XSD", "MELVIFEN_Wst_02.xsd") };
        Assert.True(x.Xti_Nombre_Get(), x.MensajeDeResultado);
        Assert.True(x.XML_EscribeEnDisco(xml), x.MensajeDeResultado);
        // The validation result is not asserted. An invalid message still goes on to GeneraWst03,
        // and the outcome is read from the acknowledgement's status.
        x.XML_ValidaEstructura();
        Assert.True(x.GeneraWst03(), x.MensajeDeResultado);
        return x;
    }

    [Fact]
    public void XmlDelSocio_ValidaArchivaPorCuentaYFechaGuardaYAcusa_CantidadNoNumericaSeRechaza()
    {
        string uuid = Guid.NewGuid().ToString();
        // The session row ties this UUID to user 1, which ID_PersonaUsuario_get is expected to
        // find.
        TestDb.Query(Db, "INSERT INTO FHL_Wst_Sesion (Wst_Ses_UUID, ID_PersonaUsuario) VALUES (@p0, 1)", uuid);
        string nombre = TestDb.Unique("W02") + ".xml", referencia = TestDb.Unique("REF");
        var x = Recibe(Wst02(uuid, referencia, "2.5"), nombre);
        Assert.Equal(Db, x.BaseDeDatos);
        Assert.Equal(uuid, x.UUID);
        // The stored path is a fixed root, then the database, the root element name, today's year,
        // month and day, and the original file name, joined with backslashes.
        Assert.Equal(string.Join("\\", "C:", "TMP", "XML_Entrante", Db, "MELVIFEN_Wst_02", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), nombre), x.XML_Ruta);
        Assert.Contains(referencia, File.ReadAllText(x.XML_Ruta));
        // A valid message is expected to get acknowledgement status 340. The non-numeric one
        // further down gets 341.
        Assert.Equal(340, x.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.ID_Estatus);
        Assert.True(x.ID_PersonaUsuario_get(), x.MensajeDeResultado);
        Assert.Equal(1, x.ID_PersonaUsuario);
        // XML_Entrante_Guarda must run first: its id is the key under which the acknowledgement is
        // stored and looked up.
        Assert.True(x.XML_Entrante_Guarda(), x.MensajeDeResultado);
        Assert.True(x.ID_XML_Entrante > 0);
        Assert.True(x.XML_Saliente_Guarda(), x.MensajeDeResultado);
        var acuse = TestDb.Query(Db, "SELECT Xsa_XML, Xsa_XML_ArchivoNombre FROM MELVIFEN_XML_Saliente WHERE ID_XML_Entrante = @p0", x.ID_XML_Entrante);
        Assert.Contains("<ID_Estatus>340</ID_Estatus>", acuse.Rows[0][0].ToString());
        Assert.Contains(uuid, acuse.Rows[0][0].ToString());
        // The acknowledgement file name is the incoming name with a "Resp_" prefix.
        Assert.Equal("Resp_" + nombre, acuse.Rows[0][1]);

        var mal = Recibe(Wst02(uuid, TestDb.Unique("REF"), "dos"), TestDb.Unique("W02") + ".xml");
        Assert.Equal(341, mal.MELVIFEN_Wst_03_Resp.MELVIFEN_Wst_03_Header.ID_Estatus);
        // The error message must name the field that failed, here Osd_Cantidad.
        Assert.Contains("Osd_Cantidad", mal.MensajeDeResultado);
    }

    [Fact]
    public void ValidadoresDeEntradaDelServicio_AceptanUnMensajeBuenoYRechazanUnoMalo()
    {
        var v = new clsMELVIFEN_Wst_ClaseBase();
        var t = new DataTable("Wst_02");
        // Columns are added untyped, so every value arrives as text and each validator must parse
        // it itself.
        foreach (var c in new[] { "Osa_Referencia", "ID_Almacen", "Osd_Cantidad", "Osa_Urgente", "Osa_FechaEmbarque" }) t.Columns.Add(c);
        t.Rows.Add("REF-1", "1", "2.5", "true", "2026-12-14");
        var ds = new DataSet(); ds.Tables.Add(t);
        // The validators are chained with &&, so a row fails at the first bad field. The reference
        // must be at most 10 characters; the store id, quantity and ship date are required, and
        // the urgent flag is optional.
        Func<DataRow, bool> valida = r => v.validaCampoString(r["Osa_Referencia"].ToString(), "Osa_Referencia", true, 10) && v.validaCampoEntero(r["ID_Almacen"].ToString(), "ID_Almacen", true)
            && v.validaCampoFloat(r["Osd_Cantidad"].ToString(), "Osd_Cantidad", true) && v.validaCampoBool(r["Osa_Urgente"].ToString(), "Osa_Urgente", false)
            && v.validaCampoDateTime(r["Osa_FechaEmbarque"].ToString(), "Osa_FechaEmbarque", true);
        // The structure checks run first: a non-null data set with one table, at least one row,
        // and the pipe-separated required columns present.
        Assert.True(!v.DataSetEsNulo(ds) && v.DataSetTablesCount(ds, 1) && !v.DataTableSinRows(t, "Wst_02") && v.validaColumnas(t, "Osa_Referencia|ID_Almacen|Osd_Cantidad", "Wst_02"));
        Assert.True(valida(t.Rows[0]));
        string uuid = Guid.NewGuid().ToString();
        // This session is stored under FH_ADS with user 7. validaSesion is expected to find it
        // there and copy the user into ID_PersonaUsuario.
        TestDb.Query("FH_ADS", "INSERT INTO FHL_Wst_Sesion (Wst_Ses_UUID, ID_PersonaUsuario) VALUES (@p0, 7)", uuid);
        v.UUID = uuid;
        Assert.True(v.validaSesion());
        Assert.Equal(7, v.ID_PersonaUsuario);
        // A fresh Guid has no session row, so validation must fail.
        v.UUID = Guid.NewGuid().ToString();
        Assert.False(v.validaSesion());
        // Prd_ClaveProducto is not a column of the table, so validaColumnas must fail.
        Assert.False(v.validaColumnas(t, "Osa_Referencia|Prd_ClaveProducto", "Wst_02"));
        // Each bad row breaks one rule: a 16-character reference, a non-integer store, an empty
        // required quantity, "si" as a boolean, and a day-31 month-31 date. The fifth row's empty
        // urgent flag passes because that field is optional.
        foreach (var malo in new[] { new[] { "REFERENCIA-LARGA", "1", "2.5", "true", "2026-12-14" }, new[] { "REF-2", "uno", "2.5", "true", "2026-12-14" },
                                     new[] { "REF-3", "1", "", "true", "2026-12-14" }, new[] { "REF-4", "1", "2", "si", "2026-12-14" }, new[] { "REF-5", "1", "2", "", "31/31/2026" } })
            Assert.False(valida(t.Rows.Add(malo)), string.Join("|", malo));
    }

    [Fact]
    public void Timbrado_DevuelveElTimbreDelXmlEnviado_UnXmlInvalidoOSinUsuarioTraeElErrorDelServicio()
    {
        // The client derives from WCF's ClientBase, which tests/Tests.csproj does not reference: created and called by reflection.
        object cliente = Activator.CreateInstance(typeof(Wms_Classes.timbrado.AuthenticationHeader).Assembly.GetType("Wms_Classes.timbrado.ServicioTimbradoPruebasSoapClient"));
        // GeneraTimbre returns an Error and hands the stamp back through an out string.
        // MakeByRefType selects that overload, and after Invoke the third slot of args holds the
        // stamp.
        Func<Wms_Classes.timbrado.AuthenticationHeader, byte[], Tuple<Wms_Classes.timbrado.Error, string>> genera = (a, x) =>
        {
            var args = new object[] { a, x, null };
            var e = (Wms_Classes.timbrado.Error)cliente.GetType().GetMethod("GeneraTimbre", new[] { a.GetType(), typeof(byte[]), typeof(string).MakeByRefType() }).Invoke(cliente, args);
            return Tuple.Create(e, (string)args[2]);
        };
        var auth = new Wms_Classes.timbrado.AuthenticationHeader { Usuario = "wms", Contrasena = "wms" };
        string f1 = TestDb.Unique("F"), f2 = TestDb.Unique("F");
        byte[] cfdi1 = System.Text.Encoding.UTF8.GetBytes("<Comprobante Version=\"3.3\" Folio=\"" + f1 + "\" Total=\"116.00\" />");
        byte[] cfdi2 = System.Text.Encoding.UTF8.GetBytes("<Comprobante Version=\"3.3\" Folio=\"" + f2 + "\" Total=\"58.00\" />");
        var r1 = genera(auth, cfdi1);
        // cfdi1 is stamped twice so its repeated UUID can be compared. cfdi2 is there to show that
        // a different document gets a different UUID.
        string t1 = r1.Item2, t2 = genera(auth, cfdi2).Item2, t1b = genera(auth, cfdi1).Item2;
        Assert.True(r1.Item2 != null, "sin timbre");
        Assert.Equal(0, r1.Item1.Codigo);
        var timbre = System.Xml.Linq.XElement.Parse(t1);
        // The expected SelloCFD is the SHA-256 of the sent bytes as uppercase hex with
        // BitConverter's dashes removed: 32 bytes become 64 characters.
        string sello = BitConverter.ToString(System.Security.Cryptography.SHA256.Create().ComputeHash(cfdi1)).Replace("-", "");
        Assert.Equal(sello, (string)timbre.Attribute("SelloCFD"));
        Assert.Equal((string)timbre.Attribute("UUID"), (string)System.Xml.Linq.XElement.Parse(t1b).Attribute("UUID"));
        Assert.NotEqual((string)timbre.Attribute("UUID"), (string)System.Xml.Linq.XElement.Parse(t2).Attribute("UUID"));
        // Bytes that are not XML are expected to give code 301, a description starting "El XML no
        // es valido", and no stamp.
        var mal = genera(auth, System.Text.Encoding.UTF8.GetBytes("no es xml"));
        Assert.Null(mal.Item2);
        Assert.Equal(301, mal.Item1.Codigo);
        Assert.StartsWith("El XML no es valido", mal.Item1.Descripcion);
        // A header with no user or password is expected to give code 300, "Usuario no valido.",
        // and no stamp.
        var sinUsuario = genera(new Wms_Classes.timbrado.AuthenticationHeader(), cfdi1);
        Assert.Equal(new object[] { 300, "Usuario no valido.", null }, new object[] { sinUsuario.Item1.Codigo, sinUsuario.Item1.Descripcion, sinUsuario.Item2 });
    }

    [Fact]
    public void EnvioFtp_SubeElArchivoALaCarpetaDelServidor_UnArchivoInexistenteFalla()
    {
        // Server, user and password come from the app settings FtpServidor, FtpUsuario and
        // FtpPassword.
        var cfg = System.Configuration.ConfigurationManager.AppSettings;
        // Two files with different contents make sure each download returns its own upload and not
        // an earlier file.
        foreach (var contenido in new[] { "ISA*00*uno~", "ISA*00*dos~" })
        {
            string archivo = Path.Combine(Path.GetTempPath(), TestDb.Unique("ftp") + ".edi");
            File.WriteAllText(archivo, contenido);
            new ClsUtilities().SendFtpFile(archivo);
            // The upload is read back from the server's /fh_calranex/out/pendiente/ folder under
            // the same file name.
            var baja = (System.Net.FtpWebRequest)System.Net.WebRequest.Create("ftp://" + cfg["FtpServidor"] + "/fh_calranex/out/pendiente/" + Path.GetFileName(archivo));
            baja.Credentials = new System.Net.NetworkCredential(cfg["FtpUsuario"], cfg["FtpPassword"]);
            baja.Method = System.Net.WebRequestMethods.Ftp.DownloadFile;
            using (var r = new StreamReader(baja.GetResponse().GetResponseStream()))
                Assert.Equal(contenido, r.ReadToEnd());
        }
        // ThrowsAny accepts FileNotFoundException as well, since it derives from IOException.
        Assert.ThrowsAny<IOException>(() => new ClsUtilities().SendFtpFile(Path.Combine(Path.GetTempPath(), TestDb.Unique("no") + ".edi")));
    }
}
