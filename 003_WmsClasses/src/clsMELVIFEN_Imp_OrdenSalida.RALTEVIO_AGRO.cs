/*
 * Imports warehouse outbound orders from an uploaded spreadsheet, all inside one database
 * transaction. The upload is saved under c:\tmp, and a file name already recorded in
 * melvifen_importacionSal is rejected. Each row from the second onward is then read, checked for
 * required columns and sent to sp_MELVIFEN_ImpSal. Only when every row passes does
 * sp_MELVIFEN_GeneraImpSalida run, and the transaction commits only if that call returns rows and
 * no staged row carries a consumption message. Except when no file was uploaded, a status is
 * written into column 50 and the workbook is saved as a "log_" copy. The method also uses class
 * members str_cnx, fileName, oData and CorreoDestinatario.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Importación de Salidas de Almacén
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida: clsMELVIFEN_ClaseBase_Importacion
{

    //**************************************************************************************
    // Objetivo    :Importa la informacion de las salidas de Almacenes
    //**************************************************************************************
    public bool OrdenSalidaRALTEVIO_AGRO(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,string servidorpro)
    {
        // Row values live outside the row loop, so any value not reassigned on a row would keep
        // the previous row's content. Required fields are overwritten on every row that passes
        // validation. Optional fields are either given "" in an else branch or cleared at the
        // start of each row.
        string ProcesamientoAlmacen = "", ProcesamientoDistribucion = "", Referencia = "", Pedido = "", ID_Almacen = "", ID_AlmacenLDD = "", ID_Transportista = "", ID_EntidadNegocioClienteOrigen = "";
        string ID_EntidadNegocioDireccionOrigen = "", ID_EntidadNegocioClienteDestino = "", ID_EntidadNegocioDireccionDestino = "", ID_Pais = "", ID_Estado = "", ID_DelegacionMunicipio = "", Guia = "", impsal_telefono = "", impsal_colonia = "", impsal_calle = "", impsal_numero = "", impsal_cp = "", impsal_email = "", impsal_contacto = "", impsal_fechaembarque = "", impsal_fechaCompromisoInicio = "", impsal_fechaCompromisoTermino = "", impsal_observaviones = "";
        string ID_Vehiculo = ""; 
        // Product, lot, serial and quantity values are kept as text. Any numeric or date
        // conversion is left to the stored procedure that receives them.
        string ImpSal_ClaveProducto = ""; string ImpSal_PO = ""; string ImpSal_SalesOrder = ""; string ImpSal_Cantidad = ""; string ImpSal_Tarima = ""; string ImpSal_Lote = "";
        string ImpSal_Serie = ""; string ImpSal_SerieFabrica = ""; string ImpSal_SerieKit = ""; string ID_Proveedor = ""; string ImpSal_FechaRecepcion = "", ImpSal_IncidenciaOrdenEmbarque = "";
         // Column 50 of the sheet is the status column. Each data row gets its own result there,
         // row 1 gets the overall result, and the exception handler also writes the last SQL
         // statement one column further right, in column 51.
         int posicion_final = 50;
         // Reused for the result of the per-row staging call and later for the result of the
         // generation call.
         DataSet dstRes = new DataSet();
        //*********************************************************************************
        // Objetivo    :Importa la informacion de las salidas de Almacenes
        //*********************************************************************************
        string strRut1 = @"c:\tmp\";
        // Error flags only the current row and is cleared at the start of every row. Error_Generar
        // is never cleared, so one bad row blocks generation for the whole file. Empty counts
        // consecutive rows whose first column is blank.
        int Error = 0;
        int Error_Generar = 0;
        int Empty = 0;
        // The connection string comes from the trimmed server and entity names and is kept in
        // str_cnx.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        //Conectamos con la bd
        IDbConnection Conn = new SqlConnection(str_cnx); //Usando SQL Server   
        // The connection and transaction open before the upload is checked. Every exit below must
        // therefore roll back or commit and then close the connection.
        Conn.Open();
        // Every query goes through oData.GetData with this connection and transaction. The
        // duplicate check, row staging, generation and consumption read all see the same
        // uncommitted work, so one rollback undoes everything the file did.
        IDbTransaction dbTran = Conn.BeginTransaction();
      
        // Without an uploaded file, control goes to the final else branch, which rolls back and
        // returns false without writing any log.
        if (fuLEnt.HasFile)
        {
            // GetFileName keeps only the name part of the client's path. The same name is the key
            // stored in ImpSal_Archivo, so it drives both the duplicate check and the later
            // queries for this file.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            strRut1 = strRut1 + fileName;
            fuLEnt.SaveAs(strRut1);
            FlexCel.XlsAdapter.XlsFile Archivo = new FlexCel.XlsAdapter.XlsFile(true);

            // Duplicate detection compares only the file name. Single quotes are doubled so a name
            // such as AB'12.xlsx becomes 'AB''12.xlsx' in the SQL text.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet dstidentificador = oData.GetData(Conn, dbTran);
            // Any matching row rejects the file, even if its contents differ from the earlier
            // upload.
            if (dstidentificador.Tables[0].Rows.Count > 0)
            {
                // The saved upload is reopened to write the rejection note in row 1. The note goes
                // into the "log_" copy, so the saved upload itself is not changed.
                Archivo.Open(@"c:\tmp\" + fileName);
                Archivo.SetCellValue(1, posicion_final, "Anteriormente ya fue procesado este archivo");
                Archivo.Save(@"c:\tmp\log_" + fileName);
              
                // Nothing has been written yet; the rollback only ends the transaction before
                // returning false.
                dbTran.Rollback();
                
                   Conn.Close();
                
                return false;
            }
            else
            {
                try
                {
                    
                        // The workbook stays open for the whole loop. Row results are written into
                        // it in memory and saved once at whichever exit is reached.
                        Archivo.Open(@"c:\tmp\" + fileName);

                        // Row 1 is treated as the header, so data starts at row 2. RowCount comes
                        // from the file, and trailing blank rows are also limited by the Empty
                        // counter.
                        for (int xRow = 2; xRow <= Archivo.RowCount; xRow++)
                        {
                           
                            // Clears the per-row error flag. Error_Generar is left alone so errors
                            // from earlier rows still count.
                            Error = 0;
                            // These optional fields have no else branch when their cell is blank,
                            // so they are cleared here. Without this, a blank cell would send the
                            // previous row's value.
                            ID_Pais = ""; ID_Estado = ""; ID_DelegacionMunicipio = ""; impsal_colonia = ""; impsal_cp = ""; impsal_calle = ""; impsal_numero = ""; impsal_telefono = ""; impsal_email = ""; impsal_observaviones = ""; ImpSal_PO = ""; ImpSal_SalesOrder = ""; ImpSal_Tarima = "";

                            //obligatorios
                            if (Archivo.GetCellValue(xRow, 1) == null)
                            {
                                // The loop stops at the eleventh consecutive blank row: ten blank
                                // rows raise Empty from 0 to 10, and the next one finds Empty ==
                                // 10 and breaks. Any row with column 1 filled resets the count.
                                if (Empty == 10)
                                {
                                    break;
                                }
                                else
                                {
                                    Empty = Empty + 1;
                                }
                            }
                            else
                            {
                                //obligatorios
                                if (Archivo.GetCellValue(xRow, 1) != null)
                                {
                                    // Column 1 holds the warehouse processing key. Reading it
                                    // resets the blank-row counter.
                                    ProcesamientoAlmacen = Archivo.GetCellValue(xRow, 1).ToString();
                                    Empty = 0;
                                }
                                else
                                {
                                    Archivo.SetCellValue(xRow, posicion_final, "Es necesario la Clave de Servicio de Almacen");
                                    Error_Generar = 1;
                                    Error = 1;
                                }
                                if (Archivo.GetCellValue(xRow, 2) != null)
                                {
                                    // Columns 2 and 4 are optional. A blank cell gives "", which
                                    // the statement builder later turns into SQL NULL.
                                    ProcesamientoDistribucion = Archivo.GetCellValue(xRow, 2).ToString();
                                    Empty = 0;
                                }
                                else
                                {
                                    ProcesamientoDistribucion = "";
                                }
                                if (Archivo.GetCellValue(xRow, 3) != null)
                                {
                                    Referencia = Archivo.GetCellValue(xRow, 3).ToString();
                                    Empty = 0;
                                }
                                else
                                {
                                    // Every missing required column writes its message to the same
                                    // status cell. When several are missing, only the last message
                                    // written remains visible for that row.
                                    Archivo.SetCellValue(xRow, posicion_final, "Es necesario el numero de Referencia");
                                    Error_Generar = 1;
                                    Error = 1;
                                }
                                if (Archivo.GetCellValue(xRow, 4) != null)
                                {
                                    Pedido = Archivo.GetCellValue(xRow, 4).ToString();
                                    Empty = 0;
                                }

                                else
                                {
                                    Pedido = "";
                                }
                                    // Column 5 is never read. Column 6, the origin warehouse, is
                                    // required.
                                    if (Archivo.GetCellValue(xRow, 6) != null)
                                    {
                                        ID_Almacen = Archivo.GetCellValue(xRow, 6).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {

                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesario la clave de Almacen de Origen");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    // Columns 7, 8 and 9 (LDD warehouse, carrier, waybill) are
                                    // optional and become "" when blank.
                                    if (Archivo.GetCellValue(xRow, 7) != null)
                                    {
                                        ID_AlmacenLDD = Archivo.GetCellValue(xRow, 7).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ID_AlmacenLDD = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 8) != null)
                                    {
                                        ID_Transportista = Archivo.GetCellValue(xRow, 8).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ID_Transportista = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 9) != null)
                                    {
                                        Guia = Archivo.GetCellValue(xRow, 9).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Guia = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 10) != null)
                                    {
                                        // Columns 10 to 13 hold the origin and destination
                                        // entities and their addresses, and all four are required.
                                        // Columns 11 and 13 write the same message text when
                                        // missing.
                                        ID_EntidadNegocioClienteOrigen = Archivo.GetCellValue(xRow, 10).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesario la Entidad Origen");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 11) != null)
                                    {
                                        ID_EntidadNegocioDireccionOrigen = Archivo.GetCellValue(xRow, 11).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesaria la Clave de Direccion de Entrega");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 12) != null)
                                    {
                                        ID_EntidadNegocioClienteDestino = Archivo.GetCellValue(xRow, 12).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesario la Entidad Destino");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 13) != null)
                                    {
                                        ID_EntidadNegocioDireccionDestino = Archivo.GetCellValue(xRow, 13).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final,"Es necesaria la Clave de Direccion de Entrega");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    // Columns 15 to 23 hold optional country, state, municipality
                                    // and street-address data. They have no else branch and rely
                                    // on the clearing done at the start of each row. Column 14 is
                                    // never read.
                                    if (Archivo.GetCellValue(xRow, 15) != null)
                                    {
                                        ID_Pais = Archivo.GetCellValue(xRow, 15).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 16) != null)
                                    {
                                        ID_Estado = Archivo.GetCellValue(xRow, 16).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 17) != null)
                                    {
                                        ID_DelegacionMunicipio = Archivo.GetCellValue(xRow, 17).ToString();
                                        Empty = 0;
                                    }
                                   
                                    if (Archivo.GetCellValue(xRow, 18) != null)
                                    {
                                        impsal_colonia = Archivo.GetCellValue(xRow, 18).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 19) != null)
                                    {
                                        impsal_cp = Archivo.GetCellValue(xRow, 19).ToString();
                                        Empty = 0;
                                    }
                                   
                                    if (Archivo.GetCellValue(xRow, 20) != null)
                                    {
                                        impsal_calle = Archivo.GetCellValue(xRow, 20).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 21) != null)
                                    {
                                        impsal_numero = Archivo.GetCellValue(xRow, 21).ToString();
                                        Empty = 0;
                                    }
                                   
                                    if (Archivo.GetCellValue(xRow, 22) != null)
                                    {
                                        impsal_telefono = Archivo.GetCellValue(xRow, 22).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 23) != null)
                                    {
                                        impsal_email = Archivo.GetCellValue(xRow, 23).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 24) != null)
                                    {
                                        // Columns 24 and 25 (contact and shipping date) are
                                        // optional and become "" when blank.
                                        impsal_contacto = Archivo.GetCellValue(xRow, 24).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        impsal_contacto = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 25) != null)
                                    {
                                        impsal_fechaembarque = Archivo.GetCellValue(xRow, 25).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        impsal_fechaembarque = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 26) != null)
                                    {
                                        // Column 26, the commitment start date, is required. It is
                                        // kept as the cell's text without any date check here.
                                        impsal_fechaCompromisoInicio = Archivo.GetCellValue(xRow, 26).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesaria la Fecha Compromiso Inicio");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 27) != null)
                                    {
                                        impsal_fechaCompromisoTermino = Archivo.GetCellValue(xRow, 27).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        // Column 27, the commitment end date, is required. The
                                        // value is cleared as well, but a flagged row is never
                                        // sent.
                                        impsal_fechaCompromisoTermino = "";
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesaria  la Fecha Compromiso termino");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 28) != null)
                                    {
                                        // Column 28 (observations) is optional and relies on the
                                        // per-row clearing. Column 29 (vehicle) becomes "" when
                                        // blank.
                                        impsal_observaviones = Archivo.GetCellValue(xRow, 28).ToString();
                                        Empty = 0;
                                    }
                                
                                    if (Archivo.GetCellValue(xRow, 29) != null)
                                    {
                                        ID_Vehiculo = Archivo.GetCellValue(xRow, 29).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ID_Vehiculo = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 30) != null)
                                    {

                                        // Column 30, the product key, is required. Columns 31 and
                                        // 32 are optional and cleared per row.
                                        ImpSal_ClaveProducto = Archivo.GetCellValue(xRow, 30).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesaria la Clave de Producto");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 31) != null)
                                    {
                                        ImpSal_PO = Archivo.GetCellValue(xRow, 31).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 32) != null)
                                    {
                                        ImpSal_SalesOrder = Archivo.GetCellValue(xRow, 32).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 33) != null)
                                    {
                                        // Column 33, the requested quantity, is required, but only
                                        // its presence is checked. Whether it is numeric is not
                                        // checked here.
                                        ImpSal_Cantidad = Archivo.GetCellValue(xRow, 33).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        Archivo.SetCellValue(xRow, posicion_final, "Es necesaria la Cantidad Solicitada");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 34) != null)
                                    {
                                        ImpSal_Tarima = Archivo.GetCellValue(xRow, 34).ToString();
                                        Empty = 0;
                                    }
                                    
                                    if (Archivo.GetCellValue(xRow, 35) != null)
                                    {
                                        // Column 35, the lot, is required. Column 34 (pallet) is
                                        // optional and cleared per row.
                                        ImpSal_Lote = Archivo.GetCellValue(xRow, 35).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ImpSal_Lote = "";
                                        Archivo.SetCellValue(xRow, posicion_final, "El lote es un campo obligatorio");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                    if (Archivo.GetCellValue(xRow, 36) != null)
                                    {
                                        // Columns 36 to 41 (serials, supplier, reception date,
                                        // shipping incident) are optional and become "" when
                                        // blank.
                                        ImpSal_Serie = Archivo.GetCellValue(xRow, 36).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ImpSal_Serie = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 37) != null)
                                    {
                                        ImpSal_SerieFabrica = Archivo.GetCellValue(xRow, 37).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ImpSal_SerieFabrica = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 38) != null)
                                    {
                                        ImpSal_SerieKit = Archivo.GetCellValue(xRow, 38).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ImpSal_SerieKit = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 39) != null)
                                    {
                                        ID_Proveedor = Archivo.GetCellValue(xRow, 39).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ID_Proveedor = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 40) != null)
                                    {
                                        ImpSal_FechaRecepcion = Archivo.GetCellValue(xRow, 40).ToString();
                                        Empty = 0;
                                    }
                                    else
                                    {
                                        ImpSal_FechaRecepcion = "";
                                    }
                                    if (Archivo.GetCellValue(xRow, 41) != null)
                                        {
                                            ImpSal_IncidenciaOrdenEmbarque  = Archivo.GetCellValue(xRow, 41).ToString();
                                            Empty = 0;
                                        }
                                        else
                                        {
                                            ImpSal_IncidenciaOrdenEmbarque  = "";
                                        }
                                    if (Archivo.GetCellValue(xRow, 42) != null)
                                    {
                                        // Column 42 goes into the class member CorreoDestinatario.
                                        // Unlike the other fields, it is sent as a quoted string
                                        // even when empty, never as NULL.
                                        CorreoDestinatario = Archivo.GetCellValue(xRow, 42).ToString();
                                    }
                                    else
                                    {
                                        CorreoDestinatario = "";
                                    }

                                // A row with any validation error is not sent, but the loop goes
                                // on so the log shows the problems of every row in one pass.
                                if (Error == 0)
                                {


                                    // Builds one execute statement. Each value is trimmed; an
                                    // empty result becomes NULL, and anything else is wrapped in
                                    // single quotes with inner quotes doubled. For example, "
                                    // AB'12 " becomes 'AB''12' and "   " becomes NULL. The
                                    // spreadsheet row number goes in as ImpSal_LineaExcel, and the
                                    // file name as ImpSal_Archivo. Both are used after generation
                                    // to find this file's staged rows and map messages back to
                                    // spreadsheet rows.
                                    oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + ((IDPersona.ToString().Trim().Length == 0) ? @"NULL" : @"'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoAlmacen = " + ((ProcesamientoAlmacen.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ProcesamientoAlmacen.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoDistribucion = " + ((ProcesamientoDistribucion.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ProcesamientoDistribucion.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Almacen = "
                                        + ((ID_Almacen.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Almacen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_AlmacenLDD = " + ((ID_AlmacenLDD.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_AlmacenLDD.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Transportista = " + ((ID_Transportista.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Transportista.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteOrigen = " + ((ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_EntidadNegocioClienteOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionOrigen = "
                                        + ((ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_EntidadNegocioDireccionOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteDestino = " + ((ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_EntidadNegocioClienteDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionDestino = " + ((ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_EntidadNegocioDireccionDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Pais = " + ((ID_Pais.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Pais.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Estado = "
                                        + ((ID_Estado.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Estado.ToString().Trim().Replace("'", "''") + "'") + ", @ID_DelegacionMunicipio = " + ((ID_DelegacionMunicipio.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Referencia = " + ((Referencia.ToString().Trim().Length == 0) ? @"NULL" : @"'" + Referencia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Pedido = " + ((Pedido.ToString().Trim().Length == 0) ? @"NULL" : @"'" + Pedido.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Guia = "
                                        + ((Guia.ToString().Trim().Length == 0) ? @"NULL" : @"'" + Guia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Colonia = " + ((impsal_colonia.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_colonia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Calle = " + ((impsal_calle.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_calle.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Numero = " + ((impsal_numero.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_numero.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_CP = " + ((impsal_cp.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_cp.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Telefono = "
                                        + ((impsal_telefono.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_telefono.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Email = " + ((impsal_email.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_email.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Contacto = " + ((impsal_contacto.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_contacto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaEmbarque = " + ((impsal_fechaembarque.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_fechaembarque.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoInicio = "
                                        + ((impsal_fechaCompromisoInicio.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_fechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoTermino = " + ((impsal_fechaCompromisoTermino.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_fechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Observaciones = " + ((impsal_observaviones.ToString().Trim().Length == 0) ? @"NULL" : @"'" + impsal_observaviones.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Vehiculo = "
                                        + ((ID_Vehiculo.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Vehiculo.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_ClaveProducto = " + ((ImpSal_ClaveProducto.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_ClaveProducto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_PO = "
                                        + ((ImpSal_PO.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_PO.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SalesOrder = " + ((ImpSal_SalesOrder.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_SalesOrder.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Cantidad = " + ((ImpSal_Cantidad.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_Cantidad.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Tarima = "
                                        + ((ImpSal_Tarima.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_Tarima.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Lote = " + ((ImpSal_Lote.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_Lote.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Serie = " + ((ImpSal_Serie.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_Serie.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieFabrica = " + ((ImpSal_SerieFabrica.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_SerieFabrica.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieKit = "
                                        + ((ImpSal_SerieKit.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_SerieKit.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Proveedor = " + ((ID_Proveedor.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ID_Proveedor.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaRecepcion = " + ((ImpSal_FechaRecepcion.ToString().Trim().Length == 0) ? @"NULL" : @"'" + ImpSal_FechaRecepcion.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_LineaExcel = '" + xRow.ToString() + "', "
                                        + "@ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "', @ID_IncidenciaOrdenEmbarque = " + ((!(@ImpSal_IncidenciaOrdenEmbarque  != null && @ImpSal_IncidenciaOrdenEmbarque.Trim().Length != 0)) ? @"NULL" : @"'" + ImpSal_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'") + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";


                                    // Only the first row of the first result table is read. A
                                    // column "error" equal to "0" means the row was accepted; any
                                    // other value writes DescripcionError into the row's status.
                                    dstRes = oData.GetData(Conn, dbTran);
                                    if (dstRes.Tables[0].Rows.Count > 0)
                                    {
                                        if (dstRes.Tables[0].Rows[0]["error"].ToString() == "0")
                                        {
                                            Archivo.SetCellValue(xRow, posicion_final, "Datos Procesados");
                                        }
                                        else
                                        {
                                            Archivo.SetCellValue(xRow, posicion_final, "No se Procesaron los Datos:" + dstRes.Tables[0].Rows[0]["DescripcionError"].ToString());
                                            // A rejected row blocks generation for the file, but
                                            // the loop continues with the next row.
                                            Error_Generar = 1;
                                        }
                                    }
                                    else
                                    {
                                        // An empty result is treated as a failure of this row and
                                        // also blocks generation.
                                        Archivo.SetCellValue(xRow, posicion_final, "Error al procesar los datos");
                                        Error_Generar = 1;
                                        Error = 1;
                                    }
                                }
                            }
                        }
                        // Generation runs only if every non-blank row passed validation and was
                        // accepted by the staging procedure. Otherwise everything staged so far is
                        // rolled back in the else branch below.
                        if (Error_Generar == 0)
                        {
                            // Passes the user id and file name. The procedure works on the rows
                            // staged under that file name inside the same uncommitted transaction.
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            dstRes = oData.GetData(Conn, dbTran);

                            // An empty result from generation counts as failure and leads to the
                            // rollback in the else branch below.
                            if (dstRes.Tables[0].Rows.Count > 0)
                            {
                                //render de consumos
                                oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                                DataSet dstConsumo = oData.GetData(Conn, dbTran);
                                if (dstConsumo.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow item in dstConsumo.Tables[0].Rows)
                                    {
                                        // ImpSal_LineaExcel holds the xRow sent during staging, so
                                        // each message lands in the status column of its original
                                        // spreadsheet row. A value that does not parse as an
                                        // integer throws, and the handler below rolls back.
                                        Archivo.SetCellValue(int.Parse(item["ImpSal_LineaExcel"].ToString().Trim()), posicion_final, item["ImpSal_Consumo"].ToString().Trim());
                                    }
                                    // The rollback undoes both the staged rows and whatever
                                    // generation produced, so nothing from this file remains.
                                    dbTran.Rollback();
                                    Conn.Close();
                                    Archivo.SetCellValue(1, posicion_final, "No se Genero las Salidas");
                                    // The assignment inside the call points strRut1 at the "log_"
                                    // copy and saves to it. The uploaded file stays as it was.
                                    Archivo.Save(strRut1 = @"c:\tmp\log_" + fileName);
                                    return false;

                                }
                                else
                                {
                                    // This is the only branch that commits. The log is saved
                                    // before the commit, and execution then falls through to
                                    // return true.
                                    Archivo.SetCellValue(1, posicion_final, "Se generaron las Salidas");
                                    Archivo.Save(strRut1 = @"c:\tmp\log_" + fileName);
                                    dbTran.Commit();
                                    Conn.Close();
                                }
                            }
                            else
                            {
                                // Generation returned no rows, so everything is rolled back and
                                // the log reports that no outbound orders were generated.
                                Archivo.SetCellValue(1, posicion_final, "No se generaron las salidas");
                                Archivo.Save(strRut1 = @"c:\tmp\log_" + fileName);
                                dbTran.Rollback();
                                Conn.Close();
                                return false;
                            }
                        }
                        else
                        {
                            // At least one row failed validation or staging. Its per-row message
                            // is already in the sheet; row 1 gets the summary and all staging is
                            // undone.
                            dbTran.Rollback();
                            Archivo.SetCellValue(1, posicion_final, "No se Realizaron la salidas");
                            Archivo.Save(strRut1 = @"c:\tmp\log_" + fileName);
                            Conn.Close();
                            return false;
                        }
                    
                   
                }
                catch (Exception e)
                {
                    // Any exception inside the loop or the generation steps lands here. The full
                    // exception text goes to row 1 of the status column. oData.Sentencia was
                    // already set by the duplicate check, so the last SQL statement built can
                    // always be written beside it.
                    Archivo.SetCellValue(1, posicion_final, e.ToString()); 
                    Archivo.SetCellValue(1, posicion_final + 1, oData.Sentencia.ToString()); 
                    // Rolls back before saving the log, so an exception partway through leaves
                    // nothing from this file in the database.
                    dbTran.Rollback();
                    Conn.Close();
                    Archivo.Save(strRut1 = @"c:\tmp\log_" + fileName);
                    return false;
                }
            }
        }
        else
        {
            // No upload: the open transaction is rolled back and the connection closed. No log is
            // saved.
            dbTran.Rollback();
            Conn.Close();
            return false;
        }
        // Reached only from the branch that committed, so true means the file was staged,
        // generated and committed.
        return true;
    }

}
