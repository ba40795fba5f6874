/*
 * Imports an uploaded Excel workbook of outbound order lines into the database inside one
 * transaction. OrdenSalidaNoOrdenCompra registers the file name and saves and opens the workbook.
 * It checks the header row against a column table, turns each data row into a stored procedure
 * call built from that table, then runs one procedure over the whole file. Messages go into a
 * column past the data, and a "log_" copy of the workbook is saved in the same folder. The helpers
 * read shared state that OrdenSalidaNoOrdenCompra sets first: columnaEcribirError, fileName,
 * carpetaGuardaArchivo and lineaCabecera.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;

using FlexCel.XlsAdapter;
using FlexCel.Core;

using AjaxControlToolkit;

using System.Data.SqlClient;
using System.IO.Ports;
using System.Web.UI;

using System.Net.Sockets;


public class clsFHL_Imp_OrdenSalidaNoOrdenCompra : clsFHL_ClaseBase
{
    #region Constructor
    public clsFHL_Imp_OrdenSalidaNoOrdenCompra() { }

    #endregion Constructor
    /// <summary>
    /// The table in OrdenSalidaNoOrdenCompra uses only tString and tDateTime; the other members
    /// select the remaining parse branches in generaParametros.
    /// </summary>
    private enum tipoDeDatos { tInt, tFloat, fDouble, tDateTime, tDate, tTime, tString };

    /// <summary>
    /// Maps one spreadsheet column to one SQL parameter; its position in the array is the column
    /// number it reads.
    /// </summary>
    private struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        /// <summary>
        /// When non-empty, generaParametros parses the cell text with this exact format and ignores
        /// colType; no entry in the shown table sets it.
        /// </summary>
        public string strFormatoFechaOpcional;

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType) : this(_strColExcel, _strParametroSql, _colType, "") { }

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    /// <summary>
    /// Column that receives messages. With the 11-entry table it is 11 + 2 = 13, past the last
    /// mapped column, 10.
    /// </summary>
    private int columnaEcribirError { get; set; }

    public string carpetaGuardaArchivo { get; set; }
    public string rutaGuardaArchivo { get; set; }
    public string fileName { get; set; }
    public int lineaCabecera { get; set; }
    public int lineaInicial { get; set; }

    /// <summary>
    /// Returns true only when every row and the final procedure succeed and the transaction is
    /// committed. Every path that returns false after BeginTransaction rolls back first.
    /// Server_MapPath, oPagina, Entidad and servidorpro are not read here.
    /// </summary>
    public bool OrdenSalidaNoOrdenCompra(String Server_MapPath, int ID_PersonaUsuario, AsyncFileUpload fuFile, Page oPagina, string Entidad, string servidorpro)
    {
        BaseDeDatos = "FH_ELVERIX";
        // Data rows start at 9, one below the header row set to 8 before validaColumnas runs.
        lineaInicial = 9;
        bool blPoder = true;

        // Paths are built by plain concatenation, so the folder must end with a separator.
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = @"c:\tmp\";
        }

        // Index 0 is a blank placeholder. Both helper loops start at 1, so entry j describes
        // spreadsheet column j.
        colExcel[] colDef = new colExcel[] {
            new colExcel("", "", tipoDeDatos.tString),
            new colExcel("Ticket Salida", "@ImpOrdSalNoOrdCo_Ticket", tipoDeDatos.tString),
            new colExcel("Referencia", "@ImpOrdSalNoOrdCo_Referencia", tipoDeDatos.tString),
            new colExcel("Clave del destino", "@ImpOrdSalNoOrdCo_ClaveDestino", tipoDeDatos.tString),
            new colExcel("Destino", "@ImpOrdSalNoOrdCo_Destino", tipoDeDatos.tString),
            new colExcel("Fecha Entrega", "@ImpOrdSalNoOrdCo_FechaEntrega", tipoDeDatos.tDateTime),
            new colExcel("No. de Caja", "@ImpOrdSalNoOrdCo_NoDeCaja", tipoDeDatos.tString),
            new colExcel("SKU / Estilo Elverix", "@ImpOrdSalNoOrdCo_SkuEstilo", tipoDeDatos.tString),
            new colExcel("EAN Nordaza", "@ImpOrdSalNoOrdCo_EANNordaza", tipoDeDatos.tString),
            new colExcel("Número de piezas", "@ImpOrdSalNoOrdCo_NumeroDePiezas", tipoDeDatos.tString),
            new colExcel("Orden de Compra", "@ImpOrdSalNoOrdCo_OrdenCompra", tipoDeDatos.tString)
            };

        columnaEcribirError = colDef.Length + 2;


        // GetFileName drops any client-side folder, so only the bare name is joined to the server
        // folder.
        fileName = Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();


        // Created before the upload check so the early failure path can reuse it to open the log
        // copy.
        XlsFile xls = new XlsFile(true);
        if (fuFile.HasFile)
        {
            BeginTransaction();
            // Runs first inside the transaction to register or check the file name; single quotes
            // are doubled, and a blank name is sent as NULL.
            Sentencia = "EXEC sp_FHL_ImpOrdSalNoOrdCo_ArchivoProcesado @ImpOrdSalNoOrdCo_ArchivoExcel = " + (fileName != null && fileName.Trim().Length > 0 ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");
            // On failure the untouched upload is saved as the log copy, with the procedure's
            // message in row 1 of the error column.
            if (!ExecConResultadoStd())
            {
                Rollback();
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                xls.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                xls.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                xls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }
            // A save or open failure rolls back the open transaction and then rethrows the
            // exception to the caller.
            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);

                xls = new XlsFile(true);
                xls.Open(rutaGuardaArchivo);
            }
            catch
            {
                Rollback();
                throw;
            }

            string errorValidaColumnas;
            lineaCabecera = 8;
            // validaColumnas has already written and saved the log copy, so only the rollback and
            // the result message remain.
            if (!validaColumnas(xls, colDef, out errorValidaColumnas))
            {
                Rollback();
                generaResultado(1, errorValidaColumnas);
                return false;
            }

            // Stops at the first row whose first column is empty, so any rows after a gap are
            // never imported.
            for (int j = lineaInicial; j <= xls.RowCount; j++)
            {
                if (xls.GetCellValue(j, 1) == null || xls.GetCellValue(j, 1).ToString().Trim().Length == 0)
                {
                    break;
                }
                Sentencia = "EXEC sp_FHL_ImpOrdSalNoOrdCo " + generaParametros(xls, colDef, j);
                // generaParametros returns "" only when a cell fails to convert, having already
                // written the reason into that row. The row is skipped and the run is marked
                // failed, but the loop continues so later rows are still checked.
                if (Sentencia == "EXEC sp_FHL_ImpOrdSalNoOrdCo ")
                {
                    generaResultado(1, "No hay datos que procesar.");
                    blPoder = false;
                    continue;
                }
                // User, file name and line number are added so the per-file procedure and
                // escribeErroresPorLinea can tie database rows back to spreadsheet lines.
                Sentencia = Sentencia + ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia = Sentencia + ",@ImpOrdSalNoOrdCo_ArchivoExcel = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia = Sentencia + ",@ImpOrdSalNoOrdCo_LineaExcel = " + j.ToString();

                // A failure adds the message to the row and twice to the result list, and the loop
                // carries on. A success also writes the procedure's message into the row.
                if (!ExecConResultadoStd())
                {
                    xls.SetCellValue(j, columnaEcribirError, MensajeDeResultado);
                    generaResultado(1, "Error al procesar la linea " + j.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    blPoder = false;
                }
                else
                {
                    xls.SetCellValue(j, columnaEcribirError, MensajeDeResultado);
                    continue;
                }
            }

            // One failed row discards every row imported so far; the log copy keeps each row's
            // message.
            if (!blPoder)
            {
                Rollback();
                xls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }

            // Runs once over everything imported under this file name and user, still inside the
            // same transaction.
            Sentencia = "EXEC sp_FHL_ActualizaOrdenCompraASalida @ImpOrdSalNoOrdCo_ArchivoExcel = '" + fileName.ToString().Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            // Both branches write the per-line messages from the last result set, then the overall
            // message in row 1, and save the log copy. The success branch commits before writing
            // them.
            if (!ExecConResultadoStd())
            {
                Rollback();
                escribeErroresPorLinea("ImpOrdSalNoOrdCo_LineaExcel", "ImpOrdSalNoOrdCo_Consumo", xls);
                xls.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                xls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }
            else
            {
                Commit();
                escribeErroresPorLinea("ImpOrdSalNoOrdCo_LineaExcel", "ImpOrdSalNoOrdCo_Consumo", xls);
                xls.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                xls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return true;
            }
        }
        else
        {
            generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }

    /// <summary>
    /// Reads only the last table in Resultado. Each of its rows names a spreadsheet line and the
    /// text to write there. int.Parse throws if the line value is not an integer.
    /// </summary>
    private void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, XlsFile flxlPartidas)
    {
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                flxlPartidas.SetCellValue(int.Parse(dr[columnaLinea].ToString()), columnaEcribirError, dr[columnaConsumo].ToString());
            }
        }
    }

    /// <summary>
    /// Joins date and time, using 00:00 when the time is blank, and parses them as "dd/MM/yyyy
    /// HH:mm". Any parse failure returns DateTime.MinValue instead of throwing.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            return DateTime.ParseExact(_Fecha.Trim() + " " + (_Hora.Trim().Length == 0 ? "00:00" : _Hora.Trim()), "dd/MM/yyyy HH:mm", CultureInfo.CurrentCulture);
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// For each named column j, the header cell must contain the expected name, trimmed and
    /// compared in upper case, so extra text around it still passes. The first mismatch writes its
    /// message to row 1, saves the log copy and returns false.
    /// </summary>
    private bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        for (int j = 1; j < definicionColumnas.Length; j++)
        {
            if (definicionColumnas[j].strColExcel != "")
            {
                if (!(archivoXls.GetCellValue(lineaCabecera, j) != null && archivoXls.GetCellValue(lineaCabecera, j).ToString().Trim().Length > 0 && archivoXls.GetCellValue(lineaCabecera, j).ToString().Trim().ToUpper().Contains(definicionColumnas[j].strColExcel.ToUpper())))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[j].strColExcel.Trim() + " como nombre de la columna " + j.ToString() + ".";
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the trimmed cell text, or "" for an empty cell.
    /// </summary>
    private static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    private string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string strRegresa = "";
        string strError = "";
        for (int j = 1; j < definicionColumnas.Length; j++)
        {
            if (definicionColumnas[j].strColExcel != "" && definicionColumnas[j].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, j) == null || archivoXls.GetCellValue(noDeLinea, j).ToString().Trim().Length == 0)
                {
                    strRegresa = strRegresa + definicionColumnas[j].strParametroSql + " = NULL, ";
                    continue;

                }
                string campoValorSql = "";
                // A format string takes precedence over colType.
                if (definicionColumnas[j].strFormatoFechaOpcional.Length > 0)
                {
                    try
                    {
                        // Converted dates are sent as quoted text in the "yyyyMMdd HH:mm:ss"
                        // layout.
                        campoValorSql = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim(), definicionColumnas[j].strFormatoFechaOpcional, CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                    }
                    catch (Exception ex)
                    {
                        strError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[j].strFormatoFechaOpcional + "'";
                    }
                }
                else
                {
                    switch (definicionColumnas[j].colType)
                    {
                        case tipoDeDatos.tInt:
                            try
                            {
                                // tInt is parsed as long, so values beyond the int range still
                                // convert.
                                campoValorSql = long.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo entero";
                            }
                            break;
                        case tipoDeDatos.tFloat:
                            try
                            {
                                campoValorSql = float.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            }
                            break;
                        case tipoDeDatos.fDouble:
                            try
                            {
                                campoValorSql = double.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim()).ToString();
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo numérico";
                            }
                            break;
                        case tipoDeDatos.tDateTime:
                            try
                            {
                                // Treats the cell as an Excel serial number, counting days from
                                // the base date in the code; for example 1.5 gives noon on the day
                                // after that base. A cell holding date text instead of a number
                                // fails double.Parse and gets the date error.
                                campoValorSql = "'" + new DateTime(1899, 12, 30).AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;
                        case tipoDeDatos.tDate:
                            try
                            {
                                campoValorSql = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim()).ToString("yyyyMMdd") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;
                        case tipoDeDatos.tTime:
                            try
                            {
                                campoValorSql = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, j).ToString().Trim()).ToString("HH:mm:ss") + "'";
                            }
                            catch (Exception ex)
                            {
                                strError = "Se esperaba un valor de tipo fecha";
                            }
                            break;
                        case tipoDeDatos.tString:
                            // Quotes the text and doubles embedded single quotes, so a'b is sent
                            // as 'a''b'. The result is never empty, so a string column cannot
                            // trigger the error branch.
                            campoValorSql = "'" + archivoXls.GetCellValue(noDeLinea, j).ToString().Trim().Replace("'", "''") + "'";
                            break;
                        default:
                            campoValorSql = "'" + archivoXls.GetCellValue(noDeLinea, j).ToString().Trim().Replace("'", "''") + "'";
                            break;
                    }
                }

                // An empty value marks a failed conversion, because only the catch blocks leave it
                // unset; strError then holds the reason.
                if (campoValorSql.Length > 0)
                {
                    strRegresa = strRegresa + definicionColumnas[j].strParametroSql + " = " + campoValorSql + ", ";
                }
                else
                {
                    archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strError + " en la columna " + definicionColumnas[j].strColExcel + "(" + j.ToString() + ").");
                    archivoXls.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return "";
                }
            }
        }
        // Removes the final ", ", so "@A = NULL, @B = 'x', " becomes "@A = NULL, @B = 'x'".
        return strRegresa.Substring(0, strRegresa.Length - 2);
    }
}
