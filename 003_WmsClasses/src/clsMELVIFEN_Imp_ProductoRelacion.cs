/*
 * Imports an uploaded Excel workbook of product relations into the database inside one
 * transaction, calling a stored procedure per data row and an update procedure once all rows pass.
 * ProductoRelacion drives the flow: it first asks the database about the file, then
 * validateColumnas checks the header row, generaParametros turns each row into procedure
 * parameters, and escribeErroresPorLinea copies per-line results back into the sheet. Messages are
 * written to one column past the mapped columns, and the annotated workbook is saved as a "log_"
 * copy beside the upload. Shared state lives in properties (file name, folder, header and first
 * data row, error column), which ProductoRelacion sets before the helpers read them.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Security;
using System.Net.Mail;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Pdf;
using System.Globalization;


/// <summary>
/// Column positions in the sheet are 1-based and match indexes into the colExcel array, so entry 0
/// is a blank placeholder that every loop skips.
/// </summary>
public class clsMELVIFEN_Imp_ProductoRelacion : clsFHL_ClaseBase
{
    public clsMELVIFEN_Imp_ProductoRelacion()
    {

    }

    /// <summary>
    /// Returns true only after every row and the final update procedure succeed and the transaction
    /// is committed; any failure rolls back and returns false, and unexpected exceptions roll back
    /// and are rethrown.
    /// </summary>
    public bool ProductoRelacion(string Server_MapPath, int ID_PersonaUsuario, AjaxControlToolkit.AsyncFileUpload fuFile, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // Headers are read from row 2 and data from row 3 onward; these override whatever the
        // caller set on the properties.
        BaseDeDatos = "FH_ELVERIX";
        lineaCabecera = 2;
        lineaInicial = 3;
        bool bRegresa = true;
        // A null or blank folder falls back to a fixed local path; the folder string must end in a
        // separator because file names are appended to it directly.
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = @"c:\tmp\";
        }

        // Order matters: entry i maps sheet column i to a procedure parameter, and a header cell
        // only needs to contain the name at that position (case-insensitive), so "Código EAN" at
        // columns 1 and 8 is checked at each position separately.
        clsMELVIFEN_Imp_ProductoRelacion.colExcel[] columnasExcel = new clsMELVIFEN_Imp_ProductoRelacion.colExcel[] {
                                                                new clsMELVIFEN_Imp_ProductoRelacion.colExcel("","",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Código EAN","@Ipr_Cliente_EAN",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Código SKU Nordaza","@Ipr_Cliente_SKU",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Talla","@Ipr_Cliente_Talla",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Color","@Ipr_Cliente_Color",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Número de estilo","@Ipr_Cliente_Estilo",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Concatenando Estilo y Talla","@Ipr_Cliente_Concatenado",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Estilo","@Ipr_WSM_Estilo",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Código EAN","@Ipr_WSM_EAN",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Talla","@Ipr_WSM_Talla",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                                , new clsMELVIFEN_Imp_ProductoRelacion.colExcel("Color","@Ipr_WSM_Color",clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString)
                                                            };

        // With 11 entries this is column 12, one past the array length, so messages never
        // overwrite a mapped cell (mapped cells run to column 10).
        columnaEcribirError = columnasExcel.Length + 1;
        fileName = System.IO.Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
        FlexCel.XlsAdapter.XlsFile flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);

        if (fuFile.HasFile == true)
        {
            // bTransaccionAbierta tracks whether the catch block still owes a Rollback; each
            // branch clears it before calling Rollback or Commit so the transaction is never
            // closed twice.
            BeginTransaction();
            bool bTransaccionAbierta = true;
            try
            {
            // The first call checks the file name alone; quotes in the name are doubled so the
            // literal stays closed.
            Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion_ArchivoProcesado @Ipr_ArchivoExcel = " + ((fileName == null || fileName.Trim().Length == 0) ? "NULL" : ("'" + fileName.Trim().Replace("'", "''") + "'"));

            // On refusal the upload is saved straight to the log name and the database message is
            // put in row 1 at the error column, so the user gets the reason inside their own file.
            if (!ExecConResultadoStd())
            {
                bTransaccionAbierta = false;
                Rollback();
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            } else
            {
                fuFile.SaveAs(rutaGuardaArchivo);
                flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);
                string strErrorEnColumna;

                // A header mismatch stops before any row is sent; validaColumnas has already saved
                // the log copy with the message.
                if (!validaColumnas(flxlPartidas, columnasExcel, out strErrorEnColumna))
                {
                    bTransaccionAbierta = false;
                    Rollback();
                    generaResultado(1, strErrorEnColumna);
                    return false;
                }
                else
                {
                    // Rows are read until the first row whose column 1 is empty or blank, so a gap
                    // ends the import even if data follows it.
                    for (int iLinea = lineaInicial; iLinea <= flxlPartidas.RowCount; iLinea = iLinea + 1)
                    {
                        if (flxlPartidas.GetCellValue(iLinea, 1) == null || flxlPartidas.GetCellValue(iLinea, 1).ToString().Trim().Length == 0)
                        {
                            break;
                        }

                        // generaParametros returns "" when a cell fails conversion, which leaves
                        // the statement equal to the bare prefix; the check below relies on that
                        // exact string.
                        Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion " + generaParametros(flxlPartidas, columnasExcel, iLinea);

                        if (Sentencia == "EXEC sp_MELVIFEN_ImpProductoRelacion ")
                        {
                            generaResultado(1, "No hay datos que procesar.");
                            bRegresa = false;
                        }
                        else
                        {
                            // User, file name and sheet row are appended so the procedure can tag
                            // each imported line with where it came from.
                            Sentencia = Sentencia + "," + "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                            Sentencia = Sentencia + "," + "@Ipr_ArchivoExcel = " + "'" + fileName.Trim().Replace("'", "''") + "'";
                            Sentencia = Sentencia + "," + "@Ipr_LineaExcel = " + iLinea.ToString();
                            // A failing row does not stop the loop; it is marked and bRegresa is
                            // cleared, so one pass reports every bad row before the rollback
                            // below.
                            if (!ExecConResultadoStd())
                            {
                                flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                                generaResultado(1, "Error al procesar la linea " + iLinea.ToString() + @" del archivo '" + fileName.Trim() + @"': " + MensajeDeResultado);
                                generaResultado(1, MensajeDeResultado);
                                bRegresa = false;
                            }
                            else
                            {
                                // Successful rows also get the procedure's message, so the log
                                // shows a result for each processed line.
                                flxlPartidas.SetCellValue(iLinea, columnaEcribirError, MensajeDeResultado);
                            }
                        }
                    }
                    
                    // Any row failure discards the whole import: nothing from the file is kept,
                    // and the annotated workbook is saved for the user.
                    if (bRegresa == false)
                    {
                        bTransaccionAbierta = false;
                        Rollback();
                        flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                        return false;
                    } else
                    {
                        
                        // Runs once after all rows were accepted, applying the staged lines for
                        // this file and user.
                        Sentencia = "EXEC sp_MELVIFEN_ImpProductoRelacion_Actualiza " + 
                            "@Ipr_ArchivoExcel = '" + fileName.ToString().Trim().Replace("'", "''") + "'" +
                            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()
                            ;
                        if (!ExecConResultadoStd())
                        {
                            bTransaccionAbierta = false;
                            Rollback();
                            // Even on failure the per-line results are copied into the sheet
                            // before saving, so the user sees which lines caused the update to
                            // fail.
                            escribeErroresPorLinea("Ipr_LineaExcel", "Ipr_Consumo", flxlPartidas);
                            flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                            flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                            return false;
                        } else
                        {
                            bTransaccionAbierta = false;
                            Commit();
                            // The per-line results are written after Commit; if that throws (for
                            // example a non-numeric line value), the catch rethrows without a
                            // rollback because the flag is already false.
                            escribeErroresPorLinea("Ipr_LineaExcel", "Ipr_Consumo", flxlPartidas);
                            flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                            flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                            return true;
                        }
                        
                    }
                }
            }
            }
            catch
            {
                // Covers exceptions thrown by the file, FlexCel or database calls while the
                // transaction is still open.
                if (bTransaccionAbierta)
                {
                    Rollback();
                }
                throw;
            }
        }
        else
        {
            // Reached when the upload control holds no file; no transaction was started.
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Reads the last table of Resultado, whose rows name a sheet line and a text value; each value
    /// is written to that line's error column, e.g. a row with line "5" and value "OK" puts "OK" in
    /// row 5.
    /// </summary>
    private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, FlexCel.XlsAdapter.XlsFile flxlPartidas)
    {
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (System.Data.DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                // int.Parse throws if the line column holds anything but an integer, which ends
                // the import with an exception.
                flxlPartidas.SetCellValue(int.Parse(dr[columnaLinea].ToString()), columnaEcribirError, dr[columnaConsumo].ToString());
            }
        }
    }

    /// <summary>
    /// Parses a day/month/year date plus an optional hour and minute; a blank hour becomes "00:00",
    /// and any parse failure returns DateTime.MinValue instead of throwing.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + ((_Hora.Trim().Length == 0) ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// Stops at the first header that does not match, writes "Se esperaba … como nombre de la
    /// columna n." in row 1 at the error column and saves the log copy.
    /// </summary>
    private bool validaColumnas(FlexCel.XlsAdapter.XlsFile archivoXls, clsMELVIFEN_Imp_ProductoRelacion.colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";

        for (int iColumna = 1; iColumna < definicionColumnas.Length; iColumna = iColumna + 1)
        {
            if (definicionColumnas[iColumna].strColExcel != "")
            {
                // The header passes if, after trimming and upper-casing, it contains the expected
                // name, so "Código EAN Cliente" satisfies "Código EAN".
                if (archivoXls.GetCellValue(lineaCabecera, iColumna) == null || archivoXls.GetCellValue(lineaCabecera, iColumna).ToString().Trim().Length == 0
                    || !archivoXls.GetCellValue(lineaCabecera, iColumna).ToString().Trim().ToUpper().Contains(definicionColumnas[iColumna].strColExcel.ToUpper()))
                {
                    strErrorDesc = @"Se esperaba " + definicionColumnas[iColumna].strColExcel.Trim() + @" como nombre de la columna " + iColumna.ToString() + ".";
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads a cell as trimmed text, treating an empty (null) cell as "".
    /// </summary>
    private static string getFlexString(FlexCel.XlsAdapter.XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        return (flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "");
    }

    private string generaParametros(FlexCel.XlsAdapter.XlsFile archivoXls, clsMELVIFEN_Imp_ProductoRelacion.colExcel[] definicionColumnas, int noDeLinea)
    {
        string strParametros = "";
        string strErrorDesc = "";

        for (int iColumna = 1; iColumna < definicionColumnas.Length; iColumna = iColumna + 1)
        {
            // Columns with no header name or no parameter name are skipped, which excludes
            // placeholder entry 0.
            if (definicionColumnas[iColumna].strColExcel != "" && definicionColumnas[iColumna].strParametroSql != "")
            {
                // Empty cells become SQL NULL rather than an empty string.
                if (archivoXls.GetCellValue(noDeLinea, iColumna) == null || archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Length == 0)
                {
                    strParametros = strParametros + definicionColumnas[iColumna].strParametroSql + " = NULL, ";
                }
                else
                {
                    string valor = "";

                    // A date format on the column takes precedence over colType; the parsed date
                    // is re-emitted in yyyyMMdd HH:mm:ss.
                    if (definicionColumnas[iColumna].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            valor = @"'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim(), definicionColumnas[iColumna].strFormatoFechaOpcional, CultureInfo.CurrentCulture).ToString(@"yyyyMMdd HH:mm:ss") + @"'";
                        }
                        catch (Exception ex)
                        {
                            strErrorDesc = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[iColumna].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        // Each branch leaves valor empty when parsing fails, which is how the
                        // check below detects the error; numbers are reparsed and reprinted with
                        // the current culture.
                        switch (definicionColumnas[iColumna].colType)
                        {
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tInt:
                                try { valor = long.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString(); }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo entero"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tFloat:
                                try { valor = float.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString(); }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo numérico"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.fDouble:
                                try { valor = double.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString(); }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo numérico"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tDateTime:
                                // The cell's number is added as days to the base date, so 1.5
                                // gives one and a half days after it, formatted with time.
                                try { valor = @"'" + (DateTime.Parse(@"30/12/1899").AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()))).ToString(@"yyyyMMdd HH:mm:ss") + @"'"; }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo fecha"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tDate:
                                try { valor = @"'" + (DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim())).ToString(@"yyyyMMdd") + @"'"; }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo fecha"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tTime:
                                try { valor = @"'" + (DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim())).ToString(@"HH:mm:ss") + @"'"; }
                                catch (Exception ex) { strErrorDesc = "Se esperaba un valor de tipo fecha"; }
                                break;
                            case clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos.tString:
                                // Strings are quoted with embedded quotes doubled; as they always
                                // produce a non-empty valor, a text column can never raise an
                                // error here.
                                valor = @"'" + archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Replace("'", "''") + @"'";
                                break;
                            default:
                                valor = @"'" + archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Replace("'", "''") + @"'";
                                break;
                        }
                    }
                    if (valor.Length > 0)
                    {
                        strParametros = strParametros + definicionColumnas[iColumna].strParametroSql + " = " + valor + ", ";
                    }
                    else
                    {
                        // The message names the expected type and the column, e.g. "Se esperaba un
                        // valor de tipo entero en la columna Talla(3).".
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strErrorDesc + " en la columna " + definicionColumnas[iColumna].strColExcel + "(" + iColumna.ToString() + @").");
                        archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                        return "";
                    }
                }
            }
        }
        // Assumes at least one parameter was appended; with none the length would be 0 and
        // Substring would throw.
        return strParametros.Substring(0, strParametros.Length - 2);
    }

    /// <summary>
    /// Sheet column that receives error and result messages; set by ProductoRelacion before any
    /// helper writes to it.
    /// </summary>
    private int columnaEcribirError { get; set; }

    /// <summary>
    /// Must end with a path separator, since "log_" file names are concatenated onto it.
    /// </summary>
    public string carpetaGuardaArchivo { get; set; }
    public string rutaGuardaArchivo { get; set; }
    public string fileName { get; set; }

    /// <summary>
    /// Sheet rows are 1-based: lineaCabecera holds the header names and lineaInicial is the first
    /// data row.
    /// </summary>
    public int lineaCabecera { get; set; }
    public int lineaInicial { get; set; }

    /// <summary>
    /// Describes one sheet column: header text to match, procedure parameter name, data type and an
    /// optional exact date format.
    /// </summary>
    private struct colExcel
    {
        /// <summary>
        /// Shorter form for non-date columns; an empty format sends parsing through the colType
        /// switch.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        {
        }

        public colExcel(string _strColExcel, string _strParametroSql, clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
        public string strColExcel;
        public string strParametroSql;
        public clsMELVIFEN_Imp_ProductoRelacion.tipoDeDatos colType;
        public string strFormatoFechaOpcional;
    }
    /// <summary>
    /// Selects how generaParametros converts a cell; any value without its own case is treated as
    /// quoted text.
    /// </summary>
    private enum tipoDeDatos
    {
        tInt, tFloat, fDouble, tDateTime, tDate, tTime, tString
    };
}
