/*
 * Imports outbound order lines from an uploaded spreadsheet. It stages each valid row through a
 * stored procedure and then asks the database to generate the outbound orders for that file. The
 * upload is saved under c:\tmp and its name is checked against earlier imports. Rows from the
 * second onward are read column by column until a run of blank rows ends the sheet. All database
 * work shares one connection and one transaction, so the whole file is either committed or rolled
 * back together. Each row's outcome is written to column 50 of its row, the overall status goes to
 * row 1 of that column, and the annotated workbook is saved as a log_ copy next to the upload.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Report;

using crep = FlexCel.Report;
using fxl = FlexCel.XlsAdapter;
using fc = FlexCel.Core;
using System.Xml.Serialization;
using System.Net.Security;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
   /// <summary>
   /// Returns true only when every row passed validation and staging, the generation procedure
   /// returned rows, and no staged row carries a consumption message; every other path rolls back
   /// and returns false. The connection string comes from servidorpro and Entidad. IDPersona is
   /// passed to both stored procedures, or sent as NULL when blank. Every path that opens the sheet
   /// leaves its result in c:\tmp\log_ plus the uploaded file name.
   /// </summary>
   public bool OrdenSalidaRALTEVIO_VALMEVIO(string Server_MapPath,string IDPersona,AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina,string Entidad,string servidorpro)
    {
        // Each spreadsheet column is held as a string. Blank values are later sent as SQL NULL, so
        // an empty string here means "no value" to the stored procedure.
        string ProcedimientoAlmacenaje="";
        string ProcedimientoDistribucion="";
        string Referencia="";
        string Pedido="";
        string Factura="";
         string ID_Transportista="";
         string ID_Almacen="";
         string ID_AlmacenLDD="";
         string Guia="";

         string Entidadorigen="";
         string ID_EntidadNegocioClienteOrigen="";
         string ID_EntidadNegocioDireccionOrigen="";
         string ID_EntidadNegocioClienteDestino="";
         string ID_EntidadNegocioDireccionDestino="";
         string ID_Pais="";
         string ID_Estado="";
         string ID_DelegacionMunicipio="";
         string Colonia="";
        string Calle="";
        string Numero="";
        string CP="";
        string Telefono="";
        string Email="";
        string Contacto="";
         string FechaRecepcion="";
        string FechaEmbarque="";
        string FechaCompromisoInicio="";
        string FechaCompromisoTermino="";
         string Observaciones="";
         string ID_Vehiculo="";
         string ClaveProducto="";
         string PO="";
         string SalesOrder="";
         string Cantidad="";
         string Tarima="";
         string Lote="";
         string Serie="";
         string SerieFabrica="";
         string SerieKit="";
         string ID_Proveedor="";
         string ID_IncidenciaOrdenEmbarque = "";
        // Column 50 receives the per-row messages, row 1 of that column receives the overall
        // status, and the exception handler also writes to column 51.
        int pos = 50;
        DataSet dsResultado = new DataSet();
        // The upload is stored at this folder plus the bare file name. The same folder is written
        // out again when the file is opened and when the log_ copy is saved, so changing it means
        // changing all of those places.
        String path = @"c:\tmp\";
        // estado is per row: 1 means the row failed validation or staging and must not be sent on.
        int estado = 0;
        // banderaError covers the whole file: once any row sets it to 1, the generation step is
        // skipped and the transaction is rolled back.
        int banderaError = 0;
        // vacios counts consecutive rows whose first column is empty; any cell read from a row
        // resets it to 0.
        int vacios = 0;

        //Valida la cadena
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // The connection is opened and the transaction begun before anything else, because every
        // query below passes both, including the duplicate-name check. For that reason each exit
        // from the method either rolls back or commits and then closes the connection.
        IDbConnection sqlConexion = new SqlConnection(str_cnx);
        sqlConexion.Open();
        IDbTransaction trn = sqlConexion.BeginTransaction();

        // When no file was sent, the unused transaction is rolled back and false is returned
        // without writing any log.
        if (fuLEnt.HasFile)
        {
            // GetFileName keeps only the name part of what the client sent. That name is the saved
            // file name, the ImpSal_Archivo key used by the duplicate check and the staged-row
            // queries, and the base of the log_ name.
            this.fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            path = path + this.fileName;
            fuLEnt.SaveAs(path);
            // In FlexCel, the true argument lets Save overwrite an existing file. That matters
            // when a log_ copy with the same name is still in c:\tmp from an earlier attempt.
            fxl.XlsFile xls = new fxl.XlsFile(true);
            // Any existing row in melvifen_importacionSal with this file name rejects the upload.
            // The name is trimmed and single quotes are doubled, so O'Brien.xlsx is sent as
            // 'O''Brien.xlsx'.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + this.fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet dsexiste = oData.GetData(sqlConexion,trn);
            // This check runs before the try block, so an exception here is not handled by the
            // catch below.
            if (dsexiste.Tables[0].Rows.Count > 0)
            {
                // On a duplicate, the saved upload is reopened only to write the rejection note to
                // row 1. The rollback then discards a transaction in which only this select has
                // run.
                xls.Open("c:\\tmp\\" + this.fileName);
                xls.SetCellValue(1, pos, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + this.fileName);
                trn.Rollback();
                sqlConexion.Close();
                return false;
            }
            // The try block covers reading, staging and generation. Any exception inside it is
            // written into the log copy instead of being thrown to the caller.
            try
            {

                xls.Open("c:\\tmp\\" + this.fileName);
                // Row 1 is treated as a header. RowCount is the last used row of the sheet, but
                // the blank-row rule below can end the loop earlier.
                for (int row = 2; row <= xls.RowCount; ++row)
                {
                    // estado starts clean for each row, so one bad row does not block the rows
                    // after it.
                    estado = 0;
                    // Optional columns that have no else branch below are cleared here, so a blank
                    // cell does not keep the previous row's value. Required fields are not
                    // cleared. They are only sent when estado stays 0, which means each one was
                    // read from the current row.
                    Entidadorigen = ID_Pais = ID_Estado = ID_DelegacionMunicipio = Colonia = CP = Calle = Numero = Telefono = Email = Observaciones = PO = SalesOrder = Tarima = "";

                        // Column 1 alone decides whether a row is blank, so a row with an empty
                        // column 1 is skipped even if other cells hold data. Trace: ten blank rows
                        // in a row raise vacios from 0 to 10, and the eleventh blank row breaks
                        // out of the loop.
                        if (xls.GetCellValue(row, 1) == null)
                        {
                            if (vacios == 10)
                            {
                                // break only ends the row loop; the generation and commit logic
                                // after the loop still runs on the rows already staged.
                                break;
                            }
                            vacios += 1;
                        }
                        else
                        {

                            ///////////////////////      Clave de Almacen de Servicio en Origen   ////////////////////////////////
                            if (xls.GetCellValue(row, 1) != null)
                            {
                                // Concatenating with "" turns whatever object FlexCel returns into
                                // its string form; for example, a numeric cell holding 1234
                                // becomes "1234".
                                ProcedimientoAlmacenaje = "" + xls.GetCellValue(row, 1);
                                // Resetting vacios on every non-empty read means only truly
                                // consecutive blank rows count toward the limit.
                                vacios = 0;
                            }
                            else
                            {

                                xls.SetCellValue(row, pos, "Es necesario la Clave de Servicio de Almacen");
                                banderaError = 1;
                                estado = 1;
                            }


                            //////////////////////////        PROCEDIMIENTO DISTRIBUCION    /////////////////////////////////
                            if (xls.GetCellValue(row, 2) != null)
                            {
                                // Optional columns with an explicit else are set to "" when blank,
                                // which is sent to the procedure as NULL.
                                ProcedimientoDistribucion = "" + xls.GetCellValue(row, 2);
                                vacios = 0;
                            }
                            else
                            {
                                ProcedimientoDistribucion = "";
                            }

                            //////////////////////////       REFERENCIA   /////////////////////////////////
                            if (xls.GetCellValue(row, 3) != null)
                            {
                                Referencia = "" + xls.GetCellValue(row, 3);
                                vacios = 0;
                            }
                            else
                            {
                                // Every missing required field writes to the same cell (row, 50).
                                // When several are missing, only the last one checked is visible
                                // in the log, because later messages overwrite earlier ones.
                                xls.SetCellValue(row, pos, "Es necesario el numero de Referencia");
                                banderaError = 1;
                                estado = 1;
                            }

                            //////////////////////////          PEDIDO    /////////////////////////////////
                            if (xls.GetCellValue(row, 4) != null)
                            {
                                Pedido = "" + xls.GetCellValue(row, 4);
                                vacios = 0;
                            }
                            else
                            {
                                Pedido = "";
                            }

                             //////////////////////////         FACTURA     /////////////////////////////////
                            if (xls.GetCellValue(row, 5) != null)
                            {
                                Factura = "" + xls.GetCellValue(row, 5);
                                vacios = 0;
                            }
                            else
                            {
                                Factura = "";
                            }
                            /////////////////////////////       CASETA      /////////////////////////////////
                            if (xls.GetCellValue(row, 6) != null)
                            {
                                // Column 6 is stored as ID_Almacen and sent as @ID_Almacen; it is
                                // required.
                                ID_Almacen = "" + xls.GetCellValue(row, 6);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesario la clave de Almacen de Origen");
                                banderaError = 1;
                                estado = 1;
                            }

                            ////////////////////////////        ID_ALMACENLDD       /////////////////////////////////
                            if (xls.GetCellValue(row, 7) != null)
                            {
                                ID_AlmacenLDD = "" + xls.GetCellValue(row, 7);
                                vacios = 0;
                            }
                            else
                            {
                                ID_AlmacenLDD = "";
                            }

                            ////////////////////////////        TRANSPORTISTA       /////////////////////////////////
                            if (xls.GetCellValue(row, 8) != null)
                            {
                                ID_Transportista = "" + xls.GetCellValue(row, 8);
                                vacios = 0;
                            }
                            else
                            {
                                ID_Transportista = "";
                            }

                            /////////////////////////       GUIA      /////////////////////////////////
                            if (xls.GetCellValue(row, 9) != null)
                            {
                                Guia = "" + xls.GetCellValue(row, 9);
                                vacios = 0;
                            }
                            else
                            {
                                Guia = "";
                            }

                            //////////////////////////        ORIGEN (ID_ENTIDADNEGOCIOCLIENTEORIGEN)    /////////////////////////////////
                            if (xls.GetCellValue(row, 10) != null)
                            {
                                // Columns 10 to 13 (origin and destination entity and address) are
                                // all required. Each one that is missing flags both the row and
                                // the file.
                                ID_EntidadNegocioClienteOrigen = "" + xls.GetCellValue(row, 10);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesario la Entidad Origen");
                                banderaError = 1;
                                estado = 1;
                            }
                              //////////////////////////        DIRECCION (ID_DIRECCION)    /////////////////////////////////
                            if (xls.GetCellValue(row, 11) != null)
                            {
                                ID_EntidadNegocioDireccionOrigen = "" + xls.GetCellValue(row, 11);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesaria la Clave de Direccion de Entrega");
                                banderaError = 1;
                                estado = 1;
                            }
                            /////////////////////////////     ID_ENTIDADNEGOCIOCLIENTEDESTINO    /////////////////////////////////

                            if (xls.GetCellValue(row, 12) != null)
                            {
                                ID_EntidadNegocioClienteDestino = "" + xls.GetCellValue(row, 12);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesario la Entidad Destino");
                                banderaError = 1;
                                estado = 1;
                            }
                            /////////////////////////////       ID_ENTIDADNEGOCIODIRECCIONDESTINO      /////////////////////////////////
                            if (xls.GetCellValue(row, 13) != null)
                            {
                                ID_EntidadNegocioDireccionDestino = "" + xls.GetCellValue(row, 13);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesaria la Clave de Direccion de Entrega");
                                banderaError = 1;
                                estado = 1;
                            }

                            /////////////////////////////       ENTIDAD ORIGEN      /////////////////////////////////
                            if (xls.GetCellValue(row, 14) != null)
                            {
                                Entidadorigen = "" + xls.GetCellValue(row, 14);
                                vacios = 0;
                            }

                            /////////////////////////////       ID_PAIS      /////////////////////////////////
                            if (xls.GetCellValue(row, 15) != null)
                            {
                                // Columns 15 through 23 are optional and have no else branch; when
                                // blank they rely on the reset at the start of the row.
                                ID_Pais = "" + xls.GetCellValue(row, 15);
                                vacios = 0;
                            }

                            /////////////////////////////       ID_ESTADO      /////////////////////////////////
                            if (xls.GetCellValue(row, 16) != null)
                            {
                                ID_Estado = "" + xls.GetCellValue(row, 16);
                                vacios = 0;
                            }

                             /////////////////////////////       ID_DELEGACION      /////////////////////////////////
                            if (xls.GetCellValue(row, 17) != null)
                            {
                                ID_DelegacionMunicipio = "" + xls.GetCellValue(row, 17);
                                vacios = 0;
                            }
                            /////////////////////////////       COLONIA      /////////////////////////////////
                            if (xls.GetCellValue(row, 18) != null)
                            {
                                Colonia = "" + xls.GetCellValue(row, 18);
                                vacios = 0;
                            }
                            /////////////////////////////       CP      /////////////////////////////////
                            if (xls.GetCellValue(row, 19) != null)
                            {
                                CP = "" + xls.GetCellValue(row, 19);
                                vacios = 0;
                            }

                            /////////////////////////////       Calle      /////////////////////////////////
                            if (xls.GetCellValue(row, 20) != null)
                            {
                                Calle = "" + xls.GetCellValue(row, 20);
                                vacios = 0;
                            }

                            /////////////////////////////       Numero      /////////////////////////////////
                            if (xls.GetCellValue(row, 21) != null)
                            {
                                Numero = "" + xls.GetCellValue(row, 21);
                                vacios = 0;
                            }

                            /////////////////////////////       TELEFONO      /////////////////////////////////
                            if (xls.GetCellValue(row, 22) != null)
                            {
                                Telefono = "" + xls.GetCellValue(row, 22);
                                vacios = 0;
                            }

                            /////////////////////////////       EMAIL      /////////////////////////////////
                            if (xls.GetCellValue(row, 23) != null)
                            {
                                Email = "" + xls.GetCellValue(row, 23);
                                vacios = 0;
                            }

                            /////////////////////////////       CONTACTO      /////////////////////////////////
                            if (xls.GetCellValue(row, 24) != null)
                            {
                                // Contacto is not in the row-start reset list, so its else branch
                                // is what clears it.
                                Contacto = "" + xls.GetCellValue(row, 24);
                                vacios = 0;
                            }
                            else
                            {
                                Contacto = "";
                            }

                            /////////////////////////////       FECHAEMBARQUE      /////////////////////////////////
                            if (xls.GetCellValue(row, 25) != null)
                            {
                                // The dates are passed on as the text read from the cell, and the
                                // stored procedure interprets them. The shipping date (column 25)
                                // is optional.
                                FechaEmbarque = "" + xls.GetCellValue(row, 25);
                                vacios = 0;
                            }
                            else
                            {
                                FechaEmbarque = "";
                            }
                            /////////////////////////////       FECHACOMPROMISOINICIO      /////////////////////////////////
                            if (xls.GetCellValue(row, 26) != null)
                            {
                                // Columns 26 and 27, the commitment start and end dates, are both
                                // required.
                                FechaCompromisoInicio = "" + xls.GetCellValue(row, 26);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesaria la Fecha Compromiso Inicio");
                                banderaError = 1;
                                estado = 1;
                            }

                            /////////////////////////////       FECHACOMPROMISOTERMINO      /////////////////////////////////
                            if (xls.GetCellValue(row, 27) != null)
                            {
                                FechaCompromisoTermino = "" + xls.GetCellValue(row, 27);
                                vacios = 0;
                            }
                            else
                            {
                                FechaCompromisoTermino = "";
                                xls.SetCellValue(row, pos, "Es necesaria  la Fecha Compromiso termino");
                                banderaError = 1;
                                estado = 1;

                            }


                            /////////////////////////////       OBSERVACIONES      /////////////////////////////////
                            if (xls.GetCellValue(row, 28) != null)
                            {
                                Observaciones = "" + xls.GetCellValue(row, 28);
                                vacios = 0;
                            }

                            /////////////////////////////       ID_VEHICULO      /////////////////////////////////
                            if (xls.GetCellValue(row, 29) != null)
                            {
                                ID_Vehiculo = "" + xls.GetCellValue(row, 29);
                                vacios = 0;
                            }
                            else
                            {
                                ID_Vehiculo = "";
                            }

                             /////////////////////////////       ClaveProducto      /////////////////////////////////
                            if (xls.GetCellValue(row, 30) != null)
                            {
                                // The product key (column 30), quantity (column 33) and lot
                                // (column 35) are required as well.
                                ClaveProducto = "" + xls.GetCellValue(row, 30);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesaria la Clave de Producto");
                                banderaError = 1;
                                estado = 1;
                            }
                            /////////////////////////////       PO      /////////////////////////////////
                            if (xls.GetCellValue(row, 31) != null)
                            {
                                PO = "" + xls.GetCellValue(row, 31);
                                vacios = 0;
                            }

                            /////////////////////////////       SalesOrder      /////////////////////////////////
                            if (xls.GetCellValue(row, 32) != null)
                            {
                                SalesOrder = "" + xls.GetCellValue(row, 32);
                                vacios = 0;
                            }

                            /////////////////////////////       CANTIDAD      /////////////////////////////////
                            if (xls.GetCellValue(row, 33) != null)
                            {
                                Cantidad = "" + xls.GetCellValue(row, 33);
                                vacios = 0;
                            }
                            else
                            {
                                xls.SetCellValue(row, pos, "Es necesaria la Cantidad Solicitada");
                                banderaError = 1;
                                estado = 1;
                            }

                            /////////////////////////////       TARIMA      /////////////////////////////////
                            if (xls.GetCellValue(row, 34) != null)
                            {
                                // Tarima is cleared only by the row-start reset.
                                Tarima = "" + xls.GetCellValue(row, 34);
                                vacios = 0;
                            }


                            /////////////////////////////       LOTE      /////////////////////////////////
                            if (xls.GetCellValue(row, 35) != null)
                            {
                                Lote = "" + xls.GetCellValue(row, 35);
                                vacios = 0;
                            }
                            else
                            {
                                // Lote is cleared before the row is flagged, although a flagged
                                // row is never sent anyway.
                                Lote = "";
                                xls.SetCellValue(row, pos, "El lote es un campo obligatorio");
                                banderaError = 1;
                                estado = 1;
                            }
                            /////////////////////////////       Serie      /////////////////////////////////
                            if (xls.GetCellValue(row, 36) != null)
                            {
                                Serie = "" + xls.GetCellValue(row, 36);
                                vacios = 0;
                            }
                            else
                            {
                                Serie = "";
                            }
                            /////////////////////////////       SerieFabrica      /////////////////////////////////
                            if (xls.GetCellValue(row, 37) != null)
                            {
                                SerieFabrica = "" + xls.GetCellValue(row, 37);
                                vacios = 0;
                            }
                            else
                            {
                                SerieFabrica = "";
                            }
                            /////////////////////////////       SerieKit      /////////////////////////////////
                            if (xls.GetCellValue(row, 38) != null)
                            {
                                SerieKit = "" + xls.GetCellValue(row, 38);
                                vacios = 0;
                            }
                            else
                            {
                                SerieKit = "";
                            }
                            /////////////////////////////       ID_Proveedor      /////////////////////////////////
                            if (xls.GetCellValue(row, 39) != null)
                            {
                                ID_Proveedor = "" + xls.GetCellValue(row, 39);
                                vacios = 0;
                            }
                            else
                            {
                                ID_Proveedor = "";
                            }


                            /////////////////////////////       FECHARECEPCION      /////////////////////////////////
                            if (xls.GetCellValue(row, 40) != null)
                            {
                                FechaRecepcion = "" + xls.GetCellValue(row, 40);
                                vacios = 0;
                            }
                            else
                            {
                                FechaRecepcion = "";
                            }
                            if (xls.GetCellValue(row, 41) != null)
                            {
                                ID_IncidenciaOrdenEmbarque = "" + xls.GetCellValue(row, 41);
                                vacios = 0;
                            }
                            else
                            {
                                ID_IncidenciaOrdenEmbarque = "";
                            }
                            // Column 42 goes into CorreoDestinatario, which is not a local
                            // variable. After the method returns, it still holds the value from
                            // the last row that reached this point.
                            CorreoDestinatario = xls.GetCellValue(row, 42) != null ?  ""+ xls.GetCellValue(row, 42) : "";
                            
                            // Only rows that passed every required-field check are staged. Invalid
                            // rows keep their validation message and are not sent, but the loop
                            // continues so every row gets a message.
                            if (estado == 0)
                            {

                                // Each value is trimmed; an empty result becomes NULL, and
                                // anything else is wrapped in single quotes with inner quotes
                                // doubled, so " AB'1 " is sent as 'AB''1'. Four parameters differ.
                                // LineaExcel is the row number, always quoted, for example '7'.
                                // Archivo is always quoted. ID_IncidenciaOrdenEmbarque is also
                                // checked for null. imp_CorreoDestinatario is always quoted, so a
                                // blank value is sent as '' instead of NULL.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacenaje.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoAlmacenaje.ToString().Trim().Replace("'", "''") + "'") +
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
                                                                          ", @ImpSal_Referencia = " + (Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + Referencia.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Pedido = " + (Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + Pedido.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + Guia.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + Colonia.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + Calle.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + Numero.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + CP.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + Telefono.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + Email.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + Contacto.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + Observaciones.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ID_Vehiculo = " + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Vehiculo.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveProducto.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + PO.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_SalesOrder = " + (SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + SalesOrder.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + Cantidad.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + Tarima.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + Lote.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + Serie.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieFabrica.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieKit.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ID_Proveedor = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Proveedor.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_FechaRecepcion = " + (FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaRecepcion.ToString().Trim().Replace("'", "''") + "'") +
                                                                          ", @ImpSal_LineaExcel = '"+ row.ToString() +
                                                                          "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") +
                                                                          "', @ID_IncidenciaOrdenEmbarque = " + ((ID_IncidenciaOrdenEmbarque != null && ID_IncidenciaOrdenEmbarque.Trim().Length > 0) ? "'" + ID_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" : "NULL") +
                                                                          ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

                                // The call runs inside the shared transaction. Whatever it writes
                                // stays uncommitted and is undone if any later step fails.
                                dsResultado = oData.GetData(sqlConexion,trn);

                                // The procedure's first result row is read for an error column and
                                // a DescripcionError column. The comparison is on the string "0",
                                // so only an exact "0" counts as success.
                                if (dsResultado.Tables[0].Rows.Count > 0)
                                {
                                    if (dsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                                    {
                                        xls.SetCellValue(row, pos, "Datos Procesados");
                                    }
                                    else
                                    {
                                        // A staging failure marks the whole file as failed, so
                                        // generation will not run. The loop still goes on to give
                                        // the remaining rows their own messages.
                                        xls.SetCellValue(row, pos, "No se Procesaron los Datos:" + dsResultado.Tables[0].Rows[0]["DescripcionError"].ToString());
                                        banderaError = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result set from the staging procedure is treated as
                                    // a failure of that row.
                                    xls.SetCellValue(row, pos, "Error al procesar los datos");
                                    banderaError = 1;
                                    estado= 1;
                                }
                            }
                        }
                }

                // Generation runs only when no row failed validation or staging. A sheet with only
                // a header, or only blank rows, also gets here, because no row sets the flag.
                if (banderaError == 0)
                {
                    // The generation procedure takes positional arguments: the person (or NULL)
                    // and the file name. That name links it to the rows staged under this file in
                    // the same transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + ",'" + this.fileName.ToString().Trim().Replace("'", "''") +"'";
                    dsResultado = oData.GetData(sqlConexion,trn);
                    // If the generation procedure returns no rows, the else branch below treats
                    // the whole file as failed.
                    if (dsResultado.Tables[0].Rows.Count > 0)
                    {

                        ///////////////////////////////////////////////   VALIDANDO EL RESULTADO DEL CONSUMO   ///////////////////////////

                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + this.fileName.ToString().Trim().Replace("'", "''") + "'";
                        // After generation, any staged row for this file with a non-null
                        // ImpSal_Consumo counts as a problem. Because the query runs on the same
                        // transaction, it sees the uncommitted rows staged above.
                        DataSet dsrResultadoE = oData.GetData(sqlConexion,trn);
                        if (dsrResultadoE.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow drE in dsrResultadoE.Tables[0].Rows) //RECORREMOS EL DATASET
                            {
                                // ImpSal_LineaExcel holds the row number sent during staging.
                                // Parsing it puts the consumption message back on the original
                                // spreadsheet row; for example, '7' writes to row 7, column 50. A
                                // value that does not parse as a number throws and ends up in the
                                // catch block.
                                xls.SetCellValue(int.Parse(drE["ImpSal_LineaExcel"].ToString().Trim()), pos, drE["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single consumption message rejects the whole file. The rollback
                            // undoes both the staging and the generation work before the log is
                            // saved.
                            trn.Rollback();
                            sqlConexion.Close();
                            xls.SetCellValue(1, pos, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + this.fileName);
                            return false;
                        }
                        else
                        {
                            // Success path: the status and log are written before Commit.
                            // Execution then falls through to return true.
                            xls.SetCellValue(1, pos, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + this.fileName);
                            trn.Commit();
                            sqlConexion.Close();
                        }
                    }
                    else
                    {
                        // No rows from the generation procedure means nothing was generated. The
                        // staged rows are rolled back and the log records the failure.
                        xls.SetCellValue(1, pos, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + this.fileName);
                        trn.Rollback();
                        sqlConexion.Close();
                        return false;
                    }
                }
                else
                {
                    // Validation or staging errors were found. Each failing row already has its
                    // message in column 50, so only the summary in row 1 is added before saving.
                    trn.Rollback();
                    xls.SetCellValue(1, pos, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + this.fileName);
                    sqlConexion.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                //info: Excepción.
                xls.SetCellValue(1, pos, ex.ToString());
                // The exception text goes to (1,50), replacing any earlier status. The statement
                // last assigned to oData.Sentencia goes to (1,51). If the exception came from the
                // spreadsheet rather than a query, that statement may not be the cause.
                xls.SetCellValue(1, pos + 1, oData.Sentencia.ToString());
                // The rollback comes before the log is saved, so the log copy keeps every row
                // message written up to the point of failure.
                trn.Rollback();
                sqlConexion.Close();
                xls.Save("c:\\tmp\\log_" + this.fileName);
                return false;
            }

        }
        else
        {
            // Reached when the upload control has no file; nothing is read and no log is written.
            trn.Rollback();
            sqlConexion.Close();
            return false;
        }
        // Only the commit branch reaches this line, because every other branch has already
        // returned false.
        return true;
    }


}
