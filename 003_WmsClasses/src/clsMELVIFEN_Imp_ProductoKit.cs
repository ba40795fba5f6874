/*
 * Imports kit product rows from an uploaded Excel workbook into SQL Server inside one transaction.
 * The file name is first registered with a stored procedure. The upload is then saved to a working
 * folder, opened with FlexCel and has its header checked against the column map. Each data row
 * then goes to a second procedure, whose message is written into an extra result column, and a
 * final procedure builds the kits from the staged rows. Results are saved as a "log_" copy of the
 * workbook, and most failures roll back and return false.
 */
using System;
using System.Data.SqlClient;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using AjaxControlToolkit;
using System.Web.UI;
using System.IO;

public class clsMELVIFEN_Imp_ProductoKit : clsMELVIFEN_ClaseBase_Importacion
{

    #region "Metodos"

    /// <summary>
    /// Metodo para importar Productos Kit
    /// </summary>
    /// <returns>true si no encuentra errores, en caso contrario, false.</returns>
    public bool ImportaProductoKit(AjaxControlToolkit.AsyncFileUpload fuFile)
    {
        int i = 0;
        // Row 1 holds the headers, so data rows start at row 2.
        lineaInicial = 2;

        #region "Carpeta de salida"

        // With no configured folder, the default is c:\tmp\<database>\ProductoKitImportacion\. The
        // trailing separator matters because file names are appended directly to this path.
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = "c:" + Path.DirectorySeparatorChar +
                                   "tmp" + Path.DirectorySeparatorChar +
                                   BaseDeDatos.Trim() + Path.DirectorySeparatorChar +
                                   "ProductoKitImportacion" + Path.DirectorySeparatorChar;
        }

        try
        {
            if (!Directory.Exists(carpetaGuardaArchivo))
                Directory.CreateDirectory(carpetaGuardaArchivo);
        }
        catch (Exception ex)
        {
            // No transaction has been opened yet, so returning false is enough here.
            generaResultado(1, "No fue posible crear o comprobar la existencia de la carpeta de salida '" + carpetaGuardaArchivo + "'. " + ex.Message);
            return false;
        }

        #endregion

        #region "Mapeo de columnas"

        // The empty first entry makes this array six long. That length sets the result column used
        // below.
        colExcel[] ColumnasExcel = 
        {
            new colExcel("", "",  tipoDeDatos.tString),
            ///Nombre Almacen
            new colExcel("Nombre Almacen", "@ImpPk_NombreAlmacen", tipoDeDatos.tString),
            ///Nombre Maleta 
            new colExcel("Nombre Maleta", "@ImpPk_NombreMaleta", tipoDeDatos.tString),          
            ///Nombre Bulto
            new colExcel("Nombre Bulto", "@ImpPk_NombreBulto", tipoDeDatos.tString),
            ///Clave del Producto
            new colExcel("Clave Producto", "@ImpPk_ClaveProducto", tipoDeDatos.tString),   
            ///Cantidad
            new colExcel("Cantidad", "@ImpPk_Cantidad", tipoDeDatos.tInt)           
        };

        #endregion

        #region "Inicialización de variables"

        // With six map entries, result messages go into column 6 of each row, right after the five
        // mapped columns.
        columnaEcribirError = ColumnasExcel.Length;
        fileName = Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

        #endregion

        // This object is created before the upload check so the registration-failure branch can
        // open the log copy into it.
        FlexCel.XlsAdapter.XlsFile Excel1 = new FlexCel.XlsAdapter.XlsFile(true);

        if (fuFile.HasFile == true)
        {
            //Inicio la transaccion
            if (!this.BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            }

            // This registers the upload by name before any row is processed. An empty name is sent
            // as SQL NULL.
            Sentencia = "EXEC sp_MELVIFEN_ImpProductoKit_ArchivoProcesado " +
                        "@ImpPk_Archivo = " + (fileName != null && fileName.Trim().Length > 0 ? "'" + EscapaSql(fileName.Trim()) + "'" : "NULL");

            if (!this.ExecConResultadoStd())
            {
                // The raw upload is saved as the log copy, with the server message in row 1. The
                // user gets feedback even though no row was processed.
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                Excel1.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                Excel1.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                Excel1.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                this.Rollback();
                return false;
            }

            //Guardo el archivo
            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);

                // A fresh XlsFile replaces the earlier one before opening the saved copy.
                Excel1 = new FlexCel.XlsAdapter.XlsFile(true);
                Excel1.Open(rutaGuardaArchivo);
            }
            catch
            {
                // Rolling back before rethrowing keeps the transaction from being left open.
                this.Rollback();
                throw;
            }

            //Se valida el encabezado.
            string strMensaje;

            if (!this.validaColumnas(Excel1, ColumnasExcel, out strMensaje))
            {
                this.Rollback();
                this.generaResultado(1, strMensaje);
                return false;
            }

            // The loop stops at the first row whose column 1 is empty. For example, with rows 2–4
            // filled and row 5 blank, only rows 2, 3 and 4 are sent, and anything after the gap is
            // ignored.
            for (i = lineaInicial; i <= Excel1.RowCount; i++)
            {
                if (Excel1.GetCellValue(i, 1) == null || Excel1.GetCellValue(i, 1).ToString().Trim().Length == 0)
                    break;

                Sentencia = "EXEC sp_MELVIFEN_ImpProductoKit " + this.generaParametros(Excel1, ColumnasExcel, i);

                // If generaParametros added nothing, the statement is still just the procedure
                // prefix.
                if (Sentencia == "EXEC sp_MELVIFEN_ImpProductoKit ")
                {
                    this.Rollback();
                    this.generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();

                Sentencia += ", @ImpPk_Archivo = '" + EscapaSql(fileName.Trim()) + "'";
                Sentencia += ", @ImpPk_LineaExcel = " + i.ToString();

                // Success messages are written into the result column as well, so the log shows
                // every processed row.
                if (this.ExecConResultadoStd())
                    Excel1.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                else
                {
                    // The log keeps the messages of earlier rows plus this failing one. The
                    // rollback means none of those rows persist.
                    Excel1.SetCellValue(i, columnaEcribirError, MensajeDeResultado);
                    Excel1.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    generaResultado(1, "Error al procesar la linea " + i.ToString() + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    this.Rollback();
                    return false;
                }
            }

            // This runs once, after every row has been staged under the same file name.
            Sentencia = "EXEC sp_MELVIFEN_GeneraImpProductoKit " +
                        "@ImpPk_Archivo = '" + EscapaSql(fileName.Trim()) + "'," +
                        "@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() ;

            if (!this.ExecConResultadoStd())
            {
                this.Rollback();
                // Per-line messages are written into the workbook using the line and message
                // column names. Row 1 then gets the overall message.
                this.escribeErroresPorLinea("ImpPk_LineaExcel", "ImpPk_Consumo", Excel1);
                Excel1.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                Excel1.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return false;
            }


            // The commit comes before the log is written, so a failure while saving the log cannot
            // undo the import.
            this.Commit();
            this.escribeErroresPorLinea("ImpPk_LineaExcel", "ImpPk_Consumo", Excel1);
            Excel1.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
            Excel1.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
            return true;
        }
        else
        {
            this.generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }

    }

    private static string EscapaSql(string valor)
    {
        // Single quotes are doubled for SQL literals; for example, Kit's.xlsx becomes Kit''s.xlsx.
        // A null value is returned unchanged.
        return valor == null ? valor : valor.Replace("'", "''");
    }

    #endregion

}
