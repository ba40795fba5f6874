/*
 * Imports outbound orders from an uploaded spreadsheet inside one database transaction and writes
 * a status log workbook next to the upload. The method saves the upload under c:\tmp and rejects a
 * file name already present in melvifen_importacionSal. It then walks the rows from row 2, checks
 * the required cells and calls sp_MELVIFEN_ImpSal once for each row that passed. If no row was
 * rejected, sp_MELVIFEN_GeneraImpSalida runs for the whole file, and any ImpSal_Consumo messages
 * it leaves decide between rollback and commit. Status messages go to column 50 of a log_ copy;
 * the method uses class members str_cnx, fileName, oData and CorreoDestinatario, and returns true
 * only when the transaction was committed.
 */
using System;
using System.Data;
using System.Web.UI;
using AjaxControlToolkit;

/// <summary>
///  Funciones de Importacion para Orden de Salida
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    //Orden De salida RALTEVIO TMP
	public bool OrdenSalidaRALTEVIO_PIP(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
	{   
        #region Declaracion de Variables

        // These locals hold one row's cell values and are declared outside the loop. A blank
        // optional cell resets its variable to "". A blank required cell keeps the previous row's
        // value, but that row is never sent because lb_error blocks the stored-procedure call.
        string ProcedimientoAlmacen = "", ProcedimientoDistribucion = "", ImpSal_Referencia = "", lo_ReferenciaCliente = "", ImpSal_Pedido = "", ImpSal_Guia = "";
        string ID_Almacen = "", ID_AlmacenLDD = "", ID_Transportista = "", ImpSal_Calle = "";
        string ID_EntidadNegocioClienteOrigen = "", ID_EntidadNegocioDireccionOrigen = "", ImpSal_Colonia = "";
        string ID_EntidadNegocioClienteDestino = "", ID_EntidadNegocioDireccionDestino = "", ImpSal_Numero = "";
        // lo_Columna14 receives column 14 of each row.
        string ID_Pais = "", ImpSal_CP = "", lo_Columna14 = "";
        string ID_Estado = "", ImpSal_Telefono = "";
        string ID_DelegacionMunicipio = "", ImpSal_Email = "", ImpSal_Contacto = "";
        // The date fields are kept as the cell value's ToString text. They are sent as quoted
        // strings without any conversion here.
        string ImpSal_FechaEmbarque = "", ImpSal_FechaCompromisoInicio = "", ImpSal_FechaCompromisoTermino = "", ImpSal_Observaciones = "";
        string ID_Vehiculo="", ImpSal_ClaveProducto = "", ImpSal_PO = "", ImpSal_SalesOrder = "";
        string ImpSal_Cantidad = "", ImpSal_Tarima = "";
        string ImpSal_Lote = "", ImpSal_Serie = "", ImpSal_SerieFabrica = "", ImpSal_SerieKit = "", ID_Proveedor = "";
        string ImpSal_FechaRecepcion = "";
        string ID_IncidenciaOrdenEmbarque= "";
        // Column 50 receives every status message: each row's result in that row's cell, and the
        // overall result in row 1. Column 51 is used only for the failing statement after an
        // exception.
        int columna = 50;
        // oDataSet is reused for each per-row stored-procedure result and then for the result of
        // the generation step.
        DataSet oDataSet = new DataSet();
        // Working directory for the upload. The bare file name is appended to it, so Archivo ends
        // up as c:\tmp\ plus the name.
        string Archivo = "c:\\tmp\\";
        #endregion
        // lb_error flags the current row and is cleared at the top of each loop pass. lb_ErrorGral
        // is never cleared once set, so one bad row blocks the generation step and the commit, and
        // it decides the return value.
        int lb_error = 0;
        int lb_ErrorGral = 0;

        // str_cnx is a class member, so the connection string built from the trimmed server and
        // entity names stays on the instance after this call.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection oConexion = new System.Data.SqlClient.SqlConnection(str_cnx);
        // The connection is opened and the transaction begun before the upload is checked. For
        // that reason every exit path, including the one with no file, ends the transaction with
        // Rollback or Commit and then closes the connection.
        oConexion.Open();
        // Every statement in this method runs on this one transaction. Whatever sp_MELVIFEN_ImpSal
        // and sp_MELVIFEN_GeneraImpSalida write persists only if the commit in the success branch
        // is reached.
        System.Data.IDbTransaction oTransaccion = oConexion.BeginTransaction();
            
            // Without an uploaded file the method writes no log and returns false.
            if (fuLEnt.HasFile)// si se cargo el archivo
            {
                // Only the bare file name is kept, because GetFileName drops any client-side path.
                // That name serves as the disk name, the duplicate-check key, the @ImpSal_Archivo
                // value and the key of the final ImpSal_Consumo query, so these four steps all
                // refer to the same import.
                fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                Archivo += fileName;
                // The upload is written to disk before the duplicate check. Even a rejected file
                // is reopened from this path so that its log can be written.
                fuLEnt.SaveAs(Archivo);

                // One workbook object is used throughout: it is read row by row and also receives
                // every status message before being saved as the log copy.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);
                /*1. Validar que el nombre del archivo no se alla procesado anteriormente*/
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                // oData.GetData runs the statement held in oData.Sentencia on this connection and
                // transaction. Any row returned means an earlier import already used this file
                // name.
                System.Data.DataSet DSarchivo = oData.GetData(oConexion,oTransaccion);
                // Duplicate names are rejected before any row is read, so no stored procedure runs
                // for them.
                if (DSarchivo.Tables[0].Rows.Count > 0)
                {
                    // The rejection is reported in row 1, column 50, of a log copy. The uploaded
                    // workbook itself is not saved back.
                    xls.Open("c:\\tmp\\" + fileName);
                    xls.SetCellValue(1, columna, "Anteriormente ya fue procesado este archivo");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    // Only a select has run so far, but the transaction must still be ended before
                    // the connection is closed.
                    oTransaccion.Rollback();
                    oConexion.Close();
                    return false;
                }
                else
                {
                    // The try block covers the row reading and every database call after the
                    // duplicate check. The upload save and the duplicate check lie outside it.
                    try
                    {
                        xls.Open("c:\\tmp\\" + fileName);
                        // Reading starts at row 2. Row 1 only receives the overall message in
                        // column 50.
                        int i = 2;
                        // lv_contador counts consecutive rows whose column 1 is empty. Any
                        // non-empty cell read on a row resets it to 0.
                        int lv_contador = 0;
                        // The loop stops at the sheet's RowCount or earlier on a long run of blank
                        // rows, whichever comes first.
                        while (i <= xls.RowCount)
                        {
                            // Reset for each row, so that a missing field on one row does not
                            // block the stored-procedure call for the next row.
                            lb_error = 0;
                            // A blank column 1 marks the whole row as blank and skips all reading.
                            // Example: after a data row the counter is 0, ten blank rows raise it
                            // to 10, and the eleventh blank row hits the break. Up to ten blank
                            // rows can therefore sit between data rows.
                            if (xls.GetCellValue(i, 1) == null)
                            {
                                if (lv_contador == 10)
                                    break;
                                else
                                    lv_contador++;
                            }

                            else {
                                //1. ProcedimientoAlmacen
                                if (xls.GetCellValue(i, 1) != null)
                                {
                                    // Column 1 is known to be non-empty here, because blank rows
                                    // took the branch above.
                                    ProcedimientoAlmacen = xls.GetCellValue(i, 1).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesario la Clave de Servicio de Almacen");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //2. Procedimiento Distribucion
                                if (xls.GetCellValue(i, 2) != null)
                                {
                                    // Optional fields are reset to "" when blank, and "" is later
                                    // sent as NULL.
                                    ProcedimientoDistribucion = xls.GetCellValue(i, 2).ToString();
                                    lv_contador = 0;
                                }
                                else { ProcedimientoDistribucion = ""; }

                                //3. Referencia 
                                if (xls.GetCellValue(i, 3) != null)
                                {
                                    // A cell holding only spaces passes this null check. It is
                                    // still sent as NULL later, because every value is trimmed
                                    // before the empty test.
                                    ImpSal_Referencia = xls.GetCellValue(i, 3).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    // The required columns are 1, 3, 6, 10, 11, 12, 13, 26, 27,
                                    // 30, 33 and 35. Each missing one writes its message into the
                                    // same column 50 cell, so only the last message remains. For
                                    // example, a row lacking both column 3 and column 30 shows
                                    // only the product-key message.
                                    xls.SetCellValue(i, columna, "Es necesario el numero de Referencia");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;

                                }

                                //4. Pedido
                                if (xls.GetCellValue(i, 4) != null)
                                {
                                    ImpSal_Pedido = xls.GetCellValue(i, 4).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Pedido = ""; }

                                //5. ReferenciaCliente
                                if (xls.GetCellValue(i, 5) != null)
                                {
                                    lo_ReferenciaCliente = xls.GetCellValue(i, 5).ToString();
                                    lv_contador = 0;
                                }
                                else { lo_ReferenciaCliente = ""; }

                                //6. ID_Almacen
                                if (xls.GetCellValue(i, 6) != null)
                                {
                                    // Column 6, the origin warehouse, is required, while column 7
                                    // is optional.
                                    ID_Almacen = xls.GetCellValue(i, 6).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesario la clave de Almacen de Origen");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //7. ID_AlmacenLDD
                                if (xls.GetCellValue(i, 7) != null)
                                {
                                    ID_AlmacenLDD = xls.GetCellValue(i, 7).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_AlmacenLDD = ""; }

                                //8. ID_Transportista
                                if (xls.GetCellValue(i, 8) != null)
                                {
                                    // Carrier and tracking values in columns 8 and 9 are optional
                                    // and are sent as NULL when blank.
                                    ID_Transportista = xls.GetCellValue(i, 8).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_Transportista = ""; }

                                //9. Guia
                                if (xls.GetCellValue(i, 9) != null)
                                {
                                    ImpSal_Guia = xls.GetCellValue(i, 9).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Guia = ""; }

                                //10. ID_EntidadNegocioClienteOrigen
                                if (xls.GetCellValue(i, 10) != null)
                                {
                                    // Columns 10 through 13 are all required: origin and
                                    // destination entities, each with its address key.
                                    ID_EntidadNegocioClienteOrigen = xls.GetCellValue(i, 10).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesario la Entidad Origen");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }

                                //11. ID_EntidadNegocioDireccionOrigen
                                if (xls.GetCellValue(i, 11) != null)
                                {
                                    ID_EntidadNegocioDireccionOrigen = xls.GetCellValue(i, 11).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    // Columns 11 and 13 use the same message text, so the log
                                    // alone does not show which of the two was blank.
                                    xls.SetCellValue(i, columna, "Es necesaria la Clave de Direccion de Entrega");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //12. ID_EntidadNegocioClienteDestino
                                if (xls.GetCellValue(i, 12) != null)
                                {
                                    ID_EntidadNegocioClienteDestino = xls.GetCellValue(i, 12).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesario la Entidad Destino");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //13. ID_EntidadNegocioDireccionDestino
                                if (xls.GetCellValue(i, 13) != null)
                                {
                                    ID_EntidadNegocioDireccionDestino = xls.GetCellValue(i, 13).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesaria la Clave de Direccion de Entrega");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //14
                                if (xls.GetCellValue(i, 14) != null)
                                {
                                    lo_Columna14 = xls.GetCellValue(i, 14).ToString();
                                    lv_contador = 0;
                                }
                                else { lo_Columna14 = ""; }

                                //15. ID_Pais
                                if (xls.GetCellValue(i, 15) != null)
                                {
                                    // The address and contact columns 15 through 24 are all
                                    // optional. Each is reset to "" when blank, so a row never
                                    // inherits them from the row above.
                                    ID_Pais = xls.GetCellValue(i, 15).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_Pais = ""; }

                                //16. ID_Estado
                                if (xls.GetCellValue(i, 16) != null)
                                {
                                    ID_Estado = xls.GetCellValue(i, 16).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_Estado = ""; }

                                //17. ID_DelegacionMunicipio
                                if (xls.GetCellValue(i, 17) != null)
                                {
                                    ID_DelegacionMunicipio = xls.GetCellValue(i, 17).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_DelegacionMunicipio = ""; }

                                //18 ImpSal_Colonia
                                if (xls.GetCellValue(i, 18) != null)
                                {
                                    ImpSal_Colonia = xls.GetCellValue(i, 18).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Colonia = ""; }

                                //19 ImpSal_CP
                                if (xls.GetCellValue(i, 19) != null)
                                {
                                    ImpSal_CP = xls.GetCellValue(i, 19).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_CP = ""; }

                                //20 ImpSal_Calle
                                if (xls.GetCellValue(i, 20) != null)
                                {
                                    ImpSal_Calle = xls.GetCellValue(i, 20).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Calle = ""; }

                                //21 ImpSal_Numero
                                if (xls.GetCellValue(i, 21) != null)
                                {
                                    ImpSal_Numero = xls.GetCellValue(i, 21).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Numero = ""; }

                                //22 ImpSal_Telefono
                                if (xls.GetCellValue(i, 22) != null)
                                {
                                    ImpSal_Telefono = xls.GetCellValue(i, 22).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Telefono = ""; }

                                //23 ImpSal_Email
                                if (xls.GetCellValue(i, 23) != null)
                                {
                                    ImpSal_Email = xls.GetCellValue(i, 23).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Email = ""; }

                                //24 ImpSal_Contacto
                                if (xls.GetCellValue(i, 24) != null)
                                {
                                    ImpSal_Contacto = xls.GetCellValue(i, 24).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Contacto = ""; }

                                //25 ImpSal_FechaEmbarque
                                if (xls.GetCellValue(i, 25) != null)
                                {
                                    // The shipment date in column 25 is optional, unlike the two
                                    // commitment dates that follow.
                                    ImpSal_FechaEmbarque = xls.GetCellValue(i, 25).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_FechaEmbarque = ""; }

                                //26 ImpSal_FechaCompromisoInicio
                                if (xls.GetCellValue(i, 26) != null)
                                {
                                    ImpSal_FechaCompromisoInicio = xls.GetCellValue(i, 26).ToString();
                                    lv_contador = 0;
                                }
                                else {
                                    // Both commitment dates, in columns 26 and 27, are required.
                                    xls.SetCellValue(i, columna, "Es necesaria la Fecha Compromiso Inicio");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //27 ImpSal_FechaCompromisoTermino
                                if (xls.GetCellValue(i, 27) != null)
                                {
                                    ImpSal_FechaCompromisoTermino = xls.GetCellValue(i, 27).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesaria  la Fecha Compromiso termino");
                                    ImpSal_FechaCompromisoTermino = "";
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }


                                //28 ImpSal_Observaciones
                                if (xls.GetCellValue(i, 28) != null)
                                {
                                    ImpSal_Observaciones = xls.GetCellValue(i, 28).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Observaciones = ""; }

                                //29 ID_Vehiculo
                                if (xls.GetCellValue(i, 29) != null)
                                {
                                    // Column 29 fills the vehicle key; blank means NULL.
                                    ID_Vehiculo = xls.GetCellValue(i, 29).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_Vehiculo = ""; }


                                //30 ImpSal_ClaveProducto
                                if (xls.GetCellValue(i, 30) != null)
                                {
                                    // The product key in column 30 is required.
                                    ImpSal_ClaveProducto = xls.GetCellValue(i, 30).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    xls.SetCellValue(i, columna, "Es necesaria la Clave de Producto");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }

                                //31 ImpSal_PO
                                if (xls.GetCellValue(i, 31) != null)
                                {
                                    ImpSal_PO = xls.GetCellValue(i, 31).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_PO = ""; }

                                //32 ImpSal_SalesOrder
                                if (xls.GetCellValue(i, 32) != null)
                                {
                                    ImpSal_SalesOrder = xls.GetCellValue(i, 32).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_SalesOrder = ""; }

                                //33 ImpSal_Cantidad
                                if (xls.GetCellValue(i, 33) != null)
                                {
                                    // Quantity is sent as quoted text like the other values. No
                                    // numeric check is done here.
                                    ImpSal_Cantidad = xls.GetCellValue(i, 33).ToString();
                                    lv_contador = 0;
                                }
                                else {
                                    xls.SetCellValue(i, columna, "Es necesaria la Cantidad Solicitada");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }
                                //34 ImpSal_Tarima
                                if (xls.GetCellValue(i, 34) != null)
                                {
                                    // The pallet column is optional.
                                    ImpSal_Tarima = xls.GetCellValue(i, 34).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Tarima = ""; }

                                //35 ImpSal_Lote
                                if (xls.GetCellValue(i, 35) != null)
                                {
                                    ImpSal_Lote = xls.GetCellValue(i, 35).ToString();
                                    lv_contador = 0;
                                }
                                else
                                {
                                    // The lot in column 35 is required, even though the serial
                                    // columns 36 to 38 are optional.
                                    ImpSal_Lote = "";
                                    xls.SetCellValue(i, columna, "El lote es un campo obligatorio");
                                    lb_error = 1;
                                    lb_ErrorGral = 1;
                                }

                                //36 ImpSal_Serie
                                if (xls.GetCellValue(i, 36) != null)
                                {
                                    ImpSal_Serie = xls.GetCellValue(i, 36).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_Serie = ""; }

                                //37 ImpSal_SerieFabrica
                                if (xls.GetCellValue(i, 37) != null)
                                {
                                    ImpSal_SerieFabrica = xls.GetCellValue(i, 37).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_SerieFabrica = ""; }

                                //38 ImpSal_SerieKit
                                if (xls.GetCellValue(i, 38) != null)
                                {
                                    ImpSal_SerieKit = xls.GetCellValue(i, 38).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_SerieKit = ""; }


                                //39 ID_Proveedor
                                if (xls.GetCellValue(i, 39) != null)
                                {
                                    // Supplier, reception date and incident key in columns 39 to
                                    // 41 are optional and become NULL when blank.
                                    ID_Proveedor = xls.GetCellValue(i, 39).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_Proveedor = ""; }


                                //40 ImpSal_FechaRecepcion
                                if (xls.GetCellValue(i, 40) != null)
                                {
                                    ImpSal_FechaRecepcion = xls.GetCellValue(i, 40).ToString();
                                    lv_contador = 0;
                                }
                                else { ImpSal_FechaRecepcion = ""; }

                                //41 ID_IncidenciaOrdenEmbarque
                                if (xls.GetCellValue(i, 41) != null)
                                {
                                    ID_IncidenciaOrdenEmbarque = xls.GetCellValue(i, 41).ToString();
                                    lv_contador = 0;
                                }
                                else { ID_IncidenciaOrdenEmbarque = ""; }

                                //42 CorreoDestinatario
                                CorreoDestinatario = xls.GetCellValue(i, 42) != null ? xls.GetCellValue(i, 42).ToString() : "";

                                // Only rows that passed every required-field check are sent. A
                                // rejected row still sets lb_ErrorGral, so later valid rows are
                                // still sent and get a status, but the whole file is rolled back
                                // at the end.
                                if (lb_error == 0)
                                {
                                    // Every value is trimmed; an empty result becomes NULL, and
                                    // anything else is wrapped in single quotes with each embedded
                                    // quote doubled. For example, " O'Neil " becomes 'O''Neil' and
                                    // "  " becomes NULL. @ImpSal_LineaExcel carries the sheet row
                                    // number i. @imp_CorreoDestinatario is always sent quoted, as
                                    // '' when blank, and never as NULL.
                                    oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + "@ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Almacen = " + (ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Almacen.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_AlmacenLDD = " + (ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_AlmacenLDD.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Transportista = " + (ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Transportista.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_EntidadNegocioClienteOrigen = " + (ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioClienteOrigen.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_EntidadNegocioDireccionOrigen = " + (ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioDireccionOrigen.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_EntidadNegocioClienteDestino = " + (ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioClienteDestino.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_EntidadNegocioDireccionDestino = " + (ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_EntidadNegocioDireccionDestino.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Pais = " + (ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Pais.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Estado = " + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Estado.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Referencia = " + (ImpSal_Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Referencia.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Pedido = " + (ImpSal_Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Pedido.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Guia = " + (ImpSal_Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Guia.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Colonia = " + (ImpSal_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Colonia.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Calle = " + (ImpSal_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Calle.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Numero = " + (ImpSal_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Numero.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_CP = " + (ImpSal_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_CP.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Telefono = " + (ImpSal_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Telefono.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Email = " + (ImpSal_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Email.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Contacto = " + (ImpSal_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Contacto.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_FechaEmbarque = " + (ImpSal_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_FechaCompromisoInicio = " + (ImpSal_FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_FechaCompromisoTermino = " + (ImpSal_FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Observaciones = " + (ImpSal_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Observaciones.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Vehiculo = " + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Vehiculo.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_ClaveProducto = " + (ImpSal_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_ClaveProducto.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_PO = " + (ImpSal_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_PO.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_SalesOrder = " + (ImpSal_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SalesOrder.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Cantidad = " + (ImpSal_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Cantidad.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Tarima = " + (ImpSal_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Tarima.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Lote = " + (ImpSal_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Lote.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_Serie = " + (ImpSal_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_Serie.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_SerieFabrica = " + (ImpSal_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SerieFabrica.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_SerieKit = " + (ImpSal_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_SerieKit.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ID_Proveedor  = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Proveedor.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_FechaRecepcion = " + (ImpSal_FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + ImpSal_FechaRecepcion.ToString().Trim().Replace("'", "''") + "'") +
                                        ", @ImpSal_LineaExcel = '" + i.ToString() + "', " +
                                        "@ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "', " +
                                        "@ID_IncidenciaOrdenEmbarque = " + (ID_IncidenciaOrdenEmbarque != null && ID_IncidenciaOrdenEmbarque.Trim().Length > 0 ? "'" + ID_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" : "NULL") +
                                        ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

                                    // Only the first row of the first result table is read as the
                                    // row's outcome.
                                    oDataSet = oData.GetData(oConexion,oTransaccion);
                                    if (oDataSet.Tables[0].Rows.Count > 0)
                                    {
                                        // An error column equal to "0" means the row was accepted.
                                        // Any other value is reported together with
                                        // DescripcionError.
                                        if (oDataSet.Tables[0].Rows[0]["error"].ToString() == "0")
                                        {
                                            xls.SetCellValue(i, columna, "Datos Procesados");
                                        }
                                        else
                                        {
                                            xls.SetCellValue(i, columna, "No se Procesaron los Datos:" + oDataSet.Tables[0].Rows[0]["DescripcionError"].ToString());
                                            // This marks the file as failed but leaves lb_error
                                            // alone, because the row is already finished.
                                            lb_ErrorGral = 1;
                                        }
                                    }
                                    else
                                    {
                                        // An empty result set is treated as a failure of the row.
                                        xls.SetCellValue(i, columna, "Error al procesar los datos");
                                        lb_ErrorGral = 1;
                                        lb_error = 1;
                                    }
                                }

                            }
                            // i advances on every path, blank rows included, so the loop always
                            // moves forward.
                            i++;
                        }//WHILE

                        // Generation runs only when no row was rejected, whether by a missing
                        // field or by sp_MELVIFEN_ImpSal.
                        if (lb_ErrorGral == 0)
                        {
                            // IDPersona is placed unquoted and the file name quoted. The result of
                            // this call matters only by whether it returns any rows.
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            oDataSet = oData.GetData(oConexion,oTransaccion);
                            // An empty first table from generation is reported in the branch below
                            // and rolled back.
                            if (oDataSet.Tables[0].Rows.Count > 0)
                            {
                                // Reads the rows of this file whose ImpSal_Consumo is set. Any
                                // such row is treated as a failure of the whole file.
                                oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                System.Data.DataSet Datos_error = oData.GetData(oConexion,oTransaccion);
                                if (Datos_error.Tables[0].Rows.Count > 0)
                                {
                                    foreach (System.Data.DataRow dr in Datos_error.Tables[0].Rows)
                                    {
                                        // ImpSal_LineaExcel holds the sheet row number sent
                                        // earlier, so each message lands back on the row it came
                                        // from. int.Parse throws if the stored value is not
                                        // numeric, which sends control to the catch below.
                                        xls.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), columna, dr["ImpSal_Consumo"].ToString().Trim());
                                    }
                                    // Rollback undoes every write of this run, the per-row calls
                                    // included.
                                    oTransaccion.Rollback();
                                    oConexion.Close();
                                    lb_ErrorGral = 1;
                                    // Row 1 gets the overall failure only after the per-row
                                    // messages, so the log shows both.
                                    xls.SetCellValue(1, columna, "No se Genero las Salidas");
                                    xls.Save("c:\\tmp\\log_" + fileName);
                                }
                                else
                                {
                                    // This is the only path that commits. The log is saved just
                                    // before the commit.
                                    xls.SetCellValue(1, columna, "Se generaron las Salidas");
                                    
                                    xls.Save("c:\\tmp\\log_" + fileName);
                                    oTransaccion.Commit();
                                    oConexion.Close();
                                }
                            }
                            else
                            {
                                // Generation returned no rows, so the file counts as failed and
                                // nothing is kept.
                                xls.SetCellValue(1, columna, "No se generaron las salidas");
                                lb_ErrorGral = 1;
                                xls.Save("c:\\tmp\\log_" + fileName);
                                oTransaccion.Rollback();
                                oConexion.Close();
                            }
                        }
                        else
                        {
                            // At least one row failed, so nothing of this import is kept. The log
                            // still shows each row's status.
                            oTransaccion.Rollback();
                            xls.SetCellValue(1, columna, "No se Realizaron la salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            oConexion.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text goes to row 1, column 50. The statement most recently
                        // assigned to oData.Sentencia goes to column 51.
                        xls.SetCellValue(1, columna, ex.ToString());
                        xls.SetCellValue(1, (columna + 1), oData.Sentencia.ToString());
                        // The transaction is rolled back before the log is saved, so the database
                        // is released even if saving the log fails.
                        oTransaccion.Rollback();
                        oConexion.Close();
                        xls.Save("c:\\tmp\\log_" + fileName);
                        return false;
                    }
                }
            }
            else
            {
                // No upload: the transaction opened above is still ended and the connection
                // closed.
                oTransaccion.Rollback();
                oConexion.Close();
                return false;
            }
            // lb_ErrorGral is 0 here only after the commit, so true means the file's outputs were
            // generated and committed.
            return lb_ErrorGral == 0;
	}
}
