/*
 * Imports outbound-order lines from an uploaded Excel workbook into the warehouse database inside
 * one SQL transaction, and writes a status message for each row into column 50 of the workbook.
 * OrdenSalidaRALTEVIO_BL saves the upload under c:\tmp and refuses a file name already recorded in
 * melvifen_importacionSal. It then reads each data row, checks the required cells, and sends
 * complete rows to sp_MELVIFEN_ImpSal. Only when no row failed does it run
 * sp_MELVIFEN_GeneraImpSalida for the whole file and commit; every other outcome rolls back. The
 * annotated workbook is saved as log_ plus the original name, and the method returns true only
 * after a commit.
 */
using System;
using System.Security.Permissions;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using Wms_Classes;

/// <summary>
/// Clase que hereda los metodos y funcionalidades de la clase clsMELVIFEN_ClaseBase_Importacion
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns true only when every row was accepted and the generated outbound orders were
    /// committed; false covers no upload, a repeated file name, any row error, a failed generation
    /// and any exception. IDPersona is sent to both stored procedures as the user, and Entidad with
    /// servidorpro choose the database.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_BL(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
    {
        // Holds the cells of the current row. These locals live for the whole loop, so each
        // optional column is reset to "" when its cell is blank; otherwise the previous row's
        // value would be sent again.
        String sProcAlmacen = "";
        String sProcDistribucion = "";
        String sRefCliente = "";
        String sPedido = "";
        String sReferenciaGuia = "";
        String sOrigenCve = "";
        String sOrigenAlmacen = "";
        String sDestinoCve = "";
        String sGuia = "";
        String sCveEntidadNegocioClienteOrigen = "";
        String sCveEntidadNegocioClienteDestino = "";
        String sCveEntidadNegocioDireccionDestino = "";
        String sPais = "";
        String sEstado = "";
        String sMunicipio = "";
        String sColonia = "";
        String sCP = "";
        String sCalle = "";
        String sNumeroDir = "";
        String sTelefono = "";
        String sCorreo = "";
        String sContacto = "";
        String sFechaEmbarque = "";
        String sFechaCompromisoInicio = "";
        String sFechaCompromisoFin = "";
        String sObservaciones = "";
        String sClaveVehiculo = "";
        String sClaveProducto = "";
        String sPO = "";
        String sSalesOrder = "";
        String sCantidadSolicitada = "";
        String sTarima = "";
        String sLote = "";
        String sSerieProducto = "";
        String sSerieFabricante = "";
        String sSerieAlfanumerica = "";
        String sCatProveedor = "";
        String sFechaSolicitudEntregaCliente = "";
        String sClaveDestinoReal = "";
        String sClaveTransportista = "";
        String sClaveIncidencia = "";
        // Reused for each row's sp_MELVIFEN_ImpSal result and later for the generation result.
        DataSet oDataSet = new DataSet();
        // The connection string comes from DataAccess.CadenaConeccion for the given server and
        // entity, trimmed of spaces, and is stored on the instance in str_cnx.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        // Fixed working folder: the upload is saved here as-is, and every later Open and Save
        // below builds its path from the same literal folder plus fileName.
        String ruta_archivo = "c:\\tmp\\";
        // iFlag marks the current row as missing a required cell and is cleared at the start of
        // each row. iTotalErrore becomes 1 on any row error and then blocks generation for the
        // whole file. no_esta_vacio counts consecutive rows whose column 1 is blank.
        int iFlag = 0;
        int iTotalErrore = 0, no_esta_vacio = 0;
        // The connection and transaction are opened before checking for a file, so every exit path
        // below must either roll back or commit and then close the connection.
        IDbConnection oConection = new SqlConnection(str_cnx);
        oConection.Open();
        IDbTransaction oTransaction = oConection.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // Path.GetFileName drops any client-side folder. The bare name is the import's key in
            // the database (ImpSal_Archivo) and the base of the log file name.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            ruta_archivo = ruta_archivo + fileName;
            fuLEnt.SaveAs(ruta_archivo);

            // The true argument lets FlexCel overwrite existing files, so a later log_ save
            // replaces any earlier log with the same name.
            FlexCel.XlsAdapter.XlsFile Result = new FlexCel.XlsAdapter.XlsFile(true);

            //Validacion de que no haya cargado el archivo, validando el nombre del archivo
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            // The lookup runs inside the new transaction, on the same connection used for the
            // inserts.
            DataSet dataSet = oData.GetData(oConection, oTransaction);
            // A row with this file name means the workbook was imported before. The message goes
            // into row 1, column 50 of a log copy, and nothing is written to the database.
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                Result.Open("c:\\tmp\\" + fileName);
                Result.SetCellValue(1, 50, "Anteriormente ya fue procesado este archivo");
                Result.Save("c:\\tmp\\log_" + fileName);
                oTransaction.Rollback();
                oConection.Close();

                return false;
            }

            try
            {
                // Reopens the saved copy rather than the upload stream; all SetCellValue calls
                // change only this in-memory workbook until Save.
                Result.Open("c:\\tmp\\" + fileName);
                // Row 1 holds headers, so data starts at row 2. RowCount is the last used row of
                // the active sheet.
                for (int Row = 2; Row <= Result.RowCount; Row++)
                {
                    iFlag = 0;

                    // Blank rows are skipped, but an eleventh consecutive blank column-1 cell ends
                    // the loop. Trace: blanks 1 to 10 raise no_esta_vacio from 0 to 10, and the
                    // next blank finds it at 10 and breaks. Any filled cell read below resets the
                    // counter to 0.
                    if (Result.GetCellValue(Row, 1) == null) { if (no_esta_vacio == 10) { break; } else { no_esta_vacio++; } }
                    else
                    {
                    //=====================================================
                    //==================== Validacion  ====================

                    if (Result.GetCellValue(Row, 1) != null)
                    { sProcAlmacen = Result.GetCellValue(Row, 1).ToString(); no_esta_vacio = 0; }
                    else
                    {    Result.SetCellValue(Row, 50, "Es necesario la Clave de Servicio de Almacen"); iTotalErrore = 1; iFlag = 1;   }

                    // Optional columns follow this pattern: copy the cell text when present,
                    // otherwise clear the variable.
                    if (Result.GetCellValue(Row, 2) != null)
                    { sProcDistribucion = Result.GetCellValue(Row, 2).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sProcDistribucion = "";
                    }

                    if (Result.GetCellValue(Row, 3) != null)
                    { sRefCliente = Result.GetCellValue(Row, 3).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        // Each missing required cell writes its message to the same cell, column
                        // 50. If several are missing in one row, only the message from the last
                        // check survives.
                        Result.SetCellValue(Row, 50, "Es necesario el numero de Referencia"); iTotalErrore = 1; iFlag = 1; 
                    }

                    if (Result.GetCellValue(Row, 4) != null)
                    { sPedido = Result.GetCellValue(Row, 4).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sPedido = "";
                    }

                    if (Result.GetCellValue(Row, 5) != null)
                    {
                        sReferenciaGuia = Result.GetCellValue(Row, 5).ToString();
                        no_esta_vacio = 0;
                    }
                    else
                    {
                        sReferenciaGuia = "";
                    }


                    // Column 6, the origin warehouse key, is required; column 7 is optional and is
                    // sent separately as @ID_AlmacenLDD.
                    if (Result.GetCellValue(Row, 6) != null)
                    { sOrigenCve = Result.GetCellValue(Row, 6).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesario la clave de Almacen de Origen"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 7) != null)
                    { sOrigenAlmacen = Result.GetCellValue(Row, 7).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sOrigenAlmacen = "";
                    }

                    if (Result.GetCellValue(Row, 8) != null)
                    { sClaveTransportista = Result.GetCellValue(Row, 8).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sClaveTransportista = "";
                    }

                    if (Result.GetCellValue(Row, 9) != null)
                    { sGuia = Result.GetCellValue(Row, 9).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sGuia = "";
                    }
            
                    // Columns 10 to 13 are required. Column 11 is sent to the procedure as
                    // @ID_EntidadNegocioDireccionOrigen, and column 13 as
                    // @ID_EntidadNegocioDireccionDestino.
                    if (Result.GetCellValue(Row, 10) != null)
                    { sCveEntidadNegocioClienteOrigen = Result.GetCellValue(Row, 10).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesario la Entidad Origen"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 11) != null)
                    { sCveEntidadNegocioDireccionDestino = Result.GetCellValue(Row, 11).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesaria la Clave de Direccion de Entrega"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 12) != null)
                    { sCveEntidadNegocioClienteDestino = Result.GetCellValue(Row, 12).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesario la Entidad Destino"); iTotalErrore = 1; iFlag = 1; }

                    
                    if (Result.GetCellValue(Row, 13) != null)
                    { sDestinoCve = Result.GetCellValue(Row, 13).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesaria la Clave de Direccion de Entrega"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 14) != null)
                    { sClaveDestinoReal = Result.GetCellValue(Row, 14).ToString(); no_esta_vacio = 0; }

                    // Columns 15 to 24 are optional address and contact data. Each is sent as NULL
                    // when blank.
                    if (Result.GetCellValue(Row, 15) != null)
                    { sPais = Result.GetCellValue(Row, 15).ToString(); no_esta_vacio = 0; }
                    else
                    { sPais = ""; }

                    if (Result.GetCellValue(Row, 16) != null)
                    { sEstado = Result.GetCellValue(Row, 16).ToString(); no_esta_vacio = 0; }
                    else
                    { sEstado = ""; }

                    if (Result.GetCellValue(Row, 17) != null)
                    { sMunicipio = Result.GetCellValue(Row, 17).ToString(); no_esta_vacio = 0; }
                    else
                    { sMunicipio = ""; }

                    if (Result.GetCellValue(Row, 18) != null)
                    { sColonia = Result.GetCellValue(Row, 18).ToString(); no_esta_vacio = 0; }
                    else
                    { sColonia = ""; }

                    if (Result.GetCellValue(Row, 19) != null)
                    { sCP = Result.GetCellValue(Row, 19).ToString(); no_esta_vacio = 0; }
                    else
                    { sCP = ""; }

                    if (Result.GetCellValue(Row, 20) != null)
                    { sCalle = Result.GetCellValue(Row, 20).ToString(); no_esta_vacio = 0; }
                    else
                    { sCalle = ""; }

                    if (Result.GetCellValue(Row, 21) != null)
                    { sNumeroDir = Result.GetCellValue(Row, 21).ToString(); no_esta_vacio = 0; }
                    else
                    { sNumeroDir = ""; }

                    if (Result.GetCellValue(Row, 22) != null)
                    { sTelefono = Result.GetCellValue(Row, 22).ToString(); no_esta_vacio = 0; }
                    else
                    { sTelefono = ""; }

                    if (Result.GetCellValue(Row, 23) != null)
                    { sCorreo = Result.GetCellValue(Row, 23).ToString(); no_esta_vacio = 0; }
                    else
                    { sCorreo = ""; }

                    if (Result.GetCellValue(Row, 24) != null)
                    { sContacto = Result.GetCellValue(Row, 24).ToString(); no_esta_vacio = 0; }
                    else
                    { sContacto = ""; }

                    if (Result.GetCellValue(Row, 25) != null)
                    { sFechaEmbarque = Result.GetCellValue(Row, 25).ToString(); no_esta_vacio = 0; }
                    else
                    { sFechaEmbarque = ""; }

                    // Both commitment dates, columns 26 and 27, are required. Column 25, the
                    // shipping date, is optional.
                    if (Result.GetCellValue(Row, 26) != null)
                    { sFechaCompromisoInicio = Result.GetCellValue(Row, 26).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesaria la Fecha Compromiso Inicio"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 27) != null)
                    { sFechaCompromisoFin = Result.GetCellValue(Row, 27).ToString(); no_esta_vacio = 0; }
                    else { sFechaCompromisoFin = "";
                        Result.SetCellValue(Row, 50, "Es necesaria  la Fecha Compromiso termino"); iTotalErrore = 1; iFlag = 1;
                        }

                    if (Result.GetCellValue(Row, 28) != null)
                    { sObservaciones = Result.GetCellValue(Row, 28).ToString(); no_esta_vacio = 0; }
                    else
                    { sObservaciones = ""; }

                    if (Result.GetCellValue(Row, 29) != null)
                    { sClaveVehiculo = Result.GetCellValue(Row, 29).ToString(); no_esta_vacio = 0; }
                    else
                    { sClaveVehiculo = ""; }

                    // The product key (column 30) and the requested quantity (column 33) are
                    // required. The quantity is passed as quoted text, so any numeric conversion
                    // happens in the procedure.
                    if (Result.GetCellValue(Row, 30) != null)
                    { sClaveProducto = Result.GetCellValue(Row, 30).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesaria la Clave de Producto"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 31) != null)
                    { sPO = Result.GetCellValue(Row, 31).ToString(); no_esta_vacio = 0; }
                    else
                    { sPO = ""; }

                    if (Result.GetCellValue(Row, 32) != null)
                    { sSalesOrder = Result.GetCellValue(Row, 32).ToString(); no_esta_vacio = 0; }
                    else
                    { sSalesOrder = ""; }

                    if (Result.GetCellValue(Row, 33) != null)
                    { sCantidadSolicitada = Result.GetCellValue(Row, 33).ToString(); no_esta_vacio = 0; }
                    else
                    { Result.SetCellValue(Row, 50, "Es necesaria la Cantidad Solicitada"); iTotalErrore = 1; iFlag = 1; }

                    if (Result.GetCellValue(Row, 34) != null)
                    { sTarima = Result.GetCellValue(Row, 34).ToString(); no_esta_vacio = 0; }
                    else
                    { sTarima = ""; }

                    // Lot (column 35) is required. It is also cleared here so a previous row's lot
                    // is not kept in the variable.
                    if (Result.GetCellValue(Row, 35) != null)
                    { sLote = Result.GetCellValue(Row, 35).ToString(); no_esta_vacio = 0; }
                    else
                    {
                        sLote = "";
                        Result.SetCellValue(Row, 50, "El lote es un campo obligatorio");
                        iTotalErrore = 1; iFlag = 1;
                    }
                    // Columns 36 to 41 are optional serials, supplier, customer delivery request
                    // date and incident key.
                    if (Result.GetCellValue(Row, 36) != null)
                    { sSerieProducto = Result.GetCellValue(Row, 36).ToString(); no_esta_vacio = 0; }
                    else
                    { sSerieProducto = ""; }

                    if (Result.GetCellValue(Row, 37) != null)
                    { sSerieFabricante = Result.GetCellValue(Row, 37).ToString(); no_esta_vacio = 0; }
                    else
                    { sSerieFabricante = ""; }

                    if (Result.GetCellValue(Row, 38) != null)
                    { sSerieAlfanumerica = Result.GetCellValue(Row, 38).ToString(); no_esta_vacio = 0; }
                    else
                    { sSerieAlfanumerica = ""; }

                    if (Result.GetCellValue(Row, 39) != null)
                    { sCatProveedor = Result.GetCellValue(Row, 39).ToString(); no_esta_vacio = 0; }
                    else
                    { sCatProveedor = ""; }

                    if (Result.GetCellValue(Row, 40) != null)
                    { sFechaSolicitudEntregaCliente = Result.GetCellValue(Row, 40).ToString(); no_esta_vacio = 0; }
                    else
                    { sFechaSolicitudEntregaCliente = ""; }

                    if (Result.GetCellValue(Row, 41) != null)
                    { sClaveIncidencia = Result.GetCellValue(Row, 41).ToString(); no_esta_vacio = 0; }
                    else
                    { sClaveIncidencia = ""; }
                    // Column 42 is optional. Unlike the other values, it is always sent quoted, so
                    // a blank cell reaches the procedure as an empty string, not NULL.
                    CorreoDestinatario = Result.GetCellValue(Row, 42) != null ? Result.GetCellValue(Row, 42).ToString() : "";
                    
                    // Only rows without a missing required cell are sent to the database. Flagged
                    // rows have already set iTotalErrore, so the file as a whole will be rolled
                    // back anyway.
                    if (iFlag == 0)
                    {
                // Builds one EXEC text with named parameters. Each value is trimmed; an empty
                // result becomes SQL NULL, otherwise it is passed through EscaparSql and quoted.
                // For example, "  " gives NULL and " A1 " gives 'A1'. Row and fileName are also
                // sent, so each staged record can later be matched back to its Excel line.
                oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(IDPersona.ToString().Trim()) + "'") 
                                                                                            + ", @ProcedimientoAlmacen = " + (sProcAlmacen.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sProcAlmacen.ToString().Trim()) + "'")
                                                                                            + ", @ProcedimientoDistribucion = " + (sProcDistribucion.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sProcDistribucion.ToString().Trim()) + "'") 
                                                                                            + ", @ID_Almacen = " + (sOrigenCve.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sOrigenCve.ToString().Trim()) + "'") 
                                                                                            + ", @ID_AlmacenLDD = " + (sOrigenAlmacen.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sOrigenAlmacen.ToString().Trim()) + "'")                     
                                                                                            + ", @ID_Transportista = " + (sClaveTransportista.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sClaveTransportista.ToString().Trim()) + "'")                     
                                                                                            + ", @ID_EntidadNegocioClienteOrigen = " + (sCveEntidadNegocioClienteOrigen.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCveEntidadNegocioClienteOrigen.ToString().Trim()) + "'")
                                                                                            + ", @ID_EntidadNegocioDireccionOrigen = " + (sCveEntidadNegocioDireccionDestino.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCveEntidadNegocioDireccionDestino.ToString().Trim()) + "'") 
                                                                                            + ", @ID_EntidadNegocioClienteDestino = " + (sCveEntidadNegocioClienteDestino.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCveEntidadNegocioClienteDestino.ToString().Trim()) + "'") 
                                                                                            + ", @ID_EntidadNegocioDireccionDestino = " + (sDestinoCve.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sDestinoCve.ToString().Trim()) + "'") 
                                                                                            + ", @ID_Pais = " + (sPais.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sPais.ToString().Trim()) + "'") 
                                                                                            + ", @ID_Estado = " + (sEstado.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sEstado.ToString().Trim()) + "'") 
                                                                                            + ", @ID_DelegacionMunicipio = " + (sMunicipio.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sMunicipio.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Referencia = " + (sRefCliente.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sRefCliente.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Pedido = " + (sPedido.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sPedido.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Guia = " + (sGuia.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sGuia.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Colonia = " + (sColonia.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sColonia.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Calle = " + (sCalle.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCalle.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Numero = " + (sNumeroDir.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sNumeroDir.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_CP = " + (sCP.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCP.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Telefono = " + (sTelefono.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sTelefono.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Email = " + (sCorreo.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCorreo.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Contacto = " + (sContacto.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sContacto.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_FechaEmbarque = " + (sFechaEmbarque.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sFechaEmbarque.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_FechaCompromisoInicio = " + (sFechaCompromisoInicio.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sFechaCompromisoInicio.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_FechaCompromisoTermino = " + (sFechaCompromisoFin.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sFechaCompromisoFin.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Observaciones = " + (sObservaciones.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sObservaciones.ToString().Trim()) + "'") 
                                                                                            + ", @ID_Vehiculo = " + (sClaveVehiculo.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sClaveVehiculo.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_ClaveProducto = " + (sClaveProducto.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sClaveProducto.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_PO = " + (sPO.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sPO.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_SalesOrder = " + (sSalesOrder.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sSalesOrder.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Cantidad = " + (sCantidadSolicitada.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCantidadSolicitada.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Tarima = " + (sTarima.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sTarima.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Lote = " + (sLote.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sLote.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_Serie = " + (sSerieProducto.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sSerieProducto.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_SerieFabrica = " + (sSerieFabricante.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sSerieFabricante.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_SerieKit = " + (sSerieAlfanumerica.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sSerieAlfanumerica.ToString().Trim()) + "'") 
                                                                                            + ", @ID_Proveedor  = " + (sCatProveedor.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sCatProveedor.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_FechaRecepcion = " + (sFechaSolicitudEntregaCliente.ToString().Trim().Length.Equals(0) ? "NULL" : "'" + EscaparSql(sFechaSolicitudEntregaCliente.ToString().Trim()) + "'") 
                                                                                            + ", @ImpSal_LineaExcel = '" + Row.ToString() + "', @ImpSal_Archivo = '" 
                                                                                            + EscaparSql(fileName.ToString().Trim()) + "', @ID_IncidenciaOrdenEmbarque = " + ((sClaveIncidencia != null && sClaveIncidencia.Trim().Length != 0) ? "'" + EscaparSql(sClaveIncidencia.Trim()) + "'" : "NULL") 
                                                                                            + ", @imp_CorreoDestinatario = '"+EscaparSql(CorreoDestinatario.ToString().Trim())+"'";
                            // The procedure reports per row: a first result row with error "0"
                            // means accepted; anything else carries a DescripcionError text.
                            oDataSet = oData.GetData(oConection, oTransaction);
                            if (oDataSet.Tables[0].Rows.Count > 0)
                            {
                                if (oDataSet.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    // The row is only staged inside the open transaction. If
                                    // another row fails later, this "Datos Procesados" row is
                                    // rolled back too, even though its log message stays.
                                    Result.SetCellValue(Row, 50, "Datos Procesados");
                                }
                                else
                                {
                                    Result.SetCellValue(Row, 50, "No se Procesaron los Datos:" + oDataSet.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    iTotalErrore = 1;
                                }
                            }
                            else
                            {
                                // An empty result set counts as a failure of this row.
                                Result.SetCellValue(Row, 50, "Error al procesar los datos");
                                iTotalErrore = 1; iFlag = 1;
                            }

                    }
                    }
                }
                // Generation runs only when every row was accepted. One bad row keeps the whole
                // file out of the database.
                if (iTotalErrore == 0)
                {
                    // Passes the user and the file name by position. The user value is inserted
                    // as-is, unlike the quoted file name.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparSql(fileName.ToString().Trim()) + "'";
                    oDataSet = oData.GetData(oConection, oTransaction);
                    // An empty result from the generator is treated as failure and rolls back at
                    // the else branch below.
                    if (oDataSet.Tables[0].Rows.Count > 0)
                    {
                        // After generation, staged lines of this file with an ImpSal_Consumo value
                        // are the ones the generator could not complete. Any such line fails the
                        // whole import.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                        DataSet dataSet_L = oData.GetData(oConection, oTransaction);
                        if (dataSet_L.Tables[0].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow dr in dataSet_L.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the Row number sent earlier, so the
                                // message lands on the originating Excel row. A non-numeric value
                                // would make int.Parse throw and fall into the catch.
                                Result.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), 50, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Rolls back the staged rows and the generated output together, then
                            // records the failure in row 1 and saves the log.
                            oTransaction.Rollback();
                            oConection.Close();
                            Result.SetCellValue(1, 50, "No se Genero las Salidas");
                            Result.Save("c:\\tmp\\log_" + fileName);
                            return false;

                        }
                        else
                        {
                            // Success path: the log is saved before Commit, then execution falls
                            // through to the final return true.
                            Result.SetCellValue(1, 50, "Se generaron las Salidas");
                            Result.Save("c:\\tmp\\log_" + fileName);
                            oTransaction.Commit();
                            oConection.Close();
                        }

                    }
                    else
                    {
                        // The generator returned no rows, so nothing is kept.
                        Result.SetCellValue(1, 50, "No se generaron las salidas");
                        Result.Save("c:\\tmp\\log_" + fileName);
                        oTransaction.Rollback();
                        oConection.Close();
                        return false;
                    }

                }
                else
                {
                    // At least one row was rejected or incomplete. Everything staged for this file
                    // is discarded, including rows marked "Datos Procesados".
                    oTransaction.Rollback();
                    Result.SetCellValue(1, 50, "No se Realizaron la salidas");
                    Result.Save("c:\\tmp\\log_" + fileName);
                    oConection.Close();
                    return false;
                }


            }
            catch (Exception ex)
            {
                // Writes the exception text into row 1, column 50 and the last SQL text that was
                // set into column 51, so the log shows which statement was running when the
                // failure occurred.
                Result.SetCellValue(1, 50, ex.ToString());
                Result.SetCellValue(1, 50 + 1, oData.Sentencia.ToString());
                oTransaction.Rollback();
                oConection.Close();

                // The log is saved only after the rollback and close, so the transaction is ended
                // even if saving the workbook throws.
                Result.Save("c:\\tmp\\log_" + fileName);
                return false;
            }

        }
        else
        {
            // No uploaded file: the empty transaction is rolled back and no log workbook is
            // produced.
            oTransaction.Rollback();
            oConection.Close();
            return false;
        }

        // Reached only from the commit branch; every other path has already returned false.
        return true;
    }
}
