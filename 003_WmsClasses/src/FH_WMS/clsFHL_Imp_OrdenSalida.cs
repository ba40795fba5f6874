/*
 * Takes an uploaded Excel workbook, sends each data row to the stored procedure sp_FHL_ImpSal, and
 * writes every row's outcome back into column 50 of a log_ copy of the workbook. OrdenSalidaIXLATO
 * saves the upload and first calls ValidaProductos, which stages the sheet's product keys through
 * OLE DB and marks any rejected keys in a separate Log_ copy. After that check passes, one SQL
 * transaction covers the duplicate-file check, the per-row calls and the final
 * sp_FHL_GeneraImpSalida step. The transaction commits only if every row was accepted and no row
 * comes back with an ImpSal_Consumo message. The Proce flag carries any failure from one row to
 * the end of the file. ValidaProductos_old runs the same product check through SqlBulkCopy and the
 * instance's own GeneraSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SD = System.Drawing;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Web.UI;
using FlexCel.XlsAdapter;
using FlexCel.Core;
using AjaxControlToolkit;
using System.Data.OleDb;
using System.Web.UI.WebControls;

namespace FH_WMS
{
    public partial class clsFHL_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
    {
        /// <summary>
        /// Doubles every single quote so that the value can sit inside a T-SQL string literal built
        /// by concatenation, so A'B becomes A''B. A null value gives an empty string, which lets
        /// callers pass cells that were never read.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when an upload was present and the commit branch was reached. Every
        /// failure path rolls back. The product-validation failure returns before any log_ file is
        /// written, and the duplicate, row-failure, generation-failure and exception paths each
        /// save log_&lt;name&gt; next to the upload.
        /// </summary>
        public bool OrdenSalidaIXLATO(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad,
           int id_entidad, string almacen, string servidorpro, string fechaCorte)
        {
            // These locals hold the text of the current sheet row and keep their values across
            // loop iterations, so each row must overwrite or clear them before they are sent to
            // the procedure.
            string ImpSal_ProcedimientoAlmacen="";
            string ImpSal_ProcedimientoDistribucion="";
            string ImpSal_Referencia="";
            string ImpSal_Pedido="";
            string ImpSal_Factura="";
            string ImpSal_Almacen="";
            string ImpSal_ID_AlmacenLDD = "";
            string ImpSal_ID_TransportistaUnidad="";
            string ImpSal_Guia="";
            string ImpSal_ClienteOrigen="";
            string ImpSal_ClienteDestino="";
            string ImpSal_DireccionOrigen="";
            string ImpSal_DireccionDestino="";
            string ImpSal_Columna14="";
            string ImpSal_Pais="";
            string ImpSal_Estado="";
            string ImpSal_DelegacionMunicipio="";
            string ImpSal_Calle="";
            string ImpSal_Numero="";
            string ImpSal_Colonia="";
            string ImpSal_CP="";
            string ImpSal_Telefono="";
            string ImpSal_Email="";
            string ImpSal_Contacto="";
            string ImpSal_FechaEmbarque="";
            string ImpSal_FechaCompromisoInicio="";
            string ImpSal_FechaCompromisoTermino="";
            string ImpSal_Observaciones="";
            string ImpSal_ClaveProducto="";
            string ImpSal_PO="";
            string ImpSal_SalesOrder="";
            string ImpSal_Cantidad="";
            string ImpSal_Tarima="";
            string ImpSal_Lote="";
            string ImpSal_Serie="";
            string ImpSal_SerieFabrica="";
            // This is the column index for status messages, not a line number. Per-row messages go
            // into column 50 of their own row, summaries go into row 1 column 50, and the catch
            // block also uses column 51.
            int ImpSal_LineaExcel=50;
            DataSet ds = new DataSet();



            // The upload is stored here under the client's bare file name, so the same name always
            // lands on the same path. xls.Open, the log_ copies and the duplicate check all key on
            // that name.
            string Ruta = "c:\\tmp\\";   
            // cnxError is reset for each row and only blocks that row's procedure call. Proce is
            // never reset, so one bad row anywhere stops generation for the whole file. factura
            // counts consecutive rows whose first cell is empty.
            int cnxError = 0;
            int Proce = 0;
            int factura = 0;

            // str_cnx is an inherited member. The connection targets the server and entity the
            // caller passed in, not the FH_IXLATO settings that ValidaProductos reads.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            IDbConnection cnx = new SqlConnection(str_cnx);
            if (fuLEnt.HasFile)
            {
                // Path.GetFileName drops any directory part sent by the browser and keeps only the
                // name, for example orders.xls.
                fileName = Path.GetFileName(fuLEnt.FileName);
                Ruta += fileName;
                Bitacora("Subir archivo...");
                fuLEnt.SaveAs(Ruta);
                bool valida;

                IDbTransaction transaccion;
                string Resultado="";

                // Product keys are checked before any connection or transaction opens. On failure
                // the method returns false without writing log_, and the only notes are in the
                // Log_ copy that ValidaProductos may have written.
                valida= ValidaProductos(Ruta, ref Resultado);

                if (valida == false)
                {
                    Bitacora("Error al validar productos...");
                    return false;
                }

                Bitacora("Abre conexion...");
                // Open and BeginTransaction sit outside the try block, so a failure here goes
                // straight to the caller and no log is written.
                cnx.Open();
                Bitacora("Comienza transaccion");
                // Every later statement runs on this single transaction: the duplicate check, the
                // per-row EXECs and generation. One rollback therefore undoes all rows of the file
                // together.
                transaccion = cnx.BeginTransaction();


                Bitacora("Crea objeto XlsFile");
                // The true argument lets Save overwrite an existing log_ file from an earlier
                // upload with the same name.
                XlsFile xls = new XlsFile(true);


                // A file name already recorded in fhl_importacionSal is rejected, so the same
                // workbook can only be resubmitted under another name. The read runs inside the
                // transaction that has just begun.
                oData.Sentencia = "select * from fhl_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                Bitacora("Obtiene datos select * from fhl_importacionSal where ImpSal_Archivo ...");
                DataSet dsA = oData.GetData(cnx, transaccion);
                if (dsA.Tables[0].Rows.Count > 0)
                {
                    Bitacora("Archivo ya fue genrado...");
                    // The rejection note goes into row 1, column 50 of the uploaded workbook,
                    // which is then saved as log_<name>. The database is left untouched because
                    // the transaction is rolled back.
                    xls.Open("c:\\tmp\\" + fileName);
                    xls.SetCellValue(1, ImpSal_LineaExcel, "Anteriormente ya fue procesado este archivo");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    transaccion.Rollback();
                    cnx.Close();
                    return false;
                }


                try
                {
                    Bitacora("Abre archivo...");
                    xls.Open("c:\\tmp\\" + fileName);
                    Bitacora("Comienza recoleccion de datos...");
                    // Row 1 is the header and receives the summary messages, so data starts at row
                    // 2. The scan stops at RowCount or at the blank-row limit below.
                    int i = 2;
                    while (i <= xls.RowCount)
                    {
                      
                        #region Obtiene Datos
                        cnxError = 0;
                        // A row with an empty first cell is skipped entirely: it is not checked
                        // and not sent. After ten such rows in a row factura is 10, and the
                        // eleventh consecutive blank row ends the loop. Any row with a value in
                        // column 1 sets the count back to 0.
                        if (xls.GetCellValue(i, 1) == null)
                        {
                            if (factura == 10)
                            {
                                break;
                            }
                            factura++;
                        }
                        else
                        {
 
                        // Optional fields are cleared here so that a blank cell cannot inherit the
                        // previous row's value. Required fields are not cleared, but a row missing
                        // one gets cnxError=1 and is never sent, so a stale value cannot reach the
                        // procedure.
                        ImpSal_Factura = ImpSal_ID_AlmacenLDD = ImpSal_Guia = ImpSal_Columna14 = ImpSal_Pais = ImpSal_Estado = ImpSal_DelegacionMunicipio = ImpSal_Colonia = ImpSal_CP = ImpSal_Calle = ImpSal_Numero = ImpSal_Telefono = ImpSal_Email = ImpSal_Contacto = ImpSal_Observaciones = ImpSal_PO = ImpSal_SalesOrder = ImpSal_Tarima = ImpSal_Lote = "";
                        if (xls.GetCellValue(i, 1 ) != null)
                        {
                            // Each value comes through ToString on what FlexCel returns. Numeric
                            // and date cells therefore arrive as the string form of the stored
                            // value, not the text shown in Excel.
                            ImpSal_ProcedimientoAlmacen = xls.GetCellValue(i, 1).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario la Clave de Servicio de Almacen");
                            Proce = 1;
                            cnxError = 1;
                        }

                        // Every required-field message writes to the same status cell, so when
                        // several required cells are empty only the last message remains. For
                        // example, blanks in columns 2 and 8 leave only the transportista message.
                        if (xls.GetCellValue(i, 2) != null)
                        {
                            ImpSal_ProcedimientoDistribucion = xls.GetCellValue(i, 2).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario la Clave de Servicio Distribucion");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 3) != null)
                        {
                            ImpSal_Referencia = xls.GetCellValue(i, 3).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario el numero de Referencia");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 4) != null)
                        {
                            ImpSal_Pedido = xls.GetCellValue(i, 4).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario el numero de Factura");
                            Proce = 1;
                            cnxError = 1;
                        }

                        // Columns 5, 7, 9 and 14 through 24 are optional, and an empty cell there
                        // leaves the cleared empty string with no message. Columns 11 to 13 and 25
                        // are not read at all.
                        if (xls.GetCellValue(i, 5) != null)
                        {
                            ImpSal_Factura = xls.GetCellValue(i, 5).ToString();
                            factura = 0;
                        }

                        if (xls.GetCellValue(i, 6) != null)
                        {
                            ImpSal_Almacen = xls.GetCellValue(i, 6).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario la clave de Almacen de Origen");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 7) != null)
                        {
                            ImpSal_ID_AlmacenLDD = xls.GetCellValue(i, 7).ToString();
                            factura = 0;
                        }

                        if (xls.GetCellValue(i, 8) != null)
                        {
                            ImpSal_ID_TransportistaUnidad = xls.GetCellValue(i, 8).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario la clave del Transportista");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 9) != null)
                        {
                            ImpSal_Guia = xls.GetCellValue(i, 9).ToString();
                            factura = 0;
                        }

                        if (xls.GetCellValue(i, 10) != null)
                        {
                            ImpSal_ClienteOrigen = xls.GetCellValue(i, 10).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesario la Entidad Origen");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 14) != null)
                        {
                            ImpSal_Columna14 = xls.GetCellValue(i, 14).ToString();
                            factura = 0;
                        }
                        
                        if (xls.GetCellValue(i, 15) != null)
                        {
                            ImpSal_Pais = xls.GetCellValue(i, 15).ToString();
                            factura = 0;
                        }
                        
                        if (xls.GetCellValue(i, 16) != null)
                        {
                            ImpSal_Estado = xls.GetCellValue(i, 16).ToString();
                            factura = 0;
                        }
                        
                        if (xls.GetCellValue(i, 17) != null)
                        {
                            ImpSal_DelegacionMunicipio = xls.GetCellValue(i, 17).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 18) != null)
                        {
                            ImpSal_Colonia = xls.GetCellValue(i, 18).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 19) != null)
                        {
                            ImpSal_CP = xls.GetCellValue(i, 19).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 20) != null)
                        {
                            ImpSal_Calle = xls.GetCellValue(i, 20).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 21) != null)
                        {
                            ImpSal_Numero = xls.GetCellValue(i, 21).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 22) != null)
                        {
                            ImpSal_Telefono = xls.GetCellValue(i, 22).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 23) != null)
                        {
                            ImpSal_Email = xls.GetCellValue(i, 23).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 24) != null)
                        {
                            ImpSal_Contacto = xls.GetCellValue(i, 24).ToString();
                            factura = 0;
                        }
                        
                        // The two commitment dates in columns 26 and 27 are required. They pass to
                        // the procedure as text and are not checked or parsed on this side.
                        if (xls.GetCellValue(i, 26) != null)
                        {
                            ImpSal_FechaCompromisoInicio = xls.GetCellValue(i, 26).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesaria la Fecha Compromiso Inicio");
                            Proce = 1;
                            cnxError = 1;
                        }
                        if (xls.GetCellValue(i, 27) != null)
                        {
                            ImpSal_FechaCompromisoTermino = xls.GetCellValue(i, 27).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesaria la Fecha Compromiso Termino");
                            Proce = 1;
                            cnxError = 1;
                        }
                        if (xls.GetCellValue(i, 28) != null)
                        {
                            ImpSal_Observaciones = xls.GetCellValue(i, 28).ToString();
                            factura = 0;
                        }

                        // Column 29 holds the product key this row sends. ValidaProductos reads
                        // its keys by the header name Clave Producto rather than by column number.
                        if (xls.GetCellValue(i, 29) != null)
                        {
                            ImpSal_ClaveProducto = xls.GetCellValue(i, 29).ToString();
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesaria la Clave de Producto");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 30) != null)
                        {
                            ImpSal_PO = xls.GetCellValue(i, 30).ToString();
                            factura = 0;
                        }
                        if (xls.GetCellValue(i, 31) != null)
                        {
                            ImpSal_SalesOrder = xls.GetCellValue(i, 31).ToString();
                            factura = 0;
                        }
                        // Quantity stays text here, and no range or format check happens before
                        // the procedure call.
                        if (xls.GetCellValue(i, 32) != null)
                        {
                            ImpSal_Cantidad = xls.GetCellValue(i, 32).ToString(); 
                            factura = 0;
                        }
                        else
                        {
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Es necesaria la Cantidad Solicitada");
                            Proce = 1;
                            cnxError = 1;
                        }

                        if (xls.GetCellValue(i, 33) != null)
                        {
                            ImpSal_Tarima = xls.GetCellValue(i, 33).ToString();
                            factura = 0;
                        }

                        if (xls.GetCellValue(i, 34) != null)
                        {
                            ImpSal_Lote = xls.GetCellValue(i, 34).ToString();
                            factura = 0;
                        }
                        
                        // Only rows that have every required cell reach sp_FHL_ImpSal. The other
                        // rows already carry their message in column 50.
                        if (cnxError == 0)
                        {
                        // Each row becomes one EXEC built by concatenation, with every text value
                        // trimmed and passed through EscapaSql. The loop counter i goes in as
                        // ImpSal_LineaExcel and the file name as ImpSal_Archivo, which lets the
                        // later Consumo query write messages back onto the right sheet row.
                        oData.Sentencia = " EXEC sp_FHL_ImpSal @ID_PersonaUsuario = " + IDPersona.ToString() + ",@ProcedimientoAlmacen = '" + EscapaSql(ImpSal_ProcedimientoAlmacen.Trim()) + "',@ProcedimientoDistribucion = '" + EscapaSql(ImpSal_ProcedimientoDistribucion.Trim()) + "',@Almacen = '" + EscapaSql(ImpSal_Almacen.Trim()) + "',@ID_AlmacenLDD = '" + EscapaSql(ImpSal_ID_AlmacenLDD.Trim()) + "',@Transportista = '" + EscapaSql(ImpSal_ID_TransportistaUnidad.Trim()) + "',@EntidadNegocioClienteOrigen = '" + EscapaSql(ImpSal_ClienteOrigen.Trim()) + "',@ID_EntidadNegocioDireccionOrigen = '" + EscapaSql(ImpSal_DireccionOrigen.Trim()) + "',@EntidadNegocioClienteDestino = '" + EscapaSql(ImpSal_ClienteDestino.Trim()) + "',@EntidadNegocioDireccionDestino = '" + EscapaSql(ImpSal_DireccionDestino.Trim()) + "',@ID_Pais = '" + EscapaSql(ImpSal_Pais.Trim()) + "',@Estado = '" + EscapaSql(ImpSal_Estado.Trim()) + "',@DelegacionMunicipio = '" + EscapaSql(ImpSal_DelegacionMunicipio.Trim()) + "',@ImpSal_Referencia = '" + EscapaSql(ImpSal_Referencia.Trim()) + "',@ImpSal_Pedido = '" + EscapaSql(ImpSal_Pedido.Trim()) + "',@ImpSal_Guia = '" + EscapaSql(ImpSal_Guia.Trim()) + "',@ImpSal_Colonia = '" + EscapaSql(ImpSal_Colonia.Trim()) + "',@ImpSal_Calle = '" + EscapaSql(ImpSal_Calle.Trim()) + "',@ImpSal_Numero = '" + EscapaSql(ImpSal_Numero.Trim()) + "',@ImpSal_CP = '" + EscapaSql(ImpSal_CP.Trim()) + "',@ImpSal_Telefono = '" + EscapaSql(ImpSal_Telefono.Trim()) + "',@ImpSal_Email = '" + EscapaSql(ImpSal_Email.Trim()) + "',@ImpSal_Contacto = '" + EscapaSql(ImpSal_Contacto.Trim()) + "',@ImpSal_FechaEmbarque = '" + EscapaSql(ImpSal_FechaEmbarque.Trim()) + "',@ImpSal_FechaCompromisoInicio = '" + EscapaSql(ImpSal_FechaCompromisoInicio.Trim()) + "',@ImpSal_FechaCompromisoTermino = '" + EscapaSql(ImpSal_FechaCompromisoTermino.Trim()) + "',@ImpSal_Observaciones = '" + EscapaSql(ImpSal_Observaciones.Trim()) + "',@ImpSal_ClaveProducto = '" + EscapaSql(ImpSal_ClaveProducto.Trim()) + "',@ImpSal_PO = '" + EscapaSql(ImpSal_PO.Trim()) + "',@ImpSal_SalesOrder = '" + EscapaSql(ImpSal_SalesOrder.Trim()) + "',@ImpSal_Cantidad = '" + EscapaSql(ImpSal_Cantidad.Trim()) + "',@ImpSal_Tarima = '" + EscapaSql(ImpSal_Tarima.Trim()) + "',@ImpSal_Lote = '" + EscapaSql(ImpSal_Lote.Trim()) + "',@ImpSal_Serie = '" + EscapaSql(ImpSal_Serie.Trim()) + "',@ImpSal_SerieFabrica = '" + EscapaSql(ImpSal_SerieFabrica.Trim()) + "',@ImpSal_SerieKit = '" + EscapaSql(ImpSal_SerieFabrica.Trim()) + "',@ImpSal_LineaExcel = '" + i.ToString() + "',@ImpSal_Archivo = '" + EscapaSql(fileName.ToString().Trim()) + "',@ImpSal_Pais = '" + EscapaSql(ImpSal_Pais.Trim()) + "',@ImpSal_Ciudad = '" + EscapaSql(ImpSal_Estado.Trim()) + "',@ImpSal_Delegacion = '" + EscapaSql(ImpSal_DelegacionMunicipio.Trim()) + "'";
                        Bitacora("Ejecuta sentencia " + oData.Sentencia);
                        ds = oData.GetData(cnx, transaccion);
                        // The procedure's answer is read from the first row of its last result
                        // set. An error value of "0" means the row was accepted. Any other value
                        // puts that row's Descripcion into the status cell and sets Proce, but
                        // leaves the loop running.
                        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
                        {
                            if (ds.Tables[ds.Tables.Count - 1].Rows[0]["error"].ToString() == "0")
                            {
                                Bitacora("Datos procesados");
                                xls.SetCellValue(i, ImpSal_LineaExcel, "Datos Procesados");
                            }
                            else
                            {
                                Bitacora("No se procesaron los datos por: " + ds.Tables[ds.Tables.Count - 1].Rows[0]["Descripcion"].ToString());
                                xls.SetCellValue(i, ImpSal_LineaExcel, "No se Procesaron los Datos, por: " + ds.Tables[ds.Tables.Count - 1].Rows[0]["Descripcion"].ToString());
                                Proce = 1;
                            }
                        }
                        else
                        {
                            // A last result set with no rows counts as a failure of this row. It
                            // sets both flags and writes a generic message.
                            Bitacora("Error al procesar los datos");
                            xls.SetCellValue(i, ImpSal_LineaExcel, "Error al procesar los datos");
                            Proce = 1;
                            cnxError = 1;
                        }
                        }
                        }
                        #endregion

                        i++;
                    }

                    #region Proceso para generar salida

                    // Generation runs only when no row set Proce, meaning every row had its
                    // required cells and was accepted by sp_FHL_ImpSal.
                    Bitacora("Proceso: " + Proce.ToString());
                    if (Proce == 0)
                    {
                        Bitacora("se proceso correctamente, se generara la orden de salida ");
                        // The procedure receives the user id and the file name by position, so it
                        // works on the rows this file sent in the same transaction.
                        oData.Sentencia = "EXEC sp_FHL_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaSql(fileName.ToString().Trim()) + "'";
                        ds = oData.GetData(cnx, transaccion);
                        // If the generation procedure's last result set is empty, the file is
                        // treated as not generated and the else branch rolls back.
                        if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
                        {
                            Bitacora("Inicia Validacion ...");
                            // After generation, any row of this file whose ImpSal_Consumo is not
                            // null counts as an error. The query runs on the same transaction, so
                            // it sees what the procedures wrote before any commit.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from FHL_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                            DataSet ds1 = oData.GetData(cnx, transaccion);
                            if (ds1.Tables[ds1.Tables.Count - 1].Rows.Count > 0)
                            {
                                Bitacora("Paso Validacion y hubo errores ");
                                foreach (DataRow dr in ds1.Tables[ds1.Tables.Count - 1].Rows)
                                {
                                    // The stored line number picks the sheet row that gets the
                                    // message. For example, ImpSal_LineaExcel "7" puts the Consumo
                                    // text in row 7, column 50. A value that is not an integer
                                    // makes Int32.Parse throw, and that lands in the catch block.
                                    xls.SetCellValue(Int32.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), ImpSal_LineaExcel, dr["ImpSal_Consumo"].ToString().Trim());
                                    Bitacora("LineaExcel: " + dr["ImpSal_LineaExcel"].ToString() + ", ColumnaExcel: " + ImpSal_LineaExcel.ToString() + ", Cosumo: " + dr["ImpSal_Consumo"].ToString().Trim());
                                }
                                // Rollback and Close come before Save. The workbook is held in
                                // memory by xls, so it can still be saved after the connection is
                                // gone.
                                transaccion.Rollback();
                                cnx.Close();
                                Proce = 1;
                                xls.SetCellValue(1, ImpSal_LineaExcel, "No se Genero las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                Bitacora("Guardo Log: c:\\tmp\\log_" + fileName);
                            }
                            else
                            {
                                Bitacora("Se Genero orden de salida");
                                xls.SetCellValue(1, ImpSal_LineaExcel, "Se generaron las Salidas");
                                xls.Save("c:\\tmp\\log_" + fileName);
                                // The log_ file with the success summary is written before Commit
                                // is called.
                                transaccion.Commit();
                                cnx.Close();
                                Bitacora("Se hizo commit");
                            }
                        }
                        else
                        {
                            Bitacora("No se Genero orden de salida");
                            Proce = 1;
                            xls.SetCellValue(1, ImpSal_LineaExcel, "No se generaron las salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            transaccion.Rollback();
                            cnx.Close();
                        }
                    }
                    else
                    {
                        // Rolling back here also discards whatever sp_FHL_ImpSal wrote for the
                        // rows that were accepted, so none of this file remains in the database.
                        transaccion.Rollback();
                        xls.SetCellValue(1, ImpSal_LineaExcel, "No se Realizaron la salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        cnx.Close();
                        Bitacora("No se proceso Proce=1, se guardo el archivo: c:\\tmp\\log_" + fileName);
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // Row 1 gets the full exception text in column 50 and the last statement
                    // attempted in column 51. When the failure came from a row, that EXEC text
                    // includes its ImpSal_LineaExcel number.
                    xls.SetCellValue(1, ImpSal_LineaExcel, ex.ToString());
                    xls.SetCellValue(1, ImpSal_LineaExcel + 1, oData.Sentencia.ToString());
                    transaccion.Rollback();
                    cnx.Close();
                    xls.Save("c:\\tmp\\log_" + fileName);
                    Bitacora("catch: OrdenSAoidaIXLATO:" + ex.Message);
                    return false;
                }
            }
            // Without an upload the method never touches the database and returns false, because
            // HasFile is false even though Proce is still 0.
            return fuLEnt.HasFile && Proce == 0;
        }


        /// <summary>
        /// Loads the sheet's product keys into FHL_Paso_ValidaProducto and runs
        /// sp_FHL_ValidaCargaProductos. It returns true only when that procedure returns no rows.
        /// Resultado collects an HTML trace separated by &lt;br/&gt;: it is emptied on success and
        /// has the exception text appended on failure.
        /// </summary>
        private bool ValidaProductos(string Archivo, ref string Resultado)
        {
            // A missing file returns false straight away, with a message in Resultado and before
            // any database work.
            if (File.Exists(Archivo)==false)
            {
                Bitacora("No existe el archivo " + Archivo + " de Excel");
                Resultado = "No existe el archivo " + Archivo + " de Excel";
                return false;
            }

            Bitacora("Crea objeto clsFHLAxDataAccess");
            // This local hides the oData member used by OrdenSalidaIXLATO. Its statements run
            // before, and apart from, the import transaction that the caller opens later.
            clsFHL_AxDataAccess oData = new clsFHL_AxDataAccess();

            bool valida=false;
            Resultado = "inicia Carga" + "<br/>";

            // The notes copy is named Log_ plus the upload's bare name. The directory is added
            // only when errors are found.
            string logdatos = "Log_" + Path.GetFileName(Archivo);
            string TablaVal = "FHL_Paso_ValidaProducto";
            string sql;
            Resultado = Resultado + "Abre la hoja" + "<br/>";

            // With HDR=yes, Jet treats the first sheet row as column names. The workbook therefore
            // needs a sheet called Hoja1 with a header cell reading Clave Producto, or the reader
            // throws and the method returns false.
            sql = "select [Clave Producto] from [Hoja1$]";

            try
            {
                // The Jet 4.0 provider with Excel 8.0 properties opens the file in the .xls
                // workbook format.
                string sExcelConnectionString = "provider=microsoft.jet.oledb.4.0;data source=" + Archivo + ";extended properties=\"excel 8.0;hdr=yes;\"";

                // The staging connection comes from the infoFH_IXLATO application setting and the
                // fh_IXLATO database, not from the server the import itself uses.
                string sSQLConnectionString = DataAccess.CadenaConeccion(System.Configuration.ConfigurationManager.AppSettings["infoFH_IXLATO"], "fh_IXLATO") + ";connection reset=false";
                Resultado = Resultado + "incio cadena conexion XLS y SQL " + "<br/>";

                // Empties the staging table first so that only this file's keys are checked by the
                // procedure.
                string truncate = "delete from " + TablaVal;
                SqlConnection sqlConnection = new SqlConnection(sSQLConnectionString);
                SqlCommand sqlCommand = new SqlCommand(truncate, sqlConnection);

                Resultado = Resultado + "Abriendo conexiones" + "<br/>";
                Bitacora("Abre conexion...");
                sqlConnection.Open();
                Bitacora("Ejecuta qry...");
                sqlCommand.ExecuteNonQuery();
                Bitacora("Cierra Conexion");
                Resultado = Resultado + "SQL conexion, cerrado" + "<br/>";
                Bitacora("Abre conexion bulk...");
                OleDbConnection sexcelconnectionstring = new OleDbConnection(sExcelConnectionString);
                Resultado = Resultado + "sexcelconnectionstring, iniciado" + "<br/>";
                OleDbCommand oledbcmd = new OleDbCommand(sql, sexcelconnectionstring);
                Resultado = Resultado + "oledbcmd, iniciado" + "<br/>";
                Bitacora("Abre conexion bulk...");
                sexcelconnectionstring.Open();
                Resultado = Resultado + "sexcelconnectionstring, abierto" + "<br/>";

                Resultado = Resultado + "inicia el sqlBulkCopy" + "<br/>";
                Bitacora("Crea un objeto reader...");
                OleDbDataReader objreader = oledbcmd.ExecuteReader();
                Bitacora("Crea un objeto bulk...");
                SqlBulkCopy sqlbulkcopy = new SqlBulkCopy(sSQLConnectionString);
                Resultado = Resultado + "sqlBulkcopy, iniciado" + "<br/>";
                sqlbulkcopy.DestinationTableName = TablaVal;

                Sentencia = "";
                Bitacora("Inicia la carga...");
                // Blank and whitespace-only keys are skipped. Each other key becomes one INSERT
                // appended to the inherited Sentencia string, so keys A1, blank, B2 produce two
                // inserts that are sent as a single batch later.
                while (objreader.Read())
                {
                    if (objreader[0].ToString().Trim().Length > 0)
                    {
                        Bitacora("Escribe...");

                        Resultado = Resultado + objreader[0].ToString() + "<br/>";
                        Sentencia = Sentencia + "insert into FHL_Paso_ValidaProducto(prd_Claveproducto) values('" + EscapaSql(objreader[0].ToString()) + "');";
                    }
                }
                Resultado = Resultado + "Termino sqlBulCopy" + "<br/>";
                Bitacora("Cierra la conexion...");
                sexcelconnectionstring.Close();
                sqlConnection.Close();
                // Resultado gets each INSERT on its own HTML line because the semicolons are
                // turned into <br/>.
                Resultado = Resultado + Sentencia.Replace(";", "<br/>");
                oData.BaseDeDatos = "FH_IXLATO";
                oData.Sentencia = Sentencia;

                Bitacora("Ejecuta la sentencia");

                // The whole INSERT batch goes to FH_IXLATO in one call, and its result set is not
                // looked at.
                DataSet ds = oData.GeneraSet();

                // The procedure takes no arguments. Each row it returns names a rejected key in
                // Prd_ClaveProducto and the reason in prd_descripcion.
                oData.Sentencia = "exec sp_FHL_ValidaCargaProductos";

                Bitacora("Ejecuta el sp para la validacion de la carga...");

                ds = oData.GeneraSet();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    Bitacora("Se encontraron errores...");

                    Bitacora("Valida que exista el archivo");
                    if (File.Exists(Archivo))
                    {
                        // The copy goes into the upload's own directory and overwrites any earlier
                        // Log_ file. The original upload is not changed, so OrdenSalidaIXLATO
                        // never sees these notes in its own workbook.
                        logdatos = Path.GetDirectoryName(Archivo) + "\\" + logdatos;

                        Bitacora("Copia el archivo: " + Archivo + "-->" + logdatos);


                        File.Copy(Archivo, logdatos, true);
                    }

                    sExcelConnectionString = "provider=microsoft.jet.oledb.4.0;data source=" + logdatos + ";extended properties=\"excel 8.0;hdr=yes;\"";
                    sexcelconnectionstring = new OleDbConnection(sExcelConnectionString);

                    Bitacora("Abre excel para escribir el log...");
                    sexcelconnectionstring.Open();

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        Bitacora("Escribe en la hoja...");
                        // OLE DB binds ? placeholders by position, not by name, so the
                        // AddWithValue order (note first, key second) must match the statement.
                        // Every sheet row with that key gets the note, and the sheet needs a Notas
                        // header column.
                        sql  = "update [hoja1$] set Notas=? where [Clave Producto]=?";

                        oledbcmd = new OleDbCommand(sql, sexcelconnectionstring);
                        oledbcmd.Parameters.AddWithValue("@Notas", dr["prd_descripcion"].ToString());
                        oledbcmd.Parameters.AddWithValue("@ClaveProducto", dr["Prd_ClaveProducto"].ToString());

                        Bitacora("Ejecuta el qry...");
                        oledbcmd.ExecuteNonQuery();


                    }


                    Bitacora("Cierra la conexion...");
                    sexcelconnectionstring.Close();

                    // Returning false stops the import before any transaction starts, and the Log_
                    // copy holds the explanation.
                    valida = false;
                }
                else
                {
                    Bitacora("No hay errores");
                    Bitacora("Resultado: " + Resultado);

                    // On success the trace is thrown away and the caller receives an empty
                    // Resultado.
                    Resultado = "";

                    valida = true;
                }
            }

            catch (Exception ex)
            {
                // Any exception becomes false with the exception text appended to the trace,
                // including a missing sheet, a missing header, a provider error or a SQL failure.
                Resultado = Resultado + ex.ToString();
                valida = false;
         
                Bitacora("Excepcion: " + ex.Message);
                Bitacora("Resultado: " + Resultado);
            }
            Bitacora(valida.ToString());
            return valida;

        }
        /// <summary>
        /// Runs the same product check as ValidaProductos, but loads the staging table with
        /// SqlBulkCopy straight from the OLE DB reader and runs the procedure through the
        /// instance's own GeneraSet. Every exception is turned into false without touching
        /// Resultado. Resultado is set, to an empty string, only when validation succeeds.
        /// </summary>
        private bool ValidaProductos_old(string Archivo, ref string Resultado)
        {
            bool valida;

            string logdatos = "Log_" + Path.GetFileName(Archivo);

            string TablaVal = "FHL_Paso_ValidaProducto";
            string sql;


            sql = "select [Clave Producto] from [Hoja1$]";


            try
            {
                string sExcelConnectionString = "provider=microsoft.jet.oledb.4.0;data source=" + Archivo + ";extended properties=\"excel 8.0;hdr=yes;\"";

                string sSQLConnectionString = DataAccess.CadenaConeccion(System.Configuration.ConfigurationManager.AppSettings["infoFH_IXLATO"], "fh_IXLATO") + ";connection reset=false";



                string truncate = "delete from " + TablaVal;
                SqlConnection sqlConnection = new SqlConnection(sSQLConnectionString);
                SqlCommand sqlCommand = new SqlCommand(truncate, sqlConnection);
                sqlConnection.Open();
                sqlCommand.ExecuteNonQuery();
                sqlConnection.Close();

                OleDbConnection sexcelconnectionstring = new OleDbConnection(sExcelConnectionString);
                OleDbCommand oledbcmd = new OleDbCommand(sql, sexcelconnectionstring);
                sexcelconnectionstring.Open();
                OleDbDataReader objreader = oledbcmd.ExecuteReader();

                // With no column mappings set, SqlBulkCopy matches columns by ordinal, so the
                // single Clave Producto column goes into the first column of
                // FHL_Paso_ValidaProducto.
                SqlBulkCopy sqlbulkcopy = new SqlBulkCopy(sSQLConnectionString);

                sqlbulkcopy.DestinationTableName = TablaVal;

                while (objreader.Read())
                {
                    sqlbulkcopy.WriteToServer(objreader);
                }

                sexcelconnectionstring.Close();
                sqlConnection.Close();

                // Sets the instance's own BaseDeDatos and Sentencia before GeneraSet, replacing
                // whatever values they held before for later users of this object.
                BaseDeDatos = "FH_IXLATO";
                Sentencia = "exec sp_FHL_ValidaCargaProductos";
                DataSet ds = GeneraSet();




                // Any row returned means at least one rejected key. The rejected keys are noted in
                // a Log_ copy of the workbook, just as in ValidaProductos.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //Se valida si existe el archivo
                    if (File.Exists(Archivo))
                    {
                        logdatos = Path.GetDirectoryName(Archivo) + "\\" + logdatos;

                        File.Copy(Archivo, logdatos, true);

                    }
                    sExcelConnectionString = "provider=microsoft.jet.oledb.4.0;data source=" + logdatos + ";extended properties=\"excel 8.0;hdr=yes;\"";

                    sexcelconnectionstring = new OleDbConnection(sExcelConnectionString);
                    sexcelconnectionstring.Open();

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // The ? placeholders are filled by position, so the note parameter must be
                        // added before the key parameter.
                        sql = "update [hoja1$] set Notas=? where [Clave Producto]=?";

                        oledbcmd = new OleDbCommand(sql, sexcelconnectionstring);
                        oledbcmd.Parameters.AddWithValue("@Notas", dr["prd_descripcion"].ToString());
                        oledbcmd.Parameters.AddWithValue("@ClaveProducto", dr["Prd_ClaveProducto"].ToString());
                        oledbcmd.ExecuteNonQuery();


                    }
                    sexcelconnectionstring.Close();

                    valida = false;
                }
                else
                {
                    Resultado = "";
                    valida = true;
                }
            }
            catch (Exception)
            {
                valida = false;
            }



            return valida;


        }
    }
}
