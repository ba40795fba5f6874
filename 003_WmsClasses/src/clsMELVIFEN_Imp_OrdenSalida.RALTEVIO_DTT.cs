/*
 * Imports one spreadsheet of outbound order lines into the warehouse database and turns them into
 * shipments, writing a status log beside the uploaded workbook. The upload is saved to disk, and
 * its file name is checked against earlier imports. Each data row is read column by column, and
 * rows that pass the required-field checks are sent to sp_MELVIFEN_ImpSal. Only if every row is
 * accepted is sp_MELVIFEN_GeneraImpSalida run and the transaction committed. All statements share
 * one connection and one transaction, so any failure rolls back the whole file.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.SessionState;
using System.IO.Compression;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only on the path that commits the transaction; every other outcome rolls back
    /// and returns false. Whenever the workbook was opened, row 1 of the status column holds the
    /// file-level outcome and each processed row holds its own message, saved as "log_" plus the
    /// upload name in the same folder. SQL text is built by setting oData.Sentencia and then
    /// calling oData.GetData with the shared connection and transaction.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_DTT(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
    {
        // Required cells (service key, reference, origin warehouse, entities, addresses,
        // commitment dates, product, quantity, lot) are not cleared between rows: a blank one
        // keeps the previous row's text. That text never reaches the database, though, because the
        // same blank also sets iError_Validacion, which skips the procedure call.
        string Cve_AlmacenServicio = "";
        string ID_Realcion = "";
        string Referencia = "";
        string ReferenciaCliente = "";
        string Guia = "";
        string Pedido = "";
        string Almacen = "";
        string AlmacenRelDistribucion = "";
        string Transportista = "";
        string Calle = "";
        string Numero = "";
        string Colonia = "";
        string Pais = "";
        string Estado = "";
        string ClaveDireccion = "";
        string Municipio = "";
        string CP = "";
        string Telefono = "";
        string Email = "";
        string Contacto = "";
        string EntidadOrigen = "";
        string DireccionOrigen = "";
        string EntidadDestino = "";
        string DireccionDestino = "";
        string Observaciones = "";
        string Vehiculo = "";
        string FechaEmbarque = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoTermino = "";
        string Producto = "";
        string PO = "";
        string OrdenVenta = "";
        string Cantidad = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieFabrica = "";
        string SerieKit = "";
        string ID_Proveedor = "";
        string FechaLlegada = "";
        string IncidenciaOrdenEmbarque = "";
        // Status column for every message. Row 1 receives the overall result; rows 2 and up
        // receive their own result. The catch block also writes to the next column.
        int NumeroColumna = 50;
        // Reused for the per-row procedure result and for the result of the final generation call.
        DataSet DSImportacion = new DataSet();

        string Path = @"c:\tmp\";
        // iError_Validacion is reset at the start of each row and decides whether that row is
        // sent. iError_Procedimiento is never reset once set to 1, so a single bad row makes the
        // whole file roll back after the loop.
        int iError_Validacion = 0;
        int iError_Procedimiento = 0;
        // Counts consecutive rows whose first cell is blank, and is used to stop reading early.
        int LineasinCompletar = 0;
        // str_cnx is a class-level field. The connection and transaction are opened before the
        // upload is checked, so the no-file branch at the end must still roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection con = new SqlConnection(str_cnx);
        con.Open();
        // Nothing written by the duplicate check, the per-row procedure or the generation
        // procedure persists unless execution reaches the Commit call inside the success branch.
        IDbTransaction transaction = con.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // GetFileName drops any directory part sent by the browser. The bare name in the
            // class-level fileName field then serves as the duplicate key, the @ImpSal_Archivo
            // value and the base of the log name.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            Path += fileName;
            // The upload is written before the duplicate check, so re-sending a file with the same
            // name replaces the copy on disk even when the import is then rejected.
            fuLEnt.SaveAs(Path);

            // The true argument allows Save to overwrite files, which is needed when a log with
            // the same name already exists from an earlier attempt.
            XlsFile xlsArchivo = new XlsFile(true);
            //Validar si el archivo ya fue enviado //
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            DataSet ArchivoProcesado = oData.GetData(con, transaction);
            // Any existing import row with this exact file name rejects the whole upload. Only row
            // 1 of the log is marked, and no sheet row is read.
            if (ArchivoProcesado.Tables[0].Rows.Count > 0)
            {
                xlsArchivo.Open(@"c:\tmp\" + fileName);
                xlsArchivo.SetCellValue(1, NumeroColumna, "Anteriormente ya fue procesado este archivo");
                xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                // The transaction is rolled back before returning so the connection is not left
                // with an open transaction.
                transaction.Rollback();
                con.Close();
                return false;
            }

            // Any exception thrown while reading rows, running procedures or saving lands in the
            // catch block, which writes the error into the log and rolls back.
            try
            {
                xlsArchivo.Open(@"c:\tmp\" + fileName);
                //Numero de Filas del archivo
                int fila = 2;
                // Row 1 is never read as data. RowCount is the last used row, so the loop may stop
                // earlier through the blank-row counter.
                while (fila <= xlsArchivo.RowCount)
                {
                    // Per-row validation flag, cleared here so that one failing row does not block
                    // the rows after it.
                    iError_Validacion = 0;
                    // Optional fields that have no else branch below are cleared here. Without
                    // this, a blank address, contact detail, observation, PO, sales order or
                    // pallet cell would silently reuse the previous row's value.
                    Pais = Estado = Municipio = Colonia = CP = Calle = Numero = Telefono = Email = Observaciones = PO = OrdenVenta = Tarima = "";
                    // A blank first column marks the row as empty, and the row is skipped without
                    // any status message.
                    if (xlsArchivo.GetCellValue(fila, 1) == null)
                    {
                        if (LineasinCompletar == 10)
                            break;
                        else
                            LineasinCompletar++;
                    }
                    else
                    {
                        if (xlsArchivo.GetCellValue(fila, 1) != null)
                        {//Clave Rel de Almacenlish, Distribucion y Entrega
                            // The cell value, whatever its type, is converted to text with
                            // ToString. The same applies to every column below.
                            Cve_AlmacenServicio = xlsArchivo.GetCellValue(fila, 1).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesario la Clave de Servicio de Almacen");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }
                        // Optional columns such as this one are blanked in their else branch, so
                        // they never carry over from the previous row.
                        if (xlsArchivo.GetCellValue(fila, 2) != null)
                        { //Procedimiento de Distribucion
                            ID_Realcion = xlsArchivo.GetCellValue(fila, 2).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            ID_Realcion = "";

                        if (xlsArchivo.GetCellValue(fila, 3) != null)
                        {//Numero de Referencia
                            Referencia = xlsArchivo.GetCellValue(fila, 3).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // Each missing required value overwrites the status cell, so only the
                            // last failing check's message remains. For example, a row missing
                            // both the reference and the product code shows only the product
                            // message.
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesario el numero de Referencia");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }


                        if (xlsArchivo.GetCellValue(fila, 4) != null)
                        {//numero de Pedido
                            Pedido = xlsArchivo.GetCellValue(fila, 4).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Pedido = "";

                        if (xlsArchivo.GetCellValue(fila, 5) != null)
                        {//No se envia al procedimiento
                            ReferenciaCliente = xlsArchivo.GetCellValue(fila, 5).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            ReferenciaCliente = "";

                        if (xlsArchivo.GetCellValue(fila, 6) != null)
                        {//Clave Almacen Origen
                            Almacen = xlsArchivo.GetCellValue(fila, 6).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // Required: a blank origin warehouse marks the row invalid and also
                            // fails the whole file through iError_Procedimiento.
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesario la clave de Almacen de Origen");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 7) != null)
                        {//Clave Almacen Rel Distribución
                            AlmacenRelDistribucion = xlsArchivo.GetCellValue(fila, 7).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            AlmacenRelDistribucion = "";

                        if (xlsArchivo.GetCellValue(fila, 8) != null)
                        {//Clave de Transportista
                            Transportista = xlsArchivo.GetCellValue(fila, 8).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Transportista = "";

                        if (xlsArchivo.GetCellValue(fila, 9) != null)
                        {//Guia
                            Guia = xlsArchivo.GetCellValue(fila, 9).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Guia = "";

                        if (xlsArchivo.GetCellValue(fila, 10) != null)
                        {//identificador de entidad cliente origen
                            EntidadOrigen = xlsArchivo.GetCellValue(fila, 10).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // The four origin and destination entity and address keys are all
                            // required. Both address checks write the same message text.
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesario la Entidad Origen");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 11) != null)
                        {//identificador de direccion origen
                            DireccionOrigen = xlsArchivo.GetCellValue(fila, 11).ToString();
                            LineasinCompletar = 0;

                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria la Clave de Direccion de Entrega");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 12) != null)
                        {//Identificador de entidad cliente destino
                            EntidadDestino = xlsArchivo.GetCellValue(fila, 12).ToString();
                            LineasinCompletar = 0;

                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesario la Entidad Destino");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 13) != null)
                        {//Identificador de direccion destino
                            DireccionDestino = xlsArchivo.GetCellValue(fila, 13).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria la Clave de Direccion de Entrega");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 14) != null)
                        {//No se envia al procedimiento
                            ClaveDireccion = xlsArchivo.GetCellValue(fila, 14).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 15) != null)
                        {//Clave de Pais
                            Pais = xlsArchivo.GetCellValue(fila, 15).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 16) != null)
                        {//Clave de Estado
                            Estado = xlsArchivo.GetCellValue(fila, 16).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 17) != null)
                        {//Clave de Delegacion o Municipio
                            Municipio = xlsArchivo.GetCellValue(fila, 17).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 18) != null)
                        {//Colonia
                            Colonia = xlsArchivo.GetCellValue(fila, 18).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 19) != null)
                        {//Codigo Postal
                            CP = xlsArchivo.GetCellValue(fila, 19).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 20) != null)
                        {//Calle
                            Calle = xlsArchivo.GetCellValue(fila, 20).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 21) != null)
                        {//Numero
                            Numero = xlsArchivo.GetCellValue(fila, 21).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 22) != null)
                        {//telefono
                            Telefono = xlsArchivo.GetCellValue(fila, 22).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 23) != null)
                        {//Email
                            Email = xlsArchivo.GetCellValue(fila, 23).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 24) != null)
                        {//Contacto
                            Contacto = xlsArchivo.GetCellValue(fila, 24).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Contacto = "";

                        // Dates are sent as the cell's text, and no date format is checked here.
                        // Interpreting them is left to the stored procedure.
                        if (xlsArchivo.GetCellValue(fila, 25) != null)
                        {//Embarque
                            FechaEmbarque = xlsArchivo.GetCellValue(fila, 25).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            FechaEmbarque = "";
                        if (xlsArchivo.GetCellValue(fila, 26) != null)
                        {//Inicio Compromiso
                            FechaCompromisoInicio = xlsArchivo.GetCellValue(fila, 26).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // The start commitment date is required, while the shipping date above
                            // is optional.
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria la Fecha Compromiso Inicio");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }
                        if (xlsArchivo.GetCellValue(fila, 27) != null)
                        {//Termino Compromiso
                            FechaCompromisoTermino = xlsArchivo.GetCellValue(fila, 27).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // Cleared even though the row will not be sent, because the validation
                            // flag now blocks the procedure call.
                            FechaCompromisoTermino = "";
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria  la Fecha Compromiso termino");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }
                        if (xlsArchivo.GetCellValue(fila, 28) != null)
                        {//Observaciones
                            Observaciones = xlsArchivo.GetCellValue(fila, 28).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 29) != null)
                        {//Vehiculo
                            Vehiculo = xlsArchivo.GetCellValue(fila, 29).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Vehiculo = "";

                        if (xlsArchivo.GetCellValue(fila, 30) != null)
                        {//Clave de Producto
                            Producto = xlsArchivo.GetCellValue(fila, 30).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria la Clave de Producto");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 31) != null)
                        {//Numero de PO
                            PO = xlsArchivo.GetCellValue(fila, 31).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 32) != null)
                        {//Orden de Venta
                            OrdenVenta = xlsArchivo.GetCellValue(fila, 32).ToString();
                            LineasinCompletar = 0;
                        }

                        // The quantity is passed as text without any numeric check here; a
                        // non-numeric value is left for the stored procedure to reject.
                        if (xlsArchivo.GetCellValue(fila, 33) != null)
                        {//Cantidad
                            Cantidad = xlsArchivo.GetCellValue(fila, 33).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "Es necesaria la Cantidad Solicitada");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 34) != null)
                        {//Numero de tarima
                            Tarima = xlsArchivo.GetCellValue(fila, 34).ToString();
                            LineasinCompletar = 0;
                        }

                        if (xlsArchivo.GetCellValue(fila, 35) != null)
                        {//Lote
                            Lote = xlsArchivo.GetCellValue(fila, 35).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                        {
                            // The lot is mandatory for this import, unlike serial, factory serial
                            // and kit serial, which may be blank.
                            Lote = "";
                            xlsArchivo.SetCellValue(fila, NumeroColumna, "El lote es un campo obligatorio");
                            iError_Procedimiento = 1;
                            iError_Validacion = 1;
                        }

                        if (xlsArchivo.GetCellValue(fila, 36) != null)
                        {//Serie
                            Serie = xlsArchivo.GetCellValue(fila, 36).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            Serie = "";

                        if (xlsArchivo.GetCellValue(fila, 37) != null)
                        {//Serie directa de fabrica
                            SerieFabrica = xlsArchivo.GetCellValue(fila, 37).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            SerieFabrica = "";

                        if (xlsArchivo.GetCellValue(fila, 38) != null)
                        {//Kit de Serie 
                            SerieKit = xlsArchivo.GetCellValue(fila, 38).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            SerieKit = "";

                        if (xlsArchivo.GetCellValue(fila, 39) != null)
                        {//Clave de Proveedor
                            ID_Proveedor = xlsArchivo.GetCellValue(fila, 39).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            ID_Proveedor = "";

                        if (xlsArchivo.GetCellValue(fila, 40) != null)
                        {//Fecha llegada
                            FechaLlegada = xlsArchivo.GetCellValue(fila, 40).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            FechaLlegada = "";

                        // The incidence value is optional and is sent as NULL when blank.
                        if (xlsArchivo.GetCellValue(fila, 41) != null)
                        {//Incidencia Ord de emabarque
                            IncidenciaOrdenEmbarque = xlsArchivo.GetCellValue(fila, 41).ToString();
                            LineasinCompletar = 0;
                        }
                        else
                            IncidenciaOrdenEmbarque = "";

                        //Correo Destinatario
                        CorreoDestinatario = xlsArchivo.GetCellValue(fila, 42) != null ? xlsArchivo.GetCellValue(fila, 42).ToString() : "";

                        #region Procedimiento
                        // Only rows with no missing required value reach the stored procedure.
                        // Invalid rows keep their validation message and are never inserted.
                        if (iError_Validacion == 0)
                        {//si no hay error
                            // Every value is trimmed: an empty result becomes the literal NULL,
                            // and anything else is passed through EscaparSql and wrapped in single
                            // quotes. A country cell holding " MX " yields @ID_Pais = 'MX', and a
                            // blank one yields @ID_Pais = NULL. @ImpSal_LineaExcel carries the
                            // sheet row number as text, so later messages can be written back to
                            // the right row. @imp_CorreoDestinatario is always quoted, so a blank
                            // cell is sent as an empty string rather than NULL.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal" +
                                              " @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(IDPersona.ToString().Trim()) + "'") + "," +
                                              " @ProcedimientoAlmacen = " + (Cve_AlmacenServicio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Cve_AlmacenServicio.ToString().Trim()) + "'") + "," +
                                              " @ProcedimientoDistribucion = " + (ID_Realcion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(ID_Realcion.ToString().Trim()) + "'") + "," +
                                              " @ID_Almacen = " + (Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Almacen.ToString().Trim()) + "'") + "," +
                                              " @ID_AlmacenLDD = " + (AlmacenRelDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(AlmacenRelDistribucion.ToString().Trim()) + "'") + "," +
                                              " @ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Transportista.ToString().Trim()) + "'") + "," +
                                              " @ID_EntidadNegocioClienteOrigen = " + (EntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(EntidadOrigen.ToString().Trim()) + "'") + "," +
                                              " @ID_EntidadNegocioDireccionOrigen = " + (DireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(DireccionOrigen.ToString().Trim()) + "'") + "," +
                                              " @ID_EntidadNegocioClienteDestino = " + (EntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(EntidadDestino.ToString().Trim()) + "'") + "," +
                                              " @ID_EntidadNegocioDireccionDestino = " + (DireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(DireccionDestino.ToString().Trim()) + "'") + "," +
                                              " @ID_Pais = " + (Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Pais.ToString().Trim()) + "'") + "," +
                                              " @ID_Estado = " + (Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Estado.ToString().Trim()) + "'") + "," +
                                              " @ID_DelegacionMunicipio = " + (Municipio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Municipio.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Referencia = " + (Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Referencia.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Pedido = " + (Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Pedido.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Guia.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Colonia.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Calle.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Numero.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(CP.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Telefono.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Email.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Contacto.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaEmbarque.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaCompromisoInicio.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaCompromisoTermino.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Observaciones.ToString().Trim()) + "'") + "," +
                                              " @ID_Vehiculo = " + (Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Vehiculo.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_ClaveProducto = " + (Producto.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Producto.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(PO.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_SalesOrder = " + (OrdenVenta.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(OrdenVenta.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Cantidad.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Tarima.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Lote.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(Serie.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(SerieFabrica.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(SerieKit.ToString().Trim()) + "'") + "," +
                                              " @ID_Proveedor = " + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(ID_Proveedor.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_FechaRecepcion = " + (FechaLlegada.ToString().Trim().Length == 0 ? "NULL" : "'" + EscaparSql(FechaLlegada.ToString().Trim()) + "'") + "," +
                                              " @ImpSal_LineaExcel = '" + fila.ToString() + "'," +
                                              " @ImpSal_Archivo = '" + EscaparSql(fileName.ToString().Trim()) + "'," +
                                              " @ID_IncidenciaOrdenEmbarque = " + (IncidenciaOrdenEmbarque == null || IncidenciaOrdenEmbarque.Trim().Length == 0 ? "NULL" : "'" + EscaparSql(IncidenciaOrdenEmbarque.Trim()) + "'") + "," +
                                              " @imp_CorreoDestinatario = '" + EscaparSql(CorreoDestinatario.ToString().Trim()) + "'";
                            // The call runs inside the shared transaction, so the row it stages
                            // stays uncommitted until the generation step decides the outcome.
                            DSImportacion = oData.GetData(con, transaction);
                            // The procedure is expected to return a result row with "error" and
                            // "DescripcionError" columns. An empty result is treated as a failure.
                            if (DSImportacion.Tables[0].Rows.Count > 0)
                            {
                                // Only the exact text "0" counts as success. Any other value keeps
                                // the row in the log with the procedure's description, and the
                                // whole file fails.
                                if (DSImportacion.Tables[0].Rows[0]["error"].ToString() == "0")
                                    xlsArchivo.SetCellValue(fila, NumeroColumna, "Datos Procesados");
                                else
                                {
                                    xlsArchivo.SetCellValue(fila, NumeroColumna, "No se Procesaron los Datos:" + DSImportacion.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    iError_Procedimiento = 1;
                                }
                            }
                            else
                            {
                                // No result row at all marks both the row and the file as failed.
                                xlsArchivo.SetCellValue(fila, NumeroColumna, "Error al procesar los datos");
                                iError_Procedimiento = 1;
                                iError_Validacion = 1;
                            }
                        }
                        #endregion
                    }
                    // The row counter advances even after a failed row, so every row is validated
                    // and annotated in a single pass.
                    fila += 1;
                }
                // All rows must succeed before outbound orders are generated. A single row-level
                // failure skips generation and rolls back every row already inserted for this
                // file.
                if (iError_Procedimiento == 0)
                {
                    // Generates the outbound orders from all rows staged under this file name,
                    // still inside the same transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + EscaparSql(IDPersona.ToString()) + "','" + EscaparSql(fileName.ToString().Trim()) + "'";
                    DSImportacion = oData.GetData(con, transaction);
                    // A non-empty result lets the process continue to the stock-consumption check;
                    // an empty one is treated as a failed generation.
                    if (DSImportacion.Tables[0].Rows.Count > 0)
                    {
                        // Reads back this file's staged rows that received a consumption message
                        // during generation. These rows were written in the same transaction.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                        DataSet dsERROR = oData.GetData(con, transaction);
                        // Any staged row with a non-null consumption message fails the whole file,
                        // even though generation returned rows.
                        if (dsERROR.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dsERROR.Tables[0].Rows)
                            {
                                // The stored sheet row number routes each message back to its
                                // line. For example, a staged row saved with ImpSal_LineaExcel '7'
                                // writes its message into row 7 of the status column.
                                xlsArchivo.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), NumeroColumna, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Rolling back discards both the staged rows and everything generation
                            // wrote. The log file keeps the annotations.
                            transaction.Rollback();
                            con.Close();
                            xlsArchivo.SetCellValue(1, NumeroColumna, "No se Genero las Salidas");
                            xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // The log is saved before committing, so the success message is
                            // written even if the commit itself then throws.
                            xlsArchivo.SetCellValue(1, NumeroColumna, "Se generaron las Salidas");
                            xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                            // The only commit in the method. Execution then falls through to
                            // return true.
                            transaction.Commit();
                            con.Close();
                        }
                    }
                    else
                    {
                        // Generation returned nothing, so the file is rolled back with a
                        // file-level message only.
                        xlsArchivo.SetCellValue(1, NumeroColumna, "No se generaron las salidas");
                        xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                        transaction.Rollback();
                        con.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row failed validation or the row procedure. Each such row
                    // already holds its reason in the status column.
                    transaction.Rollback();
                    xlsArchivo.SetCellValue(1, NumeroColumna, "No se Realizaron la salidas");
                    xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                    con.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1 of the status column, and the last SQL
                // text set on oData goes to the next column, to show which statement was running.
                // That may be the duplicate-check query if no row procedure was called yet.
                xlsArchivo.SetCellValue(1, NumeroColumna, ex.ToString());
                xlsArchivo.SetCellValue(1, NumeroColumna + 1, oData.Sentencia.ToString());
                transaction.Rollback();
                con.Close();
                // Unlike the rejection branches, this path saves the log after rolling back and
                // closing the connection.
                xlsArchivo.Save(@"c:\tmp\" + "log_" + fileName);
                return false;
            }
        }
        else
        {
            // No upload received: the transaction opened at the start is discarded and no log is
            // written.
            transaction.Rollback();
            con.Close();
            return false;
        }
        // Reached only after the commit branch; every failing branch has already returned false.
        return true;
    }
}
