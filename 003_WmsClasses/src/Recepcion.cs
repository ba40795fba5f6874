/*
 * Imports two kinds of uploaded Excel workbooks into SQL Server: production-order rows and
 * relocation rows, each through its own stored procedures. Both methods save the upload under
 * c:\tmp and reject a file name already recorded in their import table. They then open one
 * connection and one transaction, check each data row and send it to a per-row procedure, and call
 * a generating procedure only when no row failed. Messages are written into a result column of the
 * workbook, which is saved beside the upload as log_ plus the file name. The transaction is
 * committed only when the generating procedure reports error 0; every other path rolls back and
 * closes the connection.
 */
using System;
using System.Data; 
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
//Libreria para Base de Datos
using System.Data.OleDb;

/// <summary>
/// Loads a production-order sheet whose data starts on row 2 in columns A to L, writing each row's
/// result into column N (14) and the overall outcome into row 1 of that column.
/// </summary>
public class clsMELVIFEN_Imp_OrdenProduccion
{
    //*** Declaración de variables de información
    private SqlConnection m_Coneccion = null;
    private SqlTransaction m_Transaccion;
    /// <summary>
    /// Shared by every query of an import: each step sets Sentencia and then calls GetData, so
    /// Sentencia always holds the last statement set, which the catch block copies into the log.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();
    string m_strSQL = "", m_strServer = "", m_strDataBase = "", m_strSentencia = "";
    /// <summary>
    /// Rebuilt from servidorpro and Entidad at the start of each import call.
    /// </summary>
    string str_cnx = "";

    public clsMELVIFEN_Imp_OrdenProduccion()
    {
    }

    //Indica si la fila no tiene datos en las columnas A a L
    private static bool FilaVacia(FlexCel.XlsAdapter.XlsFile xls, int fila)
    {
        // Only the twelve input columns count, so a row that carries nothing but a message in
        // result column N (14) is still treated as empty.
        for (int col = 1; col <= 12; col++)
        {
            if (xls.GetCellValue(fila, col) != null) return false;
        }
        return true;
    }

    //Escapa comillas para valores que van entre comillas en la sentencia
    private static string SqlCadena(string valor)
    {
        // Doubles each single quote so the value stays inside its quoted literal, e.g. ab'c
        // becomes ab''c; null becomes an empty string and is sent as ''.
        return valor == null ? "" : valor.Replace("'", "''");
    }

