/*
 * Imports an uploaded Excel workbook of outbound order lines into the database and, if every line
 * is accepted, generates the outbound records from those lines, all inside one SQL transaction.
 * The upload is saved under c:\tmp, and a file whose name is already recorded in
 * melvifen_importacionSal is refused. Each data row from row 2 onward is read column by column; a
 * missing required value writes a message into column 50 of that row. Rows that pass are sent one
 * by one to sp_MELVIFEN_ImpSal, tagged with their Excel row number and the file name, and the
 * procedure's reply is written back to the same column. Only when no row failed does
 * sp_MELVIFEN_GeneraImpSalida run, and any consumption message it leaves on the imported rows is
 * copied to their Excel lines and undoes everything; every return except the one for a missing
 * upload saves an annotated copy named log_ plus the file name.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only after the transaction is committed; every other return rolls back and
    /// gives false. IDPersona is sent to both stored procedures as the user, while Entidad and
    /// servidorpro are trimmed and handed to DataAccess.CadenaConeccion to build the connection
    /// string.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_DRALELIX(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // These locals keep their values across loop iterations. Optional columns are reset to ""
        // when their cell is empty. Required ones keep the previous row's value, but that row is
        // then skipped and never sent, so the stale value is not used.
        string var_ProcedimientoAlmacen = "";
        string var_RefRaltevioShell = "";
        string var_ProcedimientoDistribucion = "";
        string var_PedidoDralelix = "";
        string var_OrigenSE = "";
        string var_Transportista = "";
        string var_GuiaTransportista = "";
        string var_Almacen = "";
        string var_AlmacenLDD = "";
        string var_ClienteOrigen = "";
        string var_DirOrigen = "";
        string var_ClienteDestino = "";
        string var_DirDestino = "";
        string var_Columna14 = "";
        string var_Colonia = "";
        string var_Calle = "";
        string var_Numero = "";
        string var_Pais = "";
        string var_Estado = "";
        string var_Municipio = "";
        string var_CP = "";
        string var_Telefono = "";
        string var_Email = "";
        string var_Contacto = "";
        string var_FechaEmbarque = "";
        string var_FCI = "";
        string var_FCT = "";
        string var_Observaciones = "";
        string var_VehiculoClave = "";
        string var_ClaveProducto = "";
        string var_PO = "";
        string var_SalesOrder = "";
        string var_Cantidad = "";
        string var_Tarima = "";
        string var_Lote = "";
        string var_Serie = "";
        string var_SerieFabrica = "";
        string var_SerieKit = "";
        string var_Proveedor = "";
        string var_FechaRecepcion = "";
        string var_IdIncidenciaOrdenEmbarque = "";

        // Column 50 is the status column: each data row gets its own message there and row 1 gets
        // the overall result for the file, so the log copy shows where and why each line failed.
        int MyColSalidaConsumo = 50;
        DataSet myDs = new DataSet();
        // The upload lands in this folder under its own bare file name, and the annotated log copy
        // is written beside it with a "log_" prefix.
        string myRuta = "c:\\tmp\\";
        // Per-row flag: 0 means every required column was found and the row may be sent, 1 means
        // the row is skipped; it is cleared at the start of each row.
        int ListoParaProcesar = 0;
        // File-wide flag: once any row sets it to 1 it stays set, which blocks the generation step
        // and makes the whole import roll back.
        int Error = 0;
        // Counts consecutive rows whose first column is empty; this is how the loop detects the
        // end of the data before RowCount.
        int EnterosVacios = 0;

        // The connection and its single transaction are opened before the upload is checked, so
        // every exit below, including the no-file branch, has to roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection myConexion = new System.Data.SqlClient.SqlConnection(str_cnx);
        myConexion.Open();
        // All per-row inserts and the generation call share this transaction, which makes the
        // import all-or-nothing: one rejected row also discards the rows already accepted earlier
        // in the same file.
        System.Data.IDbTransaction myTrans = myConexion.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // Path.GetFileName keeps only the last path segment of the client-supplied name, e.g.
            // a name ending in \docs\ordenes.xlsx becomes ordenes.xlsx. That bare name is used for
            // the saved file, the duplicate check and the ImpSal_Archivo value of every row.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            myRuta += fileName;
            fuLEnt.SaveAs(myRuta);
            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
            // A file counts as already imported if any row in melvifen_importacionSal carries the
            // same bare file name. Content is not compared, so a different workbook uploaded under
            // a name used before is refused too.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            System.Data.DataSet Revisarchivo = oData.GetData(myConexion, myTrans);

            if (Revisarchivo.Tables[0].Rows.Count > 0)
            {
                xls.Open("c:\\tmp\\" + fileName);
                // The reason is written into row 1, column 50, and the log copy is saved before
                // rolling back, so the user can see why nothing was imported.
                xls.SetCellValue(1, MyColSalidaConsumo, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                myTrans.Rollback();
                myConexion.Close();
                return false;
            }
            // From here on an exception lands in the catch below, which records it in the log
            // copy, rolls back and returns false.
            try
            {
                xls.Open("c:\\tmp\\" + fileName);
                // Row 1 is left as the header row; it also receives the overall status message for
                // the file.
                int Fila = 2;
                // RowCount bounds the loop, but it can end earlier on a run of rows whose first
                // column is empty.
                while (Fila <= xls.RowCount)
                {
                    ListoParaProcesar = 0;
                    // Only column 1 decides whether a row is blank. A row with data in other
                    // columns but nothing in column 1 is counted as empty and skipped without any
                    // message.
                    if (xls.GetCellValue(Fila, 1) == null)
                    {
                        // The loop stops on the eleventh consecutive empty row: ten empty rows
                        // raise the counter from 0 to 10, and the next one finds it at 10 and
                        // breaks. Any row with a value in column 1 resets the counter, so short
                        // gaps between data rows are passed over.
                        if (EnterosVacios == 10)
                            break;
                        else
                            EnterosVacios++;
                    }
                    else
                    {
                        if (xls.GetCellValue(Fila, 1) != null)
                        {
                            // Reading a value resets the blank-row counter. The remaining columns
                            // follow one pattern: when a required column is empty, a message goes
                            // into column 50 and both flags are set; when an optional one is
                            // empty, it falls back to "".
                            var_ProcedimientoAlmacen = xls.GetCellValue(Fila, 1).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesario la Clave de Servicio de Almacen");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        // Optional column: an empty cell leaves "", which the stored-procedure
                        // call below turns into SQL NULL.
                        if (xls.GetCellValue(Fila, 2) != null)
                        {
                            var_ProcedimientoDistribucion = xls.GetCellValue(Fila, 2).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_ProcedimientoDistribucion = "";
                        if (xls.GetCellValue(Fila, 3) != null)
                        {
                            var_RefRaltevioShell = xls.GetCellValue(Fila, 3).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            // Each required-field message overwrites the previous one in column
                            // 50, so with several missing values only the one from the
                            // highest-numbered column remains. For example, if columns 3 and 33
                            // are both empty and the rest are filled, the row ends up showing the
                            // quantity message.
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesario el numero de Referencia");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 4) != null)
                        {
                            var_PedidoDralelix = xls.GetCellValue(Fila, 4).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_PedidoDralelix = "";
                        if (xls.GetCellValue(Fila, 5) != null)
                        {
                            var_OrigenSE = xls.GetCellValue(Fila, 5).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_OrigenSE = "";
                        if (xls.GetCellValue(Fila, 6) != null)
                        {
                            var_Almacen = xls.GetCellValue(Fila, 6).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesario la clave de Almacen de Origen");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 7) != null)
                        {
                            var_AlmacenLDD = xls.GetCellValue(Fila, 7).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_AlmacenLDD = "";
                        if (xls.GetCellValue(Fila, 8) != null)
                        {
                            var_Transportista = xls.GetCellValue(Fila, 8).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Transportista = "";
                        if (xls.GetCellValue(Fila, 9) != null)
                        {
                            var_GuiaTransportista = xls.GetCellValue(Fila, 9).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_GuiaTransportista = "";
                        if (xls.GetCellValue(Fila, 10) != null)
                        {
                            var_ClienteOrigen = xls.GetCellValue(Fila, 10).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesario la Entidad Origen");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 11) != null)
                        {
                            var_DirOrigen = xls.GetCellValue(Fila, 11).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria la Clave de Direccion de Entrega");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 12) != null)
                        {
                            var_ClienteDestino = xls.GetCellValue(Fila, 12).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesario la Entidad Destino");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 13) != null)
                        {
                            var_DirDestino = xls.GetCellValue(Fila, 13).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria la Clave de Direccion de Entrega");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 14) != null)
                        {
                            var_Columna14 = xls.GetCellValue(Fila, 14).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Columna14 = "";
                        if (xls.GetCellValue(Fila, 15) != null)
                        {
                            var_Pais = xls.GetCellValue(Fila, 15).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Pais = "";
                        if (xls.GetCellValue(Fila, 16) != null)
                        {
                            var_Estado = xls.GetCellValue(Fila, 16).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Estado = "";
                        if (xls.GetCellValue(Fila, 17) != null)
                        {
                            var_Municipio = xls.GetCellValue(Fila, 17).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Municipio = "";
                        if (xls.GetCellValue(Fila, 18) != null)
                        {
                            var_Colonia = xls.GetCellValue(Fila, 18).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Colonia = "";
                        if (xls.GetCellValue(Fila, 19) != null)
                        {
                            var_CP = xls.GetCellValue(Fila, 19).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_CP = "";
                        if (xls.GetCellValue(Fila, 20) != null)
                        {
                            var_Calle = xls.GetCellValue(Fila, 20).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Calle = "";
                        if (xls.GetCellValue(Fila, 21) != null)
                        {
                            var_Numero = xls.GetCellValue(Fila, 21).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Numero = "";
                        if (xls.GetCellValue(Fila, 22) != null)
                        {
                            var_Telefono = xls.GetCellValue(Fila, 22).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Telefono = "";
                        if (xls.GetCellValue(Fila, 23) != null)
                        {
                            var_Email = xls.GetCellValue(Fila, 23).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Email = "";
                        if (xls.GetCellValue(Fila, 24) != null)
                        {
                            var_Contacto = xls.GetCellValue(Fila, 24).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Contacto = "";
                        if (xls.GetCellValue(Fila, 25) != null)
                        {
                            var_FechaEmbarque = xls.GetCellValue(Fila, 25).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_FechaEmbarque = "";
                        // Both commitment dates, in columns 26 and 27, are required. Like every
                        // other value, they are passed on as the cell's ToString() text, with no
                        // date parsing in this method.
                        if (xls.GetCellValue(Fila, 26) != null)
                        {
                            var_FCI = xls.GetCellValue(Fila, 26).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria la Fecha Compromiso Inicio");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 27) != null)
                        {
                            var_FCT = xls.GetCellValue(Fila, 27).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            var_FCT = "";
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria  la Fecha Compromiso termino");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 28) != null)
                        {
                            var_Observaciones = xls.GetCellValue(Fila, 28).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Observaciones = "";
                        if (xls.GetCellValue(Fila, 29) != null)
                        {
                            var_VehiculoClave = xls.GetCellValue(Fila, 29).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_VehiculoClave = "";
                        if (xls.GetCellValue(Fila, 30) != null)
                        {
                            var_ClaveProducto = xls.GetCellValue(Fila, 30).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria la Clave de Producto");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 31) != null)
                        {
                            var_PO = xls.GetCellValue(Fila, 31).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_PO = "";
                        if (xls.GetCellValue(Fila, 32) != null)
                        {
                            var_SalesOrder = xls.GetCellValue(Fila, 32).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_SalesOrder = "";
                        if (xls.GetCellValue(Fila, 33) != null)
                        {
                            // The quantity is kept as text; no numeric check is made here before
                            // it is sent.
                            var_Cantidad = xls.GetCellValue(Fila, 33).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "Es necesaria la Cantidad Solicitada");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 34) != null)
                        {
                            var_Tarima = xls.GetCellValue(Fila, 34).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Tarima = "";
                        if (xls.GetCellValue(Fila, 35) != null)
                        {
                            var_Lote = xls.GetCellValue(Fila, 35).ToString();
                            EnterosVacios = 0;
                        }
                        else
                        {
                            // The lot is required, while the serial, factory-serial and kit-serial
                            // columns that follow it are optional.
                            var_Lote = "";
                            xls.SetCellValue(Fila, MyColSalidaConsumo, "El lote es un campo obligatorio");
                            Error = 1;
                            ListoParaProcesar = 1;
                        }
                        if (xls.GetCellValue(Fila, 36) != null)
                        {
                            var_Serie = xls.GetCellValue(Fila, 36).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Serie = "";
                        if (xls.GetCellValue(Fila, 37) != null)
                        {
                            var_SerieFabrica = xls.GetCellValue(Fila, 37).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_SerieFabrica = "";
                        if (xls.GetCellValue(Fila, 38) != null)
                        {
                            var_SerieKit = xls.GetCellValue(Fila, 38).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_SerieKit = "";
                        if (xls.GetCellValue(Fila, 39) != null)
                        {
                            var_Proveedor = xls.GetCellValue(Fila, 39).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_Proveedor = "";
                        if (xls.GetCellValue(Fila, 40) != null)
                        {
                            var_FechaRecepcion = xls.GetCellValue(Fila, 40).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_FechaRecepcion = "";
                        if (xls.GetCellValue(Fila, 41) != null)
                        {
                            var_IdIncidenciaOrdenEmbarque = xls.GetCellValue(Fila, 41).ToString();
                            EnterosVacios = 0;
                        }
                        else
                            var_IdIncidenciaOrdenEmbarque = "";

                        // Column 42 is read without touching the blank-row counter or the flags.
                        // Unlike the other values, it is always sent as a quoted string, so an
                        // empty cell arrives as '' rather than NULL.
                        CorreoDestinatario = xls.GetCellValue(Fila, 42) != null ? xls.GetCellValue(Fila, 42).ToString() : "";

                        // Only rows with every required value reach the database; skipped rows
                        // already carry their message in column 50.
                        if (ListoParaProcesar == 0)
                        {
                            // Each value is trimmed, its single quotes are doubled, and an empty
                            // result becomes the literal NULL. For example, " 12'A " is sent as
                            // '12''A' and "  " as NULL. @ImpSal_LineaExcel carries the sheet row
                            // number so that results can later be mapped back to this row.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                                + "@ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ProcedimientoAlmacen = " + (var_ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + var_ProcedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ProcedimientoDistribucion = " + (var_ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + var_ProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Almacen = " + (var_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Almacen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_AlmacenLDD = " + (var_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + var_AlmacenLDD.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Transportista = " + (var_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Transportista.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioClienteOrigen = " + (var_ClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + var_ClienteOrigen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioDireccionOrigen = " + (var_DirOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + var_DirOrigen.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioClienteDestino = " + (var_ClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + var_ClienteDestino.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_EntidadNegocioDireccionDestino = " + (var_DirDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + var_DirDestino.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Pais = " + (var_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Pais.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Estado = " + (var_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Estado.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_DelegacionMunicipio = " + (var_Municipio.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Municipio.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Referencia = " + (var_RefRaltevioShell.ToString().Trim().Length == 0 ? "NULL" : "'" + var_RefRaltevioShell.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Pedido = " + (var_PedidoDralelix.ToString().Trim().Length == 0 ? "NULL" : "'" + var_PedidoDralelix.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Guia = " + (var_GuiaTransportista.ToString().Trim().Length == 0 ? "NULL" : "'" + var_GuiaTransportista.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Colonia = " + (var_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Colonia.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Calle = " + (var_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Calle.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Numero = " + (var_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Numero.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_CP = " + (var_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + var_CP.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Telefono = " + (var_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Telefono.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Email = " + (var_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Email.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Contacto = " + (var_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Contacto.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaEmbarque = " + (var_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + var_FechaEmbarque.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaCompromisoInicio = " + (var_FCI.ToString().Trim().Length == 0 ? "NULL" : "'" + var_FCI.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaCompromisoTermino = " + (var_FCT.ToString().Trim().Length == 0 ? "NULL" : "'" + var_FCT.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Observaciones = " + (var_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Observaciones.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Vehiculo = " + (var_VehiculoClave.ToString().Trim().Length == 0 ? "NULL" : "'" + var_VehiculoClave.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_ClaveProducto = " + (var_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + var_ClaveProducto.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_PO = " + (var_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + var_PO.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SalesOrder = " + (var_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + var_SalesOrder.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Cantidad = " + (var_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Cantidad.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Tarima = " + (var_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Tarima.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Lote = " + (var_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Lote.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_Serie = " + (var_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Serie.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SerieFabrica = " + (var_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + var_SerieFabrica.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_SerieKit = " + (var_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + var_SerieKit.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ID_Proveedor = " + (var_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + var_Proveedor.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_FechaRecepcion = " + (var_FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + var_FechaRecepcion.ToString().Trim().Replace("'", "''") + "'")
                                + ", @ImpSal_LineaExcel = '" + Fila.ToString() + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "'"
                                + ", @ID_IncidenciaOrdenEmbarque = " + (var_IdIncidenciaOrdenEmbarque != null && var_IdIncidenciaOrdenEmbarque.Trim().Length > 0 ? "'" + var_IdIncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" : "NULL")
                                + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

                            // The call runs on the shared connection and transaction, so its
                            // inserts stay uncommitted until the end and the later query on the
                            // same transaction can see them.
                            myDs = oData.GetData(myConexion, myTrans);
                            if (myDs.Tables[0].Rows.Count > 0)
                            {
                                // Only the first row of the first result table is read, and it
                                // must contain an "error" column. A value of "0" means the row was
                                // accepted; any other value rejects it, writes DescripcionError
                                // into column 50 and sets the file-wide flag.
                                if (myDs.Tables[0].Rows[0]["error"].ToString() == "0")
                                    xls.SetCellValue(Fila, MyColSalidaConsumo, "Datos Procesados");
                                else
                                {
                                    xls.SetCellValue(Fila, MyColSalidaConsumo, "No se Procesaron los Datos:" + myDs.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    Error = 1;
                                }
                            }
                            else
                            {
                                // A call that returns no result row is also treated as a failure,
                                // so it blocks generation like a rejected row.
                                xls.SetCellValue(Fila, MyColSalidaConsumo, "Error al procesar los datos");
                                Error = 1;
                                ListoParaProcesar = 1;
                            }
                        }
                    }
                    // Fila advances for blank rows and data rows alike, so the ImpSal_LineaExcel
                    // sent for each row equals its actual sheet row number.
                    Fila++;
                }
                // Generation runs only when no row was skipped for missing data or rejected by
                // sp_MELVIFEN_ImpSal; otherwise the else branch rolls back every row inserted
                // above.
                if (Error == 0)
                {
                    // Generation is keyed by user and file name, matching the ImpSal_Archivo
                    // written for each row. IDPersona is passed here untrimmed and always quoted,
                    // whereas the per-row call turns an empty value into NULL.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    myDs = oData.GetData(myConexion, myTrans);
                    // Any returned row lets the flow go on to check the imported lines; an empty
                    // result is treated as generation having failed.
                    if (myDs.Tables[0].Rows.Count > 0)
                    {
                        // Any row of this file whose ImpSal_Consumo is filled in after generation
                        // makes the whole import fail. The query runs inside the same transaction,
                        // so it sees the rows inserted above.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        System.Data.DataSet myds1 = oData.GetData(myConexion, myTrans);
                        if (myds1.Tables[0].Rows.Count > 0)
                        {
                            // ImpSal_LineaExcel, stored earlier from Fila, maps each message back
                            // to its sheet row; e.g. a stored value of 7 writes that row's
                            // ImpSal_Consumo text into row 7, column 50. A value that is not an
                            // integer makes int.Parse throw, and the catch handles it.
                            foreach (System.Data.DataRow row in myds1.Tables[0].Rows)
                                xls.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), MyColSalidaConsumo, row["ImpSal_Consumo"].ToString().Trim());
                            // The rollback and close happen before the log is saved; the workbook
                            // is held in memory, so writing the log does not need the connection.
                            myTrans.Rollback();
                            myConexion.Close();
                            xls.SetCellValue(1, MyColSalidaConsumo, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // The log copy is saved before committing; if the commit throws, the
                            // catch overwrites row 1 with the error and saves the log again.
                            xls.SetCellValue(1, MyColSalidaConsumo, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            myTrans.Commit();
                            myConexion.Close();
                        }
                    }
                    else
                    {
                        // When generation returns nothing, all imported lines are rolled back and
                        // only the row-1 summary explains why.
                        xls.SetCellValue(1, MyColSalidaConsumo, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        myTrans.Rollback();
                        myConexion.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when any row failed; each failing row already has its message in
                    // column 50, and row 1 gets the summary.
                    myTrans.Rollback();
                    xls.SetCellValue(1, MyColSalidaConsumo, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    myConexion.Close();
                    return false;
                }
            }
            catch (Exception err)
            {
                // The full exception text goes into row 1, column 50, and the most recently built
                // SQL statement goes into column 51, which shows the query or procedure call that
                // was last prepared when the failure occurred.
                xls.SetCellValue(1, MyColSalidaConsumo, err.ToString());
                xls.SetCellValue(1, MyColSalidaConsumo + 1, oData.Sentencia.ToString());
                myTrans.Rollback();
                myConexion.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // Without an upload nothing is written to disk; the transaction opened above is still
            // rolled back and the connection closed.
            myTrans.Rollback();
            myConexion.Close();
            return false;
        }
        // Only the commit branch falls through to here, so true means the rows were imported and
        // the outbound records were generated.
        return true;
    }
}
