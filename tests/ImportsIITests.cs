/*
 * Builds workbooks and text files in memory, posts each one the way a page's upload control
 * receives it, and runs it through one import class per test. For most classes a test checks three
 * cases: a good file stores its rows in the account database, the same file name is loaded a
 * second time, and a bad cell is reported. The outcome of each case is read back from the log_
 * workbook the class writes beside the file. Sube sets the es-MX culture and posts the bytes, Hoja
 * builds a one-sheet workbook, and Celda and Volcado read the log. Cuenta and TestDb.Query check
 * what was stored. TestDb.Unique names keep each run's files and keys apart, so a refusal of a
 * repeated file comes from the earlier call in the same test.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;
using Xunit;

/// <summary>Each job through its import class, with a file posted to the request the way a
/// page's AsyncFileUpload receives it.</summary>
public class ImportsIITests
{
    /// <summary>
    /// Account database for the tests that name no other; the price, relation and order-out tests
    /// use FH_ELVERIX, the fuel-voucher test FH_DISTRIBUCION and the EPL test FH_IXROVEL.
    /// </summary>
    const string Db = "FH_RENVEVEL";
    /// <summary>
    /// User id passed to every class that takes one, and written into the session as Id_Persona by
    /// Sesion.
    /// </summary>
    const int Persona = 1;

    /// <summary>Posts the file under the control's ID and returns the page's upload control holding it.</summary>
    static AsyncFileUpload Sube(string id, string archivo, byte[] contenido)
    {
        // The application's pages run in es-MX (MELVIFEN_InicioSesionEs); the imports parse "30/12/1899" in it.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX");
        // The culture is set before the post, so the class parses dates and numbers under es-MX.
        // The id must be the control name the class looks for, and that name differs by class:
        // fuFile, fuLent, fuLEnt and fuFacturacion. Post takes its arguments in a different order
        // than Sube.
        return ImportsITests.Post(archivo, contenido, id);
    }

    /// <summary>The logged-in user's session as the pages leave it: Id_Persona and the account database sBase.</summary>
    static void Sesion(string db) => TestDb.Session(db, HttpContext.Current)["Id_Persona"] = Persona.ToString();

    /// <summary>A one-sheet workbook: the rows given from row <paramref name="desde"/> (null = empty cell).</summary>
    static byte[] Hoja(int desde, params object[][] filas) => ImportsITests.SheetFrom(desde, filas);

    /// <summary>
    /// Collects the cells of one row; a null entry becomes an empty cell, and a row shorter than
    /// the header leaves the remaining cells absent.
    /// </summary>
    static object[] F(params object[] celdas) => celdas;

    /// <summary>
    /// Reopens the workbook on each call; row and column are 1-based, and an empty cell comes back
    /// as "" because Convert.ToString of a null object gives an empty string.
    /// </summary>
    static string Celda(string ruta, int fila, int col) => Convert.ToString(new XlsFile(ruta).GetCellValue(fila, col));

    /// <summary>Every filled cell of a log workbook, for a failure's message.</summary>
    static string Volcado(string ruta)
    {
        // A missing log is reported by its path instead of throwing, so an assertion that uses
        // this text as its failure message can still be built.
        if (!File.Exists(ruta)) return "(sin " + ruta + ")";
        var x = new XlsFile(ruta);
        var sb = new StringBuilder();
        // Scans columns 1 to 60, which covers the widest log column read here (47, fuel vouchers);
        // a filled cell is listed as (row,column)=value.
        for (int r = 1; r <= x.RowCount; r++)
            for (int c = 1; c <= 60; c++)
                if (x.GetCellValue(r, c) != null) sb.Append("(" + r + "," + c + ")=" + x.GetCellValue(r, c) + " ");
        return sb.ToString();
    }

    /// <summary>
    /// Returns the first column of the first row as a long, for COUNT(*) and SUM alike; a SUM over
    /// no rows returns DBNull, and Convert.ToInt64 throws on that.
    /// </summary>
    static long Cuenta(string db, string sql, params object[] valores) => Convert.ToInt64(TestDb.Query(db, sql, valores).Rows[0][0]);

    /// <summary>
    /// Inserts a product under a fresh unique key and returns the key. Tests use it as the
    /// component, as the kit and as the order's SKU.
    /// </summary>
    static string Producto(string db)
    {
        string clave = TestDb.Unique("P");
        TestDb.Query(db, "INSERT INTO FHL_Producto (Prd_ClaveProducto, Prd_Descripcion) VALUES (@p0, 'importacion II')", clave);
        return clave;
    }

    [Fact]
    public void ProductoKit_ImportsTwoComponents_RefusesBadQuantityAndRepeatedFile()
    {
        // The class writes its log as log_ plus the file name inside carpetaGuardaArchivo, which
        // is where Celda reads it below.
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new clsMELVIFEN_Imp_ProductoKit { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\" }
                .ImportaProductoKit(Sube("fuFile", archivo, contenido));
        var cab = F("Nombre Almacen", "Nombre Maleta", "Nombre Bulto", "Clave Producto", "Cantidad");
        // The kit's own key doubles as the file name, so the name is new on every run and only the
        // second call below finds it already loaded.
        string maleta = Producto(Db), archivo = maleta + ".xls";
        // Two rows under one kit, each with a fresh component and a quantity written as text ("2",
        // "3").
        byte[] ok = Hoja(1, cab, F("A1", maleta, "B1", Producto(Db), "2"), F("A1", maleta, "B1", Producto(Db), "3"));

        Assert.True(importa(archivo, ok));
        // Row 2 is the first data row; the result sits in column 6, one past the five data
        // columns.
        Assert.Equal("Componente registrado.", Celda("c:\\tmp\\log_" + archivo, 2, 6));
        // Kit rows are joined to the kit's product id through its key; two components give 2.
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_ProductoKit k JOIN FHL_Producto p ON p.ID_Producto = k.ID_ProductoKit WHERE p.Prd_ClaveProducto = @p0", maleta));

        // The same file name is refused, and the refusal is written in row 1 of the log rather
        // than on a data row.
        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 6));

        string mala = TestDb.Unique("K") + ".xls";
        // "dos" in the Cantidad column fails the integer check, and the message names the column
        // with its 1-based index, 5.
        Assert.False(importa(mala, Hoja(1, cab, F("A1", maleta, "B1", Producto(Db), "dos"))));
        Assert.Equal("Se esperaba un valor de tipo entero en la columna Cantidad(5).", Celda("c:\\tmp\\log_" + mala, 2, 6));
    }

    /// <summary>
    /// The price workbook identifies products by their numeric id, not by their key, so the rows
    /// are built from this lookup.
    /// </summary>
    static long IdProducto(string db, string clave) => Convert.ToInt64(TestDb.Query(db, "SELECT ID_Producto FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", clave).Rows[0][0]);

    [Fact]
    public void ProductoPrecio_UpdatesTwoPrices_RefusesNonNumericKeyAndRepeatedFile()
    {
        const string elv = "FH_ELVERIX";
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            // The call takes an empty first argument, the user, the control with its page, the
            // database and the server address.
            return new clsMELVIFEN_Imp_ProductoPrecio().ProductoPrecio("", Persona, fu, fu.Page, elv, "127.0.0.1");
        };
        var cab = F("Clave Producto WMS", "Descripción", "Estilo", "Código EAN", "Talla", "Color", "Precio");
        string a = Producto(elv), b = Producto(elv), archivo = a + ".xls";
        // Header on row 6, data from row 7; the prices "10.5" and "20" are text cells that the
        // class converts.
        byte[] ok = Hoja(6, cab, F(IdProducto(elv, a).ToString(), "d", "e", "1", "M", "R", "10.5"), F(IdProducto(elv, b).ToString(), "d", "e", "2", "M", "R", "20"));

        Assert.True(importa(archivo, ok));
        Assert.Equal("Precio actualizado.", Celda("c:\\tmp\\log_" + archivo, 7, 9));
        // The two updated prices add up to 10.5 + 20 = 30.5, read back as a decimal.
        Assert.Equal(30.5m, Convert.ToDecimal(TestDb.Query(elv, "SELECT SUM(Prd_Precio) FROM FHL_Producto WHERE Prd_ClaveProducto IN (@p0, @p1)", a, b).Rows[0][0]));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 9));

        string mala = TestDb.Unique("PP") + ".xls";
        // "X1" in column 1 fails the integer check that the WMS product id must pass.
        Assert.False(importa(mala, Hoja(6, cab, F("X1", "d", "e", "1", "M", "R", "10"))));
        Assert.Equal("Se esperaba un valor de tipo entero en la columna Clave Producto WMS(1).", Celda("c:\\tmp\\log_" + mala, 7, 9));

        string c = Producto(elv);
        // A six-digit price with two decimals is stored exactly: 123456.78 reads back unchanged as
        // a decimal.
        Assert.True(importa(c + ".xls", Hoja(6, cab, F(IdProducto(elv, c).ToString(), "d", "e", "3", "M", "R", "123456.78"))));
        Assert.Equal(123456.78m, Convert.ToDecimal(TestDb.Query(elv, "SELECT Prd_Precio FROM FHL_Producto WHERE Prd_ClaveProducto = @p0", c).Rows[0][0]));
    }

    [Fact]
    public void ProductoRelacion_RelatesTwoCodes_RefusesUnknownWmsProductAndRepeatedFile()
    {
        const string elv = "FH_ELVERIX";
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            return new clsMELVIFEN_Imp_ProductoRelacion().ProductoRelacion("", Persona, fu, fu.Page, elv, "127.0.0.1");
        };
        // The header repeats Código EAN, Talla and Color; the second group, from column 8, is the
        // WMS side, and its column 8 is matched against the products.
        var cab = F("Código EAN", "Código SKU Nordaza", "Talla", "Color", "Número de estilo", "Concatenando Estilo y Talla", "Estilo", "Código EAN", "Talla", "Color");
        string a = Producto(elv), b = Producto(elv), archivo = a + ".xls", ean = TestDb.Unique("E");
        // Both rows share one new EAN and point column 8 at the two fresh product keys, so two
        // code rows end up under that EAN.
        byte[] ok = Hoja(2, cab, F(ean, "S1", "M", "R", "E1", "E1M", "W", a, "M", "R"), F(ean, "S2", "G", "R", "E1", "E1G", "W", b, "G", "R"));

        Assert.True(importa(archivo, ok));
        // Header on row 2, so the first data row is row 3; results go in column 12.
        Assert.Equal("Relacion registrada.", Celda("c:\\tmp\\log_" + archivo, 3, 12));
        Assert.Equal(2, Cuenta(elv, "SELECT COUNT(*) FROM FHL_ProductoCodigo WHERE Prcd_EAN = @p0", ean));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 12));

        string mala = TestDb.Unique("PR") + ".xls";
        // "NOEXISTE" in column 8 matches no product, and the message quotes it as the WMS
        // product's EAN.
        Assert.False(importa(mala, Hoja(2, cab, F(ean, "S3", "M", "R", "E1", "E1M", "W", "NOEXISTE", "M", "R"))));
        Assert.Equal("No existe el producto WMS con el EAN NOEXISTE.", Celda("c:\\tmp\\log_" + mala, 3, 12));
    }

    [Fact]
    public void OrdenSalidaNoOrdenCompra_MakesOneOrderOfTwoLines_RefusesTextDateAndRepeatedFile()
    {
        const string elv = "FH_ELVERIX";
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            return new clsFHL_Imp_OrdenSalidaNoOrdenCompra().OrdenSalidaNoOrdenCompra("", Persona, fu, fu.Page, elv, "127.0.0.1");
        };
        // Header on row 8, data from row 9; the result column is 13, three past the ten headings.
        var cab = F("Ticket Salida", "Referencia", "Clave del destino", "Destino", "Fecha Entrega", "No. de Caja", "SKU / Estilo Elverix", "EAN Nordaza", "Número de piezas", "Orden de Compra");
        string referencia = TestDb.Unique("R"), archivo = referencia + ".xls";
        // Both rows carry the same ticket and reference, so they become one order of two lines.
        // The delivery date is a numeric cell in the workbook's date-serial form, not text.
        byte[] ok = Hoja(8, cab, F("T1", referencia, "D1", "Tienda", 46000, "C1", Producto(elv), "E1", "5", "OC1"),
                                 F("T1", referencia, "D1", "Tienda", 46000, "C2", Producto(elv), "E2", "7", "OC1"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        // The order's message sits on the first data row (row 9).
        Assert.StartsWith("Salida 3-", Celda("c:\\tmp\\log_" + archivo, 9, 13));
        // Details are matched to their order on both ID_OrdenSalida and ID_Incidencia, and the
        // order is found by the unique reference.
        Assert.Equal(2, Cuenta(elv, "SELECT COUNT(*) FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o ON o.ID_OrdenSalida = d.ID_OrdenSalida AND o.ID_Incidencia = d.ID_Incidencia WHERE o.Osa_Referencia = @p0", referencia));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 13));

        string mala = TestDb.Unique("SOC") + ".xls";
        // Text in the date column (column 5) fails the date check.
        Assert.False(importa(mala, Hoja(8, cab, F("T1", referencia, "D1", "Tienda", "mañana", "C1", Producto(elv), "E1", "5", "OC1"))));
        Assert.Equal("Se esperaba un valor de tipo fecha en la columna Fecha Entrega(5).", Celda("c:\\tmp\\log_" + mala, 9, 13));

        // A server whose culture puts the month first reads the delivery date's serial number as well.
        string us = TestDb.Unique("R");
        // Sube is called before the switch to en-US because it resets the culture to es-MX itself.
        // The finally block restores es-MX, since the culture belongs to the thread the later
        // tests share.
        var fuUs = Sube("fuFile", us + ".xls", Hoja(8, cab, F("T1", us, "D1", "Tienda", 46000, "C1", Producto(elv), "E1", "5", "OC1")));
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        try { Assert.True(new clsFHL_Imp_OrdenSalidaNoOrdenCompra().OrdenSalidaNoOrdenCompra("", Persona, fuUs, fuUs.Page, elv, "127.0.0.1"), Volcado("c:\\tmp\\log_" + us + ".xls")); }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-MX"); }
    }

    /// <summary>A row of <paramref name="columnas"/> cells with the given 1-based columns filled.</summary>
    static object[] Fila(int columnas, params object[] colValor)
    {
        // colValor alternates a 1-based column and its value: Fila(45, 1, "1", 16, c1) sets r[0] =
        // "1" and r[15] = c1 and leaves the rest null. An odd count, or a column above columnas,
        // throws IndexOutOfRangeException.
        var r = new object[columnas];
        for (int k = 0; k < colValor.Length; k += 2) r[(int)colValor[k] - 1] = colValor[k + 1];
        return r;
    }

    [Fact]
    public void ValeCombustible_RecordsTwoVouchers_RefusesTextDateAndRepeatedFile()
    {
        const string dis = "FH_DISTRIBUCION";
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            // The class is built with no folder set, and its log is read from c:\tmp below.
            return new clsMELVIFEN_Imp_ValeCombustible().ValeCombustible("", Persona, fu, fu.Page, dis, "127.0.0.1");
        };
        // The nulls leave headings 2, 4, 5, 8, 9 and 11 blank, as the layout this class reads has
        // them; the header has 45 cells.
        var cab = F("Id Grupo Región", null, "Grupo Región", null, null, "Id Región", "Región", null, null, "Id Centro Costos", null, "Centro Costos",
            "Num Tarjeta", "Id Vehículo", "Descripción Vehículo", "No Comprobante", "Fecha Transacción", "Tipo Transaccion", "Codigo Pemex",
            "Razon Social Afiliado", "Certificacion Cualli", "Estado/Ciudad Transacción", "Km Ant Transaccion", "Km Transaccion", "Recorrido",
            "Rendimiento Vehículo", "Rendimiento Real", "Capacidad Tanque", "Mercancia", "Descripcion Mercancia", "Cantidad Mercancia",
            "Precio Unitario Merc", "Saldo Ant Transaccion", "Saldo Actual Despues de Transaccion", "Importe Neto", "Monto IVA", "IVA %",
            "Importe Transaccion", "ID Descuento", "Estado Transaccion", "Id Terminal", "Placa", "Conductor", "Observaciones", "Respuesta");
        string c1 = TestDb.Unique("V"), c2 = TestDb.Unique("V"), archivo = c1 + ".xls";
        // Header on row 15, data from row 16. Columns used: 1 is "1", 16 is the voucher number, 17
        // is a date serial, 31 is "40"/"30" and 38 is "900"/"700". The log column is 47.
        byte[] ok = Hoja(15, cab, Fila(45, 1, "1", 16, c1, 17, 46000, 31, "40", 38, "900"), Fila(45, 1, "1", 16, c2, 17, 46001, 31, "30", 38, "700"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.StartsWith("Vale VIC", Celda("c:\\tmp\\log_" + archivo, 16, 47));
        // Both vouchers must be stored with a quantity of liters above zero.
        Assert.Equal(2, Cuenta(dis, "SELECT COUNT(*) FROM MELVIFEN_ValesCombustible WHERE ValCom_NoVale IN (@p0, @p1) AND ValCom_Litros > 0", c1, c2));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 47));

        string mala = TestDb.Unique("VC") + ".xls";
        // Text in column 17 fails the date check and fails the file.
        Assert.False(importa(mala, Hoja(15, cab, Fila(45, 1, "1", 16, TestDb.Unique("V"), 17, "ayer"))));
        Assert.Equal("Se esperaba un valor de tipo fecha en la columna Fecha Transacción(17).", Celda("c:\\tmp\\log_" + mala, 16, 47));

        string otra = TestDb.Unique("VC") + ".xls";
        var fuOtra = Sube("fuFile", otra, Hoja(15, cab, Fila(45, 1, "1", 16, TestDb.Unique("V"), 17, "ayer")));
        // With carpetaGuardaArchivo set to another folder, the log is written there, so the folder
        // comes from the property.
        Assert.False(new clsMELVIFEN_Imp_ValeCombustible { carpetaGuardaArchivo = "c:\\vales\\" }.ValeCombustible("", Persona, fuOtra, fuOtra.Page, dis, "127.0.0.1"));
        Assert.Equal("Se esperaba un valor de tipo fecha en la columna Fecha Transacción(17).", Celda("c:\\vales\\log_" + otra, 16, 47));
    }

    /// <summary>An EPL order-line record ("40"): PO line [2,5], SKU [7,10], plant [50,6], pieces [56,9], ship-to [173,4], booking [177,6].</summary>
    static string Epl40(string sku)
    {
        // A 183-character fixed-width line of spaces. pon overwrites from a 0-based offset, so the
        // summary's [offset,length] pairs are 0-based: pon(7, "SKU1      ") fills 7 to 16. A value
        // running past 183 throws.
        var l = new StringBuilder(new string(' ', 183));
        Action<int, string> pon = (i, v) => { for (int k = 0; k < v.Length; k++) l[i + k] = v[k]; };
        // Short values such as "12" in the nine-wide pieces field leave the rest of the field
        // blank.
        pon(0, "40"); pon(2, "00001"); pon(7, sku.PadRight(10)); pon(50, "PL01"); pon(56, "12"); pon(173, "ST01"); pon(177, "BK0001");
        return l.ToString();
    }

    [Fact]
    public void Epl_StoresTwoCartons_RefusesCartonWithoutSkuAndRepeatedFile()
    {
        // The lambda returns the importer so its MensajeDeResultado can be checked, and passes
        // Importar's bool out through this captured variable.
        bool resultado = false;
        Func<string, string[], clsFHL_Imp_EPL> importa = (archivo, lineas) =>
        {
            // The file goes to the temp folder under the same name on a repeated call, and
            // WriteAllLines overwrites it.
            string ruta = Path.Combine(Path.GetTempPath(), archivo);
            File.WriteAllLines(ruta, lineas);
            var imp = new clsFHL_Imp_EPL(ruta) { BaseDeDatos = "FH_IXROVEL", ID_PersonaUsuario = Persona, ImpEpl_ArchivoCSV = archivo + ".csv" };
            resultado = imp.Importar();
            return imp;
        };
        string archivo = TestDb.Unique("EPL") + ".txt", u1 = TestDb.Unique("U"), u2 = TestDb.Unique("U");
        // A "30" record carrying the PO, one "40" order line, and two "70" records whose carton id
        // starts at offset 8, padded to 20. This gives two cartons, stored as two rows.
        string[] ok = { "30PO12345678", Epl40("SKU1"), "70      " + u1.PadRight(20), "70      " + u2.PadRight(20) };

        Assert.True(importa(archivo, ok) != null && resultado);
        Assert.Equal(2, Cuenta("FH_IXROVEL", "SELECT COUNT(*) FROM FHL_Importacion_EPL WHERE ImpEpl_NombreArchivo = @p0 AND ImpEpl_SKU = 'SKU1' AND ImpEpl_PO = 'PO12345678'", archivo));

        var otra = importa(archivo, ok);
        // A repeat reports through MensajeDeResultado, because this class writes no log workbook.
        Assert.False(resultado);
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", otra.MensajeDeResultado);

        string mala = TestDb.Unique("EPL") + ".txt", u3 = TestDb.Unique("U");
        // A blank SKU in the "40" line leaves the carton with no SKU, and the whole file is
        // refused: no row of it is stored.
        var imp = importa(mala, new[] { "30PO12345678", Epl40(""), "70      " + u3.PadRight(20) });
        Assert.False(resultado);
        Assert.Equal("La caja " + u3 + " no tiene orden de compra o SKU.", imp.MensajeDeResultado);
        Assert.Equal(0, Cuenta("FH_IXROVEL", "SELECT COUNT(*) FROM FHL_Importacion_EPL WHERE ImpEpl_NombreArchivo = @p0", mala));
    }

    [Fact]
    public void Bulto_RecordsTwoParcelCounts_RefusesNonIntegerCountAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLent", archivo, contenido);
            // The session is filled after the post because this class takes its user and database
            // from it; no database property is set.
            Sesion(Db);
            return new clsMELVIFEN_Imp_Bulto { fuLent = fu, oPagina = fu.Page }.ImportarEntidadNegocioExcel();
        };
        string control = TestDb.Unique("C"), archivo = control + ".xls";
        // The No. column stays empty; one control with 3 and 4 parcels sums to 7.
        byte[] ok = Hoja(1, F("No.", "Control", "Bultos"), F(null, control, "3"), F(null, control, "4"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Se registraron los Bultos", Celda("c:\\tmp\\log_" + archivo, 1, 5));
        Assert.Equal(7, Cuenta(Db, "SELECT SUM(Bul_Bultos) FROM MELVIFEN_Bulto WHERE Bul_Control = @p0", control));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 5));

        string mala = TestDb.Unique("B") + ".xls";
        Assert.False(importa(mala, Hoja(1, F("No.", "Control", "Bultos"), F(null, control, "tres"))));
        // A non-integer count is reported on its row, and row 1 states that nothing was generated.
        Assert.Equal("El numero de bultos debe ser un entero mayor a cero: tres", Celda("c:\\tmp\\log_" + mala, 2, 5));
        Assert.Equal("No se generaron los registros", Celda("c:\\tmp\\log_" + mala, 1, 5));

        // a wrong header, or no file, releases the transaction and its connection
        foreach (byte[] contenido in new[] { Hoja(1, F("Numero")), new byte[0] })
        {
            var fu = Sube("fuLent", TestDb.Unique("B") + ".xls", contenido);
            Sesion(Db);
            var b = new clsMELVIFEN_Imp_Bulto { fuLent = fu, oPagina = fu.Page };
            Assert.False(b.ImportarEntidadNegocioExcel());
            Assert.Null(b.oConexion);
        }
    }

    [Fact]
    public void EntidadNegocio_AddsTwoEntitiesWithAddresses_RefusesUnknownIdAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLent", archivo, contenido);
            Sesion(Db);
            return new clsFHL_Imp_EntidadNegocio { fuLent = fu, oPagina = fu.Page }.ImportarEntidadNegocioExcel();
        };
        var cab = F("ID_EntidadNegocio");
        string referencia = TestDb.Unique("EN"), archivo = referencia + ".xls";
        // The header is a single cell. Rows of 39 cells: column 3 is "1", column 4 is the
        // reference, column 5 is the name, column 6 is a tax id, column 22 is the street and
        // column 24 is the postal code. The second row leaves out the tax id and the postal code,
        // yet both entities get an address.
        byte[] ok = Hoja(1, cab, Fila(39, 3, "1", 4, referencia, 5, "Cliente uno", 6, "XAXX010101000", 22, "Calle 1", 24, "01000"),
                                 Fila(39, 3, "1", 4, referencia, 5, "Cliente dos", 22, "Calle 2"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        // This class writes results in column 43, past the 39 data columns.
        Assert.Equal("Se generaron las Entidades", Celda("c:\\tmp\\log_" + archivo, 1, 43));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_EntidadNegocio e JOIN MELVIFEN_EntidadNegocioDireccion d ON d.ID_EntidadNegocio = e.ID_EntidadNegocio WHERE e.Ene_Referencia = @p0", referencia));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 43));

        string mala = TestDb.Unique("EN") + ".xls";
        // An id in column 1 that matches no entity is refused on its row, and row 1 states that no
        // entities were generated.
        Assert.False(importa(mala, Hoja(1, cab, Fila(39, 1, "999999999", 4, referencia, 5, "Nadie"))));
        Assert.Equal("No existe la entidad de negocio 999999999", Celda("c:\\tmp\\log_" + mala, 2, 43));
        Assert.Equal("No se generaron las Entidades", Celda("c:\\tmp\\log_" + mala, 1, 43));

        // a wrong header, or no file, releases the transaction and its connection
        foreach (byte[] contenido in new[] { Hoja(1, F("Entidad")), new byte[0] })
        {
            var fu = Sube("fuLent", TestDb.Unique("EN") + ".xls", contenido);
            Sesion(Db);
            var en = new clsFHL_Imp_EntidadNegocio { fuLent = fu, oPagina = fu.Page };
            Assert.False(en.ImportarEntidadNegocioExcel());
            Assert.Null(en.oConexion);
        }
    }

    [Fact]
    public void OrdenProduccion_MakesOneOrderOfTwoLines_RefusesMissingLotAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new clsMELVIFEN_Imp_OrdenProduccion().OrdenProducionBelnenor(Sube("fuLEnt", archivo, contenido), Persona.ToString(), Db, "127.0.0.1");
        Func<string, string, object[]> fila = (referencia, lote) =>
            F("1", referencia, "01/12/2026", "05/12/2026", null, "obs", Producto(Db), lote, "100", null, "4", "31/12/2027");
        string referencia = TestDb.Unique("OP"), archivo = referencia + ".xls";
        byte[] ok = Hoja(1, F("Procedimiento"), fila(referencia, "L1"), fila(referencia, "L2"));

        Assert.True(importa(archivo, ok));
        Assert.Equal("Se genero la orden de produccion", Celda("c:\\tmp\\log_" + archivo, 1, 14));
        // The order's number is reported on the last data row, row 3; row 1 holds the file's
        // outcome.
        Assert.StartsWith("Orden OPI", Celda("c:\\tmp\\log_" + archivo, 3, 14));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM FHL_OrdenProduccionDetalle d JOIN FHL_OrdenProduccion o ON o.ID_OrdenProduccion = d.ID_OrdenProduccion AND o.ID_Incidencia = d.ID_Incidencia WHERE o.Opr_Referencia = @p0", referencia));

        Assert.False(importa(archivo, ok));
        // This class words its repeat refusal differently from the classes above.
        Assert.Equal("Anteriormente ya fue procesado este archivo", Celda("c:\\tmp\\log_" + archivo, 1, 14));

        string mala = TestDb.Unique("OP");
        // The return value goes unchecked here; the log and the absence of the order carry the
        // outcome.
        importa(mala + ".xls", Hoja(1, F("Procedimiento"), fila(mala, null)));
        Assert.Equal("Es necesario el lote columna (H)", Celda("c:\\tmp\\log_" + mala + ".xls", 2, 14));
        Assert.Equal("No se genero la orden de produccion (2)", Celda("c:\\tmp\\log_" + mala + ".xls", 1, 14));
        // Nothing is stored for the reference, so no partial order is left.
        Assert.Equal(0, Cuenta(Db, "SELECT COUNT(*) FROM FHL_OrdenProduccion WHERE Opr_Referencia = @p0", mala));
    }

    [Fact]
    public void OrdenProduccion_ReportsALaterRowWithoutColumnA()
    {
        string referencia = TestDb.Unique("OP"), archivo = referencia + ".xls";
        Func<string, object[]> fila = procedimiento => F(procedimiento, referencia, "01/12/2026", "05/12/2026", null, "obs", Producto(Db), "L1", "100", null, "4", "31/12/2027");
        // Row 2 is complete and row 3 has no procedure; the error lands on row 3, and the order
        // for row 2 is not stored either.
        new clsMELVIFEN_Imp_OrdenProduccion().OrdenProducionBelnenor(Sube("fuLEnt", archivo, Hoja(1, F("Procedimiento"), fila("1"), fila(null))), Persona.ToString(), Db, "127.0.0.1");
        Assert.Equal("Es necesario especificar procedimiento columna (A)", Celda("c:\\tmp\\log_" + archivo, 3, 14));
        Assert.Equal(0, Cuenta(Db, "SELECT COUNT(*) FROM FHL_OrdenProduccion WHERE Opr_Referencia = @p0", referencia));
    }

    [Fact]
    public void OrdenReubicacion_MakesOneReceiptOfTwoSerials_RefusesMissingSerialAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLEnt", archivo, contenido);
            // Beyond the usual arguments, this class takes 0, "1" and a location string; the
            // control name is fuLEnt.
            return new clsMELVIFEN_Imp_OrdenReubicacion().OrdenDeEntradaArchivoGaldeviaEr("", Persona.ToString(), fu, fu.Page, Db, 0, "1", "127.0.0.1", "A-01");
        };
        // Header on row 25, in columns 3, 4, 5, 12, 13 and 15 of 15; data from row 26; log column
        // 17.
        var cab = Fila(15, 3, "PART NUMBER", 4, "SERIAL NUMBER", 5, "RMA NUMBER", 12, "CoO", 13, "QTY EA", 15, "VALUE USD (total)");
        Func<string, string, object[]> fila = (rma, serie) => Fila(15, 3, Producto(Db), 4, serie, 5, rma, 12, "MX", 13, "1", 15, "25.5");
        string rma = TestDb.Unique("RMA"), archivo = rma + ".xls";
        // Both rows share one RMA number, which becomes the receipt's reference, and each row has
        // its own serial, giving one receipt of two lines.
        byte[] ok = Hoja(25, cab, fila(rma, TestDb.Unique("S")), fila(rma, TestDb.Unique("S")));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Se Genero Entrada", Celda("c:\\tmp\\log_" + archivo, 1, 17));
        Assert.Equal("Datos Procesados", Celda("c:\\tmp\\log_" + archivo, 26, 17));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM FHL_OrdenEntradaDetalle d JOIN FHL_OrdenEntrada o ON o.ID_OrdenEntrada = d.ID_OrdenEntrada AND o.ID_Incidencia = d.ID_Incidencia WHERE o.Oen_Referencia = @p0", rma));

        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Celda("c:\\tmp\\log_" + archivo, 1, 17));

        string mala = TestDb.Unique("RMA");
        // A missing serial is reported on its row (26), and row 1 says no receipt was made.
        importa(mala + ".xls", Hoja(25, cab, fila(mala, null)));
        Assert.Equal("Es necesario el número de serie del producto", Celda("c:\\tmp\\log_" + mala + ".xls", 26, 17));
        Assert.Equal("No se Genero Entrada", Celda("c:\\tmp\\log_" + mala + ".xls", 1, 17));
    }

    /// <summary>ActualizaOS keeps no record of the files it loaded, so a repeated file is loaded again (nothing refuses it).</summary>
    [Fact]
    public void ActualizaOS_UpdatesTwoServiceOrders_RefusesMissingOs()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLEnt", archivo, contenido);
            return new clsMELVIFEN_Imp_ActualizaOS().ActualizaOS("", Persona.ToString(), fu, fu.Page, Db, 0, "127.0.0.1");
        };
        var cab = F("Ticket", "OS", "TIPO DE SERVICIO", "CAC (SERÍA CON CLAVE)", "ESTATUS", "Incidencia por clave", "OPERADOR", "CONTACTO", "Fecha", "Notas");
        string ticket = TestDb.Unique("T"), archivo = ticket + ".xls";
        // Row 1 leaves the incidence column empty and has notes. Row 2 gives incidence "5" and
        // stops at eight cells, so it has no date or notes cell.
        byte[] ok = Hoja(1, cab, F(ticket, "OS1", "RECOLECCION", "CAC1", "RECOLECTADO", null, "7", "Ana", null, "Frágil"),
                                 F(ticket, "OS2", "RECOLECCION", "CAC1", "NO RECOLECTADO", "5", "7", "Luis"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Se cargo el archivo.", Celda("c:\\tmp\\log_" + archivo, 1, 12));
        Assert.Equal("Datos Guardados", Celda("c:\\tmp\\log_" + archivo, 3, 12));
        // The assertion sums the incidence ids stored for the two rows of the ticket.
        Assert.Equal(21, Cuenta(Db, "SELECT SUM(ID_Incidencia) FROM MELVIFEN_OrdenServicioDetalle WHERE Osd_Ticket = @p0", ticket));
        Assert.Equal("Frágil", TestDb.Query(Db, "SELECT Osd_Notas FROM MELVIFEN_OrdenServicioDetalle WHERE Osd_Ticket = @p0 AND Osd_OS = 'OS1'", ticket).Rows[0][0]);
        // The missing notes cell is stored as an empty string, not as NULL.
        Assert.Equal("", TestDb.Query(Db, "SELECT Osd_Notas FROM MELVIFEN_OrdenServicioDetalle WHERE Osd_Ticket = @p0 AND Osd_OS = 'OS2'", ticket).Rows[0][0]);

        string mala = TestDb.Unique("T");
        // A row without the OS in column 2 fails the file.
        Assert.False(importa(mala + ".xls", Hoja(1, cab, F(mala, null, "RECOLECCION", "CAC1", "RECOLECTADO", null, "7", "Ana"))));
        Assert.Equal("Es necesario el os", Celda("c:\\tmp\\log_" + mala + ".xls", 2, 12));
        Assert.Equal("No se cargo el archivo.", Celda("c:\\tmp\\log_" + mala + ".xls", 1, 12));
    }

    [Fact]
    public void Facturacion_StoresTwoBillingLines_RefusesNonIntegerTransportAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new clsMELVIFEN_Imp_Facturacion { ID_PersonaEntidad = 286, ID_PersonaUsuario = Persona }.CargaFacturacion(Sube("fuFacturacion", archivo, contenido));
        // The heading ContraReci appears twice, in columns 34 and 38; the log column is 41, three
        // past the 38 headings.
        var cab = F("Sociedad", "Org.Ventas", "Transporte", "FecCreaTra", "Cl.Transp.", "Proveedor", "Factura", "Dest.Merc.", "Nombre", "Estatus",
            "Entrega", "Zona", "Descr.Zona", "Ruta", "Descr.Ruta", "Volumen", "Unidad", "Cajas", "Fe.Embarqu", "Nº GastosT", "FecCreaGas", "Pos.",
            "Tipo pos.", "Descripción", "Cve.Gpo.Ga", "Gpo.Gasto", "Valor neto", "Fe.liquida", "Transferid", "Agente ser", "Centro Cos", "Cuenta",
            "Hoja Serv.", "ContraReci", "Pos.Contra", "Orden Comp", "Posición", "ContraReci");
        string factura = TestDb.Unique("FA"), archivo = factura + ".xls";
        // Columns used: 1 is the company, 3 the transport as text, 4 a date serial, 7 the invoice,
        // 9 the name, 27 the net value and 37 the position.
        byte[] ok = Hoja(1, cab, Fila(38, 1, "S1", 3, "1001", 4, 46000, 7, factura, 9, "Tienda", 27, "150.5", 37, "1"),
                                 Fila(38, 1, "S1", 3, "1002", 4, 46000, 7, factura, 9, "Tienda", 27, "80", 37, "2"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Archivo procesado con éxito.", Celda("c:\\tmp\\log_" + archivo, 1, 41));
        // Transport values 1001 and 1002 are stored as numbers, so both rows pass the > 1000
        // filter.
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_ImportacionFacturacion WHERE Imf_Factura = @p0 AND Imf_Transporte > 1000", factura));

        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Celda("c:\\tmp\\log_" + archivo, 1, 41));

        string mala = TestDb.Unique("FA") + ".xls";
        // "mil" in the Transporte column fails the integer check.
        Assert.False(importa(mala, Hoja(1, cab, Fila(38, 1, "S1", 3, "mil", 7, factura, 27, "10"))));
        Assert.Equal("Se esperaba un valor de tipo entero en la columna Transporte(3).", Celda("c:\\tmp\\log_" + mala, 2, 41));
    }

    [Theory]
    [InlineData("importaProductoBralenix")]
    [InlineData("importaProductoFH_ZALTAREX_OUTSHINE")]
    public void ProductoMaestro_MakesTwoProducts_RefusesBlankKeyAndRepeatedFile(string metodo)
    {
        // GetMethod(string) finds only public methods, so both names must stay public. An
        // exception thrown inside reaches the test wrapped in TargetInvocationException.
        var m = typeof(clsMELVIFEN_Imp_Producto).GetMethod(metodo);
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLEnt", archivo, contenido);
            // Both methods take the same eight arguments, in the order given here.
            return (bool)m.Invoke(new clsMELVIFEN_Imp_Producto(), new object[] { "", Persona.ToString(), fu, fu.Page, Db, 0, "1", "127.0.0.1" });
        };
        string a = TestDb.Unique("PM"), b = TestDb.Unique("PM"), archivo = a + ".xls";
        // Rows of 36 cells: the key in column 1, the description in column 3, plus a few optional
        // columns (5, 25, 29 on one row; 17 with "1.5" on the other).
        byte[] ok = Hoja(1, F("Clave Producto"), Fila(36, 1, a, 3, "Producto A", 5, "MX", 25, "Rojo", 29, "750100"), Fila(36, 1, b, 3, "Producto B", 17, "1.5"));

        Assert.True(importa(archivo, ok));
        Assert.Equal("Se generaron los productos", Celda("c:\\tmp\\log_" + archivo, 1, 40));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM FHL_Producto WHERE Prd_ClaveProducto IN (@p0, @p1)", a, b));

        Assert.False(importa(archivo, ok));
        Assert.Equal("Anteriormente ya fue procesado este archivo", Celda("c:\\tmp\\log_" + archivo, 1, 40));

        string mala = TestDb.Unique("PM") + ".xls";
        // The first call is made only to read its log; a second file with the same keyless row is
        // then asserted to fail, and an empty upload fails too.
        importa(mala, Hoja(1, F("Clave Producto"), Fila(36, 3, "Sin clave")));
        Assert.Equal("Es necesario la Clave del producto (columna 1)", Celda("c:\\tmp\\log_" + mala, 2, 40));
        Assert.False(importa(TestDb.Unique("PM") + ".xls", Hoja(1, F("Clave Producto"), Fila(36, 3, "Sin clave"))));
        Assert.False(importa(TestDb.Unique("PM") + ".xls", new byte[0]));          // no file
    }

    [Fact]
    public void ProductoElverix_MakesTwoProducts_RefusesExistingKeyAndRepeatedFile()
    {
        const string elv = "FH_ELVERIX";
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLent", archivo, contenido);
            Sesion(elv);
            // ValidaColumnaExcel is the header text the class checks. ErrorCelda chooses the log
            // column, which is why the results are read from column 20.
            return new clsMELVIFEN_Imp_Producto { fuLent = fu, oPagina = fu.Page, ValidaColumnaExcel = "Clave Producto", ErrorCelda = 20 }.ImportarProductoExcel();
        };
        var cab = F("Clave Producto", "Descripción", "Temporada", "Estilo", "UPC", "Color", "EAN", "Talla", "Requiere Etiqueta");
        string a = TestDb.Unique("PE"), b = TestDb.Unique("PE"), archivo = a + ".xls";
        // The second row stops after six cells, so UPC is null and EAN, size and label are absent.
        byte[] ok = Hoja(1, cab, F(a, "Blusa", "PV26", "E1", "7501", "Rojo", "7501", "M", "1"), F(b, "Falda", "PV26", "E2", null, "Azul"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Se registraron los Productos", Celda("c:\\tmp\\log_" + archivo, 1, 20));
        Assert.Equal(2, Cuenta(elv, "SELECT COUNT(*) FROM FHL_Producto WHERE Prd_ClaveProducto IN (@p0, @p1) AND Prd_Temporada = 'PV26'", a, b));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 20));

        string mala = TestDb.Unique("PE") + ".xls";
        // A key created by the first file is refused as existing, even under a new file name.
        Assert.False(importa(mala, Hoja(1, cab, F(a, "Blusa otra vez"))));
        Assert.Equal("Ya existe el producto " + a, Celda("c:\\tmp\\log_" + mala, 2, 20));
    }

    [Fact]
    public void Referencia_SetsArrivalOfTwoReceipts_RefusesTextDateAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new clsFHL_Imp_Referencia { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\", fuFile = Sube("fuFile", archivo, contenido) }
                .CargaImpReferencia_FH_Prirorix();
        Func<string> entrada = () =>
        {
            string r = TestDb.Unique("REF");
            // The same unique value fills both ID_Incidencia and the reference, so the receipt is
            // found again by its reference.
            TestDb.Query(Db, "INSERT INTO FHL_OrdenEntrada (ID_Incidencia, Oen_Referencia) VALUES (@p0, @p0)", r);
            return r;
        };
        var cab = F("Referencia/Delivery", "Factura", "Fecha Llegada Al Almacén");
        string a = entrada(), b = entrada(), archivo = a + ".xls";
        // Arrival dates are numeric date serials; rows name the receipts by reference in column 1.
        byte[] ok = Hoja(1, cab, F(a, "F1", 46000), F(b, "F2", 46001));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Referencia actualizada.", Celda("c:\\tmp\\log_" + archivo, 2, 6));
        // Both receipts now carry an arrival date from the file.
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM FHL_OrdenEntrada WHERE Oen_Referencia IN (@p0, @p1) AND Oen_FechaLlegadaAlmacen >= '2025-12-08'", a, b));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 6));

        string mala = TestDb.Unique("REF") + ".xls";
        Assert.False(importa(mala, Hoja(1, cab, F(entrada(), "F3", "mañana"))));
        Assert.Equal("Se esperaba un valor de tipo fecha en la columna Fecha Llegada Al Almacén(3).", Celda("c:\\tmp\\log_" + mala, 2, 6));
    }

    /// <summary>
    /// Thirty-six headings; index 18 (column 19) is End_Calle, the cell the first row fills.
    /// </summary>
    static readonly object[] CabeceraTelnovik = F("ID_EntidadNegocioGrupo", "ID_EntidadNegocioTipo", "Ene_Referencia", "Ene_RazonSocial", "ID_EntidadNegocio",
        "ID_EntidadNegocioPartner", "ID_EntidadNegocioPartnerDireccion", "ID_Estatus", "ID_Zona", "ID_Pais", "ID_Estado", "ID_DelegacionMunicipio", "ID_Colonia",
        "End_Confirmado", "End_Pais", "End_Estado", "End_Ciudad", "End_Colonia", "End_Calle", "End_Numero", "End_CP", "End_Telefono", "End_Telefono2",
        "End_Telefono3", "End_NoCelular", "End_Fax", "End_Contacto", "End_Contacto2", "End_Contacto3", "End_ContactoTerciado", "End_Email",
        "End_ForaneoLocal", "End_Referencia", "End_Area", "End_ZonaCliente", "End_InstruccionesEntrega");

    /// <summary>importacionEntidad_Negocio (4 columns, E = 5) and importacionEntidad_NegocioTELNOVIK (36 columns, E = 37).</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EntidadNegocioSencilla_AddsTwoEntities_RefusesNonIntegerGroupAndRepeatedFile(bool telnovik)
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            var imp = new Wms_Classes.clsFHL_Imp_Entidad_Negocio { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\" };
            return telnovik ? imp.importacionEntidad_NegocioTELNOVIK(fu) : imp.importacionEntidad_Negocio(fu);
        };
        var cab = telnovik ? CabeceraTelnovik : F("ID Entidad Negocio Grupo", "ID Entidad Negocio Tipo", "Referencia", "RazonSocial");
        // The log column is one past the headings: 4 + 1 = 5, or 36 + 1 = 37.
        int e = telnovik ? 37 : 5;
        string referencia = TestDb.Unique("EN"), archivo = referencia + ".xls";
        var uno = Fila(cab.Length, 1, "1", 2, "1", 3, referencia, 4, "Uno");
        // Only the first entity gets a street, so this variant stores one address and the other
        // stores none.
        if (telnovik) uno[18] = "Calle 1";
        byte[] ok = Hoja(1, cab, uno, Fila(cab.Length, 1, "1", 2, "1", 3, referencia, 4, "Dos"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_EntidadNegocio WHERE Ene_Referencia = @p0", referencia));
        Assert.Equal(telnovik ? 1 : 0, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_EntidadNegocioDireccion d JOIN MELVIFEN_EntidadNegocio e ON e.ID_EntidadNegocio = d.ID_EntidadNegocio WHERE e.Ene_Referencia = @p0", referencia));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, e));

        string mala = TestDb.Unique("EN") + ".xls";
        // "uno" in column 1 fails, and the message names that column's heading, which differs
        // between the two variants.
        Assert.False(importa(mala, Hoja(1, cab, Fila(cab.Length, 1, "uno", 3, referencia, 4, "Tres"))));
        Assert.Equal("Se esperaba un valor de tipo entero en la columna " + cab[0] + "(1).", Celda("c:\\tmp\\log_" + mala, 2, e));
    }

    /// <summary>PRIRORIX takes its columns, types and first line from sp_MELVIFEN_ImportacionConfiguracion_Consulta.</summary>
    [Fact]
    public void EntidadNegocioPrirorix_AddsTwoEntitiesByConfiguration_RefusesMissingNameAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new Wms_Classes.clsFHL_Imp_Entidad_Negocio { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\", fuFile = Sube("fuFile", archivo, contenido) }
                .importacionEntidad_NegocioPRIRORIX();
        var cab = F("Grupo", "Tipo", "Referencia", "Razon Social", "Calle", "Numero", "Codigo Postal", "Ciudad");
        string referencia = TestDb.Unique("ENP"), archivo = referencia + ".xls";
        // The second row leaves group and type empty and gives only a street, and it is still
        // stored with an address; the log column is 9.
        byte[] ok = Hoja(1, cab, F("1", "1", referencia, "Uno", "Calle 1", "10", "01000", "CDMX"), F(null, null, referencia, "Dos", "Calle 2"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.StartsWith("Entidad ", Celda("c:\\tmp\\log_" + archivo, 3, 9));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_EntidadNegocio e JOIN MELVIFEN_EntidadNegocioDireccion d ON d.ID_EntidadNegocio = e.ID_EntidadNegocio WHERE e.Ene_Referencia = @p0", referencia));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 9));

        string mala = TestDb.Unique("ENP") + ".xls";
        // With no business name, the row is refused even though it has a reference.
        Assert.False(importa(mala, Hoja(1, cab, F("1", "1", referencia, null, "Calle 3"))));
        Assert.Equal("Son necesarias la referencia y la razon social.", Celda("c:\\tmp\\log_" + mala, 2, 9));
    }

    /// <summary>The manifest import keeps no list of files itself: the row procedure gives no answer for a file already
    /// loaded, which the class reports as «Hubo un error en generar la cab» and does not load.</summary>
    [Fact]
    public void Manifiesto_MakesOneManifestOfTwoOrders_RefusesUnknownOrderAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuLEnt", archivo, contenido);
            return new clsMELVIFEN_Imp_Manifiesto().ManifiestoArchivoZensatec("", Persona.ToString(), fu, fu.Page, Db, 0, "1", "127.0.0.1");
        };
        Func<string> empleado = () =>
        {
            // A random nine-digit employee number; the operator and auxiliary columns (4 and 5)
            // are matched against these.
            string n = new Random().Next(100000000, 999999999).ToString();
            TestDb.Query(Db, "INSERT INTO MELVIFEN_PersonaFisica (PerF_Nombre, PerF_NumeroEmpleado) VALUES ('importacion II', @p0)", n);
            return n;
        };
        Func<string> pedido = () =>
        {
            string n = TestDb.Unique("PED");
            TestDb.Query(Db, "INSERT INTO FHL_OrdenSalida (ID_Incidencia, Osa_Orden) VALUES (@p0, @p0)", n);
            return n;
        };
        // The plate is cut to its first ten characters, and Substring throws if Unique returns
        // fewer.
        string operador = empleado(), auxiliar = empleado(), placa = TestDb.Unique("PL").Substring(0, 10), archivo = TestDb.Unique("MAN") + ".xls";
        TestDb.Query(Db, "INSERT INTO MELVIFEN_Vehiculo (Vit_Descripcion, Vit_Placas) VALUES ('importacion II', @p0)", placa);
        // Rows of 19 cells: names in columns 1, 2 and 6, route in 3, operator in 4, auxiliary in
        // 5, column 9 "A1", plate in 10 and the order number in 16.
        Func<string, object[]> fila = p => Fila(19, 1, "JUAN", 2, "PEREZ LOPEZ", 3, "R1", 4, operador, 5, auxiliar, 6, "PEDRO", 9, "A1", 10, placa, 16, p);
        // Two orders in one file give one manifest; each joined row must have the vehicle found
        // from the plate.
        byte[] ok = Hoja(1, F("Operador"), fila(pedido()), fila(pedido()));

        Assert.True(importa(archivo, ok));
        Assert.Equal("Se cargo el archivo.", Celda("c:\\tmp\\log_" + archivo, 1, 21));
        // Column 21 holds the file's outcome and column 22 the row detail; row 3 is the second
        // data row.
        Assert.Equal("Se genero el detalle", Celda("c:\\tmp\\log_" + archivo, 3, 22));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_ImportacionManifiesto m JOIN MELVIFEN_ManifiestoOperador o ON o.ID_Incidencia = m.ID_Incidencia " +
            "JOIN MELVIFEN_ManifiestoAuxiliar a ON a.ID_Incidencia = m.ID_Incidencia WHERE m.Imm_Archivo = @p0 AND o.ID_Vehiculo IS NOT NULL", archivo));

        // The return value goes unchecked here; the repeat is seen in the log only.
        importa(archivo, ok);
        Assert.Equal("Hubo un error en generar la cab", Celda("c:\\tmp\\log_" + archivo, 2, 22));
        Assert.Equal("No se cargo el archivo.", Celda("c:\\tmp\\log_" + archivo, 1, 21));

        string mala = TestDb.Unique("MAN") + ".xls";
        importa(mala, Hoja(1, F("Operador"), fila(TestDb.Unique("NOPED"))));
        // An order number with no order fails the file, and nothing is stored under its name.
        Assert.Equal("/ No encontro el pedido", Celda("c:\\tmp\\log_" + mala, 2, 21));
        Assert.Equal("No se cargo el archivo.", Celda("c:\\tmp\\log_" + mala, 1, 21));
        Assert.Equal(0, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_ImportacionManifiesto WHERE Imm_Archivo = @p0", mala));

        // Clearing index 5 empties column 6, and the message names column 6.
        string sinAuxiliar = TestDb.Unique("MAN") + ".xls"; var f6 = fila(pedido()); f6[5] = null;
        importa(sinAuxiliar, Hoja(1, F("Operador"), f6));
        Assert.Equal("/ Archivo con campo nulo (columna 6)", Celda("c:\\tmp\\log_" + sinAuxiliar, 2, 21));
        Assert.False(importa(TestDb.Unique("MAN") + ".xls", new byte[0]));          // no file
    }

    [Fact]
    public void TabuladorCliente_MakesTwoRates_RefusesTextStateAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
            new clsMELVIFEN_Imp_Tabulador { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\" }
                .importaTabulador_FH_CLIENTE(Sube("fuFile", archivo, contenido));
        var cab = F("CEDIS", "Tipo Servicio", "Modo de envio", "Tipo de Mercancía", "ID Origen", "Origen", "ID Destino", "Destino", "Zona",
            "Familia Vehiculo", "Costo Flete Directo", "# de Personas de maniobras", "Costo x persona de maniobras",
            "Total a facturar maniobras de servicio directo", "Unidad de medida", "Peso Inicial", "Peso Final", "Costo Unitario por Unidad de medida",
            "Minimo a facturar flete", "Costo de maniobra x kilo Consolidado", "Costo x pallet para servicio en ruta", "Moneda", "Tiempo de entrega",
            "Cliente", "Costo Unitario por Tiro dentro del rango correspondiente");
        // Only column 5 (ID Origen) varies; both rows cost 1000 for direct freight, which the
        // count below filters on.
        Func<object, object[]> fila = origen => F("C1", "Directo", "T", "Seca", origen, "JAL", "2", "SON", "A", "Torton", "1000", "2", "150", "300", "KG",
            "0", "500", "3.5", "800", "1.2", "90", "MXN", "2", "Cliente", "10");
        string archivo = TestDb.Unique("TAB") + ".xls";
        byte[] ok = Hoja(1, cab, fila("1"), fila("3"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        Assert.Equal("Linea registrada.", Celda("c:\\tmp\\log_" + archivo, 3, 26));
        Assert.Equal(2, Cuenta(Db, "SELECT COUNT(*) FROM MELVIFEN_ImportacionTabulador i JOIN MELVIFEN_TabuladorCab c ON c.ID_Tabulador = i.ID_Tabulador " +
            "JOIN MELVIFEN_TabuladorDet d ON d.ID_Tabulador = c.ID_Tabulador WHERE i.ImpTab_Archivo = @p0 AND d.TabDet_CostoFleteDirecto = 1000", archivo));

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 26));

        string mala = TestDb.Unique("TAB") + ".xls";
        // "uno" in ID Origen fails the integer check.
        Assert.False(importa(mala, Hoja(1, cab, fila("uno"))));
        Assert.Equal("Se esperaba un valor de tipo entero en la columna ID Origen(5).", Celda("c:\\tmp\\log_" + mala, 2, 26));

        // a file that is no workbook fails, and its transaction and connection are released
        var t = new clsMELVIFEN_Imp_Tabulador { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\" };
        // Text that is not a workbook makes the method throw rather than return false. oConexion
        // is still null afterwards, so the connection is dropped on that path as well.
        Assert.ThrowsAny<Exception>(() => t.importaTabulador_FH_CLIENTE(Sube("fuFile", TestDb.Unique("TAB") + ".xls", Encoding.ASCII.GetBytes("no es un libro"))));
        Assert.Null(t.oConexion);
    }

    [Fact]
    public void TabuladorSystemToSystem_StagesTwoLinesAndHandsOnTheComparison_RefusesUnknownProductAndRepeatedFile()
    {
        Func<string, byte[], bool> importa = (archivo, contenido) =>
        {
            var fu = Sube("fuFile", archivo, contenido);
            Sesion(Db);
            // Sesion is needed here as well: the class stores the comparison statement in the
            // session, and the check below reads it from there.
            return new clsMELVIFEN_Imp_Tabulador { BaseDeDatos = Db, ID_PersonaUsuario = Persona, carpetaGuardaArchivo = "c:\\tmp\\" }.importaTST_FH_BOSTON(fu);
        };
        var cab = F("Clave Producto", "Almacen", "Cantidad");
        string archivo = TestDb.Unique("STS") + ".xls";
        byte[] ok = Hoja(1, cab, F(Producto(Db), "A1", "4"), F(Producto(Db), "A1", "6"));

        Assert.True(importa(archivo, ok), Volcado("c:\\tmp\\log_" + archivo));
        // The staged quantities are 4 + 6 = 10, under the file's name.
        Assert.Equal(10, Cuenta(Db, "SELECT SUM(ImpSTS_Cantidad) FROM MELVIFEN_ImportacionSTS WHERE ImpSTS_Archivo = @p0", archivo));
        // The statement is stored in session key XlsSentencia with the file name quoted inside it;
        // the comparison itself is not run here.
        Assert.Equal("Execute sp_FHL_ComparacionSystemToSystem @ImpSTS_Archivo = '" + archivo + "'", HttpContext.Current.Session["XlsSentencia"]);

        Assert.False(importa(archivo, ok));
        Assert.Equal("El archivo " + archivo + " ya fue procesado anteriormente.", Celda("c:\\tmp\\log_" + archivo, 1, 4));

        string mala = TestDb.Unique("STS") + ".xls", clave = TestDb.Unique("NOPRD");
        // A key with no product fails the file; the log column is 4, one past the three headings.
        Assert.False(importa(mala, Hoja(1, cab, F(clave, "A1", "4"))));
        Assert.Equal("No existe el producto " + clave + ".", Celda("c:\\tmp\\log_" + mala, 2, 4));
    }
}
