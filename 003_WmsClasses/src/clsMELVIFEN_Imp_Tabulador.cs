/*
 * Imports an uploaded Excel workbook into SQL Server one row at a time inside a single
 * transaction, and writes each row's result message into an extra column of the workbook. Both
 * import methods follow the same order of steps. They pick a default working folder, describe the
 * expected columns in estructuraColumnaExcel and open a transaction. They then run a per-file
 * procedure, save and open the upload, and validate the columns. Finally they call a row procedure
 * for each row until the first blank cell in column 1. After the transaction opens, every failure
 * branch calls Rollback before returning false or rethrowing, and Commit runs only once every row
 * has succeeded. The steps share inherited state (Sentencia, MensajeDeResultado, flxlPartidas,
 * fileName and the folder fields), so each Sentencia is executed before the next one is built.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Web;

public class clsMELVIFEN_Imp_Tabulador : clsMELVIFEN_ClaseBase_Importacion
{
    public clsMELVIFEN_Imp_Tabulador()
    {
    }
    /// <summary>
    /// Returns true only after the whole file is committed and the report settings are placed in
    /// the session. Returns false when there is no file or when any step fails, with the reason
    /// left through generaResultado or MensajeDeResultado.
    /// </summary>
    public bool importaTST_FH_BOSTON(AjaxControlToolkit.AsyncFileUpload fuFile)
    {
        // Row 1 holds the headers, so data reading starts at row 2.
        lineaInicial = 2;
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            // Builds a default folder under the database name when none was set. For example, with
            // BaseDeDatos "X" on Windows this gives c:\tmp\X\SystemToSystem\, ending in a
            // separator so a file name can be appended directly.
            carpetaGuardaArchivo = "c:" + System.IO.Path.DirectorySeparatorChar + "tmp" + System.IO.Path.DirectorySeparatorChar + BaseDeDatos.Trim() + System.IO.Path.DirectorySeparatorChar + "SystemToSystem" + System.IO.Path.DirectorySeparatorChar;
        }
        // No transaction is open yet, so this branch returns without a rollback.
        if (!creaRuta())
        { 
            return false;
        }

        // The entry at index 0 is blank. Each other entry pairs an Excel header with a
        // stored-procedure parameter name, and some also carry the data type to read.
        estructuraColumnaExcel = new colExcel[]{
                                                        new colExcel("",""),
                                                        new colExcel("Clave Producto","@ImpSTS_ClaveProducto"),
                                                        new colExcel("Almacen","@ImpSTS_Almacen"),
                                                        new colExcel("Cantidad","@ImpSTS_Cantidad",tipoDeDatos.tInt)
                                                    };
        // The result column number equals the array length. With four entries here, messages go to
        // column 4.
        columnaEcribirError = estructuraColumnaExcel.Length;
        
        // GetFileName keeps only the name, dropping any directory part sent by the client.
        fileName = System.IO.Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
        flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
        if (fuFile.HasFile)
        {
            if (!BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            }
            // Quotes in the name are doubled for the SQL literal, so O'B.xlsx becomes 'O''B.xlsx'.
            // An empty name is sent as NULL.
            Sentencia = "EXEC sp_MELVIFEN_ImportacionSTS_ArchivoProcesado @ImpSTS_Archivo = " + ((fileName != null && fileName.Trim().Length > 0) ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");

            // When the per-file procedure fails, the upload is saved as a log_ copy with the
            // message in row 1 of the result column. The transaction is then rolled back.
            if (!ExecConResultadoStd())
            {
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                Rollback();
                return false;
            }

            // The workbook is reopened from the saved copy. If saving or opening throws, the
            // transaction is rolled back before the exception propagates.
            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);
                flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);
            }
            catch
            {
                Rollback();
                throw;
            }
            // Stops before any row is sent when the workbook's columns do not match
            // estructuraColumnaExcel.
            if (!validaColumnas())
            {
                Rollback();
                generaResultado(1, errorDeValidacion);
                return false;
            }

            //Inicia importación
            for (int linea = lineaInicial; linea <= flxlPartidas.RowCount; linea++)
            {
                // A blank or missing value in column 1 ends the import, so rows after the first
                // gap are never read.
                if (flxlPartidas.GetCellValue(linea, 1) == null || flxlPartidas.GetCellValue(linea, 1).ToString().Trim().Length == 0)
                {
                    break;//Finaliza la lectura del archivo
                }
                
                Sentencia = "EXEC sp_MELVIFEN_ImportacionSTS " + generaParametros(linea);//Genera los parametros de informacion de la linea del documento

                // If generaParametros returns an empty string, the statement equals the bare
                // prefix. The whole import is then abandoned.
                if (Sentencia == "EXEC sp_MELVIFEN_ImportacionSTS ")
                {
                    Rollback();
                    generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                // The user, file name and Excel row number are appended after the row parameters,
                // so each database row can be traced back to its source line.
                Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia += ", @ImpSTS_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia += ", @ImpSTS_LineaExcel = " + linea.ToString();

                // A successful row still writes MensajeDeResultado into its result cell.
                if (ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    // On a failed row, the message is written to that row and the workbook is
                    // saved as the log_ file. Two results are recorded, the first with line and
                    // file context and the second with the bare message. The transaction is then
                    // rolled back, undoing every earlier row.
                    flxlPartidas.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    generaResultado(1, "Error al procesar la linea " + linea + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    Rollback();
                    return false;
                }

                //Termina importación
            }
            // Reached only after every row from lineaInicial up to the first blank has succeeded.
            Commit();

            // Realiza la carga de datos y la generación del archivo excel
            string lsSentencia = "";
            string lsPlantilla = "";
            string NombreArchivo = "";

            // Informes fills the statement, template and file name through the ref arguments,
            // using the file name as ticket and the "FH_BOSTON" key.
            Wms_Classes.clsFHL_Informes rpt = new Wms_Classes.clsFHL_Informes();
            rpt.ticket = fileName.Trim();
            rpt.Reporte = "SystemToSystem";
            rpt.Informes(ref lsSentencia, ref lsPlantilla, ref NombreArchivo, "FH_BOSTON");

            GeneraRptExcel(lsSentencia, lsPlantilla, NombreArchivo);

            return true;
        }

        // Reached when the upload control holds no file. No transaction was opened, so nothing is
        // rolled back.
        generaResultado(1, "No hay ningún archivo para procesar.");        
        return false;
    }

    /// <summary>
    /// Stores the report statement, template and file name in the current ASP.NET session under
    /// fixed keys. XlsBase is set to an empty string. Requires HttpContext.Current to be available.
    /// </summary>
    private void GeneraRptExcel(string lsSentencia,string lsPlantilla,string NombreArchivo)
    {
        HttpContext.Current.Session.Add("XlsSentencia", lsSentencia);
        HttpContext.Current.Session.Add("XlsPlantilla", lsPlantilla);
        HttpContext.Current.Session.Add("XlsNomArchivo", NombreArchivo);
        HttpContext.Current.Session.Add("XlsBase", "");
    }

    /// <summary>
    /// Follows the same steps as importaTST_FH_BOSTON with a different folder, column layout and
    /// procedures. After the rows, it runs one more procedure in the same transaction and finally
    /// saves the workbook with its messages as the log_ file.
    /// </summary>
    public bool importaTabulador_FH_CLIENTE(AjaxControlToolkit.AsyncFileUpload fuFile)
    {
        lineaInicial = 2;
        if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
        {
            carpetaGuardaArchivo = "c:" + System.IO.Path.DirectorySeparatorChar + "tmp" + System.IO.Path.DirectorySeparatorChar + BaseDeDatos.Trim() + System.IO.Path.DirectorySeparatorChar + "TabuladorImportacion" + System.IO.Path.DirectorySeparatorChar;
        }
        if (!creaRuta())
        { //Si no fue posible crear la ruta, aborta el proceso y retorna false
            return false;
        }
        // There are 26 entries with the blank one at index 0. Numeric columns are tagged tInt or
        // tFloat; the rest carry no type.
        estructuraColumnaExcel = new colExcel[]{
                                                        new colExcel("",""),
                                                        new colExcel("CEDIS","@ImpTab_Cedis"),
                                                        new colExcel("Tipo Servicio","@ImpTab_Tipo_Servicio"),
                                                        new colExcel("Modo de envio","@ImpTab_Modo_envio"),
                                                        new colExcel("Tipo de Mercancía","@ImpTab_Tipo_Mercancía"),
                                                        new colExcel("ID Origen","@ID_EstadoOrigen",tipoDeDatos.tInt),
                                                        new colExcel("Origen","@ImpTab_Origen"),
                                                        new colExcel("ID Destino","@ID_EstadoDestino",tipoDeDatos.tInt),
                                                        new colExcel("Destino","@ImpTab_Destino"),
                                                        new colExcel("Zona","@ImpTab_Zona"),
                                                        new colExcel("Familia Vehiculo","@ImpTab_VehiculoFamilia"),
                                                        new colExcel("Costo Flete Directo","@ImpTab_Flete_Directo_Costo",tipoDeDatos.tFloat),
                                                        new colExcel("# de Personas de maniobras","@ImpTab_Maniobra_Cantidad",tipoDeDatos.tInt),
                                                        new colExcel("Costo x persona de maniobras","@ImpTab_Maniobra_CostoUnitario",tipoDeDatos.tFloat),
                                                        new colExcel("Total a facturar maniobras de servicio directo","@ImpTab_Maniobra_Total",tipoDeDatos.tFloat),
                                                        new colExcel("Unidad de medida","@ImpTab_UnidadMedida"),
                                                        new colExcel("Peso Inicial","@ImpTab_UnidadMedida_Cantidad_Inicial",tipoDeDatos.tFloat),
                                                        new colExcel("Peso Final","@ImpTab_UnidadMedida_Cantidad_Final",tipoDeDatos.tFloat),
                                                        new colExcel("Costo Unitario por Unidad de medida","@ImpTab_UnidadMedida_CostoUnitario",tipoDeDatos.tFloat),
                                                        new colExcel("Minimo a facturar flete","@ImpTab_Flete_Minimo_Facturar",tipoDeDatos.tFloat),
                                                        new colExcel("Costo de maniobra x kilo Consolidado","@ImpTab_Maniobra_Costo_Por_Kilo",tipoDeDatos.tFloat),
                                                        new colExcel("Costo x pallet para servicio en ruta","@ImpTab_Costo_Por_Pallet",tipoDeDatos.tFloat),
                                                        new colExcel("Moneda","@ImpTab_Moneda"),
                                                        new colExcel("Tiempo de entrega","@ImpTab_Tiempo_entrega",tipoDeDatos.tFloat),
                                                        new colExcel("Cliente","@ImpTab_Cliente"),
                                                        new colExcel("Costo Unitario por Tiro dentro del rango correspondiente","@ImpTab_CostoUnitario_Por_Tiro",tipoDeDatos.tFloat)
                                                    };
        // With 26 entries, the result messages go to column 26.
        columnaEcribirError = estructuraColumnaExcel.Length;
        fileName = System.IO.Path.GetFileName(fuFile.FileName);
        rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();
        flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
        if (fuFile.HasFile)
        {
            if (!BeginTransaction())
            {
                generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                return false;
            }

            Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador_ArchivoProcesado @ImpTab_Archivo = " + ((fileName != null && fileName.Trim().Length > 0) ? "'" + fileName.Trim().Replace("'", "''") + "'" : "NULL");

            // When the file-level procedure fails, a log_ copy is written with the message in row
            // 1, then the transaction is rolled back.
            if (!ExecConResultadoStd())
            {
                fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                flxlPartidas.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                Rollback();
                return false;
            }

            try
            {
                fuFile.SaveAs(rutaGuardaArchivo);
                flxlPartidas = new FlexCel.XlsAdapter.XlsFile(true);
                flxlPartidas.Open(rutaGuardaArchivo);
            }
            catch
            {
                Rollback();
                throw;
            }
            if (!validaColumnas())
            {
                Rollback();
                generaResultado(1, errorDeValidacion);
                return false;
            }


            //Inicia importación
            for (int linea = lineaInicial; linea <= flxlPartidas.RowCount; linea++)
            {
                // Column 1 (CEDIS) must be non-blank. The first empty cell ends the import.
                if (flxlPartidas.GetCellValue(linea, 1) == null || flxlPartidas.GetCellValue(linea, 1).ToString().Trim().Length == 0)
                {
                    break;//Finaliza la lectura del archivo
                }

                // If generaParametros returns nothing, the statement equals the prefix and the
                // import stops.
                Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador " + generaParametros(linea);//Genera los parametros de informacion de la linea del documento
                if (Sentencia == "EXEC sp_MELVIFEN_ImportacionTabulador ")
                {
                    Rollback();
                    generaResultado(1, "No hay datos que procesar.");
                    return false;
                }

                Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                Sentencia += ", @ImpTab_Archivo = '" + fileName.Trim().Replace("'", "''") + "'";
                Sentencia += ", @ImpTab_LineaExcel = " + linea.ToString();

                if (ExecConResultadoStd())
                {
                    flxlPartidas.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                }
                else
                {
                    // Saves the failing row's message to the log_ file before the rollback removes
                    // all rows inserted so far.
                    flxlPartidas.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    generaResultado(1, "Error al procesar la linea " + linea + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                    generaResultado(1, MensajeDeResultado);
                    Rollback();
                    return false;
                }

                //Termina importación
            }

            // After all rows are inserted, this file-level procedure runs inside the same
            // transaction. If it fails, every inserted row is rolled back.
            Sentencia = "EXEC sp_MELVIFEN_ImportacionTabulador_Procesa @ImpTab_Archivo = '" + fileName.Trim().Replace("'", "''") + "',@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            if (!ExecConResultadoStd())
            {
                Rollback();
                return false;
            }
            Commit();
            // After the commit, the workbook is saved with one result message per processed row.
            flxlPartidas.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

            return true;
        }

        generaResultado(1, "No hay ningún archivo para procesar.");
        return false;
    }
}
