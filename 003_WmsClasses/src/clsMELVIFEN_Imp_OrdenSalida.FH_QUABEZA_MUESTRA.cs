using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Data.OleDb;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{


    /// <summary>
    /// Doubles each single quote so the value can sit inside a T-SQL '...' literal built by string
    /// concatenation; for example 5' largo becomes 5'' largo. A null argument throws
    /// NullReferenceException, so it must receive non-null strings; the locals passed to it all
    /// start as empty strings.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return valor.Replace("'", "''");
    }

    /// <summary>
    /// Returns true only on the path that commits the transaction. servidorpro and Entidad are
    /// trimmed and turned into the connection string, IDPersona is sent as the acting user to both
    /// stored procedures, and fuLEnt supplies the uploaded workbook.
    /// </summary>
    public bool OrdenSalidaFH_QUABEZA_MUESTRA(string Server_MapPath,string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, string servidorpro)
    {
        // These hold the current row's values and live outside the loop. A field not cleared for
        // an empty cell keeps the previous row's value. Optional fields are cleared either at the
        // top of each row or in their else branch. Required fields are left as they were, but the
        // row is then not submitted.
        string ID_Almacen = "";
        string ID_EntidadNegocioDireccionOrigen = "";
        string ID_EntidadNegocioDireccionDestino = "";
        string ID_DelegacionMunicipio = "";
        string ImpSal_Referencia = "";
        string ImpSal_Pedido = "";
        string ID_AlmacenLDD = "";
        string ID_Transportista = "";
        string ID_EntidadNegocioClienteOrigen = "";
        string ID_EntidadNegocioClienteDestino = "";
        string ID_Pais = "";
        string ID_Estado = "";
        string ImpSal_Guia = "";
        string ImpSal_Calle = "";
        string ImpSal_Numero = "";
        string ImpSal_Colonia = "";
        string ImpSal_CP = "";
        string ImpSal_Telefono = "";
        string ImpSal_Email = "";
        string ImpSal_Contacto = "";
        string ImpSal_FechaEmbarque = "";
        string ImpSal_FechaCompromisoInicio = "";
        string ImpSal_FechaCompromisoTermino = "";
        string ImpSal_Observaciones = "";
        string ID_Vehiculo = "";
        string ImpSal_ClaveProducto = "";
        string ImpSal_PO = "";
        string ImpSal_SalesOrder = "";
        string ImpSal_Cantidad = "";
        string ImpSal_Tarima = "";
        string ImpSal_Lote = "";
        string ImpSal_Serie = "";
        string ImpSal_SerieFabrica = "";
        string ImpSal_SerieKit = "";
        string ID_Proveedor = "";
        string ID_TipoServicioDistribucion = "";

        // Column 50 is the status column. Each data row gets its message in this column of its own
        // row, and row 1, column 50 holds the overall result. When several required cells are
        // missing, each message overwrites the previous one, so only the last is kept.
        int lineaExcel = 50;
        DataSet dsg = new DataSet();
        // Only a directory prefix; the file name is appended below to form the full path where the
        // upload is saved.
        string hourofday = "c:\\tmp\\";


        // error_encontrado marks the whole file as failed once any row fails, and decides commit
        // or rollback after the loop. registro_encontrado marks only the current row and is
        // cleared at the start of each row.
        int error_encontrado = 0;
        int registro_encontrado = 0;


        // Counts consecutive rows whose column 1 is empty; it goes back to 0 whenever column 1 has
        // a value.
        int intContadorExFin = 0;

        
        // The connection string is kept in the class field str_cnx as well as being used for the
        // connection opened here.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection MiConexion = new SqlConnection(str_cnx);

        MiConexion.Open();
        // Every query below passes this connection and transaction, including the duplicate-file
        // check and the read-back of ImpSal_Consumo. So the rows inserted per line are seen by the
        // later steps and are undone together by any rollback.
        IDbTransaction MiTrans = MiConexion.BeginTransaction();
        
        // Without an upload, the transaction just opened is rolled back and false is returned,
        // with no log workbook written.
        if (fuLEnt.HasFile)
        {

            // Path.GetFileName drops any directory part sent with the upload. Only the bare name
            // is used for the saved path, the log name and the ImpSal_Archivo key.
            fileName = Path.GetFileName(fuLEnt.FileName);
            hourofday += fileName;
            // The workbook is opened from this saved copy, both for the duplicate message and for
            // processing.
            fuLEnt.SaveAs(hourofday);

            XlsFile xls = new XlsFile(true);

            // A file name already recorded in melvifen_importacionSal is treated as already
            // processed. The match is on the name alone, not on the workbook's contents.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
            DataSet dsA = oData.GetData(MiConexion, MiTrans);
            if (dsA.Tables[0].Rows.Count > 0)
            {
                // The message goes into row 1 of the status column of the copy saved as
                // log_<name>; the uploaded file itself is not overwritten.
                xls.Open("c:\\tmp\\" + fileName);		
                xls.SetCellValue(1, lineaExcel, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                // Only the lookup ran in this transaction, so the rollback has nothing else to
                // undo.
                MiTrans.Rollback();
                MiConexion.Close();
                return false;
            }


            // Failures from here on, including database calls and cell parsing, are caught below.
            // They roll back and write the exception into the log workbook.
            try
            {
                xls.Open("c:\\tmp\\" + fileName);			

                // Row 1 is treated as the header, so reading starts at row 2.
                int intContadorExcelInicio = 2;

                string ProcedimientoAlmacen = "";
                string ProcedimientoDistribucion = "";


                // Ends at the workbook's last used row, or earlier when the blank-row rule below
                // triggers.
                while (intContadorExcelInicio <= xls.RowCount)
                {

                    // Clears the row flag and the optional address and reference fields, so the
                    // previous row's values cannot reach this row's stored procedure call.
                    registro_encontrado = 0;
                    ID_Pais = ""; ID_Estado = ""; ID_DelegacionMunicipio = ""; ImpSal_Colonia = ""; ImpSal_CP = ""; ImpSal_Calle = ""; ImpSal_Numero = ""; ImpSal_Telefono = ""; ImpSal_Email = "";
                    ImpSal_Observaciones = ""; ImpSal_PO = ""; ImpSal_SalesOrder = ""; ImpSal_Tarima = "";

                    // Column 1 decides whether the row holds data. A row with it empty is skipped
                    // entirely, and no other column is read or flagged.
                    if (xls.GetCellValue(intContadorExcelInicio, 1) != null)
                    {
                        ProcedimientoAlmacen = xls.GetCellValue(intContadorExcelInicio, 1).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        // Stops after a run of blank rows: the first ten blank rows raise the
                        // counter from 0 to 10, and the eleventh finds it at 10 and breaks.
                        // Example: with data in rows 2 to 5 and nothing after, row 6 sets 1, row
                        // 15 sets 10, and row 16 ends the loop, unless RowCount is reached first.
                        if (intContadorExFin == 10)
                        {
                            break;
                        
                        }

                        // The row index is advanced here because continue skips the increment at
                        // the bottom of the loop.
                        intContadorExFin = intContadorExFin+1;
                        intContadorExcelInicio++;
                        continue;
                    }

                    // Optional column: an empty cell becomes an empty string, which the call
                    // builder later turns into NULL.
                    if (xls.GetCellValue(intContadorExcelInicio, 2) != null)
                    {
                        ProcedimientoDistribucion = xls.GetCellValue(intContadorExcelInicio, 2).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ProcedimientoDistribucion = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 3) != null)
                    {
                        ImpSal_Referencia = xls.GetCellValue(intContadorExcelInicio, 3).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        // Required column: a missing value writes the message into this row's
                        // status cell and marks both the row and the file as failed. Reading
                        // continues, so later columns are still checked.
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesario el numero de Referencia");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 4) != null)
                    {
                        ImpSal_Pedido = xls.GetCellValue(intContadorExcelInicio, 4).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_Pedido = "";
                    }

                    // Column 5 is not read; the origin warehouse key comes from column 6.
                    if (xls.GetCellValue(intContadorExcelInicio, 6) != null)
                    {
                        ID_Almacen = xls.GetCellValue(intContadorExcelInicio, 6).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesario la clave de Almacen de Origen");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 7) != null)
                    {
                        ID_AlmacenLDD = xls.GetCellValue(intContadorExcelInicio, 7).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ID_AlmacenLDD = "";
                    }                    

                    // Carrier is required, and unlike most required fields it is also cleared when
                    // missing.
                    if (xls.GetCellValue(intContadorExcelInicio, 8) != null)
                    {
                        ID_Transportista = xls.GetCellValue(intContadorExcelInicio, 8).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ID_Transportista = "";
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesario especificar el transportista");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 9) != null)
                    {
                        ImpSal_Guia = xls.GetCellValue(intContadorExcelInicio, 9).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_Guia = "";
                    }

                    // Columns 10 to 13 hold the origin and destination business entities and their
                    // address keys; all four are required.
                    if (xls.GetCellValue(intContadorExcelInicio, 10) != null)
                    {
                        ID_EntidadNegocioClienteOrigen = xls.GetCellValue(intContadorExcelInicio, 10).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesario la Entidad Origen");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 11) != null)
                    {
                        ID_EntidadNegocioDireccionOrigen = xls.GetCellValue(intContadorExcelInicio, 11).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria la Clave de Direccion de Entrega");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 12) != null)
                    {
                        ID_EntidadNegocioClienteDestino = xls.GetCellValue(intContadorExcelInicio, 12).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesario la Entidad Destino");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 13) != null)
                    {
                        ID_EntidadNegocioDireccionDestino = xls.GetCellValue(intContadorExcelInicio, 13).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria la Clave de Direccion de Entrega");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }


                    // Columns 15 to 23 are optional address data with no else branch. They are
                    // empty for a blank cell only because of the reset at the top of the loop;
                    // column 14 is not read.
                    if (xls.GetCellValue(intContadorExcelInicio, 15) != null)
                    {
                        ID_Pais = xls.GetCellValue(intContadorExcelInicio, 15).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 16) != null)
                    {
                        ID_Estado = xls.GetCellValue(intContadorExcelInicio, 16).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 17) != null)
                    {
                        ID_DelegacionMunicipio = xls.GetCellValue(intContadorExcelInicio, 17).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 18) != null)
                    {
                        ImpSal_Colonia = xls.GetCellValue(intContadorExcelInicio, 18).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 19) != null)
                    {
                        ImpSal_CP = xls.GetCellValue(intContadorExcelInicio, 19).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 20) != null)
                    {
                        ImpSal_Calle = xls.GetCellValue(intContadorExcelInicio, 20).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 21) != null)
                    {
                        ImpSal_Numero = xls.GetCellValue(intContadorExcelInicio, 21).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 22) != null)
                    {
                        ImpSal_Telefono = xls.GetCellValue(intContadorExcelInicio, 22).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 23) != null)
                    {
                        ImpSal_Email = xls.GetCellValue(intContadorExcelInicio, 23).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 24) != null)
                    {
                        // Contact is optional and is cleared in its else branch, because the
                        // top-of-loop reset does not include it.
                        ImpSal_Contacto = xls.GetCellValue(intContadorExcelInicio, 24).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_Contacto = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 25) != null)
                    {
                        ImpSal_FechaEmbarque = xls.GetCellValue(intContadorExcelInicio, 25).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_FechaEmbarque = "";
                    }

                    // The two commitment dates are required, while the shipping date in column 25
                    // is optional. Dates are passed on as the cell's ToString text and are not
                    // parsed here.
                    if (xls.GetCellValue(intContadorExcelInicio, 26) != null)
                    {
                        ImpSal_FechaCompromisoInicio = xls.GetCellValue(intContadorExcelInicio, 26).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria la Fecha Compromiso Inicio");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }


                    if (xls.GetCellValue(intContadorExcelInicio, 27) != null)
                    {
                        ImpSal_FechaCompromisoTermino = xls.GetCellValue(intContadorExcelInicio, 27).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_FechaCompromisoTermino = "";
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria  la Fecha Compromiso termino");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    // Observaciones, PO, SalesOrder and Tarima have no else branch; they rely on
                    // the top-of-loop reset.
                    if (xls.GetCellValue(intContadorExcelInicio, 28) != null)
                    {
                        ImpSal_Observaciones = xls.GetCellValue(intContadorExcelInicio, 28).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 29) != null)
                    {
                        ID_Vehiculo = xls.GetCellValue(intContadorExcelInicio, 29).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ID_Vehiculo = "";
                    }

                    // Product key (column 30) and quantity (column 33) are required. The quantity
                    // is kept as text and quoted in the call like every other value.
                    if (xls.GetCellValue(intContadorExcelInicio, 30) != null)
                    {
                        ImpSal_ClaveProducto = xls.GetCellValue(intContadorExcelInicio, 30).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria la Clave de Producto");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 31) != null)
                    {
                        ImpSal_PO = xls.GetCellValue(intContadorExcelInicio, 31).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 32) != null)
                    {
                        ImpSal_SalesOrder = xls.GetCellValue(intContadorExcelInicio, 32).ToString();
                        intContadorExFin = 0;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 33) != null)
                    {
                        ImpSal_Cantidad = xls.GetCellValue(intContadorExcelInicio, 33).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Es necesaria la Cantidad Solicitada");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }


                    if (xls.GetCellValue(intContadorExcelInicio, 34) != null)
                    {
                        ImpSal_Tarima = xls.GetCellValue(intContadorExcelInicio, 34).ToString();
                        intContadorExFin = 0;
                    }

                    // Lot is required for every row; the three series columns that follow are
                    // optional.
                    if (xls.GetCellValue(intContadorExcelInicio, 35) != null)
                    {
                        ImpSal_Lote = xls.GetCellValue(intContadorExcelInicio, 35).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_Lote = "";
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "El lote es un campo obligatorio");                        
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 36) != null)
                    {
                        ImpSal_Serie = xls.GetCellValue(intContadorExcelInicio, 36).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_Serie = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 37) != null)
                    {
                        ImpSal_SerieFabrica = xls.GetCellValue(intContadorExcelInicio, 37).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_SerieFabrica = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 38) != null)
                    {
                        ImpSal_SerieKit = xls.GetCellValue(intContadorExcelInicio, 38).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ImpSal_SerieKit = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 39) != null)
                    {
                        ID_Proveedor = xls.GetCellValue(intContadorExcelInicio, 39).ToString();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ID_Proveedor = "";
                    }

                    if (xls.GetCellValue(intContadorExcelInicio, 40) != null)
                    {
                        // This is the only value trimmed as it is read. It is also appended below
                        // without the empty-to-NULL mapping.
                        ID_TipoServicioDistribucion = xls.GetCellValue(intContadorExcelInicio, 40).ToString().Trim();
                        intContadorExFin = 0;
                    }
                    else
                    {
                        ID_TipoServicioDistribucion = "";
                        xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Especifique el modo envio operación");
                        error_encontrado = 1;
                        registro_encontrado = 1;
                    }

                    // Only rows with every required cell present are sent. A flagged row is never
                    // submitted, so the stale values it left in required fields are not used.
                    if (registro_encontrado == 0)
                    {

                        // Builds the EXEC call as text. Each value is trimmed; an empty result
                        // becomes the literal NULL, and anything else becomes a quoted literal
                        // with its quotes doubled. Example: ID_Pais ' MX ' gives @ID_Pais='MX',
                        // and an empty ImpSal_Pedido gives @ImpSal_Pedido=NULL. The sheet row
                        // number and file name are always sent, which lets later results point
                        // back to the row's status cell.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal  @ID_PersonaUsuario=" + (IDPersona.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(IDPersona.ToString().Trim()) + "'")
                            + ", @ProcedimientoAlmacen =" + (ProcedimientoAlmacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ProcedimientoAlmacen.ToString().Trim()) + "'")
                            + ", @ProcedimientoDistribucion=" + (ProcedimientoDistribucion.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ProcedimientoDistribucion.ToString().Trim()) + "'")
                            + ", @ID_Almacen=" + (ID_Almacen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Almacen.ToString().Trim()) + "'")
                            + ", @ID_AlmacenLDD=" + (ID_AlmacenLDD.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_AlmacenLDD.ToString().Trim()) + "'")
                            + ", @ID_Transportista=" + (ID_Transportista.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Transportista.ToString().Trim()) + "'")
                            + ", @ID_EntidadNegocioClienteOrigen=" + (ID_EntidadNegocioClienteOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioClienteOrigen.ToString().Trim()) + "'")
                            + ", @ID_EntidadNegocioDireccionOrigen=" + (ID_EntidadNegocioDireccionOrigen.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioDireccionOrigen.ToString().Trim()) + "'")
                            + ", @ID_EntidadNegocioClienteDestino=" + (ID_EntidadNegocioClienteDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioClienteDestino.ToString().Trim()) + "'")
                            + ", @ID_EntidadNegocioDireccionDestino=" + (ID_EntidadNegocioDireccionDestino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_EntidadNegocioDireccionDestino.ToString().Trim()) + "'")
                            + ", @ID_Pais=" + (ID_Pais.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Pais.ToString().Trim()) + "'")
                            + ", @ID_Estado=" + (ID_Estado.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Estado.ToString().Trim()) + "'")
                            + ", @ID_DelegacionMunicipio=" + (ID_DelegacionMunicipio.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_DelegacionMunicipio.ToString().Trim()) + "'")
                            + ", @ImpSal_Referencia=" + (ImpSal_Referencia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Referencia.ToString().Trim()) + "'")
                            + ", @ImpSal_Pedido=" + (ImpSal_Pedido.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Pedido.ToString().Trim()) + "'")
                            + ", @ImpSal_Guia=" + (ImpSal_Guia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Guia.ToString().Trim()) + "'")
                            + ", @ImpSal_Colonia=" + (ImpSal_Colonia.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Colonia.ToString().Trim()) + "'")
                            + ", @ImpSal_Calle=" + (ImpSal_Calle.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Calle.ToString().Trim()) + "'")
                            + ", @ImpSal_Numero=" + (ImpSal_Numero.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Numero.ToString().Trim()) + "'")
                            + ", @ImpSal_CP=" + (ImpSal_CP.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_CP.ToString().Trim()) + "'")
                            + ", @ImpSal_Telefono=" + (ImpSal_Telefono.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Telefono.ToString().Trim()) + "'")
                            + ", @ImpSal_Email=" + (ImpSal_Email.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Email.ToString().Trim()) + "'")
                            + ", @ImpSal_Contacto=" + (ImpSal_Contacto.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Contacto.ToString().Trim()) + "'")
                            + ", @ImpSal_FechaEmbarque=" + (ImpSal_FechaEmbarque.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_FechaEmbarque.ToString().Trim()) + "'")
                            + ", @ImpSal_FechaCompromisoInicio=" + (ImpSal_FechaCompromisoInicio.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_FechaCompromisoInicio.ToString().Trim()) + "'")
                            + ", @ImpSal_FechaCompromisoTermino=" + (ImpSal_FechaCompromisoTermino.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_FechaCompromisoTermino.ToString().Trim()) + "'")
                            + ", @ImpSal_Observaciones=" + (ImpSal_Observaciones.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Observaciones.ToString().Trim()) + "'")
                            + ", @ID_Vehiculo=" + (ID_Vehiculo.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Vehiculo.ToString().Trim()) + "'")
                            + ", @ImpSal_ClaveProducto=" + (ImpSal_ClaveProducto.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_ClaveProducto.ToString().Trim()) + "'")
                            + ", @ImpSal_PO=" + (ImpSal_PO.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_PO.ToString().Trim()) + "'")
                            + ", @ImpSal_SalesOrder=" + (ImpSal_SalesOrder.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_SalesOrder.ToString().Trim()) + "'")
                            + ", @ImpSal_Cantidad=" + (ImpSal_Cantidad.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Cantidad.ToString().Trim()) + "'")
                            + ", @ImpSal_Tarima=" + (ImpSal_Tarima.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Tarima.ToString().Trim()) + "'")
                            + ", @ImpSal_Lote=" + (ImpSal_Lote.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Lote.ToString().Trim()) + "'")
                            + ", @ImpSal_Serie=" + (ImpSal_Serie.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_Serie.ToString().Trim()) + "'")
                            + ", @ImpSal_SerieFabrica=" + (ImpSal_SerieFabrica.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_SerieFabrica.ToString().Trim()) + "'")
                            + ", @ImpSal_SerieKit=" + (ImpSal_SerieKit.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ImpSal_SerieKit.ToString().Trim()) + "'")
                            + ", @ID_Proveedor =" + (ID_Proveedor.ToString().Trim().Length == 0 ? "NULL" : "'" + TextoSql(ID_Proveedor.ToString().Trim()) + "'")
                            + ", @ImpSal_LineaExcel ='" + intContadorExcelInicio + "'"
                            + ", @ImpSal_Archivo =" + "'" + TextoSql(fileName.ToString().Trim()) + "'"
                            + ", @ID_TipoServicioDistribucion ='" + TextoSql(ID_TipoServicioDistribucion) + "'";


                        // The first result row is read for columns named error and
                        // DescripcionError. If they are absent, the DataRow indexer throws, and
                        // the catch block handles it.
                        dsg = oData.GetData(MiConexion, MiTrans);

                        if (dsg.Tables[0].Rows.Count > 0)
                        {

                            // An error value of "0" as text means the line was accepted. Any other
                            // value writes the procedure's description into the status cell and
                            // fails the file, but the loop keeps going so every row gets a status.
                            if (dsg.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Datos Procesados");
                            }
                            else
                            {
                                xls.SetCellValue(intContadorExcelInicio, lineaExcel, "No se Procesaron los Datos:" + dsg.Tables[0].Rows[0]["DescripcionError"].ToString());
                                error_encontrado = 1;
                            }
                        }
                        else
                        {
                            // An empty result set counts as a failure of this row.
                            xls.SetCellValue(intContadorExcelInicio, lineaExcel, "Error al procesar los datos");
                            error_encontrado = 1;
                            registro_encontrado = 1;
                        }
                    }
                    // Single advance point for every row whose column 1 had a value, whether or
                    // not it was submitted.
                    intContadorExcelInicio++;
                }

                // Generation runs only if no row was flagged. One bad row rolls back the lines
                // already accepted, so the file is all or nothing even though those rows still
                // read "Datos Procesados".
                if (error_encontrado == 0)
                {
                    //aplica generacion de salidas
                    //Generar Salidas
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + TextoSql(IDPersona.ToString()) + "','" + TextoSql(fileName.ToString().Trim())+"'";
                    // The user and file name are passed as positional arguments. Any result row
                    // counts as the generator having run; the contents of that row are not read.
                    dsg = oData.GetData(MiConexion, MiTrans);

                    if (dsg.Tables[0].Rows.Count > 0)
                    {
                        // After generation, any line of this file with a non-null ImpSal_Consumo
                        // means failure. The query runs in the same transaction, so it sees the
                        // rows inserted above.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
                        DataSet dsB = oData.GetData(MiConexion, MiTrans);
                        if (dsB.Tables[0].Rows.Count > 0)
                        {
                            
                             foreach (DataRow row in dsB.Tables[0].Rows)
                                {
                                     // Each message goes back to the sheet row stored as
                                     // ImpSal_LineaExcel, overwriting that row's earlier status.
                                     // The stored value must parse as an integer, or int.Parse
                                     // throws into the catch block.
                                     xls.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), lineaExcel, row["ImpSal_Consumo"].ToString().Trim());
                                }
                            // The rollback comes before the log is saved, so the annotated
                            // workbook is still written although nothing was kept in the database.
                            MiTrans.Rollback();
                            MiConexion.Close();
                            xls.SetCellValue(1, lineaExcel, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);		
                            return false;

                            
                        }
                        else
                        {
                            // Success is reported in row 1 only; each data row keeps its "Datos
                            // Procesados" status.
                            xls.SetCellValue(1, lineaExcel, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);		
                            // This is the only commit; the method then falls through to return
                            // true.
                            MiTrans.Commit();
                            MiConexion.Close();
                        }
                    }
                    else
                    {
                        // An empty result from the generator is treated as failure and rolled
                        // back.
                        xls.SetCellValue(1, lineaExcel, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);		
                        MiTrans.Rollback();
                        MiConexion.Close();
                        return false;
                    }
                }
                else
                {
                    // Reached when any row failed validation or processing. The per-row messages
                    // are already in the sheet, and this adds the file-level result.
                    MiTrans.Rollback();
                    xls.SetCellValue(1, lineaExcel, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);		
                    MiConexion.Close();
                    return false;
                }

            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1 of the status column, and the last
                // statement built goes to the column next to it. That shows which procedure call
                // was being run when the failure happened.
                xls.SetCellValue(1, lineaExcel, ex.ToString());
                xls.SetCellValue(1, lineaExcel + 1, "" + oData.Sentencia.ToString());
                MiTrans.Rollback();
                MiConexion.Close();
                xls.Save("c:\\tmp\\log_" + fileName);		
                return false;
            }
        }
        else
        {
            MiTrans.Rollback();
            MiConexion.Close();
            return false;
        }

        // Reached only after the commit branch; every other branch inside the upload case returns
        // false before this point.
        return true;
    }
}
