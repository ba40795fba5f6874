/*
 * Imports spreadsheets of outbound orders into the database by calling a stored procedure once per
 * sheet row, then asks further procedures to generate the outbound records from the staged rows.
 * Each import saves the upload under c:\tmp and refuses a file name that is already staged. It
 * then walks the rows from row 2 until it runs out of rows or meets eleven consecutive rows with
 * an empty first cell, writing a result for each row into a spare column. All database work for
 * one file runs in one transaction that is committed only at the end of the success path, and
 * every branch that returns false rolls it back. The two import methods reach the database
 * differently: the first uses the inherited transaction helpers and the shared Sentencia text, and
 * the second opens its own connection and passes it, with its transaction, to the oData helper.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ICSharpCode.SharpZipLib.Zip;
using FlexCel.Core;
using FlexCel.XlsAdapter;
/// <summary>
/// Clase necesaria para los　procesos de importacion.
/// </summary>
public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Duplica las comillas simples de un valor que se incluye como texto en una sentencia SQL.
    /// </summary>
    private static string EscapaComillasSql(string valor)
    {
        // For example, O'Brien becomes O''Brien, which SQL Server reads back inside a quoted
        // literal as O'Brien. A null input is returned as null rather than as an empty string.
        return valor == null ? null : valor.Replace("'", "''");
    }
    /// <summary>
    /// Importa desde un archivo de Excel las ordenes de salida de aduana o AEPTO.
    /// </summary>
    public bool OrdenADUANA_AEPTOstandar(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,int id_entidad,string servidorpro)
    {
        // These locals hold the text of one sheet row at a time and are overwritten on each pass
        // of the loop, so nothing carries from one row to the next except through the database.
        string Procedimiento_Alm = "";
        string Procedimiento_Dis = "";
        string Referencia = "";
        string Factura = "";
        string Pedido = "";
        string FechaEmbarque = "";
        string Guia = "";
        string IDPais = "";
        string Estado = "";
        string Municipio = "";
        string Observaciones = "";
        string IDAlmacen = "";
        string IDAlmacenLDD = "";
        string IDVehiculo = "";
        string IDTransportista = "";
        string IDClienteOrigen = "";
        string IDClienteOrigenDireccion = "";
        string IDClienteDestino = "";
        string IDClienteDestinoDireccion = "";
        string Contacto = "";
        string IDProveedor = "";
        string RazonSocial = "";
        string CP = "";
        string Colonia = "";
        string Domicilio = "";
        string Numero = "";
        string Telefono = "";
        string Email = "";
        string FechaEmbarque2 = "";
        string FechaEntrega = "";
        string ClaveProducto = "";
        string Cantidad = "";
        string PO = "";
        string SalesOrder = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieKit = "";
        string SerieFabrica = "";
        int i;
        int valorEntero;
        // Column 50 is the result column, where each data row gets its outcome and row 1 gets the
        // overall message. On an exception, column 51 of row 1 receives the statement text.
        int colorError = 50;
        System.Data.DataSet oDataSet = new System.Data.DataSet(); 
        // Base folder for the saved upload. The log copy goes to the same folder with log_ put in
        // front of the file name.
        string path = "c:\\tmp\\";
        int ErrorEnExcel = 0;
        int ErrorSQL = 0;
        // Counts consecutive rows whose first cell is empty. The loop uses it to decide where the
        // data ends.
        int FinTarimasCeroCeroC = 0 ;
       //Base de Datos
       BaseDeDatos = Entidad.Trim(); 
       // The transaction is opened before the upload is even checked, so every early exit below,
       // including the no-file branch, must call Rollback to close it.
       BeginTransaction();
               if (fuLEnt.HasFile){
                XlsFile Archivo = new XlsFile(true);
                try
                {
                // GetFileName keeps only the name part of the client path. For example,
                // C:\docs\ord.xlsx gives ord.xlsx, which is saved as c:\tmp\ord.xlsx and logged as
                // c:\tmp\log_ord.xlsx. This same name is the duplicate key and the @ImpSal_Archivo
                // value.
                fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                path = path + fileName;
                fuLEnt.SaveAs(path);
                // Any staged row already carrying this file name rejects the whole upload before a
                // single row is sent.
                Sentencia = "SELECT top 1 * FROM melvifen_importacionSal WHERE ImpSal_Archivo = '" + EscapaComillasSql(fileName.ToString().Trim()) + "'";
                System.Data.DataSet oData = GeneraSet();
                if(oData.Tables[0].Rows.Count > 0)
                {
                // The message goes into row 1 of the just-saved upload, and the result is written
                // to the log_ copy. The saved upload itself is left unchanged.
                Archivo.Open("c:\\tmp\\"+fileName);
                Archivo.SetCellValue(1,colorError,"Anteriormente ya fue procesado este archivo");
                Archivo.Save("c:\\tmp\\log_"+fileName);
                Rollback();
                return false;
                }
                }
                catch
                {
                // Errors while saving the upload or checking for duplicates roll back and are
                // rethrown to the caller. Errors after this point are caught and written into the
                // log sheet instead.
                Rollback();
                throw;
                }
                         try
                         {
                            Archivo.Open("c:\\tmp\\"+fileName);
                                    // Row 1 is kept for the overall message, so data starts at row
                                    // 2. RowCount is inclusive.
                                    for (i = 2; i <= Archivo.RowCount; i++)
                                    {
                                    ErrorEnExcel = 0;                                                     
                                    // Trace: the first empty first cell raises the counter to 1,
                                    // and the tenth raises it to 10. The eleventh consecutive
                                    // empty row finds 10 and stops the loop. Any non-empty row
                                    // resets the count to 0, so shorter gaps are skipped and
                                    // reading goes on after them.
                                    if (Archivo.GetCellValue(i, 1) == null)
                                     {
                                     if(FinTarimasCeroCeroC == 10)
                                     {break;}
                                     FinTarimasCeroCeroC ++; 
                                     }
                                     else
                                     {

                                        FinTarimasCeroCeroC = 0;
                                        // Columns are read by fixed position, 1 through 40.
                                        // Inserting a column into the template shifts every later
                                        // field. GUIAHouse and fileName are class members rather
                                        // than locals.
                                        Procedimiento_Alm =  getFlexString(Archivo,i,1);
                                        Procedimiento_Dis =  getFlexString(Archivo,i,2);
                                        Referencia =         getFlexString(Archivo,i,3);
                                        Factura =            getFlexString(Archivo,i,4);
                                        Pedido =             getFlexString(Archivo,i,5);
                                        IDAlmacen =          getFlexString(Archivo,i,6);
                                        IDAlmacenLDD =       getFlexString(Archivo,i,7);
                                        IDTransportista =    getFlexString(Archivo,i,8);
                                        Guia =               getFlexString(Archivo,i,9);
                                        IDClienteOrigen =    getFlexString(Archivo,i,10);
                                        IDClienteOrigenDireccion =    getFlexString(Archivo,i,11);
                                        IDClienteDestino=    getFlexString(Archivo,i,12);
                                        IDClienteDestinoDireccion =    getFlexString(Archivo,i,13);
                                        RazonSocial=         getFlexString(Archivo,i,14);
                                        IDPais=              getFlexString(Archivo,i,15);
                                        Estado=              getFlexString(Archivo,i,16);
                                        Municipio=           getFlexString(Archivo,i,17);
                                        Colonia=             getFlexString(Archivo,i,18);
                                        CP=                  getFlexString(Archivo,i,19);
                                        Domicilio=           getFlexString(Archivo,i,20);
                                        Numero=              getFlexString(Archivo,i,21);
                                        Telefono=            getFlexString(Archivo,i,22);
                                        Email=               getFlexString(Archivo,i,23);
                                        Contacto=            getFlexString(Archivo,i,24);
                                        FechaEmbarque=       getFlexString(Archivo,i,25);
                                        FechaEmbarque2=      getFlexString(Archivo,i,26);
                                        FechaEntrega=        getFlexString(Archivo,i,27);
                                        Observaciones=       getFlexString(Archivo,i,28);
                                        IDVehiculo=          getFlexString(Archivo,i,29);
                                        GUIAHouse=           getFlexString(Archivo,i,30);
                                        ClaveProducto =      getFlexString(Archivo,i,31);
                                        PO =                 getFlexString(Archivo,i,32);    
                                        SalesOrder =         getFlexString(Archivo,i,33);    
                                        Cantidad =           getFlexString(Archivo,i,34);    
                                        Tarima =             getFlexString(Archivo,i,35);    
                                        Lote =               getFlexString(Archivo,i,36);    
                                        Serie =              getFlexString(Archivo,i,37);   
                                        SerieFabrica =       getFlexString(Archivo,i,38);   
                                        SerieKit =           getFlexString(Archivo,i,39);
                                        IDProveedor=         getFlexString(Archivo,i,40);
                                        

                                if(ErrorEnExcel == 0) 
                                { 
                                // Numeric parameters go through TryParse and pass only positive
                                // values. For example, " 15 " becomes 15, while "0", "-3" or "A1"
                                // become NULL. Text parameters become NULL when blank after Trim,
                                // and otherwise are quoted with their quotes doubled, so Calle 5'
                                // becomes 'Calle 5'''. The row number i is sent as
                                // @ImpSal_LineaExcel so that later queries can write messages back
                                // to the right line.
                                Sentencia = "EXEC sp_MELVIFEN_ImpSal "+
                                "@ID_PersonaUsuario = "+(int.TryParse(IDPersona.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ProcedimientoAlmacen = "+(Procedimiento_Alm.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Procedimiento_Alm.Trim())+"'")+
                                ",@ProcedimientoDistribucion = "+(Procedimiento_Dis.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Procedimiento_Dis.Trim())+"'")+
                                ",@ID_Almacen = "+(int.TryParse(IDAlmacen.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_AlmacenLDD = "+(int.TryParse(IDAlmacenLDD.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_Transportista = "+(int.TryParse(IDTransportista.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_EntidadNegocioClienteOrigen	 = "+(int.TryParse(IDClienteOrigen.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_EntidadNegocioDireccionOrigen = "+(int.TryParse(IDClienteOrigenDireccion.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_EntidadNegocioClienteDestino = "+(int.TryParse(IDClienteDestino.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_EntidadNegocioDireccionDestino = "+(int.TryParse(IDClienteDestinoDireccion.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ID_Pais = "+(IDPais.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(IDPais.Trim())+"'")+
                                ",@ID_Estado = "+(Estado.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Estado.Trim())+"'")+
                                ",@ID_DelegacionMunicipio = "+(Municipio.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Municipio.Trim())+"'")+
                                ",@ImpSal_Referencia = "+(Referencia.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Referencia.Trim())+"'")+
                                ",@ImpSal_Pedido = "+(Pedido.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Pedido.Trim())+"'")+
                                ",@ImpSal_Guia = "+(Guia.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Guia.Trim())+"'")+
                                ",@ImpSal_Colonia	 = "+(Colonia.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Colonia.Trim())+"'")+
                                ",@ImpSal_Calle = "+(Domicilio.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Domicilio.Trim())+"'")+
                                ",@ImpSal_Numero = "+(Numero.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Numero.Trim())+"'")+
                                ",@ImpSal_CP = "+(CP.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(CP.Trim())+"'")+
                                ",@ImpSal_Telefono = "+(Telefono.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Telefono.Trim())+"'")+
                                ",@ImpSal_Email = "+(Email.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Email.Trim())+"'")+
                                ",@ImpSal_Contacto = "+(Contacto.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Contacto.Trim())+"'")+
                                ",@ImpSal_FechaEmbarque = "+(FechaEmbarque.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(FechaEmbarque.Trim())+"'")+
                                ",@ImpSal_FechaCompromisoInicio = "+(FechaEmbarque2.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(FechaEmbarque2.Trim())+"'")+
                                ",@ImpSal_FechaCompromisoTermino = "+(FechaEntrega.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(FechaEntrega.Trim())+"'")+
                                ",@ImpSal_Observaciones = "+(Observaciones.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Observaciones.Trim())+"'")+
                                ",@ID_Vehiculo = "+(IDVehiculo.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(IDVehiculo.Trim())+"'")+
                                ",@ImpSal_ClaveProducto = "+(ClaveProducto.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(ClaveProducto.Trim())+"'")+
                                ",@ImpSal_PO = "+(PO.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(PO.Trim())+"'")+
                                ",@ImpSal_SalesOrder = "+(SalesOrder.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(SalesOrder.Trim())+"'")+
                                ",@ImpSal_Cantidad = "+(int.TryParse(Cantidad.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@ImpSal_Tarima = "+(Tarima.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Tarima.Trim())+"'")+
                                ",@ImpSal_Lote = "+(Lote.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Lote.Trim())+"'")+
                                ",@ImpSal_Serie = "+(Serie.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Serie.Trim())+"'")+
                                ",@ImpSal_SerieFabrica = "+(SerieFabrica.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(SerieFabrica.Trim())+"'")+
                                ",@ImpSal_SerieKit = "+(SerieKit.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(SerieKit.Trim())+"'")+
                                ",@ImpSal_LineaExcel = "+(i > 0?i.ToString():"NULL")+
                                ",@ImpSal_Archivo	 = "+(fileName.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(fileName.Trim())+"'")+
                                ",@ImpSal_IDEntidadNegocioProveedor = "+(int.TryParse(IDProveedor.Trim(), out valorEntero) == true ?(valorEntero>0? valorEntero.ToString(): "NULL"):"NULL") +
                                ",@Imp_Factura = "+(Factura.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(Factura.Trim())+"'")+
                                ",@Imp_RazonSocial = "+(RazonSocial.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(RazonSocial.Trim())+"'")+
                                ",@ImpSal_GUIAHouse = "+(GUIAHouse.Trim().Length == 0?"NULL":"'"+EscapaComillasSql(GUIAHouse.Trim())+"'");
                                    // A row that fails marks the import with ErrorSQL but does not
                                    // stop the loop. Every row therefore gets its own message in
                                    // column 50, and any single failure blocks generation and
                                    // rolls back all the rows.
                                    if(ExecConResultadoStd()== true)
                                    { Archivo.SetCellValue(i,colorError,"Datos Procesados"); }
                                    else
                                    { Archivo.SetCellValue(i,colorError,MensajeDeResultado);
                                        ErrorSQL = 1;
                                    }
                                }//if no hay error en el excel
                            }//if
                        }//for
                        if( ErrorSQL == 0)
                        {
                            // IDPersona is inserted here exactly as received and unquoted. The
                            // per-row call instead turned a non-numeric or non-positive value into
                            // NULL, so here the text must already be a valid numeric literal.
                            Sentencia = "EXEC sp_MELVIFEN_GeneraImpSalida "+IDPersona.ToString()+",'"+EscapaComillasSql(fileName.ToString().Trim())+"'";
                            oDataSet = GeneraSet();
                            // An empty result from the generation procedure is taken to mean
                            // nothing was generated and leads to the rollback branch.
                            if(oDataSet.Tables[0].Rows.Count >0)
                            {
                                // Staged rows of this file with a non-null ImpSal_Consumo count as
                                // rejections. If any exist, their values are copied to their sheet
                                // lines and the whole import is undone.
                                Sentencia = "SELECT ImpSal_Consumo,ImpSal_LineaExcel FROM MELVIFEN_ImportacionSal WITH(NOLOCK) WHERE ImpSal_Consumo IS NOT NULL AND ImpSal_Archivo = '"+EscapaComillasSql(fileName.ToString().Trim())+"'";
                                System.Data.DataSet oDatas = GeneraSet();
                                if(oDatas.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow dr in oDatas.Tables[0].Rows)
                                    {
                                      // ImpSal_LineaExcel holds the sheet row sent earlier, so
                                      // int.Parse maps the message back to that row. A non-numeric
                                      // value would throw into the outer catch.
                                      Archivo.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()),colorError,dr["ImpSal_Consumo"].ToString().Trim());
                                    }
                                    // The rollback does not affect the log, which is a separate
                                    // file saved right after.
                                    Rollback();
                                    Archivo.SetCellValue(1,colorError,"No se Genero las Salidas");
                                    Archivo.Save("c:\\tmp\\log_"+fileName);
                                    return false;
                                }//if no hay consumos
                                else
                                {
                                    try
                                    {
                                        // Reads the ID_Incidencia of each staged line and writes
                                        // it to that line. Any error while annotating is
                                        // swallowed, so it cannot stop the commit that follows.
                                        Sentencia = "SELECT ID_Incidencia,ImpSal_LineaExcel FROM MELVIFEN_ImportacionSal WITH(NOLOCK) WHERE ImpSal_Consumo IS NULL AND ImpSal_Archivo = '"+EscapaComillasSql(fileName.ToString().Trim())+"'";
                                        oDatas = GeneraSet();
                                        foreach (DataRow dr in oDatas.Tables[0].Rows)
                                        {
                                        Archivo.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()),colorError,dr["ID_Incidencia"].ToString().Trim());
                                        }
                                    }catch{}
                                    Archivo.SetCellValue(1,colorError,"Se generaron las Salidas");
                                    Archivo.Save("c:\\tmp\\log_"+fileName);
                                    // The log is saved before the commit. If Save throws, the
                                    // outer catch rolls back instead, so nothing is committed
                                    // without its log being written.
                                    Commit();                             
                                }//else hay al menos un consumo
                            }//if genero al menos un consumo
                            else
                            {
                                // The generation procedure returned no rows, so the staged rows
                                // are discarded.
                                Archivo.SetCellValue(1,colorError,"No se generaron las salidas");
                                Archivo.Save("c:\\tmp\\log_"+fileName);
                                Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            // At least one row failed in the loop, so none of the staged rows are
                            // kept.
                            Rollback();
                            Archivo.SetCellValue(1,colorError,"No se Realizaron la salidas");
                            Archivo.Save("c:\\tmp\\log_"+fileName);
                            return false;
                        }
                    }catch(Exception ers){
                    // The exception text and the last statement built or run go into row 1,
                    // columns 50 and 51. If the failure happened inside a query, that statement is
                    // the one that failed.
                    Archivo.SetCellValue(1,colorError,ers.ToString());
                    Archivo.SetCellValue(1,colorError+1,Sentencia.ToString());
                    Rollback();
                    Archivo.Save("c:\\tmp\\log_"+fileName);
                    return false;
                    }
        }//if
        else
        {
            // Without an uploaded file, the transaction opened above still has to be rolled back.
            Rollback();
            return false;
        }
        // Only the commit branch reaches this line; every other branch has already returned false.
        return true;
    }//function   
    /// <summary>
    /// Importa desde un archivo de Excel los pedidos de entregas, genera las salidas y sus tarifas.
    /// </summary>
    public bool OrdenUNIKentregas(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string servidorpro, string tipoCarga, string archivo)
    {
        // These locals hold one row's values. Several of them, such as Documentos, Cajas, Fecha,
        // Transportista and the ImpFtp_ fields, are never read from the sheet and keep their empty
        // initial value.
        string ID_TableroControl = "";
        string Sector = "";
        string Asesora = "";
        string ClaveAsesora = "";
        string Estado = "";
        string Cp = "";
        string Referencia = "";
        string Telefonos = "";
        string ImpFtp_FechaEmbarque = "";
        string ImpFtp_Guia = "";
        string ImpFtp_Genora = "";
        string ImpFtp_FechaEntrega = "";
        string ImpFtp_Contacto = "";
        string Pedido = "";
        string Campaña = "";
        string Ciudad = "";
        string Colonia = "";
        string Documentos = "";
        string Cajas = "";
        string Fecha = "";
        string Cp_Colonia_Delegacion = "";
        string Direccion = "";
        string Transportista = "";
        int i;
        // Column 16 is the result column in this layout. In the catch, column 17 of row 1 receives
        // the statement text.
        int colorError = 16;
        System.Data.DataSet oDataSet = new System.Data.DataSet();
        System.Data.DataSet oDatass = new System.Data.DataSet();
        string path = "c:\\tmp\\";
        int ErrorEnExcel = 0;
        // FilasVacias follows the same stop rule as the other import: the loop ends at the
        // eleventh consecutive row with an empty first cell.
        int ErrorSQL = 0,FilasVacias=0;
        // The connection string is built from the server name passed in, the credentials in the
        // SqlUsuario and SqlPassword app settings, and Entidad as the catalog. It is also stored
        // in the shared str_cnx member.
        SqlConnectionStringBuilder cnxDatos = new SqlConnectionStringBuilder();
        cnxDatos.DataSource = servidorpro.Trim();
        cnxDatos.UserID = System.Configuration.ConfigurationManager.AppSettings["SqlUsuario"];
        cnxDatos.Password = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"];
        cnxDatos.InitialCatalog = Entidad.Trim();
        str_cnx = cnxDatos.ConnectionString;
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        // The connection and transaction are opened before the file check, so every branch that
        // returns false must both roll back and close the connection.
        IDbTransaction MiTransaccion = cnx.BeginTransaction();
        if (fuLEnt.HasFile){
                XlsFile Archivo = new XlsFile(true);
                try
                {
                fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                path = path + fileName;
                fuLEnt.SaveAs(path);
                //verificar que no se repita el archivo
                oData.Sentencia = "select top 1 * from melvifen_importacionFtp where ImpFtp_Archivo='" + EscapaComillasSql(fileName.ToString().Trim()) + "'";
                DataSet oDataArchivo = this.oData.GetData(cnx, MiTransaccion);
                if (oDataArchivo.Tables[0].Rows.Count > 0)
                {
                Archivo.Open("c:\\tmp\\"+fileName);
                Archivo.SetCellValue(1,colorError,"Anteriormente ya fue procesado este archivo");
                Archivo.Save("c:\\tmp\\log_"+fileName);
                MiTransaccion.Rollback(); cnx.Close();
                return false;
                }
                }
                catch
                {
                // The connection is closed before the exception is passed on to the caller.
                cnx.Close();
                throw;
                }
                try
                {
                    Archivo.Open("c:\\tmp\\" + fileName);
                    for (i = 2; i <= Archivo.RowCount; i++)
                    {
                            ErrorEnExcel = 0;
                            if (Archivo.GetCellValue(i, 1) == null)
                            {
                                if (FilasVacias == 10)
                                { break; }
                                FilasVacias++;
                            }
                            else
                            {
                            // Column 1 is known to be non-null here, so ToString is used directly.
                            // The other columns use concatenation with an empty string, which
                            // turns an empty cell into empty text.
                            ClaveAsesora = Archivo.GetCellValue(i, 1).ToString();
                            FilasVacias = 0;
                            Asesora = Archivo.GetCellValue(i,2)+"";
                            Telefonos = Archivo.GetCellValue(i,3)+"";
                            ID_TableroControl = Archivo.GetCellValue(i,4)+"";
                            Sector = Archivo.GetCellValue(i,5)+"";
                            Campaña= Archivo.GetCellValue(i,6) + "";
                            // The order number in column 7 is required. Without it, the row is
                            // skipped, and ErrorSQL makes the import end in a rollback. The loop
                            // still continues so that every row gets its message.
                            if (Archivo.GetCellValue(i, 7) != null)
                            { Pedido = Archivo.GetCellValue(i, 7).ToString(); }
                            else
                            { Archivo.SetCellValue(i, colorError, "Es necesario el pedido columna(7)"); ErrorSQL = 1; ErrorEnExcel = 1; }
                            Direccion = Archivo.GetCellValue(i,8)+"";
                            Colonia= Archivo.GetCellValue(i,9) + "";
                            Ciudad= Archivo.GetCellValue(i,10) + "";
                            Estado = Archivo.GetCellValue(i,11)+"";
                            Cp=  Archivo.GetCellValue(i,12) + "";
                            Referencia = Archivo.GetCellValue(i,13) + "";

                            if (ErrorEnExcel == 0)
                            {

                                // Unlike the first import, text values are always quoted, so
                                // blanks are sent as '' and not as NULL. IDPersona and tipoCarga
                                // are inserted unquoted and must be numeric text. The row number
                                // goes to @NumLinea, and the caller's archivo value goes to
                                // @archivoComp.
                                oData.Sentencia = " execute sp_MELVIFEN_GuardaImportacion @ID_personaUsuario = " + IDPersona.ToString().Trim() + ", @ID_TipoCarga = " + tipoCarga.ToString().Trim() + ", @Zon_ter_col_cp  = '" + EscapaComillasSql(ID_TableroControl.Trim()) + "', @sector  = '" + EscapaComillasSql(Sector.Trim()) + "', @Claveasesora  = '"
                                + EscapaComillasSql(ClaveAsesora.Trim()) + "', @Asesora  = '" + EscapaComillasSql(Asesora.Trim()) + "', @Clasificacion  = null, @Direccion   = '" + EscapaComillasSql(Direccion.Trim()) + "', @Colonia  = '" + EscapaComillasSql(Colonia.Trim()) + "', @Ciudad  = '" + EscapaComillasSql(Ciudad.Trim()) + "', @ReferenciaDir = '" + EscapaComillasSql(Referencia.Trim()) + "', @Telefonos = '"
                                + EscapaComillasSql(Telefonos.Trim()) + "', @Pedido = '" + EscapaComillasSql(Pedido.Trim()) + "', @TipoPedido  = null, @TipoEntrega = null, @Documentos  = '" + EscapaComillasSql(Documentos.Trim()) + "', @TotalFC  = null, @DescripcionFC  = NULL, @TotalCajas  = '" + EscapaComillasSql(Cajas.Trim()) + "', @Cubicaje  = null, @PesoCaja  = null, @Campaña  = '" + EscapaComillasSql(Campaña.Trim()) + "', @Fecha = '"
                                + EscapaComillasSql(Fecha.Trim()) + "', @Zona = null, @TipoCaja = '" + EscapaComillasSql(Cp_Colonia_Delegacion.Trim()) + "', @Codigobarras = null, @Transportista = '" + EscapaComillasSql(Transportista.Trim()) + "', @ImpFtp_Estado = '" + EscapaComillasSql(Estado.Trim()) + "', @ImpFtp_CP = '" + EscapaComillasSql(Cp.Trim()) + "', @ImpFtp_Porteador = '" + EscapaComillasSql(ImpFtp_Genora.Trim()) + "', @ImpFtp_FechaEmbarque = '"
                                + EscapaComillasSql(ImpFtp_FechaEmbarque.Trim()) + "', @ImpFtp_Guia = '" + EscapaComillasSql(ImpFtp_Guia.Trim()) + "', @ImpFtp_FechaEntrega = '" + EscapaComillasSql(ImpFtp_FechaEntrega.Trim()) + "', @ImpFtp_Contacto = '" + EscapaComillasSql(ImpFtp_Contacto.Trim()) + "', @NumLinea = " + i.ToString().Trim() + ", @archivo = '" + EscapaComillasSql(fileName.ToString().Trim()) + "', @archivoComp = '" + EscapaComillasSql(archivo.ToString().Trim()) + "'"
                                    ;

                                // Only the first row of the result is read. An Error value of "0"
                                // means the row was accepted. Any other value writes ErrorDesc to
                                // the row but does not set ErrorSQL, so a row rejected this way
                                // does not block generation. Only an empty result set marks the
                                // import as failed.
                                oDataSet = oData.GetData(cnx, MiTransaccion);
                                    if(oDataSet.Tables[0].Rows.Count > 0)
                                    {

                                       if (oDataSet.Tables[0].Rows[0]["Error"].ToString() == "0")
                                       { Archivo.SetCellValue(i, colorError, "Datos Procesados"); }
                                       else
                                       { Archivo.SetCellValue(i, colorError, oDataSet.Tables[0].Rows[0]["ErrorDesc"].ToString()); }
                                    }
                                    else
                                    { Archivo.SetCellValue(i, colorError, "Error al procesar los datos"); ErrorSQL = 1; ErrorEnExcel = 1; }
                            }//if no hay error en el excel
                            }
                    }//for
                    if( ErrorSQL == 0)
                    {
                        // The generation procedure returns rows when it produced outbound records.
                        // An empty result leads to the rollback branch below.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpFTP  @Archivo  = '" + EscapaComillasSql(fileName.ToString().Trim()) + "', @ID_PersonaUsuario  = " + IDPersona.ToString().Trim();
                        oDataSet = this.oData.GetData(cnx, MiTransaccion);
                        if (oDataSet.Tables[0].Rows.Count > 0)
                        {
                            // The rates procedure runs right after generation in the same
                            // transaction, so any later rollback undoes both.
                            oData.Sentencia = "execute  sp_MELVIFEN_GeneraImpFTP_Tarifas  @Archivo  = '" + EscapaComillasSql(fileName.ToString().Trim()) + "', @ID_PersonaUsuario  = " + IDPersona.ToString().Trim();
                            oDatass = this.oData.GetData(cnx, MiTransaccion);

                            // Unlike ImpSal_Consumo in the first import, a non-null
                            // ImpFtp_StatusConsumo here is copied to its sheet line and is
                            // followed by the commit.
                            oData.Sentencia = "select ImpFtp_NumLinea ,ImpFtp_StatusConsumo  from MELVIFEN_ImportacionFtp with(nolock)  where ImpFtp_StatusConsumo is not null and ImpFtp_Archivo='" + EscapaComillasSql(fileName.ToString().Trim())+"'";
                            System.Data.DataSet oDatas = oData.GetData(cnx, MiTransaccion);
                            if (oDatas.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in oDatas.Tables[0].Rows)
                                {
                                    Archivo.SetCellValue(int.Parse(dr["ImpFtp_NumLinea"].ToString().Trim()), colorError, dr["ImpFtp_StatusConsumo"].ToString().Trim());
                                }
                                Archivo.SetCellValue(1, colorError, "Se generaron las Salidas");
                                Archivo.Save("c:\\tmp\\log_" + fileName);
                                // As in the first import, the log is saved before the commit, so a
                                // failing Save ends in the catch and a rollback.
                                MiTransaccion.Commit();
                                cnx.Close();
                            }
                        }//if genero al menos un consumo
                         else
                         {
                            // Generation produced no rows, so the staged rows and any row-level
                            // work are rolled back.
                            Archivo.SetCellValue(1,colorError,"No se generaron las salidas");
                            Archivo.Save("c:\\tmp\\log_"+fileName);
                            MiTransaccion.Rollback();
                            cnx.Close();
                            return false;
                         }
                    }else
                    {
                        // At least one row lacked an order number or got no result from the
                        // staging procedure.
                        MiTransaccion.Rollback();
                        Archivo.SetCellValue(1,colorError,"No se Realizaron la salidas");
                        Archivo.Save("c:\\tmp\\log_"+fileName);
                        cnx.Close();
                        return false;
                    }
                }catch(Exception ers){
                        // The exception text and the last oData statement go into row 1, columns
                        // 16 and 17. The log is saved after the rollback and the closing of the
                        // connection.
                        Archivo.SetCellValue(1,colorError,ers.ToString());
                        Archivo.SetCellValue(1,colorError+1,oData.Sentencia.ToString());
                        MiTransaccion.Rollback();
                        cnx.Close();
                        Archivo.Save("c:\\tmp\\log_"+fileName);
                        return false;
                }
        }//if
        else
        {
            // Without an uploaded file, the transaction and connection opened above still need to
            // be closed.
            MiTransaccion.Rollback();
            cnx.Close();
            return false;
        }

        return true;
    }
}
