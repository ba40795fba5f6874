/*
 * Writes stored-procedure results to text files for the incident in ID_Incidencia. Each public
 * method sets Sentencia and RutaDeSalida, then calls procesoTxtStd. That method calls GeneraSet,
 * appends column 0 of every row of Resultado to RutaDeSalida, and tries a best-effort copy under
 * C:\TMP\<BaseDeDatos>\<TipoArchivo>. The EDI 944 and 945 methods first ask a stored procedure
 * whether a file is due and create the folder. After writing, they register the file name through
 * clsMELVIFEN_Prc_Edi_Saliente and delete the file if any later step fails. Each outcome is
 * reported both by the bool result and through generaResultado.
 */
using System;
using System.IO;
using System.Data;
using Wms_Classes;

public class clsMELVIFEN_GeneraTXT : clsFHL_ClaseBase
{
    public clsMELVIFEN_GeneraTXT() {}

    /// <summary>
    /// Read only by the EDI methods; when null or blank, they fall back to
    /// c:\tmp\&lt;BaseDeDatos&gt;\EDI_944 or EDI_945.
    /// </summary>
    public string CarpetaDeSalida { get; set; }
    /// <summary>
    /// Full path that every writer appends to; each public method reassigns it before writing, and
    /// on success it becomes the result message.
    /// </summary>
    public string RutaDeSalida { get; set; }
    /// <summary>
    /// Sent quoted to every stored procedure, and with hyphens turned into underscores it becomes
    /// part of each file name, so A-12 yields A_12.
    /// </summary>
    public string ID_Incidencia { get; set; }
    public int ID_PersonaUsuario { get; set; }
    /// <summary>
    /// Set first by each public method; the backup copy uses it as its subfolder name.
    /// </summary>
    public string TipoArchivo { get; set; }

    #region publicos

    #endregion

    #region clases

    /// <summary>
    /// Builds the inbound BCD file. Any exception, such as a null ID_Incidencia reaching Trim, ends
    /// as result code 1 and false.
    /// </summary>
    public bool OrdenEntrada_BCD()
    {
        TipoArchivo = "OrdenEntrada_BCD";
        bool boRegresa = false;
        try
        {
            // A null or blank ID sends NULL. Otherwise single quotes are doubled, so O'K is sent
            // as @ID_Incidencia = 'O''K'.
            Sentencia = "EXEC sp_MELVIFEN_RPT_OrdenEntrada_BCD " + 
                "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
            // The writers append rather than overwrite, so this per-second yyyyMMddHHmmss stamp is
            // what keeps repeated runs in separate files. The fixed tail is kept exactly as
            // written.
            RutaDeSalida = "c:\\tmp\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + "_LORRINOR           -CYREVIK         _0000001574P.BCD";
            boRegresa = procesoTxtStd();
        }
        catch (Exception Xcp)
        {
            generaResultado(1, "No se pudo generar el archivo. " + Xcp.Message);
        }
        return boRegresa;
    }

    #endregion

    #region transaccion

    /// <summary>
    /// GeneraSet must run first because escrituraTxtStd reads Resultado. On a write failure, the
    /// message set by escrituraTxtStd is left in place.
    /// </summary>
    private bool procesoTxtStd()
    {
        bool boRegresa = false;
        GeneraSet();
        if (!escrituraTxtStd())
        {
            boRegresa = false;
            return boRegresa;
        }
        else
        {
            boRegresa = true;
            // The backup is best effort: its return value is ignored and any exception it throws
            // is discarded, so it never changes the result.
            try
            {
                escrituraTxtRespaldoStd();
            }
            catch { }
            // Result code 0 carries the written path as its message.
            generaResultado(0, RutaDeSalida);
        }
        return boRegresa;
    }

