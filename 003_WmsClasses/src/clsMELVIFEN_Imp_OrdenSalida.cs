/*
 * Imports an uploaded spreadsheet of outbound orders into the database and writes a result note
 * for each row into a log copy of the workbook. Each public method saves the upload to c:\tmp,
 * rejects a file name already recorded, reads rows from row 2 down, checks required cells and
 * stages each valid row with sp_MELVIFEN_ImpSal, all inside one transaction on one connection.
 * Only when every row staged without error does it call sp_MELVIFEN_GeneraImpSalida and possibly
 * commit; other paths roll back. OrdenDeSalidaLorsaVo and OrdenSalida read two different column
 * layouts, and both build their SQL text through SqlTexto and SqlNumero.
 */
using System;
using System.Web.UI;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Mail;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    #region Variables
    //Conexion
    private System.Data.SqlClient.SqlConnection m_Coneccion;
    private System.Data.SqlClient.SqlTransaction m_Transaccion;
    /// <summary>
    /// oData carries the SQL text in Sentencia. Each GetData call runs that text on the connection
    /// and transaction passed in, and the import catch blocks copy the last Sentencia into the log
    /// so the failing statement can be seen.
    /// </summary>
    private DataAccess oData = new DataAccess();
    private ClsUtilities oUtl = new ClsUtilities();
    private string m_strServer = "";
    private string m_strDataBase = "";

    /// <summary>
    /// str_cnx is rebuilt from the server and entity arguments at the start of each import call, so
    /// it holds the connection string of the most recent call on this instance.
    /// </summary>
    string str_cnx = "";
    string CorreoDestinatario = "";
    #endregion

    public clsMELVIFEN_Imp_OrdenSalida()
    {
    }

    /// <summary>
    /// Imports the 19-column layout whose first header cell must read 'Tipo Servicio Distribución'.
    /// Row and file notes go to column 24, and to column 41 on some failure paths. Returns false
    /// when no file was uploaded, when the file name was already imported, when the header check
    /// fails or when an exception is caught in the second try. Returns true in every other case,
    /// even when rows failed and the transaction was rolled back, so true means the file was read
    /// and its log saved, not that orders were created.
    /// </summary>
    public bool OrdenDeSalidaLorsaVo(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        string cod_serv = "";
        string codserv = "";
        string customer_name = ""; //Campo 6 columna
        string street = ""; //Campo 8 columna
        string streett = ""; //Campo 9 columna
        string district = ""; //Campo 10 columna
        string zipcode = ""; //Campo 11 columna
        // factura, nOrden and cve_territorio hold the required columns 3, 4 and 7. numCajas holds
        // required column 15 and is sent to the procedure as a number, so a non-numeric box count
        // makes SqlNumero throw and the whole import roll back in the catch.
        string factura = "";
        string nOrden = "";
        string cve_territorio = "";
        string address_name = ""; //Campo 12 columna
        string contact = ""; //Campo 13 Columna
        string phone = ""; //Campo 14 Columna
        string email = ""; //Campo 18 Columna
        string fecha_entrega = ""; //Campo 16 columna
        string condiciones = ""; //Campo 17 columna
        string observacion = ""; //Campo 19 columna
        string customer = ""; //Campo 5 columna
        string numCajas = "";
        // registros ends up as the index of the last result set returned by
        // sp_MELVIFEN_GeneraImpSalida, which is where the overall status is read.
        int registros = 0;
        DataSet dsOrdenes;

        // The upload is saved in this folder under its own file name, and each log copy is written
        // beside it as log_ followed by that name.
        string sLocalPath = "c:\\tmp\\";
        // inc flags a problem in the current row and is cleared for each row. error flags a
        // problem anywhere in the file and is never cleared, so one bad row is enough to skip
        // generation and roll back every staged row.
        int inc = 0;
        int error = 0;
        // Counts rows whose column 1 is empty. A non-blank row sets it back to 0, so the loop
        // stops at the 11th blank row in a row.
        int exyte = 0;




        // The connection and its transaction are opened before the upload is checked, so every
        // exit below closes the connection itself, including the no-file branch.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection conn = new SqlConnection(str_cnx);
        conn.Open();
        // One transaction spans the duplicate check, the staging of every row, the generation call
        // and the follow-up queries. The only commit in this method is on the success branch
        // further down, so any rollback undoes every row staged from this file.
        IDbTransaction trans = conn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            try
            {
                // Path.GetFileName drops any directory part the browser sent. The bare name that
                // remains is used for the saved copy, the log copy and the file-name arguments in
                // the SQL.
                fileName = Path.GetFileName(fuLEnt.FileName);
                sLocalPath = sLocalPath + fileName;
                fuLEnt.SaveAs(sLocalPath);
                // A file counts as already imported when its trimmed name appears in
                // MELVIFEN_ImportacionSal. The check goes by name only, so a renamed file with the
                // same contents passes and a new file under an old name is rejected.
                oData.Sentencia = "select * from MELVIFEN_ImportacionSal where ImpSal_Archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                DataSet ds = oData.GetData(conn, trans);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    xls.Open(@"c:\tmp\" + fileName);
                    // In this layout row 1, column 24 is the file-level message cell. It is the
                    // same column that holds the notes for each row below.
                    xls.SetCellValue(1, 24, @"Anteriormente ya fue procesado este archivo");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }
            }
            catch
            {
                // Any failure while saving the upload or running the duplicate lookup closes the
                // connection and is rethrown to the caller, with no log copy written.
                conn.Close();
                throw;
            }
            try
            {
                // The workbook is held in memory from here. Row notes are set on it as rows are
                // read and only reach disk when a log_ copy is saved.
                xls.Open(@"c:\tmp\" + fileName);

                // The first header cell must match this exact text, accent included, or nothing is
                // staged. An empty cell there makes ToString throw, which lands in the catch below
                // and also returns false.
                if (xls.GetCellValue(1, 1).ToString() != "Tipo Servicio Distribución")
                {
                    xls.Open(@"c:\tmp\" + fileName);
                    xls.SetCellValue(1, 24, @"Archivo con formato incorrecto en la columna 1");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }

                // Data starts at row 2 because row 1 holds the headers and, later, the file-level
                // message.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    inc = 0;
                    if (xls.GetCellValue(i, 1) == null) //También podrías preguntar por 'xls.GetCellValue(2,1) == null' si puede existir NULL en cualquier columna de las que preguntas
                    {
                        if (exyte == 10)
                            break;
                        exyte++;
                    }
                    else
                    {
                        //Hacer lo que debe hacerse con los datos
                        exyte = 0;

                        // Column 1 is known to be filled here, so cod_serv is refreshed for every
                        // row that is read.
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            cod_serv = xls.GetCellValue(i, 1).ToString();
                        }

                        // Columns 2, 9, 12, 13, 14, 16, 17, 18 and 19 are optional and fall back
                        // to an empty string. Columns 3, 4, 5, 6, 7, 8, 10, 11 and 15 are
                        // required.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            codserv = xls.GetCellValue(i, 2).ToString();
                        }
                        else
                        {
                            codserv = "";
                        }

                        if (xls.GetCellValue(i, 3) != null)
                        {
                            factura = xls.GetCellValue(i, 3).ToString();
                        }
                        else
                        {
                            // Each missing required cell writes its note to the same column-24
                            // cell, so a later note replaces an earlier one. A row missing both
                            // the invoice (column 3) and the customer number (column 5) ends up
                            // showing only 'Es necesario el Numero Cliente'. Reading goes on so
                            // every field is checked. The missing variable keeps the previous
                            // row's value, and inc keeps that value from being sent.
                            xls.SetCellValue(i, 24, @"Es necesario la factura");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            nOrden = xls.GetCellValue(i, 4).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario el No. Orden");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 5) != null)
                        {
                            customer = xls.GetCellValue(i, 5).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario el Numero Cliente");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 6) != null)
                        {
                            customer_name = xls.GetCellValue(i, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario la Razon Social");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            cve_territorio = xls.GetCellValue(i, 7).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario la ciudad");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            street = xls.GetCellValue(i, 8).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario la calle");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            streett = xls.GetCellValue(i, 9).ToString();
                        }
                        else
                        {
                            streett = "";
                        }

                        if (xls.GetCellValue(i, 10) != null)
                        {
                            district = xls.GetCellValue(i, 10).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario la Colonia");
                            error = 1;
                            inc = 1;
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            zipcode = xls.GetCellValue(i, 11).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario el cp");
                            error = 1;
                            inc = 1;
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            address_name = xls.GetCellValue(i, 12).ToString();
                        }
                        else
                        {
                            address_name = "";
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            contact = xls.GetCellValue(i, 13).ToString();
                        }
                        else
                        {
                            contact = "";
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            phone = xls.GetCellValue(i, 14).ToString();
                        }
                        else
                        {
                            phone = "";
                        }
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            numCajas = xls.GetCellValue(i, 15).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(i, 24, @"Es necesario el numCajas");
                            error = 1;
                            inc = 1;
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            fecha_entrega = xls.GetCellValue(i, 16).ToString();
                        }
                        else
                        {
                            fecha_entrega = "";
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            condiciones = xls.GetCellValue(i, 17).ToString();
                        }
                        else
                        {
                            condiciones = "";
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            email = xls.GetCellValue(i, 18).ToString();
                        }
                        else
                        {
                            email = "";
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            observacion = xls.GetCellValue(i, 19).ToString();
                        }
                        else
                        {
                            observacion = "";
                        }

                        // Only rows with every required cell present are staged. A rejected row
                        // keeps its column-24 note and the loop moves on to the next row.
                        if (inc == 0)
                        {
                            // Arguments are positional: the user id as a number, then column 2
                            // before column 1, then the remaining text fields, then numCajas as a
                            // number. The delivery date and conditions go in untrimmed. The sheet
                            // row i and the file name come last.
                            oData.Sentencia = "execute sp_MELVIFEN_ImpSal " + SqlNumero(IDPersona) + ",'" + SqlTexto(codserv.Trim()) + "','" + SqlTexto(cod_serv.Trim()) + "','" + SqlTexto(factura.Trim()) + "','" + SqlTexto(nOrden.Trim()) + "','" + SqlTexto(customer.Trim()) + "','" + SqlTexto(customer_name.Trim()) + "','" + SqlTexto(cve_territorio.Trim()) + "','" + SqlTexto(street.Trim()) + "','" + SqlTexto(streett.Trim()) + "','" + SqlTexto(district.Trim()) + "','" + SqlTexto(zipcode.Trim()) + "','" + SqlTexto(address_name.Trim()) + "','" + SqlTexto(contact.Trim()) + "','" + SqlTexto(phone.Trim()) + "'," + SqlNumero(numCajas) + ",'" + SqlTexto(fecha_entrega) + "','" + SqlTexto(condiciones) + "','" + SqlTexto(email.Trim()) + "','" + SqlTexto(observacion.Trim()) + "'," + i.ToString() + ",'" + SqlTexto(fileName.ToString()) + "'";

                            // The procedure's first result set is expected to hold a row with an
                            // 'error' column that decides this row's note.
                            dsOrdenes     = oData.GetData(conn, trans);
                            if (dsOrdenes.Tables[0].Rows.Count > 0)
                            {
                                // A status of '0' marks the row as staged. Any other value sets
                                // error and so blocks generation for the whole file, but the
                                // following rows are still staged and checked so their notes
                                // appear in the log.
                                if (dsOrdenes.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, 24, @"Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, 24, @"No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                // An empty first result set is treated as a failure as well and
                                // also blocks generation.
                                xls.SetCellValue(i, 24, @"No se guardaron los Datos");
                                error = 1;
                            }
                        }
                    }
                }
                // Generation runs only when no row was missing a required cell and every staging
                // call reported '0'. Otherwise the log with the notes for each row is saved and
                // everything is rolled back.
                if (error == 0)
                {
                    // The generation call receives only the user id and the trimmed file name, and
                    // runs in the same transaction as the staging calls.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + SqlNumero(IDPersona) + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    dsOrdenes = oData.GetData(conn, trans);
                    if (dsOrdenes.Tables[0].Rows.Count > 0) 
                    {
                        // The overall status comes from the last result set. With three result
                        // sets, Tables.Count is 3, registros becomes 2 and the 'error' column of
                        // Tables[2].Rows[0] decides. If that last set has no rows, Rows[0] throws,
                        // and the catch logs the error and rolls back.
                        registros = dsOrdenes.Tables.Count;
                        registros--;
                        if (dsOrdenes.Tables[registros].Rows[0]["error"].ToString() == "0")
                        {
                            // Even after a '0' status, any line of MELVIFEN_ImportacionCab for
                            // this file with a non-null imp_Consumo stops the import. The query
                            // runs inside the same transaction, so it sees what the procedures
                            // just wrote.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + SqlTexto(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsConsumos = oData.GetData(conn, trans);
                            if (dsConsumos.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow drConsumo in dsConsumos.Tables[0].Rows)
                                {
                                    // imp_lineaExcel is the sheet row to annotate, so each
                                    // imp_Consumo message lands in column 24 of the row it refers
                                    // to. A value that is not an integer makes int.Parse throw
                                    // into the catch.
                                    xls.SetCellValue(int.Parse(drConsumo["imp_lineaExcel"].ToString().Trim()), 24, drConsumo["imp_Consumo"].ToString().Trim());
                                }
                                // The rollback and close come before the save, so the log is
                                // written although nothing from this file remains in the database.
                                trans.Rollback();
                                conn.Close();
                                xls.SetCellValue(1, 24, @"No se Genero la Orden");
                                xls.Save(@"c:\tmp\log_" + fileName);
                            }
                            else
                            {
                                // This is the only path in the method that commits: generation
                                // returned a '0' status and there are no imp_Consumo messages.
                                xls.SetCellValue(1, 24, @"Se Genero Orden");
                                trans.Commit();
                                conn.Close();
                                xls.Save(@"c:\tmp\log_" + fileName);
                            }
                        }
                        else
                        {
                            // When generation reports a non-zero status, the same messages are
                            // collected but written to column 41, and the file-level note goes to
                            // row 1, column 41.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + SqlTexto(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet dsConsumos = oData.GetData(conn, trans);
                            if (dsConsumos.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow drConsumo in dsConsumos.Tables[0].Rows)
                                {
                                    xls.SetCellValue(int.Parse(drConsumo["imp_lineaExcel"].ToString().Trim()), 41, drConsumo["imp_Consumo"].ToString().Trim());
                                }
                                trans.Rollback();
                                conn.Close();
                                xls.SetCellValue(1, 41, @"No se Genero la Orden");
                                xls.Save(@"c:\tmp\log_" + fileName);
                            }
                            else
                            {
                                // With no imp_Consumo messages, the file-level note alone records
                                // the failure.
                                trans.Rollback();
                                xls.SetCellValue(1, 41, @"No se Genero la Orden");
                                xls.Save(@"c:\tmp\log_" + fileName);
                                conn.Close();
                            }
                        }
                    }
                    else
                    {
                        // An empty first result set from the generation call is noted in row 1,
                        // column 41, and the whole file is rolled back.
                        trans.Rollback();
                        xls.SetCellValue(1, 41, @"Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        conn.Close();
                    }
                }
                else
                {
                    // Validation or staging failed. The log is saved with the notes already set on
                    // each row, and nothing is generated.
                    xls.Save(@"c:\tmp\log_" + fileName);
                    trans.Rollback();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception after the upload step lands here. The exception text goes to row
                // 1, column 41 and the last SQL text tried goes to column 42, then the transaction
                // is rolled back and false is returned.
                xls.SetCellValue(1, 41, ex.ToString());
                xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                xls.Save(@"c:\tmp\log_" + fileName);
                trans.Rollback();
                conn.Close();
                // The log is saved a second time after the rollback, to the same path as the first
                // save.
                xls.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        else
        {
            trans.Rollback();
            conn.Close();
            return false;
        }
        // Reached after any branch above that saved a log, including the ones that rolled back.
        return true;
    }

    /// <summary>
    /// Imports the 27-column layout of orders and items. Missing-field notes go to column 30,
    /// staging results to column 41 and file-level results to row 1, column 17. Unlike the method
    /// above, it runs no header check, and its duplicate check looks at melvifen_importacioncab.
    /// Return values follow the same rule: false for no upload, a known file name or a caught
    /// exception, and true otherwise, even when the transaction was rolled back.
    /// </summary>
    public bool OrdenSalida(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {

        string tipo_servicio = ""; //Campo 2 columna
        string cod_serv = ""; //Campo 1 columna
        string factura = ""; //Campo 3 columna
        string nOrden = ""; //Campo 4 columna
        string customer = ""; //Campo 5 columna
        string customer_name = ""; //Campo 6 columna
        string city = ""; //Campo 7 columna
        string street = ""; //Campo 8 columna
        string streett = ""; //Campo 9 columna
        string district = ""; //Campo 10 columna
        string zipcode = ""; //Campo 11 columna
        string address_id = ""; //Campo 12 columna
        string address_name = ""; //Campo 13 columna
        string contact = ""; //Campo 14 Columna
        string phone = ""; //Campo 15 Columna
        string email = ""; //Campo 16 Columna
        string fecha_entrega = ""; //Campo 17 columna
        // The variables are not in sheet order: item is column 24, condiciones 25, observacion 26
        // and order_subtype 27, after quantity (22) and prod_price (23).
        string condiciones = ""; //Campo 25 columna
        string observacion = ""; //Campo 26 columna
        string order_type = ""; //Campo 18 columna
        string order_subtype = ""; //Campo 27 columna
        string order_number = ""; //Campo 19 columna
        string item_number = ""; //Campo 20 columna
        string item_id = ""; //Campo 21 columna
        string item = ""; //Campo 24 columna
        string quantity = ""; //Campo 22 columna
        string prod_price = ""; //Campo 23 columna
        DataSet dsOrdenes;

        // As in the method above, the upload and its log_ copy both live in c:\tmp under the
        // uploaded file's name.
        string sLocalPath = "c:\\tmp\\";
        int inc = 0;
        int error = 0;
        // exyte counts consecutive rows whose column 1 is empty. Any non-blank row clears it, and
        // the loop stops when it is already 10, so ten blank rows are skipped and the eleventh
        // ends the read. A gap of ten or fewer blank rows does not stop the import.
        int exyte = 0;




        // The connection and transaction are opened before the upload is checked, so each exit
        // below closes the connection itself.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        IDbConnection conn = new SqlConnection(str_cnx);
        conn.Open();
        // All staging calls, the generation call and the final commit or rollback share this one
        // transaction.
        IDbTransaction trans = conn.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            try
            {
                fileName = Path.GetFileName(fuLEnt.FileName);
                sLocalPath = sLocalPath + fileName;
                fuLEnt.SaveAs(sLocalPath);
                // The duplicate check for this layout looks for the trimmed file name in
                // melvifen_importacioncab.
                oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + SqlTexto(fileName.ToString().Trim()) + "'";
                DataSet ds = oData.GetData(conn, trans);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    xls.Open(@"c:\tmp\" + fileName);
                    // The file-level note for this check uses row 1, column 41.
                    xls.SetCellValue(1, 41, @"Anteriormente ya fue procesado este archivo");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    trans.Rollback();
                    conn.Close();
                    return false;
                }
            }
            catch
            {
                // Errors while saving the upload or looking up the name close the connection and
                // reach the caller unchanged.
                conn.Close();
                throw;
            }
            try
            {
                // No header check is done for this layout, so a sheet with a different column
                // order is read as if it matched.
                xls.Open(@"c:\tmp\" + fileName);

                for (int i = 2; i <= xls.RowCount; i++)
                {
                    inc = 0;
                    if (xls.GetCellValue(i, 1) == null) //También podrías preguntar por 'xls.GetCellValue(2,1) == null' si puede existir NULL en cualquier columna de las que preguntas
                    {
                        if (exyte == 10)
                            break;
                        exyte++;
                    }
                    else
                    {
                        //Hacer lo que debe hacerse con los datos
                        if (xls.GetCellValue(i, 1) != null)
                        {
                            // Every non-null cell read clears exyte, so the counter is already
                            // back at 0 once column 1 is found filled.
                            cod_serv = xls.GetCellValue(i, 1).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, 30, @"Es necesario la Clave de Servicio");
                            error = 1;
                            inc = 1;
                            exyte = 0;
                        }

                        // Columns 2, 3, 4, 6 to 17, 21, 23, 24, 25 and 26 are optional and fall
                        // back to an empty string. Columns 5, 18, 19, 20, 22 and 27 are required.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            tipo_servicio = xls.GetCellValue(i, 2).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            tipo_servicio = "";
                        }

                        if (xls.GetCellValue(i, 3) != null)
                        {
                            factura = xls.GetCellValue(i, 3).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            factura = "";
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            nOrden = xls.GetCellValue(i, 4).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            nOrden = "";
                        }

                        if (xls.GetCellValue(i, 5) != null)
                        {
                            customer = xls.GetCellValue(i, 5).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            // As in the method above, a later missing-field note replaces an
                            // earlier one in column 30. A row missing both the order type (18) and
                            // the quantity (22) shows only 'Es necesario el Quantity'.
                            xls.SetCellValue(i, 30, @"Es necesario el customer");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 6) != null)
                        {
                            customer_name = xls.GetCellValue(i, 6).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            customer_name = "";
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            city = xls.GetCellValue(i, 7).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            city = "";
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            street = xls.GetCellValue(i, 8).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            street = "";
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            streett = xls.GetCellValue(i, 9).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            streett = "";
                        }

                        if (xls.GetCellValue(i, 10) != null)
                        {
                            district = xls.GetCellValue(i, 10).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            district = "";
                        }
                        if (xls.GetCellValue(i, 11) != null)
                        {
                            zipcode = xls.GetCellValue(i, 11).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            zipcode = "";
                        }
                        if (xls.GetCellValue(i, 12) != null)
                        {
                            address_id = xls.GetCellValue(i, 12).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            address_id = "";
                        }
                        if (xls.GetCellValue(i, 13) != null)
                        {
                            address_name = xls.GetCellValue(i, 13).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            address_name = "";
                        }
                        if (xls.GetCellValue(i, 14) != null)
                        {
                            contact = xls.GetCellValue(i, 14).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            contact = "";
                        }
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            phone = xls.GetCellValue(i, 15).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            phone = "";
                        }
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            email = xls.GetCellValue(i, 16).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            email = "";
                        }
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            fecha_entrega = xls.GetCellValue(i, 17).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            fecha_entrega = "";
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            order_type = xls.GetCellValue(i, 18).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, 30, @"Es necesario el order type");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 19) != null)
                        {
                            order_number = xls.GetCellValue(i, 19).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, 30, @"Es necesario el order number");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 20) != null)
                        {
                            item_number = xls.GetCellValue(i, 20).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, 30, @"Es necesario el Item number");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 21) != null)
                        {
                            item_id = xls.GetCellValue(i, 21).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            item_id = "";
                        }
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            // Only presence is checked here. quantity later goes through
                            // SqlNumero, so a text value such as 'ten' passes this check but
                            // throws when the statement is built.
                            quantity = xls.GetCellValue(i, 22).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, 30, @"Es necesario el Quantity");
                            error = 1;
                            inc = 1;
                        }

                        if (xls.GetCellValue(i, 23) != null)
                        {
                            prod_price = xls.GetCellValue(i, 23).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            prod_price = "";
                        }
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            item = xls.GetCellValue(i, 24).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            item = "";
                        }
                        if (xls.GetCellValue(i, 25) != null)
                        {
                            condiciones = xls.GetCellValue(i, 25).ToString();
                            exyte = 0;
                        }
                        else
                        {
                            condiciones = "";
                        }
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            observacion = xls.GetCellValue(i, 26).ToString();
                            exyte = 0;

                        }
                        else
                        {
                            observacion = "";
                        }
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            order_subtype = xls.GetCellValue(i, 27).ToString();
                            exyte = 0;

                        }
                        else
                        {
                            // Column 27 is read into order_subtype, and its missing-cell note asks
                            // for the Pedimento.
                            xls.SetCellValue(i, 30, @"Es necesario el Pedimento");
                            error = 1;
                            inc = 1;
                        }

                        if (inc == 0)
                        {
                            // The statement is built in pieces. Text goes through SqlTexto and
                            // quantity and price through SqlNumero (a blank price goes as NULL), so a
                            // non-numeric quantity or price throws and the whole file rolls back in the catch.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + SqlNumero(IDPersona) + ",'" + SqlTexto(cod_serv.Trim()) + "','" + SqlTexto(tipo_servicio.Trim()) + "','" + SqlTexto(factura.Trim()) + "','" + SqlTexto(nOrden) + "','";
                            oData.Sentencia += SqlTexto(customer.Trim()) + "','" + SqlTexto(customer_name.Trim()) + "','" + SqlTexto(city.Trim()) + "','" + SqlTexto(street.Trim()) + "','" + SqlTexto(streett.Trim()) + "','";
                            oData.Sentencia += SqlTexto(district.Trim()) + "','" + SqlTexto(zipcode.Trim()) + "','" + SqlTexto(address_id.Trim()) + "','" + SqlTexto(address_name) + "','" + SqlTexto(contact.Trim()) + "','";
                            oData.Sentencia += SqlTexto(phone.Trim()) + "','" + SqlTexto(email.Trim()) + "','" + SqlTexto(fecha_entrega.Trim()) + "','" + SqlTexto(order_type) + "','" + SqlTexto(order_number) + "','";
                            oData.Sentencia += SqlTexto(item_number.Trim()) + "','" + SqlTexto(item_id.Trim()) + "'," + SqlNumero(quantity) + "," + (prod_price.Trim() == "" ? "NULL" : SqlNumero(prod_price)) + ",'" + SqlTexto(item.Trim()) + "','";
                            // The sheet row i and the trimmed file name are the last two
                            // arguments, as at the end of the argument list in the method above.
                            oData.Sentencia += SqlTexto(condiciones.Trim()) + "','" + SqlTexto(observacion.Trim()) + "','" + SqlTexto(order_subtype.Trim()) + "'," + i.ToString() + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";


                            // Each row's call runs in the shared transaction. Its first result set
                            // must hold a row whose 'error' column decides the row's note.
                            dsOrdenes = oData.GetData(conn, trans);
                            if (dsOrdenes.Tables[0].Rows.Count > 0)
                            {
                                // A '0' status marks the row as staged in column 41. Any other
                                // value sets error, which later prevents generation, while the
                                // loop keeps staging and checking the remaining rows.
                                if (dsOrdenes.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(i, 41, @"Datos Procesados");
                                }
                                else
                                {
                                    xls.SetCellValue(i, 41, @"No se Procesaron los Datos");
                                    error = 1;
                                }
                            }
                            else
                            {
                                // An empty result set writes its note into column 17 of the row.
                                // In the log copy it therefore replaces that row's own column-17
                                // value.
                                xls.SetCellValue(i, 17, @"Error al procesar los datos");
                                error = 1;
                                inc = 1;
                            }
                        }
                    }
                }
                // Generation only runs when every row had its required cells and every staging
                // call returned '0'.
                if (error == 0)
                {
                    // This is the same generation call as in the method above, on this file's
                    // trimmed name and in the same transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + SqlNumero(IDPersona) + ",'" + SqlTexto(fileName.ToString().Trim()) + "'";
                    dsOrdenes = oData.GetData(conn, trans);
                    // Success needs a returned row and an error status of "0" in the last result
                    // set, as in the method above.
                    if (dsOrdenes.Tables[0].Rows.Count > 0 && dsOrdenes.Tables[dsOrdenes.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                    {
                        // The log is saved before the commit, so the success note is already on
                        // disk when the commit runs.
                        xls.SetCellValue(1, 17, @"Se generaron las Salidas");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        trans.Commit();
                        conn.Close();
                    }
                    else
                    {
                        // No returned row, or a non-zero status from generation, rolls back every
                        // staged row of this file.
                        xls.SetCellValue(1, 17, @"No se generaron las salidas");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        trans.Rollback();
                        conn.Close();
                    }
                }
                else
                {
                    // Validation or staging failed. The rollback comes first, then the file-level
                    // note and the log save.
                    trans.Rollback();
                    xls.SetCellValue(1, 17, @"No se Realizaron la salidas");
                    xls.Save(@"c:\tmp\log_" + fileName);
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 41 and the last SQL text to column 42,
                // before the rollback, the close and the log save.
                xls.SetCellValue(1, 41, ex.ToString());
                xls.SetCellValue(1, 42, oData.Sentencia.ToString());
                trans.Rollback();
                conn.Close();
                xls.Save(@"c:\tmp\log_" + fileName);

                return false;
            }
        }
        else
        {
            // With no upload, the transaction opened above is rolled back with nothing done and
            // the connection is closed.
            trans.Rollback();
            conn.Close();
            return false;
        }
        // true means the sheet was read and a log saved, whether the outcome was a commit or a
        // rollback.
        return true;
    }

    /// <summary>
    /// Doubles each single quote so the value can sit between the quote marks the callers put
    /// around it: O'Hara becomes O''Hara. A null input returns null, which concatenation turns into
    /// nothing, so the literal becomes ''.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Checks that the text parses as a decimal under the invariant culture with
    /// NumberStyles.Float. That style allows a sign, surrounding blanks, a decimal point and an
    /// exponent, but no thousands separator. So null, empty, 'abc' and '1,500' throw
    /// FormatException, while ' 12.5 ' passes.
    /// </summary>
    private static string SqlNumero(string valor)
    {
        decimal numero;
        if (valor == null || !decimal.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
            throw new FormatException("Valor numerico no valido: " + valor);
        // The trimmed original text is returned, not the parsed decimal, so ' 12.5 ' goes into the
        // SQL as 12.5 and 1e3 goes in as 1e3.
        return valor.Trim();
    }

}
