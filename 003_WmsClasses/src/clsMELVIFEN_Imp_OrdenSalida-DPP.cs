/*
 * Imports outbound orders from an uploaded spreadsheet inside a single database transaction. The
 * method saves the upload to a temp folder and refuses a file name already recorded in the staging
 * table. It then reads each data row, checks the required columns, and sends every row that passes
 * to a staging stored procedure together with its Excel row number. Per-row outcomes are written
 * into column 50 of the workbook, and a copy is saved with a log_ prefix. The generation procedure
 * runs only when no row failed, and the work is committed only if no staged line then carries a
 * consumption message; every other path rolls back.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;

public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{
    //******************estableSalida *-->DPP
    public Boolean OrdenSalidaRALTEVIO_DPP(string Server_MapPath,
        string IDPersona,
        AjaxControlToolkit.AsyncFileUpload fuLEnt,
        System.Web.UI.Page oPagina,
        string Entidad,
        string servidorpro)
    {
        // Cell values for the row being read, reused across rows. Optional columns are reset to
        // empty when blank, while most required ones keep the previous row's value. That is
        // harmless, because a row with a missing required cell never reaches the insert.
        string ClaveServAlm = "";
        string ReferenciaRalteVio = "";
        string PedicoVinculoRalteVio = "";
        string PedidoRalteVio = "";
        string GuiaRalteVio = "";
        string ClaveAlmacenOrigen = "";
        string AlmacenLDD = "";
        string Transportista = "";
        string ClaveEntidadOrigen = "";
        string ClaveDePEOrigen = "";
        string ClaveEntidadDestino = "";
        string ClaveDireccionEDestino = "";
        string IDPais = "";
        string IDEstado = "";
        string IDDelegacion = "";
        string Colonia = "";
        string Calle = "";
        string Numero = "";
        string CP = "";
        string Telefono = "";
        string Email = "";
        string Contacto = "";
        string FechaEmbarque = "";
        string FechaSolicitada = "";
        string FechaCompromiso = "";

        string Observaciones = "";
        string ClaveVehiculo = "";
        string ClaveProducto = "";

        string PO = "";
        string SalesOrder = "";
        string CantSolicitada = "";
        string Tarima = "";
        string NumeroLote = "";
        string NumeroSerie = "";
        string NumeroKit = "";
        string NumeroFabrica = "";
        string Proveedor = "";
        string FEntregaSolicitada = "";
        string IDIncidenciaOrdenEmbarque = "";
        // Column 50 receives every status message: per-row results go on the row itself and
        // file-wide summaries on row 1. After an exception, the failing statement goes to column
        // 51.
        int ErrorCol = 50;

        // Holds the result of each staging call and then of the generation call.
        DataSet ds = new DataSet();
        // Upload folder; the file name is appended to it. The later Open and log Save calls build
        // the same c:\tmp path by hand, so all of them must name the same folder.
        string Ruta = "c:\\tmp\\";
        // Set to 1 by any failed row, failed procedure result or failed generation. It decides
        // whether generation runs and what the method returns.
        int ErrorEnArchivo = 0;
        // Counts consecutive rows whose first column is empty; any non-empty first cell resets it
        // to 0.
        int contLineVac = 0;
        //conexion -  servidor/bd
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        //abrir conexion
        IDbConnection sqlDataConnection = new SqlConnection(str_cnx);
        // The connection and transaction are opened before the try so the finally can close the
        // connection on every exit. That includes the early return for a repeated file and
        // exceptions from the duplicate check, which has no catch of its own.
        sqlDataConnection.Open();
        // Every query below, including the duplicate check and the read of staged lines, runs in
        // this one transaction, so nothing staged for the file is kept unless generation succeeds.
        IDbTransaction sqlDataTransaction = sqlDataConnection.BeginTransaction();
        try
        {

        //Acarreo de Archivo (a Fisico)
        if (fuLEnt.HasFile)
        {
            // Path.GetFileName keeps only the name part of the uploaded file. That name is also
            // stored with every staged row and used to detect repeated uploads.
            fileName = Path.GetFileName(fuLEnt.FileName); //Capturo nombre del archivo
            Ruta += fileName;
            fuLEnt.SaveAs(Ruta); //Guardo el archivo
            // Passing true lets the later Save calls overwrite an existing log_ copy, for example
            // one left by an earlier run of the same file that was rolled back.
            var DataFile = new XlsFile(true);//Lectura de archivo XLS

            // Looks for any staged row already carrying this file name. Only the name is compared,
            // so a different file uploaded under the same name is rejected too; a name containing
            // a quote is matched with the quote doubled.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='"+ fileName.ToString().Trim().Replace("'", "''") + "'";
            

            var testconn = oData.GetData(sqlDataConnection, sqlDataTransaction);//Ejecucion de Codigo
            // Any matching staged row ends the import before a data row is read: the message goes
            // to row 1 and only the log copy is saved.
            if (testconn.Tables[0].Rows.Count > 0)
            {
                DataFile.Open("c:\\tmp\\" + fileName);//Leemos Archivo	
                DataFile.SetCellValue(1, ErrorCol, "Anteriormente ya fue procesado este archivo");

                DataFile.Save("c:\\tmp\\log_"+fileName);
                sqlDataTransaction.Rollback();
                // Closing here and again in the finally is allowed, since Close on an already
                // closed SqlConnection does nothing.
                sqlDataConnection.Close();
                return false;

            }
            try
            {

                // Reopens the saved upload so status messages can be written into its cells and
                // the whole workbook saved as the log.
                DataFile.Open("c:\\tmp\\" + fileName);//Leemos Archivo	
                // Row 1 is treated as a header and reserved for file-level messages, so data
                // starts at row 2. RowCount bounds the loop, but a run of blank rows can end it
                // earlier.
                for (int row = 2; row <= DataFile.RowCount; row++)
                {
                    // HErr marks the current row only: when a required cell is missing, the row is
                    // not sent to the database, while ErrorEnArchivo records the failure for the
                    // whole file.
                    int HErr = 0;

                    // A row is judged blank by its first column alone. Ten blank rows in a row are
                    // skipped and the eleventh stops the loop. For example, blanks at rows 5 to 15
                    // end reading at row 15, even if data follows.
                    if (DataFile.GetCellValue(row, 1) == null)
                    {
                        if (contLineVac == 10) break;
                        contLineVac++;
                        continue;
                    }
                    
                    // From here each column is copied as text via ToString. Besides column 1,
                    // whose absence makes the row count as blank, columns 3, 6, 10, 11, 12, 13,
                    // 26, 27, 30, 33 and 35 are required and flag the row when empty. The rest
                    // default to an empty string, which later becomes NULL.
                    if (DataFile.GetCellValue(row, 1) != null)
                    { ClaveServAlm = DataFile.GetCellValue(row, 1).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesario la Clave de Servicio de Almacen"); ErrorEnArchivo = 1; HErr = 1; }
                    
                    // Optional: a blank cell clears the value so the previous row's text is not
                    // sent again.
                    if (DataFile.GetCellValue(row, 2) != null)
                    { PedicoVinculoRalteVio = DataFile.GetCellValue(row, 2).ToString(); contLineVac = 0; }
                   else { PedicoVinculoRalteVio = ""; }

                    // Every required check writes to the same cell in column 50, so a row missing
                    // several required values shows only the message of the last missing column.
                    // For example, a row missing both column 12 and column 33 shows the quantity
                    // message.
                    if (DataFile.GetCellValue(row, 3) != null)
                    { ReferenciaRalteVio = DataFile.GetCellValue(row, 3).ToString(); contLineVac = 0; }
                   else { DataFile.SetCellValue(row, ErrorCol, "Es necesario el numero de Referencia"); ErrorEnArchivo = 1; HErr = 1; }
                    
                    if (DataFile.GetCellValue(row, 4) != null)
                    { PedidoRalteVio = DataFile.GetCellValue(row, 4).ToString(); contLineVac = 0; }
                   else { PedidoRalteVio = ""; }

                    // Column 5 is not read; the origin warehouse key comes from column 6.
                    if (DataFile.GetCellValue(row, 6) != null)
                    { ClaveAlmacenOrigen = DataFile.GetCellValue(row, 6).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesario la clave de Almacen de Origen"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 7) != null)
                    { AlmacenLDD = DataFile.GetCellValue(row, 7).ToString(); contLineVac = 0; }
                    else { AlmacenLDD = ""; }

                    if (DataFile.GetCellValue(row, 8) != null)
                    { Transportista = DataFile.GetCellValue(row, 8).ToString(); contLineVac = 0; }
                    else { Transportista = ""; }

                    if (DataFile.GetCellValue(row, 9) != null)
                    { GuiaRalteVio = DataFile.GetCellValue(row, 9).ToString(); contLineVac = 0; }
                    else { GuiaRalteVio = ""; }

                    if (DataFile.GetCellValue(row, 10) != null)
                    { ClaveEntidadOrigen = DataFile.GetCellValue(row, 10).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesario la Entidad Origen"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 11) != null)
                    { ClaveDePEOrigen = DataFile.GetCellValue(row, 11).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesaria la Clave de Direccion de Entrega"); ErrorEnArchivo = 1; HErr = 1; }
                    
                    if (DataFile.GetCellValue(row, 12) != null)
                    { ClaveEntidadDestino = DataFile.GetCellValue(row, 12).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesario la Entidad Destino"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 13) != null)
                    { ClaveDireccionEDestino = DataFile.GetCellValue(row, 13).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesaria la Clave de Direccion de Entrega"); ErrorEnArchivo = 1; HErr = 1; }

                    // Column 14 is not read; the address parts start at column 15 and are all
                    // optional.
                    if (DataFile.GetCellValue(row, 15) != null)
                    { IDPais = DataFile.GetCellValue(row, 15).ToString(); contLineVac = 0; }
                    else { IDPais = ""; }

                    if (DataFile.GetCellValue(row, 16) != null)
                    { IDEstado = DataFile.GetCellValue(row, 16).ToString(); contLineVac = 0; }
                    else { IDEstado = ""; }

                    if (DataFile.GetCellValue(row, 17) != null)
                    { IDDelegacion = DataFile.GetCellValue(row, 17).ToString(); contLineVac = 0; }
                    else { IDDelegacion = ""; }

                    if (DataFile.GetCellValue(row, 18) != null)
                    { Colonia = DataFile.GetCellValue(row, 18).ToString(); contLineVac = 0; }
                    else { Colonia = ""; }

                    if (DataFile.GetCellValue(row, 19) != null)
                    { CP = DataFile.GetCellValue(row, 19).ToString(); contLineVac = 0; }
                    else { CP = ""; }

                    if (DataFile.GetCellValue(row, 20) != null)
                    { Calle = DataFile.GetCellValue(row, 20).ToString(); contLineVac = 0; }
                    else { Calle = ""; }

                    if (DataFile.GetCellValue(row, 21) != null)
                    { Numero = DataFile.GetCellValue(row, 21).ToString(); contLineVac = 0; }
                    else { Numero = ""; }

                    if (DataFile.GetCellValue(row, 22) != null)
                    { Telefono = DataFile.GetCellValue(row, 22).ToString(); contLineVac = 0; }
                    else { Telefono = ""; }

                    if (DataFile.GetCellValue(row, 23) != null)
                    { Email = DataFile.GetCellValue(row, 23).ToString(); contLineVac = 0; }
                    else { Email = ""; }

                    if (DataFile.GetCellValue(row, 24) != null)
                    { Contacto = DataFile.GetCellValue(row, 24).ToString(); contLineVac = 0; }
                    else { Contacto = ""; }

                    if (DataFile.GetCellValue(row, 25) != null)
                    { FechaEmbarque = DataFile.GetCellValue(row, 25).ToString(); contLineVac = 0; }
                    else { FechaEmbarque = ""; }
                    
                    // Column 26 fills FechaSolicitada but is sent as the commitment start date,
                    // and column 27 as the commitment end date. Both are required and passed as
                    // text exactly as ToString renders the cell.
                    if (DataFile.GetCellValue(row, 26) != null)
                    { FechaSolicitada = DataFile.GetCellValue(row, 26).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesaria la Fecha Compromiso Inicio"); ErrorEnArchivo = 1; HErr = 1; }
                    
                    if (DataFile.GetCellValue(row, 27) != null)
                    { FechaCompromiso = DataFile.GetCellValue(row, 27).ToString(); contLineVac = 0; }
                    else { FechaCompromiso = ""; DataFile.SetCellValue(row, ErrorCol, "Es necesaria  la Fecha Compromiso termino"); ErrorEnArchivo = 1; HErr = 1; }
                    
                   if (DataFile.GetCellValue(row, 28) != null)
                    { Observaciones = DataFile.GetCellValue(row, 28).ToString(); contLineVac = 0; }
                    else { Observaciones = ""; }

                    if (DataFile.GetCellValue(row, 29) != null)
                    { ClaveVehiculo = DataFile.GetCellValue(row, 29).ToString(); contLineVac = 0; }
                    else { ClaveVehiculo = ""; }

                    if (DataFile.GetCellValue(row, 30) != null)
                    { ClaveProducto = DataFile.GetCellValue(row, 30).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesaria la Clave de Producto"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 31) != null)
                    { PO = DataFile.GetCellValue(row, 31).ToString(); contLineVac = 0; }
                    else { PO = ""; }

                    if (DataFile.GetCellValue(row, 32) != null)
                    { SalesOrder = DataFile.GetCellValue(row, 32).ToString(); contLineVac = 0; }
                    else { SalesOrder = ""; }

                    // Quantity is kept as text and sent quoted like every other value; no numeric
                    // check happens here.
                    if (DataFile.GetCellValue(row, 33) != null)
                    { CantSolicitada = DataFile.GetCellValue(row, 33).ToString(); contLineVac = 0; }
                    else { DataFile.SetCellValue(row, ErrorCol, "Es necesaria la Cantidad Solicitada"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 34) != null)
                    { Tarima = DataFile.GetCellValue(row, 34).ToString(); contLineVac = 0; }
                    else { Tarima = ""; }

                   // Lot is required in this import and, like column 27, also clears its variable
                   // when blank.
                   if (DataFile.GetCellValue(row, 35) != null)
                    { NumeroLote = DataFile.GetCellValue(row, 35).ToString(); contLineVac = 0; }
                    else { NumeroLote = ""; DataFile.SetCellValue(row, ErrorCol, "El lote es un campo obligatorio"); ErrorEnArchivo = 1; HErr = 1; }

                    if (DataFile.GetCellValue(row, 36) != null)
                    { NumeroSerie = DataFile.GetCellValue(row, 36).ToString(); contLineVac = 0; }
                    else { NumeroSerie = ""; }

                    if (DataFile.GetCellValue(row, 37) != null)
                    { NumeroFabrica = DataFile.GetCellValue(row, 37).ToString(); contLineVac = 0; }
                    else { NumeroFabrica = ""; }

                    if (DataFile.GetCellValue(row, 38) != null)
                    { NumeroKit = DataFile.GetCellValue(row, 38).ToString(); contLineVac = 0; }
                    else { NumeroKit = ""; }

                    if (DataFile.GetCellValue(row, 39) != null)
                    { Proveedor = DataFile.GetCellValue(row, 39).ToString(); contLineVac = 0; }
                    else { Proveedor = ""; }

                    // Column 40 feeds the reception date parameter.
                    if (DataFile.GetCellValue(row, 40) != null)
                    { FEntregaSolicitada = DataFile.GetCellValue(row, 40).ToString(); contLineVac = 0; }
                    else { FEntregaSolicitada = ""; }

                    if (DataFile.GetCellValue(row, 41) != null)
                    { IDIncidenciaOrdenEmbarque = DataFile.GetCellValue(row, 41).ToString(); contLineVac = 0; }
                    else { IDIncidenciaOrdenEmbarque = ""; }

                    // Column 42 is optional and sets CorreoDestinatario, which is not declared in
                    // this method. Unlike the other values it is never sent as NULL, so a blank
                    // cell is sent as an empty quoted string.
                    CorreoDestinatario = DataFile.GetCellValue(row, 42) != null ? DataFile.GetCellValue(row, 42).ToString() : "";

                    // Only rows that passed every required check reach the database. A failed row
                    // keeps its message and the loop moves on, so the whole sheet is validated in
                    // one pass.
                    if (HErr == 0)
                    {
                        // Builds one call to the staging procedure. Each value is trimmed, empty
                        // text becomes NULL, and anything else is quoted with single quotes
                        // doubled: a cell holding O'Brien plus a trailing space is sent as
                        // 'O''Brien'. The sheet row number and the file name are always sent so
                        // results can later be traced back to the sheet.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                                   "@ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ProcedimientoAlmacen = " + (ClaveServAlm.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveServAlm.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ProcedimientoDistribucion = " + (PedicoVinculoRalteVio.ToString().Trim().Length == 0 ? "NULL" : "'" + PedicoVinculoRalteVio.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Almacen = " + (ClaveAlmacenOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveAlmacenOrigen.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_AlmacenLDD = " + (AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + AlmacenLDD.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + Transportista.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_EntidadNegocioClienteOrigen = " + (ClaveEntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveEntidadOrigen.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_EntidadNegocioDireccionOrigen = " + (ClaveDePEOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveDePEOrigen.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_EntidadNegocioClienteDestino = " + (ClaveEntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveEntidadDestino.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_EntidadNegocioDireccionDestino = " + (ClaveDireccionEDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveDireccionEDestino.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Pais = " + (IDPais.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPais.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Estado = " + (IDEstado.ToString().Trim().Length == 0 ? "NULL" : "'" + IDEstado.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_DelegacionMunicipio = " + (IDDelegacion.ToString().Trim().Length == 0 ? "NULL" : "'" + IDDelegacion.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Referencia = " + (ReferenciaRalteVio.ToString().Trim().Length == 0 ? "NULL" : "'" + ReferenciaRalteVio.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Pedido = " + (PedidoRalteVio.ToString().Trim().Length == 0 ? "NULL" : "'" + PedidoRalteVio.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Guia = " + (GuiaRalteVio.ToString().Trim().Length == 0 ? "NULL" : "'" + GuiaRalteVio.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + Colonia.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + Calle.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + Numero.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + CP.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + Telefono.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + Email.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + Contacto.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_FechaCompromisoInicio = " + (FechaSolicitada.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaSolicitada.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_FechaCompromisoTermino = " + (FechaCompromiso.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromiso.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + Observaciones.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Vehiculo = " + (ClaveVehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveVehiculo.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveProducto.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + PO.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_SalesOrder = " + (SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + SalesOrder.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Cantidad = " + (CantSolicitada.ToString().Trim().Length == 0 ? "NULL" : "'" + CantSolicitada.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + Tarima.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Lote = " + (NumeroLote.ToString().Trim().Length == 0 ? "NULL" : "'" + NumeroLote.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_Serie = " + (NumeroSerie.ToString().Trim().Length == 0 ? "NULL" : "'" + NumeroSerie.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_SerieFabrica = " + (NumeroFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + NumeroFabrica.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_SerieKit = " + (NumeroKit.ToString().Trim().Length == 0 ? "NULL" : "'" + NumeroKit.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ID_Proveedor = " + (Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + Proveedor.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_FechaRecepcion = " + (FEntregaSolicitada.ToString().Trim().Length == 0 ? "NULL" : "'" + FEntregaSolicitada.ToString().Trim().Replace("'", "''") + "'") + "," +
                                   "@ImpSal_LineaExcel = '" + row.ToString() + "'," +
                                   "@ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "'," +
                                   "@ID_IncidenciaOrdenEmbarque = " + ((IDIncidenciaOrdenEmbarque != null && IDIncidenciaOrdenEmbarque.Trim().Length != 0) ? "'" + IDIncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" : "NULL") + "," +
                                   "@imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";

               
                        // The procedure answers with a row whose error column is "0" on success.
                        // Any other value marks the row as failed, and its DescripcionError is
                        // shown in column 50.
                        ds = oData.GetData(sqlDataConnection, sqlDataTransaction);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                DataFile.SetCellValue(row, ErrorCol, "Datos Procesados");
                            }
                            else
                            {
                                DataFile.SetCellValue(row, ErrorCol, "No se Procesaron los Datos:" + ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                ErrorEnArchivo = 1;
                            }
                        }
                        else
                        {
                            // An empty result from the procedure is treated as a failure of that
                            // row.
                            DataFile.SetCellValue(row, ErrorCol, "Error al procesar los datos");
                            ErrorEnArchivo = 1;
                            HErr = 1;
                        }
                    }
                }

                // Generation runs only when every row came through without error, including rows
                // rejected by the checks. A single bad row rolls back every staged row of the
                // file.
                if (ErrorEnArchivo == 0)
                {
                    // The generation procedure is called once per file with the user and the file
                    // name, which identifies the rows staged above.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Replace("'", "''") + "','" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    ds = oData.GetData(sqlDataConnection, sqlDataTransaction);
                    // A result row means the procedure answered, and success is then judged by the
                    // staged rows themselves. An empty result sends control to the rollback in the
                    // else branch.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Any staged row of this file with a non-null ImpSal_Consumo counts as a
                        // line that could not be generated. Those rows exist only inside this
                        // transaction, so they must be read before the rollback below discards
                        // them.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        var dsLog = oData.GetData(sqlDataConnection, sqlDataTransaction);

                        if (dsLog.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in dsLog.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the sheet row number sent during
                                // staging, so int.Parse turns it back into a row. For example, a
                                // value of 7 writes the message next to row 7.
                                DataFile.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), ErrorCol, row["ImpSal_Consumo"].ToString().Trim());
                            }   
                            // One problem line is enough to roll back the whole file, including
                            // every line that was generated without a message.
                            sqlDataTransaction.Rollback();
                            sqlDataConnection.Close();
                            DataFile.SetCellValue(1, ErrorCol, "No se Genero las Salidas");
                            ErrorEnArchivo = 1;
                            DataFile.Save("c:\\tmp\\log_"+fileName);
                        }
                        else
                        {
                            // The log is written before the commit, so its success message is
                            // already on disk when Commit runs.
                            DataFile.SetCellValue(1, ErrorCol, "Se generaron las Salidas");
                            DataFile.Save("c:\\tmp\\log_" + fileName);
                            sqlDataTransaction.Commit();
                            sqlDataConnection.Close();
                        }
                    }
                    else
                    {
                        // An empty result from generation rolls back every staged row of the file.
                        DataFile.SetCellValue(1, ErrorCol, "No se generaron las salidas");
                        ErrorEnArchivo = 1;
                        DataFile.Save("c:\\tmp\\log_" + fileName);
                        sqlDataTransaction.Rollback();
                        sqlDataConnection.Close();
                    }
                }
                else
                {
                    // Reached when any row failed validation or staging. All staged rows of this
                    // file are discarded, and only the log keeps the per-row messages.
                    sqlDataTransaction.Rollback();
                    DataFile.SetCellValue(1, ErrorCol, "No se Realizaron la salidas");
                    DataFile.Save("c:\\tmp\\log_" + fileName);
                    sqlDataConnection.Close();

                }
            }
            catch (Exception ex)
            {
               // Any exception while reading or processing lands here. The exception text goes to
               // row 1, column 50, and the statement last assigned to oData.Sentencia goes to
               // column 51, which points to the row or procedure that was running.
               DataFile.SetCellValue(1, ErrorCol, ex.ToString());
                DataFile.SetCellValue(1, ErrorCol + 1, oData.Sentencia.ToString());
                sqlDataTransaction.Rollback();
                sqlDataConnection.Close();

                DataFile.Save("c:\\tmp\\log_" + fileName);
                return false;
            }

        }
        // True only when a file was uploaded and nothing flagged an error. Without a file, no
        // query runs beyond opening the connection and transaction, and false is returned.
        return ErrorEnArchivo == 0 && fuLEnt.HasFile;
        }
        finally
        {
            // Runs on every exit. Closing an already closed SqlConnection is allowed, so the
            // earlier Close calls do not conflict with this one.
            sqlDataConnection.Close();
        }
    }
}