    private bool escrituraTxtRespaldoStd()
    {
        bool boRegresa = false;
        string dirBaseDeDatosRes = "C:\\TMP\\" + BaseDeDatos + "\\";
        if (TipoArchivo != null && TipoArchivo.Trim().Length > 0)
        {
            dirBaseDeDatosRes += TipoArchivo.Trim() + "\\";
        }
        dirBaseDeDatosRes += Path.GetFileName(RutaDeSalida);
        // The comparison ignores case, so the default EDI path c:\tmp\WMS\EDI_944\x.EDI matches
        // C:\TMP\WMS\EDI_944\x.EDI. That file is then not appended to itself a second time.
        if (string.Equals(dirBaseDeDatosRes, RutaDeSalida, StringComparison.OrdinalIgnoreCase))
        {
            return boRegresa;
        }
        creaRutaDeSalida(dirBaseDeDatosRes);
        if (Resultado != null && Resultado.Tables.Count > 0)
        {
            foreach (DataTable dt in Resultado.Tables)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The file is reopened for each row and created if absent, so rows accumulate
                    // after any existing content.
                    using (StreamWriter oStreamWriter = File.AppendText(dirBaseDeDatosRes))
                    {
                        oStreamWriter.WriteLine(dr[0].ToString());
                        boRegresa = true;
                    }
                }
            }
        }
        return boRegresa;
    }

    #endregion

    #region BCD Orden de Salida

    #region BCD Orden de Salida

    /// <summary>
    /// Same flow as OrdenEntrada_BCD; only the stored procedure and the backup subfolder differ.
    /// </summary>
    public bool OrdenSalida_BCD()
    {
        TipoArchivo = "OrdenSalida_BCD";
        bool boRegresa = false;
        try
        {
            Sentencia = "EXEC sp_MELVIFEN_RPT_OrdenSalida_BCD " + 
                "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");


            RutaDeSalida = "c:\\tmp\\" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + "_LORRINOR           -CYREVIK         _0000001574P.BCD";
            boRegresa = procesoTxtStd();
        }
        catch (Exception Xcp)
        {
            generaResultado(1, "No se pudo generar el archivo. " + Xcp.Message);
        }
        return boRegresa;
    }

    #endregion

    #endregion

    #region escritura textos

    private bool escrituraTxtStd()
    {
        return escrituraTxtStd(Resultado);
    }

    /// <summary>
    /// Writes the tables in order, one line per row, first column only. A null DataSet or one with
    /// no tables sets result code 1. Tables without rows return false with no message.
    /// </summary>
    public bool escrituraTxtStd(DataSet dsTxt)
    {
        bool boRegresa = false;
        if (dsTxt != null && dsTxt.Tables.Count > 0)
        {
            try
            {
                foreach (DataTable dt in dsTxt.Tables)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        using (StreamWriter oStreamWriter = File.AppendText(RutaDeSalida))
                        {
                            // A DBNull value in column 0 prints as an empty line.
                            oStreamWriter.WriteLine(dr[0].ToString());
                            boRegresa = true;
                        }
                    }
                }
            }
            catch (Exception Xcp)
            {
                generaResultado(1, "Error al intentar la escritura del archivo de salida. " + Xcp.Message);
                boRegresa = false;
            }
        }
        else
        {
            generaResultado(1, "No hay datos para la escritura del archivo de salida.");
            boRegresa = false;
        }
        return boRegresa;
    }

    #endregion

    #region EDI 944

    /// <summary>
    /// Flow: check whether the file is due, build the path, create the folder, write the file,
    /// register it, then confirm it exists. Each failing step after writing deletes the file before
    /// returning false.
    /// </summary>
    public bool OrdenEntrada_ToEdi944()
    {
        TipoArchivo = "EDI_944";
        bool boRegresa = false;
        try
        {
            // A negative answer returns true without writing anything, so the return value alone
            // does not tell a skip from a generated file.
            if (!debeGenerar944())
            {
                boRegresa = true;
                return boRegresa;
            }

            // Must follow debeGenerar944, because that call also assigns Sentencia.
            Sentencia = "EXEC sp_MELVIFEN_OrdenEntrada_EDI_944 " +
                "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
            if (CarpetaDeSalida != null && CarpetaDeSalida.Trim().Length > 0)
            {
                RutaDeSalida = CarpetaDeSalida +
                               System.IO.Path.DirectorySeparatorChar.ToString() +
                               System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }
            else
            {
                RutaDeSalida = "c:\\tmp\\"  + BaseDeDatos + "\\EDI_944\\" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }

            // Returns false without deleting, since nothing has been written yet.
            if (!creaRutaDeSalida())
            {
                return boRegresa;
            }

            if (!procesoTxtStd())
            {
                // The write may have appended some rows before failing, so the partial file is
                // removed.
                tryDelete(RutaDeSalida);
                return false;
            }
            clsMELVIFEN_Prc_Edi_Saliente oPrc_Edi_Saliente = new clsMELVIFEN_Prc_Edi_Saliente();
            // The transaction and connection are handed over only when one is open, so the
            // registration runs inside the same transaction.
            if (transaccionIniciada)
            {
                oPrc_Edi_Saliente.transaccionIniciada = transaccionIniciada;
                oPrc_Edi_Saliente.oTran = oTran;
                oPrc_Edi_Saliente.oConexion = oConexion;
            }
            oPrc_Edi_Saliente.BaseDeDatos = BaseDeDatos;
            // Segment group 10 is used here; the 945 method uses 11.
            oPrc_Edi_Saliente.ID_Edi_GrupoSegmento = 10;
            oPrc_Edi_Saliente.ID_Incidencia = ID_Incidencia;
            oPrc_Edi_Saliente.ID_PersonaUsuario = ID_PersonaUsuario;
            oPrc_Edi_Saliente.ID_Estatus = 1;
            // Only the file name is stored, not its folder.
            oPrc_Edi_Saliente.Eds_NombreArchivoEdi = Path.GetFileName(RutaDeSalida);
            if (!oPrc_Edi_Saliente.Guarda())
            {
                // The helper's result and message replace this object's, so the caller sees the
                // registration error.
                Resultado = oPrc_Edi_Saliente.Resultado;
                MensajeDeResultado = oPrc_Edi_Saliente.MensajeDeResultado;

                tryDelete(RutaDeSalida);
                return false;
            }

            // A final check that the file is still on disk after registration.
            if (!File.Exists(RutaDeSalida))
            {
                generaResultado(1, "No fue posible comprobar la generación exitosa de la transacción 944 de salida.");
                tryDelete(RutaDeSalida);
                return false;
            }
            boRegresa = true;
        }
        catch (Exception Xcp)
        {
            tryDelete(RutaDeSalida);
            generaResultado(1, "No se pudo generar el archivo. " + Xcp.Message);
        }
        return boRegresa;
    }

    #endregion

    #region EDI 945

    /// <summary>
    /// Mirrors OrdenEntrada_ToEdi944, with the 945 procedures, the EDI_945 folder and segment group
    /// 11.
    /// </summary>
    public bool OrdenSalida_ToEdi945()
    {
        TipoArchivo = "EDI_945";
        bool boRegresa = false;
        try
        {
            if(!debeGenerar945())
            {
                boRegresa = true;
                return boRegresa;
            }

            Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_EDI_945 " +
                "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
            if (CarpetaDeSalida != null && CarpetaDeSalida.Trim().Length > 0)
            {
                RutaDeSalida = CarpetaDeSalida +
                               System.IO.Path.DirectorySeparatorChar.ToString() +
                               System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }
            else
            {
                RutaDeSalida = "c:\\tmp\\"  + BaseDeDatos + "\\EDI_945\\" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + ID_Incidencia.Trim().Replace("-", "_") + ".EDI";
            }
            if (!creaRutaDeSalida())
            {
                return boRegresa;
            }

            if (!procesoTxtStd())
            {
                tryDelete(RutaDeSalida);
                return false;
            }
            clsMELVIFEN_Prc_Edi_Saliente oPrc_Edi_Saliente = new clsMELVIFEN_Prc_Edi_Saliente();
            if (transaccionIniciada)
            {
                oPrc_Edi_Saliente.transaccionIniciada = transaccionIniciada;
                oPrc_Edi_Saliente.oTran = oTran;
                oPrc_Edi_Saliente.oConexion = oConexion;
            }
            oPrc_Edi_Saliente.BaseDeDatos = BaseDeDatos;
            oPrc_Edi_Saliente.ID_Edi_GrupoSegmento = 11;
            oPrc_Edi_Saliente.ID_Incidencia = ID_Incidencia;
            oPrc_Edi_Saliente.ID_PersonaUsuario = ID_PersonaUsuario;
            oPrc_Edi_Saliente.ID_Estatus = 1;
            oPrc_Edi_Saliente.Eds_NombreArchivoEdi = Path.GetFileName(RutaDeSalida);
            if (!oPrc_Edi_Saliente.Guarda())
            {
                Resultado = oPrc_Edi_Saliente.Resultado;
                MensajeDeResultado = oPrc_Edi_Saliente.MensajeDeResultado;

                tryDelete(RutaDeSalida);
                return false;
            }

            if (!File.Exists(RutaDeSalida))
            {
                generaResultado(1, "No fue posible comprobar la generación exitosa de la transacción 945 de salida.");
                tryDelete(RutaDeSalida);
                return false;
            }
            boRegresa = true;
        }
        catch (Exception Xcp)
        {
            tryDelete(RutaDeSalida);
            generaResultado(1, "No se pudo generar el archivo. " + Xcp.Message);
        }
        return boRegresa;
    }

    #endregion

    #region 944 945

    /// <summary>
    /// The return value of ExecConResultadoStd for this Sentencia decides whether the 944 file is
    /// produced.
    /// </summary>
    private bool debeGenerar944()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenEntrada_EDI_944_DebeGenerar " +
        "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return ExecConResultadoStd();
    }

    private bool debeGenerar945()
    {
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_EDI_945_DebeGenerar " +
          "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        return ExecConResultadoStd();
    }

    /// <summary>
    /// Any exception is discarded; File.Delete on a missing file does nothing.
    /// </summary>
    private void tryDelete(string strRutaDeSalida)
    {
        try
        {
            File.Delete(strRutaDeSalida);
        }
        catch { }
    }

    #endregion
    #region archivos
    public bool creaRutaDeSalida()
    {
        return creaRutaDeSalida(RutaDeSalida);
    }

    /// <summary>
    /// Returns true when the directory part is empty (a bare file name) or already exists.
    /// Otherwise it creates the whole chain, or sets code 1 and returns false.
    /// </summary>
    public bool creaRutaDeSalida(string rutaACrear)
    {
        if (Path.GetDirectoryName(rutaACrear).Length == 0 || Directory.Exists(Path.GetDirectoryName(rutaACrear)))
        {
            return true;
        }
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(rutaACrear));
            return true;
        }
        catch (Exception Xcp)
        {
            generaResultado(1, "No fue posible crear la ruta de salida. " + Xcp.Message);
            return false;
        }
    }
    #endregion
}
