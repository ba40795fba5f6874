/*
 * Imports outbound orders from an uploaded spreadsheet in a second column layout. The file is
 * saved under c:\tmp and rejected if its name already appears in melvifen_importacionSal;
 * otherwise each row from row 2 is read across columns 1 to 39. Rows with all required cells are
 * staged through sp_MELVIFEN_ImpSal with their row number and the file name, and each row's result
 * goes into column 50. When no row failed, sp_MELVIFEN_GeneraImpSalida builds the outputs. The
 * commit happens only if it returns rows and no staged row then has an ImpSal_Consumo message;
 * otherwise everything is rolled back.
 */
using System;
using System.Linq;
using AjaxControlToolkit;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{

    /// Importacion de Ordenes de Salida!!!!!


    public bool OrdenSalidaHolster (string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        ///variables de datos
        string cveServiAlmacen = "";
        // Cell values are kept as text in these locals for the whole sheet. The optional ones are
        // reset at the top of every row and the required ones are not; a stale required value
        // matters only for rows that are never submitted.
        string cveServiDistribuc = "";
        string referencia = "";
        string cveBovedExt = "";
        string UniLugarEntrga = string.Empty;
        string claveAlmacenOri = "";
        string claveAlmacenDes = "";
        string clienteTranspor = "";
        string ID_EntidadorigenMov = "";
        string idEntidadDestinMov = "";
        string ClaveDireccEntreg = "";
        string idDireccEntregMov = "";
        string idDireccOrigenMov = "";
        string ClaveDireccTranspor = "";
        string idDireccTransporMov = "";
        string descripEntregTransp = "";
        string OperadorTranspor = "";
        string ReferenciaExtra = "";
        string ReferenciaExtra2 = "";
        string NombreSolicitante = "";
        string Contacto = "";
        string ApMatSolicitante = "";
        string Compromiso = "";
        string FechaCompromiso = "";
        string FechaCompTermin = "";
        string Notas = "";
        string ClaveProducto = "";
        string LoteOrigen = "";
        string LoteDestino = "";
        string CantSolicitada = "";
        string Importe = "";
        string ClaveMoneda = "";
        string ValorFlete = "";
        string ValorCarga = "";
        string ValorDescarga = "";
        string ValorOtro = "";
        string ValorSeguro = string.Empty;
        string almacenCampo = string.Empty;
        string precontadoPutaway = string.Empty;
        ///////////

        int ColLogExcel = 50;


        // ds holds the result of each procedure call in turn. Row messages go to column
        // ColLogExcel (50) of that row, the overall status to (1, 50), and after an exception the
        // last SQL text to (1, 51).
        DataSet ds = new DataSet();

        // Folder for the saved upload and for the log copy, which is named log_ plus the same file
        // name.
        string rutaArchivo = "c:\\tmp\\";
        int validaCampos = 0; //bandera para error en campos
        int validaResultado = 0; //bandera para error en el resultado de excel
        // Counts consecutive rows whose column 1 is empty; the loop uses it to decide where the
        // data ends.
        int rowsExcel = 0;

        // The class-level connection string is rebuilt from the server and entity names on every
        // call.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection conn = new SqlConnection((string)str_cnx);
        conn.Open();

        // The transaction starts before the upload check. Every exit path below, including the
        // no-file path, therefore ends it with Rollback or Commit and closes the connection.
        IDbTransaction Trans = conn.BeginTransaction();


        if (fuLEnt.HasFile == true)
        {
            // Only the file-name part of the client path is kept. It is stored in the shared
            // fileName field, which the duplicate check, the procedure calls, the follow-up query
            // and the log name all use.
            fileName = Path.GetFileName(fuLEnt.FileName);
            rutaArchivo = rutaArchivo + fileName;
            fuLEnt.SaveAs(rutaArchivo);

            // The true argument lets Save overwrite an existing log_ file left by an earlier run
            // with the same name.
            FlexCel.XlsAdapter.XlsFile Excel1 = new FlexCel.XlsAdapter.XlsFile(true);//clase de excel

            ///Verifica si ya existe archivo
            oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
            // Any existing import row with this ImpSal_Archivo counts as already processed,
            // regardless of what the sheet contains.
            DataSet oDS = oData.GetData(conn, Trans);

            if (oDS.Tables[0].Rows.Count > 0)
            {
                // The rejected file is still opened, so the reason can be written at (1, 50) of
                // its log copy.
                Excel1.Open(@"c:\tmp\" + fileName);
                Excel1.SetCellValue(1, ColLogExcel, "Anteriormente ya fue procesado este archivo");
                Excel1.Save(@"c:\tmp\log_" + fileName);
                Trans.Rollback();
                conn.Close();
                return false;
            }



            // Only the row loop and the final steps are inside this try. The upload, the duplicate
            // check and the connection setup run before it.
            try
            {


                Excel1.Open(@"c:\tmp\" + fileName);
                // Row 1 is the header, and its column 50 is kept for the overall status, so data
                // starts at row 2.
                int i = 2;
                while (i <= Excel1.RowCount)
                {
                    validaCampos = 0;
                    // Optional fields are cleared at the start of every row, so a blank optional
                    // cell sends an empty string rather than the previous row's value. Required
                    // fields are not in this list, because a row missing one of them is never
                    // submitted.
                    cveBovedExt = almacenCampo = OperadorTranspor = ClaveDireccEntreg = idDireccTransporMov = descripEntregTransp = ClaveDireccTranspor = Compromiso = ValorFlete = NombreSolicitante = ApMatSolicitante = ValorCarga = ValorDescarga = ValorOtro = LoteOrigen = LoteDestino = Importe = ClaveMoneda = ReferenciaExtra = ReferenciaExtra2 = ValorSeguro = precontadoPutaway = "";


                    ///Clave Servicio Almacen
                    if (Excel1.GetCellValue(i, 1) == null)
                    {
                        // Ten empty rows only raise rowsExcel to 10, and the 11th consecutive
                        // empty column 1 ends the loop unless RowCount is reached first. For
                        // example, with data in rows 2 to 20 and a larger RowCount, rows 21 to 30
                        // are counted and row 31 stops the loop.
                        if (rowsExcel == 10)
                        {
                            break;
                        }
                        else
                        {
                            rowsExcel = rowsExcel + 1;
                        }
                    }
                    else
                    {
                        // A filled column 1 starts a data row and resets the blank-row count. The
                        // rowsExcel = 0 lines in the cell checks below repeat that reset.
                        cveServiAlmacen = Excel1.GetCellValue(i, 1).ToString();
                        rowsExcel = 0;

                        ///Clave Servicio Distribucion
                        if (Excel1.GetCellValue(i, 2) != null)
                        {
                            cveServiDistribuc = Excel1.GetCellValue(i, 2).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            // Required cells follow this pattern: a message at (row, 50),
                            // validaResultado set for the whole sheet, and validaCampos set for
                            // this row. All messages share one cell, so a row missing several
                            // required values shows only the last one checked.
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la Clave de Servicio Distribucion");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Referencia
                        if (Excel1.GetCellValue(i, 3) != null)
                        {
                            referencia = Excel1.GetCellValue(i, 3).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario el numero de Referencia");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///CLave de Boveda Externa
                        if (Excel1.GetCellValue(i, 4) != null)
                        {
                            // Optional cells that are blank keep the empty string set at the top
                            // of the row.
                            cveBovedExt = Excel1.GetCellValue(i, 4).ToString();
                            rowsExcel = 0;
                        }

                        ///Lugar de Entrega 
                        if (Excel1.GetCellValue(i, 5) != null)
                        {
                            UniLugarEntrga = Excel1.GetCellValue(i, 5).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario el lugar de entrega");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Almacén de Campo
                        if (Excel1.GetCellValue(i, 6) !=null)
                        {
                            almacenCampo = Excel1.GetCellValue(i, 6).ToString();
                            rowsExcel = 0;
                        }

                        ///Clave del Almacén Origen
                        if (Excel1.GetCellValue(i, 7) != null)
                        {
                            claveAlmacenOri = Excel1.GetCellValue(i, 7).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la clave de Almacen de Origen");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Clave del Almacen Destino
                        if (Excel1.GetCellValue(i, 8) != null)
                        {
                            claveAlmacenDes = Excel1.GetCellValue(i, 8).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la clave de Almacen de destino");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Clave del Transportista
                        if (Excel1.GetCellValue(i, 9) != null)
                        {
                            clienteTranspor = Excel1.GetCellValue(i, 9).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la clave del Transportista");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        if (Excel1.GetCellValue(i, 10) != null)
                        {
                            OperadorTranspor = Excel1.GetCellValue(i, 10).ToString();
                            rowsExcel = 0;
                        }

                        ///Entidad de Origen
                        if (Excel1.GetCellValue(i, 11) != null)
                        {
                            ID_EntidadorigenMov = Excel1.GetCellValue(i, 11).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la Entidad Origen");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Dirección de Entrega 
                        if (Excel1.GetCellValue(i, 12) != null)
                        {
                            // Column 12 is stored in idDireccOrigenMov and column 14 in
                            // idDireccEntregMov. Both are required, and they are sent as separate
                            // arguments.
                            idDireccOrigenMov = Excel1.GetCellValue(i, 12).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Clave de Direccion de Entrega");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Entidad Destino
                        if (Excel1.GetCellValue(i, 13) != null)
                        {
                            idEntidadDestinMov = Excel1.GetCellValue(i, 13).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesario la Entidad Destino");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Clave dirección de Entrega
                        if (Excel1.GetCellValue(i, 14) != null)
                        {
                            idDireccEntregMov = Excel1.GetCellValue(i, 14).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Clave de Direccion de Entrega");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        if (Excel1.GetCellValue(i, 15) != null)
                        {
                            ClaveDireccEntreg = Excel1.GetCellValue(i, 15).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 16) != null)
                        {
                            idDireccTransporMov = Excel1.GetCellValue(i, 16).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 17) != null)
                        {
                            descripEntregTransp = Excel1.GetCellValue(i, 17).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 18) != null)
                        {
                            ClaveDireccTranspor = Excel1.GetCellValue(i, 18).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 19) != null)
                        {
                            Compromiso = Excel1.GetCellValue(i, 19).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 20) != null)
                        {
                            ValorFlete = Excel1.GetCellValue(i, 20).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 21) != null)
                        {
                            NombreSolicitante = Excel1.GetCellValue(i, 21).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 22) != null)
                        {
                            ApMatSolicitante = Excel1.GetCellValue(i, 22).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 23) != null)
                        {
                            ValorCarga = Excel1.GetCellValue(i, 23).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 24) != null)
                        {
                            ValorDescarga = Excel1.GetCellValue(i, 24).ToString();
                            rowsExcel = 0;
                        }

                        ///Contacto
                        if (Excel1.GetCellValue(i, 25) != null)
                        {
                            Contacto = Excel1.GetCellValue(i, 25).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la información de Contacto");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        if (Excel1.GetCellValue(i, 26) != null)
                        {
                            ValorOtro = Excel1.GetCellValue(i, 26).ToString();
                            rowsExcel = 0;
                        }

                        ///Fecha de Compromiso
                        if (Excel1.GetCellValue(i, 27) != null )
                        {
                            FechaCompromiso = Excel1.GetCellValue(i, 27).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Fecha Compromiso Inicio");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Fecha Compromiso Termino
                        if (Excel1.GetCellValue(i, 28) != null)
                        {
                            FechaCompTermin = Excel1.GetCellValue(i, 28).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Fecha Compromiso Termino");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Notas
                        if (Excel1.GetCellValue(i, 29) != null)
                        {
                            Notas = Excel1.GetCellValue(i, 29).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Son necesarias las notas");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Clave Producto
                        if (Excel1.GetCellValue(i, 30) != null) 
                        {
                            ClaveProducto = Excel1.GetCellValue(i, 30).ToString();
                            rowsExcel = 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Clave de Producto");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Lote de Origen
                        if (Excel1.GetCellValue(i, 31) != null) 
                        {
                            LoteOrigen = Excel1.GetCellValue(i, 31).ToString();
                            rowsExcel = 0;
                        }

                        ///Lote de Destino
                        if (Excel1.GetCellValue(i, 32) != null )
                        {
                            LoteDestino = Excel1.GetCellValue(i, 32).ToString();
                            rowsExcel = 0;
                        }

                        ///Cantidad Solicitada
                        if (Excel1.GetCellValue(i, 33) != null)
                        {
                            // The quantity is passed on as the cell's text, with no numeric check
                            // here.
                            CantSolicitada = Excel1.GetCellValue(i, 33).ToString();
                            rowsExcel= 0;
                        }
                        else
                        {
                            Excel1.SetCellValue(i, ColLogExcel, "Es necesaria la Cantidad Solicitada");
                            validaResultado = 1;
                            validaCampos = 1;
                        }

                        ///Importe
                        if (Excel1.GetCellValue(i, 34) != null)
                        {
                            Importe = Excel1.GetCellValue(i, 34).ToString();
                            rowsExcel=0;
                        }

                        ///ClaveMoneda
                        if (Excel1.GetCellValue(i, 35) != null)
                        {
                            ClaveMoneda = Excel1.GetCellValue(i, 35).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 36) != null)
                        {
                            ReferenciaExtra = Excel1.GetCellValue(i, 36).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 37) != null)
                        {
                            ReferenciaExtra2 = Excel1.GetCellValue(i, 37).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 38) != null)
                        {
                            ValorSeguro = Excel1.GetCellValue(i, 38).ToString();
                            rowsExcel = 0;
                        }

                        if (Excel1.GetCellValue(i, 39) != null)
                        {
                            precontadoPutaway = Excel1.GetCellValue(i, 39).ToString();
                            rowsExcel = 0;
                        }

                        ///Importacion de Datos
                        if (validaCampos == 0)
                        {
                            // Arguments are positional: IDPersona first, then the values in the
                            // procedure's order rather than the sheet's. For example, column 7
                            // (claveAlmacenOri) is the fourth argument and column 3 (referencia)
                            // the fourteenth. Next come the row number i and the file name, and
                            // columns 5, 6 and 39 are last. Each column value is trimmed,
                            // quote-doubled and quoted; i is quoted as it is.
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal '" + EscapaSql(IDPersona.ToString()) + "','" + EscapaSql(cveServiAlmacen.Trim()) + "','" +
                            EscapaSql(cveServiDistribuc.Trim()) + "','" +
                            EscapaSql(claveAlmacenOri.Trim()) + "','" +
                            EscapaSql(claveAlmacenDes.Trim()) + "','" +
                            EscapaSql(clienteTranspor.Trim()) + "','" +
                            EscapaSql(ID_EntidadorigenMov.Trim()) + "','" +
                            EscapaSql(idDireccOrigenMov.Trim()) + "','" +
                            EscapaSql(idEntidadDestinMov.Trim()) + "','" +
                            EscapaSql(idDireccEntregMov.Trim()) + "','" +
                            EscapaSql(idDireccTransporMov.Trim()) + "','" +
                            EscapaSql(descripEntregTransp.Trim()) + "','" +
                            EscapaSql(ClaveDireccTranspor.Trim()) + "','" +
                            EscapaSql(referencia.Trim()) + "','" +
                            EscapaSql(cveBovedExt.Trim()) + "','" +
                            EscapaSql(OperadorTranspor.Trim()) + "','" +
                            EscapaSql(Compromiso.Trim()) + "','" +
                            EscapaSql(NombreSolicitante.Trim()) + "','" +
                            EscapaSql(ApMatSolicitante.Trim()) + "','" +
                            EscapaSql(ValorFlete.Trim()) + "','" +
                            EscapaSql(ValorCarga.Trim()) + "','" +
                            EscapaSql(ValorDescarga.Trim()) + "','" +
                            EscapaSql(Contacto.Trim()) + "','" +
                            EscapaSql(ValorOtro.Trim()) + "','" +
                            EscapaSql(FechaCompromiso.Trim()) + "','" +
                            EscapaSql(FechaCompTermin.Trim()) + "','" +
                            EscapaSql(Notas.Trim()) + "','" +
                            EscapaSql(ClaveProducto.Trim()) + "','" +
                            EscapaSql(LoteOrigen.Trim()) + "','" +
                            EscapaSql(LoteDestino.Trim()) + "','" +
                            EscapaSql(CantSolicitada.Trim()) + "','" +
                            EscapaSql(Importe.Trim()) + "','" +
                            EscapaSql(ClaveMoneda.Trim()) + "','" +
                            EscapaSql(ReferenciaExtra.Trim()) + "','" +
                            EscapaSql(ReferenciaExtra2.Trim()) + "','" +
                            EscapaSql(ValorSeguro.Trim()) + "','" +
                            i.ToString() + "','" +
                            EscapaSql(fileName.ToString().Trim()) + "', '" +
                            EscapaSql(UniLugarEntrga.Trim()) + "', '" +
                            EscapaSql(almacenCampo.Trim()) + "', '" +
                            EscapaSql(precontadoPutaway.Trim()) + 
                            "'";  

                            // The first row of the result is read for an error column, and "0"
                            // means the row was accepted.
                            ds = oData.GetData(conn, Trans);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Excel1.SetCellValue(i, ColLogExcel, "Datos Procesados");
                                }
                                else
                                {
                                    // A rejected row marks the sheet as failed, but the loop
                                    // continues, so later rows still receive their own messages.
                                    Excel1.SetCellValue(i, ColLogExcel, "No se Procesaron los Datos");
                                    validaResultado = 1;
                                }
                            }
                            else
                            {
                                // An empty result counts as a failed row.
                                Excel1.SetCellValue(i, ColLogExcel, "Error al procesar los datos");
                                validaResultado = 1;
                                validaCampos = 1;
                            }

                            // These three fields are cleared after the call as well as at the top
                            // of the next row.
                            ReferenciaExtra = "";
                            ReferenciaExtra2 = "";
                            ValorSeguro = "";
                        }
                    }

                    i++;
                }

                // The generation step runs only if no row in the whole sheet failed validation or
                // staging.
                if (validaResultado == 0)
                {
                    // Generates the outputs from every row staged under this file name, inside the
                    // same open transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" +
                                      EscapaSql(IDPersona.ToString()) + "','" +
                                      EscapaSql(fileName.ToString().Trim()) + "'";

                    ds = oData.GetData(conn, Trans);

                    // An empty result from the generation procedure counts as failure and falls to
                    // the rollback branch below.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // After generation, a staged row of this file with a non-null
                        // ImpSal_Consumo holds a problem message. ImpSal_LineaExcel is the row
                        // number passed as i, so each message is written back on its own
                        // spreadsheet row.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                        DataSet ds1 = oData.GetData(conn, Trans);

                        if (ds1.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds1.Tables[0].Rows)
                            {
                                // int.Parse throws if ImpSal_LineaExcel is not an integer, and
                                // control then goes to the catch block.
                                Excel1.SetCellValue(int.Parse(row["ImpSal_LineaExcel"].ToString().Trim()), ColLogExcel, row["ImpSal_Consumo"].ToString().Trim());
                            }

                            // Any such message undoes the whole import, so staging and generation
                            // are rolled back together. The log file is saved afterwards, which
                            // does not depend on the transaction.
                            Trans.Rollback();
                            conn.Close();
                            Excel1.SetCellValue(1, ColLogExcel, "No se Genero las Salidas");
                            Excel1.Save(@"c:\tmp\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // On success the status is written and the log saved, then the
                            // transaction is committed. Control falls through to return true.
                            Excel1.SetCellValue(1, ColLogExcel, "Se generaron las Salidas");
                            Excel1.Save(@"c:\tmp\log_" + fileName);

                            Trans.Commit();
                            conn.Close();
                        }

                    }
                    else
                    {
                        Excel1.SetCellValue(1, ColLogExcel, "No se generaron las salidas");
                        Excel1.Save(@"c:\tmp\log_" + fileName);
                        Trans.Rollback();
                        conn.Close();
                        return false;
                    }
                }
                else
                {
                    // A validation or staging failure anywhere ends here. The transaction is
                    // rolled back first, and the per-row messages already written stay in the
                    // saved log.
                    Trans.Rollback();
                    Excel1.SetCellValue(1, ColLogExcel, "No se Realizaron la salidas");
                    Excel1.Save(@"c:\tmp\log_" + fileName);
                    conn.Close();
                    return false;
                }

            }
            catch (Exception q)
            {
                // The exception text goes to (1, 50) and the last statement set on oData.Sentencia
                // goes to (1, 51). Together they show which SQL call was last prepared before the
                // failure.
                Excel1.SetCellValue(1, ColLogExcel, q.ToString());
                Excel1.SetCellValue(1, ColLogExcel + 1, oData.Sentencia.ToString());
                Trans.Rollback();
                conn.Close();
                Excel1.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        else
        {
            // With no upload, the transaction already started is rolled back and no log file is
            // written.
            Trans.Rollback();
            conn.Close();
            return false;
        }
        // Reached only through the commit branch, because every other branch inside returns false.
        return true;
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a single-quoted T-SQL literal; for
    /// example, 12'A becomes 12''A. A null value comes back as null.
    /// </summary>
    private static string EscapaSql(string valor)
    {
        return valor == null ? valor : valor.Replace("'", "''");
    }

    #region Propiedades-de-clase

    /// <summary>
    /// These properties only store and return their backing fields. OrdenSalidaHolster and
    /// OrdenHAGGARstandar open their own connection and transaction and read none of them.
    /// </summary>
    public SqlConnection Coneccion
    {
        set { m_Coneccion = value; }
        get { return m_Coneccion; }
    }
    public SqlTransaction Transaccion
    {
        set { m_Transaccion = value; }
        get { return m_Transaccion; }
    }

    public string Servidor
    {
        set { m_strServer = value; }
        get { return m_strServer; }
    }

    public string DataBase
    {
        set { m_strDataBase = value; }
        get { return m_strDataBase; }
    }

    public string GUIAHouse { get; set; }
    #endregion
}
