/*
 * Loads outbound-order lines from an uploaded Excel workbook into the database and writes a status
 * for each line, plus a summary, into a log copy of the workbook. OrdenSalidaRALTEVIO_EC saves the
 * upload under c:\tmp and refuses a file name already recorded in melvifen_importacionSal. It then
 * reads rows from 2 onward, checks the required columns and sends each complete row to
 * sp_MELVIFEN_ImpSal. All statements share one connection and one transaction opened at the start,
 * so the per-row calls, the later sp_MELVIFEN_GeneraImpSalida call and the consumption check
 * commit or roll back together. The commit happens only when no row failed, the generation call
 * returned rows and no staged row of the file carries an ImpSal_Consumo message; each of the other
 * branches rolls back and returns false.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data;

using System.Web;
using System.Xml.XPath;
using System.Data.Common;
using System.Web.Security;
using System.Xml.Xsl;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;

using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;




using System.Net.Mail;


using System.Web.Script.Serialization;




using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

        /// <summary>
        /// Returns true only when the whole file was staged, the outputs were generated and the
        /// transaction committed; every false return comes after a rollback, so nothing from that
        /// call is kept. Status text is not returned to the caller but written into c:\tmp\log_
        /// plus the uploaded file name.
        /// </summary>
        public bool OrdenSalidaRALTEVIO_EC
(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
{



   // These row values live outside the row loop, so a value from an earlier row stays in its
   // variable until something overwrites it; that is why the loop resets some of them and assigns
   // empty strings explicitly in the blank-cell branches.
   string strServicioAlmacen = "";
    string strServicioDistribucion = "";
    string strGuiaTransporte = "";
     string strTransportista = "";

    string strReferencia = "";
    string strClaveEntidadOrigen = "";
     string strClaveEntidadDestino = "";
    string strEntregaDireccionOrigen = "";
    string strDireccionOrigen = "";
    string strEntidadDestino = "";
        string strEntregaDireccionDestino = "";
    string strFechaRecepcion = "";

        string strPedido = "";
    string strClaveProducto = "";
        string strContenedor = "";
    string strPO = "";
     string strSO = "";
     string strFechaEmbarque = "";
     string strFechaCompromisoInicio = "";
     string strFechaCompromisoTermino = "";
     string strPais = "";
     string strColonia = "";
     string strEstado = "";
     string strCalle = "";
     string strDelegacionMunicipio = "";
     string strNumero = "";
     string strCP = "";
     string strTelefono = "";
     string strEmail = "";
     string strContacto = "";
     string strObservaciones = "";
     string strVehiculo = "";
     string strCantidad = "";
     string strLote = "";
     string strSerie = "";
     string strSerieFabrica = "";
     string strSerieKit = "";
     string strProveedor = "";
     string strIncidenciaOrdenEmbarque = "";
   
    // This is a column number, not a row: each status message goes to column 50 (AX) of the row it
    // concerns, and row 1 column 50 holds the file summary; for example, row 7 with no quantity
    // gets its message in cell (7, 50).
    int intLineaError = 50;

   // Folder part of the save path; the file name is appended once the upload is known, while the
   // later opens and saves build the same folder path again from a literal.
   String file_Path ="c:\\tmp\\";
   // File-level failure flag: any row that is incomplete or rejected by the procedure sets it to 1
   // and nothing clears it, so one bad row blocks generation and commit for the whole file.
   int error_tipo = 0;
   // Counts consecutive rows whose first column is empty; it lets the loop stop at the end of the
   // data before reaching RowCount.
   int errorlinea = 0;
   // Row-level flag, cleared at the start of each row; it decides only whether that row is sent to
   // sp_MELVIFEN_ImpSal.
   int error_tipo2 = 0;
       // The connection string is built from the trimmed server and entity names and kept in
       // str_cnx; the connection is opened before the upload is checked, so each return below has
       // to close it.
       str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
                            System.Data.IDbConnection cnn = new SqlConnection(str_cnx);
                            cnn.Open();
                            // One transaction covers the duplicate check, all row inserts, the
                            // generation call and the consumption query; GetData receives it each
                            // time, so these statements see each other's uncommitted work.
                            IDbTransaction transaction = cnn.BeginTransaction();
	// Without an uploaded file, control goes straight to the final else branch, which rolls back
	// the unused transaction and returns false.
	if (fuLEnt.HasFile)       
		{
                       // GetFileName keeps only the last segment of the client-supplied name, so
                       // the file lands directly in c:\tmp and the bare name is what later goes to
                       // ImpSal_Archivo.
                       fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                        file_Path = file_Path+fileName;
                        // The upload is written to disk first because the workbook is opened from
                        // that path below.
                        fuLEnt.SaveAs(file_Path);
                       
                          

                            // Created before the duplicate check so that both the duplicate branch
                            // and the main import can stamp and save the same workbook.
                            FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                            DataSet oDs;
                            
                            // Duplicate check by name only: any row whose ImpSal_Archivo equals
                            // this file name makes the upload count as already processed, whatever
                            // its content. Single quotes in the name are doubled so the value
                            // stays inside its SQL literal.
                            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            oDs = oData.GetData(cnn, transaction);

                            if (oDs.Tables[0].Rows.Count > 0)
                            {
                                // In this branch the workbook is opened only to stamp row 1 and
                                // save the log; no data row is read.
                                xls.Open("c:\\tmp\\" + fileName);

                                    xls.SetCellValue(1, intLineaError, "Anteriormente ya fue procesado este archivo");

                                    // Log files take the input name with a log_ prefix, so a.xlsx
                                    // produces c:\tmp\log_a.xlsx, and the saved upload itself is
                                    // not rewritten.
                                    xls.Save("c:\\tmp\\log_" + fileName);
                                // Nothing has been written yet, but the transaction is still
                                // rolled back and the connection closed before returning.
                                transaction.Rollback();
                                cnn.Close();
                                
                                return false;
                            }
                                
                            try
                            {
                                // Everything from this open onward sits inside the try, so an
                                // exception while reading, staging or generating ends in the
                                // rollback and log written by the catch.
                                xls.Open("c:\\tmp\\" + fileName);
                                       
                                // Row 1 is never read as data; it later receives the summary in
                                // column 50. Data starts at row 2, and the loop can end early on a
                                // run of blank rows.
                                for (int line = 2; line <= xls.RowCount; line++)
                                {
                                    
                                   
                                    // Cleared for each row so that a missing field in one row does
                                    // not stop the next row from being sent.
                                    error_tipo2 = 0;
                                    
                                    // A row counts as blank when column 1 is empty. Starting from
                                    // 0, ten blank rows raise errorlinea to 10, and the eleventh
                                    // consecutive blank row reaches the break. A filled row in
                                    // between sets the counter back to 0, so gaps of up to ten
                                    // rows are skipped without ending the import.
                                    if (xls.GetCellValue(line, 1) == null)
                                    {

                                        if (errorlinea == 10)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            errorlinea = errorlinea + 1;
                                        }                                    


                                    
                                    }
                                    else
                                    {
                                        // A filled row ends any blank run, so the counter starts
                                        // again from zero.
                                        errorlinea = 0;
                                        // The fields listed here are assigned below only when
                                        // their cell has a value. Clearing them here keeps one
                                        // row's address, remarks, PO, SO or container from being
                                        // sent with the next row.
                                        strPais = strEstado = strDelegacionMunicipio = strColonia = strCP = strCalle = strNumero = strTelefono = strEmail = strObservaciones = strPO = strSO = strContenedor = "";

                                        if (xls.GetCellValue(line, 1) == null)
                                        {
                                            // Each missing required field writes to the same
                                            // status cell, so when several are missing only the
                                            // message of the last one checked stays visible in
                                            // column 50; both flags are set, so the row is not
                                            // sent and the file will not commit.
                                            xls.SetCellValue(line, intLineaError, "Es necesario la Clave de Servicio de Almacen");
                                            error_tipo=1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strServicioAlmacen = xls.GetCellValue(line, 1).ToString();
                                        }

                                        // Optional columns like this one get an explicit empty
                                        // string when blank, and an empty value becomes SQL NULL
                                        // in the procedure call.
                                        if (xls.GetCellValue(line, 2) == null)
                                        {
                                            strServicioDistribucion = "";
                                        }
                                        else
                                        {
                                            strServicioDistribucion = xls.GetCellValue(line, 2).ToString();
                                        }



                                        // Required fields such as the reference are not cleared
                                        // when missing, but a missing one also sets error_tipo2,
                                        // so a leftover value from an earlier row is never sent.
                                        if (xls.GetCellValue(line, 3) == null)
                                        {
                                            xls.SetCellValue(line, intLineaError, "Es necesario el numero de Referencia");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strReferencia = xls.GetCellValue(line, 3).ToString();
                                        }


                                        if (xls.GetCellValue(line, 4) == null)
                                        {
                                            strPedido = "";
                                        }
                                        else
                                        {
                                            strPedido = xls.GetCellValue(line, 4).ToString();
                                        }

                                        
                                        // Column 6 is the origin warehouse key sent as
                                        // @ID_Almacen; column 5 is not read by this import.
                                        if (xls.GetCellValue(line, 6) == null)
                                        {
                                           
                                            xls.SetCellValue(line, intLineaError, "Es necesario la clave de Almacen de Origen");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strClaveEntidadOrigen = xls.GetCellValue(line, 6).ToString();
                                        }

                                       

                                         // Column 7 feeds @ID_AlmacenLDD and may be blank.
                                         if (xls.GetCellValue(line, 7) == null)
                                        {
                                            strClaveEntidadDestino = "";
                                        }
                                        else
                                        {
                                            strClaveEntidadDestino = xls.GetCellValue(line, 7).ToString();
                                        }
                                   

                                        // Carrier (column 8) and transport guide (column 9) are
                                        // optional and go to @ID_Transportista and @ImpSal_Guia.
                                        if (xls.GetCellValue(line, 8) == null)
                                        {
                                            strTransportista = "";
                                        }
                                        else
                                        {
                                            strTransportista = xls.GetCellValue(line, 8).ToString();
                                        }
                                     

                                         if (xls.GetCellValue(line, 9) == null)
                                        {
                                            strGuiaTransporte = "";
                                        }
                                        else
                                        {
                                            strGuiaTransporte = xls.GetCellValue(line, 9).ToString();
                                        }

                                        // Columns 10 to 13 are all required; they feed the four
                                        // @ID_EntidadNegocio parameters for the origin and
                                        // destination clients and their address keys.
                                        if (xls.GetCellValue(line, 10) == null)
                                        {
                                             
                                            xls.SetCellValue(line, intLineaError, "Es necesario la Entidad Origen");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strEntregaDireccionOrigen = xls.GetCellValue(line, 10).ToString();
                                        }

                                        if (xls.GetCellValue(line, 11) == null)
                                        {
                                            
                                            xls.SetCellValue(line, intLineaError, "Es necesaria la Clave de Direccion de Entrega");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strDireccionOrigen = xls.GetCellValue(line, 11).ToString();
                                        }




                                        if (xls.GetCellValue(line, 12) == null)
                                        {
                                      
                                            xls.SetCellValue(line, intLineaError, "Es necesario la Entidad Destino");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strEntidadDestino = xls.GetCellValue(line, 12).ToString();
                                        }

                                        if (xls.GetCellValue(line, 13) == null)
                                        {
                                    
                                            xls.SetCellValue(line, intLineaError, "Es necesaria la Clave de Direccion de Entrega");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strEntregaDireccionDestino = xls.GetCellValue(line, 13).ToString();
                                        }

                                        // Columns 15 to 23 hold the delivery address, phone and
                                        // email. They are optional and depend on the reset at the
                                        // top of the row, so a blank cell yields NULL for that
                                        // parameter.
                                        if (xls.GetCellValue(line, 15) != null)
                                        {
                                            strPais = xls.GetCellValue(line, 15).ToString();
                                        }

                                        if (xls.GetCellValue(line, 16) != null)
                                        {
                                            strEstado = xls.GetCellValue(line, 16).ToString();
                                        }

                                        if (xls.GetCellValue(line, 17) != null)
                                        {
                                            strDelegacionMunicipio = xls.GetCellValue(line, 17).ToString();
                                        }

                                        if (xls.GetCellValue(line, 18) != null)
                                        {
                                            strColonia = xls.GetCellValue(line, 18).ToString();
                                        }

                                        if (xls.GetCellValue(line, 19) != null)
                                        {
                                            strCP = xls.GetCellValue(line, 19).ToString();
                                        }

                                        if (xls.GetCellValue(line, 20) != null)
                                        {
                                            strCalle = xls.GetCellValue(line, 20).ToString();
                                        }

                                        if (xls.GetCellValue(line, 21) != null)
                                        {
                                            strNumero = xls.GetCellValue(line, 21).ToString();
                                        }

                                        if (xls.GetCellValue(line, 22) != null)
                                        {
                                            strTelefono = xls.GetCellValue(line, 22).ToString();
                                        }

                                        if (xls.GetCellValue(line, 23) != null)
                                        {
                                            strEmail = xls.GetCellValue(line, 23).ToString();
                                        }

                                        // Contact is optional and assigned in both branches, so it
                                        // needs no entry in the reset list.
                                        if (xls.GetCellValue(line, 24) == null)
                                        {
                                           
                                            strContacto = "";
                                        }
                                        else
                                        {
                                            strContacto = xls.GetCellValue(line, 24).ToString();
                                        }

                                        // Shipping date is optional. All dates in this import are
                                        // passed as the cell's ToString text, with no parsing or
                                        // checking here, so the procedure receives the text as it
                                        // came from the cell.
                                        if (xls.GetCellValue(line, 25) == null)
                                        {
                                          
                                            strFechaEmbarque = "";
                                        }
                                        else
                                        {
                                            strFechaEmbarque = xls.GetCellValue(line, 25).ToString();
                                        }

                                        // Both commitment dates, in columns 26 and 27, are
                                        // required.
                                        if (xls.GetCellValue(line, 26) == null)
                                        {
                                            xls.SetCellValue(line, intLineaError, "Es necesaria la Fecha Compromiso Inicio");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strFechaCompromisoInicio = xls.GetCellValue(line, 26).ToString();
                                        }

                                        if (xls.GetCellValue(line, 27) == null)
                                        {
                                            strFechaCompromisoTermino = "";
                                            xls.SetCellValue(line, intLineaError, "Es necesaria  la Fecha Compromiso termino");
                                            error_tipo = 1;
                                            error_tipo2 = 1;

                                        }
                                        else
                                        {
                                            strFechaCompromisoTermino = xls.GetCellValue(line, 27).ToString();
                                        }

                                        // Remarks in column 28 are optional and depend on the
                                        // reset at the top of the row.
                                        if (xls.GetCellValue(line, 28) != null)
                                        {
                                            strObservaciones = xls.GetCellValue(line, 28).ToString();
                                        }


                                        // Vehicle in column 29 is optional and goes to
                                        // @ID_Vehiculo.
                                        if (xls.GetCellValue(line, 29) == null)
                                        {
                                           
                                            strVehiculo = "";
                                        }
                                        else
                                        {
                                            strVehiculo = xls.GetCellValue(line, 29).ToString();
                                        }




                                         // Product key is required; the variable is also cleared,
                                         // so it keeps no value from the previous row.
                                         if (xls.GetCellValue(line, 30) == null)
                                        {
                                            strClaveProducto = "";
                                           
                                            xls.SetCellValue(line, intLineaError, "Es necesaria la Clave de Producto");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strClaveProducto = xls.GetCellValue(line, 30).ToString();
                                        }

                                        // PO and SO in columns 31 and 32 are optional and depend
                                        // on the reset; they go to @ImpSal_PO and
                                        // @ImpSal_SalesOrder.
                                        if (xls.GetCellValue(line, 31) != null)
                                        {
                                            strPO = xls.GetCellValue(line, 31).ToString();
                                        }

                                        if (xls.GetCellValue(line, 32) != null)
                                        {
                                            strSO = xls.GetCellValue(line, 32).ToString();
                                        }


                                        // Quantity is required and is passed as quoted text rather
                                        // than as a number, so a cell holding 12 arrives as '12'.
                                        if (xls.GetCellValue(line, 33) == null)
                               
                                        {
                                             strCantidad = "";
                                            xls.SetCellValue(line, intLineaError, "Es necesaria la Cantidad Solicitada");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strCantidad = xls.GetCellValue(line, 33).ToString();
                                            
                                        }



                                        // Column 34 goes to @ImpSal_Tarima; like the address
                                        // fields, it depends on the reset at the top of the row.
                                        if (xls.GetCellValue(line, 34) != null)
                                        {
                                            strContenedor = xls.GetCellValue(line, 34).ToString();
                                        }



                                         // Lot is required, and the variable is cleared so no
                                         // earlier lot remains in it.
                                         if (xls.GetCellValue(line, 35) == null)
                                        {
                                           strLote = "";
                                           xls.SetCellValue(line, intLineaError, "El lote es un campo obligatorio");
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                        }
                                        else
                                        {
                                            strLote = xls.GetCellValue(line, 35).ToString();
                                            
                                        }






                                        // Columns 36 to 41 (series, factory series, kit series,
                                        // supplier, reception date and shipment incident) are
                                        // optional, and blank cells become NULL.
                                        if (xls.GetCellValue(line, 36) == null)
                                        {
                                           
                                            strSerie = "";

                                        }
                                        else
                                        {
                                            strSerie = xls.GetCellValue(line, 36).ToString();
                                        }

                                    
                                    
                                     

                              
                                        if (xls.GetCellValue(line, 37) == null)
                                        {
                                           
                                            strSerieFabrica = "";                                         }
                                        else
                                        {
                                            strSerieFabrica = xls.GetCellValue(line, 37).ToString();
                                        }



                                        if (xls.GetCellValue(line, 38) == null)
                                        {
                                            strSerieKit = "";
                                        }
                                        else
                                        {
                                            strSerieKit = xls.GetCellValue(line, 38).ToString();
                                        }




                                     

                                        if (xls.GetCellValue(line, 39) == null)
                                        {
                                      
                                            strProveedor = "";
                                        }
                                        else
                                        {
                                            strProveedor = xls.GetCellValue(line, 39).ToString();
                                        }



                                        if (xls.GetCellValue(line, 40) == null)
                                        {
                                          
                                            strFechaRecepcion = "";
                                        }
                                        else
                                        {
                                            strFechaRecepcion = xls.GetCellValue(line, 40).ToString();
                                        }



                                        if (xls.GetCellValue(line, 41) == null)
                                        {
                                          
                                            strIncidenciaOrdenEmbarque = "";
                                        }
                                        else
                                        {
                                            strIncidenciaOrdenEmbarque = xls.GetCellValue(line, 41).ToString();
                                        }

                                        // CorreoDestinatario is not a local. Unlike the other
                                        // fields it is always sent quoted, so a blank cell goes to
                                        // the procedure as an empty string instead of NULL.
                                        if (xls.GetCellValue(line, 42) == null)
                                        {

                                            CorreoDestinatario = "";
                                        }
                                        else
                                        {
                                            CorreoDestinatario = xls.GetCellValue(line, 42).ToString();
                                        }

                                        // Only rows with every required field reach the database.
                                        // Incomplete rows have already set error_tipo, so they
                                        // still block the final commit.
                                        if (error_tipo2 == 0)
                                        {

                                            // Each value is trimmed, has its single quotes doubled
                                            // and is wrapped in quotes, or becomes the literal
                                            // NULL when it is empty after trimming. For example,
                                            // an order value of " AB'12 " becomes @ImpSal_Pedido =
                                            // 'AB''12', and "  " becomes @ImpSal_Pedido = NULL.
                                            // The sheet row number and file name are always sent,
                                            // and the consumption query below reads rows back by
                                            // these two values.
                                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoAlmacen = " + (strServicioAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + strServicioAlmacen.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoDistribucion = " + (strServicioDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + strServicioDistribucion.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Almacen = " + (strClaveEntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + strClaveEntidadOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_AlmacenLDD = " + (strClaveEntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + strClaveEntidadDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Transportista = " + (strTransportista.ToString().Trim().Length == 0 ? "NULL" : "'" + strTransportista.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteOrigen = " + (strEntregaDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + strEntregaDireccionOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionOrigen = " + (strDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + strDireccionOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteDestino = " + (strEntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + strEntidadDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionDestino = " + (strEntregaDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + strEntregaDireccionDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Pais = " + (strPais.ToString().Trim().Length == 0 ? "NULL" : "'" + strPais.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Estado = " + (strEstado.ToString().Trim().Length == 0 ? "NULL" : "'" + strEstado.ToString().Trim().Replace("'", "''") + "'") + ", @ID_DelegacionMunicipio = " + (strDelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + strDelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Referencia = " + (strReferencia.ToString().Trim().Length == 0 ? "NULL" : "'" + strReferencia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Pedido = " + (strPedido.ToString().Trim().Length == 0 ? "NULL" : "'" + strPedido.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Guia = " + (strGuiaTransporte.ToString().Trim().Length == 0 ? "NULL" : "'" + strGuiaTransporte.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Colonia = " + (strColonia.ToString().Trim().Length == 0 ? "NULL" : "'" + strColonia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Calle = " + (strCalle.ToString().Trim().Length == 0 ? "NULL" : "'" + strCalle.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Numero = " + (strNumero.ToString().Trim().Length == 0 ? "NULL" : "'" + strNumero.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_CP = " + (strCP.ToString().Trim().Length == 0 ? "NULL" : "'" + strCP.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Telefono = " + (strTelefono.ToString().Trim().Length == 0 ? "NULL" : "'" + strTelefono.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Email = " + (strEmail.ToString().Trim().Length == 0 ? "NULL" : "'" + strEmail.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Contacto = " + (strContacto.ToString().Trim().Length == 0 ? "NULL" : "'" + strContacto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaEmbarque = " + (strFechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + strFechaEmbarque.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoInicio = " + (strFechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + strFechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoTermino = " + (strFechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + strFechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Observaciones = " + (strObservaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + strObservaciones.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Vehiculo = " + (strVehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + strVehiculo.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_ClaveProducto = " + (strClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + strClaveProducto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_PO = " + (strPO.ToString().Trim().Length == 0 ? "NULL" : "'" + strPO.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SalesOrder = " + (strSO.ToString().Trim().Length == 0 ? "NULL" : "'" + strSO.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Cantidad = " + (strCantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + strCantidad.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Tarima = " + (strContenedor.ToString().Trim().Length == 0 ? "NULL" : "'" + strContenedor.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Lote = " + (strLote.ToString().Trim().Length == 0 ? "NULL" : "'" + strLote.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Serie = " + (strSerie.ToString().Trim().Length == 0 ? "NULL" : "'" + strSerie.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieFabrica = " + (strSerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + strSerieFabrica.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieKit = " + (strSerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + strSerieKit.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Proveedor = " + (strProveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + strProveedor.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaRecepcion = " + (strFechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + strFechaRecepcion.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_LineaExcel = '" + line.ToString() + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "', @ID_IncidenciaOrdenEmbarque = " + (strIncidenciaOrdenEmbarque == null || strIncidenciaOrdenEmbarque.Trim().Length==0 ? "NULL" : "'" + strIncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" )+", @imp_CorreoDestinatario = '"+CorreoDestinatario.ToString().Trim().Replace("'", "''")+"'";

                                            
                                        // Runs the built call inside the shared transaction; the
                                        // first table of the result holds the row outcome.
                                        oDs = oData.GetData(cnn, transaction);

                                        if (oDs.Tables[0].Rows.Count > 0)
                                        {
                                            // The procedure's error column is compared as text, so
                                            // only a value whose string form is exactly "0" counts
                                            // as success.
                                            if (oDs.Tables[0].Rows[0]["error"].ToString() == "0")
                                            {
                                                xls.SetCellValue(line, intLineaError, "Datos Procesados");

                                        
                                            }
                                            else
                                            {
                                                // A rejected row keeps the procedure's
                                                // DescripcionError in its status cell and marks the
                                                // file as failed, but the loop goes on, so every row
                                                // still gets a status.
                                                xls.SetCellValue(line, intLineaError, "No se Procesaron los Datos:" + oDs.Tables[0].Rows[0]["DescripcionError"].ToString());
                                             
                                                error_tipo = 1;

                                            }

                                        }
                                        else
                                        {
                                            // An empty result is treated as a failure of this row
                                            // and of the file.
                                            xls.SetCellValue(line, intLineaError, "Error al procesar los datos");
                                           
                                            error_tipo = 1;
                                            error_tipo2 = 1;
                                      
                                        }



                                        
                                        }


                                    }


                                }

                                // Generation runs only if no row was incomplete or rejected;
                                // otherwise the staged rows are rolled back and row 1 says no
                                // outputs were made.
                                if (error_tipo == 0)
                                {

                                    // Asks for the outputs of every staged row of this file for
                                    // this user, still inside the same transaction; the user id
                                    // here is not trimmed, unlike in the per-row call.
                                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                    oDs = oData.GetData(cnn, transaction);

                                    // An empty result from the generation procedure leads to the
                                    // else branch below, which rolls everything back.
                                    if (oDs.Tables[0].Rows.Count > 0)
                                    {

                                        // After generation, any staged row of this file with a
                                        // non-null ImpSal_Consumo makes the whole file fail. The
                                        // WITH(NOLOCK) hint does not hide this transaction's own
                                        // rows, so the rows just written are visible here.
                                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                        DataSet oDs1 = oData.GetData(cnn, transaction);
                                        if (oDs1.Tables[0].Rows.Count > 0)
                                        {


                                            // Copies each consumption message back onto its sheet
                                            // row before the log is saved.
                                            foreach (DataRow dr1 in oDs1.Tables[0].Rows)
                                            {



                                                // ImpSal_LineaExcel is parsed as the target sheet
                                                // row. A value that is not an integer throws and
                                                // ends in the catch, which rolls back and writes the
                                                // exception to row 1.
                                                xls.SetCellValue(Int32.Parse(dr1["ImpSal_LineaExcel"].ToString().Trim()), intLineaError, dr1["ImpSal_Consumo"].ToString().Trim());




                                            }
                                            // One row with a consumption message is enough to roll
                                            // back every staged row and output of the file.
                                            transaction.Rollback();
                                            cnn.Close();
                                            xls.SetCellValue(1, intLineaError, "No se Genero las Salidas");
                                            xls.Save("c:\\tmp\\log_" + fileName);
                                            return false;
                                        }
                                        else
                                        {
                                            // No row has a consumption message. The summary is
                                            // written and the log saved before the commit, so if
                                            // the save throws, control reaches the catch while the
                                            // transaction is still open and it is rolled back.
                                            xls.SetCellValue(1, intLineaError, "Se generaron las Salidas");
                                            xls.Save("c:\\tmp\\log_" + fileName);
                                            transaction.Commit();
                                            // After closing, control falls through to the final
                                            // return true.
                                            cnn.Close();
                                        }


                                    }
                                    else
                                    {
                                        // The generation call returned no rows, so everything from
                                        // this file is rolled back.
                                        xls.SetCellValue(1, intLineaError, "No se generaron las salidas");
                                        xls.Save("c:\\tmp\\log_" + fileName);
                                        transaction.Rollback();
                                        cnn.Close();
                                        return false;
                                    }
                                }
                                else
                                {
                                    // At least one row failed; its message is already in column 50
                                    // of that row, so only the summary in row 1 is added here.
                                    transaction.Rollback();
                                    xls.SetCellValue(1, intLineaError, "No se Realizaron la salidas");
                                    xls.Save("c:\\tmp\\log_" + fileName);
                                    cnn.Close();
                                    return false;
                                }
                              
                            }
                            catch (Exception ex)
                            {
                     
                                // The exception text goes to row 1 column 50, and the last
                                // statement placed in oData.Sentencia goes to column 51, so the
                                // log shows which SQL call was being built or run when the failure
                                // occurred.
                                xls.SetCellValue(1, intLineaError, ex.ToString());
                                xls.SetCellValue(1, intLineaError + 1, oData.Sentencia.ToString());
                                transaction.Rollback();
                                cnn.Close();
                                // The log is saved after the rollback; if this save itself throws,
                                // the exception leaves the method.
                                xls.Save("c:\\tmp\\log_" + fileName);
                                return false;
                            }
                			
	}
	else
	{
                            // No upload: the unused transaction is rolled back and the connection
                            // closed.
                            transaction.Rollback();
                            cnn.Close();
                            return false;
	}
    // Reached only from the commit branch, because every other branch inside the upload path
    // returns false first.
    return true;
}


}
