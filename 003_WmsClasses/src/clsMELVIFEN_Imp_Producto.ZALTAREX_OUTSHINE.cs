/*
 * Imports product rows from an uploaded Excel sheet into a staging table by calling the stored
 * procedure sp_MELVIFEN_ImportacionProducto, with all the work for one sheet on a single
 * connection and transaction. The public import method reads columns 1 to 36 of each data row and
 * stages the row with mode 0. It then confirms the batch with mode 1 and commits only when the
 * confirm reports error 0 and no staged row carries an impP_Consumo note. Status text goes to
 * column 40 of a copy of the sheet saved with a log_ prefix. The private helpers repeat the same
 * stage-then-confirm pattern over class-level fields such as fileName, oTran, odbConnection,
 * flxlPartidas and proce: mtdInicializaValores resets them, EjecutaSP_Importa_Producto sets proce
 * to 1 on a failed row, and ExportaDatosATablaProductos reads proce to choose between confirming
 * and rolling back.
 */
#region Using Directives

using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using FlexCel.Core;
using FlexCel.XlsAdapter;

using AjaxControlToolkit;

#endregion

public partial class clsMELVIFEN_Imp_Producto : clsFHL_ClaseBase

{
    #region Importa Productos desde Excel

    /// <summary>
    /// Imports one product sheet in a single transaction. It saves the upload, refuses a file name
    /// that was already staged, checks the header, and stages each data row with mode 0. If every
    /// row succeeded, it confirms the batch with mode 1. Status notes go to column 40 and the sheet
    /// is written back as log_ plus the file name. It returns false for a repeated file, a wrong
    /// header, an exception or a batch that was rolled back; the log tells why.
    /// </summary>
    public bool importaProductoFH_ZALTAREX_OUTSHINE(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt
                                                , Page oPagina, string Entidad, int id_entidad, string almacen
                                                , string servidorpro)
    {
        // One string per sheet column. The row loop assigns each of them on every pass, either the
        // cell text or an empty string, so nothing carries over from the previous row. sEmail and
        // sFax are not read from the sheet, so they always reach the procedure as empty strings.
        string sTipoDireccion = "";
        string sExterior = "";

        string sInterior = "";
        string sCalle = "";
        string sColonia = "";
        string sDelegacion = "";
        string sCiudad = "";

        string sCodigoPostal = "";
        string sEstado = "";
        string sPais = "";
        string sTelefono = "";
        string sEmail = "";

        string sFax = "";
        string sComentario = "";
        string sGenero = "";
        string sFAlta = "";
        string sFNacimiento = "";

        string sCodigoCliente = "";
        string sClaveProducto = "";
        string sNombreProducto = "";
        string sCantidadUnitaria = "";
        string sCantidadInner = "";

        string sCantidadMaster = "";
        string sPesoNetoUnitario = "";
        string sPesoNetoInner = "";
        string sPesoNetoMaster = "";
        string sPesoBrutoUNitario = "";

        string sPesoBrutoInner = "";
        string sPesoBrutoMaster = "";
        string sVolumenUnitario = "";
        string sDimensionesUnitario = "";
        string sVolumenInner = "";

        string sDimensionesInner = "";
        string sVolumenMaster = "";
        string sClaveProductoHijo = "";
        string iCantidadHijo = "";
        string sClaveProductoAsociado = "";

        string iCantidadAsociado = "";

        // lboolError2 is the flag for the current row and is reset on each pass. lboolError is the
        // flag for the whole batch: once any row sets it to 1 it stays 1, and the batch is not
        // confirmed.
        int lboolError2 = 0;
        int lboolError = 0;
        // Holds the result of each procedure call in turn. The code reads only the "error" column
        // of the first row of its first table.
        DataSet dsPartidasRecibidas = new DataSet();

      
        // Temporary folder for the upload; the bare file name is appended below, and the log copy
        // is saved next to it with a log_ prefix.
        string st = "c:\\tmp\\";

        // str_cnx is a class field built from the trimmed server and entity names. The transaction
        // is opened before anything else runs, so the duplicate check, every staged row and the
        // confirm all share it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection oConnection = new System.Data.SqlClient.SqlConnection(str_cnx);
        oConnection.Open();
        IDbTransaction oTran = oConnection.BeginTransaction();

        // This outer handler catches anything the inner catch does not reach, such as a failing
        // SaveAs or duplicate check. It rolls back if the connection is still open, closes the
        // connection and rethrows, so the caller sees the exception instead of false.
        try
        {
        // Without an uploaded file there is nothing to log, so the method only rolls back and
        // returns false.
        if (fuLEnt.HasFile)
        {
            // Path.GetFileName keeps only the last path segment of the client's name. The same
            // bare name is used for the temp path, the log name and the ImpP_archivo key.
            string fileName = Path.GetFileName(fuLEnt.FileName);
            st += fileName;
            fuLEnt.SaveAs(st);

            //Abrimos el excel y empezamos a leerlo
            FlexCel.XlsAdapter.XlsFile Excel =
                new FlexCel.XlsAdapter.XlsFile(true);
            // Duplicate check by file name only. A second upload named prod.xlsx finds a count of
            // at least 1 and is refused, even if its contents differ from the first.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + EscapaComillasSql(fileName.ToString().Trim()) + "'";
            DataSet dsfecha = oData.GetData(oConnection, oTran);
            if (Int32.Parse(dsfecha.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                // The refusal note goes to row 1, column 40 of the uploaded copy, which is saved
                // as log_ plus the file name before the method rolls back.
                Excel.Open("c:\\tmp\\" + fileName);
                Excel.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                Excel.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback(); oConnection.Close();
                return false;

            }


            // The inner handler covers reading the sheet, staging and confirming. It writes the
            // exception text to cell (1,40) and the last SQL text to cell (1,41) so the log shows
            // which statement was running.
            try
            {
                Excel.Open("c:\\tmp\\" + fileName);
                // The header check looks only at cell A1. If A1 is empty, GetCellValue returns
                // null and ToString throws, and the catch below turns that into a log entry and
                // false.
                if (Excel.GetCellValue(1, 1).ToString() != "Clave Producto") 
                {
                    Excel.Open("c:\\tmp\\" + fileName);
                    Excel.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    Excel.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback(); oConnection.Close();
                    return false;
                }
   
                
     
                // Data starts at row 2 and runs through RowCount inclusive. For a sheet with only
                // the header row, RowCount is 1, the loop does not run, lboolError stays 0, and
                // the confirm step runs with no staged rows.
                for (var i = 2; i <= Excel.RowCount ; i++)
                {
                    lboolError2 = 0;

                   
                    
                    // Column 1 is the only required cell. An empty key writes a note, sets both
                    // flags and leaves the loop with break, so later rows are neither read nor
                    // staged. The rows already staged are dropped by the rollback that follows.
                    if (Excel.GetCellValue(i, 1) != null)
                    {
                        sClaveProductoAsociado = Excel.GetCellValue(i, 1).ToString(); ;
                    }
                    else
                    {
                        Excel.SetCellValue(i, 40, "Es necesario la Clave del producto (columna 1)");
                        lboolError = 1;
                        lboolError2 = 1;
                        break;
                    }
                  
                    // Columns 2 to 36 are optional, and an empty cell becomes an empty string. The
                    // mapping is fixed by position and does not follow the variable declaration
                    // order: for example, column 5 fills sDimensionesInner and column 6 fills
                    // sVolumenUnitario. Reordering the sheet's columns changes which procedure
                    // argument each value reaches.
                    if (Excel.GetCellValue(i, 2) != null)
                    {
                        iCantidadAsociado = Excel.GetCellValue(i, 2).ToString();
                    }
                    else
                    {
                        iCantidadAsociado = "";
                    }

                    if (Excel.GetCellValue(i, 3) != null)
                    {
                        sClaveProductoHijo = Excel.GetCellValue(i, 3).ToString();
                    }
                    else
                    {
                        sClaveProductoHijo = "";
                    }

                    if (Excel.GetCellValue(i, 4) != null)
                    {
                        iCantidadHijo = Excel.GetCellValue(i, 4).ToString();
                    }
                    else
                    {
                        iCantidadHijo = "";
                    }
                  
                    if (Excel.GetCellValue(i, 5) != null)
                    {
                        sDimensionesInner = Excel.GetCellValue(i, 5).ToString();
                    }
                    else
                    {
                        sDimensionesInner = "";
                    }

                    if (Excel.GetCellValue(i, 6) != null)
                    {
                        sVolumenUnitario = Excel.GetCellValue(i, 6).ToString();
                    }
                    else
                    {
                        sVolumenUnitario = "";
                    }

                    if (Excel.GetCellValue(i, 7) != null)
                    {
                        sPesoNetoUnitario = Excel.GetCellValue(i, 7).ToString();
                    }
                    else
                    {
                        sPesoNetoUnitario = "";
                    }

                    if (Excel.GetCellValue(i, 8) != null)
                    {
                        sDimensionesUnitario  = Excel.GetCellValue(i, 8).ToString();
                    }
                    else
                    {
                        sDimensionesUnitario  = "";
                    }

                    if (Excel.GetCellValue(i, 9) != null)
                    {
                        sVolumenInner = Excel.GetCellValue(i, 9).ToString();
                    }
                    else
                    {
                        sVolumenInner = "";
                    }

                    if (Excel.GetCellValue(i, 10) != null)
                    {
                        sPesoBrutoInner = Excel.GetCellValue(i, 10).ToString();
                    }
                    else
                    {
                        sPesoBrutoInner = "";
                    }

                    if (Excel.GetCellValue(i, 11) != null)
                    {
                        sPesoNetoInner = Excel.GetCellValue(i, 11).ToString();
                    }
                    else
                    {
                        sPesoNetoInner= "";
                    }

                    if (Excel.GetCellValue(i, 12) != null)
                    {
                        sPesoNetoMaster  = Excel.GetCellValue(i, 12).ToString();
                    }
                    else
                    {
                        sPesoNetoMaster  = "";
                    }

                    if (Excel.GetCellValue(i, 13) != null)
                    {
                        sPesoBrutoUNitario  = Excel.GetCellValue(i, 13).ToString();
                    }
                    else
                    {
                        sPesoBrutoUNitario  = "";
                    }

                    if (Excel.GetCellValue(i, 14) != null)
                    {
                        sVolumenMaster  = Excel.GetCellValue(i, 14).ToString();
                    }
                    else
                    {
                        sVolumenMaster = "";
                    }

                    if (Excel.GetCellValue(i, 15) != null)
                    {
                        sPesoBrutoMaster = Excel.GetCellValue(i, 15).ToString();
                    }
                    else
                    {
                        sPesoBrutoMaster = "";
                    }

                    if (Excel.GetCellValue(i, 16) != null)
                    {
                        sCantidadMaster = Excel.GetCellValue(i, 16).ToString();
                    }
                    else
                    {
                        sCantidadMaster = "";
                    }

                    if (Excel.GetCellValue(i, 17) != null)
                    {
                        sCantidadInner = Excel.GetCellValue(i, 17).ToString();
                    }
                    else
                    {
                        sCantidadInner = "";
                    }

                    if (Excel.GetCellValue(i, 18) != null)
                    {
                        sCantidadUnitaria = Excel.GetCellValue(i, 18).ToString();
                    }
                    else
                    {
                        sCantidadUnitaria = "";
                    }

                    if (Excel.GetCellValue(i, 19) != null)
                    {
                        sNombreProducto  = Excel.GetCellValue(i, 19).ToString();
                    }
                    else
                    {
                        sNombreProducto = "";
                    }

                    if (Excel.GetCellValue(i, 20) != null)
                    {
                        sClaveProducto  = Excel.GetCellValue(i, 20).ToString();
                    }
                    else
                    {
                        sClaveProducto = "";
                    }

                    if (Excel.GetCellValue(i, 21) != null)
                    {
                        sCodigoCliente = Excel.GetCellValue(i, 21).ToString();
                    }
                    else
                    {
                        sCodigoCliente = "";
                    }

                    // Columns 22 to 36 feed the date, gender, comment and address fields. Their
                    // text is whatever ToString gives for the cell value FlexCel returns.
                    if (Excel.GetCellValue(i, 22) != null)
                    {
                        sFNacimiento = Excel.GetCellValue(i, 22).ToString();
                    }
                    else
                    {
                        sFNacimiento = "";
                    }

                    if (Excel.GetCellValue(i, 23) != null)
                    {
                        sFAlta = Excel.GetCellValue(i, 23).ToString();
                    }
                    else
                    {
                        sFAlta = "";
                    }

                    if (Excel.GetCellValue(i, 24) != null)
                    {
                        sGenero = Excel.GetCellValue(i, 24).ToString();
                    }
                    else
                    {
                        sGenero = "";
                    }

                    if (Excel.GetCellValue(i, 25) != null)
                    {
                        sComentario = Excel.GetCellValue(i, 25).ToString();
                    }
                    else
                    {
                        sComentario = "";
                    }

                    if (Excel.GetCellValue(i, 26) != null)
                    {
                        sPais = Excel.GetCellValue(i, 26).ToString();
                    }
                    else
                    {
                        sPais = "";
                    }

                    if (Excel.GetCellValue(i, 27) != null)
                    {
                        sEstado = Excel.GetCellValue(i, 27).ToString();
                    }
                    else
                    {
                        sEstado = "";
                    }

                    if (Excel.GetCellValue(i, 28) != null)
                    {
                        sCiudad = Excel.GetCellValue(i, 28).ToString();
                    }
                    else
                    {
                        sCiudad = "";
                    }
                    
                    if (Excel.GetCellValue(i, 29) != null)
                    {
                        sDelegacion = Excel.GetCellValue(i, 29).ToString();
                    }
                    else
                    {
                        sDelegacion = "";
                    }

                    if (Excel.GetCellValue(i, 30) != null)
                    {
                        sColonia = Excel.GetCellValue(i, 30).ToString();
                    }
                    else
                    {
                        sColonia = "";
                    }

                    if (Excel.GetCellValue(i, 31) != null)
                    {
                        sCalle = Excel.GetCellValue(i, 31).ToString();
                    }
                    else
                    {
                        sCalle = "";
                    }

                    if (Excel.GetCellValue(i, 32) != null)
                    {
                        sInterior = Excel.GetCellValue(i, 32).ToString();
                    }
                    else
                    {
                        sInterior = "";
                    }

                    if (Excel.GetCellValue(i, 33) != null)
                    {
                        sExterior = Excel.GetCellValue(i, 33).ToString();
                    }
                    else
                    {
                        sExterior = "";
                    }

                    if (Excel.GetCellValue(i, 34) != null)
                    {
                        sTipoDireccion = Excel.GetCellValue(i, 34).ToString();
                    }
                    else
                    {
                        sTipoDireccion = "";
                    }

                    if (Excel.GetCellValue(i, 35) != null)
                    {
                        sCodigoPostal = Excel.GetCellValue(i, 35).ToString();
                    }
                    else
                    {
                        sCodigoPostal = "";
                    }

                    if (Excel.GetCellValue(i, 36) != null)
                    {
                        sTelefono = Excel.GetCellValue(i, 36).ToString();
                    }
                    else
                    {
                        sTelefono = "";
                    }
                    // Reached only for rows that passed the key check, because a missing key
                    // leaves the loop before this point.
                    if (lboolError2 == 0)
                    {
                        // Mode 0 stages one row. Arguments are positional, so this order must
                        // match the procedure's parameter list, not the sheet's column order.
                        // Every value is trimmed and has its quotes doubled. The last argument is
                        // the sheet row number i; the confirm step later reads impP_lineaExcel and
                        // uses it as a row index to put notes back on the matching line.
                        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 0,'" + EscapaComillasSql(fileName.ToString().Trim()) + "','" + EscapaComillasSql(IDPersona) + "','";
                        oData.Sentencia += EscapaComillasSql(sVolumenUnitario.Trim()) + "','" + EscapaComillasSql(sDimensionesUnitario.Trim()) + "','" + EscapaComillasSql(sDimensionesInner.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sPesoNetoUnitario.Trim()) + "','" + EscapaComillasSql(sVolumenInner.Trim()) + "','" + EscapaComillasSql(sPesoBrutoUNitario.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sPesoNetoMaster.Trim()) + "','" + EscapaComillasSql(sPesoBrutoInner.Trim()) + "','" + EscapaComillasSql(sPesoNetoInner.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(iCantidadHijo.Trim()) + "','" + EscapaComillasSql(sClaveProductoAsociado.Trim()) + "','" + EscapaComillasSql(iCantidadAsociado.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sClaveProductoHijo.Trim()) + "','" + EscapaComillasSql(sVolumenMaster.Trim()) + "','" + EscapaComillasSql(sPesoBrutoMaster.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sCantidadMaster.Trim()) + "','" + EscapaComillasSql(sComentario.Trim()) + "','" + EscapaComillasSql(sCantidadInner.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sCantidadUnitaria.Trim()) + "','" + EscapaComillasSql(sNombreProducto.Trim()) + "','" + EscapaComillasSql(sClaveProducto.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sCodigoCliente.Trim()) + "','" + EscapaComillasSql(sFNacimiento.Trim()) + "','" + EscapaComillasSql(sFAlta.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sGenero.Trim()) + "','" + EscapaComillasSql(sCiudad.Trim()) + "','" + EscapaComillasSql(sEstado.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sPais.Trim()) + "','" + EscapaComillasSql(sDelegacion.Trim()) + "','" + EscapaComillasSql(sEmail.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sFax.Trim()) + "','" + EscapaComillasSql(sInterior.Trim()) + "','" + EscapaComillasSql(sExterior.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sColonia.Trim()) + "','" + EscapaComillasSql(sCalle.Trim()) + "','";
                        oData.Sentencia += EscapaComillasSql(sTipoDireccion.Trim()) + "','" + EscapaComillasSql(sCodigoPostal.Trim()) + "','" + EscapaComillasSql(sTelefono.Trim()) + "','" + i.ToString() + "'";
                        
                       
                        dsPartidasRecibidas = oData.GetData(oConnection, oTran);
                        // A first row with error "0" means the row was staged. Any other error
                        // value, or an empty result set, marks the row and sets lboolError, but
                        // the loop goes on, so every row read gets its own note.
                        if (dsPartidasRecibidas.Tables[0].Rows.Count > 0)
                        {
                            if (dsPartidasRecibidas.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                Excel.SetCellValue(i, 40, "Datos Procesados");
                            }
                            else
                            {
                                Excel.SetCellValue(i, 40, "No se Procesaron los Datos");
                                lboolError = 1;
                            }
                        }
                        else
                        {
                            Excel.SetCellValue(i, 40, "No se guardaron los Datos");
                            lboolError = 1;
                        }
                    }
                }
                // The batch is confirmed only when no row failed; otherwise the else branch saves
                // the per-row notes and rolls back.
                if (lboolError == 0)
                {
                    // lboolError is set to 1 before confirming so that every path except the
                    // commit returns false; only the commit branch resets it to 0.
                    lboolError = 1;
                    // Mode 1 takes only the file name and user and works on the rows staged under
                    // that file name in this transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + EscapaComillasSql(fileName.ToString().Trim()) + "','" + EscapaComillasSql(IDPersona) + "'";
                    dsPartidasRecibidas = oData.GetData(oConnection, oTran);
                    if (dsPartidasRecibidas.Tables[0].Rows.Count > 0)
                    {
                        if (dsPartidasRecibidas.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // Even when the confirm reports error 0, any staged row with a
                            // non-null impP_Consumo counts as a failure. For example, if row 7 has
                            // impP_Consumo "X", cell (7,40) receives "X", cell (1,40) says the
                            // products were not generated, and the whole batch is rolled back.
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaComillasSql(fileName.ToString()) + "' and impP_Consumo is not null";
                            DataSet dsConsumoImp = oData.GetData(oConnection, oTran);
                            if (dsConsumoImp.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dsConsumoImp.Tables[0].Rows)
                                {
                                    // impP_lineaExcel is parsed as an int and used as the sheet
                                    // row. A non-numeric value throws, and the inner catch handles
                                    // it.
                                    Excel.SetCellValue(Int32.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                }
                                // The rollback and close happen before the log is saved, so the
                                // log reflects notes already read from the transaction.
                                oTran.Rollback(); oConnection.Close();
                                Excel.SetCellValue(1, 40, "No se generaron los productos");
                                Excel.Save("c:\\tmp\\log_" + fileName);
                            }
                            else
                            {
                                Excel.SetCellValue(1, 40, "Se generaron los productos");
                                // Commit is the only path that makes the staged rows permanent.
                                // lboolError returns to 0 so the method reports true.
                                oTran.Commit(); oConnection.Close();
                                lboolError = 0;
                                Excel.Save("c:\\tmp\\log_" + fileName);
                            }
                        }
                        else
                        {
                            // When the confirm reports an error, the consumption notes are still
                            // copied so the log shows the affected rows. The batch is rolled back
                            // whether or not any notes exist.
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaComillasSql(fileName.ToString()) + "' and impP_Consumo is not null";
                            DataSet dsConsumoImp = oData.GetData(oConnection, oTran);
                            if (dsConsumoImp.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in dsConsumoImp.Tables[0].Rows)
                                {
                                    Excel.SetCellValue(Int32.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                }
                                oTran.Rollback(); oConnection.Close();
                                Excel.SetCellValue(1, 40, "No se generaron los productos");
                                Excel.Save("c:\\tmp\\log_" + fileName);
                            }
                            else
                            {
                                oTran.Rollback();
                                Excel.SetCellValue(1, 40, "No se generaron los productos");
                                Excel.Save("c:\\tmp\\log_" + fileName);
                                oConnection.Close();
                            }
                        }
                    }
                    else
                    {
                        // An empty result from the confirm call is treated as a procedure failure,
                        // and the procedure name is written to the header cell.
                        oTran.Rollback();
                        Excel.SetCellValue(1, 40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                        Excel.Save("c:\\tmp\\log_" + fileName);
                        oConnection.Close();
                    }

                }
                else
                {
                    // Row errors path: the log already holds a note per row read, so it is saved
                    // as is and the transaction is rolled back.
                    Excel.Save("c:\\tmp\\log_" + fileName);
                    oTran.Rollback();
                    oConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() includes the stack trace. Cell (1,41) receives the last value of
                // oData.Sentencia, which is the statement that failed or the last one that ran.
                Excel.SetCellValue(1, 40, ex.ToString());
                Excel.SetCellValue(1, 41, oData.Sentencia.ToString());
                Excel.Save("c:\\tmp\\log_" + fileName);
                oTran.Rollback();
                oConnection.Close();
                Excel.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            oTran.Rollback(); oConnection.Close();
            return false;
        }
        }
        catch
        {
            // Inner paths close the connection after rolling back, so a rollback is tried only
            // while the connection is still open. The finally block closes the connection even if
            // that rollback throws, and throw rethrows the original exception with its stack.
            try { if (oConnection.State == ConnectionState.Open) oTran.Rollback(); }
            finally { oConnection.Close(); }
            throw;
        }
        // A batch rolled back after row or confirm errors returns false; the log sheet tells why.
        return lboolError == 0;
    }

    #endregion

    #region Importa Productos
    /// <summary>
    /// Performs the confirm step on class fields and returns nothing; its outcome shows only in the
    /// log sheet and the state of the transaction. Before calling it, fileName, odbConnection,
    /// oTran and flxlPartidas must be set, with the transaction still open. Every path ends by
    /// closing odbConnection, so the transaction cannot be used afterwards. proce equal to 0 means
    /// no row failed in EjecutaSP_Importa_Producto.
    /// </summary>
    private void ExportaDatosATablaProductos(string IDPersona)
    {
        if (proce == 0)
        {
            // Same mode 1 call as in the public method: only the file name and user are passed.
            oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + EscapaComillasSql(fileName.ToString().Trim()) + "','" + EscapaComillasSql(IDPersona) + "'";
            dsImp = oData.GetData(odbConnection, oTran);

            if (dsImp.Tables[0].Rows.Count > 0)
            {
                if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
                {
                    // As in the public method, any staged row with a non-null impP_Consumo copies
                    // its text into column 40 of its row and causes a rollback, even when the
                    // confirm reported error 0.
                    oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaComillasSql(fileName.ToString()) + "' and impP_Consumo is not null";
                    DataSet dsConsumoImp = oData.GetData(odbConnection, oTran);
                    if (dsConsumoImp.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in dsConsumoImp.Tables[0].Rows)
                        {
                            flxlPartidas.SetCellValue(Int32.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                        }
                        oTran.Rollback(); odbConnection.Close();
                        
                        flxlPartidas.SetCellValue(1, 40, "No se generaron los productos");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }
                    else
                    {

                        flxlPartidas.SetCellValue(1, 40, "Se generaron los productos");
                        // The commit happens only on this path; the log is saved after the
                        // connection is closed.
                        oTran.Commit(); odbConnection.Close();
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }

                }
                else
                {
                    // On a confirm error, consumption notes are copied when present, and the batch
                    // is rolled back in both cases.
                    oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + EscapaComillasSql(fileName.ToString()) + "' and impP_Consumo is not null";
                    DataSet dsConsumoImp = oData.GetData(odbConnection, oTran);
                    if (dsConsumoImp.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in dsConsumoImp.Tables[0].Rows)
                        {
                            flxlPartidas.SetCellValue(Int32.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                        }
                        oTran.Rollback(); odbConnection.Close();
                        flxlPartidas.SetCellValue(1, 40, "No se generaron los productos");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                    }
                    else
                    {
                        oTran.Rollback();
                        flxlPartidas.SetCellValue(1, 40, "No se generaron los productos");
                        flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                        odbConnection.Close();
                    }
                }
            }
            else
            {
                // An empty result set from the confirm is logged under the procedure's name, and
                // the batch is rolled back.
                oTran.Rollback();
                flxlPartidas.SetCellValue(1, 40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                flxlPartidas.Save("c:\\tmp\\log_" + fileName);
                odbConnection.Close();
            }

        }
        else
        {
            // proce is not 0, so some row failed; the per-row notes are saved and nothing is
            // confirmed.
            flxlPartidas.Save("c:\\tmp\\log_" + fileName);
            oTran.Rollback();
            odbConnection.Close();
        }
    }

    /// <summary>
    /// Ejecuta el sp para importar producto
    /// </summary>
    private void EjecutaSP_Importa_Producto(string IDPersona, int iLinea)
    {
        // Mode 0 call using named parameters, so their order here does not matter, but each name
        // must exist in the procedure. Values come from class fields that must be filled for the
        // current row beforehand, and each is trimmed and quote-escaped. @ImpP_LineaExcel carries
        // the sheet row so later notes can find it.
        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto @tipo=0,@ImpP_Archivo='" + EscapaComillasSql(fileName.ToString().Trim()) + "',@ID_PersonaUsuario='" + EscapaComillasSql(IDPersona) + "',@ID_ProductoFamilia='" + EscapaComillasSql(ProductoFamilia.Trim()) + "',@ID_Fabricante='" + EscapaComillasSql(Fabricante.Trim()) + "',@ID_Pais='" + EscapaComillasSql(Pais.Trim()) + "',@ID_ProductoTipo='" + EscapaComillasSql(ProductoTipo.Trim()) + "',@ID_Marca='" + EscapaComillasSql(Marca.Trim()) + "',@ID_UnidadMedida='" + EscapaComillasSql(UnidadMedida.Trim()) + "',@ID_EntidadNegocio='" + EscapaComillasSql(EntidadNegocio.Trim()) + "',@ID_ProductoPresentacion='" + EscapaComillasSql(ProductoPresentacion.Trim()) + "',@ID_ProductoComportamiento='" + EscapaComillasSql(ProductoComportamiento.Trim()) + "',@ID_MaterialPeligroso='" + EscapaComillasSql(MaterialPeligroso.Trim()) + "',@ImpP_ClaveProducto='" + EscapaComillasSql(ClaveProducto.Trim()) + "',@ImpP_ClaveProducto2='" + EscapaComillasSql(ClaveProducto2.Trim()) + "',@ImpP_Descripcion='" + EscapaComillasSql(Descripcion.Trim()) + "',@ImpP_ContenidoPorUnidad='" + EscapaComillasSql(ContenidoPorUnidad.Trim()) + "',@ImpP_ContenidoPorPallet='" + EscapaComillasSql(ContenidoPorPallet.Trim()) + "',@ImpP_ContenIDoPorCaja='" + EscapaComillasSql(ContenidoPorCaja.Trim()) + "',@ImpP_Color='" + EscapaComillasSql(Color.Trim()) + "',@ImpP_PesoNeto='" + EscapaComillasSql(PesoNeto.Trim()) + "',@ImpP_PesoBruto='" + EscapaComillasSql(PesoBruto.Trim()) + "',@ImpP_Coleccion='" + EscapaComillasSql(Coleccion.Trim()) + "',@ImpP_SubColeccion='" + EscapaComillasSql(SubColeccion.Trim()) + "',@ImpP_Grupo='" + EscapaComillasSql(Grupo.Trim()) + "',@ImpP_SubGrupo='" + EscapaComillasSql(SubGrupo.Trim()) + "',@ImpP_Temporada='" + EscapaComillasSql(Temporada.Trim()) + "',@ImpP_Modelo='" + EscapaComillasSql(Modelo.Trim()) + "',@ImpP_Alto='" + EscapaComillasSql(Alto.Trim()) + "',@ImpP_Largo='" + EscapaComillasSql(Largo.Trim()) + "',@ImpP_Ancho='" + EscapaComillasSql(Ancho.Trim()) + "',@ImpP_UPC='" + EscapaComillasSql(UPC.Trim()) + "',@ImpP_UPCUnidad='" + EscapaComillasSql(UPCUnidad.Trim()) + "',@ImpP_Costounitario='" + EscapaComillasSql(Costounitario.Trim()) + "',@ImpP_EAN='" + EscapaComillasSql(EAN.Trim()) + "',@ImpP_SKU='" + EscapaComillasSql(SKU.Trim()) + "',@impP_ClienteGrupo='" + EscapaComillasSql(clienteGrupo.Trim()) + "',@impP_ClienteGrupoValor='" + EscapaComillasSql(clienteGrupoValor.Trim()) + "',@ImpP_Valor='" + EscapaComillasSql(valorDinero.Trim()) + "',@ImpP_ValorTipo='" + EscapaComillasSql(conceptoDinero.Trim()) + "',@ImpP_Moneda='" + EscapaComillasSql(moneda.Trim()) + "',@ImpP_LineaExcel='" + iLinea.ToString() + "'";  
        dsImp = oData.GetData(odbConnection, oTran);

        // Same result rule as the row step in the public method: error "0" passes, and any other
        // value or an empty result sets proce to 1, which later blocks confirmation in
        // ExportaDatosATablaProductos.
        if (dsImp.Tables[0].Rows.Count > 0)
        {
            if (dsImp.Tables[0].Rows[0]["error"].ToString() == "0")
            {
                flxlPartidas.SetCellValue(iLinea, 40, "Datos Procesados");
            }
            else
            {
                flxlPartidas.SetCellValue(iLinea, 40, "No se Procesaron los Datos");
                proce = 1;
            }
        }
        else
        {
            flxlPartidas.SetCellValue(iLinea, 40, "No se guardaron los Datos");
            proce =1;
        }
    }

    /// <summary>
    /// Carga y limpia las variables globales
    /// </summary>
    private void mtdInicializaValores()
    {
        // Chained assignment sets every listed field to an empty string, so values from a previous
        // import are cleared before the next one.
        EntidadNegocio = UnidadMedida = Marca = ProductoTipo = Pais = Fabricante = ProductoFamilia = "";

        ClaveProducto2 = ClaveProducto = MaterialPeligroso = ProductoComportamiento = ProductoPresentacion = "";

        UPCUnidad = Costounitario = PesoBruto = PesoNeto = Color = ContenidoPorCaja = ContenidoPorPallet = ContenidoPorUnidad = Descripcion = Color = "";

        UPC = Ancho = Largo = Alto = Modelo = Temporada = SubGrupo = Grupo = SubColeccion = Coleccion = "";
        
        SKU = EAN = clienteGrupo = clienteGrupoValor = valorDinero = conceptoDinero = moneda= "";

        // Resets the row-failure flag proce and the log counter to 0, and points savePath at the
        // temporary folder.
        log = proce = 0;
        savePath = "c:\\tmp\\";
    }

    /// <summary>
    /// Carga layout en tabla de Productos Temporal
    /// </summary>
    /// <param name="flxlPartidas">File tipo Excel</param>
    private bool ImportarProductoTemporal(XlsFile flxlPartidas)
    {
        // Stages rows 2 through RowCount with ExecConResultadoStd instead of the procedure string
        // built above. The user comes from the session key "Id_Persona" and the base from "sBase";
        // if either is missing, ToString throws. A failed row gets MensajeDeResultado in column
        // ErrorCelda, and the loop goes on. The method returns false when at least one row failed.
        bool blnResultado = true;
        for (int i = 2; i < flxlPartidas.RowCount + 1; i++)
        {
            csProducto Producto = new csProducto();
            // NombreArchivo takes the upload's FileName as given by fuLent, without
            // Path.GetFileName.
            NombreArchivo = fuLent.FileName;
            Producto.ID_PersonaUsuario = HttpContext.Current.Session["Id_Persona"].ToString();
            Producto.ImpP_NombreArchivo = NombreArchivo;
            Producto = CargarObjetoProducto(HttpContext.Current.Session["sBase"].ToString(), Producto, i);
            Sentencia = CargarParametros(Producto, i);
            // Rows whose product key or description equals string.Empty are skipped with no note
            // and do not affect the result.
            if (Producto.ImpP_ClaveProducto != string.Empty && Producto.ImpP_Descripcion != string.Empty)
            {
                if (ExecConResultadoStd())
                    flxlPartidas.SetCellValue(i, ErrorCelda, "Datos Procesados");
                else
                {
                    flxlPartidas.SetCellValue(i, ErrorCelda, MensajeDeResultado);
                    blnResultado = false;
                }
            }
        }
        return blnResultado;
    }

    /// <summary>
    /// Duplica las comillas simples para usar el valor dentro de una cadena SQL
    /// </summary>
    private static string EscapaComillasSql(string valor)
    {
        // A null input returns null. Otherwise each single quote is doubled: O'Brien becomes
        // O''Brien, so the value stays inside its quoted SQL literal.
        return valor == null ? null : valor.Replace("'", "''");
    }
    #endregion
}
