/*
 * Imports a spreadsheet of outbound orders and turns it into warehouse exits inside a single
 * database transaction. The upload is saved to a temp folder and rejected if its file name was
 * already imported. It is then read row by row from row 2: each row's required cells are checked,
 * and valid rows go to an import procedure along with their sheet line and file name. Only when no
 * row failed does a second procedure generate the exits, after which rows flagged by the database
 * are written back and decide between commit and rollback. Every outcome except a missing file
 * leaves a log copy of the sheet, with messages in column 50.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Importa las órdenes de salida desde el archivo de Excel y genera las salidas
    /// </summary>
    /// <returns>bool</returns>
    public bool OrdenSalidaRALTEVIO_JH(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // Row values are declared once and reused for every row. Optional cells are reassigned on
        // each row, and a missing required cell blocks the call, so a stale value from an earlier
        // row never reaches the procedure.
        string vClaveAlmacen = "";
        string vReferencia = "";
        string vEntidadNegocioClienteOrigen = "";
        string vEntidadNegocioDireccionOrigen = "";
        string vEntidadNegocioClienteDestino = "";
        string vEntidadNegocioDireccionDestino = "";
        string vProductoClave = "";
        string vCantidad = "";
        string vLote = "";
        string vObservaciones = "";
        string vFechaEmbarque = "";
        string vCampo1 = ""; string vCampo2 = ""; string vCampo4 = "";

        string vGuia = ""; string vPedido = "";
        string vClaveAlmacenDestino = "";
        string vPais = ""; string vEstado = ""; string vDelegacionMunicipio = "";
        string vFechaCompromisoEntrega = ""; string vFechaCompromisoTermino = "";

        string vContacto = "";
        string vColonia = "";
        string vCalle = "";
        string vNumero = "";
        string vCP = "";
        string vTelefono = "";
        string vEmail = "";

        string vIncidencia = "";

        string vTransportista = ""; string vNumSerieGenerado = "";
        string vVehiculo = "";
        string vSerieFabrica = "", vSerieKit = "";
        string vProveedor = "";
        string vFechaRecepcion = "";
        string vProcedimientoAlmacen = ""; string vProcedimientoDistribucion = "";

        // Column index where each row's status message is written. Row 1 of this column holds the
        // overall result, and in the exception path the next column, 51, receives the last SQL
        // text.
        int out_valido = 50;
        // Holds the result of whichever procedure ran last: first the per-row call, then the
        // generation step.
        DataSet ds_Proceso = new DataSet();
        // Uploads are stored directly in this folder under their client file name, and the log
        // copy goes beside them with a log_ prefix.
        string str_pathBaseNormal = "c:\\tmp\\";

        // Set to 1 by any row error, whether a missing required cell or a failed procedure call,
        // and never cleared. One bad row anywhere therefore stops the generation of every exit.
        int downl;
        // Counts consecutive rows whose first column is empty; this is how the end of the data is
        // detected.
        int conterface = 0;

        // Error flag for the current row only. It is reset at the top of each iteration and
        // decides whether that row is sent to the database.
        int errorDatosEnc;
        errorDatosEnc = 0;
        downl = 0;
        // str_cnx, like fileName, oData and CorreoDestinatario, is not declared in this method, so
        // these values live on the instance and keep their last value after it returns.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        // One connection and one transaction serve the whole import. Every query below passes
        // both, so the per-row inserts, the generation step and the final checks either commit
        // together or roll back together.
        IDbConnection conexion = new SqlConnection(str_cnx); conexion.Open(); IDbTransaction transaccion = conexion.BeginTransaction();
        // Without an uploaded file the transaction is rolled back at once and no log is written.
        if (fuLEnt.HasFile == true)
        {
            // GetFileName drops any directory part sent with the upload, so only the bare name is
            // used. That name is the key for the duplicate check, for the rows stored in the
            // import table and for the log file.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            str_pathBaseNormal = str_pathBaseNormal + fileName;
            // The upload is saved before the duplicate check, so a repeated upload replaces the
            // stored copy of the earlier file with the same name before it is rejected.
            fuLEnt.SaveAs(str_pathBaseNormal);
            ExcelFile xls = new XlsFile(true);
            // A file name already present in the import table means this upload was processed
            // before, so nothing is imported. Quote doubling turns a name such as plan'A.xlsx into
            // plan''A.xlsx inside the SQL literal.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet Imporx = oData.GetData(conexion, transaccion);

            if (Imporx.Tables[0].Rows.Count > 0)
            {
                // The rejection is reported in row 1 of the status column and saved as the log
                // copy before returning.
                xls.Open("c:\\tmp\\" + fileName);
                xls.SetCellValue(1, out_valido, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                transaccion.Rollback();
                conexion.Close();
                return false;
            }

            try
            {


                // Row 1 is treated as the header, so data starts at row 2 and row 1 stays free for
                // the overall status message.
                xls.Open("c:\\tmp\\" + fileName);
                // RowCount is the number of used rows in the active sheet, so the loop can end
                // there before ten blank rows are seen.
                int row = 2; while (row <= xls.RowCount)
                {
                    errorDatosEnc = 0;
                    // A row is judged blank by column 1 alone; such a row is skipped even when its
                    // other cells hold data.
                    if (xls.GetCellValue(row, 1) == null)
                    {
                        // The counter is tested before it is raised, so ten consecutive blank rows
                        // are tolerated and the eleventh ends the loop. For example, with data in
                        // rows 2 to 5 and blanks from row 6, rows 6 to 15 raise the counter to 10
                        // and the loop stops at row 16.
                        if (conterface == 10) { break; }
                        conterface = conterface + 1;
                    }
                    else
                    {

                        // Columns are read by fixed position, and columns 5 and 14 are not read.
                        // Every optional cell falls back to an empty string, which becomes NULL in
                        // the procedure call.
                        vProcedimientoAlmacen = xls.GetCellValue(row, 1) != null ? xls.GetCellValue(row, 1).ToString() : "";
                        // Any non-blank row resets the blank-row counter, so gaps of up to ten
                        // rows inside the data do not end the import.
                        conterface = 0;
                        vProcedimientoDistribucion = xls.GetCellValue(row, 2) != null ? xls.GetCellValue(row, 2).ToString() : "";
                        if (xls.GetCellValue(row, 3) != null)
                        {
                            vReferencia = xls.GetCellValue(row, 3).ToString();
                        }
                        else
                        {
                            // Each missing required cell writes into the same status cell of the
                            // row, so only the last such message survives. A row missing both the
                            // reference in column 3 and the product in column 30 ends up showing
                            // only the product message.
                            xls.SetCellValue(row, out_valido, "Es necesario el numero de Referencia");
                            // Marks both the row and the whole file as failed: the row will not be
                            // sent, and the generation step will be skipped.
                            downl = 1; errorDatosEnc = 1;
                        }
                        vPedido = xls.GetCellValue(row, 4) != null ? xls.GetCellValue(row, 4).ToString() : "";
                        if (xls.GetCellValue(row, 6) != null)
                        {
                            vClaveAlmacen = xls.GetCellValue(row, 6).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesario la clave de Almacen de Origen");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vClaveAlmacenDestino = xls.GetCellValue(row, 7) != null ? xls.GetCellValue(row, 7).ToString() : "";
                        vTransportista = xls.GetCellValue(row, 8) != null ? xls.GetCellValue(row, 8).ToString() : "";
                        vGuia = xls.GetCellValue(row, 9) != null ? xls.GetCellValue(row, 9).ToString() : "";
                        if (xls.GetCellValue(row, 10) != null)
                        {
                            vEntidadNegocioClienteOrigen = xls.GetCellValue(row, 10).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesario la Entidad Origen");
                            downl = 1; errorDatosEnc = 1;
                        }
                        if (xls.GetCellValue(row, 11) != null)
                        {
                            vEntidadNegocioDireccionOrigen = xls.GetCellValue(row, 11).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesaria la Clave de Direccion de Entrega");
                            downl = 1; errorDatosEnc = 1;
                        }
                        if (xls.GetCellValue(row, 12) != null)
                        {
                            vEntidadNegocioClienteDestino = xls.GetCellValue(row, 12).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesario la Entidad Destino");
                            downl = 1; errorDatosEnc = 1;
                        }
                        if (xls.GetCellValue(row, 13) != null)
                        {
                            vEntidadNegocioDireccionDestino = xls.GetCellValue(row, 13).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesaria la Clave de Direccion de Entrega");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vPais = xls.GetCellValue(row, 15) != null ? xls.GetCellValue(row, 15).ToString() : "";
                        vEstado = xls.GetCellValue(row, 16) != null ? xls.GetCellValue(row, 16).ToString() : "";
                        vDelegacionMunicipio = xls.GetCellValue(row, 17) != null ? xls.GetCellValue(row, 17).ToString() : "";
                        vColonia = xls.GetCellValue(row, 18) != null ? xls.GetCellValue(row, 18).ToString() : "";
                        vCP = xls.GetCellValue(row, 19) != null ? xls.GetCellValue(row, 19).ToString() : "";
                        vCalle = xls.GetCellValue(row, 20) != null ? xls.GetCellValue(row, 20).ToString() : "";
                        vNumero = xls.GetCellValue(row, 21) != null ? xls.GetCellValue(row, 21).ToString() : "";
                        vTelefono = xls.GetCellValue(row, 22) != null ? xls.GetCellValue(row, 22).ToString() : "";
                        vEmail = xls.GetCellValue(row, 23) != null ? xls.GetCellValue(row, 23).ToString() : "";
                        vContacto = xls.GetCellValue(row, 24) != null ? xls.GetCellValue(row, 24).ToString() : "";
                        vFechaEmbarque = xls.GetCellValue(row, 25) != null ? xls.GetCellValue(row, 25).ToString() : "";
                        if (xls.GetCellValue(row, 26) != null)
                        {
                            vFechaCompromisoEntrega = xls.GetCellValue(row, 26).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesaria la Fecha Compromiso Inicio");
                            downl = 1; errorDatosEnc = 1;
                        }
                        if (xls.GetCellValue(row, 27) != null)
                        {
                            vFechaCompromisoTermino = xls.GetCellValue(row, 27).ToString();
                        }
                        else
                        {
                            // Cleared here, as the lot is below, but the row is not sent anyway
                            // because its error flag is set.
                            vFechaCompromisoTermino = "";
                            xls.SetCellValue(row, out_valido, "Es necesaria  la Fecha Compromiso termino");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vObservaciones = xls.GetCellValue(row, 28) != null ? xls.GetCellValue(row, 28).ToString() : "";
                        vVehiculo = xls.GetCellValue(row, 29) != null ? xls.GetCellValue(row, 29).ToString() : "";
                        if (xls.GetCellValue(row, 30) != null)
                        {
                            vProductoClave = xls.GetCellValue(row, 30).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesaria la Clave de Producto");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vCampo1 = xls.GetCellValue(row, 31) != null ? xls.GetCellValue(row, 31).ToString() : "";
                        vCampo2 = xls.GetCellValue(row, 32) != null ? xls.GetCellValue(row, 32).ToString() : "";
                        if (xls.GetCellValue(row, 33) != null)
                        {
                            // The quantity is kept as text; no numeric check is made here before
                            // it is passed on.
                            vCantidad = xls.GetCellValue(row, 33).ToString();
                        }
                        else
                        {
                            xls.SetCellValue(row, out_valido, "Es necesaria la Cantidad Solicitada");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vCampo4 = xls.GetCellValue(row, 34) != null ? xls.GetCellValue(row, 34).ToString() : "";
                        if (xls.GetCellValue(row, 35) != null)
                        {
                            vLote = xls.GetCellValue(row, 35).ToString();
                        }
                        else
                        {
                            vLote = "";
                            xls.SetCellValue(row, out_valido, "El lote es un campo obligatorio");
                            downl = 1; errorDatosEnc = 1;
                        }
                        vNumSerieGenerado = xls.GetCellValue(row, 36) != null ? xls.GetCellValue(row, 36).ToString() : "";
                        vSerieFabrica = xls.GetCellValue(row, 37) != null ? xls.GetCellValue(row, 37).ToString() : "";
                        vSerieKit = xls.GetCellValue(row, 38) != null ? xls.GetCellValue(row, 38).ToString() : "";
                        vProveedor = xls.GetCellValue(row, 39) != null ? xls.GetCellValue(row, 39).ToString() : "";
                        vFechaRecepcion = xls.GetCellValue(row, 40) != null ? xls.GetCellValue(row, 40).ToString() : "";
                        vIncidencia = xls.GetCellValue(row, 41) != null ? xls.GetCellValue(row, 41).ToString() : "";
                        // Column 42 is stored in a class member rather than a local; after the
                        // loop it holds the value from the last non-blank row.
                        CorreoDestinatario = xls.GetCellValue(row, 42) != null ? xls.GetCellValue(row, 42).ToString() : "";

                        // Only rows with every required cell present reach the database. For the
                        // others, the missing-cell message stays in the status column.
                        if (errorDatosEnc == 0)
                        {


                            // Each value is trimmed; an empty value becomes the literal NULL, and
                            // any other is wrapped in single quotes with embedded quotes doubled.
                            // For example, the cell " A'7 " becomes 'A''7', and a blank transport
                            // cell becomes @ID_Transportista = NULL. The sheet row number and file
                            // name are sent too, so stored rows can later be mapped back to their
                            // line in the log. The recipient address is always quoted, so an empty
                            // cell is sent as '' rather than NULL.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal "
                          + "@ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ProcedimientoAlmacen = " + (vProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + vProcedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ProcedimientoDistribucion = " + (vProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + vProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Almacen = " + (vClaveAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + vClaveAlmacen.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_AlmacenLDD = " + (vClaveAlmacenDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + vClaveAlmacenDestino.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Transportista = " + (vTransportista.ToString().Trim().Length == 0 ? "NULL" : "'" + vTransportista.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_EntidadNegocioClienteOrigen = " + (vEntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + vEntidadNegocioClienteOrigen.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_EntidadNegocioDireccionOrigen = " + (vEntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + vEntidadNegocioDireccionOrigen.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_EntidadNegocioClienteDestino = " + (vEntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + vEntidadNegocioClienteDestino.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_EntidadNegocioDireccionDestino = " + (vEntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + vEntidadNegocioDireccionDestino.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Pais = " + (vPais.ToString().Trim().Length == 0 ? "NULL" : "'" + vPais.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Estado = " + (vEstado.ToString().Trim().Length == 0 ? "NULL" : "'" + vEstado.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_DelegacionMunicipio = " + (vDelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + vDelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Referencia = " + (vReferencia.ToString().Trim().Length == 0 ? "NULL" : "'" + vReferencia.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Pedido = " + (vPedido.ToString().Trim().Length == 0 ? "NULL" : "'" + vPedido.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Guia = " + (vGuia.ToString().Trim().Length == 0 ? "NULL" : "'" + vGuia.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Colonia = " + (vColonia.ToString().Trim().Length == 0 ? "NULL" : "'" + vColonia.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Calle = " + (vCalle.ToString().Trim().Length == 0 ? "NULL" : "'" + vCalle.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Numero = " + (vNumero.ToString().Trim().Length == 0 ? "NULL" : "'" + vNumero.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_CP = " + (vCP.ToString().Trim().Length == 0 ? "NULL" : "'" + vCP.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Telefono = " + (vTelefono.ToString().Trim().Length == 0 ? "NULL" : "'" + vTelefono.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Email = " + (vEmail.ToString().Trim().Length == 0 ? "NULL" : "'" + vEmail.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Contacto = " + (vContacto.ToString().Trim().Length == 0 ? "NULL" : "'" + vContacto.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_FechaEmbarque = " + (vFechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + vFechaEmbarque.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_FechaCompromisoInicio = " + (vFechaCompromisoEntrega.ToString().Trim().Length == 0 ? "NULL" : "'" + vFechaCompromisoEntrega.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_FechaCompromisoTermino = " + (vFechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + vFechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Observaciones = " + (vObservaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + vObservaciones.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Vehiculo = " + (vVehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + vVehiculo.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_ClaveProducto = " + (vProductoClave.ToString().Trim().Length == 0 ? "NULL" : "'" + vProductoClave.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_PO = " + (vCampo1.ToString().Trim().Length == 0 ? "NULL" : "'" + vCampo1.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_SalesOrder = " + (vCampo2.ToString().Trim().Length == 0 ? "NULL" : "'" + vCampo2.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Cantidad = " + (vCantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + vCantidad.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Tarima = " + (vCampo4.ToString().Trim().Length == 0 ? "NULL" : "'" + vCampo4.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Lote = " + (vLote.ToString().Trim().Length == 0 ? "NULL" : "'" + vLote.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_Serie = " + (vNumSerieGenerado.ToString().Trim().Length == 0 ? "NULL" : "'" + vNumSerieGenerado.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_SerieFabrica = " + (vSerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + vSerieFabrica.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_SerieKit = " + (vSerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + vSerieKit.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ID_Proveedor = " + (vProveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + vProveedor.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_FechaRecepcion = " + (vFechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + vFechaRecepcion.ToString().Trim().Replace("'", "''") + "'")
                          + ", @ImpSal_LineaExcel = '" + row.ToString() + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "'"
                          + ", @ID_IncidenciaOrdenEmbarque = " + (vIncidencia==null || vIncidencia.Trim().Length == 0 ? "NULL" : "'" + vIncidencia.Trim().Replace("'", "''") + "'")
                          + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

                            // The procedure reports its outcome in the first row of its first
                            // result set. An error column equal to "0" means the row was accepted;
                            // anything else comes with a description.
                            ds_Proceso = oData.GetData(conexion, transaccion);
                            if (ds_Proceso.Tables[0].Rows.Count > 0)
                            {
                                if (ds_Proceso.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xls.SetCellValue(row, out_valido, "Datos Procesados");
                                }
                                else
                                {
                                    // The database's description is appended to the row's status
                                    // message, and the file is marked failed so no exits are
                                    // generated.
                                    xls.SetCellValue(row, out_valido, "No se Procesaron los Datos:" + ds_Proceso.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    downl = 1;
                                }
                            }
                            else
                            {
                                // An empty result set is also treated as a failure for this row
                                // and for the file.
                                xls.SetCellValue(row, out_valido, "Error al procesar los datos");
                                downl = 1;
                            }
                        }
                    }
                    // The row counter advances on every path, whether the row is blank, invalid or
                    // processed; the only exception is the break on the eleventh blank row.
                    row = row + 1;
                }
                // Exits are generated only when every row was accepted. A single failed row rolls
                // back everything stored so far for this file.
                if (downl == 0)
                {
                    // The generation procedure is called with the user and file name. It runs in
                    // the same open transaction that holds the rows stored above.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    ds_Proceso = oData.GetData(conexion, transaccion);

                    // An empty result from the generation procedure counts as failure and rolls
                    // back.
                    if (ds_Proceso.Tables[0].Rows.Count > 0)
                    {
                        // After generation, any stored row of this file with a non-null
                        // ImpSal_Consumo is treated as flagged, and its value is reported back.
                        // Because the query uses the same connection and transaction, it sees the
                        // rows written above.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        DataSet Import1 = oData.GetData(conexion, transaccion);
                        if (Import1.Tables[0].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr in Import1.Tables[0].Rows)
                            {
                                // The stored line number is the row index sent earlier as
                                // @ImpSal_LineaExcel, so each value lands in the status cell of
                                // the row it came from. int.Parse throws if the stored text is not
                                // a whole number, which sends control to the catch block.
                                xls.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), out_valido, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // One flagged row is enough to roll back the whole file, including
                            // every exit just generated.
                            transaccion.Rollback();
                            conexion.Close();
                            xls.SetCellValue(1, out_valido, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // The log is saved before the commit. This is the single branch that
                            // leaves the try block without returning, so it alone reaches the
                            // final return.
                            xls.SetCellValue(1, out_valido, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            transaccion.Commit();
                            conexion.Close();
                        }
                    }
                    else
                    {
                        xls.SetCellValue(1, out_valido, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        transaccion.Rollback();
                        conexion.Close();
                        return false;
                    }
                }
                else
                {
                    // Rows that failed already carry their own messages; row 1 receives the
                    // overall outcome.
                    transaccion.Rollback();
                    xls.SetCellValue(1, out_valido, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    conexion.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to the overall status cell, and the statement most
                // recently assigned to oData.Sentencia goes to the next column. When the failure
                // came from the database, that statement identifies the call or row that was
                // running.
                xls.SetCellValue(1, out_valido, ex.ToString());
                xls.SetCellValue(1, (out_valido + 1), oData.Sentencia.ToString());
                transaccion.Rollback();
                conexion.Close();
                // On this path the log is saved after the rollback and close, the reverse of the
                // order used in the other failure branches.
                xls.Save("c:\\tmp\\log_" + fileName);

                // Only a committed import returns true; the log tells why the others failed.
                return false;
            }
        }
        else
        {
            transaccion.Rollback();
            conexion.Close();
            return false;
        }
        return true;
    }
}
