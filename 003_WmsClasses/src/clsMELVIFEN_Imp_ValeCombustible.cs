/*
 * Imports vehicle card transaction rows (card, vehicle, mileage, amounts) from an uploaded Excel
 * workbook into the database inside a single transaction. It also writes a result message for each
 * row back into a log_ copy of the workbook. ValeCombustible drives the run: it asks a stored
 * procedure whether the file name was already processed, saves the upload, checks the header row
 * with validaColumnas, turns each data row into an EXEC statement with generaParametros, then runs
 * a final generating procedure and commits. The colExcel array ties each Excel column number to a
 * SQL parameter name and a conversion type. The helpers share the XlsFile, fileName,
 * carpetaGuardaArchivo and columnaEcribirError that ValeCombustible sets, so they rely on it
 * having set them first.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Globalization;
using System.IO;
using System.Web.UI;
using FlexCel;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

public class clsMELVIFEN_Imp_ValeCombustible : clsFHL_ClaseBase
{
    /// <summary>
    /// Excel column (1-based) where result and error messages are written. It is set to the
    /// column-definition count plus one inside ValeCombustible and read by validaColumnas,
    /// generaParametros and escribeErroresPorLinea, which rely on it having been set first; until
    /// then it is 0.
    /// </summary>
    int columnaEcribirError { get; set; }
    public clsMELVIFEN_Imp_ValeCombustible()
    {

    }

    #region [Propiedades]
    /// <summary>
    /// Folder for the saved upload and its log_ copy. Paths are built by plain string
    /// concatenation, so the value needs a trailing separator, as the default set in
    /// ValeCombustible has.
    /// </summary>
    public string carpetaGuardaArchivo { get; set; }
    public string rutaGuardaArchivo { get; set; }
    public string fileName { get; set; }
    /// <summary>
    /// Row of the header (1-based). ValeCombustible overwrites it and lineaInicial with 15 and 16
    /// on every call, so values set beforehand are not used.
    /// </summary>
    public int lineaCabecera { get; set; }
    public int lineaInicial { get; set; }
    #endregion

    /// <summary>
    /// Info de las columnas del Excel.
    /// </summary>
    private struct colExcel
    {
        /// <summary>
        /// Header text expected in the column whose Excel number equals this entry's index in the
        /// definition array. An empty string marks a placeholder column that is neither validated
        /// nor sent as a parameter.
        /// </summary>
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        /// <summary>
        /// When not empty, generaParametros parses the cell text with this exact format instead of
        /// using colType; when empty, colType decides the conversion.
        /// </summary>
        public string strFormatoFechaOpcional;

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        {
        }

        /// <param name="_strFormatoFechaOpcional">El formato de fecha, para cuando te pasan una cadena con la fecha. Por ejemplo: 'dd/MM/yyyy' es el formato para la fecha: 31/12/2013.</param>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }
    /// <summary>
    /// Estructura que ayudará a validar el tipo de datos
    /// </summary>
    private enum tipoDeDatos
    {
        /// <summary>
        /// Selects the branch of the conversion switch in generaParametros; tString and any
        /// unlisted value are quoted as text.
        /// </summary>
        tInt,
        tFloat,
        fDouble,
        tDateTime,
        tDate,
        tTime,
        tString
    }

    #region [Metodos]

    /// <summary>
    /// Returns true only when every row and the final generating procedure succeed and the
    /// transaction is committed; every other path returns false, after Rollback once the
    /// transaction was begun. On every path that has a file, the messages end up in a log_ copy of
    /// the workbook in carpetaGuardaArchivo.
    /// </summary>
    public bool ValeCombustible(string Server_MapPath, int ID_PersonaUsuario, AsyncFileUpload fuFile, Page oPagina, string Entidad, string servidorpro)
    {
        // All statements in this call run against this database, whatever was set before.
        BaseDeDatos = "FH_DISTRIBUCION";

        lineaCabecera = 15; // Indica en que linea se encuentra el encabezado que se leerá.
        lineaInicial = lineaCabecera + 1; // Donde inicia a procesar el archivo.

        bool bCorrecto = true;

        // PARA PROD:
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = @"c:\tmp\";
        }

        #region Configuración del encabezado
        // The array index equals the Excel column number. Index 0 is a placeholder so that entry 1
        // maps to column 1, and the empty entries make the sheet columns at those positions be
        // ignored while keeping later columns aligned.
        colExcel[] colsArchivo = new colExcel[]{
            new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("Id Grupo Región","@Ivc_ID_Grupo_Region",tipoDeDatos.tInt)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("Grupo Región","@Ivc_Grupo_Region",tipoDeDatos.tString)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("Id Región","@Ivc_ID_Region",tipoDeDatos.tInt)
            ,new colExcel("Región","@Ivc_Region",tipoDeDatos.tString)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("Id Centro Costos","@Ivc_ID_Centro_Costos",tipoDeDatos.tString)
            ,new colExcel("","", tipoDeDatos.tString)
            ,new colExcel("Centro Costos","@Ivc_Centro_Costos",tipoDeDatos.tString)
            ,new colExcel("Num Tarjeta","@Ivc_Num_Tarjeta",tipoDeDatos.tString)
            ,new colExcel("Id Vehículo","@Ivc_ID_Vehiculo",tipoDeDatos.tString)
            ,new colExcel("Descripción Vehículo","@Ivc_Descripcion_Vehiculo",tipoDeDatos.tString)
            ,new colExcel("No Comprobante","@Ivc_No_Comprobante",tipoDeDatos.tString)
            ,new colExcel("Fecha Transacción","@Ivc_Fecha_Transaccion",tipoDeDatos.tDateTime)
            ,new colExcel("Tipo Transaccion","@Ivc_Tipo_Transaccion",tipoDeDatos.tString)
            ,new colExcel("Codigo Pemex","@Ivc_Codigo_Pemex",tipoDeDatos.tString)
            ,new colExcel("Razon Social Afiliado","@Ivc_Razon_Social_Afiliado",tipoDeDatos.tString)
            ,new colExcel("Certificacion Cualli","@Ivc_Certificacion_Cualli",tipoDeDatos.tInt)
            ,new colExcel("Estado/Ciudad Transacción","@Ivc_Estado_Ciudad_Transaccion",tipoDeDatos.tString)
            ,new colExcel("Km Ant Transaccion","@Ivc_Km_Ant_Transaccion",tipoDeDatos.tInt)
            ,new colExcel("Km Transaccion","@Ivc_Km_Transaccion",tipoDeDatos.tInt)
            ,new colExcel("Recorrido","@Ivc_Recorrido",tipoDeDatos.tInt)
            ,new colExcel("Rendimiento Vehículo","@Ivc_Rendimiento_Vehiculo",tipoDeDatos.tFloat)
            ,new colExcel("Rendimiento Real","@Ivc_Rendimiento_Real",tipoDeDatos.tFloat)
            ,new colExcel("Capacidad Tanque","@Ivc_Capacidad_Tanque",tipoDeDatos.tInt)
            ,new colExcel("Mercancia","@Ivc_Mercancia",tipoDeDatos.tInt)
            ,new colExcel("Descripcion Mercancia","@Ivc_Descripcion_Mercancia",tipoDeDatos.tString)
            ,new colExcel("Cantidad Mercancia","@Ivc_Cantidad_Mercancia",tipoDeDatos.tFloat)
            ,new colExcel("Precio Unitario Merc","@Ivc_Precio_Unitario_Merc",tipoDeDatos.tFloat)
            ,new colExcel("Saldo Ant Transaccion","@Ivc_Saldo_Ant_Transaccion",tipoDeDatos.tFloat)
            ,new colExcel("Saldo Actual Despues de Transaccion","@Ivc_Saldo_Actual_Despues_de_Transaccion",tipoDeDatos.tFloat)
            ,new colExcel("Importe Neto","@Ivc_Importe_Neto",tipoDeDatos.tFloat)
            ,new colExcel("Monto IVA","@Ivc_Monto_IVA",tipoDeDatos.tFloat)
            ,new colExcel("IVA %","@Ivc_IVA_Porcentaje",tipoDeDatos.tFloat)
            ,new colExcel("Importe Transaccion","@Ivc_Importe_Transaccion",tipoDeDatos.tFloat)
            ,new colExcel("ID Descuento","@Ivc_ID_Descuento",tipoDeDatos.tInt)
            ,new colExcel("Estado Transaccion","@Ivc_Estado_Transaccion",tipoDeDatos.tString)
            ,new colExcel("Id Terminal","@Ivc_ID_Terminal",tipoDeDatos.tInt)
            ,new colExcel("Placa","@Ivc_Placa",tipoDeDatos.tString)
            ,new colExcel("Conductor","@Ivc_Conductor",tipoDeDatos.tString)
            ,new colExcel("Observaciones","@Ivc_Observaciones",tipoDeDatos.tString)
            ,new colExcel("Respuesta","@Ivc_Respuesta",tipoDeDatos.tString)
        };
        // The array has 46 entries, so messages go to column 47, past the last checked header
        // (Respuesta, column 45).
        columnaEcribirError = colsArchivo.Length + 1;
        #endregion

        // Path.GetFileName drops any client-side directory part, so only the bare name is used for
        // the saved path, the log_ copy and the @Ivc_Archivo parameter.
        fileName = Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

        // The true argument lets FlexCel overwrite an existing file on Save, which the repeated
        // saves to the same log_ path depend on.
        XlsFile flxlPartidas = new XlsFile(true);

        // Obtiene las partidas del archivo seleccionado
        if (fuFile.HasFile)
        {
            // From here, each exit that returns false calls Rollback first; only the final success
            // path calls Commit.
            BeginTransaction();

            #region [Antes de eliminar los registros se revisa si el archivo ya ha sido procesado]
                // Single quotes in the name are doubled so it stays one SQL literal, e.g.
                // vale's.xlsx is sent as 'vale''s.xlsx'; a blank name is sent as NULL. A failing
                // result stops the import before the upload is saved to rutaGuardaArchivo.
                Sentencia = "EXEC sp_MELVIFEN_ImportacionValeCombustible_ArchivoProcesado @Ivc_Archivo = " + (fileName != null && fileName.Trim().Length > 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL") ;
                if (!ExecConResultadoStd())
                {
                    Rollback();
                    // On this path the upload is saved straight to the log_ name and only the
                    // procedure's message is written, in row 1 of the result column.
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            #endregion

            fuFile.SaveAs(rutaGuardaArchivo); // Guardar el archivo subido del lado del cliente para poder ser leído
            // A fresh XlsFile replaces the object created above, so nothing from the earlier
            // branch carries over.
            flxlPartidas = new XlsFile(true);
            flxlPartidas.Open(rutaGuardaArchivo);

            #region [Validacion de Columnas de archivo]
            string _strErrorDesc;
            // validaColumnas writes its own message and saves the log_ copy on failure; the same
            // text is also passed to generaResultado.
            if (!validaColumnas(flxlPartidas, colsArchivo, out _strErrorDesc))
            {
                Rollback();
                generaResultado(1, _strErrorDesc);
                return false;
            }
            #endregion

            #region [Recorre el documento de Excel y procesa cada línea]
            // Rows run from lineaInicial up to FlexCel's RowCount inclusive, both 1-based.
            for (int iLinea = lineaInicial; iLinea <= flxlPartidas.RowCount; iLinea++)
            {
                // Because the loop ends at the first blank first column, a blank row in the middle
                // hides every row after it.
                if (flxlPartidas.GetCellValue(iLinea,1) == null || flxlPartidas.GetCellValue(iLinea, 1).ToString().Trim().Length == 0)
                {
                    // Si el valor de la primera columna está vacío => hay que dejar de procesar, ya que no hay más datos para la siguiente línea
                    break;
                }
                // generaParametros returns an empty string when any cell fails conversion, after
                // writing the message into that row. That leaves Sentencia equal to the bare
                // prefix tested next.
                Sentencia = "EXEC sp_MELVIFEN_ImportacionValeCombustible " + generaParametros(flxlPartidas, colsArchivo, iLinea);
                if (Sentencia == "EXEC sp_MELVIFEN_ImportacionValeCombustible ")
                {
                    // The loop keeps going after this, so every failing row gets its own message
                    // before the whole import is rolled back.
                    generaResultado(1, "No hay datos que procesar.");
                    bCorrecto = false;
                }
                else
                {
                    // The user, file name and Excel row number are appended after the column
                    // parameters. The row number is what escribeErroresPorLinea later expects in
                    // the Ivc_LineaExcel column of a result to place messages.
                    Sentencia += ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                    Sentencia += ",@Ivc_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                    Sentencia += ",@Ivc_LineaExcel = " + iLinea.ToString();

                    if (ExecConResultadoStd())
                    {
                        // Successful rows also get MensajeDeResultado written, so after a full
                        // loop every processed row carries a message in the result column.
                        flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                    }
                    else
                    {
                        flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                        // The row's failure is recorded twice through generaResultado: once with
                        // the line number and file name, once as the bare message.
                        generaResultado(1, "Error al procesar la linea " + iLinea.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                        generaResultado(1, MensajeDeResultado);
                        bCorrecto = false;
                    }
                }
            }
            // Any row failure rolls back every row sent in this call and saves the annotated copy;
            // the file never reaches the generating step.
            if (!bCorrecto)
            {
                Rollback();
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }
            #endregion

            #region [Proceso de Validaciones antes de insertar los datos definitivos que provienen en el excel.] Tambien elimina las partidas incorrectas de la tabla validaciones
            // Runs only when every row succeeded; the file name identifies which imported rows the
            // procedure works on.
            Sentencia = "EXEC sp_MELVIFEN_ImportacionValeCombustible_Genera @Ivc_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            if (!ExecConResultadoStd())
            {
                Rollback();
                // Row-level messages come from the last result table of this procedure, then the
                // overall message goes in row 1, so the log copy shows both the general and the
                // per-row cause.
                escribeErroresPorLinea("Ivc_LineaExcel", "Ivc_MensajeDeResultado", flxlPartidas);
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }
            #endregion

            #region [Escribe los resultados en el excel]
                // The workbook is written only after Commit, so a failure while saving the log
                // copy cannot undo the import.
                Commit();
                escribeErroresPorLinea("Ivc_LineaExcel", "Ivc_MensajeDeResultado", flxlPartidas);
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return true;
            #endregion
            
        }
        else
        {
            // Nothing was begun on this path, so there is no Rollback and no log file is written.
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Coloca los mensajes de resultado en las filas correspondientes dependiendo del No. Línea
    /// </summary>
    /// <param name="columnaLinea">Nombre de columna que indica el Número de Línea del documento de Excel.</param>
    /// <param name="columnaConsumo">Nombre de columna que contiene el mensaje a escribir en el Documento de Excel.</param>
    /// <param name="flxlPartidas">FlexCel para escribir en hoja de Excel</param>
    void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, XlsFile flxlPartidas)
    {
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (DataRow row in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                try
                {
                    flxlPartidas.SetCellValue(int.Parse(row[columnaLinea].ToString()), columnaEcribirError, row[columnaConsumo].ToString());
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Convierte Fecha y Hora a formato DateTime (SQL)
    /// </summary>
    /// <param name="_Fecha">CADENA de fecha dd/MM/yyyy</param>
    /// <param name="_Hora">CADENA de hora HH:mm</param>
    /// <returns>Fecha. En caso de error: DateTime.MinValue</returns>
    DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            // An empty hour becomes 00:00, so ('31/12/2013', '') parses as midnight of that date.
            // Any failure, including a null argument, returns DateTime.MinValue instead of
            // throwing.
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    /// <param name="strErrorDesc">Explicación de columna que no se encuentra o no empata</param>
    bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        // The check stops at the first mismatching column, so only one header error is reported
        // per run.
        strErrorDesc = "";
        // Validación de Columnas. Iniciar en 1 para ignorar la columna 0 (donde está vacío o es columna para Archivo Procesado
        for (int iCol = 1; iCol < definicionColumnas.Length; iCol++)
        {
            // Solo se valida, si el dato existe (y no es columna vacía)
            if (definicionColumnas[iCol].strColExcel != "")
            {
                // The header cell in row lineaCabecera, column iCol, must contain the expected
                // text, compared after trimming and ToUpper. Containment rather than equality
                // means a header such as 'ID Región (clave)' still matches 'Id Región'. On a
                // mismatch the message, e.g. 'Se esperaba Región como nombre de la columna 7.',
                // goes to row 1 of the result column and the log_ copy is saved.
                if ((archivoXls.GetCellValue(lineaCabecera, iCol) == null
                || archivoXls.GetCellValue(lineaCabecera, iCol).ToString().Trim().Length == 0)
                || !archivoXls.GetCellValue(lineaCabecera, iCol).ToString().Trim().ToUpper().Contains(definicionColumnas[iCol].strColExcel.ToUpper()))
                {
                    strErrorDesc = @"Se esperaba " + definicionColumnas[iCol].strColExcel.Trim() + " como nombre de la columna " + iCol.ToString() + ".";
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Obtiene un dato tipo string del Excel
    /// </summary>
    /// <param name="flxlPartidas">Flex Cel del cual se "leerá" información</param>
    static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        // Returns the cell's text trimmed, or an empty string when the cell is null.
        return (flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "");
    }

    /// <summary>
    /// Convierte un dato de Excel a formato de SQL
    /// </summary>
    /// <param name="archivoXls">Excel a leer.</param>
    string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        // Builds the parameter list for one row, e.g. "@Ivc_ID_Grupo_Region = 3, @Ivc_Grupo_Region
        // = 'Norte', @Ivc_ID_Region = NULL". Placeholder columns are skipped and empty cells
        // become NULL. At the first cell that fails conversion it writes the message into that
        // row's result column, saves the log_ copy and returns an empty string, which
        // ValeCombustible treats as a failed row.
        string ret = "";
        string mensajeError = "";
        // Iniciar la columna en 1, ya que la columna 0 es donde deben de ir los resultados de Archivo Procesado
        for (int iCol = 1; iCol < definicionColumnas.Length; iCol++)
        {
            // Solo se ingresa como parámetro, si el dato existe (no está vacío)
            if (definicionColumnas[iCol].strColExcel != "" && definicionColumnas[iCol].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, iCol) == null
                || archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim().Length == 0)
                {
                    ret += definicionColumnas[iCol].strParametroSql + " = NULL, ";
                }
                else
                {
                    string tporet = "";
                    DateTime ddt;
                    // The columns defined in ValeCombustible pass no format string, so they all
                    // take the switch below; this branch applies only to entries built with the
                    // four-argument constructor.
                    if (definicionColumnas[iCol].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            string strComilla = "'";
                            // The parsed date is sent as 'yyyyMMdd HH:mm:ss', a form SQL Server
                            // reads the same whatever its language setting.
                            ddt = DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim(), definicionColumnas[iCol].strFormatoFechaOpcional, CultureInfo.CurrentCulture);
                            tporet =  strComilla + ddt.ToString("yyyyMMdd HH:mm:ss") + strComilla;
                        }
                        catch (Exception ex)
                        {
                            mensajeError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[iCol].strFormatoFechaOpcional + "'";
                        }

                    }
                    else
                    {
                        switch (definicionColumnas[iCol].colType)
                        {
                            case tipoDeDatos.tInt:
                                try
                                {
                                    // The value is parsed as long, so the text must be a whole
                                    // number: a number cell holding 12 gives 12, while 12.5 throws
                                    // and the row gets the integer message.
                                    tporet = long.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim()).ToString();
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo entero";
                                }
                                break;
                            case tipoDeDatos.tFloat:
                                try
                                {
                                    // The value is parsed in the current culture but written with
                                    // InvariantCulture, so the SQL literal always uses a point as
                                    // decimal separator. With a culture that uses point decimals
                                    // and comma thousands, '1,234.50' becomes 1234.50.
                                    tporet = decimal.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.fDouble:
                                try
                                {
                                    tporet = double.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim()).ToString();
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.tDateTime:
                                try
                                {
                                    string strComilla = "'";
                                    // The cell is treated as an Excel date serial counted from
                                    // 30/12/1899. For example, 1 gives '18991231 00:00:00', and
                                    // 0.5 gives noon on 30/12/1899.
                                    ddt = new DateTime(1899, 12, 30);
                                    // The cell text must parse as a number in the current culture.
                                    // A date typed as text, such as '31/12/2013', makes
                                    // double.Parse throw and the date message is used.
                                    ddt = ddt.AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim()));
                                    tporet =  strComilla + ddt.ToString("yyyyMMdd HH:mm:ss") + strComilla;
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tDate:
                                try
                                {
                                    string strComilla = "'";
                                    // DateTime.Parse follows the current culture, and only the
                                    // date part is kept: with day-first dates, 31/12/2013 14:00
                                    // becomes '20131231'.
                                    ddt = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim());
                                    tporet = strComilla + ddt.ToString("yyyyMMdd") + strComilla;
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tTime:
                                try
                                {
                                    string strComilla = "'";
                                    // Only the time of day is kept: 14:05:00 is sent as '14:05:00'
                                    // and any date part is dropped.
                                    ddt = DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim());
                                    tporet = strComilla + ddt.ToString("HH:mm:ss") + strComilla;
                                }
                                catch (Exception ex)
                                {
                                    mensajeError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tString:
                                // Single quotes are doubled so the text stays inside the literal:
                                // a cell a'b becomes 'a''b'. A non-empty cell always yields at
                                // least three characters here, so text columns never leave tporet
                                // empty.
                                tporet = "'" + archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim().Replace("'", "''") + "'";
                                break;
                            default:
                                tporet = "'" + archivoXls.GetCellValue(noDeLinea, iCol).ToString().Trim().Replace("'", "''") + "'";
                                break;
                        }
                    }
                    // An empty tporet means the conversion failed, because every successful branch
                    // yields at least one character.
                    if (tporet.Length > 0)
                    {
                        ret += @"" + definicionColumnas[iCol].strParametroSql + " = " + tporet + ", ";
                    }
                    else
                    {
                        // For example: 'Se esperaba un valor de tipo entero en la columna Km
                        // Transaccion(24).' The log_ copy is saved right away.
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, mensajeError + " en la columna " + definicionColumnas[iCol].strColExcel + "(" + iCol.ToString() + ").");
                        archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                        return "";
                    }
                }
            }
        }
        // Removes the trailing ', ' left by the last parameter, e.g. '@A = 1, @B = NULL, ' becomes
        // '@A = 1, @B = NULL'.
        return ret.Substring(0, ret.Length - 2);
    }

    #endregion

}