    //Valida que el valor sea numerico antes de insertarlo en la sentencia
    private static string SqlNumero(string valor)
    {
        decimal numero;
        // NumberStyles.Float with the invariant culture accepts surrounding spaces, a leading
        // sign, a dot as decimal point and an exponent, but no thousands separator: " 12.5 "
        // passes, while "1,5" or an empty string throws.
        if (valor != null && decimal.TryParse(valor.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
        {
            // Returns the trimmed original text rather than the parsed decimal, so the literal
            // reaches SQL as written, e.g. -4 or 1e3.
            return valor.Trim();
        }
        // Every call sits inside the import's try block, so this exception ends in the catch,
        // which rolls back the whole file and returns false.
        throw new FormatException("Valor numerico no valido: " + valor);
    }

    /// <summary>
    /// Returns false only when the file name was imported before or an exception is caught;
    /// rejected rows, a failed generate step or a missing upload still return true, so the real
    /// outcome has to be read from the log workbook. IDPersona must pass SqlNumero.
    /// </summary>
    public bool OrdenProducionBelnenor(AjaxControlToolkit.AsyncFileUpload fuLEnt,
                                      string IDPersona,
                                      string Entidad,
                                      string servidorpro
                                      )
    {
        string procedim="";
        string factura= "";
        string fecha_inicio = "";
        string fecha_termino = "";
        string fecha_ejecución = "";
        string observaciones = "";
        string producto = "";
        string lote = "";
        string cantidad = "";
        string cantidad_presentacion = "";
        string cantidad_cajas = "";
        string fecha_caducidad = "";
        // Per-row flag, reset for each row: once a required column is missing, the later guarded
        // checks of that row write no message and the row is not sent to the procedure.
        int errorencontrado = 0;
        // File-wide flag, set by any row error or procedure error and never cleared, so a single
        // bad row blocks the generate step for the whole file.
        int mostrarcolumna = 0;
        // Number of consecutive empty rows; any value in columns A to L resets it to 0.
        int fincicio = 0;
        // Column N (14) receives messages: each row's message on its own row and the file-level
        // outcome on row 1.
        int id_columna_resultado = 14;
        DataSet dsrespuesta = new DataSet();

        //Se lee el parametro del nombre de la carpeta donde se guardara el archivo 
        string SPath = @"c:\tmp\";
        // Connection and transaction are opened before the upload is even checked, so every return
        // path below has to roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        //Cadena de conexion a sql
        IDbConnection tran = new SqlConnection(str_cnx);
        tran.Open();
        //Abre la conexion
        IDbTransaction sqlTran = tran.BeginTransaction();
        //Principia transaccion 
        if (fuLEnt.HasFile)
        {
            //VERIFICA SI HAY ARCHIVO ARRIBA
            string nombrefile = Path.GetFileName(fuLEnt.FileName);
            // Path.GetFileName drops any directory part of the client-supplied name, so the file
            // is written directly into c:\tmp, and it is saved before the duplicate check runs.
            SPath += nombrefile;
            fuLEnt.SaveAs(SPath);
            //MUEVE ARCHIVO ARRIBA
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            //Verificar si ya se importo
            oData.Sentencia = "select top 1 ID_ImpOrdenProduccion from MELVIFEN_ImpOrdenProduccion where ImpPro_Archivo='" + SqlCadena(nombrefile.ToString().Trim()) + "'";
            // The duplicate check goes by file name only: any existing row with this
            // ImpPro_Archivo rejects the upload, whatever its content.
            DataSet ds1 = oData.GetData(tran, sqlTran);

            if (ds1.Tables[0].Rows.Count > 0)
            {
                
                // The log copy keeps the uploaded content and only adds the rejection text on row
                // 1, column N.
                xls.Open(@"c:\tmp\" + nombrefile);
                xls.SetCellValue(1, id_columna_resultado, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + nombrefile);
                sqlTran.Rollback();
                tran.Close();
                return false;
                
            }
            try
            {
                xls.Open(@"c:\tmp\" + nombrefile);
                fincicio = 0;
                // Row 1 is the header row; data rows run from 2 up to the last used row given by
                // RowCount.
                for (int n = 2; n <= xls.RowCount; n++)
                {
                    errorencontrado = 0;
                    //SE VALIDAN DATOS APARTIR DE FILA 2
                    if (FilaVacia(xls, n) && n>2)
                    {
                        // Stops after ten consecutive empty rows: with rows 3 to 12 empty the
                        // counter reaches 10, and an empty row 13 ends the loop. Row 2 is never
                        // treated as empty, so an empty row 2 gets the column A message instead.
                        if (fincicio == 10)
                        {
                            //si hay demasiadas filas vacias seguidas, dejar de procesar archivo
                            break;
                        }
                        else
                        {
                            fincicio = fincicio + 1;
                        }
                    }
                    else
                    {
                        // Column A is checked first and without the errorencontrado guard, so its
                        // message is always written when it is empty; the guarded checks after it
                        // keep only the first missing required column's message per row.
                        if (xls.GetCellValue(n, 1) != null)
                        {
                            procedim = (xls.GetCellValue(n, 1)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            procedim = "";
                            xls.SetCellValue(n, id_columna_resultado, "Es necesario especificar procedimiento columna (A)");
                            mostrarcolumna = 1;
                            errorencontrado = 1;
                        }

                        if (xls.GetCellValue(n, 2) != null)
                        {
                            factura = (xls.GetCellValue(n, 2)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                factura = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la factura columna (B)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }
                        if (xls.GetCellValue(n, 3) != null)
                        {
                            fecha_inicio = (xls.GetCellValue(n, 3)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                fecha_inicio = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la fecha de inicio columna (C)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        if (xls.GetCellValue(n, 4) != null)
                        {
                            fecha_termino = (xls.GetCellValue(n, 4)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                fecha_termino = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la fecha de termino columna (D)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        // Columns E, F and J are optional: an empty cell becomes an empty string
                        // and does not mark the row as failed.
                        if (xls.GetCellValue(n, 5) != null)
                        {
                            fecha_ejecución = (xls.GetCellValue(n, 5)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            fecha_ejecución = "";
                        }

                        if (xls.GetCellValue(n, 6) != null)
                        {
                            observaciones = (xls.GetCellValue(n, 6)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            observaciones = "";
                        }

                        if (xls.GetCellValue(n, 7) != null)
                        {
                            producto = (xls.GetCellValue(n, 7)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                producto = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario el producto columna (G)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        if (xls.GetCellValue(n, 8) != null)
                        {
                            lote = (xls.GetCellValue(n, 8)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                lote = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario el lote columna (H)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        if (xls.GetCellValue(n, 9) != null)
                        {
                            cantidad = (xls.GetCellValue(n, 9)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                cantidad = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la cantidad columna (I)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        if (xls.GetCellValue(n, 10) != null)
                        {
                            cantidad_presentacion = (xls.GetCellValue(n, 10)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            cantidad_presentacion = "";
                        }

                        if (xls.GetCellValue(n, 11) != null)
                        {
                            cantidad_cajas = (xls.GetCellValue(n, 11)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                cantidad_cajas = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la cantidad de cajas columna (K)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }
                        if (xls.GetCellValue(n, 12) != null)
                        {
                            fecha_caducidad = (xls.GetCellValue(n, 12)).ToString();
                            fincicio = 0;
                        }
                        else
                        {
                            if (errorencontrado == 0)
                            {
                                fecha_caducidad = "";
                                xls.SetCellValue(n, id_columna_resultado, "Es necesario la fecha de caducidad columna (L)");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }

                        // Only rows with columns A to D, G to I, K and L all filled are sent.
                        // Values go in as trimmed, quote-doubled strings; each row also carries
                        // its Excel line number n and the file name, which the status query after
                        // the generate step uses to write results back.
                        if (errorencontrado == 0)
                        {
                            //EJECUTA SP
                            oData.Sentencia = @"Execute sp_MELVIFEN_ImpOrdenProduccion " +
                                      "@ID_PersonaUsuario = " + SqlNumero(IDPersona.ToString().Trim()) + ","+
                                      "@ImpPro_Procedimiento = '" + SqlCadena(procedim.ToString().Trim()) + "'," +
                                      "@ImpPro_Referencia  = '" + SqlCadena(factura.ToString().Trim()) + "'," +
                                      "@ImpPro_FechaInicio = '" + SqlCadena(fecha_inicio.ToString().Trim()) + "'," +
                                      "@ImpPro_FechaTermino = '" + SqlCadena(fecha_termino.ToString().Trim()) + "'," +
                                      "@ImpPro_FechaEjecucion = '" + SqlCadena(fecha_ejecución.ToString().Trim()) + "'," +
                                      "@ImpPro_Observaciones = '" + SqlCadena(observaciones.ToString().Trim()) + "'," +
                                      "@ImpPro_Producto = '" + SqlCadena(producto.ToString().Trim()) + "'," +
                                      "@ImpPro_Lote  = '" + SqlCadena(lote.ToString().Trim()) + "'," +
                                      "@ImpPro_Cantidad = '" + SqlCadena(cantidad.ToString().Trim()) + "'," +
                                      "@ImpPro_CantidadPresentacion = '" + SqlCadena(cantidad_presentacion.ToString().Trim()) + "'," +
                                      "@ImpPro_CantidadCajas = '" + SqlCadena(cantidad_cajas.ToString().Trim()) + "'," +
                                      "@ImpPro_FechaCaducidad = '" + SqlCadena(fecha_caducidad.ToString().Trim()) + "'," +
                                      "@ImpPro_LineaExcel = " + n.ToString().Trim() + "," +
                                      "@ImpPro_Archivo = '" + SqlCadena(nombrefile.ToString().Trim()) + "'";

                            // The first result table has to carry an Error column; the text "0"
                            // means the row was accepted.
                            dsrespuesta = oData.GetData(tran, sqlTran);
                            if (dsrespuesta.Tables[0].Rows.Count > 0)
                            {
                                if (dsrespuesta.Tables[0].Rows[0]["Error"].ToString()=="0")
                                {
                                    if (mostrarcolumna == 0)
                                    {
                                        //No se muestran errores
                                    }
                                }
                                else
                                {
                                    // A rejected row gets the procedure's ErrorDesc in column N
                                    // and row 1 is marked failed; the log is saved here,
                                    // processing continues with the next rows, and the file is
                                    // saved again once the loop ends.
                                    xls.SetCellValue(n, id_columna_resultado,dsrespuesta.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                    xls.SetCellValue(1, id_columna_resultado,"No se genero la orden de produccion");
                                    xls.Save(@"c:\tmp\log_" + nombrefile);
                                    mostrarcolumna=1;
                                }
                            }
                            else
                            {
                                // An empty result from the per-row call counts as a failure of
                                // that row.
                                xls.SetCellValue(n,id_columna_resultado, "Error al procesar los datos");
                                mostrarcolumna = 1;
                                errorencontrado = 1;
                            }
                        }
                    }

                }

                // The generate step runs only when every non-empty row passed both the column
                // checks and its per-row call; otherwise whatever the per-row calls did inside the
                // transaction is rolled back with message (2).
                if (mostrarcolumna == 0)
                {
                    // Takes the file name and the user id; its first result table is read for an
                    // Error column.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpOrdenProduccion  @Archivo  = '" + SqlCadena(nombrefile.ToString().Trim()) + "', @ID_PersonaUsuario  = " + SqlNumero(IDPersona.ToString().Trim());
                    DataSet ds12 = oData.GetData(tran, sqlTran);
                    if (ds12.Tables[0].Rows.Count > 0)
                    {

                        // Status is read back inside the same transaction, before commit or
                        // rollback, so the statuses reach the workbook even when the file is
                        // rolled back afterwards.
                        oData.Sentencia = "select ImpPro_EstatusConsumo ,ImpPro_LineaExcel from MELVIFEN_ImpOrdenProduccion with(nolock) where ImpPro_Archivo ='" + SqlCadena(nombrefile.ToString().Trim()) + "'";
                        DataSet dsnuevo = oData.GetData(tran, sqlTran);
                        if (dsnuevo.Tables[0].Rows.Count > 0)
                        {
                            // Selects the first sheet before writing; FlexCel numbers sheets from
                            // 1.
                            xls.ActiveSheet = 1;
                            foreach (DataRow rowdsnuevo in dsnuevo.Tables[0].Rows)
                            {
                                // ImpPro_LineaExcel is parsed as the target row, matching the n
                                // sent as @ImpPro_LineaExcel for that row; a value that is not an
                                // integer throws into the catch.
                                xls.SetCellValue(int.Parse(rowdsnuevo["ImpPro_LineaExcel"].ToString().Trim()), id_columna_resultado, rowdsnuevo["ImpPro_EstatusConsumo"].ToString().Trim());
                            }

                        }
                        
                            // Any Error other than "0" from the generate step turns the outcome
                            // into a rollback with message (4), even though the statuses were
                            // already written.
                            if (ds12.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
                            {
                                mostrarcolumna = 1;
                            }
                        

                        

                        if (mostrarcolumna == 0)
                        {
                            // Row 1 and all statuses are saved to the log before the commit.
                            xls.SetCellValue(1, id_columna_resultado, "Se genero la orden de produccion");
                            xls.Save(@"c:\tmp\log_" + nombrefile);
                            sqlTran.Commit();
                            tran.Close();
                        }
                        else
                        {
                            sqlTran.Rollback();
                            tran.Close();
                            xls.SetCellValue(1, id_columna_resultado, "No se generaro la orden de produccion (4)");
                            xls.Save(@"c:\tmp\log_" + nombrefile);
                        }
                    }
                    else
                    {
                        // An empty result from the generate step is treated as failure (3).
                        sqlTran.Rollback();
                        tran.Close();
                        xls.SetCellValue(1, id_columna_resultado, "No se generaro la orden de produccion (3)");
                        xls.Save(@"c:\tmp\log_" + nombrefile);
                    }
                }
                else
                {
                    sqlTran.Rollback();
                    tran.Close();
                    xls.SetCellValue(1, id_columna_resultado, "No se genero la orden de produccion (2)");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                }

            }
            catch (Exception ex)
            {
                // Exception details all go to row 1: the exception text in column N, the last
                // statement in column O and the failure message in column M.
                xls.SetCellValue(1, id_columna_resultado, ex.ToString());
                xls.SetCellValue(1, id_columna_resultado+1, oData.Sentencia.ToString());
                xls.SetCellValue(1, id_columna_resultado-1, "No se genero la orden de produccion (1)");
                sqlTran.Rollback();
                tran.Close();
                xls.Save(@"c:\tmp\log_" + nombrefile);
                return false;
            }
        }
        else
        {
            // No uploaded file: nothing is read, the unused transaction is rolled back, and the
            // method still returns true.
            sqlTran.Rollback();
            tran.Close();
        }
        return true;
    }

}


/// <summary>
/// Loads a relocation workbook with a fixed header on row 25 and data from row 26, writing every
/// message into column Q (17).
/// </summary>
public class clsMELVIFEN_Imp_OrdenReubicacion
{
    //*** Declaración de variables de información
    private SqlConnection m_Coneccion = null;
    private SqlTransaction m_Transaccion;
    /// <summary>
    /// Its Sentencia keeps the last statement set, which the catch block logs together with the
    /// current Excel line.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();
    string m_strSQL = "", m_strServer = "", m_strDataBase = "", m_strSentencia = "";
    string str_cnx = "";


    public clsMELVIFEN_Imp_OrdenReubicacion()
    {
    }

    //Escapa comillas para valores que van entre comillas en la sentencia
    private static string SqlCadena(string valor)
    {
        // Same quoting rule as the production-order class: quotes doubled, null sent as ''.
        return valor == null ? "" : valor.Replace("'", "''");
    }

    //Valida que el valor sea numerico antes de insertarlo en la sentencia
    private static string SqlNumero(string valor)
    {
        decimal numero;
        // Same parsing rule as the production-order class: invariant culture, dot decimal, no
        // thousands separator; here it guards IDPersona, almacen and both quantity columns.
        if (valor != null && decimal.TryParse(valor.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
        {
            return valor.Trim();
        }
        // A non-numeric quantity or almacen throws inside the row loop, so one bad cell aborts and
        // rolls back the whole file.
        throw new FormatException("Valor numerico no valido: " + valor);
    }

    /// <summary>
    /// Returns false for a file name imported before, a header mismatch or a caught exception;
    /// rejected rows, a failed generate step or a missing upload still return true. almacen must be
    /// numeric, while id_localidad is sent as text.
    /// </summary>
    public bool OrdenDeEntradaArchivoGaldeviaEr(
                                string Server_MapPath,
                                string IDPersona,
                                AjaxControlToolkit.AsyncFileUpload fuLEnt,
                                System.Web.UI.Page oPagina,
                                string Entidad,
                                int id_entidad,
                                string almacen,
                                string servidorpro,
                                string id_localidad)
    {
        string SKU = "";
        string serial_number = "";
        string id_localizacion = "";
        string value = "";
        string qty = "";
        string cant_pedida_cliente = "";
        int lineaexcel, colexcel;
        // Column Q (17) receives all messages: header errors on row 25, row results on their own
        // row, and the file-level outcome on row 1.
        int cabeceraexcel = 17;
        // Current data row, declared outside the loop so the catch block can report the line being
        // processed.
        int lineacant = 0;
        DataSet dsrespuesta = new DataSet();

        //Se lee el parametro del nombre de la carpeta donde se guardara el archivo 
        string SPath = @"c:\tmp\";
        int errorencontrado = 0;
        // File-wide failure flag, never cleared once set, so any failed row blocks the generate
        // step.
        int mostrardatos = 0;
        // Number of consecutive rows whose column C is empty.
        int fincicio = 0;

        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        //Cadena de conexion a sql
        IDbConnection tran = new SqlConnection(str_cnx);
        tran.Open();
        //Abre la conexion
        IDbTransaction sqlTran = tran.BeginTransaction();
        //Principia transaccion 
        if (fuLEnt.HasFile)
        {
            //VERIFICA SI HAY ARCHIVO ARRIBA
            string nombrefile = Path.GetFileName(fuLEnt.FileName);
            SPath += nombrefile;
            fuLEnt.SaveAs(SPath);
            //MUEVE ARCHIVO ARRIBA
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            //Verificar si ya se importo
            oData.Sentencia = "select * from MELVIFEN_ImportacionOrdenReubicacion where imp_archivo='" + SqlCadena(nombrefile.ToString().Trim()) + "'";
            // The duplicate check goes by imp_archivo only, as in the production-order import.
            DataSet ds1 = oData.GetData(tran, sqlTran);

            if (ds1.Tables[0].Rows.Count > 0)
            {
                xls.Open(@"c:\tmp\" + nombrefile);
                xls.SetCellValue(1, cabeceraexcel, "Anteriormente ya fue procesado este archivo");
                xls.Save(@"c:\tmp\log_" + nombrefile);
                sqlTran.Rollback();
                tran.Close();
                return false;
            }

            
            try
            {
                xls.Open(@"c:\tmp\" + nombrefile);

                // AQUI VALIDA ENCABEZADO
                lineaexcel = 25;
                // Header checks on row 25 are exact, case-sensitive text comparisons, except VALUE
                // USD, which only has to appear somewhere in column O. An empty header cell has no
                // value to compare and ends in the catch block.
                colexcel = 3;
                if (((xls.GetCellValue(lineaexcel, colexcel))).ToString() != "PART NUMBER")
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'PART NUMBER' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }

                lineaexcel = 25;
                colexcel = 4;
                if (((xls.GetCellValue(lineaexcel, colexcel))).ToString() != "SERIAL NUMBER")
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'SERIAL NUMBER' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }

                lineaexcel = 25;
                colexcel = 5;
                if (((xls.GetCellValue(lineaexcel, colexcel))).ToString() != "RMA NUMBER")
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'RMA NUMBER' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }

                lineaexcel = 25;
                colexcel = 12;
                if (((xls.GetCellValue(lineaexcel, colexcel))).ToString() != "CoO")
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'CoO' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }

                lineaexcel = 25;
                colexcel = 13;
                if (((xls.GetCellValue(lineaexcel, colexcel))).ToString() != "QTY EA")
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'QTY EA' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }

                lineaexcel = 25;
                colexcel = 15;
                // Contains allows extra text around VALUE USD in the same cell.
                if (!(((xls.GetCellValue(lineaexcel, colexcel))).ToString()).Contains("VALUE USD"))
                {
                    xls.Open(@"c:\tmp\" + nombrefile);
                    xls.SetCellValue(lineaexcel, cabeceraexcel, "Se esperaba columna 'VALUE USD' en la fila " + lineaexcel.ToString() + ", columna " + colexcel.ToString() + ".");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                    return false;
                }
                // FIN VALIDA ENCABEZADO

                for (lineacant = 26; lineacant <= xls.RowCount; lineacant++)
                {
                    // Data rows start at 26, right under the header.
                    errorencontrado = 0;

                    //SE VALIDAN DATOS APARTIR DE FILA 26
                    colexcel = 3;
                    // Only column C decides whether a row is empty. One empty row is skipped and
                    // two in a row end the loop: with row 30 empty the counter becomes 1, and an
                    // empty row 31 breaks.
                    if ((xls.GetCellValue(lineacant, colexcel)) == null)
                    {
                        if (fincicio == 1)
                        {
                            //si hay filas vacias seguidas, dejar de procesar archivo
                            break;
                        }
                        else
                        {
                            fincicio = fincicio + 1;
                        }
                    }
                    else
                    {
                        // Unlike the production-order import, every missing column writes its own
                        // message to column Q, so the cell ends up showing the message of the last
                        // missing column.
                        fincicio = 0;
                        colexcel = 3;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            SKU = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesaria la clave de producto");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        colexcel = 4;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            serial_number = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesario el número de serie del producto");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        // Columns E, L, M and O (headers RMA NUMBER, CoO, QTY EA, VALUE USD) are
                        // read into id_localizacion, value, cant_pedida_cliente and qty, in that
                        // order.
                        colexcel = 5;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            id_localizacion = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesario el número de serie de referencia");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        colexcel = 12;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            value = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesario el país de origen");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        colexcel = 13;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            cant_pedida_cliente = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesario la cantidad");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        colexcel = 15;
                        if ((xls.GetCellValue(lineacant, colexcel)) != null)
                        {
                            qty = (xls.GetCellValue(lineacant, colexcel)).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(lineacant, cabeceraexcel, "Es necesario la cantidad");
                            mostrardatos = 1;
                            errorencontrado = 1;
                        }

                        // Positional call: 0, an empty string, user id, SKU, serial number, value,
                        // the two quantities, the Excel line, NULL, file name, almacen,
                        // id_localidad and id_localizacion; the quantities and almacen must pass
                        // SqlNumero.
                        if (errorencontrado == 0)
                        {
                            //EJECUTA SP
                            oData.Sentencia = @"execute sp_MELVIFEN_importacionOrdenReubicacion 0,'',"
                                                                                + SqlNumero(IDPersona) + ",'"
                                                                                + SqlCadena(SKU) + "','"
                                                                                + SqlCadena(serial_number) + "','"
                                                                                + SqlCadena(value) + "',"
                                                                                + SqlNumero(cant_pedida_cliente)
                                                                                +","+SqlNumero(qty)+","
                                                                                +lineacant.ToString() + ",NULL,'"
                                                                                + SqlCadena(nombrefile)+"',"
                                                                                +SqlNumero(almacen)+",'"
                                                                                + SqlCadena(id_localidad)+"','"
                                                                                +SqlCadena(id_localizacion) + "'";
                            // Debug.Print writes only in debug builds.
                            System.Diagnostics.Debug.Print(oData.Sentencia);
                            dsrespuesta = oData.GetData(tran, sqlTran);
                            if (dsrespuesta.Tables[0].Rows.Count > 0)
                            {
                                // Error "0" marks the row "Datos Procesados"; any other value lets
                                // the loop go on but blocks the generate step.
                                if (dsrespuesta.Tables[0].Rows[0]["error"].ToString() == "0")
                                {

                                    xls.SetCellValue(lineacant, cabeceraexcel, "Datos Procesados");

                                }
                                else
                                {
                                    xls.SetCellValue(lineacant, cabeceraexcel, "No se Procesaron los Datos");
                                    mostrardatos = 1;
                                    // Overwrites the generic message just written, so the cell
                                    // shows the procedure's errorDescripcion.
                                    xls.SetCellValue(lineacant, cabeceraexcel, dsrespuesta.Tables[0].Rows[0]["errorDescripcion"].ToString());
                                    mostrardatos = 1;
                                }
                            }
                            else
                            {
                                xls.SetCellValue(lineacant, cabeceraexcel, "No se guardaron los Datos");
                                mostrardatos = 1;
                                // Overwrites the message above as well, so the cell reads "Error
                                // desconocido.".
                                xls.SetCellValue(lineacant, cabeceraexcel, "Error desconocido.");
                                mostrardatos = 1;
                            }

                        }
                    }

                }

                // Generate step only when no row failed at any stage.
                if (mostrardatos == 0)
                {
                    oData.Sentencia = @"execute sp_MELVIFEN_GeneraOrdenReubicacionImp " + SqlNumero(IDPersona) + ",'" + SqlCadena(nombrefile.ToString().Trim()) + "'";
                    System.Diagnostics.Debug.Print(oData.Sentencia);
                    dsrespuesta = oData.GetData(tran, sqlTran);
                    // Only the last result table of the call is read; its first row carries error
                    // and, on failure, errorDescripcion and FILAEXCEL.
                    if (dsrespuesta.Tables[dsrespuesta.Tables.Count - 1].Rows.Count > 0)
                    {
                        if (dsrespuesta.Tables[dsrespuesta.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                        {
                            xls.SetCellValue(1, cabeceraexcel, "Se Genero Entrada");
                            // Commits before saving the log, the reverse of the production-order
                            // path.
                            sqlTran.Commit();
                            tran.Close();
                            xls.Save(@"c:\tmp\log_" + nombrefile);
                        }
                        else if (dsrespuesta.Tables[dsrespuesta.Tables.Count - 1].Rows[0]["error"].ToString() != "0")
                        {
                            xls.SetCellValue(1, cabeceraexcel, "No se Genero Entrada");
                            // FILAEXCEL is parsed as the row that receives errorDescripcion in
                            // column Q; a value that is not an integer throws into the catch after
                            // row 1 was already marked.
                            xls.SetCellValue(int.Parse(dsrespuesta.Tables[dsrespuesta.Tables.Count - 1].Rows[0]["FILAEXCEL"].ToString()), cabeceraexcel, dsrespuesta.Tables[dsrespuesta.Tables.Count - 1].Rows[0]["errorDescripcion"].ToString());
                            sqlTran.Rollback();
                            tran.Close();
                            xls.Save(@"c:\tmp\log_" + nombrefile);
                        }
                    }
                    else
                    {
                        sqlTran.Rollback();
                        // With no result row the message goes to row 1, column 41 (AO), instead of
                        // column Q.
                        xls.SetCellValue(1, 41, "Error al correr el sp: " + oData.Sentencia);
                        xls.Save(@"c:\tmp\log_" + nombrefile);
                        tran.Close();
                    }
                }
                else
                {
                    xls.SetCellValue(1, cabeceraexcel, "No se Genero Entrada");
                    xls.Save(@"c:\tmp\log_" + nombrefile);
                    sqlTran.Rollback();
                    tran.Close();
                }

            }
            catch (Exception ex)
            {
                // Row 1 receives the exception text and row 2 the last statement with the current
                // lineacant, both in column Q.
                xls.SetCellValue(1,cabeceraexcel, ex.ToString());
                xls.SetCellValue(2, cabeceraexcel, oData.Sentencia.ToString() +" Linea Excel " + lineacant.ToString());
                xls.Save(@"c:\tmp\log_" + nombrefile);
                sqlTran.Rollback();
                tran.Close();
                xls.Save(@"c:\tmp\log_" + nombrefile);
                return false;
            }
        }
        else
        {
            // No uploaded file: nothing is read, the unused transaction is rolled back, and the
            // method still returns true.
            sqlTran.Rollback();
            tran.Close();
        }
        return true;
    }

}
