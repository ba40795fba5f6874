/*
 * Imports outbound orders from an uploaded spreadsheet. The file is saved under c:\tmp and is
 * rejected if its name is already in melvifen_importacionSal; otherwise every data row from row 2
 * is read across columns 1 to 39. Each row with all required cells goes to sp_MELVIFEN_ImpSal, and
 * the row's outcome is written into column 50. All work shares one connection and one transaction.
 * sp_MELVIFEN_GeneraImpSalida runs only if no row failed, and the commit happens only if it
 * returns rows and no staged row then carries an ImpSal_Consumo message. Status and row messages
 * are saved as a log_ copy of the sheet.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only after the commit. It returns false when there is no upload, when the file
    /// name was already imported, when any row or the generation step fails, or when an exception
    /// is thrown inside the try. IDPersona, Entidad and servidorpro feed the connection and the
    /// procedure calls.
    /// </summary>
    public bool OrdenHAGGARstandar(string Server_MapPath, string IDPersona,AjaxControlToolkit.AsyncFileUpload fuLEnt,System.Web.UI.Page oPagina,string Entidad,int id_entidad,string almacen,string servidorpro,string fechaCorte)
    {
        // Cell values are held as text in these locals, which are declared once for the whole
        // sheet. A required column left empty keeps the value from an earlier row, but that stale
        // value never reaches the database because such a row is not submitted.
        string Consecutivo = "";
        string Cve_ProductoExcel = "";
        string Cve_Producto = "";
        string Lote = "";
        string Descripcion_articulo = "";
        string AlmacenReferencia = "";
        string MultiEmpaque = "";
        string PedimentoReferencia = "";
        string OrdenDeReferencia = "";
        string RampaRecepcion = "";
        string Moneda = "";
        string Cve_EntidadReferencia = "";
        string TipoCambio = "";
        string MontoMoneda = "";
        string CostoUnitario = "";
        string PedimentoActual = "";

        string CantidadPedimentoActual = "";
        string Transportista = "";
        string Operador = "";
        string Placas = "";
        string DatosProducto = "";
        string FechaCaducidad = "";
        string FechaRecepcion = "";
        string ConsecutivoAduana = "";
        string MultipleAduana = "";
        string Clave_Direccion = "";
        string Clave_Entidad = "";
        string CantidadSolicitada = "";
        string Clave_EntidadReferencia = "";
        string Contacto = "";
        string FechaCompromisoInicio = "";
        string FechaCompromisoFin = "";
        string NumeroCajasValidar = "";
        string NumeroTarimasValidar = "";
        string Pedimento = "";
        string NumeroSerieValidar = "";
        string Cantidad = "";
        string TipoCantidad = "";
        string Unidad = "";
        // Column 50 is the log column. Per-row messages go to (row, 50) and the overall status to
        // (1, 50). After an exception, the last SQL text goes to (1, 51).
        Int32 ContadorGeneral = 50;
        System.Data.DataSet dsResultado = new System.Data.DataSet();
        // Folder for both the saved upload and the log copy. For example, orders.xlsx is saved as
        // c:\tmp\orders.xlsx and its log as c:\tmp\log_orders.xlsx.
        string Server_Upload_path = @"c:\tmp\";
        // contador marks the current row as not submittable; it is cleared at the start of every
        // row.
        int contador = 0;

        // valido is never cleared once set, so one bad row anywhere in the sheet blocks the
        // generation step and ends in a rollback.
        int valido = 0;
        // Counts consecutive rows whose column 1 is empty; the loop uses it to decide where the
        // data ends.
        int lineaValnula = 0;
        // The class-level connection string is rebuilt from the server and entity names on every
        // call.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        System.Data.IDbConnection IDConexion = new System.Data.SqlClient.SqlConnection(str_cnx);

        IDConexion.Open();
        // The transaction starts before the upload check. Every exit path below, including the
        // no-file path, therefore ends it with Rollback or Commit and closes the connection.
        System.Data.IDbTransaction IDTran = IDConexion.BeginTransaction();

        if (fuLEnt.HasFile == true)
        {
            // Only the file-name part of the client path is kept. It is stored in the shared
            // fileName field, which the duplicate check, the procedure calls, the follow-up query
            // and the log name all use.
            fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
            Server_Upload_path += fileName;

            // The upload is written to disk before the duplicate check runs.
            fuLEnt.SaveAs(Server_Upload_path);
            // The true argument lets Save overwrite an existing log_ file left by an earlier run
            // with the same name.
            FlexCel.XlsAdapter.XlsFile xlsOriginal = new FlexCel.XlsAdapter.XlsFile(true);



            // The duplicate check is by file name only: any earlier import row with the same
            // ImpSal_Archivo stops this import, whatever the sheet contains.
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";

            System.Data.DataSet dsValidar = oData.GetData(IDConexion, IDTran);
            if (dsValidar.Tables[0].Rows.Count > 0)
            {
                // The rejected file is still opened, so the reason can be written at (1, 50) of
                // its log copy.
                xlsOriginal.Open(@"c:\tmp\" + fileName);
                xlsOriginal.SetCellValue(1, ContadorGeneral, "Anteriormente ya fue procesado este archivo");
                xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                IDTran.Rollback();
                IDConexion.Close();
                return false;
            }


            // Only the row loop and the final steps are inside this try. The upload, the duplicate
            // check and the connection setup run before it.
            try
            {
                xlsOriginal.Open(@"c:\tmp\" + fileName);
                // Row 1 is the header, and its column 50 is kept for the overall status, so data
                // starts at row 2.
                int i = 2;
                while (i <= xlsOriginal.RowCount)
                {
                    contador = 0;
                    // A row with an empty column 1 counts as blank. Ten blank rows in a row only
                    // raise lineaValnula to 10, and the 11th stops the loop unless RowCount is
                    // reached first. Any row with column 1 filled resets the count.
                    if (xlsOriginal.GetCellValue(i, 1) == null)
                    {

                        if (lineaValnula == 10)
                        {
                            break;
                        }
                        else
                        {
                            lineaValnula = (lineaValnula + 1);
                        }
                    }
                    else
                    {
                        if (xlsOriginal.GetCellValue(i, 1) != null)
                        {

                            Consecutivo = xlsOriginal.GetCellValue(i, 1).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario la Clave de Servicio de Almacen columna (1)"); valido = 1; contador = 1; }

                        // Every column follows one pattern. An empty required column (3, 6, 10,
                        // 11, 12, 13, 24, 26, 30 or 33) writes a message at (row, 50) and sets
                        // both flags, while an empty optional column becomes an empty string. All
                        // messages share one cell, so a row missing several required values shows
                        // only the last one checked.
                        if (xlsOriginal.GetCellValue(i, 2) != null)
                        {

                            Cve_ProductoExcel = xlsOriginal.GetCellValue(i, 2).ToString(); lineaValnula = 0;
                        }
                        else { Cve_ProductoExcel = ""; }

                        if (xlsOriginal.GetCellValue(i, 3) != null)
                        {

                            Cve_Producto = xlsOriginal.GetCellValue(i, 3).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario la de Referencia columna (3)"); valido = 1; contador = 1; }


                        if (xlsOriginal.GetCellValue(i, 4) != null)
                        {

                            Lote = xlsOriginal.GetCellValue(i, 4).ToString(); lineaValnula = 0;
                        }
                        else { Lote = ""; }

                        if (xlsOriginal.GetCellValue(i, 5) != null)
                        {

                            Descripcion_articulo = xlsOriginal.GetCellValue(i, 5).ToString(); lineaValnula = 0;
                        }
                        else { Descripcion_articulo = ""; }


                        if (xlsOriginal.GetCellValue(i, 6) != null)
                        {

                            AlmacenReferencia = xlsOriginal.GetCellValue(i, 6).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario la clave de Almacen de Origen columna (6)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 7) != null)
                        {

                            MultiEmpaque = xlsOriginal.GetCellValue(i, 7).ToString(); lineaValnula = 0;
                        }
                        else { MultiEmpaque = ""; }


                        if (xlsOriginal.GetCellValue(i, 8) != null)
                        {

                            PedimentoReferencia = xlsOriginal.GetCellValue(i, 8).ToString(); lineaValnula = 0;
                        }
                        else { PedimentoReferencia = ""; }

                        if (xlsOriginal.GetCellValue(i, 9) != null)
                        {

                            OrdenDeReferencia = xlsOriginal.GetCellValue(i, 9).ToString(); lineaValnula = 0;
                        }
                        else { OrdenDeReferencia = ""; }

                        if (xlsOriginal.GetCellValue(i, 10) != null)
                        {

                            RampaRecepcion = xlsOriginal.GetCellValue(i, 10).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario la Entidad Origen columna (10)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 11) != null)
                        {
                            Cve_EntidadReferencia = xlsOriginal.GetCellValue(i, 11).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesaria la Clave de Direccion de Entrega columna (11)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 12) != null)
                        {

                            Moneda = xlsOriginal.GetCellValue(i, 12).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario la Entidad Destino columna (12)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 13) != null)
                        {

                            TipoCambio = xlsOriginal.GetCellValue(i, 13).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesaria la Clave de Direccion de Entrega columna (13)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 14) != null)
                        {

                            MontoMoneda = xlsOriginal.GetCellValue(i, 14).ToString(); lineaValnula = 0;
                        }
                        else { MontoMoneda = ""; }

                        if (xlsOriginal.GetCellValue(i, 15) != null)
                        {

                            CostoUnitario = xlsOriginal.GetCellValue(i, 15).ToString(); lineaValnula = 0;
                        }
                        else { CostoUnitario = ""; }

                        if (xlsOriginal.GetCellValue(i, 16) != null)
                        {

                            PedimentoActual = xlsOriginal.GetCellValue(i, 16).ToString(); lineaValnula = 0;
                        }
                        else { PedimentoActual = ""; }

                        if (xlsOriginal.GetCellValue(i, 17) != null)
                        {

                            CantidadPedimentoActual = xlsOriginal.GetCellValue(i, 17).ToString(); lineaValnula = 0;
                        }
                        else { CantidadPedimentoActual = ""; }

                        if (xlsOriginal.GetCellValue(i, 18) != null)
                        {
                            Transportista = xlsOriginal.GetCellValue(i, 18).ToString(); lineaValnula = 0;
                        }
                        else { Transportista = ""; }

                        if (xlsOriginal.GetCellValue(i, 19) != null)
                        {
                            Operador = xlsOriginal.GetCellValue(i, 19).ToString(); lineaValnula = 0;
                        }
                        else { Operador = ""; }

                        if (xlsOriginal.GetCellValue(i, 20) != null)
                        {

                            Placas = xlsOriginal.GetCellValue(i, 20).ToString(); lineaValnula = 0;
                        }
                        else { Placas = ""; }

                        if (xlsOriginal.GetCellValue(i, 21) != null)
                        {

                            DatosProducto = xlsOriginal.GetCellValue(i, 21).ToString(); lineaValnula = 0;
                        }
                        else { DatosProducto = ""; }

                        if (xlsOriginal.GetCellValue(i, 22) != null)
                        {

                            FechaCaducidad = xlsOriginal.GetCellValue(i, 22).ToString(); lineaValnula = 0;
                        }
                        else { FechaCaducidad = ""; }

                        if (xlsOriginal.GetCellValue(i, 23) != null)
                        {

                            FechaRecepcion = xlsOriginal.GetCellValue(i, 23).ToString(); lineaValnula = 0;
                        }
                        else { FechaRecepcion = ""; }

                        if (xlsOriginal.GetCellValue(i, 24) != null)
                        {

                            ConsecutivoAduana = xlsOriginal.GetCellValue(i, 24).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesario el contacto"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 25) != null)
                        {

                            MultipleAduana = xlsOriginal.GetCellValue(i, 25).ToString(); lineaValnula = 0;
                        }
                        else { MultipleAduana = ""; }

                        if (xlsOriginal.GetCellValue(i, 26) != null)
                        {

                            Clave_Direccion = xlsOriginal.GetCellValue(i, 26).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesaria la Fecha Compromiso Inicio"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 27) != null)
                        {

                            Clave_Entidad = xlsOriginal.GetCellValue(i, 27).ToString(); lineaValnula = 0;
                        }
                        else { Clave_Entidad = ""; }

                        if (xlsOriginal.GetCellValue(i, 28) != null)
                        {

                            CantidadSolicitada = xlsOriginal.GetCellValue(i, 28).ToString(); lineaValnula = 0;
                        }
                        else { CantidadSolicitada = ""; }
                        if (xlsOriginal.GetCellValue(i, 29) != null)
                        {

                            Clave_EntidadReferencia = xlsOriginal.GetCellValue(i, 29).ToString(); lineaValnula = 0;
                        }
                        else { Clave_EntidadReferencia = ""; }

                        if (xlsOriginal.GetCellValue(i, 30) != null)
                        {

                            Contacto = xlsOriginal.GetCellValue(i, 30).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesaria la Clave de Producto columna (30)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 31) != null)
                        {

                            FechaCompromisoInicio = xlsOriginal.GetCellValue(i, 31).ToString(); lineaValnula = 0;
                        }
                        else { FechaCompromisoInicio = ""; }

                        if (xlsOriginal.GetCellValue(i, 32) != null)
                        {

                            FechaCompromisoFin = xlsOriginal.GetCellValue(i, 32).ToString(); lineaValnula = 0;
                        }
                        else { FechaCompromisoFin = ""; }

                        if (xlsOriginal.GetCellValue(i, 33) != null)
                        {

                            NumeroCajasValidar = xlsOriginal.GetCellValue(i, 33).ToString(); lineaValnula = 0;
                        }
                        else { xlsOriginal.SetCellValue(i, ContadorGeneral, "Es necesaria la Cantidad Solicitada columna (33)"); valido = 1; contador = 1; }

                        if (xlsOriginal.GetCellValue(i, 34) != null)
                        {

                            NumeroTarimasValidar = xlsOriginal.GetCellValue(i, 34).ToString(); lineaValnula = 0;
                        }
                        else { NumeroTarimasValidar = ""; }

                        if (xlsOriginal.GetCellValue(i, 35) != null)
                        {

                            Pedimento = xlsOriginal.GetCellValue(i, 35).ToString(); lineaValnula = 0;
                        }
                        else { Pedimento = ""; }

                        if (xlsOriginal.GetCellValue(i, 36) != null)
                        {

                            NumeroSerieValidar = xlsOriginal.GetCellValue(i, 36).ToString(); lineaValnula = 0;
                        }
                        else { NumeroSerieValidar = ""; }

                        if (xlsOriginal.GetCellValue(i, 37) != null)
                        {

                            Cantidad = xlsOriginal.GetCellValue(i, 37).ToString(); lineaValnula = 0;
                        }
                        else { Cantidad = ""; }

                        if (xlsOriginal.GetCellValue(i, 38) != null)
                        {

                            TipoCantidad = xlsOriginal.GetCellValue(i, 38).ToString(); lineaValnula = 0;
                        }
                        else { TipoCantidad = ""; }

                        if (xlsOriginal.GetCellValue(i, 39) != null)
                        {

                            Unidad = xlsOriginal.GetCellValue(i, 39).ToString(); lineaValnula = 0;
                        }
                        else { Unidad = ""; }

                        // Only a row with every required value is submitted. A row with missing
                        // values is not sent to the procedure, but it has already set valido.
                        if (contador == 0)
                        {
                            // Arguments are positional, so this order, including the empty ''
                            // placeholders, must match the procedure's parameter list. Consecutivo
                            // and Cve_Producto each appear twice. The spreadsheet row number i and
                            // the file name are passed so the staged row can later be found again
                            // by ImpSal_LineaExcel and ImpSal_Archivo.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'" + EscaparTextoSql(Consecutivo.Trim()) + "','" + EscaparTextoSql(Cve_Producto) + "','','" + EscaparTextoSql(Cve_Producto) + "','','" + EscaparTextoSql(FechaCompromisoFin.Trim()) + "','','','','','" + EscaparTextoSql(NumeroCajasValidar.Trim()) + "','','','','','','','','','','','" + EscaparTextoSql(Operador.Trim()) + "','','','" + EscaparTextoSql(ConsecutivoAduana.Trim()) + "','','" + EscaparTextoSql(CantidadSolicitada.Trim()) + "','" + EscaparTextoSql(MultipleAduana.Trim()) + "','" + EscaparTextoSql(Clave_Entidad.Trim()) + "','','','','','','','" + EscaparTextoSql(Unidad.Trim()) + "','','','','" + i.ToString() + "','" + EscaparTextoSql(fileName.ToString().Trim()) + "','" + EscaparTextoSql(AlmacenReferencia.Trim()) + "','" + EscaparTextoSql(MultiEmpaque.Trim()) + "','" + EscaparTextoSql(PedimentoReferencia.Trim()) + "','" + EscaparTextoSql(RampaRecepcion.Trim()) + "','" + EscaparTextoSql(Cve_EntidadReferencia.Trim()) + "','" + EscaparTextoSql(Moneda.Trim()) + "','" + EscaparTextoSql(TipoCambio.Trim()) + "','" + EscaparTextoSql(Clave_Direccion.Trim()) + "','" + EscaparTextoSql(Contacto.Trim()) + "','" + EscaparTextoSql(Consecutivo.Trim()) + "','" + EscaparTextoSql(Cve_ProductoExcel.Trim()) + "','" + EscaparTextoSql(CostoUnitario.Trim()) + "','" + EscaparTextoSql(PedimentoActual.Trim()) + "','" + EscaparTextoSql(CantidadPedimentoActual.Trim()) + "','" + EscaparTextoSql(Transportista.Trim()) + "','" + EscaparTextoSql(Placas.Trim()) + "','" + EscaparTextoSql(DatosProducto.Trim()) + "','" + EscaparTextoSql(FechaCaducidad.Trim()) + "','" + EscaparTextoSql(FechaRecepcion.Trim()) + "','" + EscaparTextoSql(FechaCompromisoInicio.Trim()) + "','" + EscaparTextoSql(NumeroTarimasValidar.Trim()) + "','" + EscaparTextoSql(Pedimento.Trim()) + "','" + EscaparTextoSql(NumeroSerieValidar.Trim()) + "','" + EscaparTextoSql(Cantidad.Trim()) + "','" + EscaparTextoSql(TipoCantidad.Trim()) + "','" + EscaparTextoSql(Clave_EntidadReferencia.Trim()) + "','" + EscaparTextoSql(OrdenDeReferencia.Trim()) + "'";
                            // The first row of the result is read for an error column, where "0"
                            // means accepted, and for DescripcionError, which is copied into the
                            // row's log cell.
                            dsResultado = oData.GetData(IDConexion, IDTran);
                            if (dsResultado.Tables[0].Rows.Count > 0)
                            {
                                if (dsResultado.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    xlsOriginal.SetCellValue(i, ContadorGeneral, "Datos Procesados");
                                }
                                else
                                {
                                    // A rejected row sets valido but not contador, and the loop
                                    // goes on. Every remaining row is still tried and annotated
                                    // before the sheet-wide decision.
                                    xlsOriginal.SetCellValue(i, ContadorGeneral, "No se Procesaron los Datos:" + dsResultado.Tables[0].Rows[0]["DescripcionError"].ToString());
                                    valido = 1;
                                }

                            }
                            else
                            {
                                // An empty result counts as a failed row.
                                xlsOriginal.SetCellValue(i, ContadorGeneral, "Error al procesar los datos");
                                contador = 1;
                                valido = 1;
                            }
                        }


                    }

                    i += 1;
                }

                // The generation step runs only if no row in the whole sheet failed validation or
                // staging.
                if (valido == 0)
                {
                    // Generates the outputs from every row staged under this file name, inside the
                    // same open transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                    dsResultado = oData.GetData(IDConexion, IDTran);
                    // An empty result from the generation procedure counts as failure and falls to
                    // the rollback branch below.
                    if (dsResultado.Tables[0].Rows.Count > 0)
                    {


                        // After generation, a staged row of this file with a non-null
                        // ImpSal_Consumo holds a problem message. ImpSal_LineaExcel is the row
                        // number passed as i, so each message is written back on its own
                        // spreadsheet row.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscaparTextoSql(fileName.ToString().Trim()) + "'";
                        System.Data.DataSet dsProblemas = oData.GetData(IDConexion, IDTran);
                        if (dsProblemas.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow drprodB in dsProblemas.Tables[0].Rows)
                            {
                                // Int32.Parse throws if ImpSal_LineaExcel is not an integer, and
                                // control then goes to the catch block.
                                xlsOriginal.SetCellValue(Int32.Parse(drprodB["ImpSal_LineaExcel"].ToString().Trim()), ContadorGeneral, drprodB["ImpSal_Consumo"].ToString().Trim());
                            }

                            // Any such message undoes the whole import, so staging and generation
                            // are rolled back together. The log file is saved afterwards, which
                            // does not depend on the transaction.
                            IDTran.Rollback();
                           IDConexion.Close();
                            xlsOriginal.SetCellValue(1, ContadorGeneral, "No se Genero las Salidas");
                            xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                            return false;
                        }
                        else
                        {
                            // On success the status is written and the log saved, then the
                            // transaction is committed. Control falls through to return true.
                            xlsOriginal.SetCellValue(1, ContadorGeneral, "Se generaron las Salidas");
                            xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                            IDTran.Commit();
                            IDConexion.Close();
                        }
                    }
                    else
                    {
                        xlsOriginal.SetCellValue(1, ContadorGeneral, "No se generaron las salidas");
                        xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                        IDTran.Rollback();
                        IDConexion.Close();
                        return false;
                    }
                }
                else
                {
                    IDTran.Rollback();
                    xlsOriginal.SetCellValue(1, ContadorGeneral, "No se Realizaron la salidas");
                    xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                    IDConexion.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to (1, 50) and the last statement set on oData.Sentencia
                // goes to (1, 51). Together they show which SQL call was last prepared before the
                // failure.
                xlsOriginal.SetCellValue(1, ContadorGeneral, ex.ToString());
                xlsOriginal.SetCellValue(1, ContadorGeneral + 1, oData.Sentencia.ToString());
                IDTran.Rollback();
                IDConexion.Close();
                xlsOriginal.Save(@"c:\tmp\log_" + fileName.ToString());
                return false;
            }
        }
        else
        {
            // With no upload, the transaction already started is rolled back and no log file is
            // written.
            IDTran.Rollback();
            IDConexion.Close();
            return false;
        }




        // Reached only through the commit branch, because every other branch inside returns false.
        return true;
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a single-quoted T-SQL literal; for
    /// example, 12'A becomes 12''A. A null value comes back as null.
    /// </summary>
    private static string EscaparTextoSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }
}
