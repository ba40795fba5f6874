/*
 * Imports a spreadsheet of outbound order lines into a staging table and turns them into warehouse
 * outputs, all inside one SQL Server transaction. The upload is saved under c:\tmp and refused if
 * its file name is already in melvifen_importacionSal. Rows are then read from the second one
 * down, required columns are checked, and sp_MELVIFEN_ImpSal is called once per valid row. Only
 * when no row failed does sp_MELVIFEN_GeneraImpSalida run, and the work commits only if no staged
 * row then carries an ImpSal_Consumo message; every other outcome rolls back. Messages for each
 * row and for the whole file are written into column 50 of the workbook, which is saved as a log_
 * copy beside the upload.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.Pdf;


public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    #region ORDEN SALIDA CALRANEX PREVENTA 2014
    /// <summary>
    /// Returns true only when the outputs were generated and committed. A missing upload, a
    /// repeated file name, a row error, a stored-procedure rejection or an exception each roll back
    /// and return false. The method sets the instance fields str_cnx and fileName and sends every
    /// statement through oData.Sentencia, so after the call they hold this import's values.
    /// </summary>
    public bool OrdenSalidaCalranexPreventa2014(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {     
         
        string lineafinal = "";
        string ProcedimientoAlmacen = "";
        string ProcedimientoDistribucion = "";
        string Referencia = "";
        string Pedido = "";
        string BL = "";
        string AlmacenOrigen = "";
        string AlmacenADireccion = "";
        string Transportista  = "";
        string Guia = "";
        string EntidadQueEnvia = "";
        string DireccionQueEnvia = "";
        string EntidadDestino = "";
        string DireccionDestino = "";
        string Region = "";
        string Pais = "";
        string Estado = "";
        string Delegacion = "";
        string Colonia = "";
        string Calle = "";
        string Numero = "";
        string CP = "";
        string Telefono = "";
        string Email = "";
        string Contacto = "";
        string FechaEmbarque = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoFinal = "";
        string Observaciones = "";
        string MedioTransporte = "";
        string ClaveProducto = "";
        string PO = "";
        string SalesOrder = "";
        string Cantidad = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieFabrica = "";
        string SerieKit = "";
        string Proveedor = "";
        // Column 50 receives every message: row results go on their own row, file outcomes go on
        // row 1, and in the catch the SQL text goes one column further right, into column 51.
        int Col_Mensaje = 50;
       
        // Counts consecutive rows whose first cell is empty. Any filled row sets the count back to
        // 0, so it measures only an unbroken run of blank rows.
        int vecesborrado = 0;
        DataSet dsResultado = new DataSet();

       
        // This is the upload folder. The log copy is saved beside the upload with a log_ prefix,
        // so c:\tmp\orden.xlsx gives c:\tmp\log_orden.xlsx.
        String path = "c:\\tmp\\";

        // Error decides whether the current row is sent and is cleared for each row. RenError
        // covers the whole file and, once set, keeps the final generation step from running.
        int Error = 0;
        int RenError = 0;
        // The connection string is built from the trimmed server and entity arguments, so both
        // must be non-null.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection dbConnection = new System.Data.SqlClient.SqlConnection(str_cnx);

        
        dbConnection.Open();
        IDbTransaction transaction;              
        // One transaction covers the duplicate check, every row call and the generation step, so a
        // rollback at any exit discards all rows staged for this file.
        transaction = dbConnection.BeginTransaction();

        // With no file this branch is skipped, and the check after it rolls back and returns
        // false.
        if (fuLEnt.HasFile)
        {
            // Path.GetFileName keeps only the name part of what the client sent, so the file lands
            // directly in c:\tmp and the same name serves as the import key in the database.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            path += fileName;
            fuLEnt.SaveAs(path);


            FlexCel.XlsAdapter.XlsFile Book = new XlsFile(true);
            // Any staged row that already carries this file name means the file was imported
            // before. Quotes in the name are doubled, so a name such as O'Brien.xlsx still
            // compares as text.
            oData.Sentencia =
                        "select * " +
                        "from melvifen_importacionSal " +
                        "where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            DataSet dsOrden = oData.GetData(dbConnection, transaction);

            // On a repeated name nothing is staged: the notice goes to row 1, the log copy is
            // saved, and only then is the transaction rolled back.
            if (dsOrden.Tables[0].Rows.Count > 0)
            {
                Book.Open("c:\\tmp\\" + fileName);
                Book.SetCellValue(1, Col_Mensaje, "Anteriormente ya fue procesado este archivo");
                Book.Save("c:\\tmp\\log_" + fileName);
                transaction.Rollback();
                dbConnection.Close();
                return false;

            }
            
            // Any exception from reading cells, building statements or calling the database lands
            // in the catch, which rolls back and returns false.
            try
            {

                Book.Open("c:\\tmp\\" + fileName);
                // Row 1 is treated as headers. Data runs from row 2 to the sheet's RowCount unless
                // the blank-row counter stops it first.
                for (int i = 2; i <= Book.RowCount; i++)
                {
                    Error = 0;
                    // These optional columns are assigned only when their cell has a value, so
                    // they are cleared here first; without this, a blank cell would reuse the
                    // previous row's value in the call.
                    Region = ""; Pais = ""; Estado = ""; Delegacion = ""; Colonia = ""; CP = ""; Calle = ""; Numero = ""; Telefono = ""; Email = ""; Observaciones = ""; PO = ""; SalesOrder = ""; Tarima = "";
                    // Column 1 alone decides whether a row is blank, and a blank row is neither
                    // validated nor sent.
                    if (Book.GetCellValue(i, 1) == null)
                    {
                        // The break fires on the eleventh blank row in an unbroken run: the first
                        // ten raise the count from 0 to 10, and the next one ends the scan.
                        if (vecesborrado == 10)
                        {
                            break;
                        }
                       
                        vecesborrado = vecesborrado + 1;
                    }
                    else
                    {
                        if(Book.GetCellValue(i, 1) !=null)
                        {
                            // A value in column 1 means the row is filled, so the blank-row run
                            // starts over.
                            ProcedimientoAlmacen = Book.GetCellValue(i, 1).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesario la Clave de Servicio de Almacen");
                            RenError = 1;
                            Error = 1;
                        }

                        // Optional columns that have an else branch are reset to empty text when
                        // blank, and the call below turns empty text into NULL.
                        if (Book.GetCellValue(i, 2) != null)
                        {
                            ProcedimientoDistribucion = Book.GetCellValue(i, 2).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            ProcedimientoDistribucion = "";
                            
                        }

                        if (Book.GetCellValue(i, 3) != null)
                        {
                            Referencia = Book.GetCellValue(i, 3).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            // Each missing required column sets Error for this row and RenError
                            // for the file. The message goes to column 50, so when several
                            // required columns are missing only the last message stays visible.
                            Book.SetCellValue(i, Col_Mensaje, "Es necesario el numero de Referencia");
                            RenError = 1;
                            Error = 1;
                        }

                        if (Book.GetCellValue(i, 4) != null)
                        {
                            Pedido = Book.GetCellValue(i, 4).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Pedido = "";
                        }
                        if (Book.GetCellValue(i, 5) != null)
                        {
                            BL = Book.GetCellValue(i, 5).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                           BL= "";

                        }
                        if (Book.GetCellValue(i, 6) != null)
                        {
                            AlmacenOrigen = Book.GetCellValue(i, 6).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesario la clave de Almacen de Origen");
                            RenError = 1;
                            Error = 1;
                        }
                        
                        if (Book.GetCellValue(i, 7) != null)
                        {
                            AlmacenADireccion = Book.GetCellValue(i, 7).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            AlmacenADireccion = "";

                        }

                        if (Book.GetCellValue(i, 8) != null)
                        {
                            Transportista = Book.GetCellValue(i, 8).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Transportista = "";
                        }

                        if (Book.GetCellValue(i, 9) != null)
                        {
                            Guia = Book.GetCellValue(i, 9).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Guia = "";

                        }

                        if (Book.GetCellValue(i, 10) != null)
                        {
                            EntidadQueEnvia = Book.GetCellValue(i, 10).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesario la Entidad Origen");
                            RenError = 1;
                            Error = 1;
                        }
                        
                        if (Book.GetCellValue(i, 11) != null)
                        {
                            DireccionQueEnvia = Book.GetCellValue(i, 11).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria la Clave de Direccion de Entrega");
                            RenError = 1;
                            Error = 1;
                        }
                        if (Book.GetCellValue(i, 12) != null)
                        {
                            EntidadDestino = Book.GetCellValue(i, 12).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesario la Entidad Destino");
                            RenError = 1;
                            Error = 1;
                        }
                        if (Book.GetCellValue(i, 13) != null)
                        {
                            DireccionDestino = Book.GetCellValue(i, 13).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria la Clave de Direccion de Entrega");
                            RenError = 1;
                            Error = 1;
                        }

                        // Region through Email are among the fields cleared at the top of the
                        // loop, which is why they need no else branch.
                        if (Book.GetCellValue(i, 14) != null)
                        {
                            Region = Book.GetCellValue(i, 14).ToString();
                            vecesborrado = 0;
                        }
                        if (Book.GetCellValue(i, 15) != null)
                        {
                            Pais = Book.GetCellValue(i, 15).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 16) != null)
                        {
                           Estado = Book.GetCellValue(i, 16).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 17) != null)
                        {
                            Delegacion = Book.GetCellValue(i, 17).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 18) != null)
                        {
                            Colonia = Book.GetCellValue(i, 18).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 19) != null)
                        {
                            CP = Book.GetCellValue(i, 19).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 20) != null)
                        {
                            Calle = Book.GetCellValue(i, 20).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 21) != null)
                        {
                            Numero = Book.GetCellValue(i, 21).ToString();
                            vecesborrado = 0;
                        }
                        if (Book.GetCellValue(i, 22) != null)
                        {
                            Telefono = Book.GetCellValue(i, 22).ToString();
                            vecesborrado = 0;
                        }
                        if (Book.GetCellValue(i, 23) != null)
                        {
                            Email = Book.GetCellValue(i, 23).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 24) != null)
                        {
                            Contacto = Book.GetCellValue(i, 24).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Contacto = "";


                        }

                        if (Book.GetCellValue(i, 25) != null)
                        {
                            FechaEmbarque = Book.GetCellValue(i, 25).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            FechaEmbarque = "";


                        }
                        if (Book.GetCellValue(i, 26) != null)
                        {
                            FechaCompromisoInicio = Book.GetCellValue(i, 26).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria la Fecha Compromiso Inicio");
                            RenError = 1;
                            Error = 1;
                        }
                        if (Book.GetCellValue(i, 27) != null)
                        {
                            FechaCompromisoFinal = Book.GetCellValue(i, 27).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            FechaCompromisoFinal = "";
                            // The end date is cleared as well as flagged; either way the row is
                            // not sent.
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria  la Fecha Compromiso termino");
                            RenError = 1;
                            Error = 1;
                        }
                        if (Book.GetCellValue(i, 28) != null)
                        {
                            Observaciones = Book.GetCellValue(i, 28).ToString();
                            vecesborrado = 0;


                        }

                        if (Book.GetCellValue(i, 29) != null)
                        {
                            MedioTransporte = Book.GetCellValue(i, 29).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            MedioTransporte = "";


                        }


                        if (Book.GetCellValue(i, 30) != null)
                        {
                            ClaveProducto = Book.GetCellValue(i, 30).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria la Clave de Producto");
                            RenError = 1;
                            Error = 1;
                        }


                        if (Book.GetCellValue(i, 31) != null)
                        {
                            PO = Book.GetCellValue(i, 31).ToString();
                            vecesborrado = 0;
                        }
                        if (Book.GetCellValue(i, 32) != null)
                        {
                            SalesOrder = Book.GetCellValue(i, 32).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 33) != null)
                        {
                            Cantidad = Book.GetCellValue(i, 33).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Book.SetCellValue(i, Col_Mensaje, "Es necesaria la Cantidad Solicitada");
                            RenError = 1;
                            Error = 1;
                        }


                        if (Book.GetCellValue(i, 34) != null)
                        {
                            Tarima = Book.GetCellValue(i, 34).ToString();
                            vecesborrado = 0;
                        }

                        if (Book.GetCellValue(i, 35) != null)
                        {
                            Lote = Book.GetCellValue(i, 35).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Lote = "";
                            // Lote is required in this layout, so a blank lot marks the row in
                            // error and clears the value.
                            Book.SetCellValue(i, Col_Mensaje, "El lote es un campo obligatorio");
                            RenError = 1;
                            Error = 1;
                        }


                        if (Book.GetCellValue(i, 36) != null)
                        {
                            Serie = Book.GetCellValue(i, 36).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Serie = "";


                        }

                        if (Book.GetCellValue(i, 37) != null)
                        {
                            SerieFabrica = Book.GetCellValue(i, 37).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            SerieFabrica = "";


                        }


                        if (Book.GetCellValue(i, 38) != null)
                        {
                            SerieKit = Book.GetCellValue(i, 38).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            SerieKit = "";


                        }


                        if (Book.GetCellValue(i, 39) != null)
                        {
                            Proveedor = Book.GetCellValue(i, 39).ToString();
                            vecesborrado = 0;
                        }
                        else
                        {
                            Proveedor ="";

                        }


                        if (Book.GetCellValue(i, 40) != null)
                        {
                            lineafinal = (Book.GetCellValue(i, 40).ToString());
                            vecesborrado = 0;
                        }
                        else
                        {
                            lineafinal = "";


                        }

                        // Only rows that passed every required check are sent. A failed row does
                        // not stop the scan, so every row still gets its message, while RenError
                        // already keeps generation from running.
                        if (Error == 0)
                        {
                            // Every argument follows one rule: trim it, send NULL if it is empty,
                            // and otherwise quote it with inner quotes doubled; the cell text AB'1
                            // with spaces around it becomes 'AB''1'. The spreadsheet row number
                            // and the file name come last, so the procedure can tie each staged
                            // row back to its source line.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal" +
                                " @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ProcedimientoAlmacen = " + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoAlmacen.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ProcedimientoDistribucion = " + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + ProcedimientoDistribucion.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Almacen = " + (AlmacenOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + AlmacenOrigen.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_AlmacenLDD = " + (AlmacenADireccion.ToString().Trim().Length == 0 ? "NULL" : "'" + AlmacenADireccion.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + Transportista.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_EntidadNegocioClienteOrigen = " + (EntidadQueEnvia.ToString().Trim().Length == 0 ? "NULL" : "'" + EntidadQueEnvia.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_EntidadNegocioDireccionOrigen = " + (DireccionQueEnvia.ToString().Trim().Length == 0 ? "NULL" : "'" + DireccionQueEnvia.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_EntidadNegocioClienteDestino = " + (EntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EntidadDestino.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_EntidadNegocioDireccionDestino = " + (DireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + DireccionDestino.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Pais = " + (Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + Pais.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Estado = " + (Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + Estado.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_DelegacionMunicipio = " + (Delegacion.ToString().Trim().Length == 0 ? "NULL" : "'" + Delegacion.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Referencia = " + (Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + Referencia.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Pedido = " + (Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + Pedido.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + Guia.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + Colonia.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + Calle.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + Numero.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + CP.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + Telefono.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + Email.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + Contacto.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoFinal.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoFinal.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + Observaciones.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Vehiculo = " + (MedioTransporte.ToString().Trim().Length == 0 ? "NULL" : "'" + MedioTransporte.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveProducto.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + PO.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_SalesOrder = " + (SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + SalesOrder.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + Cantidad.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + Tarima.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + Lote.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + Serie.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieFabrica.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieKit.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ID_Proveedor = " + (Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + Proveedor.ToString().Trim().Replace("'", "''") + "'") + "" +
                                ", @ImpSal_LineaExcel = '" + i.ToString() + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            // The procedure's first result table is read, and its first row
                            // carries an error flag and a DescripcionError text.
                            dsResultado = oData.GetData(dbConnection, transaction);

                            if (dsResultado.Tables[0].Rows.Count > 0)
                            {
                                // An error value of the text 0 means the row was staged. Any other
                                // value fails the whole file through RenError but leaves Error as
                                // it is.
                                if (dsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Book.SetCellValue(i, Col_Mensaje, "Datos Procesados");

                                }
                                else
                                {
                                    Book.SetCellValue(i, Col_Mensaje, "No se Procesaron los Datos:" + dsResultado.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    RenError = 1;
                                }
                            }
                            else
                            {
                                // An empty result also counts as a failure for the file.
                                Book.SetCellValue(i, Col_Mensaje, "Error al procesar los datos");
                                RenError = 1;
                                Error = 1;
                            }


                        }

                    }
                }

                // Generation runs only when every filled row was valid and accepted by
                // sp_MELVIFEN_ImpSal.
                if (RenError == 0)
                {
                    // Here IDPersona is quoted even when empty, unlike in the row call, and the
                    // file name selects the staged rows to turn into outputs.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    dsResultado = oData.GetData(dbConnection, transaction);
                    // An empty first result is read as the procedure having produced no outputs.
                    if (dsResultado.Tables[0].Rows.Count > 0)
                    {

                        // After generation, staged rows of this file with a non-null
                        // ImpSal_Consumo are the ones that could not be filled. The query runs in
                        // the same transaction, so it sees the changes not yet committed.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel " +
                            "from MELVIFEN_ImportacionSal with(nolock) " +
                            "where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";

                        DataSet dsResultado1 = oData.GetData(dbConnection, transaction);
                        if (dsResultado1.Tables[0].Rows.Count > 0)
                        {

                            foreach (DataRow dr in dsResultado1.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the row number sent as
                                // @ImpSal_LineaExcel, so each message returns to its source row; a
                                // value of 7 writes to row 7, column 50. A value that is not an
                                // integer throws into the catch.
                                Book.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), Col_Mensaje, dr["ImpSal_Consumo"].ToString().Trim());
                            }

                            // Any such row rolls back the whole file, including the outputs just
                            // generated.
                            transaction.Rollback();
                            dbConnection.Close();

                            // Setting RenError makes the method return false after the try block.
                            RenError = 1;
                            Book.SetCellValue(1, Col_Mensaje, "No se Genero las Salidas");

                            Book.Save("c:\\tmp\\log_" + fileName);
                        }
                        else
                        {                            
                            // Only this branch commits, and it leaves RenError at 0, so the method
                            // returns true.
                            Book.SetCellValue(1, Col_Mensaje, "Se generaron las Salidas");
                            Book.Save("c:\\tmp\\log_" + fileName);
                            transaction.Commit();
                            dbConnection.Close();
                        }
                    }
                    else
                    {
                        // With no generation result the file is marked failed, and nothing staged
                        // is kept.
                        RenError = 1;
                        Book.SetCellValue(1, Col_Mensaje, "No se generaron las salidas");
                        Book.Save("c:\\tmp\\log_" + fileName);
                        transaction.Rollback();
                        dbConnection.Close();
                    }
                }
                else
                {
                    // This branch is reached when some row failed validation or was rejected, and
                    // none of the file's staged rows are kept.
                    transaction.Rollback();
                    Book.SetCellValue(1, Col_Mensaje, "No se Realizaron la salidas");
                    Book.Save("c:\\tmp\\log_" + fileName);
                    dbConnection.Close();
                }        
                

            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1, column 50. The last statement assigned to
                // oData.Sentencia goes to column 51, which is the failing call when the database
                // threw.
                Book.SetCellValue(1, Col_Mensaje, ex.ToString());
                Book.SetCellValue(1, Col_Mensaje + 1,oData.Sentencia.ToString());
                transaction.Rollback();
                dbConnection.Close();
                Book.Save("c:\\tmp\\log_" + fileName);

                return false;
            }
                      

        }

        // Every path inside the upload branch has already ended the transaction and closed the
        // connection, so only the no-file case is handled here.
        if (!fuLEnt.HasFile)
        {
            transaction.Rollback();
            dbConnection.Close();
            return false;
        }
        // The result is true only after the commit branch, because every other path through the
        // upload branch either returned early or left RenError at 1.
        return RenError == 0;

    }
    #endregion
}
