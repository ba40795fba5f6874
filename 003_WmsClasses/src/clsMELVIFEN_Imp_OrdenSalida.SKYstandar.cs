/*
 * Imports a sheet of outbound order lines inside one database transaction. The upload is saved to
 * c:\tmp under its own name, and a name already present in melvifen_importacionSal is refused.
 * Each data row from row 2 is checked for its required cells and staged through
 * sp_MELVIFEN_ImpSal. Only when no row failed does sp_MELVIFEN_GeneraImpSalida run, and the
 * transaction is committed only if no staged line then carries an ImpSal_Consumo message. Status
 * notes go to column 50 of each row, and the sheet is saved as log_ plus the file name on every
 * path except a missing upload.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Web.UI;

public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Returns true only when the generation step commits; every other path rolls back and returns
    /// false, and the log sheet tells why. It depends on the inherited members str_cnx, oData and
    /// fileName. Server_MapPath, oPagina and id_entidad are not read here.
    /// </summary>
    public Boolean OrdenSKYstandar(string Server_MapPath, string IDPersona, AjaxControlToolkit.AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad,string servidorpro)
    {
        string txtProcedimientoAlmacen = "", txtProcedimientoDistribucion = "", txtReferencia = "", txtFactura = "", txtPedido = "", txtAlmacen = "", txtLDD = ""
           , txtGuia = "", txtTransportista = "", txtEntidadOrigen = "", txtRazonSocial = "", txtDireccionEntrega = "", txtCliente = "", txtDireccionEntregaEntidad = ""
           , txtPais = "", txtEstado = "", txtDelegacionMunicipio = "", txtCP = "", txtColonia = "", txtCalle = "", txtNumero = "", txtTelefono = "", txtEmail = ""
           , txtContacto = "", txtFechaEmbarque = "", txtFechaCompromisoInicio = "", txtFechaCompromisoTermino = "", txtObservaciones = "", txtVehiculo = "", txtClaveProducto = "", txtPO = ""
           , txtSalesOrder = "", txtcantidadSol = "", txtTarima = "", txtLote = "", txtSerieSKY = "", txtSerieFabrica = "", txtSerieKit = "";
        string txtClaveProveedor = "";
        string txtCantidadApartada = "";
        // Despite its name, this is the column index for status notes. It is passed as the column
        // argument of SetCellValue, so every note lands in column 50 and the catch block also uses
        // column 51.
        int iRow = 50;
        DataSet ds = new DataSet();
        string sPath = "c:\\tmp\\";
        // iError marks the current row as failed and is reset for each row. iExitoso is the
        // file-level flag and is never cleared once set to 1. iRegistroNull counts consecutive
        // rows whose column 1 is blank.
        int iError = 0;
        int iExitoso = 0;
        int iRegistroNull = 0;

        // The connection and transaction are opened before the upload is checked, so the no-file
        // branch still has to roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        IDbConnection cnx = new SqlConnection(str_cnx);
        cnx.Open();
        IDbTransaction tran = cnx.BeginTransaction();

        if (fuLEnt.HasFile)
        {
            // fileName is a class field. It is reused later as the staging key in @ImpSal_Archivo
            // and in the consumption query, so it must not change during the import.
            fileName = Path.GetFileName(fuLEnt.FileName);
            sPath += fileName;

            fuLEnt.SaveAs(sPath);

            XlsFile xls = new XlsFile(true);
            // Duplicates are judged by file name alone, after trimming and removing single quotes.
            // Any earlier staged row under that name blocks the upload, even if its batch was
            // never generated.
            oData.Sentencia = "select top 1 * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "") + "'";
            ds = oData.GetData(cnx, tran);
            if (ds.Tables[0].Rows.Count > 0)
            {
                // The log for a repeated file holds a single note in row 1. No data rows are read.
                xls.Open("c:\\tmp\\" + fileName);
                xls.SetCellValue(1, iRow, "Anteriormente ya fue procesado este archivo");
                xls.Save("c:\\tmp\\log_" + fileName);
                tran.Rollback();
                cnx.Close();
                return false;
            }

            try
            {
                xls.Open("c:\\tmp\\" + fileName);

                // Row 1 is the header, so data starts at row 2. RowCount is inclusive, hence the
                // <= comparison.
                for (int iReg = 2; iReg <= xls.RowCount; iReg++)
                {
                    iError = 0;

                    // Column 1 decides whether a row counts at all. A blank column 1 skips the row
                    // with no note and no error. Tracing the counter, ten consecutive blank rows
                    // are skipped and the eleventh ends the loop. Any filled column 1 resets the
                    // count to 0.
                    if (xls.GetCellValue(iReg, 1) != null)
                    {
                        txtProcedimientoAlmacen = xls.GetCellValue(iReg, 1).ToString();
                        iRegistroNull = 0;
                    } else {
                        if (iRegistroNull == 10)
                            break;
                        else
                            iRegistroNull++;
                        continue;
                    }

                    // Optional columns fall back to an empty string, so a value from the previous
                    // row is never carried into this one.
                    if (xls.GetCellValue(iReg, 2) != null) { txtProcedimientoDistribucion = xls.GetCellValue(iReg, 2).ToString(); iRegistroNull = 0; } else { txtProcedimientoDistribucion = ""; }

                    // Required columns (3, 6, 10, 11, 26, 30 and 33) write a note and set both
                    // flags instead of resetting their variable. The row is then never sent, so
                    // the stale value is not used. All notes share one cell, so only the last
                    // missing required column shows in the log.
                    if (xls.GetCellValue(iReg, 3) != null) { txtReferencia = xls.GetCellValue(iReg, 3).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesario la de Referencia columna (3)");
                        iExitoso = 1; iError = 1; }
                    
                    if (xls.GetCellValue(iReg, 4) != null) { txtFactura = xls.GetCellValue(iReg, 4).ToString(); iRegistroNull = 0; } else { txtFactura = ""; }


                    if (xls.GetCellValue(iReg, 5) != null) { txtPedido = xls.GetCellValue(iReg, 5).ToString(); iRegistroNull = 0; } else { txtPedido = ""; }


                    if (xls.GetCellValue(iReg, 6) != null) { txtAlmacen = xls.GetCellValue(iReg, 6).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesario la clave de Almacen de Origen columna (6)");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 7) != null) { txtLDD = xls.GetCellValue(iReg, 7).ToString(); iRegistroNull = 0; } else { txtLDD = ""; }


                    if (xls.GetCellValue(iReg, 8) != null) { txtTransportista = xls.GetCellValue(iReg, 8).ToString(); iRegistroNull = 0; } else { txtTransportista = ""; }


                    if (xls.GetCellValue(iReg, 9) != null) { txtGuia = xls.GetCellValue(iReg, 9).ToString(); iRegistroNull = 0; } else { txtGuia = ""; }


                    if (xls.GetCellValue(iReg, 10) != null) { txtEntidadOrigen = xls.GetCellValue(iReg, 10).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesario la Entidad Origen columna (10)");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 11) != null) { txtDireccionEntrega = xls.GetCellValue(iReg, 11).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesaria la Clave de Direccion de Entrega columna (11)");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 12) != null) { txtCliente = xls.GetCellValue(iReg, 12).ToString(); iRegistroNull = 0; } else { txtCliente = ""; }


                    if (xls.GetCellValue(iReg, 13) != null) { txtDireccionEntregaEntidad = xls.GetCellValue(iReg, 13).ToString(); iRegistroNull = 0; } else { txtDireccionEntregaEntidad = ""; }


                    if (xls.GetCellValue(iReg, 14) != null) { txtRazonSocial = xls.GetCellValue(iReg, 14).ToString(); iRegistroNull = 0; } else { txtRazonSocial = ""; }


                    if (xls.GetCellValue(iReg, 15) != null) { txtPais = xls.GetCellValue(iReg, 15).ToString(); iRegistroNull = 0; } else { txtPais = ""; }


                    if (xls.GetCellValue(iReg, 16) != null) { txtEstado = xls.GetCellValue(iReg, 16).ToString(); iRegistroNull = 0; } else { txtEstado = ""; }


                    if (xls.GetCellValue(iReg, 17) != null) { txtDelegacionMunicipio = xls.GetCellValue(iReg, 17).ToString(); iRegistroNull = 0; } else { txtDelegacionMunicipio = ""; }


                    if (xls.GetCellValue(iReg, 18) != null) { txtColonia = xls.GetCellValue(iReg, 18).ToString(); iRegistroNull = 0; } else { txtColonia = ""; }


                    if (xls.GetCellValue(iReg, 19) != null) { txtCP = xls.GetCellValue(iReg, 19).ToString(); iRegistroNull = 0; } else { txtCP = ""; }


                    if (xls.GetCellValue(iReg, 20) != null) { txtCalle = xls.GetCellValue(iReg, 20).ToString(); iRegistroNull = 0; } else { txtCalle = ""; }


                    if (xls.GetCellValue(iReg, 21) != null) { txtNumero = xls.GetCellValue(iReg, 21).ToString(); iRegistroNull = 0; } else { txtNumero = ""; }


                    if (xls.GetCellValue(iReg, 22) != null) { txtTelefono = xls.GetCellValue(iReg, 22).ToString(); iRegistroNull = 0; } else { txtTelefono = ""; }


                    if (xls.GetCellValue(iReg, 23) != null) { txtEmail = xls.GetCellValue(iReg, 23).ToString(); iRegistroNull = 0; } else { txtEmail = ""; }


                    if (xls.GetCellValue(iReg, 24) != null) { txtContacto = xls.GetCellValue(iReg, 24).ToString(); iRegistroNull = 0; } else { txtContacto = ""; }


                    if (xls.GetCellValue(iReg, 25) != null) { txtFechaEmbarque = xls.GetCellValue(iReg, 25).ToString(); iRegistroNull = 0; } else { txtFechaEmbarque = ""; }


                    // Unlike the other required-column notes, this one does not give its column
                    // number (26).
                    if (xls.GetCellValue(iReg, 26) != null) { txtFechaCompromisoInicio = xls.GetCellValue(iReg, 26).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesaria la Fecha Compromiso Inicio");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 27) != null) { txtFechaCompromisoTermino = xls.GetCellValue(iReg, 27).ToString(); iRegistroNull = 0; } else { txtFechaCompromisoTermino = ""; }


                    if (xls.GetCellValue(iReg, 28) != null) { txtObservaciones = xls.GetCellValue(iReg, 28).ToString(); iRegistroNull = 0; } else { txtObservaciones = ""; }


                    if (xls.GetCellValue(iReg, 29) != null) { txtVehiculo = xls.GetCellValue(iReg, 29).ToString(); iRegistroNull = 0; } else { txtVehiculo = ""; }


                    if (xls.GetCellValue(iReg, 30) != null) { txtClaveProducto = xls.GetCellValue(iReg, 30).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesaria la Clave de Producto columna (30)");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 31) != null) { txtPO = xls.GetCellValue(iReg, 31).ToString(); iRegistroNull = 0; } else { txtPO = ""; }


                    if (xls.GetCellValue(iReg, 32) != null) { txtSalesOrder = xls.GetCellValue(iReg, 32).ToString(); iRegistroNull = 0; } else { txtSalesOrder = ""; }


                    // The quantity is passed on as text. Whether it is numeric is left to the
                    // procedure.
                    if (xls.GetCellValue(iReg, 33) != null) { txtcantidadSol = xls.GetCellValue(iReg, 33).ToString(); iRegistroNull = 0; } else { xls.SetCellValue(iReg, iRow, "Es necesaria la Cantidad Solicitada columna (33)");
                        iExitoso = 1; iError = 1; }


                    if (xls.GetCellValue(iReg, 34) != null) { txtCantidadApartada = xls.GetCellValue(iReg, 34).ToString(); iRegistroNull = 0; } else { txtCantidadApartada = ""; }


                    if (xls.GetCellValue(iReg, 35) != null) { txtTarima = xls.GetCellValue(iReg, 35).ToString(); iRegistroNull = 0; } else { txtTarima = ""; }


                    if (xls.GetCellValue(iReg, 36) != null) { txtLote = xls.GetCellValue(iReg, 36).ToString(); iRegistroNull = 0; } else { txtLote = ""; }


                    if (xls.GetCellValue(iReg, 37) != null) { txtSerieSKY = xls.GetCellValue(iReg, 37).ToString(); iRegistroNull = 0; } else { txtSerieSKY = ""; }


                    if (xls.GetCellValue(iReg, 38) != null) { txtSerieFabrica = xls.GetCellValue(iReg, 38).ToString(); iRegistroNull = 0; } else { txtSerieFabrica = ""; }


                    if (xls.GetCellValue(iReg, 39) != null) { txtSerieKit = xls.GetCellValue(iReg, 39).ToString(); iRegistroNull = 0; } else { txtSerieKit = ""; }


                    if (xls.GetCellValue(iReg, 40) != null) { txtClaveProveedor = xls.GetCellValue(iReg, 40).ToString(); iRegistroNull = 0; } else { txtClaveProveedor = ""; }


                    // Only rows with every required cell reach the procedure. A failed row does
                    // not stop the loop, so later rows are still checked and noted.
                    if (iError == 0)
                    {

                        // Named parameters make their order here free. Every value is trimmed and
                        // its single quotes are removed. The sheet row number goes in
                        // @ImpSal_LineaExcel so the generation step can write messages back onto
                        // the same row.
                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal " +
                            " @ID_PersonaUsuario = '" + IDPersona.ToString().Trim().Replace("'", "") + "'" +
                            ", @ProcedimientoAlmacen = '" + txtProcedimientoAlmacen.Trim().Replace("'", "") + "'" +
                            ", @ProcedimientoDistribucion = '" + txtProcedimientoDistribucion.Trim().Replace("'", "") + "'" +
                            ", @ID_Almacen = '" + txtAlmacen.Trim().Replace("'", "") + "'" +
                            ", @ID_AlmacenLDD = '" + txtLDD.Trim().Replace("'", "") + "'" +
                            ", @ID_Transportista = '" + txtTransportista.Trim().Replace("'", "") + "'" +
                            ", @ID_EntidadNegocioClienteOrigen	= '" + txtEntidadOrigen.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_EntidadNegocioDireccionOrigen = '" + txtDireccionEntrega.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_EntidadNegocioClienteDestino = '" + txtCliente.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_EntidadNegocioDireccionDestino = '" + txtDireccionEntregaEntidad.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_Pais = '" + txtPais.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_Estado = '" + txtEstado.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_DelegacionMunicipio = '" + txtDelegacionMunicipio.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Referencia = '" + txtReferencia.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Pedido = '" + txtPedido.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Guia = '" + txtGuia.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Colonia	= '" + txtColonia.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Calle = '" + txtCalle.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Numero = '" + txtNumero.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_CP = '" + txtCP.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Telefono = '" + txtTelefono.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Email = '" + txtEmail.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Contacto = '" + txtContacto.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_FechaEmbarque = '" + txtFechaEmbarque.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_FechaCompromisoInicio = '" + txtFechaCompromisoInicio.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_FechaCompromisoTermino = '" + txtFechaCompromisoTermino.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Observaciones = '" + txtObservaciones.ToString().Trim().Replace("'", "") + "'" +
                            ", @ID_Vehiculo = '" + txtVehiculo.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_ClaveProducto = '" + txtClaveProducto.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_PO = '" + txtPO.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_SalesOrder = '" + txtSalesOrder.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Cantidad = '" + txtcantidadSol.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Tarima = '" + txtTarima.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Lote = '" + txtLote.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Serie = '" + txtSerieSKY.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_SerieFabrica = '" + txtSerieFabrica.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_SerieKit = '" + txtSerieKit.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_LineaExcel = '" + iReg.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_Archivo	= '" + fileName.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_IDEntidadNegocioProveedor= '" + txtClaveProveedor.ToString().Trim().Replace("'", "") + "'" +
                            ", @Imp_Factura = '" + txtFactura.ToString().Trim().Replace("'", "") + "'" +
                            ", @Imp_RazonSocial = '" + txtRazonSocial.ToString().Trim().Replace("'", "") + "'" +
                            ", @ImpSal_CantidadApartada = '" + txtCantidadApartada.ToString().Trim().Replace("'", "") + "'";
                        // The call runs inside the shared transaction, so the staged row is kept
                        // or discarded together with the rest of the file.
                        ds = oData.GetData(cnx, tran);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Success requires an error column whose text is exactly "0". Any
                            // other value counts as a failure for this row.
                            if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                xls.SetCellValue(iReg, iRow, "Datos Procesados");
                            }
                            else
                            {
                                // The procedure's own DescripcionError text is written to the row
                                // instead of a fixed message.
                                xls.SetCellValue(iReg, iRow, ds.Tables[0].Rows[0]["DescripcionError"].ToString());
                                iExitoso = 1; iError = 1;
                            }
                        }
                        else
                        {
                            // An empty result set is treated as a failure too, so a row passes
                            // only on an explicit "0".
                            xls.SetCellValue(iReg, iRow, "Error al procesar los datos");
                            iExitoso = 1; iError = 1;
                        }
                    }

                }

                // One failed row keeps the whole file from being generated.
                if (iExitoso == 0)
                {
                    // Takes only the user and file name and acts on all rows staged under that
                    // pair in this transaction.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + IDPersona.ToString().Trim().Replace("'", "") + "','" + fileName.ToString().Trim().Replace("'", "") + "'";
                    ds = oData.GetData(cnx, tran);
                    // No row back from the generation call means no salidas; nothing marks
                    // individual lines, only row 1 gets a note.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // A non-null ImpSal_Consumo on any line of this file counts as a
                        // line-level failure. The result of the generation call itself is not
                        // inspected beyond having a row.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "") + "'";
                        DataSet dsdet = oData.GetData(cnx, tran);
                        if (dsdet.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow odrdet in dsdet.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel must parse as an integer row number; otherwise
                                // int.Parse throws and the catch rolls everything back. The
                                // message goes to that row's status cell.
                                xls.SetCellValue(int.Parse(odrdet["ImpSal_LineaExcel"].ToString().Trim()), iRow, odrdet["ImpSal_Consumo"].ToString().Trim());
                            }
                            // The rollback comes before the log is saved. The log is written to
                            // disk and does not depend on the connection.
                            tran.Rollback();
                            cnx.Close();
                            xls.SetCellValue(1, iRow, "No se Genero las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        }
                        else
                        {
                            // The success note is written to row 1 only on this path, when
                            // generation returned rows and no line has a consumption message.
                            // Control then falls through to return true.
                            xls.SetCellValue(1, iRow, "Se generaron las Salidas");
                            xls.Save("c:\\tmp\\log_" + fileName);
                            tran.Commit();
                            cnx.Close();
                        }
                    }
                    else
                    {
                        xls.SetCellValue(1, iRow, "No se generaron las salidas");
                        xls.Save("c:\\tmp\\log_" + fileName);
                        tran.Rollback();
                        cnx.Close();
                        return false;
                    }
                }
                else
                {
                    // Row notes are already in column 50, so only a header note is added before
                    // the staged rows are discarded.
                    tran.Rollback();
                    xls.SetCellValue(1, iRow, "No se Realizaron la salidas");
                    xls.Save("c:\\tmp\\log_" + fileName);
                    cnx.Close();
                    return false;
                }

            }
            catch (Exception vError)
            {
                // Row 1 column 50 gets the exception text and column 51 gets the last statement
                // sent, so the failing call can be traced from the log.
                xls.SetCellValue(1, iRow, vError.ToString());
                xls.SetCellValue(1, iRow + 1, oData.Sentencia.ToString());
                tran.Rollback();
                cnx.Close();
                xls.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // Without an uploaded file, nothing is saved or logged, and the open transaction is
            // simply discarded.
            tran.Rollback();
            cnx.Close();
            return false;
        }
        // Only the commit branch reaches this line; every other branch has already returned false.
        return true;
    }
}
