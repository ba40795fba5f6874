/*
 * Imports product rows from an uploaded Excel workbook through the stored procedure
 * sp_FHL_Imp_Productos, inside one transaction. ImportarProductoExcel saves the upload, runs @Tipo
 * = 3 for the file name, and checks cell (1,1) against ValidaColumnaExcel. It then loads the rows
 * through ImportarProductoTemporal and promotes them with ExportarProductoaProductivo, which runs
 * @Tipo = 2. CargarObjetoProducto and CargarParametros work as a pair: the first reads one sheet
 * row into a csProducto, and the second turns that object into an @Tipo = 1 call. Each outcome is
 * written into a "log_" copy of the workbook under c:\tmp.
 */
using System;
using System.IO;
using FlexCel.XlsAdapter;

/// <summary>
/// Descripción breve de clsFHL_Imp_Producto
/// </summary>
public partial class clsMELVIFEN_Imp_Producto : clsFHL_ClaseBase
{
    private string CargarParametros(csProducto oProducto, int iLinea)
    {
        if (!String.IsNullOrEmpty(BaseDeDatos) && oProducto != null)
        {
            switch (BaseDeDatos)
            {
                // The third validarParametro argument is true for the descriptive product fields
                // and false for the identifiers and the row number. The concatenated list is
                // passed through RemoverUltimaComa before it is returned.
                case "FH_ELVERIX":
                    return RemoverUltimaComa("exec sp_FHL_Imp_Productos @Tipo = 1, " +
                    validarParametro("@ID_Imp_Producto",        oProducto.ID_Imp_Producto, false) +
                    validarParametro("@ID_PersonaUsuario",      oProducto.ID_PersonaUsuario, false) +
                    validarParametro("@ID_ProductoEstilo",      oProducto.ID_ProductoEstilo,     true) +
                    validarParametro("@ImpP_ClaveProducto",     oProducto.ImpP_ClaveProducto,    true) +
                    validarParametro("@ImpP_Descripcion",       oProducto.ImpP_Descripcion,      true) +
                    validarParametro("@ImpP_Color",             oProducto.ImpP_Color,            true) +
                    validarParametro("@ImpP_Temporada",         oProducto.ImpP_Temporada,        true) +
                    validarParametro("@ImpP_EAN",               oProducto.ImpP_EAN,              true) +
                    validarParametro("@ImpP_Talla",             oProducto.ImpP_Talla,            true) +
                    validarParametro("@ImpP_RequiereEtiqueta",  oProducto.ImpP_RequiereEtiqueta, true) +
                    validarParametro("@ImpP_UPC",               oProducto.ImpP_UPC,              true) +
                    validarParametro("@ImpP_NumFila",           iLinea.ToString(),               false) +
                    validarParametro("@ImpP_NombreArchivo", oProducto.ImpP_NombreArchivo, true)
                    );
                    #region OBSOLETO
                // Sends the same csProducto to differently named parameters, plus the current date
                // as a short date string and the integer fields converted with ToString.
                case "FH_DALROTRO_OBSOLETO":
                    return RemoverUltimaComa("exec sp_FHL_Imp_Productos @Tipo = 1, " +
                    validarParametro("@ID_ImportacionProducto", oProducto.ID_Imp_Producto, false) +
                    validarParametro("@ID_PersonaUsuario", oProducto.ID_PersonaUsuario, false) +
                    validarParametro("@Imp_Fam_Descripcion", oProducto.Imp_Fam_Descripcion, true) +
                    validarParametro("@Imp_Pai_Descripcion", oProducto.Imp_Pai_Descripcion, true) +
                    validarParametro("@Imp_Prd_ClaveProducto", oProducto.ImpP_ClaveProducto, true) +
                    validarParametro("@Imp_Prd_ClaveProducto2", oProducto.Imp_Prd_ClaveProducto2, true) +
                    validarParametro("@Imp_Prd_Descripcion", oProducto.ImpP_Descripcion, true) +
                    validarParametro("@Imp_Prd_Coleccion", oProducto.Imp_Prd_Coleccion, true) +
                    validarParametro("@Imp_Prd_Modelo", oProducto.Imp_Prd_Modelo, true) +
                    validarParametro("@Imp_Prd_Largo", oProducto.Imp_Prd_Largo.ToString(), false) +
                    validarParametro("@Imp_Prd_UPC", oProducto.ImpP_UPC, true) +
                    validarParametro("@ImpP_NombreArchivo", oProducto.ImpP_NombreArchivo, true) +
                    validarParametro("@Imp_FechaRegistro", DateTime.Now.ToShortDateString(), true) +
                    validarParametro("@ID_UnidadMedida", oProducto.ID_UnidadMedida.ToString(), false) +
                    validarParametro("@ID_ProductoPresentacion", oProducto.ID_ProductoPresentacion.ToString(), false) +
                    validarParametro("@Imp_NumFila", iLinea.ToString(), false) +
                    validarParametro("@SKU", oProducto.Imp_Prd_SKU, true) +
                    validarParametro("@EAN", oProducto.ImpP_EAN, true)
                    );
                    #endregion
            }
        }
        return string.Empty;
    }
    public bool ImportarProductoExcel()
    {
        // The database name comes from the session key "sBase". It selects the case used by
        // CargarParametros and CargarObjetoProducto, so it must be set before either is called.
        this.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        this.BeginTransaction();
        // Records whether Commit or Rollback has already run, so the finally block rolls back only
        // a transaction that is still open, including when an exception escapes.
        bool bTransaccionAbierta = true;
        flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
        try
        {
            if (fuLent.HasFile)
            {
                // The upload is written to savePath first; CancelaImportacion later reopens this
                // saved copy, so it must exist before any cancel path runs.
                fuLent.SaveAs(savePath + NombreArchivoCargado());
                flxlPartidas.Open(savePath + NombreArchivoCargado());
                this.Sentencia = "exec sp_FHL_Imp_Productos @Tipo = 3" +
                        ValidaParametro(",@ImpP_NombreArchivo", fuLent.FileName.ToString().Trim(), true);
                if (ExecConResultadoStd())
                {
                    // ValidaColumnaExcel is assigned inside CargarObjetoProducto. If it is still
                    // empty here, the import is cancelled with the last result message.
                    if (!string.IsNullOrEmpty(ValidaColumnaExcel))
                    {
                        flxlPartidas.Open("c:\\tmp\\" + NombreArchivoCargado());
                        // The header cell (1,1) must equal ValidaColumnaExcel exactly; any other
                        // text cancels the import.
                        if (flxlPartidas.GetCellValue(1, 1).ToString() != this.ValidaColumnaExcel)
                        {
                            CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)", this.ErrorCelda);
                        }
                        else
                        {
                            if (ImportarProductoTemporal(flxlPartidas))
                            {
                                if (ExportarProductoaProductivo())
                                {
                                    // The success message goes into row 1 before Commit. The log
                                    // copy is saved only after the commit.
                                    flxlPartidas.SetCellValue(1, ErrorCelda, "Se registraron los Productos");
                                    this.Commit();
                                    bTransaccionAbierta = false;
                                    flxlPartidas.Save("c:\\tmp\\log_" + NombreArchivoCargado());
                                    return true;
                                }
                                else
                                {
                                    int n = 0;
                                    try
                                    {
                                        // Tries to mark the failing row from the "Fila" column of
                                        // the second result table. For example, a Fila of 14 puts
                                        // the message in row 14, column ErrorCelda, or column 20
                                        // when ErrorCelda is 0. If that table or row is absent,
                                        // the exception is ignored and only row 1 is marked.
                                        if(int.TryParse(Resultado.Tables[1].Rows[0]["Fila"].ToString(), out n))
                                            flxlPartidas.SetCellValue(n, ErrorCelda != 0 ? ErrorCelda : 20, this.MensajeDeResultado);
                                    }
                                    catch (Exception)
                                    {
                                        //Para poder obtener la fila en caso de que reporte error.
                                    }
                                    flxlPartidas.SetCellValue(1, ErrorCelda != 0 ? ErrorCelda : 20, this.MensajeDeResultado);
                                    this.Rollback();
                                    bTransaccionAbierta = false;
                                }
                            }
                            else
                            {
                                // ImportarProductoTemporal reported failure, so nothing is
                                // promoted and the transaction is rolled back.
                                this.Rollback();
                                bTransaccionAbierta = false;
                            }
                            flxlPartidas.Save("c:\\tmp\\log_" + NombreArchivoCargado());
                            return false;
                        }
                    }
                    else
                    {
                        // ValidaColumnaExcel is empty, so the header cannot be checked and the
                        // import is cancelled with the @Tipo = 3 result message.
                        CancelaImportacion(flxlPartidas, this.MensajeDeResultado, ErrorCelda != 0 ? ErrorCelda : 20);
                    }
                }
                else
                {
                    // The @Tipo = 3 call failed; its message is written to the log copy.
                    CancelaImportacion(flxlPartidas, this.MensajeDeResultado, ErrorCelda != 0 ? ErrorCelda : 20);
                }
            }
        }
        catch (Exception ec)
        {
            CancelaImportacion(flxlPartidas, ec.Message, ErrorCelda != 0 ? ErrorCelda : 20);
        }
        finally
        {
            if (bTransaccionAbierta)
                this.Rollback();
        }
        // Reached when there is no uploaded file, or after any cancel path.
        return false;
    }
    /// <summary>
    /// Copies row iLinea into oProducto by fixed column position, turning empty (null) cells into
    /// "". When BD matches neither case, the object is returned unchanged.
    /// </summary>
    private csProducto CargarObjetoProducto(string BD, csProducto oProducto, int iLinea)
    {
        int intAux = 0;
        switch (BD)
        {
            case "FH_ELVERIX":
                #region ELVERIX
                // Setting the expected header here means a later ImportarProductoExcel call can
                // find ValidaColumnaExcel filled.
                ValidaColumnaExcel = "Clave Producto";
                // Columns 1–9 map, in order, to product key, description, season, style, UPC,
                // color, EAN, size and label flag.
                oProducto.ImpP_ClaveProducto = flxlPartidas.GetCellValue(iLinea, 1) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 1).ToString();

                oProducto.ImpP_Descripcion = flxlPartidas.GetCellValue(iLinea, 2) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 2).ToString();

                oProducto.ImpP_Temporada = flxlPartidas.GetCellValue(iLinea, 3) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 3).ToString();

                oProducto.ID_ProductoEstilo = flxlPartidas.GetCellValue(iLinea, 4) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 4).ToString();

                oProducto.ImpP_UPC = flxlPartidas.GetCellValue(iLinea, 5) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 5).ToString();

                oProducto.ImpP_Color = flxlPartidas.GetCellValue(iLinea, 6) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 6).ToString();

                oProducto.ImpP_EAN = flxlPartidas.GetCellValue(iLinea, 7) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 7).ToString();

                oProducto.ImpP_Talla = flxlPartidas.GetCellValue(iLinea, 8) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 8).ToString();

                oProducto.ImpP_RequiereEtiqueta = flxlPartidas.GetCellValue(iLinea, 9) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 9).ToString();
            #endregion
                break;
            #region OBSOLETO
            case "FH_DALROTRO_OBSOLETO":
                #region DALROTRO
                ValidaColumnaExcel = "Clave Producto";
                oProducto.Imp_Fam_Descripcion = flxlPartidas.GetCellValue(iLinea, 1) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 1).ToString();

                oProducto.Imp_Pai_Descripcion = flxlPartidas.GetCellValue(iLinea, 2) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 2).ToString();

                oProducto.ImpP_ClaveProducto = flxlPartidas.GetCellValue(iLinea, 3) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 3).ToString();

                oProducto.Imp_Prd_ClaveProducto2 = flxlPartidas.GetCellValue(iLinea, 4) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 4).ToString();

                oProducto.ImpP_Descripcion = flxlPartidas.GetCellValue(iLinea, 5) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 5).ToString();

                oProducto.Imp_Prd_Coleccion = flxlPartidas.GetCellValue(iLinea, 6) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 6).ToString();

                oProducto.Imp_Prd_Modelo = flxlPartidas.GetCellValue(iLinea, 7) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 7).ToString();

                // Column 8 is assigned only when it parses as an Int32. A cell such as "12.5" or
                // an empty cell leaves Imp_Prd_Largo at its earlier value, which starts at 0.
                if (Int32.TryParse(flxlPartidas.GetCellValue(iLinea, 8) == null ? "" : flxlPartidas.GetCellValue(iLinea, 8).ToString(), out intAux))
                    oProducto.Imp_Prd_Largo = intAux;

                oProducto.ImpP_UPC = flxlPartidas.GetCellValue(iLinea, 9) == null ? "" :
                flxlPartidas.GetCellValue(iLinea, 9).ToString();

                // SKU and EAN are taken from the product key read in column 3, using index 0 and
                // index 2 with the '|' separator.
                oProducto.Imp_Prd_SKU = Obten_ValueArray(oProducto.ImpP_ClaveProducto, 0, '|');
                oProducto.ImpP_EAN = Obten_ValueArray(oProducto.ImpP_ClaveProducto, 2, '|');
                #endregion
                break;
            #endregion
        }
        return oProducto;
    }
    /// <summary>
    /// Reopens the saved upload from savePath, which drops any changes made in memory. It writes
    /// TextoError in row 1 at column Celda and the current Sentencia at Celda + 1, then saves the
    /// "log_" copy. The return value is always false.
    /// </summary>
    private bool CancelaImportacion(FlexCel.XlsAdapter.XlsFile flxlPartidas, string TextoError, int Celda)
    {
        flxlPartidas.Open(savePath + NombreArchivoCargado());
        flxlPartidas.SetCellValue(1, Celda, TextoError);
        flxlPartidas.SetCellValue(1, Celda + 1, this.Sentencia.ToString());
        flxlPartidas.Save("c:\\tmp\\log_" + NombreArchivoCargado());
        return false;
    }
    private string NombreArchivoCargado()
    {
        // Path.GetFileName keeps only the name part, so "C:\docs\a.xlsx" becomes "a.xlsx". Every
        // saved, opened and log path is built from this name.
        return Path.GetFileName(fuLent.FileName);
    }
    public bool ExportarProductoaProductivo()
    {
        // Promotes the rows loaded for the file named by NombreArchivo. NombreArchivo is a
        // different member from the upload name used in the @Tipo = 3 call.
        this.Sentencia = "exec sp_FHL_Imp_Productos @Tipo = 2 " +
                        ValidaParametro(",@ImpP_NombreArchivo", NombreArchivo, true);
        if (this.ExecConResultadoStd())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Holds one sheet row. The public string fields start as string.Empty, while the
    /// auto-properties start as null, or 0 for the int properties, until CargarObjetoProducto
    /// assigns them.
    /// </summary>
    public class csProducto
    {
        public string ID_Imp_Producto = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string ID_ProductoEstilo = string.Empty;
        public string ImpP_ClaveProducto = string.Empty;
        public string ImpP_Descripcion = string.Empty;
        public string ImpP_Color = string.Empty;
        public string ImpP_Temporada = string.Empty;
        public string ImpP_EAN = string.Empty;
        public string ImpP_Talla = string.Empty;
        public string ImpP_NombreArchivo = string.Empty;
        public string ImpP_RequiereEtiqueta = string.Empty;
        public string ImpP_UPC = string.Empty;
        public string Imp_Fam_Descripcion { get; set; }
        public string Imp_Pai_Descripcion { get; set; }
        public string Imp_Prd_ClaveProducto2 { get; set; }
        public string Imp_Prd_Coleccion { get; set; }
        public string Imp_Prd_Modelo { get; set; }
        public int ID_UnidadMedida { get; set; }
        public int ID_ProductoPresentacion { get; set; }
        public int Imp_Prd_Largo { get; set; }
        public string Imp_Prd_SKU { get; set; }
    }
}
