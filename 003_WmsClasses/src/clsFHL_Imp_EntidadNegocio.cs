/*
 * Imports business entities and their addresses from an uploaded Excel workbook inside one
 * database transaction. ImportarEntidadNegocioExcel saves the upload and registers the file
 * through sp_FHL_Imp_EntidadNegocio with @Tipo = 1. It then checks the header cell and hands the
 * sheet to ImportarEntidadNegocioTemporal, which sends each data row with @Tipo = 2. Finally
 * ExportarEntidadesProductivo runs @Tipo = 4 for the same file name. The steps share the inherited
 * Sentencia statement and result message, plus NombreArchivo and the upload control fuLent. Commit
 * happens only when every step succeeds; other outcomes roll back, and all but a failed final step
 * or a missing file also save a log_ copy of the workbook with status text in column 43.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.XlsAdapter;

/// <summary>
/// Holds the upload, folder and file name shared by the import steps; the statement, result message
/// and transaction calls it uses are inherited from clsFHL_ClaseBase.
/// </summary>
public class clsFHL_Imp_EntidadNegocio:clsFHL_ClaseBase
{
    #region Parámetros

    /// <summary>
    /// Folder where the upload is saved and reopened. Several paths below hard-code c:\tmp\ instead
    /// of reading this field, so the two only agree while it keeps this value.
    /// </summary>
    public string savePath = @"c:\tmp\";
    public string Server_MapPath { get; set; }
    /// <summary>
    /// Upload control read by every step without a null check, so it must be assigned before
    /// ImportarEntidadNegocioExcel runs.
    /// </summary>
    public AjaxControlToolkit.AsyncFileUpload fuLent { get; set; }    
    public DataSet ds { get; set; }
    public System.Web.UI.Page oPagina { get; set; }

    public string Almacen { get; set; }    
    public string ServidorPro { get; set; }
    public string NombreArchivo { get; set; }

    #endregion

    #region Constructores

    public clsFHL_Imp_EntidadNegocio() { }

    #endregion    

    #region Clases

    /// <summary>
    /// One sheet row: the entity columns plus a single address in oDireccion. It derives from the
    /// outer class, so each row object also carries the upload and page properties, which this code
    /// leaves unset.
    /// </summary>
    public class EntidadNegocio : clsFHL_Imp_EntidadNegocio
    {        
        public string ID_EntidadNegocio = string.Empty;
        public string ID_EntidadNegocioGrupo = string.Empty;
        public string ID_EntidadNegocioTipo = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string Ene_Referencia = string.Empty;
        public string Ene_RazonSocial = string.Empty;
        public string Ene_FechaRegistro = string.Empty;
        public string Ene_RFC = string.Empty;

        /// <summary>
        /// Created with the object so the import can assign address fields without a null check.
        /// </summary>
        public EntidadNegocioDireccion oDireccion = new EntidadNegocioDireccion();
        public List<EntidadNegocioDireccion> lstDirecciones = new List<EntidadNegocioDireccion>();
        
    }
    /// <summary>
    /// Address columns of one row. Every field is text and starts empty, so a blank cell and an
    /// unset field look the same.
    /// </summary>
    public class EntidadNegocioDireccion
    {
        public string ID_EntidadNegocio = string.Empty;        
        public string ID_EntidadNegocioDireccion = string.Empty;
        public string ID_EntidadNegocioPartner = string.Empty;
        public string ID_EntidadNegocioPartnerDireccion = string.Empty;
        public string ID_Estatus = string.Empty;
        public string ID_Zona = string.Empty;
        public string ID_Pais = string.Empty;
        public string ID_Estado = string.Empty;
        public string ID_DelegacionMunicipio = string.Empty;
        public string ID_Colonia = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string End_FechaRegistro = string.Empty;
        public string End_Confirmado = string.Empty;
        public string End_Pais = string.Empty;
        public string End_Estado = string.Empty;
        public string End_Ciudad = string.Empty;
        public string End_Colonia = string.Empty;
        public string End_Calle = string.Empty;
        public string End_Numero = string.Empty;
        public string End_CP = string.Empty;
        public string End_Telefono = string.Empty;
        public string End_Telefono2 = string.Empty;
        public string End_Telefono3 = string.Empty;
        public string End_NoCelular = string.Empty;
        public string End_Fax = string.Empty;
        public string End_Contacto = string.Empty;
        public string End_Contacto2 = string.Empty;
        public string End_Contacto3 = string.Empty;
        public string End_ContactoTerciado = string.Empty;
        public string End_Email = string.Empty;
        public string End_ForaneoLocal = string.Empty;
        public string End_Referencia = string.Empty;
        public string End_Area = string.Empty;
        public string End_ZonaCliente = string.Empty;                
        public string End_InstruccionesEntrega = string.Empty;

    }

    #endregion
    
    #region Importar Datos a estructuras temporales

    private bool ImportarEntidadNegocioTemporal(XlsFile flxlPartidas)
    {
        bool lbResult = true;
        
        // Adding 1 to RowCount includes the last used row; row 1 is the header and is skipped.
        for (int i = 2; i < flxlPartidas.RowCount + 1; i++)
        {
            EntidadNegocio oPartida = new EntidadNegocio();
            // Read per row from the session; a missing Id_Persona throws, which the caller's catch
            // turns into a cancellation.
            oPartida.ID_PersonaUsuario = System.Web.HttpContext.Current.Session["Id_Persona"].ToString();                        
            NombreArchivo = fuLent.FileName;
            // Empty cells become empty strings; any other value is stored as its ToString text, so
            // numeric cells arrive in their default text form.
            oPartida.ID_EntidadNegocio = flxlPartidas.GetCellValue(i, 1) != null ? flxlPartidas.GetCellValue(i, 1).ToString() : "";
            oPartida.ID_EntidadNegocioGrupo = flxlPartidas.GetCellValue(i, 2) != null ? flxlPartidas.GetCellValue(i, 2).ToString() : "";
            oPartida.ID_EntidadNegocioTipo = flxlPartidas.GetCellValue(i, 3) != null ? flxlPartidas.GetCellValue(i, 3).ToString() : "";
            oPartida.Ene_Referencia = (flxlPartidas.GetCellValue(i,4) != null ? flxlPartidas.GetCellValue(i,4).ToString() : "");
            oPartida.Ene_RazonSocial = (flxlPartidas.GetCellValue(i,5) != null ? flxlPartidas.GetCellValue(i,5).ToString() : "");
            oPartida.Ene_RFC = (flxlPartidas.GetCellValue(i,6) != null ? flxlPartidas.GetCellValue(i,6).ToString() : "");

            oPartida.oDireccion.ID_EntidadNegocio = flxlPartidas.GetCellValue(i,7) != null ? flxlPartidas.GetCellValue(i,7).ToString() : "";
            oPartida.oDireccion.ID_EntidadNegocioDireccion = flxlPartidas.GetCellValue(i,8) != null ? flxlPartidas.GetCellValue(i,8).ToString() : "";
            oPartida.oDireccion.ID_EntidadNegocioPartner = flxlPartidas.GetCellValue(i,9) != null ? flxlPartidas.GetCellValue(i,9).ToString() : "";
            oPartida.oDireccion.ID_EntidadNegocioPartnerDireccion = flxlPartidas.GetCellValue(i,10) != null ? flxlPartidas.GetCellValue(i,10).ToString() : "";
            oPartida.oDireccion.ID_Estatus = (flxlPartidas.GetCellValue(i, 11) != null ? flxlPartidas.GetCellValue(i, 11).ToString() : "");
            oPartida.oDireccion.ID_Zona = (flxlPartidas.GetCellValue(i, 12) != null ? flxlPartidas.GetCellValue(i, 12).ToString() : "");
            oPartida.oDireccion.ID_Pais = (flxlPartidas.GetCellValue(i, 13) != null ? flxlPartidas.GetCellValue(i, 13).ToString() : "");
            oPartida.oDireccion.ID_Estado =  (flxlPartidas.GetCellValue(i, 14) != null ? flxlPartidas.GetCellValue(i, 14).ToString() : "");
            oPartida.oDireccion.ID_DelegacionMunicipio = flxlPartidas.GetCellValue(i, 15) != null ? flxlPartidas.GetCellValue(i, 15).ToString() : "";
            oPartida.oDireccion.ID_Colonia = flxlPartidas.GetCellValue(i, 16) != null ? flxlPartidas.GetCellValue(i, 16).ToString() : "";
            oPartida.oDireccion.End_Confirmado = (flxlPartidas.GetCellValue(i, 17) != null ? flxlPartidas.GetCellValue(i, 17).ToString() : "");
            oPartida.oDireccion.End_Pais = flxlPartidas.GetCellValue(i, 18) != null ? flxlPartidas.GetCellValue(i, 18).ToString() : "";
            oPartida.oDireccion.End_Estado = flxlPartidas.GetCellValue(i, 19) != null ? flxlPartidas.GetCellValue(i, 19).ToString() : "";

            oPartida.oDireccion.End_Ciudad = flxlPartidas.GetCellValue(i, 20) != null ? flxlPartidas.GetCellValue(i, 20).ToString() : "";
            oPartida.oDireccion.End_Colonia = flxlPartidas.GetCellValue(i, 21) != null ? flxlPartidas.GetCellValue(i, 21).ToString() : "";

            oPartida.oDireccion.End_Calle = (flxlPartidas.GetCellValue(i, 22) != null ? flxlPartidas.GetCellValue(i, 22).ToString() : "");
            oPartida.oDireccion.End_Numero = (flxlPartidas.GetCellValue(i, 23) != null ? flxlPartidas.GetCellValue(i, 23).ToString() : "");
            oPartida.oDireccion.End_CP = flxlPartidas.GetCellValue(i, 24) != null ? flxlPartidas.GetCellValue(i, 24).ToString() : "";
            oPartida.oDireccion.End_Telefono = flxlPartidas.GetCellValue(i, 25) != null ? flxlPartidas.GetCellValue(i, 25).ToString() : "";
            oPartida.oDireccion.End_Telefono2 = flxlPartidas.GetCellValue(i, 26) != null ? flxlPartidas.GetCellValue(i, 26).ToString() : "";
            oPartida.oDireccion.End_Telefono3 = flxlPartidas.GetCellValue(i, 27) != null ? flxlPartidas.GetCellValue(i, 27).ToString() : "";
            oPartida.oDireccion.End_NoCelular = (flxlPartidas.GetCellValue(i, 28) != null ? flxlPartidas.GetCellValue(i, 28).ToString() : "");
            oPartida.oDireccion.End_Fax = (flxlPartidas.GetCellValue(i, 29) != null ? flxlPartidas.GetCellValue(i, 29).ToString() : "");

            oPartida.oDireccion.End_Contacto = flxlPartidas.GetCellValue(i, 30) != null ? flxlPartidas.GetCellValue(i, 30).ToString() : "";
            oPartida.oDireccion.End_Contacto2 = flxlPartidas.GetCellValue(i, 31) != null ? flxlPartidas.GetCellValue(i, 31).ToString() : "";
            oPartida.oDireccion.End_Contacto3 = flxlPartidas.GetCellValue(i, 32) != null ? flxlPartidas.GetCellValue(i, 32).ToString() : "";
            oPartida.oDireccion.End_ContactoTerciado = (flxlPartidas.GetCellValue(i, 33) != null ? flxlPartidas.GetCellValue(i, 33).ToString() : "");
            oPartida.oDireccion.End_Email = (flxlPartidas.GetCellValue(i, 34) != null ? flxlPartidas.GetCellValue(i, 34).ToString() : "");
            oPartida.oDireccion.End_ForaneoLocal = flxlPartidas.GetCellValue(i, 35) != null ? flxlPartidas.GetCellValue(i, 35).ToString() : "";
            oPartida.oDireccion.End_Referencia = flxlPartidas.GetCellValue(i, 36) != null ? flxlPartidas.GetCellValue(i, 36).ToString() : "";
            oPartida.oDireccion.End_Area = flxlPartidas.GetCellValue(i, 37) != null ? flxlPartidas.GetCellValue(i, 37).ToString() : "";
            oPartida.oDireccion.End_ZonaCliente = (flxlPartidas.GetCellValue(i, 38) != null ? flxlPartidas.GetCellValue(i, 38).ToString() : "");

            oPartida.oDireccion.End_InstruccionesEntrega = (flxlPartidas.GetCellValue(i, 39) != null ? flxlPartidas.GetCellValue(i, 39).ToString() : "");
            

            // Statement text is built by concatenation, one ValidaParametro piece per column, and
            // @ImpP_LineaExcel carries the sheet row number i. It is built even for rows that are
            // then skipped, so Sentencia always holds the latest row's text.
            Sentencia = "exec sp_FHL_Imp_EntidadNegocio @Tipo = 2 " +
                        ValidaParametro(",@ID_Imp_EntidadNegocio", oPartida.ID_EntidadNegocio, true) +

                        ValidaParametro(",@ID_Imp_EntidadNegocioTipo", oPartida.ID_EntidadNegocioTipo, true) +
                        ValidaParametro(",@ID_PersonaUsuario", oPartida.ID_PersonaUsuario, false) +
                        ValidaParametro(",@Imp_Ene_Referencia", oPartida.Ene_Referencia, true) +
                        ValidaParametro(",@Imp_Ene_RazonSocial", oPartida.Ene_RazonSocial, true) +
                        ValidaParametro(",@Imp_Ene_RFC", oPartida.Ene_RFC, true) +
                        ValidaParametro(",@Imp_Ene_Archivo", NombreArchivo, true) +
                        ValidaParametro(",@ImpP_LineaExcel", i.ToString(), false)

                       + ValidaParametro(",@Imp_ID_EntidadNegocioDireccion", oPartida.oDireccion.ID_EntidadNegocioDireccion, false)
                       + ValidaParametro(",@Imp_ID_EntidadNegocioPartner", oPartida.oDireccion.ID_EntidadNegocioPartner, false)
                       + ValidaParametro(",@Imp_ID_EntidadNegocioPartnerDireccion", oPartida.oDireccion.ID_EntidadNegocioPartnerDireccion, false)
                       + ValidaParametro(",@Imp_ID_Estatus", oPartida.oDireccion.ID_Estatus, false)
                       + ValidaParametro(",@Imp_ID_Zona", oPartida.oDireccion.ID_Zona, false)
                       + ValidaParametro(",@Imp_ID_Pais", oPartida.oDireccion.ID_Pais, true)
                       + ValidaParametro(",@Imp_ID_Estado", oPartida.oDireccion.ID_Estado, false)
                       + ValidaParametro(",@Imp_ID_DelegacionMunicipio", oPartida.oDireccion.ID_DelegacionMunicipio, false)
                       + ValidaParametro(",@Imp_ID_Colonia", oPartida.oDireccion.ID_Colonia, false)
                       + ValidaParametro(",@Imp_ID_PersonaUsuario", oPartida.ID_PersonaUsuario, false)
                       + ValidaParametro(",@Imp_End_Confirmado", oPartida.oDireccion.End_Confirmado, false)
                       + ValidaParametro(",@Imp_End_Pais", oPartida.oDireccion.End_Pais, true)
                       + ValidaParametro(",@Imp_End_Estado", oPartida.oDireccion.End_Estado, true)
                       + ValidaParametro(",@Imp_End_Ciudad", oPartida.oDireccion.End_Ciudad, true)
                       + ValidaParametro(",@Imp_End_Colonia", oPartida.oDireccion.End_Colonia, true)
                       + ValidaParametro(",@Imp_End_Calle", oPartida.oDireccion.End_Calle, true)
                       + ValidaParametro(",@Imp_End_Numero", oPartida.oDireccion.End_Numero, true)
                       + ValidaParametro(",@Imp_End_CP", oPartida.oDireccion.End_CP, true)
                       + ValidaParametro(",@Imp_End_Telefono", oPartida.oDireccion.End_Telefono, true)
                       + ValidaParametro(",@Imp_End_Telefono2", oPartida.oDireccion.End_Telefono2, true)
                       + ValidaParametro(",@Imp_End_Telefono3", oPartida.oDireccion.End_Telefono3, true)
                       + ValidaParametro(",@Imp_End_NoCelular", oPartida.oDireccion.End_NoCelular, true)
                       + ValidaParametro(",@Imp_End_Fax", oPartida.oDireccion.End_Fax, true)
                       + ValidaParametro(",@Imp_End_Contacto", oPartida.oDireccion.End_Contacto, true)
                       + ValidaParametro(",@Imp_End_Contacto2", oPartida.oDireccion.End_Contacto2, true)
                       + ValidaParametro(",@Imp_End_Contacto3", oPartida.oDireccion.End_Contacto3, true)
                       + ValidaParametro(",@Imp_End_ContactoTerciado", oPartida.oDireccion.End_ContactoTerciado, true)
                       + ValidaParametro(",@Imp_End_Email", oPartida.oDireccion.End_Email, true)
                       + ValidaParametro(",@Imp_End_ForaneoLocal", oPartida.oDireccion.End_ForaneoLocal, false)
                       + ValidaParametro(",@Imp_End_Referencia", oPartida.oDireccion.End_Referencia, true)
                       + ValidaParametro(",@Imp_End_Area", oPartida.oDireccion.End_Area, true)
                       + ValidaParametro(",@Imp_End_ZonaCliente", oPartida.oDireccion.End_ZonaCliente, true)
                       + ValidaParametro(",@Imp_End_InstruccionesEntrega", oPartida.oDireccion.End_InstruccionesEntrega, true)
                       ;
            
            // Both reference and business name must be non-empty for the row to be sent; skipped
            // rows leave lbResult unchanged.
            if (oPartida.Ene_Referencia != string.Empty && oPartida.Ene_RazonSocial != string.Empty)
            {
                
                if (ExecConResultadoStd())
                    flxlPartidas.SetCellValue(i, 43, "Datos Procesados");
                else
                {
                    // The procedure's message is written beside the row and lbResult is cleared,
                    // but the loop goes on to the remaining rows.
                    flxlPartidas.SetCellValue(i, 43, MensajeDeResultado);
                lbResult = false;
                }

            }

        }
        
        return lbResult;
    }
    /// <summary>
    /// Importar las Entidades del Programa.
    /// </summary>
    public bool ImportarEntidadNegocioExcel()
    {        
        // Read before the try, so a missing sBase session value throws to the caller before any
        // transaction starts.
        BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();

        // Each branch of the try below either commits once or rolls back, directly or through
        // CancelaImportacion.
        BeginTransaction();
        // The true argument lets Save overwrite an existing log_ file of the same name.
        XlsFile flxlPartidas = new XlsFile(true);
        
        try
        {
            // Without a file the transaction is rolled back and false returned, with no log
            // written.
            if (fuLent.HasFile)
            {
                // NombreArchivoLocal strips any directory part, so the saved copy sits directly in
                // savePath.
                fuLent.SaveAs(savePath + NombreArchivoLocal());
                flxlPartidas.Open((savePath + NombreArchivoLocal()));

                // @Tipo = 1 registers the trimmed file name first; if it fails, the procedure's
                // message is logged and the import cancelled.
                Sentencia = "exec sp_FHL_Imp_EntidadNegocio @Tipo = 1"
                        + ValidaParametro(",@Imp_Ene_Archivo", fuLent.FileName.ToString().Trim(), true);

                if (ExecConResultadoStd())
                {
                    // Reloads the saved workbook from the hard-coded folder before the header
                    // check.
                    flxlPartidas.Open(@"c:\tmp\" + NombreArchivoLocal());
                    // Cell A1 must read exactly ID_EntidadNegocio. An empty A1 makes ToString
                    // throw, which the catch handles as a cancellation.
                    if (flxlPartidas.GetCellValue(1, 1).ToString() != "ID_EntidadNegocio")
                        CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)");
                    else
                        if (ImportarEntidadNegocioTemporal(flxlPartidas))
                        {
                            // Reached only when every sent row succeeded; the @Tipo = 4 step runs
                            // inside the same transaction.
                            if (ExportarEntidadesProductivo())
                            {
                                // The summary goes in row 1, column 43, the status column of the
                                // header row, and the log is saved before Commit.
                                flxlPartidas.SetCellValue(1, 43, "Se generaron las Entidades");
                                flxlPartidas.Save(@"c:\tmp\log_" + NombreArchivoLocal());
                                Commit();
                                return true;
                            }
                            else
                            {
                                // A failed @Tipo = 4 rolls back without saving a log, so the
                                // per-row statuses written in memory are not kept on disk.
                                Rollback();
                                return false;
                            }
                        }
                        else
                        {                         
                            // Rows already marked with a status keep it in the saved log even
                            // though the transaction is rolled back.
                            flxlPartidas.SetCellValue(1, 43, "No se generaron las Entidades");
                            flxlPartidas.Save(@"c:\tmp\log_" + NombreArchivoLocal());
                            Rollback();
                        }

                }
                else
                    CancelaImportacion(flxlPartidas, MensajeDeResultado);

            }
            else
                Rollback();
        }
        catch (Exception exc)
        {
            // Any exception inside the try, including one raised while reading a row, ends here
            // with its message logged; the method then returns false.
            CancelaImportacion(flxlPartidas, exc.Message);            
        }

        // Every path that does not commit falls through to false.
        return false;
    }
    #endregion

    #region Exportar Datos de Estructura Temporal a Estructuras Productivas

    public bool ExportarEntidadesProductivo()
    {

        Sentencia = "exec sp_FHL_Imp_EntidadNegocio @Tipo = 4 " 
                    + ValidaParametro(",@Imp_Ene_Archivo", NombreArchivo, true);

        if (ExecConResultadoStd())
            return true;
        else
            return false;
    }
    #endregion

    #region Utilerías
    
    /// <summary>
    /// Rolls back, then reopens the saved upload, which replaces any statuses already written in
    /// memory. It records the error text in row 1, column 43 and the last built statement in column
    /// 44 before saving the log_ copy. Its false result is ignored by the callers.
    /// </summary>
    private   bool CancelaImportacion(XlsFile flxlPartidas, string TextoError)
    {
        Rollback();

        flxlPartidas.Open(savePath  + NombreArchivoLocal());
        flxlPartidas.SetCellValue(1, 43, TextoError);
        // Sentencia holds the most recently assigned statement: the @Tipo = 1 call, or the latest
        // row's statement even if that row was skipped.
        flxlPartidas.SetCellValue(1, 44, Sentencia.ToString());

        flxlPartidas.Save(@"c:\tmp\log_" + NombreArchivoLocal());
        return false;
    }    

    /// <summary>
    /// A browser that sends C:\Docs\lista.xlsx yields lista.xlsx; a plain file name is returned
    /// unchanged.
    /// </summary>
    private string NombreArchivoLocal()
    {
        return System.IO.Path.GetFileName(fuLent.FileName);
    }

    #endregion
}
