/*
 * Imports a sheet of bulto rows through sp_MELVIFEN_Imp_Bultos in three steps that share one
 * transaction from the base class. ImportarEntidadNegocioExcel runs @Tipo = 3 for the file name
 * and checks header A1, ImportarBultosTemporal runs @Tipo = 1 for each data row, and
 * ExportarBultoProductivo runs @Tipo = 2 for the whole file. Results go into column 5 of the
 * workbook, which is saved as a log_ copy in c:\tmp. A failing step rolls back everything, and
 * CancelaImportacion handles most error paths.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Data;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;

public class clsMELVIFEN_Imp_Bulto : clsFHL_ClaseBase
{
    public String savePath = "c:\\tmp\\";

    public string Server_MapPath { get; set; }
    public AsyncFileUpload fuLent { get; set; }
    public DataSet ds { get; set; }
    public Page oPagina { get; set; }
    
    public string Almacen { get; set; }
    public string ServidorPro { get; set; }
    public string NombreArchivo {get;set;}


    /// <summary>
    /// Holds one sheet row as strings, with blank cells turned into empty strings.
    /// </summary>
    public class csBulto
    {
        public string ID_Bulto = string.Empty;
        public string Bul_Control = string.Empty;
        public string Bul_Bultos = string.Empty;
        public string ID_PersonaUsuario = string.Empty;
        public string NombreArchivo = string.Empty;
    }

    /// <summary>
    /// Visits rows 2 through RowCount inclusive without stopping at blank rows. A row is sent only
    /// when both control and bultos are filled; other rows are skipped with no note. A failed row
    /// gets MensajeDeResultado in column 5 and makes the result false, but later rows are still
    /// sent.
    /// </summary>
    private bool ImportarBultosTemporal(XlsFile flxlPartidas)
    {
        bool band = true;
        for (int intFila = 2; intFila < flxlPartidas.RowCount + 1; intFila++)
        {
            csBulto clsBulto = new csBulto();

            // NombreArchivo is set here from the raw FileName and is what ExportarBultoProductivo
            // later sends, so that method depends on this loop having run at least once.
            NombreArchivo = fuLent.FileName;

            // A missing Id_Persona session value throws here, and ImportarEntidadNegocioExcel's
            // catch turns that into a cancelled import.
            clsBulto.ID_PersonaUsuario = HttpContext.Current.Session["Id_Persona"].ToString();
            clsBulto.NombreArchivo = NombreArchivo;

            clsBulto.ID_Bulto   = flxlPartidas.GetCellValue(intFila, 1) == null ? "" : flxlPartidas.GetCellValue(intFila, 1).ToString();
            clsBulto.Bul_Control = flxlPartidas.GetCellValue(intFila, 2) == null ? "" : flxlPartidas.GetCellValue(intFila, 2).ToString();
            clsBulto.Bul_Bultos = flxlPartidas.GetCellValue(intFila, 3) == null ? "" : flxlPartidas.GetCellValue(intFila, 3).ToString();


            Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 1 "
                        + ValidaParametro(",@ID_Bulto", clsBulto.ID_Bulto, false)
                        + ValidaParametro(",@ID_PersonaUsuario", clsBulto.ID_PersonaUsuario, false)
                        + ValidaParametro(",@Bul_Control", clsBulto.Bul_Control, true)
                        + ValidaParametro(",@Bul_Bultos", clsBulto.Bul_Bultos, true)
                        + ValidaParametro(",@NombreArchivo", clsBulto.NombreArchivo, true)
                        ;

            if (clsBulto.Bul_Control != string.Empty && clsBulto.Bul_Bultos!= string.Empty)
            {
                if (ExecConResultadoStd())
                    flxlPartidas.SetCellValue(intFila, 5, "Datos Procesados");
                else
                {
                    flxlPartidas.SetCellValue(intFila, 5, MensajeDeResultado);
                    band = false;
                }
            }
        }
        return band;
    }

    public bool ImportarEntidadNegocioExcel()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();

         // The transaction begins before the upload check; every branch below ends in Commit or
         // Rollback, either directly or through CancelaImportacion.
         BeginTransaction();
        XlsFile flxlPartidas = new XlsFile(true);

        try
        {
            if (fuLent.HasFile)
            {
               
                fuLent.SaveAs(savePath + ArchivoSubido());
                flxlPartidas.Open(savePath + ArchivoSubido());

                // @Tipo = 3 runs with the file name before any row is read; if it reports failure,
                // the import is cancelled with its message.
                Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 3"
                          +ValidaParametro(",@NombreArchivo", fuLent.FileName.ToString().Trim(), true);
              
                

                    if (ExecConResultadoStd())
                    {
                        flxlPartidas.Open("c:\\tmp\\" + ArchivoSubido());
                        // Only cell A1 is checked, and it must read exactly No.
                        if (flxlPartidas.GetCellValue(1, 1).ToString() != "No.")
                            CancelaImportacion(flxlPartidas, "Archivo con formato incorrecto (Columna 1)");
                        else
                        {
                           
                            if (ImportarBultosTemporal(flxlPartidas))
                            {
                                if (ExportarBultoProductivo())
                                {
                                    flxlPartidas.SetCellValue(1, 5, "Se registraron los Bultos");
                                    flxlPartidas.Save("c:\\tmp\\log_" + ArchivoSubido());

                                    Commit();
                                    return true;
                                }
                                else
                                {
                                    // An export failure rolls back without writing a log_ copy.
                                    Rollback();
                                    return false;
                                }
                            }
                            else
                            {
                                // After the rollback, control falls through to the final return
                                // false.
                                flxlPartidas.SetCellValue(1, 5, "No se generaron los registros");
                                flxlPartidas.Save("c:\\tmp\\log_" + ArchivoSubido());
                                Rollback();

                            }
                        }
                    }
                else CancelaImportacion(flxlPartidas, MensajeDeResultado);
                   
            }
            else Rollback();

        }
        catch (Exception Mensaje)
        {
            CancelaImportacion(flxlPartidas, Mensaje.Message);

        }

        return false;
    }

    public bool ExportarBultoProductivo()
    {

        Sentencia = "exec sp_MELVIFEN_Imp_Bultos @Tipo = 2 "
                       + ValidaParametro(",@NombreArchivo", NombreArchivo, true)
                 ; 

        if (ExecConResultadoStd())
            return true;
        else
            return false;
    }

    private string ArchivoSubido()
    {
        return System.IO.Path.GetFileName(fuLent.FileName);
    }

    /// <summary>
    /// Reopens the saved upload, so notes already written in memory are lost; the log_ copy holds
    /// only the error in E1 and the last statement text in F1. Callers ignore its return value and
    /// reach their own return false.
    /// </summary>
    private bool CancelaImportacion(XlsFile flxlPartidas, string TextoError)
    {
        Rollback();
        flxlPartidas.Open(savePath + ArchivoSubido());
        flxlPartidas.SetCellValue(1, 5, TextoError);
        flxlPartidas.SetCellValue(1, 6, Sentencia.ToString());
        flxlPartidas.Save("c:\\tmp\\log_" + ArchivoSubido());
        return false;
    }
    
}
