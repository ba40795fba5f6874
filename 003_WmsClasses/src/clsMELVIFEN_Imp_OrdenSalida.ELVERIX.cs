/*
 * Imports an uploaded spreadsheet of outbound orders into the warehouse database and writes a
 * per-row result back into a copy of the workbook. The first sheet holds one order per row, and
 * each later sheet holds a header (destination, order, two dates) plus detail rows. Every row is
 * sent to a stored procedure inside one transaction opened at the start. A final procedure then
 * generates the orders from the staged rows, and its per-row messages are read back into the
 * workbook. The transaction is committed, and true is returned, only if no row, sheet or
 * generation step reported a problem; otherwise everything is rolled back and the annotated copy
 * is saved under a log_ prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// <summary>
    /// Returns true only when every row was staged, generation ran and no staged row carries a
    /// message afterwards. Both the duplicate-file case and an exception return false right away; a
    /// rejected import with no exception falls through to the final return, which also yields false
    /// because Resultado is 1. The uploaded file is saved and reopened under c:\tmp, and the result
    /// workbook is written next to it as log_ plus the original file name.
    /// </summary>
    public bool OrdenSalidaELVERIX(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, string servidorpro)
    {
                // The connection string is built from the server and entity names and stored in
                // the inherited str_cnx, which the connection opened below uses.
                str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
                
                // These eleven strings receive the columns of each first-sheet row; they are
                // overwritten on every row, so no value carries over between rows.
                string Destino = "";
                string Prioridad = "";
                string Referencia = "";
                string referencia = "";
                string PO = "";
                string Tipo_Entrega = "";
                string embrq = "";
                string entrq = "";
                string Extra = "";


                string strValidar = "";
                string strUnidades = "";
                // Scratch integer reused by every date conversion below, for first-sheet and
                // header dates alike.
                int intPromesaEntrega;

                //variables que tienen las posiciones del excel en donde inicia la informacion que se cargara
                int indice = 1;
                // Column where first-sheet rows get their status text, and where row 1 gets the
                // overall result message.
                int iniFecha_emb = 14;       
                // Column where detail-sheet rows get their status text.
                int iniResultado = 10;         

                double sacarFecha;
                // Base day for converting spreadsheet serial numbers: a serial n becomes this day
                // plus n - 2 days, because spreadsheet serials start at 1 for this day and also
                // count the nonexistent 29 February 1900.
                DateTime dtFecha = new DateTime(1900, 01, 01);
                DataSet ds_Datos = new DataSet();
                string direccion = @"c:\tmp\";

                // Blankt counts consecutive empty rows so a scan can stop. Error flags the row
                // (or, on detail sheets, the sheet) currently being read. Resultado is the
                // import-wide failure flag that decides commit or rollback.
                int Blankt = 0;
                int Error = 0;
                int Resultado = 0;

                //abrimos la conexion con la base de datos en donde se hara el cambio
                System.Data.IDbConnection ocnn = new System.Data.SqlClient.SqlConnection(str_cnx);
                ocnn.Open();
                // Every query and stored-procedure call below receives this connection and
                // transaction, so all staged rows commit or roll back together.
                System.Data.IDbTransaction otra = ocnn.BeginTransaction();

                if (fuLEnt.HasFile)
                {
                    // Only the bare file name is kept; it is the key used to find earlier imports
                    // and to tag every staged row.
                    fileName = System.IO.Path.GetFileName(fuLEnt.FileName);
                    direccion = @"c:\tmp\" + fileName;
                    fuLEnt.SaveAs(direccion);

                    XlsFile xls = new XlsFile(true);
                    // A file name already present in the staging table means the file was imported
                    // before, so it is rejected before any row is read.
                    oData.Sentencia = "select top 1 Id_ImportacionSal from melvifen_importacionSal where ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";
                    DataSet dtExisteArchivo = oData.GetData(ocnn, otra);
                    if (dtExisteArchivo.Tables[0].Rows.Count>0)
                    {
                        // The rejection message goes into row 1 of the first sheet and is saved as
                        // the log copy, then the empty transaction is rolled back.
                        xls.Open(@"c:\tmp\" + fileName);
                        xls.ActiveSheet = indice;
                        xls.SetCellValue(1, iniFecha_emb, "Anteriormente ya fue procesado este archivo");
                        xls.Save(@"c:\tmp\log_" + fileName);
                        otra.Rollback();
                        ocnn.Close();
                        return false;
                    }

                    try
                    {
                        xls.Open(@"c:\tmp\" + fileName);
                        xls.ActiveSheet = indice;

                        // First-sheet data starts at row 9; rows above it are not read.
                        for (int dtRow = 9; dtRow <= xls.RowCount; dtRow++)
                        {
                            Error = 0;
                            // A row is treated as blank only when column 1 is empty in both this
                            // row and the next one. A row with an empty column 1 followed by a
                            // filled row is still processed and flagged as missing its first
                            // field. After ten counted blanks the eleventh blank ends the scan,
                            // and any filled cell in a processed row resets the count to 0.
                            if (xls.GetCellValue(dtRow, 1) == null && xls.GetCellValue(dtRow + 1,1)==null)
                            {
                                if (Blankt == 10)
                            {
                                    break;
                                }
                                Blankt++;
                                goto siguiente;
                            }

                            if (xls.GetCellValue(dtRow, 1) != null)
                            {
                                    // Columns 1, 2, 3 and 5 are required: when one is empty, a
                                    // message is written in column 14, and both Error and
                                    // Resultado are set so this row skips the stored procedure and
                                    // the whole import is later rolled back. If several are
                                    // missing, only the last message remains, because all of them
                                    // write to the same cell.
                                    strValidar = xls.GetCellValue(dtRow, 1).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                    strValidar = "";
                                    xls.SetCellValue(dtRow, iniFecha_emb, "Es necesario el Tipo Servicio Distribucion columna (1)");
                                Resultado = 1;
                                Error = 1;
                            }

                            if (xls.GetCellValue(dtRow, 2) != null)
                            {
                                    strUnidades = xls.GetCellValue(dtRow, 2).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                    strUnidades = "";
                                    xls.SetCellValue(dtRow, iniFecha_emb, "Es necesario la unidad columna (2)");
                                Resultado = 1;
                                Error = 1;
                            }

                            if (xls.GetCellValue(dtRow, 3) != null)
                            {
                                Destino = xls.GetCellValue(dtRow, 3).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                Destino = "";
                                    xls.SetCellValue(dtRow, iniFecha_emb, "Es necesario el pedido columna (3)");
                                Resultado = 1;
                                Error = 1;
                            }

                            // Columns 4 and 6 through 11 are optional and become empty strings
                            // when missing.
                            if (xls.GetCellValue(dtRow, 4) != null)
                            {
                                referencia = xls.GetCellValue(dtRow, 4).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                    referencia = "";
                            }

                            if (xls.GetCellValue(dtRow, 5) != null)
                            {
                                Prioridad = xls.GetCellValue(dtRow, 5).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                Prioridad = "";
                                    xls.SetCellValue(dtRow, iniFecha_emb, "Es necesario el destino columna (5)");
                                Resultado = 1;
                                Error = 1;
                            }

                            if (xls.GetCellValue(dtRow, 6) != null)
                            {
                                Extra = xls.GetCellValue(dtRow, 6).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                Extra = "";
                            }

                            if (xls.GetCellValue(dtRow, 7) != null)
                            {
                                Referencia = xls.GetCellValue(dtRow, 7).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                Referencia = "";
                            }

                            if (xls.GetCellValue(dtRow, 8) != null)
                            {
                                Tipo_Entrega = xls.GetCellValue(dtRow, 8).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                Tipo_Entrega = "";
                            }

                            if (xls.GetCellValue(dtRow, 9) != null)
                            {
                                embrq = xls.GetCellValue(dtRow, 9).ToString();
                                    Blankt = 0;
                            }
                            else
                            {
                                    embrq = "";
                            }

                            if (xls.GetCellValue(dtRow, 10) != null)
                            {
                                entrq = xls.GetCellValue(dtRow, 10).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                    entrq = "";
                            }

                            if (xls.GetCellValue(dtRow, 11) != null)
                            {
                                PO = xls.GetCellValue(dtRow, 11).ToString();
                                Blankt = 0;
                            }
                            else
                            {
                                PO = "";
                            }

                            // validaciones de las fechas
                            intPromesaEntrega = 0;
                            sacarFecha = 0;

                            // A shipping date read as a whole number between 1 and 99999 is taken
                            // as a spreadsheet serial and turned into "yyyyMMdd HH:mm" text with
                            // zero time; text dates and out-of-range numbers pass through
                            // unchanged to the next step.
                            if (int.TryParse(embrq, out intPromesaEntrega))
                            {
                                if (intPromesaEntrega < 100000)
                                {
                                    if (intPromesaEntrega > 0)
                                    {
                                        dtFecha = new DateTime(1900, 01, 01);
                                        dtFecha = dtFecha.AddDays(intPromesaEntrega - 2);
                                        embrq = dtFecha.ToString("yyyyMMdd HH:mm").Trim();
                                    }
                                }
                            }
                            try
                            {
                                // EvaluaFecha is given the value with a default time of "00:00".
                                // When it returns DateTime(1,1,1) the text is left as it is;
                                // otherwise the text is replaced by the parsed date reformatted.
                                // An exception here blanks the date and marks the row as invalid.
                                if (new DateTime(1, 1, 1, 0, 0, 0) == EvaluaFecha(embrq, "00:00"))
                                {
                                }
                                else
                                {
                                    dtFecha = new DateTime(1, 1, 1, 0, 0, 0);
                                    dtFecha = EvaluaFecha(embrq, "00:00");
                                    embrq = dtFecha.ToString("yyyyMMdd HH:mm");
                                }
                            }
                            catch
                            {
                                embrq = "";
                                xls.SetCellValue(dtRow, iniFecha_emb, "La fecha de embarque no es valida");
                                Resultado = 1;
                                Error = 1;
                            }

                            intPromesaEntrega = 0;
                            // The commitment date from column 10 gets the same serial-number
                            // conversion, but it is not checked with EvaluaFecha.
                            if (int.TryParse(entrq, out intPromesaEntrega))
                            {
                                if (intPromesaEntrega < 100000 && intPromesaEntrega > 0)
                                {
                                    dtFecha = new DateTime(1900, 01, 01);
                                    dtFecha = dtFecha.AddDays(intPromesaEntrega - 2);
                                    entrq = dtFecha.ToString("yyyyMMdd HH:mm").Trim();
                                }

                            }

                            sacarFecha = 0;
                            if (double.TryParse(PO, out sacarFecha))
                            {
                                if (sacarFecha < 100000 && sacarFecha > 0)
                                {
                                    dtFecha = new DateTime(1900, 01, 01);
                                    dtFecha = dtFecha.AddDays(intPromesaEntrega - 2);
                                    dtFecha = dtFecha.AddDays(sacarFecha);
                                    entrq = dtFecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }


                            // Only rows with no missing required field and a valid shipping date
                            // are sent to the staging procedure. Flagged rows stay flagged in the
                            // workbook, and because Resultado is already 1 the import will roll
                            // back.
                            if (Error == 0)
                            {
                                // Column 1 goes to the service type, 2 to the vehicle family, 3 to
                                // the order, 4 to the reference, 5 to the destination, 6 to the
                                // quantity, 7 to the piece count, 8 to the additional information
                                // and 9/10 to the two dates. The spreadsheet row number lets later
                                // messages be written back to the same row. Text values pass
                                // through EscaparSql before being concatenated.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                                " @Id_Incidencia = null " +
                                " , @Id_PersonaUsuario  = '" + EscaparSql(IDPersona.ToString().Trim()) + "'" +
                                " , @ImpSal_TipoServicioDistribucion = '" + EscaparSql(strValidar.ToString().Trim()) + "'" +
                                " , @ImpSal_VehiculoFamilia = '" + EscaparSql(strUnidades.ToString().Trim()) + "'" +
                                " , @ImpSal_Pedido = '" + EscaparSql(Destino.ToString().Trim()) + "'" +
                                " , @ImpSal_Referencia = '" + EscaparSql(referencia.ToString().Trim()) + "'" +
                                " , @ImpSal_Destino = '" + EscaparSql(Prioridad.ToString().Trim()) + "'" +
                                " , @ImpSal_Cantidad = '" + EscaparSql(Extra.ToString().Trim()) + "'" +
                                " , @ImpSal_CantidadPiezas = '" + EscaparSql(Referencia.ToString().Trim()) + "'" +
                                " , @ImpSal_InformacionAdicional = '" + EscaparSql(Tipo_Entrega.ToString().Trim()) + "'" +
                                " , @ImpSal_FechaEmbarque = '" + EscaparSql(embrq.ToString().Trim()) + "'" +
                                " , @ImpSal_FechaCompromiso = '" + EscaparSql(entrq.ToString().Trim()) + "'" +
                                " , @ImpSal_LineaExcel= " + dtRow.ToString().Trim() +
                                " , @ImpSal_Archivo = '" + EscaparSql(fileName.ToString().Trim()) + "'";

                                 ds_Datos = oData.GetData(ocnn, otra);
                                    // The procedure reports success through an Error column equal
                                    // to "0" in its first result row; any other value puts its
                                    // ErrorDesc text on the row and fails the import. A result
                                    // with no rows is also treated as a failure.
                                    if (ds_Datos.Tables[0].Rows.Count > 0)
                                    {
                                        if (ds_Datos.Tables[0].Rows[0]["Error"].ToString() == "0")
                                        {
                                            xls.SetCellValue(dtRow, iniFecha_emb, "Datos Procesados");
                                        }
                                        else
                                        {
                                            xls.SetCellValue(dtRow, iniFecha_emb, ds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                            xls.SetCellValue(1, iniFecha_emb, "No se genero el pedido");
                                            // The log copy is saved as soon as a row is rejected;
                                            // later saves in the final branches overwrite it with
                                            // the complete annotations.
                                            xls.Save(@"c:\tmp\log_" + fileName);
                                            Resultado = 1;
                                        }
                                    }
                                    else
                                    {
                                        xls.SetCellValue(dtRow, iniFecha_emb, "Error al procesar los datos");
                                        Resultado = 1;
                                        Error = 1;
                                    }
                            }
                            // Target of the blank-row skip: jumping here bypasses staging for the
                            // row but keeps the loop going.
                            siguiente:
                            { }


                        }

                        // Every sheet after the first is a detail sheet. Its index is sent as
                        // @ImpSalD_HojaExcel so that generation messages can be written back to
                        // the right sheet.
                        for (indice = 2; indice <= xls.SheetCount; indice++)
                        {

                            // Header and detail fields are declared inside the sheet loop, so
                            // values from one sheet never leak into the next. Detail fields keep
                            // their last value between rows of the same sheet, unless a row
                            // overwrites them.
                            string DestinoD = "";
                            string PedidoD = "";
                            string FechaSurtidoD = "";
                            string FechaEmbarqueD = "";
                            string ReferenciaD = "";
                            string CantidadD = "";
                            string CajaD = "";
                            string PesoD = "";
                            string DimensionD = "";
                            string Referencia2D = "";
                            xls.ActiveSheet = indice;

                            // Error is reset once per sheet, not per row. A missing header value,
                            // or one row missing its box number, stops staging for the remaining
                            // rows of the same sheet.
                            Blankt = 0;
                            Error = 0;

                            // B2 (destination) and B3 (order) are required header cells. Both
                            // report into row 2 of column 10, so when both are missing only the B3
                            // message remains.
                            if (xls.GetCellValue(2, 2) != null)
                            {
                                DestinoD = xls.GetCellValue(2, 2).ToString();
                            }
                            else
                            {
                                DestinoD = "";
                                xls.SetCellValue(2, iniResultado, "Es necesario el Destino (B2)");
                                Resultado = 1;
                                Error = 1;
                            }

                            if (xls.GetCellValue(3, 2) != null)
                            {
                                PedidoD = xls.GetCellValue(3, 2).ToString();
                            }
                            else
                            {
                                PedidoD = "";
                                xls.SetCellValue(2, iniResultado, "Es necesario el pedido (B3)");
                                Resultado = 1;
                                Error = 1;
                            }

                            // A5 holds the fill date and C5 the shipping date. Each gets the same
                            // serial conversion when it is a whole number between 1 and 99999, and
                            // is otherwise kept as text.
                            if (xls.GetCellValue(5, 1) != null)
                            {
                                FechaSurtidoD = xls.GetCellValue(5, 1).ToString();
                            }
                            else
                            {
                                FechaSurtidoD = "";
                            }
                            intPromesaEntrega = 0;
                            if (int.TryParse(FechaSurtidoD, out intPromesaEntrega))
                            {
                                if (intPromesaEntrega < 100000 && intPromesaEntrega > 0)
                                {
                                    dtFecha = new DateTime(1900, 01, 01);
                                    dtFecha = dtFecha.AddDays(intPromesaEntrega - 2);
                                    FechaSurtidoD = dtFecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }

                            if (xls.GetCellValue(5, 3) != null)
                            {
                                FechaEmbarqueD = xls.GetCellValue(5, 3).ToString();
                            }
                            else
                            {
                                FechaEmbarqueD = "";
                            }
                            intPromesaEntrega = 0;
                            if (int.TryParse(FechaEmbarqueD, out intPromesaEntrega))
                            {
                                if (intPromesaEntrega < 100000 && intPromesaEntrega > 0)
                                {
                                    dtFecha = new DateTime(1900, 01, 01);
                                    dtFecha = dtFecha.AddDays(intPromesaEntrega - 2);
                                    FechaEmbarqueD = dtFecha.ToString("yyyyMMdd HH:mm").Trim();
                                }
                            }


                            // Detail rows start at row 12. A row counts as blank when both column
                            // 3 (box) and column 7 are empty, with the same rule of ten counted
                            // blanks before the scan stops.
                            for (int dtRow = 12; dtRow <= xls.RowCount; dtRow++)
                            {
                                if (xls.GetCellValue(dtRow, 3) == null && xls.GetCellValue(dtRow, 7) == null)
                                {
                                    if (Blankt == 10)
                                    {
                                        break;
                                    }
                                    Blankt++;
                                    goto siguientepartida;
                                }

                                if (xls.GetCellValue(dtRow, 1) != null)
                                {
                                    ReferenciaD = xls.GetCellValue(dtRow, 1).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    ReferenciaD = "";
                                }

                                // Column 3 is the only required detail field that raises an error.
                                // Columns 1, 4, 5 and 6 default to empty text.
                                if (xls.GetCellValue(dtRow, 3) != null)
                                {
                                    CajaD = xls.GetCellValue(dtRow, 3).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    CajaD = "";
                                    xls.SetCellValue(dtRow, iniResultado, "Es necesario la caja columna (C)");
                                    Resultado = 1;
                                    Error = 1;
                                }

                                if (xls.GetCellValue(dtRow, 4) != null)
                                {
                                    CantidadD = xls.GetCellValue(dtRow, 4).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    CantidadD = "";
                                }

                                if (xls.GetCellValue(dtRow, 5) != null)
                                {
                                    PesoD = xls.GetCellValue(dtRow, 5).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    PesoD = "";
                                }

                                if (xls.GetCellValue(dtRow, 6) != null)
                                {
                                    DimensionD = xls.GetCellValue(dtRow, 6).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    DimensionD = "";
                                }
                                // A row without column 7 is skipped without any message or error
                                // flag, even if it has a box number.
                                if (xls.GetCellValue(dtRow, 7) != null)
                                {
                                    Referencia2D = xls.GetCellValue(dtRow, 7).ToString();
                                    Blankt = 0;
                                }
                                else
                                {
                                    Referencia2D = "";
                                    goto siguientepartida;
                                }

                                if (Error == 0)
                                {
                                    // The header values from this sheet are repeated on every
                                    // detail row, together with the sheet index and row number
                                    // used to place later messages.
                                    oData.Sentencia = "Execute sp_MELVIFEN_ImpSalDet @ID_ImportacionSal = null " +
                                   " , @ID_Incidencia = null" +
                                   " , @ID_PersonaUsuario = '" + EscaparSql(IDPersona.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Destino = '" + EscaparSql(DestinoD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Pedido = '" + EscaparSql(PedidoD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_FechaSurtido = '" + EscaparSql(FechaSurtidoD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_FechaEmbarque = '" + EscaparSql(FechaEmbarqueD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Referencia = '" + EscaparSql(ReferenciaD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Referencia2 = '" + EscaparSql(Referencia2D.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Cantidad = '" + EscaparSql(CantidadD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_NumeroEmpaque = '" + EscaparSql(CajaD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Peso = '" + EscaparSql(PesoD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_Dimension = '" + EscaparSql(DimensionD.ToString().Trim()) + "'" +
                                   " , @ImpSalD_HojaExcel = " + indice.ToString().Trim() +
                                   " , @ImpSalD_LineaExcel = " + dtRow.ToString().Trim() +
                                   " , @ImpSalD_Archivo = '" + EscaparSql(fileName.ToString().Trim()) + "'";

                                    ds_Datos = oData.GetData(ocnn, otra);
                                    // Same success check as for first-sheet rows, except that
                                    // messages go to column 10 of the detail sheet and the row-1
                                    // message names the detail load.
                                    if (ds_Datos.Tables[0].Rows.Count > 0)
                                    {
                                        if (ds_Datos.Tables[0].Rows[0]["Error"].ToString() == "0")
                                        {
                                            xls.SetCellValue(dtRow, iniResultado, "Datos Procesados");
                                        }
                                        else
                                        {
                                            xls.SetCellValue(dtRow, iniResultado, ds_Datos.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                            xls.SetCellValue(1, iniResultado, "No se genero la carga del detalle");
                                            xls.Save(@"c:\tmp\log_" + fileName);
                                            Resultado = 1;
                                        }
                                    }
                                    else
                                    {
                                        xls.SetCellValue(dtRow, iniResultado, "Error al procesar los datos");
                                        Resultado = 1;
                                        Error = 1;
                                    }
                                }
                            siguientepartida:
                                { }

                            }


                        }

                        // Generation runs only when every row on every sheet was staged without a
                        // reported problem. Otherwise the transaction is rolled back, and the
                        // first sheet's row 1 gets the failure message.
                        if (Resultado == 0)
                        {
                            // The generator works on all rows staged under this file name. It must
                            // return at least one row for the import to continue, and any empty
                            // result rolls back.
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " +
                            " @Archivo  = '" + EscaparSql(fileName.ToString().Trim()) + "'" +
                            " , @ID_Usuario  = '" + EscaparSql(IDPersona.ToString().Trim()) + "'";

                            DataSet dsLoader = oData.GetData(ocnn, otra);
                            if (dsLoader.Tables[0].Rows.Count > 0)
                            {
                                // After generation, any first-sheet row whose staging record has a
                                // non-null ImpSal_Consumo gets that text in column 14, and the
                                // import is marked failed. These reads run inside the still-open
                                // transaction.
                                oData.Sentencia = @"select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock)" +
                                                   " where ImpSal_Consumo is not null " +
                                                   " and ImpSal_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "'";

                                DataSet dsErrores = oData.GetData(ocnn, otra);
                                if (dsErrores.Tables[0].Rows.Count > 0)
                                {
                                    xls.ActiveSheet = 1;
                                    foreach (DataRow dtErrores in dsErrores.Tables[0].Rows)
                                    {
                                        // The stored row number is parsed as an integer. A
                                        // non-numeric value throws and lands in the catch block,
                                        // which rolls back.
                                        xls.SetCellValue(int.Parse(dtErrores["ImpSal_LineaExcel"].ToString().Trim()), iniFecha_emb, dtErrores["ImpSal_Consumo"].ToString().Trim());
                                    }
                                    Resultado = 1;
                                    xls.SetCellValue(1, iniFecha_emb, "No se genero el pedido");

                                }

                                // Detail messages are ordered by sheet, and the active sheet is
                                // switched for each record before writing into column 10 of the
                                // stored row.
                                oData.Sentencia = @"select ImpSalD_Consumo,ImpSalD_LineaExcel ,ImpSalD_HojaExcel " +
                                          " from MELVIFEN_ImportacionSalDet with(nolock)" +
                                          " where ImpSalD_Consumo is not null " +
                                          " and ImpSalD_Archivo='" + EscaparSql(fileName.ToString().Trim()) + "' order by ImpSalD_HojaExcel";

                                dsErrores = oData.GetData(ocnn, otra);
                                if (dsErrores.Tables[0].Rows.Count > 0)
                                {
                                    foreach (DataRow dtErrores in dsErrores.Tables[0].Rows)
                                    {
                                        xls.ActiveSheet =int.Parse( dtErrores["ImpSalD_HojaExcel"].ToString().Trim());
                                        xls.SetCellValue(int.Parse(dtErrores["ImpSalD_LineaExcel"].ToString().Trim()), iniResultado, dtErrores["ImpSalD_Consumo"].ToString().Trim());
                                    }
                                    Resultado = 1;
                                    xls.SetCellValue(1, iniResultado, "No se genero el pedido");
                                }

                                // Commit happens only on this path: generation returned rows and
                                // no staged row, on any sheet, carries a message.
                                if (Resultado == 0)
                                {
                                    xls.ActiveSheet = 1;
                                    xls.SetCellValue(1, iniFecha_emb, "Se generaron el pedido");
                                    xls.Save(@"c:\tmp\log_" + fileName);
                                    otra.Commit();
                                    ocnn.Close();
                                }
                                else
                                {
                                    otra.Rollback();
                                    ocnn.Close();
                                    xls.ActiveSheet = 1;
                                    xls.SetCellValue(1, iniFecha_emb, "No se genero el pedido");
                                    xls.Save(@"c:\tmp\log_" + fileName);
                                }
                            }
                            else
                            {
                                Resultado = 1;
                                otra.Rollback();
                                ocnn.Close();
                                xls.ActiveSheet = 1;
                                xls.SetCellValue(1, iniFecha_emb, "No se genero el pedido");
                                xls.Save(@"c:\tmp\log_" + fileName);
                            }

                        }
                        else
                        {
                            otra.Rollback();
                            ocnn.Close();
                            xls.ActiveSheet = 1;
                            xls.SetCellValue(1, iniFecha_emb, "No se genero el pedido");
                            xls.Save(@"c:\tmp\log_" + fileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // On any exception the full exception text and the last statement text go
                        // into row 1 (columns 14 and 15) of whatever sheet was active. The failure
                        // note goes into column 13 of the first sheet, then the transaction is
                        // rolled back and the log copy saved.
                        xls.SetCellValue(1, iniFecha_emb, ex.ToString());
                        xls.SetCellValue(1, iniFecha_emb + 1, oData.Sentencia.ToString());
                        xls.ActiveSheet = 1;
                        xls.SetCellValue(1, iniFecha_emb - 1, "No se genero el pedido");
                        otra.Rollback();
                        ocnn.Close();
                        xls.Save(@"c:\tmp\log_" + fileName);
                        return false;

                    }

                }
                else
                {
                    // Without an uploaded file nothing is read; the empty transaction is rolled
                    // back and false is returned.
                    otra.Rollback();
                    ocnn.Close();
                    return false;
                }

                // Reached after either a commit or a rollback without an exception; Resultado
                // tells the caller which one happened.
                return Resultado == 0;
    }
}
