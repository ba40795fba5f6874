/*
 * Imports a price list from an uploaded spreadsheet into staging, then applies it to the WMS in a
 * single transaction. ProductoPrecio first checks that the file name has not been processed
 * already. It then checks the header row with validaColumnas and turns each data row into
 * stored-procedure parameters with generaParametros. It sends one staging call per row and, if
 * every row succeeded, runs the final update. Each outcome is written into an extra column of a
 * "log_" copy of the workbook, and a row that fails rolls back the whole import.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FlexCel.XlsAdapter;

/// <summary>
/// Descripción breve de clsMELVIFEN_Imp_ProductoPrecio
/// </summary>
public class clsMELVIFEN_Imp_ProductoPrecio : clsFHL_ClaseBase
{
    //Parámetros
    public string carpetaGuardaArchivo { get; set; }
    public string rutaGuardaArchivo { get; set; }
    public string fileName { get; set; }
    public int lineaCabecera { get; set; }
    public int lineaInicial { get; set; }
    /// <summary>
    /// Spreadsheet column that receives result or error text; set in ProductoPrecio before any
    /// helper writes to it, so the helpers depend on that call order.
    /// </summary>
    private int columnaEcribirError { get; set; }

    /// <summary>
    /// Describes one spreadsheet column: the header text expected, the SQL parameter it feeds, and
    /// how its cell is converted; array position equals the 1-based spreadsheet column.
    /// </summary>
    struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        public string strFormatoFechaOpcional;

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        { }
        /// <summary>
        /// A non-empty date format takes priority over colType in generaParametros, and the cell is
        /// then parsed with DateTime.ParseExact using that format.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    public clsMELVIFEN_Imp_ProductoPrecio()
    {
    }

    /// <summary>
    /// Keeps only the name part of the uploaded file name, so save paths are always built inside
    /// carpetaGuardaArchivo.
    /// </summary>
    private string nombreArchivoEnDisco()
    {
        return System.IO.Path.GetFileName(fileName.Trim());
    }

    public bool ProductoPrecio(string Server_MapPath, Int32 ID_PersonaUsuario, AjaxControlToolkit.AsyncFileUpload fuFile, Page oPagina, string Entidad, string servidorpro)
    {

        // Header is expected on row 6 and data starts on row 7; these values override whatever the
        // caller set on the properties.
        BaseDeDatos = "FH_ELVERIX";
        lineaCabecera = 6; 
        lineaInicial = 7;    
        bool blnResultado = true;
        
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0) { carpetaGuardaArchivo = @"c:\tmp\"; }

        //Campos del archivo
        colExcel[] arrCols = new colExcel[]{
            new colExcel("", "", tipoDeDatos.tString),
            new colExcel("Clave Producto WMS", "@Ipp_ID_Producto_WMS", tipoDeDatos.tInt),
            new colExcel("Descripción", "@Ipp_Descripcion", tipoDeDatos.tString),
            new colExcel("Estilo", "@Ipp_Estilo", tipoDeDatos.tString),
            new colExcel("Código EAN", "@Ipp_EAN", tipoDeDatos.tString),
            new colExcel("Talla", "@Ipp_Talla", tipoDeDatos.tString),
            new colExcel("Color", "@Ipp_Color", tipoDeDatos.tString),
            new colExcel("Precio", "@Ipp_Precio", tipoDeDatos.tFloat)
         };

        // With 8 definitions (index 0 is an unused placeholder, so spreadsheet columns 1 to 7 are
        // mapped), messages go to column 9.
        columnaEcribirError = arrCols.Length + 1;
        fileName = fuFile.FileName;
        rutaGuardaArchivo = carpetaGuardaArchivo + nombreArchivoEnDisco();
        FlexCel.XlsAdapter.XlsFile flxlPartidas;
        flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

        if (fuFile.HasFile)
        {
            //Iniciar la transaccion
            this.BeginTransaction();

            //Valida que no se haya importado ya este archivo
            Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio_ArchivoProcesado @Ipp_ArchivoExcel = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : "'" + fileName.Trim().Replace("'", "''") + "'");
            // A false result means the procedure rejected the file name; the upload is saved only
            // as the log copy, with the message in row 1.
            if (!base.ExecConResultadoStd())
            {
                base.Rollback();
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
                return false;
            }

            try
            {
            // Re-opens the saved copy so the row loop reads and writes the uploaded workbook
            // itself.
            fuFile.SaveAs(rutaGuardaArchivo);
            //Abrir el archivo
            flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
            flxlPartidas.Open(rutaGuardaArchivo);

            //Validar cabecera del archivo
            string strEx;
            // validaColumnas has already written and saved the log when it returns false, so only
            // the rollback and the caller message remain.
            if (!validaColumnas(flxlPartidas, arrCols, out strEx))
            {
                base.Rollback();
                generaResultado(1, strEx);
                return false;
            }

            //Procesar cada línea del archivo
            for (int noDeLinea = lineaInicial; noDeLinea <= flxlPartidas.RowCount; noDeLinea++)
            {
                // The first row with an empty column 1 ends the import, even if rows further down
                // hold data.
                if (flxlPartidas.GetCellValue(noDeLinea, 1) == null || flxlPartidas.GetCellValue(noDeLinea, 1).ToString().Trim().Length == 0) { break; }

                Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio " + generaParametros(flxlPartidas, arrCols, noDeLinea);
                // generaParametros returns an empty string after writing the cell error, so the
                // bare prefix marks a row that failed conversion; the loop continues so every bad
                // row gets its message.
                if (Sentencia == "EXEC sp_MELVIFEN_ImpProductoPrecio ") { generaResultado(1, "No hay datos que procesar."); blnResultado = false; continue; }

                Sentencia += ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia += ",@Ipp_ArchivoExcel = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia += ",@Ipp_LineaExcel = " + noDeLinea.ToString();

                // The procedure's message is written beside the row whether it succeeded or not,
                // so the log shows the result of every line.
                if (base.ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(noDeLinea, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    flxlPartidas.SetCellValue(noDeLinea, columnaEcribirError, MensajeDeResultado);
                    generaResultado(1, "Error al procesar la linea " + noDeLinea.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    blnResultado = false;
                }
            }
            }
            catch
            {
                base.Rollback();
                throw;
            }

            // Any failed row undoes all staged rows, so a file is either applied completely or not
            // at all.
            if (!blnResultado)
            {
                base.Rollback(); flxlPartidas.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
                return false;
            }

            //Actualizar productos en WMS
            Sentencia = "EXEC sp_MELVIFEN_ImpProductoPrecio_Actualiza @Ipp_ArchivoExcel = '" + fileName.ToString().Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            // The update runs only after every row was staged without error, and it is keyed by
            // file name and user.
            if (!base.ExecConResultadoStd())
            {
                base.Rollback();
                escribeErroresPorLinea("Ipp_LineaExcel", "Ipp_Consumo", flxlPartidas);
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
                return false;
            }

            //Finalizar la transaccion
            base.Commit();
            // Writes per-line messages from the update's last result table, then the overall
            // message in row 1, and saves the log.
            escribeErroresPorLinea("Ipp_LineaExcel", "Ipp_Consumo", flxlPartidas);
            flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
            flxlPartidas.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco());
            return true;
        }
        else
        {
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Reads the last table of Resultado, where each row holds a spreadsheet line number and the
    /// text to write on that line; int.Parse throws if the line value is not an integer.
    /// </summary>
    private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, FlexCel.XlsAdapter.XlsFile flxlPartidas)
    {
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (System.Data.DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                flxlPartidas.SetCellValue(int.Parse(dr[columnaLinea].ToString()), columnaEcribirError, dr[columnaConsumo].ToString());
            }
        }
    }

    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }
        catch { return DateTime.MinValue; }
    }

    /// <summary>
    /// Compares each named header cell in row lineaCabecera against its definition and stops at the
    /// first mismatch, saving the message to the log.
    /// </summary>
    private bool validaColumnas(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        for (int pos = 1; pos < definicionColumnas.Length; pos++)
        {
            if (definicionColumnas[pos].strColExcel == "") { continue; }

            // The comparison is upper-cased and uses Contains, so "Precio unitario" passes for
            // "Precio". A header "Descripcion" without the accent fails, because "DESCRIPCION"
            // does not contain "DESCRIPCIÓN".
            if (archivoXls.GetCellValue(lineaCabecera, pos) == null || archivoXls.GetCellValue(lineaCabecera, pos).ToString().Trim().Length == 0 || !archivoXls.GetCellValue(lineaCabecera, pos).ToString().Trim().ToUpper().Contains(definicionColumnas[pos].strColExcel.ToUpper()))
            {
                strErrorDesc = "Se esperaba " + definicionColumnas[pos].strColExcel.Trim() + " como nombre de la columna " + pos.ToString() + ".";
                archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                archivoXls.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco()); return false;
            }
        }
        return true;
    }

    private static string getFlexString(FlexCel.XlsAdapter.XlsFile flxlPartidas, int iLinea, int iColumna) //evalua si el valor de la celda es nulo y devuelve una cadena vacía si es asi
    {
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    private string generaParametros(FlexCel.XlsAdapter.XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string strResultado = "";
        string strError = "";
        for (int pos = 1; pos < definicionColumnas.Length; pos++)
        {
            // Skips the placeholder at index 0 and any column without a header or parameter.
            if (definicionColumnas[pos].strColExcel == "" || definicionColumnas[pos].strParametroSql == "") { continue; }

            // An empty or missing cell is sent as NULL rather than treated as a conversion error.
            if (archivoXls.GetCellValue(noDeLinea, pos) == null || archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim().Length == 0) { strResultado += definicionColumnas[pos].strParametroSql + " = " + "NULL, "; }
            else
            {
                string strParametro = "";

                if (definicionColumnas[pos].strFormatoFechaOpcional.Length > 0)
                {
                    try
                    {
                        strParametro = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim(), definicionColumnas[pos].strFormatoFechaOpcional, System.Globalization.CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                    }
                    catch (Exception) //No es una fecha
                    {
                        strError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[pos].strFormatoFechaOpcional + "'";
                    }
                }
                else
                {
                    switch (definicionColumnas[pos].colType)
                    {
                        case tipoDeDatos.tInt:
                            try
                            {
                                // long.Parse rejects decimals, so a cell reading "12.5" becomes an
                                // integer error.
                                strParametro = long.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim()).ToString();
                            }
                            catch (Exception) //No es un numero
                            {
                                strError = "Se esperaba un valor de tipo entero";
                            } break;
                        case tipoDeDatos.tFloat:
                            try
                            {
                                // Parsed with the current culture, allowing thousands separators
                                // and exponents, and written with the invariant culture so SQL
                                // always gets '.' as decimal separator.
                                strParametro = decimal.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception) //No es un numero
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            } break;
                        case tipoDeDatos.fDouble:
                            try
                            {
                                strParametro = double.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim()).ToString();
                            }
                            catch (Exception) //No es un numero
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            } break;
                        case tipoDeDatos.tDateTime:
                            try
                            {
                                // Treats the cell as a day count added to the 30/12/1899 base
                                // date; that base string is parsed with the current culture, and
                                // the result is formatted as yyyyMMdd HH:mm:ss.
                                strParametro = "'" + DateTime.Parse("30/12/1899").AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception) //No es una fecha
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            } break;
                        case tipoDeDatos.tDate:
                            try
                            {
                                strParametro = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim()).ToString("yyyyMMdd") + "'";
                            }
                            catch (Exception) //No es una fecha
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            } break;
                        case tipoDeDatos.tTime:
                            try
                            {
                                strParametro = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim()).ToString("HH:mm:ss") + "'";
                            }
                            catch (Exception) //No es una fecha
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            } break;
                        case tipoDeDatos.tString:
                            // Single quotes inside the text are doubled so the value stays inside
                            // its SQL string literal.
                            strParametro = "'" + archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim().Replace("'", "''") + "'";
                            break;
                        default:
                            strParametro = "'" + archivoXls.GetCellValue(noDeLinea, pos).ToString().Trim().Replace("'", "''") + "'";
                            break;
                    }
                }
                // An empty parameter means conversion failed: the error and column are written
                // beside the row, the log is saved, and the empty return stops building the rest
                // of the row.
                if (strParametro.Length > 0) { strResultado += definicionColumnas[pos].strParametroSql + " = " + strParametro + ", "; }
                else { archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strError + " en la columna " + definicionColumnas[pos].strColExcel + "(" + pos.ToString() + ")."); archivoXls.Save(carpetaGuardaArchivo + "log_" + nombreArchivoEnDisco()); return ""; }
            }
        }
        return strResultado.Substring(0, strResultado.Length - 2);
    }

    /// <summary>
    /// Conversion chosen per column in generaParametros; tString and any unlisted value are sent as
    /// quoted text.
    /// </summary>
    enum tipoDeDatos
    {
        tInt,
        tFloat,
        fDouble,
        tDateTime,
        tDate,
        tTime,
        tString
    }

}
