/*
 * Imports outbound orders from an uploaded file by staging each record through sp_MELVIFEN_ImpSal
 * and then asking sp_MELVIFEN_GeneraImpSalida to turn the staged records into outbound orders, all
 * inside one database transaction. Both entry points follow the same path: open a connection and
 * transaction, reject a file name already present in melvifen_importacionSal, stage each record
 * with its row or line number and the file name, and call the generator only if no record failed.
 * After generation they look for staged rows of the file whose ImpSal_Consumo is set; any such row
 * means rollback, none means commit. One entry point reads spreadsheet rows with FlexCel and
 * writes per-row status into a copy of the workbook. The other reads a fixed-width text file keyed
 * by a two-letter record type and writes a plain text log. EscaparSql is applied to every text
 * value that is placed inside a quoted SQL literal.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using System.Collections;
using FlexCel.Core;
using FlexCel.XlsAdapter;



public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' SQL string literal, e.g.
    /// O'Neil becomes O''Neil; a null input is returned as null.
    /// </summary>
    private static string EscaparSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Reads rows 2 onward of the uploaded workbook, checks required columns, stages each valid
    /// row, then generates the orders. It returns true only after a commit; every other path rolls
    /// back, closes the connection and returns false, and in most of them saves the workbook with
    /// status messages as a log_ copy.
    /// </summary>
    public bool OrdenSalidaEvroria(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,string fechaCorte)
    {
        //excel
        String ImpSal_Origen = "";
        // Values whose cell is missing are set to "" in an else branch; values for required cells
        // keep the previous row's text when missing, but such a row is never staged.
        String ImpSal_Referencia = "";
        String ImpSal_Documento = "";
        String ImpSal_NumDocumento = "";
        String ImpSal_SectorTraslado = "";
        String ImpSal_FechaSolicitud = "";
        String ImpSal_HoraSolicitud = "";
        String ImpSal_ClaveAlmDestino = "";
        String ImpSal_ClaveDirDestino = "";
        String ImpSal_ExDestino = "";
        String ImpSal_ExOrigen = "";
        String ImpSal_DirOrigen = "";
        String ImpSal_DirEntrega = "";
        String ImpSal_Contacto = "";
        String ImpSal_FechaCompromisoini = "";
        String ImpSal_FechaCompromisofin = "";
        String ImpSal_Telefono = "";
        // Assigned only here, so the stored procedure receives empty text in both parameter
        // positions where this variable is passed.
        String ImpSal_ObservacionH = "";
        String ImpSal_LineEmpaque = "";
        String ImpSal_LineGrupo = "";
        String ImpSal_LinePrefijo = "";
        String ImpSal_LineSubfijo = "";
        String ImpSal_LineClave = "";
        String ImpSal_LineDesc = "";
        String ImpSal_LineNKG = "";
        String ImpSal_LineKG = "";
        String ImpSal_LineTipoEmpaque = "";
        String ImpSal_LineUdmEmpaque = "";
        String ImpSal_LineCantEmpaque = "";
        String ImpSal_LineCantidad = "";
        String ImpSal_LineUdmCantidad = "";
        String ImpSal_Comentario = "";
        String ImpSal_Cajas = "";
        String ImpSal_Tarimas = "";
        String ImpSal_Piezas = "";
        String ImpSal_Lote = "";
        String ImpSal_Consumo = "";
        
        // Spreadsheet column where status text is written: per-row results go in row i, file-level
        // results go in row 1, and the failing SQL text goes one column further right, in column
        // 51.
        int LineaTemp = 50;
        DataSet ds = new DataSet();
        // The upload is saved in this folder under its own file name, and the log copy is written
        // next to it with a log_ prefix.
        string urlCompleta = "c:\\tmp\\";
        // Per-row flag; 1 means a required cell was missing or staging failed, so the row is not
        // staged.
        int intErrores = 0;
        // File-wide flag; once any row sets it to 1, the generator is never called and the
        // transaction is rolled back.
        int noBlanco = 0;
        // Counts consecutive rows whose first column is empty; it is used to detect the end of the
        // data.
        int no = 0;
        // The connection and transaction are opened before the upload is checked, so every exit
        // path below must roll back or commit and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection Conn = new SqlConnection(str_cnx);
        Conn.Open();
        // All staging, generation and lookups run in this one transaction, so a rollback also
        // discards every row staged from this file.
        IDbTransaction myTrans = Conn.BeginTransaction();


        // Without an uploaded file nothing is read or logged: the transaction is rolled back and
        // false is returned.
        if (fuLEnt.HasFile)
        {
            //Guardar el archivo en el servidor
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            // Only the name part of the uploaded path is kept, so the saved copy and the duplicate
            // check both use the bare file name.
            urlCompleta += fileName;
            fuLEnt.SaveAs(urlCompleta);

            //archivo excel a importar
            XlsFile xlsxPrueba = new XlsFile(true);





            //validar si es que ya fue procesado el archivo 
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            // Runs inside the transaction; an empty result table means the name is new.
            DataSet x = oData.GetData(Conn, myTrans);
            if (x.Tables[0].Rows.Count > 0)
            {
                // Writes the rejection into row 1 of a log copy; the uploaded workbook itself is
                // left as it was saved.
                xlsxPrueba.Open("c:\\tmp\\" + fileName);
                xlsxPrueba.SetCellValue(1, LineaTemp, "Anteriormente ya fue procesado este archivo");
                xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                myTrans.Rollback();
                Conn.Close();
                return false;
            }
            
            // Any exception from reading cells, running SQL or parsing values ends in the catch
            // below, which records it and rolls back.
            try 
            {

                // Reopened here because the duplicate check may not have opened it; all later
                // SetCellValue calls change only the in-memory workbook until it is saved as the
                // log.
                xlsxPrueba.Open("c:\\tmp\\" + fileName);
                //iniciamos la lectura de la hoja entrada
                for (int i = 2; i <= xlsxPrueba.RowCount; i++)
                {
                    intErrores = 0;
                    // Optional fields without an else branch are reset here so a value from the
                    // previous row cannot leak into this one.
                    ImpSal_Contacto = ImpSal_FechaCompromisoini = ImpSal_FechaCompromisofin = ImpSal_Telefono = ImpSal_LineEmpaque = ImpSal_LineGrupo = ImpSal_LinePrefijo = ImpSal_LineSubfijo = ImpSal_LineClave = ImpSal_LineDesc = ImpSal_LineCantEmpaque = ImpSal_Cajas = ImpSal_Tarimas = ImpSal_Lote = ImpSal_Consumo = "";
                    // A row whose first column is empty is skipped without any message, even if
                    // other columns hold data.
                    if (xlsxPrueba.GetCellValue(i, 1) == null)
                    {
                        // The counter is checked before it is incremented, so the loop breaks on
                        // the eleventh consecutive empty row; e.g. after ten empty rows no is 10,
                        // and the next empty row breaks.
                        if (no == 10)
                        {
                            break;
                        }
                        no++;
                    }
                    else
                    {
                        //Clave de Servicio
                        ImpSal_Origen = xlsxPrueba.GetCellValue(i, 1).ToString();
                        // A non-empty first column resets the blank-row count, so only an unbroken
                        // run of empty rows ends the reading.
                        no = 0;

                        // Numero Referencia
                        if (xlsxPrueba.GetCellValue(i, 2) != null)
                        {
                            ImpSal_Referencia = xlsxPrueba.GetCellValue(i, 2).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_Referencia = "";
                        }
                        if (xlsxPrueba.GetCellValue(i, 3) != null)
                        {
                            ImpSal_Documento = xlsxPrueba.GetCellValue(i, 3).ToString();
                            no = 0;
                        }
                        else
                        {

                            // Each missing required cell overwrites the same status cell, so when
                            // several are missing only the message for the last checked column
                            // remains; e.g. with columns 3 and 6 both empty, only the column 6
                            // message is shown.
                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesario el numero de Referencia");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 4) != null)
                        {
                            ImpSal_NumDocumento = xlsxPrueba.GetCellValue(i, 4).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_NumDocumento = "";
                        }
                        if (xlsxPrueba.GetCellValue(i, 5) != null)
                        {
                            ImpSal_SectorTraslado = xlsxPrueba.GetCellValue(i, 5).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_SectorTraslado = "";
                        }
                        //FechaSolicitud
                        if (xlsxPrueba.GetCellValue(i, 6) != null)
                        {
                            // Column 6 is required; its message is written to the status cell when
                            // it is empty.
                            ImpSal_FechaSolicitud = xlsxPrueba.GetCellValue(i, 6).ToString();
                            no = 0;
                        }
                        else
                        {
                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesario la clave de Almacen de Origen");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        //HoraSolicitud
                        if (xlsxPrueba.GetCellValue(i, 7) != null)
                        {
                            ImpSal_HoraSolicitud = xlsxPrueba.GetCellValue(i, 7).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_HoraSolicitud = "";
                        }

                        //ClaveAlmDestino
                        if (xlsxPrueba.GetCellValue(i, 8) != null)
                        {
                            ImpSal_ClaveAlmDestino = xlsxPrueba.GetCellValue(i, 8).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_ClaveAlmDestino = "";
                        }
                        //ClaveDirDestino
                        if (xlsxPrueba.GetCellValue(i, 9) != null)
                        {
                            ImpSal_ClaveDirDestino = xlsxPrueba.GetCellValue(i, 9).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_ClaveDirDestino = "";
                        }

                        //ExOrigen
                        if (xlsxPrueba.GetCellValue(i, 10) != null)
                        {
                            // Required columns are 3, 6, 10, 11, 12, 13, 24, 26, 30 and 33;
                            // columns 1 is checked separately, and all others are optional.
                            ImpSal_ExOrigen = xlsxPrueba.GetCellValue(i, 10).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesario la Entidad Origen");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        //ExDestino
                        if (xlsxPrueba.GetCellValue(i, 11) != null)
                        {
                            // Column 11 is stored in ImpSal_DirOrigen, and column 13 below is
                            // stored in ImpSal_ExDestino.
                            ImpSal_DirOrigen = xlsxPrueba.GetCellValue(i, 11).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesaria la Clave de Direccion de Entrega");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        // Direccion Entrega
                        if (xlsxPrueba.GetCellValue(i, 12) != null)
                        {
                            ImpSal_DirEntrega = xlsxPrueba.GetCellValue(i, 12).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesario la Entidad Destino");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 13) != null)
                        {
                            ImpSal_ExDestino = xlsxPrueba.GetCellValue(i, 13).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesaria la Clave de Direccion de Entrega");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 14) != null)
                        {
                            ImpSal_Contacto = xlsxPrueba.GetCellValue(i, 14).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 15) != null)
                        {
                            ImpSal_FechaCompromisoini = xlsxPrueba.GetCellValue(i, 15).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 16) != null)
                        {
                            ImpSal_FechaCompromisofin = xlsxPrueba.GetCellValue(i, 16).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 17) != null)
                        {
                            ImpSal_Telefono = xlsxPrueba.GetCellValue(i, 17).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 18) != null)
                        {
                            ImpSal_LineEmpaque = xlsxPrueba.GetCellValue(i, 18).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 19) != null)
                        {
                            ImpSal_LineGrupo = xlsxPrueba.GetCellValue(i, 19).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 20) != null)
                        {
                            ImpSal_LinePrefijo = xlsxPrueba.GetCellValue(i, 20).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 21) != null)
                        {
                            ImpSal_LineSubfijo = xlsxPrueba.GetCellValue(i, 21).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 22) != null)
                        {
                            ImpSal_LineClave = xlsxPrueba.GetCellValue(i, 22).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 23) != null)
                        {
                            ImpSal_LineDesc = xlsxPrueba.GetCellValue(i, 23).ToString();
                            no = 0;
                        }
                        //Contacto
                        if (xlsxPrueba.GetCellValue(i, 24) != null)
                        {
                            // Column 24 is required and is stored in ImpSal_LineNKG.
                            ImpSal_LineNKG = xlsxPrueba.GetCellValue(i, 24).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesario el contacto");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 25) != null)
                        {
                            ImpSal_LineKG = xlsxPrueba.GetCellValue(i, 25).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_LineKG = "";
                        }
                        if (xlsxPrueba.GetCellValue(i, 26) != null)
                        {
                            // Column 26 is required and is stored in ImpSal_LineTipoEmpaque.
                            ImpSal_LineTipoEmpaque = xlsxPrueba.GetCellValue(i, 26).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesaria la Fecha Compromiso Inicio");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 27) != null)
                        {
                            ImpSal_LineUdmEmpaque = xlsxPrueba.GetCellValue(i, 27).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_LineUdmEmpaque = "";
                        }
                        if (xlsxPrueba.GetCellValue(i, 28) != null)
                        {
                            ImpSal_LineCantEmpaque = xlsxPrueba.GetCellValue(i, 28).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 29) != null)
                        {
                            ImpSal_LineCantidad = xlsxPrueba.GetCellValue(i, 29).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_LineCantidad = "";
                        }
                        //ClaveProducto
                        if (xlsxPrueba.GetCellValue(i, 30) != null)
                        {
                            // Column 30 is required and is stored in ImpSal_LineUdmCantidad.
                            ImpSal_LineUdmCantidad = xlsxPrueba.GetCellValue(i, 30).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesaria la Clave de Producto");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        //Bultos
                        if (xlsxPrueba.GetCellValue(i, 31) != null)
                        {
                            ImpSal_Cajas = xlsxPrueba.GetCellValue(i, 31).ToString();
                            no = 0;
                        }
                        //Pallets
                        if (xlsxPrueba.GetCellValue(i, 32) != null)
                        {
                            ImpSal_Tarimas = xlsxPrueba.GetCellValue(i, 32).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 33) != null)
                        {
                            // Column 33 is required; like the other required fields it has no else
                            // branch, so a missing value leaves the earlier text in place while
                            // the row is flagged.
                            ImpSal_Piezas = xlsxPrueba.GetCellValue(i, 33).ToString();
                            no = 0;
                        }
                        else
                        {

                            xlsxPrueba.SetCellValue(i, LineaTemp, "Es necesaria la Cantidad Solicitada");
                            noBlanco = 1;
                            intErrores = 1;
                        }
                        if (xlsxPrueba.GetCellValue(i, 34) != null)
                        {
                            ImpSal_Lote = xlsxPrueba.GetCellValue(i, 34).ToString();
                            no = 0;
                        }
                        if (xlsxPrueba.GetCellValue(i, 35) != null)
                        {
                            ImpSal_Consumo = xlsxPrueba.GetCellValue(i, 35).ToString();
                            no = 0;
                        }

                        if (xlsxPrueba.GetCellValue(i, 36) != null)
                        {
                            ImpSal_Comentario = xlsxPrueba.GetCellValue(i, 36).ToString();
                            no = 0;
                        }
                        else
                        {
                            ImpSal_Comentario = "";
                        }

                        // Only rows with every required cell present are staged; rows that failed
                        // the checks keep their message in the status column.
                        if (intErrores == 0)
                        {
                            //guardamos los datos en store en tabla temporal
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'" + EscaparSql(ImpSal_Origen.Trim()) + "','" + EscaparSql(ImpSal_Referencia.Trim()) + "','" + EscaparSql(ImpSal_FechaSolicitud.Trim()) + "','" + EscaparSql(ImpSal_HoraSolicitud.Trim()) + "','" + EscaparSql(ImpSal_ClaveAlmDestino.Trim()) + "','" + EscaparSql(ImpSal_ExOrigen.Trim()) + "','" + EscaparSql(ImpSal_DirOrigen.Trim()) + "','" + EscaparSql(ImpSal_DirEntrega.Trim()) + "','" + EscaparSql(ImpSal_ExDestino.Trim()) + "','" + EscaparSql(ImpSal_FechaCompromisoini.Trim()) + "','" + EscaparSql(ImpSal_FechaCompromisofin.Trim()) + "','" + EscaparSql(ImpSal_Telefono.Trim()) + "','" + EscaparSql(ImpSal_Documento.Trim()) + "','" + EscaparSql(ImpSal_NumDocumento.Trim()) + "','" + EscaparSql(ImpSal_ClaveDirDestino.Trim()) + "','" + EscaparSql(ImpSal_LineEmpaque.Trim()) + "','" + EscaparSql(ImpSal_LinePrefijo.Trim()) + "','" + EscaparSql(ImpSal_LineSubfijo.Trim()) + "','" + EscaparSql(ImpSal_LineGrupo.Trim()) + "','" + EscaparSql(ImpSal_LineClave.Trim()) + "','" + EscaparSql(ImpSal_LineDesc.Trim()) + "','" + EscaparSql(ImpSal_LineNKG.Trim()) + "','" + EscaparSql(ImpSal_LineKG.Trim()) + "','" + EscaparSql(ImpSal_LineTipoEmpaque.Trim()) + "','" + EscaparSql(ImpSal_LineUdmEmpaque.Trim()) + "','" + EscaparSql(ImpSal_LineCantEmpaque.Trim()) + "','" + EscaparSql(ImpSal_LineCantidad.Trim()) + "','" + EscaparSql(ImpSal_LineUdmCantidad.Trim()) + "','" + EscaparSql(ImpSal_Cajas.Trim()) + "','" + EscaparSql(ImpSal_Tarimas.Trim()) + "','" + EscaparSql(ImpSal_Piezas.Trim()) + "','" + EscaparSql(ImpSal_Lote.Trim()) + "','" + EscaparSql(ImpSal_Consumo.Trim()) + "','" + EscaparSql(ImpSal_Comentario.Trim()) + "','" + EscaparSql(ImpSal_ObservacionH.Trim()) + "','" + EscaparSql(ImpSal_ObservacionH.Trim()) + "','" + i.ToString() + "','" + EscaparSql(fileName.ToString().Trim()) + "'";
                            ds = oData.GetData(Conn, myTrans);
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // The procedure reports its result in the first row: error "0"
                                // means the row was staged, any other value means it was refused
                                // and DescripcionError explains why.
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xlsxPrueba.SetCellValue(i, LineaTemp, "Datos Procesados");
                                }
                                else
                                {
                                    //si es que hubo errores lo regresamos al excel
                                    xlsxPrueba.SetCellValue(i, LineaTemp, "No se Procesaron los Datos:" + ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    // A refused row marks the whole file as failed, but reading
                                    // continues so every row gets its own status.
                                    noBlanco = 1;
                                }
                            }
                            else
                            {
                                // An empty result is treated like a refusal and also blocks
                                // generation.
                                xlsxPrueba.SetCellValue(i, LineaTemp, "Error al procesar los datos");
                                noBlanco = 1;
                                intErrores = 1;

                            }

                        }
                    }
                }

                //si es que termino la lectura de datos vamos a generar el pedido
                if (noBlanco == 0)
                {
                    // Reached only when every non-blank row passed the checks and was accepted;
                    // generation runs for all staged rows of this file name.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparSql(fileName.ToString().Trim()) + "'";
                    ds = oData.GetData(Conn, myTrans);
                    // An empty result from the generator is treated as failure and rolls back
                    // everything.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        //para encontrar las salidas que no se procesaron
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                        DataSet cr = oData.GetData(Conn, myTrans);
                        if (cr.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow r in cr.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel holds the row number i sent at staging, so
                                // each failure text lands back on its own spreadsheet row; a
                                // non-numeric value would throw and be handled by the catch.
                                xlsxPrueba.SetCellValue(int.Parse(r["ImpSal_LineaExcel"].ToString().Trim()), LineaTemp, r["ImpSal_Consumo"].ToString().Trim());
                            }
                            // A single failed row rolls back the whole file, including the orders
                            // that were generated for other rows.
                            myTrans.Rollback();
                            Conn.Close();
                            xlsxPrueba.SetCellValue(1, LineaTemp, "No se Genero las Salidas");
                            xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // Success: the log copy is saved before the commit, and control falls
                            // through to return true after the try block.
                            xlsxPrueba.SetCellValue(1, LineaTemp, "Se generaron las Salidas");
                            xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                            myTrans.Commit();
                            Conn.Close();
                        }


                    }
                    else
                    {

                        xlsxPrueba.SetCellValue(1, LineaTemp, "No se generaron las salidas");
                        xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                        myTrans.Rollback();
                        Conn.Close();
                        return false;
                    }
                }
                else
                {
                    myTrans.Rollback();
                    xlsxPrueba.SetCellValue(1, LineaTemp, "No se Realizaron la salidas");
                    xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                    Conn.Close();
                    return false;
                }
            }
            catch (Exception ex) 
            {
                
                // The full exception text goes into row 1, and the SQL text last assigned, which
                // is often the statement that failed, goes into the next column.
                xlsxPrueba.SetCellValue(1, LineaTemp, ex.ToString());
                xlsxPrueba.SetCellValue(1, LineaTemp + 1, oData.Sentencia.ToString());
                // Rolls back before the log is saved, so a failure while saving the log cannot
                // leave the transaction open.
                myTrans.Rollback();
                Conn.Close();
                xlsxPrueba.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
            
        }
        else
        {
            // No file uploaded: nothing is written and the transaction is discarded.
            myTrans.Rollback();
            Conn.Close();
            return false;
        }

        // Reached only after the commit in the success branch.
        return true;
    }

    /// <summary>
    /// Reads an uploaded fixed-width text file line by line, builds an order from header, comment,
    /// detail and quantity records, stages one record per quantity line, then generates the orders.
    /// Results and errors go to a text log named Log_ plus the file name in the same folder.
    /// </summary>
    public bool OrdenSalidaHAGGARsears(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, System.Web.UI.Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro,string tipoSalida)
    {
        string ImpSal_Articulo = "";
        // Set by SB and HD records; the HD branch joins them into a date string.
        string ImpSal_Anio, ImpSal_Mes, ImpSal_Dia;
        string ImpSal_Origen="";
        string ImpSal_Documento = "";
        string ImpSal_FechaCompFin = "";
        string ImpSal_FechaCompIni = "";
        string ImpSal_Contacto = "";
        string ImpSal_LineNKG = "";
        string ImpSal_NumDocumento = "";
        string ImpSal_tipoOrden = "";
        string ImpSal_Stop = "";
        string ImpSal_ClaveAlmDestino = "";
        string ImpSal_ClaveDirDestino = "";
        string ImpSal_ExOrigen = "";
        string ImpSal_ExDestino = "";
        string ImpSal_InstruccionesEsp = "";
        string ImpSal_TipoOperacion = "";
        string ImpSal_ClaveAlmOrigen = "";
        string ImpSal_Usuario = "";
        string ImpSal_FechaSolicitud = "";
        string ImpSal_Orden = "";
        string ImpSal_OrdenAlterna = "";
        string ImpSal_Cajas = "";
        string ImpSal_LineClave = "";
        string ImpSal_LineDesc = "";
        string ImpSal_Color = "";
        string ImpSal_Talla = "";
        string ImpSal_Lote="";
        string ImpSal_LineCantidad = "";
        DataSet ds = new DataSet();
        string urlCompleta = "c:\\tmp\\";
        string urlCompletaLog;
        // Counts every line read, whatever its type, so the value sent with a staged record is its
        // 1-based line number in the text file.
        int contador = 0;
        // File-wide failure flag; any staging error sets it to 1 and prevents generation.
        int noBlanco = 0;

        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection Conn = new SqlConnection(str_cnx);
        Conn.Open();
        IDbTransaction myTrans = Conn.BeginTransaction();
        // Starts as empty text rather than null so the reading loop below runs at least once.
        string line="";
        //variables para el acceso al archivo txt
        System.Collections.ArrayList lineas = new System.Collections.ArrayList();
        // tipoSalida must contain at least two comma-separated parts; otherwise opcion[1] throws
        // here, before any try block. n1 chooses which order field the DT record fills, and n1 and
        // n2 are both passed to the procedure.
        string[] opcion = tipoSalida.Split(',');
        string n1 = opcion[0];
        string n2 = opcion[1];

        if (fuLEnt.HasFile)
        {
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            // The log file is created as soon as a file is present, before the duplicate check, so
            // even a rejected file produces a log.
            urlCompletaLog = urlCompleta+ "Log_" + fileName;
            // A StreamWriter created from a path replaces an existing file, so an earlier log for
            // the same file name is overwritten.
            System.IO.StreamWriter log = new System.IO.StreamWriter(urlCompletaLog);
              //validar si es que ya fue procesado el archivo 
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
            DataSet x = oData.GetData(Conn, myTrans);
            if (x.Tables[0].Rows.Count > 0)
            {
                log.WriteLine("Anteriormente ya fue procesado este archivo");
                log.Close();
                myTrans.Rollback();
                Conn.Close();
                return false;
            }
            else
            {
                #region generamos SAlida de bralenix
                try
                {
                    // The upload is saved only after the duplicate check passes; the log is
                    // written before that point.
                    urlCompleta += fileName;
                    fuLEnt.SaveAs(urlCompleta);

                    // All lines are read into memory and the reader is closed before any record is
                    // processed.
                    System.IO.StreamReader file = new System.IO.StreamReader(urlCompleta);
                    //agregamos a una serie de lineas
                    while (line != null)
                    {
                        line = file.ReadLine();
                        if (line != null)
                            lineas.Add(line);

                    }
                    file.Close();

                    foreach (string linea in lineas)
                    {
                        contador++;
                        //clasificamos las lineas para extraer los datos necesarios

                        ImpSal_Articulo = linea.Substring(17, 2);
                        string ImpSal_FechaCita;
                      
                        // Field values persist across lines: HD, CM and DT records overwrite the
                        // shared variables, and each DS record stages a row using whatever values
                        // were set last. A DS line must therefore follow the HD, CM and DT lines
                        // it belongs to, and several DS lines after one DT reuse that DT's values.
                        switch (ImpSal_Articulo)
                        {
                            // SB fields are read up to position 51, so an SB line must be at least
                            // 52 characters long.
                            case "SB":
                               //se clasifica la linea para extraer la informacion de fecha
                                ImpSal_Articulo = linea.Substring(17, 2);
                                ImpSal_Documento = linea.Substring(19, 15);
                                ImpSal_Origen = linea.Substring(34, 12);
                                ImpSal_Anio = linea.Substring(44, 2);
                                ImpSal_Mes = linea.Substring(48, 2);
                                ImpSal_Dia = linea.Substring(50, 2);
                                break;
                            // HD fields are read up to position 153, so an HD line must be at
                            // least 154 characters long.
                            case "HD":
                                ImpSal_LineNKG = linea.Substring(19, 10);
                                ImpSal_Anio = linea.Substring(29, 4);
                                ImpSal_Mes = linea.Substring(33, 2);
                                ImpSal_Dia = linea.Substring(35, 2);
                                ImpSal_FechaCita = ImpSal_Anio + ImpSal_Mes + ImpSal_Dia;
                                ImpSal_NumDocumento = linea.Substring(37, 10);
                                ImpSal_tipoOrden = linea.Substring(47, 2);
                                ImpSal_Stop = linea.Substring(49, 3);
                                // The commitment window is built from two eight-character dates;
                                // the start gets " 00:00" and the end " 23:59", so the window
                                // covers whole days.
                                ImpSal_FechaCompIni = linea.Substring(52, 4) + linea.Substring(56, 2) + linea.Substring(58, 2)+" 00:00";
                                ImpSal_FechaCompFin = linea.Substring(60, 4) + linea.Substring(64, 2) + linea.Substring(66, 2)+" 23:59";
                                ImpSal_ClaveAlmDestino = linea.Substring(68, 10);
                                ImpSal_ClaveDirDestino = linea.Substring(78, 4);
                                // Commas are replaced by dots so a value written as 12,5 reaches
                                // the procedure as 12.5.
                                ImpSal_ExOrigen = linea.Substring(82, 12).Replace(",", ".");
                                ImpSal_ExDestino = linea.Substring(94, 10).Replace(",", ".");

                                ImpSal_InstruccionesEsp = linea.Substring(104, 50);
                                break;
                            case "CM":
                                // Takes everything from position 20 to the end of the line; a line
                                // exactly 20 characters long gives empty text, and a shorter one
                                // throws.
                                ImpSal_Contacto = linea.Substring(20, linea.ToString().Length - 20);
                                break;
                            case "DT":

                                // DT fields are read up to position 159, so a DT line must be at
                                // least 160 characters long.
                                ImpSal_TipoOperacion = linea.Substring(19, 6).Replace(",", ".");
                                ImpSal_ClaveAlmOrigen = linea.Substring(25, 7).Replace(",", ".");
                                ImpSal_Usuario = linea.Substring(37, 30);
                                ImpSal_FechaSolicitud = linea.Substring(67, 8);
                                // With n1 equal to "1" the value at positions 78 to 92 fills
                                // ImpSal_Orden; otherwise it fills ImpSal_OrdenAlterna, and the
                                // other field keeps its earlier value, initially empty.
                                if (n1 == "1")
                                {
                                    ImpSal_Orden = linea.Substring(78, 15);
                                }
                                else
                                {
                                    ImpSal_OrdenAlterna = linea.Substring(78, 15);
                                }
                                ImpSal_Cajas = linea.Substring(93, 9);
                                ImpSal_LineClave = linea.Substring(102,4);
                                ImpSal_LineDesc = linea.Substring(106, 25);                                
                                ImpSal_Color = linea.Substring(131, 20);
                                ImpSal_Talla = linea.Substring(151,9);
                                break;
                            // A DS line must be at least 49 characters long; it carries lot and
                            // quantity and is the only record that stages a row.
                            case "DS":
                                ImpSal_Lote = linea.Substring(19, 20);
                                ImpSal_LineCantidad = linea.Substring(39, 10).Replace(",", ".");
                                // The statement is built in pieces with positional parameters,
                                // many of them empty literals, and must keep the procedure's
                                // parameter order; the line counter and file name occupy the same
                                // positions as the row number and file name in the spreadsheet
                                // import.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'','";
                                oData.Sentencia += EscaparSql(ImpSal_LineNKG.ToString().Trim()) + "','','" + EscaparSql(ImpSal_LineNKG.ToString().Trim()) + "','";
                                oData.Sentencia += "','','','','";
                                // Description, color and size are joined with single spaces into
                                // one parameter.
                                oData.Sentencia += EscaparSql(ImpSal_LineDesc.Trim()) + " " + EscaparSql(ImpSal_Color.Trim()) + " " + EscaparSql(ImpSal_Talla) + "','','" + EscaparSql(ImpSal_LineCantidad.ToString().Trim()) + "','";
                                oData.Sentencia += EscaparSql(ImpSal_ExDestino.Trim()) + "','','','";
                                oData.Sentencia += "','','','','" + EscaparSql(ImpSal_ClaveDirDestino.ToString().Trim()) + "','','','','','','','','";
                                oData.Sentencia += EscaparSql(ImpSal_Contacto.Trim()) + "','" + EscaparSql(ImpSal_FechaCompIni.Trim()) + "','" + EscaparSql(ImpSal_FechaCompFin.Trim()) + "','" + EscaparSql(ImpSal_ExOrigen.Trim());
                                oData.Sentencia += "','" + EscaparSql(ImpSal_Lote) + "','" + EscaparSql(ImpSal_tipoOrden) + "','" + EscaparSql(ImpSal_Orden) + "','" + EscaparSql(ImpSal_FechaSolicitud) + "','" + EscaparSql(ImpSal_OrdenAlterna) + "','" + EscaparSql(n1) + "','";
                                oData.Sentencia += EscaparSql(n2) + "','" + EscaparSql(ImpSal_Usuario) + "','" + EscaparSql(ImpSal_Cajas) + "','" + contador.ToString().Trim() + "','" + EscaparSql(fileName.Trim()) + "',";
                                // The trailing parameters are passed as SQL NULL except the last
                                // one, which is the origin warehouse key from the DT record.
                                oData.Sentencia += "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,'" + EscaparSql(ImpSal_ClaveAlmOrigen.ToString().Trim()) + "'";
                                ds = oData.GetData(Conn, myTrans);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    // A result other than error "0" marks the file as failed, but
                                    // later lines are still read and staged.
                                    if (ds.Tables[0].Rows[0]["error"].ToString() != "0")
                                    {
                                        log.WriteLine("Error 1, al guardar datos en tabla temporal");
                                        noBlanco = 1;
                                    }
                                }
                                else
                                {
                                    // An empty result is treated as a staging failure.
                                    log.WriteLine("Error 2, al guardar datos en tabla temporal");
                                    log.WriteLine("");
                                    noBlanco = 1;

                                }

                                break;

                        }
                    }
                    //si es que termino la lectura de datos vamos a generar el pedido
                    if (noBlanco == 0)
                    {
                        // Generation runs only when every DS record was accepted; as in the
                        // spreadsheet import, it covers all staged rows of this file name.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparSql(fileName.ToString().Trim()) + "'";
                        ds = oData.GetData(Conn, myTrans);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            //para encontrar las salidas que no se procesaron
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                            DataSet cr = oData.GetData(Conn, myTrans);
                            if (cr.Tables[0].Rows.Count > 0)
                            {
                                log.WriteLine("Error 3, al generar Orden de salida");
                                log.WriteLine(" ");
                                foreach (DataRow r in cr.Tables[0].Rows)
                                {
                                     // Each failure is logged as its text-file line number
                                     // followed by the ImpSal_Consumo text.
                                     log.WriteLine(int.Parse(r["ImpSal_LineaExcel"].ToString().Trim()).ToString() + "  " + r["ImpSal_Consumo"].ToString().Trim());
                                }
                                log.Close();
                                // Any failed row rolls back the whole file.
                                myTrans.Rollback();
                                Conn.Close();
                                return false;

                            }
                            else
                            {
                                // The log is written and closed before the commit, so a log
                                // failure here is caught before anything is committed.
                                log.WriteLine("Orden de salida generada exitosamenrte");
                                log.Close();
                                myTrans.Commit();
                                Conn.Close();
                                return true;
                            }
                        }
                        else
                        {

                            log.WriteLine("Error 4, al generar Orden de salida");
                            log.Close();
                            myTrans.Rollback();
                            Conn.Close();
                            return false;
                        }
                    }
                    else
                    {
                        log.WriteLine("Error 5, al generar Orden de salida");
                        log.Close();
                        myTrans.Rollback();
                        Conn.Close();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, such as a line too short for its record type, is written to
                    // the log with its full text, and everything is rolled back.
                    log.WriteLine("Error 0, durante el proceso para generar la orden de salida ");
                    log.WriteLine("");
                    log.WriteLine( ex.ToString());
                    log.Close();
                    myTrans.Rollback();
                    Conn.Close();
                    return false;
                }
                #endregion
            }

        }
        else
        {
            // No file uploaded: no log is created and the transaction is discarded.
            myTrans.Rollback();
            Conn.Close();
            return false;
        }
        return true;
    }
}
