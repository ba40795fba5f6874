/*
 * Imports reference, invoice and arrival-date rows from an uploaded workbook in a single
 * transaction. The file name is first registered with sp_FHL_Referencia_ArchivoProcesado and the
 * headers are validated. Each row is then sent to sp_FHL_Imp_Referencia, and
 * sp_FHL_Imp_Referencia_Procesa runs only if every row succeeded. Messages are written into a
 * "log_" copy of the workbook in a dated folder.
 */
using System;
using System.IO;
using System.Web;

using FlexCel.XlsAdapter;

/// <summary>
/// Descripción breve de clsFHL_Imp_Referencia
/// </summary>
public class clsFHL_Imp_Referencia : clsMELVIFEN_ClaseBase_Importacion
{
    /// <summary>
    /// Set to 1 just before validaColumnas runs.
    /// </summary>
    public int lineaCabecera { get; set; }

    public clsFHL_Imp_Referencia()
    {
    }

    public Boolean CargaImpReferencia_FH_Prirorix()
    {
        lineaInicial = 2;
        Boolean promesaCumplida = true;

        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            // The default folder is built per database and by year, month and day under c:\tmp,
            // and only when no folder was supplied.
            carpetaGuardaArchivo = @"c:\tmp\" + BaseDeDatos.Trim() + @"\FHL_Imp_Referencia\" + DateTime.Now.ToString("yyyy") + @"\" + DateTime.Now.ToString("MM") + @"\" + DateTime.Now.ToString("dd") + @"\";
        }

        this.creaRuta();

        // Each entry pairs a header text with a stored procedure parameter and a data type. The
        // first entry has an empty header and parameter.
        colExcel[] colNeeded = new colExcel[]
        {
            new colExcel("", "", tipoDeDatos.tString),
            new colExcel("Referencia/Delivery", "@Imr_Referencia", tipoDeDatos.tString),
            new colExcel("Factura", "@Imr_Factura", tipoDeDatos.tString),
            new colExcel("Fecha Llegada Al Almacén", "@Imr_FechaLlegadaAlAlmacen", tipoDeDatos.tDateTime)
        };

        // With four colNeeded entries, the message column is 6.
        this.columnaEcribirError = colNeeded.Length + 2;

        this.fileName = Path.GetFileName(this.fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + this.fileName.Trim();
        FlexCel.XlsAdapter.XlsFile flxPartidas = new FlexCel.XlsAdapter.XlsFile(true);
        
        if (this.fuFile.HasFile)
        {
            this.BeginTransaction();

            // Single quotes in the file name are doubled to keep the SQL literal intact. An empty
            // name is sent as NULL.
            Sentencia  = "EXEC sp_FHL_Referencia_ArchivoProcesado @Imr_ArchivoExcel = " + ((this.fileName != null && this.fileName.Trim().Length > 0) ? "'" + this.fileName.Trim().Replace("'", "''") + "'" : "NULL");

            if (!this.ExecConResultadoStd()) {
                Rollback();
                // On this failure the upload is saved directly as the log copy, so the row 1
                // message lands on the original sheet.
                fuFile.SaveAs(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
                flxPartidas.Open(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
                flxPartidas.SetCellValue(1, columnaEcribirError, this.MensajeDeResultado);
                flxPartidas.Save(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
                return false;
            }

            this.fuFile.SaveAs(rutaGuardaArchivo);
            flxPartidas = new FlexCel.XlsAdapter.XlsFile(true);
            flxPartidas.Open(rutaGuardaArchivo);

            lineaCabecera = 1;

            String nombresReportados;
            if (!this.validaColumnas(flxPartidas, colNeeded, out nombresReportados))
            {
                Rollback();
                this.generaResultado(1, nombresReportados);
                return false;
            }

            // Reading starts at lineaInicial (2) and stops at the first row whose column 1 is
            // empty, even if rows follow it.
            for (int iRow = this.lineaInicial; iRow <= flxPartidas.RowCount; iRow++)
            {
                
                if (flxPartidas.GetCellValue(iRow, 1) == null || flxPartidas.GetCellValue(iRow, 1).ToString().Trim().Length == 0)
                {
                    break;
                }
                
                this.Sentencia =  "EXEC sp_FHL_Imp_Referencia " +
                    this.generaParametros(flxPartidas, colNeeded ,iRow);
                
                // An unchanged statement means generaParametros produced nothing for the row. The
                // row is reported, promesaCumplida is set false, and the loop continues.
                if (this.Sentencia == "EXEC sp_FHL_Imp_Referencia ")
                {
                    this.generaResultado(1, "No hay datos que procesar.");
                    promesaCumplida = false;
                }
                else
                {
                    this.Sentencia += ",@ID_PersonaUsuario = " + ID_PersonaUsuario;
                    this.Sentencia += ",@Imr_ArchivoExcel = '" + this.fileName.Trim().Replace("'", "''") + "'";
                    this.Sentencia += ",@Imr_LineaExcel = " + iRow;
                    
                    // The procedure's message is written beside the row whether it succeeded or
                    // failed, so the log shows every row's result.
                    if (this.ExecConResultadoStd())
                    {
                        flxPartidas.SetCellValue(iRow, this.columnaEcribirError, this.MensajeDeResultado);
                    }
                    else
                    {
                        flxPartidas.SetCellValue(iRow, this.columnaEcribirError, this.MensajeDeResultado);
                        this.generaResultado(1, "Error al procesar la linea " + iRow.ToString() + " del archivo '" + this.fileName.Trim() + "': " + this.MensajeDeResultado);
                        this.generaResultado(1, this.MensajeDeResultado);
                        promesaCumplida = false;
                    }                    
                }
            }

            // A single failed row rolls back every row in the file.
            if (!promesaCumplida)
            {
                this.Rollback();
                flxPartidas.Save(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
                return false;
            }

            this.Sentencia = "EXEC sp_FHL_Imp_Referencia_Procesa " + 
                "@Imr_ArchivoExcel = '" + this.fileName.ToString().Trim().Replace("'", "''") + 
                "',@ID_PersonaUsuario = " + ID_PersonaUsuario;

            // Per-row results keyed by Imr_LineaExcel and Imr_Consumo are written back to the
            // sheet on both the failure and the success path.
            if (!this.ExecConResultadoStd())
            {
                this.Rollback();
                this.escribeErroresPorLinea("Imr_LineaExcel", "Imr_Consumo", flxPartidas);
                flxPartidas.SetCellValue(1, columnaEcribirError, this.MensajeDeResultado);
                flxPartidas.Save(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
                return false;
            }

            // Commit runs before the results are written, so an error while saving the log does
            // not undo the import.
            this.Commit();
            this.escribeErroresPorLinea("Imr_LineaExcel", "Imr_Consumo", flxPartidas);
            flxPartidas.SetCellValue(1, columnaEcribirError, this.MensajeDeResultado);
            flxPartidas.Save(carpetaGuardaArchivo + @"log_" + this.fileName.Trim());
            return true;
        }
        else
        {
            this.generaResultado(1, "No hay ningún archivo para procesar.");
            return false;
        }
    }
}
