/*
 * Imports an uploaded billing spreadsheet into a SQL Server database chosen per entity, calling a
 * stored procedure once per row inside a single transaction. CargaFacturacion first looks up the
 * entity's server and database with setConnectionData. It then dispatches on ID_PersonaEntidad to
 * the import method, which saves the upload under c:\tmp, refuses a file name already imported,
 * checks the header row with validaColumnas and builds each row's EXEC parameter list with
 * generaParametros. File-level and per-row messages are written into a spare column of a log_ copy
 * of the workbook, and the outcome is published as a one-row Error/ErrorDesc table in dsResultado.
 * The transaction commits only when no row reports an error.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;

using System.Globalization;
using System.IO;

using AjaxControlToolkit;

using FlexCel.XlsAdapter;

public class clsMELVIFEN_Imp_Facturacion
{
    /// <summary>
    /// Full path where the upload itself is saved; set on each import from carpetaGuardaArchivo and
    /// the trimmed upload name.
    /// </summary>
    private string rutaGuardaArchivo;
    private string fileName;
    /// <summary>
    /// One-based spreadsheet column that receives status and error text; assigned at the start of
    /// the import and read by validaColumnas and generaParametros, so those must not run before it
    /// is set.
    /// </summary>
    private int columnaEcribirError;

    private DataAccess oData = new DataAccess();
    /// <summary>
    /// Folder for both the saved upload and its annotated log_ copy; several Save calls below
    /// repeat this path literally rather than reading the field.
    /// </summary>
    private string carpetaGuardaArchivo = @"c:\tmp\";
    /// <summary>
    /// First data row; row 1 holds the column headers checked by validaColumnas and receives the
    /// file-level status message.
    /// </summary>
    private int lineaInicial = 2;
    
	public clsMELVIFEN_Imp_Facturacion()
	{}

    /// <summary>
    /// Database name filled by setConnectionData and combined with Pem_Servidor into
    /// StringConnection at the start of the import.
    /// </summary>
    private string Pem_BaseDatos
    {
        get;
        set;
    }

    private string Pem_Servidor
    {
        get;
        set;
    }

    /// <summary>
    /// Selects both the connection lookup row and which import routine CargaFacturacion runs; must
    /// be set before calling it.
    /// </summary>
    public int ID_PersonaEntidad
    {
        get;
        set;
    }

    public int ID_PersonaUsuario
    {
        get;
        set;
    }
    
    private string StringConnection
    {
        get;
        set;
    }
   
    /// <summary>
    /// Outcome for the caller: one table holding a single row of Error and ErrorDesc, replaced by
    /// each generaDataSetError call, so only the last message written survives.
    /// </summary>
    public DataSet dsResultado
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns true only when an implemented import commits. On a missing connection row or an
    /// unimplemented entity it returns false and leaves the reason in dsResultado; an entity with a
    /// connection row but an ID other than 286 gets the not-implemented message.
    /// </summary>
    public bool CargaFacturacion(AsyncFileUpload fuFactuacion)
    {
        bool bResultado = false;

        if (!setConnectionData())
        {
            entidadNoEncontrada();
            return bResultado;
        }

        switch (this.ID_PersonaEntidad)
        {
            case 286:
                bResultado = CargaFacturacionPrivanex(fuFactuacion);
                break;
            default: 
                entidadNoImplementada();
                break;
        }

        return bResultado;
    }
    
    /// <summary>
    /// Sends every data row of the uploaded workbook to the import stored procedure on one
    /// connection and transaction, returning true after a commit and false after any rollback;
    /// unexpected exceptions roll back and are rethrown. Requires setConnectionData to have filled
    /// the server and database first.
    /// </summary>
    public bool CargaFacturacionPrivanex(AsyncFileUpload fuFacturacion)
    {
        // Each array index equals the one-based spreadsheet column number; entry 0 is a
        // placeholder that the loops starting at 1 skip. Each entry pairs the expected header text
        // with its procedure parameter and the conversion used in generaParametros. The second
        // ContraReci header maps to a distinct parameter.
        colExcel[] cColumnas = new colExcel[] {
                new colExcel("",                "",                     tipoDeDatos.tString),
                new colExcel("Sociedad",        "@Imf_Sociedad",        tipoDeDatos.tString),
                new colExcel("Org.Ventas",      "@Imf_Org_Ventas",      tipoDeDatos.tString),
                new colExcel("Transporte",      "@Imf_Transporte",      tipoDeDatos.tInt),
                new colExcel("FecCreaTra",      "@Imf_FecCreaTra",      tipoDeDatos.tDateTime),
                new colExcel("Cl.Transp.",      "@Imf_Cl_Transp",       tipoDeDatos.tString),
                new colExcel("Proveedor",       "@Imf_Proveedor",       tipoDeDatos.tInt),
                new colExcel("Factura",         "@Imf_Factura",         tipoDeDatos.tString),
                new colExcel("Dest.Merc.",      "@Imf_Dest_Merc",       tipoDeDatos.tInt),
                new colExcel("Nombre",          "@Imf_Nombre",          tipoDeDatos.tString),
                new colExcel("Estatus",         "@Imf_Estatus",         tipoDeDatos.tString),
                new colExcel("Entrega",         "@Imf_Entrega",         tipoDeDatos.tString),
                new colExcel("Zona",            "@Imf_Zona",            tipoDeDatos.tString),
                new colExcel("Descr.Zona",      "@Imf_Descr_Zona",      tipoDeDatos.tString),
                new colExcel("Ruta",            "@Imf_Ruta",            tipoDeDatos.tInt),
                new colExcel("Descr.Ruta",      "@Imf_Descr_Ruta",      tipoDeDatos.tString),
                new colExcel("Volumen",         "@Imf_Volumen",         tipoDeDatos.tFloat),
                new colExcel("Unidad",          "@Imf_Unidad",          tipoDeDatos.tString),
                new colExcel("Cajas",           "@Imf_Cajas",           tipoDeDatos.tInt),
                new colExcel("Fe.Embarqu",      "@Imf_Fe_Embarqu",      tipoDeDatos.tDateTime),
                new colExcel("Nº GastosT",      "@Imf_No_GastosT",      tipoDeDatos.tInt),
                new colExcel("FecCreaGas",      "@Imf_FecCreaGas",      tipoDeDatos.tDateTime),
                new colExcel("Pos.",            "@Imf_Pos",             tipoDeDatos.tInt),
                new colExcel("Tipo pos.",       "@Imf_Tipo_pos",        tipoDeDatos.tString),
                new colExcel("Descripción",     "@Imf_Descripción",     tipoDeDatos.tString),
                new colExcel("Cve.Gpo.Ga",      "@Imf_Cve_Gpo_Ga",      tipoDeDatos.tString),
                new colExcel("Gpo.Gasto",       "@Imf_Gpo_Gasto",       tipoDeDatos.tString),
                new colExcel("Valor neto",      "@Imf_Valor_neto",      tipoDeDatos.tFloat),
                new colExcel("Fe.liquida",      "@Imf_Fe_liquida",      tipoDeDatos.tDateTime),
                new colExcel("Transferid",      "@Imf_Transferid",      tipoDeDatos.tString),
                new colExcel("Agente ser",      "@Imf_Agente_ser",      tipoDeDatos.tInt),
                new colExcel("Centro Cos",      "@Imf_Centro_Cos",      tipoDeDatos.tInt),
                new colExcel("Cuenta",          "@Imf_Cuenta",          tipoDeDatos.tInt),
                new colExcel("Hoja Serv.",      "@Imf_Hoja_Serv",       tipoDeDatos.tString),
                new colExcel("ContraReci",      "@Imf_ContraReci",      tipoDeDatos.tString),
                new colExcel("Pos.Contra",      "@Imf_Pos_Contra",      tipoDeDatos.tInt),
                new colExcel("Orden Comp",      "@Imf_Orden_Comp",      tipoDeDatos.tString),
                new colExcel("Posición",        "@Imf_Posición",        tipoDeDatos.tInt),
                new colExcel("ContraReci",      "@Imf_ContraReci2",     tipoDeDatos.tString)
        };

        // With 39 entries the data occupy columns 1 to 38, so status text goes to column 41,
        // leaving column 40 empty between the data and the messages.
        columnaEcribirError = cColumnas.Length + 2;
        // Path.GetFileName strips any client-side folder from the uploaded name.
        this.fileName = Path.GetFileName(fuFacturacion.FileName);
        this.rutaGuardaArchivo = this.carpetaGuardaArchivo + this.fileName.Trim();

        XlsFile xArchivoXls = new XlsFile(true);

        this.StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);

        IDbConnection cnnLocal = new System.Data.SqlClient.SqlConnection(StringConnection);
        // Local variable separate from the dsResultado property; the property is set only through
        // generaDataSetError.
        DataSet dsResultado = new DataSet();

        cnnLocal.Open();
        // Every query below, including the duplicate check, runs in this transaction, so a
        // rollback undoes all rows inserted so far.
        IDbTransaction trnLocal = cnnLocal.BeginTransaction();
        try
        {
        
        // Set when any row reports a non-zero Error; processing continues so every failing row
        // gets its message before the whole file is rolled back.
        bool bFixBug = false;

        if (fuFacturacion.HasFile)
        {
            // A file counts as already imported when its name matches an Imf_FileName stored by a
            // previous run; single quotes are doubled to keep the literal intact.
            oData.Sentencia = "SELECT Imf_FileName FROM MELVIFEN_ImportacionFacturacion WHERE Imf_FileName LIKE '" + fileName.Trim().Replace("'", "''") + "'";

            DataSet dsExiste = oData.GetData(cnnLocal,trnLocal);

            if (dsExiste.Tables.Count > 0 && dsExiste.Tables[dsExiste.Tables.Count - 1].Rows.Count > 0)
            {
                // The duplicate message goes into a log_ copy of the upload, in row 1 of the error
                // column; the upload is not saved under its own name.
                fuFacturacion.SaveAs(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                xArchivoXls.Open(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                xArchivoXls.SetCellValue(1, columnaEcribirError, "Anteriormente ya fue procesado este archivo");
                xArchivoXls.Save(this.carpetaGuardaArchivo + "log_" + fileName.Trim());
                trnLocal.Rollback();
                cnnLocal.Close();

                this.generaDataSetError(1, "Anteriormente ya fue procesado este archivo");
                return false;
            }

            // The upload is kept under its own name and the workbook is reopened from there; every
            // later annotation is saved to the log_ path, so the saved upload stays as received.
            fuFacturacion.SaveAs(this.rutaGuardaArchivo);
            xArchivoXls = new XlsFile(true);
            xArchivoXls.Open(this.rutaGuardaArchivo);
            
            string strErrorDesc;
            // Headers are checked before any row is sent; on a mismatch validaColumnas has already
            // written the log.
            if (!validaColumnas(xArchivoXls,cColumnas,out strErrorDesc))
            {
                trnLocal.Rollback();
                cnnLocal.Close();

                this.generaDataSetError(1, strErrorDesc);
                return false;
            }

            string strLine = "";
            // RowCount is the last used row of the sheet, so the loop can reach blank trailing
            // rows; the blank-row check follows.
            for (int iLine = lineaInicial; iLine <= xArchivoXls.RowCount; iLine++)
            {
                strLine = "";
                // Only columns 1 to 25 are concatenated to decide whether the row is blank.
                for (int iCol = 1; iCol < 26; iCol++)
                {
                    if (xArchivoXls.GetCellValue(iLine, iCol) != null)
                        strLine += xArchivoXls.GetCellValue(iLine, iCol).ToString();
                    else
                        strLine += "";
                }
                // Stops at a row whose columns 1 to 25 are all empty, but only when column 27 of
                // the first data row holds text; otherwise the blank row is still sent, with every
                // parameter NULL.
                if (strLine.Trim().Length == 0 && xArchivoXls.GetCellValue(lineaInicial,27).ToString().Length > 0)
                {
                    break;
                }
    
                // generaParametros returns an empty string when a cell fails conversion, leaving
                // only the bare EXEC prefix, which the next check treats as a failure for the
                // whole file.
                oData.Sentencia = "EXEC sp_MELVIFEN_ImportacionFacturacion " + generaParametros(xArchivoXls, cColumnas, iLine);
                if (oData.Sentencia == "EXEC sp_MELVIFEN_ImportacionFacturacion ")
                {
                    trnLocal.Rollback();
                    cnnLocal.Close();

                    this.generaDataSetError(1, "No hay datos que procesar.");
                    return false;
                }

                // The user and file name are appended after the column parameters; the file name
                // stored here is what the duplicate check looks up on later imports.
                oData.Sentencia += ", @ID_PersonaUsuario = " + this.ID_PersonaUsuario.ToString();
                oData.Sentencia += ", @Imf_FileName = '" + this.fileName.Trim().Replace("'", "''") + "'";

                dsResultado = oData.GetData(cnnLocal,trnLocal);

                // The procedure must return a result table with at least one row; if it does not,
                // the generated statement is written beside the row and the import stops with a
                // rollback.
                if (dsResultado.Tables.Count == 0 || dsResultado.Tables[dsResultado.Tables.Count - 1].Rows.Count == 0)
                {
                    xArchivoXls.SetCellValue(iLine, columnaEcribirError, "Error al procesar (" + oData.Sentencia + ")");
                    xArchivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());

                    trnLocal.Rollback();
                    cnnLocal.Close();

                    this.generaDataSetError(1, "Error al procesar los datos.");
                    return false;
                }

                if (dsResultado.Tables.Count > 0 && dsResultado.Tables[dsResultado.Tables.Count - 1].Rows.Count > 0)
                {
                    // The procedure's last table carries Error and ErrorDesc; "0" means the row
                    // was accepted, and its description is still copied beside the row.
                    if (dsResultado.Tables[dsResultado.Tables.Count - 1].Rows[0]["Error"].ToString().Trim() == "0")
                    {
                        xArchivoXls.SetCellValue(iLine, columnaEcribirError, dsResultado.Tables[dsResultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                    }
                    else
                    {
                        xArchivoXls.SetCellValue(iLine, columnaEcribirError, dsResultado.Tables[dsResultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                        xArchivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());

                        // This per-row message is later overwritten by the file-level one, since
                        // each generaDataSetError call replaces dsResultado.
                        this.generaDataSetError(1, "Error al procesar la linea " + iLine.ToString() + " del archivo '" + this.fileName.Trim() + "': " + dsResultado.Tables[dsResultado.Tables.Count - 1].Rows[0]["ErrorDesc"].ToString().Trim());
                        bFixBug = true;  
                    }
                }
            }

            // All-or-nothing: one failing row rolls back every row of the file.
            if (bFixBug)
            {
                xArchivoXls.SetCellValue(1, columnaEcribirError, "Se detectaron errores al procesar el archivo.");
                xArchivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());

                this.generaDataSetError(1, "Se detectaron errores al procesar el archivo.");

                trnLocal.Rollback();
                cnnLocal.Close();

                return false;
            }
            else
            {
                xArchivoXls.SetCellValue(1, columnaEcribirError, "Archivo procesado con éxito.");
                xArchivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());
                
                // Success is also reported with Error set to 1, so callers tell success from
                // failure by the return value, not by the Error column.
                this.generaDataSetError(1, "Archivo procesato con éxito");
                
                trnLocal.Commit();
                cnnLocal.Close();
                return true;
            }
        }
        else
        {
            // No upload content means nothing has been written yet, so this rollback only releases
            // the transaction.
            trnLocal.Rollback();
            cnnLocal.Close();
            this.generaDataSetError(1, "No hay ningún archivo para procesar.");
            return false;
        }
        }
        catch
        {
            // After a Commit or Rollback a SqlTransaction's Connection is null, so this skips a
            // second rollback when the exception comes after one of the explicit ones above.
            if (trnLocal.Connection != null)
                trnLocal.Rollback();
            cnnLocal.Close();
            throw;
        }
    }

    private string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string sResultado = "";
        string strError = "";

        for (int iColumna = 1; iColumna < definicionColumnas.Length; iColumna++)
        {
            // Skips the placeholder entry 0, whose header and parameter are both empty.
            if (definicionColumnas[iColumna].strColExcel != "" && definicionColumnas[iColumna].strParametroSql != "")
            {
                // Blank or whitespace-only cells become SQL NULL, whatever the column type.
                if (archivoXls.GetCellValue(noDeLinea, iColumna) == null || archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Length == 0)
                {
                    sResultado += definicionColumnas[iColumna].strParametroSql + " = NULL, ";
                }
                else
                {
                    string strValorFinal = "";
                    // An explicit date format takes precedence over colType; none of the entries
                    // above supply one, so they all go through the switch.
                    if (definicionColumnas[iColumna].strFormatoFechaOpcional.Length > 0)
                    {
                        try
                        {
                            // The unseparated yyyyMMdd form is read by SQL Server the same way
                            // under any language or date-format setting.
                            strValorFinal = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim(), definicionColumnas[iColumna].strFormatoFechaOpcional, CultureInfo.CurrentCulture).ToString("yyyyMMdd HH:mm:ss") + "'";
                        }
                        catch (Exception exValueError)
                        {
                            strError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[iColumna].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        switch (definicionColumnas[iColumna].colType)
                        {
                            case tipoDeDatos.tInt:
                                try
                                {
                                    // Parsed with the current culture; a cell such as 15 passes,
                                    // while 15.5 or text fails and ends the row with the integer
                                    // message.
                                    strValorFinal = long.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString();
                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo entero";
                                }
                                break;
                            case tipoDeDatos.tFloat:
                                try
                                {
                                    // Parsed with the current culture, allowing exponents and
                                    // group separators, then written in invariant form so the SQL
                                    // literal always uses a dot; under an en-US culture "1,234.5"
                                    // becomes 1234.5.
                                    strValorFinal = decimal.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands).ToString(System.Globalization.CultureInfo.InvariantCulture);

                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.fDouble:
                                try
                                {
                                    strValorFinal = double.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString();

                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.tDateTime:
                                try
                                {
                                    // Treats the cell as a spreadsheet date serial counted in days
                                    // from 1899-12-30; for example 2.25 gives '19000101 06:00:00'.
                                    // Text that is not a number fails with the date message.
                                    strValorFinal = "'" + new DateTime(1899, 12, 30).AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim())).ToString("yyyyMMdd HH:mm:ss") + "'";
                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tDate:
                                try
                                {
                                    // Parses the cell text with the current culture and keeps only
                                    // the date part.
                                    strValorFinal = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString("yyyyMMdd") + "'";
                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tTime:
                                try
                                {
                                    // Parses the cell text with the current culture and keeps only
                                    // the time of day.
                                    strValorFinal = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim()).ToString("HH:mm:ss") + "'";
                                }
                                catch (Exception exValueError)
                                {
                                    strError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tString:
                                // Strings are quoted, with embedded single quotes doubled.
                                strValorFinal = "'" + archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Replace("'", "''") + "'";
                                break;
                            default:
                                strValorFinal = "'" + archivoXls.GetCellValue(noDeLinea, iColumna).ToString().Trim().Replace("'", "''") + "'";
                                break;
                        }
                    }
                    // An empty strValorFinal can only come from a caught conversion error, since
                    // every successful branch produces quoted or numeric text.
                    if (strValorFinal.Length > 0)
                        sResultado += definicionColumnas[iColumna].strParametroSql + " = " + strValorFinal + ", ";
                    else
                    {
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strError + " en la columna " + definicionColumnas[iColumna].strColExcel + "(" + iColumna.ToString() + ").");
                        archivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());
                        return "";
                    }

                }
            }
        }
        // Drops the trailing comma and space left after the last parameter.
        return sResultado.Substring(0, sResultado.Length - 2);
    }

    /// <summary>
    /// Compares each expected header with row 1 of the sheet, column by column, stopping at the
    /// first mismatch. The match is a case-sensitive substring test on the trimmed cell, so a
    /// header "Cajas (pz)" is accepted for Cajas. On failure the message is returned through
    /// strErrorDesc and also written to the log_ copy.
    /// </summary>
    private bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";

        for (int iColumna = 1; iColumna < definicionColumnas.Length; iColumna++)
        {
            if (definicionColumnas[iColumna].strColExcel != "")
            {
                if (archivoXls.GetCellValue(1, iColumna) == null || archivoXls.GetCellValue(1, iColumna).ToString().Trim().Length == 0 || !archivoXls.GetCellValue(1, iColumna).ToString().Trim().Contains(definicionColumnas[iColumna].strColExcel))
                {
                    strErrorDesc = "Se esperaba " + definicionColumnas[iColumna].strColExcel.Trim() + " como nombre de la columna " + iColumna.ToString() + ".";
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save(@"c:\tmp\log_" + this.fileName.Trim());
                    return false;
                }

            }
        }
        return true;
    }

    /// <summary>
    /// Reads the server and database for ID_PersonaEntidad from a lookup table in the FH_ADS
    /// database through oData's own call, not the transaction used later. Uses the first row when
    /// several match; when none is found it clears both values and returns false.
    /// </summary>
    private bool setConnectionData()
    {
        DataSet dsLocal = new DataSet();

        oData.DataBase = "FH_ADS";
        oData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + this.ID_PersonaEntidad.ToString();
        oData.GetData(ref dsLocal);

        if (dsLocal.Tables.Count > 0 && dsLocal.Tables[dsLocal.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = dsLocal.Tables[dsLocal.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = dsLocal.Tables[dsLocal.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();

            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";

            return false;
        }
    }

    private void entidadNoEncontrada()
    {
        generaDataSetError(1, "No se ha encontrado la información de conexión para la entidad " + this.ID_PersonaEntidad.ToString() + ".");
    }

    private void entidadNoImplementada()
    {
        generaDataSetError(1, "No se ha implementado una importación de facturación para la entidad " + this.ID_PersonaEntidad.ToString() + ".");
    }

    /// <summary>
    /// Replaces dsResultado with a new one-table, one-row set, so only the last call's message
    /// survives.
    /// </summary>
    private void generaDataSetError(int Error, string ErrorDesc)
    {
        DataSet d = new DataSet();
        DataTable t = new DataTable();

        t.Columns.Add("Error", typeof(Int32));
        t.Columns.Add("ErrorDesc", typeof(string));

        DataRow r = t.NewRow();
        r["Error"] = Error;
        r["ErrorDesc"] = ErrorDesc;
        t.Rows.Add(r);

        d.Tables.Add(t);

        this.dsResultado = d;
    }

    /// <summary>
    /// Describes one expected spreadsheet column: header text, stored-procedure parameter,
    /// conversion type and an optional exact date format.
    /// </summary>
    private struct colExcel
    {
        public string strColExcel;
        public string strParametroSql;
        public tipoDeDatos colType;
        public string strFormatoFechaOpcional;

        /// <summary>
        /// Leaves the date format empty, which routes the value through colType in
        /// generaParametros.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType) :
            this(_strColExcel, _strParametroSql, _colType, "")
        {}

        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            this.strColExcel = _strColExcel;
            this.strParametroSql = _strParametroSql;
            this.colType = _colType;
            this.strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    /// <summary>
    /// Selects the conversion in generaParametros; each value has its own case in that switch.
    /// </summary>
    private enum tipoDeDatos
    {
        tInt = 0,
        tFloat = 1,
        fDouble = 2,
        tDateTime = 3,
        tDate = 4,
        tTime = 5,
        tString = 6
    }
}
