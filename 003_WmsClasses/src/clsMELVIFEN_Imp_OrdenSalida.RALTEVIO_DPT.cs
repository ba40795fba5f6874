/*
 * Imports outbound orders from an uploaded Excel workbook into the warehouse database inside one
 * SQL transaction, and writes a copy of the workbook with a status column as a log. The upload is
 * saved under c:\tmp, and a file name already present in the import table is refused. Rows from
 * the second onward have their required columns checked, and each valid row goes to a staging
 * stored procedure tagged with the file name and its row number. Only when every row stages
 * cleanly does a second procedure generate the orders. The transaction is committed only if no
 * staged row for the file then reports a consumption message; every other outcome rolls back and
 * returns false.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;


using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;

using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    #region iImportacion Members

    /// <summary>
    /// Returns true only on the path that commits; every other path rolls back, closes the
    /// connection and returns false. When a workbook was opened, its log copy is saved as
    /// c:\tmp\log_ plus the uploaded file name. That copy has a message per data row in column 50
    /// and an overall status in row 1 of that column.
    /// </summary>
    public bool OrdenSalidaRALTEVIO_DPT(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        string almacen = "";
        string Consumo = "";
        string Referencia = "";
        string FechaRecepcion = "";
        string Pedido = "";
        string Columna5 = "";
        string Guia = "";
        string AlmacenOrigen = "";
        string AlmacenLDD = "";
        string Transportista = "";
        string EntidadOrigen = "";
        string DireccionOrigen = "";
        string EntidadDestino = "";
        string DireccionDestino = "";
        string Pais = "";
        string CodigoPais = "";
        String ID_Estado = "";
        string ID_DelegacionMunicipio = "";
        string Colonia = "";
        string Calle = "";
        string Numero = "";
        string CP = "";
        string Telefono = "";
        string Email = "";
        string Contacto = "";
        string FechaEmbarque = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoTermino = "";
        string Observaciones = "";
        string IDVehiculo = "";
        string ClaveProducto = "";
        string PO = "";
        string SALESORDER = "";
        string Cantidad = "";
        string Tarima = "";
        string Lote = "";
        string Serie = "";
        string SerieFabrica = "";
        string SerieKit = "";
        string IDProveedor = "";
        string imp_IncidenciaOrdenEmbarque = "";
        // Column that receives each row's status message. Row 1's cell in this column holds the
        // overall result, and the catch block also uses the next column (51) in row 1 for the last
        // SQL statement built.
        int NumColRes = 50;
        DataSet ds = new DataSet();
        // Base folder for the saved upload; the file name is appended below. The later Open and
        // Save calls rebuild the same c:\tmp path literally instead of reusing this variable.
        string ruta_archivo = "c:\\tmp\\";
        // Per-row flag: reset to 0 at the start of each row and set to 1 by any missing required
        // column, so only rows still at 0 are sent to the staging procedure.
        int exito = 0;
        // Counts consecutive rows whose first column is empty; any row with a value in column 1
        // sets it back to 0.
        int error = 0;
        // File-level failure flag: once set to 1 by an invalid row or a staging error it is never
        // cleared, and it makes the whole import roll back after the loop.
        int error2 = 0;
        // Builds the connection string from the trimmed server and entity arguments and stores it
        // in the class member str_cnx before the connection is opened with it.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection cnnLocal = new System.Data.SqlClient.SqlConnection(str_cnx);
        cnnLocal.Open();
        // The transaction starts before the file is even checked. The duplicate check, every
        // staging call and the generation procedure all run in it, so a rollback discards
        // everything this method wrote.
        System.Data.IDbTransaction TransaccionLocal = cnnLocal.BeginTransaction();

        // Without an uploaded file, control goes to the final else, which rolls back the
        // still-empty transaction and returns false without writing any log.
        if (fuLEnt.HasFile)
        {
            // GetFileName drops any client-side folder, so only the bare name is used. That name
            // is used for the c:\tmp copy and as the ImpSal_Archivo key. Two uploads with the same
            // name from different folders are therefore treated as the same file.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            ruta_archivo = ruta_archivo + fileName;
            fuLEnt.SaveAs(ruta_archivo);

            //Leer Archivo de tipo Excel
            FlexCel.XlsAdapter.XlsFile flsArchivo = new FlexCel.XlsAdapter.XlsFile(true);
            // Looks for earlier import rows stored under this file name. Single quotes are doubled
            // so a name such as a'b.xlsx stays one SQL string literal. Because a rollback discards
            // whatever this transaction wrote, only an import that reached the commit can leave
            // rows that make this check refuse the same name later.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
            System.Data.DataSet dsImportaSal = oData.GetData(cnnLocal, TransaccionLocal);
            if (dsImportaSal.Tables[0].Rows.Count > 0)
            {
                // For a file already imported, the upload is reopened only so the refusal message
                // can be written into row 1 and saved as the log copy before rolling back.
                flsArchivo.Open("c:\\tmp\\" + fileName);
                flsArchivo.SetCellValue(1, NumColRes, "Anteriormente ya fue procesado este archivo");
                flsArchivo.Save("c:\\tmp\\log_" + fileName);
                TransaccionLocal.Rollback();
                cnnLocal.Close();
                return false;
            }

            try
            {
                flsArchivo.Open("c:\\tmp\\" + fileName);
                // Row 1 is skipped as a header and is kept for the overall status message. Data
                // rows run from 2 up to FlexCel's RowCount for the active sheet.
                for (int intCont = 2; intCont <= flsArchivo.RowCount; intCont++)
                {
                    exito = 0;
                    // These optional fields have no else branch below, so they are cleared here to
                    // keep a previous row's values from leaking into this row's procedure call.
                    Pais = CodigoPais = ID_Estado = ID_DelegacionMunicipio = Colonia = CP = Calle = Numero = Telefono = Email = Observaciones = PO = SALESORDER = Tarima = "";
                    // A row with nothing in column 1 is skipped as blank. Trace: ten blank rows in
                    // a row raise the counter from 0 to 10, and the eleventh stops the loop. Any
                    // row with column 1 filled in between resets the count.
                    if (flsArchivo.GetCellValue(intCont, 1) == null)
                    {
                        if (error == 10)
                        {
                            break;
                        }
                        error = error + 1;
                        continue;
                    }
                    if (flsArchivo.GetCellValue(intCont, 1) != null)
                    {
                        // Column 1 is passed to the procedure as @ProcedimientoAlmacen. ToString
                        // on a numeric cell gives the number's text in the server's current
                        // culture, so 12.5 can arrive as "12,5" under a culture that uses a
                        // decimal comma.
                        almacen = flsArchivo.GetCellValue(intCont, 1).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesario la Clave de Servicio de Almacen");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 2) != null) //Consumo
                    {
                        // Optional columns with an else branch, like this one, are set to an empty
                        // string when blank. An empty value later becomes SQL NULL in the
                        // procedure call.
                        Consumo = flsArchivo.GetCellValue(intCont, 2).ToString();
                        error = 0;
                    }
                    else
                    {
                        Consumo = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 3) != null) //Referencia
                    {
                        Referencia = flsArchivo.GetCellValue(intCont, 3).ToString();
                        error = 0;
                    }
                    else
                    {
                        // Every missing required column writes into the same column-50 cell of the
                        // row, so only the last message survives. A row missing both Referencia
                        // (column 3) and Cantidad (column 33) shows only the Cantidad message. The
                        // row is still read to the end, but it is not staged.
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesario el numero de Referencia");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 4) != null)//Pedido
                    {
                        Pedido = flsArchivo.GetCellValue(intCont, 4).ToString();
                        error = 0;
                    }
                    else
                    {
                        Pedido = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 5) != null)
                    {
                        // Column 5 is read into its own variable, but that variable is not
                        // included in the staging call below.
                        Columna5 = flsArchivo.GetCellValue(intCont, 5).ToString();
                        error = 0;
                    }
                    else
                    {
                        Columna5 = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 6) != null)//AlmacenOrigen
                    {
                        // Column 6 is required and is sent to the procedure as @ID_Almacen.
                        AlmacenOrigen = flsArchivo.GetCellValue(intCont, 6).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesario la clave de Almacen de Origen");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 7) != null) //AlmacenLDD
                    {
                        AlmacenLDD = flsArchivo.GetCellValue(intCont, 7).ToString();
                        error = 0;
                    }
                    else
                    {
                        AlmacenLDD = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 8) != null) //Transportista
                    {
                        Transportista = flsArchivo.GetCellValue(intCont, 8).ToString();
                        error = 0;
                    }
                    else
                    {
                        Transportista = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 9) != null)//Guia
                    {
                        Guia = flsArchivo.GetCellValue(intCont, 9).ToString();
                        error = 0;
                    }
                    else
                    {
                        Guia = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 10) != null) //EntidadOrigen
                    {
                        // Columns 10 to 13 are required: the origin and destination entity and
                        // their address keys. A blank in any of them keeps the row from being
                        // staged.
                        EntidadOrigen = flsArchivo.GetCellValue(intCont, 10).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesario la Entidad Origen");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 11) != null) //DireccionOrigen
                    {
                        DireccionOrigen = flsArchivo.GetCellValue(intCont, 11).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria la Clave de Direccion de Entrega");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 12) != null) //EntidadDestino
                    {
                        EntidadDestino = flsArchivo.GetCellValue(intCont, 12).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesario la Entidad Destino");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 13) != null) //DireccionDestino
                    {
                        DireccionDestino = flsArchivo.GetCellValue(intCont, 13).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria la Clave de Direccion de Entrega");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 14) != null) //Pais
                    {
                        // Columns 14 to 23 are optional and rely on the reset at the top of the
                        // loop. Only CodigoPais from column 15 is sent to the procedure, as
                        // @ID_Pais.
                        Pais = flsArchivo.GetCellValue(intCont, 14).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 15) != null) //CodigoPais
                    {
                        CodigoPais = flsArchivo.GetCellValue(intCont, 15).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 16) != null) //Estado
                    {
                        ID_Estado = flsArchivo.GetCellValue(intCont, 16).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 17) != null) //DelegacionMunicipio
                    {
                        ID_DelegacionMunicipio = flsArchivo.GetCellValue(intCont, 17).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 18) != null) //Colonia
                    {
                        Colonia = flsArchivo.GetCellValue(intCont, 18).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 19) != null) //CP
                    {
                        CP = flsArchivo.GetCellValue(intCont, 19).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 20) != null) //Calle
                    {
                        Calle = flsArchivo.GetCellValue(intCont, 20).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 21) != null) //Numero
                    {
                        Numero = flsArchivo.GetCellValue(intCont, 21).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 22) != null) //Telefono
                    {
                        Telefono = flsArchivo.GetCellValue(intCont, 22).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 23) != null) //Email
                    {
                        Email = flsArchivo.GetCellValue(intCont, 23).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 24) != null) //Contacto
                    {
                        Contacto = flsArchivo.GetCellValue(intCont, 24).ToString();
                        error = 0;
                    }
                    else
                    {
                        Contacto = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 25) != null) //FechaEmbarque
                    {
                        FechaEmbarque = flsArchivo.GetCellValue(intCont, 25).ToString();
                        error = 0;
                    }
                    else
                    {
                        FechaEmbarque = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 26) != null) //FechaCompromisoInicio
                    {
                        // Column 26 is required, while the shipment date in column 25 is optional.
                        // Both are sent as the cell's ToString text, so their format depends on
                        // how FlexCel returns the cell value.
                        FechaCompromisoInicio = flsArchivo.GetCellValue(intCont, 26).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria la Fecha Compromiso Inicio");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 27) != null) //FechaCompromisoTermino
                    {
                        FechaCompromisoTermino = flsArchivo.GetCellValue(intCont, 27).ToString();
                        error = 0;
                    }
                    else
                    {
                        // Column 27 is also required. Its value is cleared here as well as being
                        // reported, which the other required fields do not do.
                        FechaCompromisoTermino = "";
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria  la Fecha Compromiso termino");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 28) != null) //Observaciones
                    {
                        Observaciones = flsArchivo.GetCellValue(intCont, 28).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 29) != null) //IDVehiculo
                    {
                        IDVehiculo = flsArchivo.GetCellValue(intCont, 29).ToString();
                        error = 0;
                    }
                    else
                    {
                        IDVehiculo = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 30) != null) //ClaveProducto
                    {
                        // Column 30 is required; it is the product key sent as
                        // @ImpSal_ClaveProducto.
                        ClaveProducto = flsArchivo.GetCellValue(intCont, 30).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria la Clave de Producto");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 31) != null) //PO
                    {
                        PO = flsArchivo.GetCellValue(intCont, 31).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 32) != null) //SALESORDER
                    {
                        SALESORDER = flsArchivo.GetCellValue(intCont, 32).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 33) != null) //Cantidad
                    {
                        // Column 33 is required and is sent as text. No numeric check is done
                        // here, so any conversion happens in the stored procedure.
                        Cantidad = flsArchivo.GetCellValue(intCont, 33).ToString();
                        error = 0;
                    }
                    else
                    {
                        flsArchivo.SetCellValue(intCont, NumColRes, "Es necesaria la Cantidad Solicitada");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 34) != null) //Tarima
                    {
                        Tarima = flsArchivo.GetCellValue(intCont, 34).ToString();
                        error = 0;
                    }
                    if (flsArchivo.GetCellValue(intCont, 35) != null) //Lote
                    {
                        Lote = flsArchivo.GetCellValue(intCont, 35).ToString();
                        error = 0;

                    }
                    else
                    {
                        // Column 35 is required: a blank cell clears Lote, writes the message and
                        // keeps the row from being staged.
                        Lote = "";
                        flsArchivo.SetCellValue(intCont, NumColRes, "El lote es un campo obligatorio");
                        error2 = 1;
                        exito = 1;
                    }
                    if (flsArchivo.GetCellValue(intCont, 36) != null) //Serie
                    {
                        Serie = flsArchivo.GetCellValue(intCont, 36).ToString();
                        error = 0;
                    }
                    else
                    {
                        Serie = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 37) != null) //SerieFabrica
                    {
                        SerieFabrica = flsArchivo.GetCellValue(intCont, 37).ToString();
                        error = 0;
                    }
                    else
                    {
                        SerieFabrica = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 38) != null) //SerieKit
                    {
                        SerieKit = flsArchivo.GetCellValue(intCont, 38).ToString();
                        error = 0;
                    }
                    else
                    {
                        SerieKit = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 39) != null) //IDProveedor
                    {
                        IDProveedor = flsArchivo.GetCellValue(intCont, 39).ToString();
                        error = 0;
                    }
                    else
                    {
                        IDProveedor = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 40) != null) //FechaRecepcion
                    {
                        FechaRecepcion = flsArchivo.GetCellValue(intCont, 40).ToString();
                        error = 0;
                    }
                    else
                    {
                        FechaRecepcion = "";
                    }
                    if (flsArchivo.GetCellValue(intCont, 41) != null) //Incidencia
                    {
                        // Column 41 is optional; it is sent as @ID_IncidenciaOrdenEmbarque, or as
                        // NULL when blank or only spaces.
                        imp_IncidenciaOrdenEmbarque = flsArchivo.GetCellValue(intCont, 41).ToString();
                        error = 0;
                    }
                    else
                    {
                        imp_IncidenciaOrdenEmbarque = "";
                    }

                    if (flsArchivo.GetCellValue(intCont, 42) != null) //CorreoDestinatario
                    {
                        // Column 42 fills CorreoDestinatario, which is a member of the class
                        // rather than a local. Unlike the other columns it never touches the
                        // blank-row counter.
                        CorreoDestinatario = flsArchivo.GetCellValue(intCont, 42).ToString();
                    }
                    else
                    {
                        CorreoDestinatario = "";
                    }

                    // Only rows that passed every required-column check are sent to the staging
                    // procedure. Invalid rows already set the file-level flag, so the file will
                    // roll back anyway, but the remaining rows are still staged so each can get
                    // its own message.
                    if (exito == 0)
                    {
                        // Every value is trimmed and has its single quotes doubled. A value that
                        // is empty after trimming is sent as NULL and any other value as a quoted
                        // string. For example, "  AB'12 " becomes @ImpSal_Referencia = 'AB''12'.
                        // @ImpSal_LineaExcel carries the spreadsheet row number so later results
                        // can be written back to the right row. @imp_CorreoDestinatario is always
                        // quoted, so a blank becomes '' instead of NULL.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal @ID_PersonaUsuario = " + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + IDPersona.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoAlmacen = " + (almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + almacen.ToString().Trim().Replace("'", "''") + "'") + ", @ProcedimientoDistribucion = " + (Consumo.ToString().Trim().Length == 0 ? "NULL" : "'" + Consumo.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Almacen = " + (AlmacenOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + AlmacenOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_AlmacenLDD = " + (AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + AlmacenLDD.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Transportista = " + (Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + Transportista.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteOrigen = " + (EntidadOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + EntidadOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionOrigen = " + (DireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + DireccionOrigen.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioClienteDestino = " + (EntidadDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + EntidadDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_EntidadNegocioDireccionDestino = " + (DireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + DireccionDestino.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Pais = " + (CodigoPais.ToString().Trim().Length == 0 ? "NULL" : "'" + CodigoPais.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Estado = " + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_Estado.ToString().Trim().Replace("'", "''") + "'") + ", @ID_DelegacionMunicipio = " + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + ID_DelegacionMunicipio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Referencia = " + (Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + Referencia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Pedido = " + (Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + Pedido.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Guia = " + (Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + Guia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Colonia = " + (Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + Colonia.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Calle = " + (Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + Calle.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Numero = " + (Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + Numero.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_CP = " + (CP.ToString().Trim().Length == 0 ? "NULL" : "'" + CP.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Telefono = " + (Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + Telefono.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Email = " + (Email.ToString().Trim().Length == 0 ? "NULL" : "'" + Email.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Contacto = " + (Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + Contacto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaEmbarque = " + (FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaEmbarque.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoInicio = " + (FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoInicio.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaCompromisoTermino = " + (FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaCompromisoTermino.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Observaciones = " + (Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + Observaciones.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Vehiculo = " + (IDVehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + IDVehiculo.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_ClaveProducto = " + (ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + ClaveProducto.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_PO = " + (PO.ToString().Trim().Length == 0 ? "NULL" : "'" + PO.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SalesOrder = " + (SALESORDER.ToString().Trim().Length == 0 ? "NULL" : "'" + SALESORDER.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Cantidad = " + (Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + Cantidad.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Tarima = " + (Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + Tarima.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Lote = " + (Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + Lote.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_Serie = " + (Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + Serie.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieFabrica = " + (SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieFabrica.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_SerieKit = " + (SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + SerieKit.ToString().Trim().Replace("'", "''") + "'") + ", @ID_Proveedor  = " + (IDProveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + IDProveedor.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_FechaRecepcion = " + (FechaRecepcion.ToString().Trim().Length == 0 ? "NULL" : "'" + FechaRecepcion.ToString().Trim().Replace("'", "''") + "'") + ", @ImpSal_LineaExcel = '" + intCont.ToString() + "', @ImpSal_Archivo = '" + fileName.ToString().Trim().Replace("'", "''") + "', @ID_IncidenciaOrdenEmbarque = " + ((imp_IncidenciaOrdenEmbarque != null && imp_IncidenciaOrdenEmbarque.Trim().Length > 0) ? "'" + imp_IncidenciaOrdenEmbarque.Trim().Replace("'", "''") + "'" : "NULL") + ", @imp_CorreoDestinatario = '" + CorreoDestinatario.ToString().Trim().Replace("'", "''") + "'";
                        // Runs on the shared connection and transaction, so each staged row stays
                        // visible to the later statements in this method but is not permanent
                        // until the commit.
                        ds = oData.GetData(cnnLocal, TransaccionLocal);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Only the first row of the first result table is read. An "error"
                            // value of "0" counts as success, and anything else is a failure whose
                            // DescripcionError text is copied into the row's status cell.
                            if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                flsArchivo.SetCellValue(intCont, NumColRes, "Datos Procesados");
                            }
                            else
                            {
                                // A rejected row sets the file-level flag but lets the loop go on,
                                // so the log can show a result for every row even though nothing
                                // will be committed.
                                flsArchivo.SetCellValue(intCont, NumColRes, "No se Procesaron los Datos:" + ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                error2 = 1;
                            }
                        }
                        else
                        {
                            // An empty result set from the procedure is also treated as a failure
                            // for this row.
                            flsArchivo.SetCellValue(intCont, NumColRes, "Error al procesar los datos");
                            error2 = 1;
                            exito = 1;
                        }
                    }
                }
                // Generation runs only when every non-blank row was valid and staged. Any problem
                // in any row skips straight to the rollback branch.
                if (error2 == 0)
                {
                    // The person ID is placed in the statement without quotes, so it has to be
                    // text that SQL Server reads as a literal, such as a number. The file name is
                    // quoted and has its single quotes doubled, as in the staging call.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                    ds = oData.GetData(cnnLocal, TransaccionLocal);

                    // Any non-empty result from the generation procedure counts as success here;
                    // the returned values themselves are not inspected.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Reads the rows for this file that have a consumption message. It runs in
                        // the same transaction, so it sees what the staging and generation
                        // procedures wrote even though nothing is committed yet.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        System.Data.DataSet dsImportaSal2 = oData.GetData(cnnLocal, TransaccionLocal);
                        if (dsImportaSal2.Tables[0].Rows.Count > 0)
                        {

                            foreach (System.Data.DataRow dr in dsImportaSal2.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the row number passed at staging, so
                                // each message returns to its source row. For example, a record
                                // staged from row 7 writes its ImpSal_Consumo text into row 7,
                                // column 50. The int.Parse call throws if that value is not a
                                // whole number, which sends control to the catch block.
                                flsArchivo.SetCellValue(int.Parse(dr["ImpSal_LineaExcel"].ToString().Trim()), NumColRes, dr["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Any consumption message cancels the whole import: the transaction is
                            // rolled back before the log is saved, and the per-row messages plus
                            // the row-1 status explain why.
                            TransaccionLocal.Rollback();
                            cnnLocal.Close();
                            flsArchivo.SetCellValue(1, NumColRes, "No se Genero las Salidas");
                            flsArchivo.Save("c:\\tmp\\log_" + fileName);
                            return false;

                        }
                        else
                        {
                            // The success path: no row reported a consumption message, so the
                            // status is written and the log saved, and then the transaction is
                            // committed. This is the only commit in the method.
                            flsArchivo.SetCellValue(1, NumColRes, "Se generaron las Salidas");
                            flsArchivo.Save("c:\\tmp\\log_" + fileName);
                            TransaccionLocal.Commit();
                            cnnLocal.Close();
                        }
                    }
                    else
                    {
                        // The generation procedure returned no rows, which is treated as failure,
                        // so everything staged is rolled back.
                        flsArchivo.SetCellValue(1, NumColRes, "No se generaron las salidas");
                        flsArchivo.Save("c:\\tmp\\log_" + fileName);
                        TransaccionLocal.Rollback();
                        cnnLocal.Close();
                        return false;
                    }
                }
                else
                {
                    // At least one row was invalid or rejected by the staging procedure, so
                    // nothing staged is kept and the log shows each row's message.
                    TransaccionLocal.Rollback();
                    flsArchivo.SetCellValue(1, NumColRes, "No se Realizaron la salidas");
                    flsArchivo.Save("c:\\tmp\\log_" + fileName);
                    cnnLocal.Close();
                    return false;
                }
            }
            catch (Exception e)
            {
                // The exception text goes into row 1, column 50, and the last statement built goes
                // into column 51. That statement may be the duplicate check, a staging call, the
                // generation call or the consumption query, which helps locate where the failure
                // happened.
                flsArchivo.SetCellValue(1, NumColRes, e.ToString());
                flsArchivo.SetCellValue(1, (NumColRes + 1), oData.Sentencia.ToString());
                TransaccionLocal.Rollback();
                cnnLocal.Close();
                flsArchivo.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file was uploaded, so the transaction opened above is rolled back with nothing
            // written and no log file is created.
            TransaccionLocal.Rollback();
            cnnLocal.Close();
            return false;
        }
        // Reached only after the commit in the success branch, because every failing branch inside
        // the file block returns false before getting here.
        return true;
    }
    #endregion
}
