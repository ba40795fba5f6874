/*
 * Builds the appointment export for one delivery key. It asks the database for the key's sections,
 * writes one text file per section under c:\tmp\<BaseDeDatos>\Citas, packs those files into a ZIP
 * and then deletes the text files. generaArchivoDeCita runs these four steps in order, and each
 * step passes its output on through shared properties: Secciones feeds generaArchivos, which fills
 * ArchivosGenerados and RutaZip for the ZIP and delete steps. A failing step records a message
 * through generaResultado and ends the chain with false.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;

public class clsMELVIFEN_Rpt_OrdenSalida_Cita : clsFHL_ClaseBase
{
    public clsMELVIFEN_Rpt_OrdenSalida_Cita()
        : base()
    {
    }
    #region Propiedades

    public string Ocd_ClaveEntrega { get; set; }
    private DateTime FechaHoraActual { get; set; }

    private string[] Secciones { get; set; }
    private string[] ArchivosGenerados { get; set; }

    public string RutaZip { get; set; }

    #endregion

    #region Envio de Cita

    public bool generaArchivoDeCita()
    {
        var r = false;
        // Taken once, so every text file and the ZIP from one run share the same
        // yyyyMMdd_HHmmssfff stamp.
        FechaHoraActual = ServerGetDate();

        if (!obtenerListadoSecciones()) { return r; }
        if (!generaArchivos()) { return r; }
        if (!comprimeArchivos()) { return r; }
        // Runs only after the ZIP is built, so a false here still leaves the ZIP on disk.
        if (!eliminaArchivos()) { return r; }

        r = true;

        return r;
    }

    private bool eliminaArchivos()
    {
        var r = false;

        // A file that is already gone is skipped. The first delete that throws stops the loop and
        // leaves the later files in place.
        foreach (var archivo in ArchivosGenerados)
        {
            try
            {
                if (File.Exists(archivo))
                {
                    File.Delete(archivo);
                }
            }
            catch (Exception ex)
            {
                generaResultado(1, "No fue posible eliminar todos los archivos. " + ex.Message);
                return r;
            }
        }

        r = true;

        return r;
    }

    private bool comprimeArchivos()
    {
        var r = false;

        var comprime = new clsMELVIFEN_GeneraZip();
        comprime.RutaZip = RutaZip;
        comprime.ArchivosAComprimir = ArchivosGenerados;

        if (!comprime.ComprimeArchivos())
        {
            generaResultado(1, "No se pudo generar el archivo ZIP con los archivos de citas. " + comprime.MensajeDeResultado);
            return r;
        }

        r = true;

        return r;
    }

    private bool generaArchivos()
    {
        var r = false;

        List<string> rutas = new List<string>();

        foreach (string seccion in Secciones)
        {
            // A blank key or section is sent as NULL. Otherwise the value is trimmed and its
            // single quotes are doubled, so O'B is sent as 'O''B'.
            Sentencia = "EXEC sp_MELVIFEN_RPT_OrdenSalida_Cita @Ocd_ClaveEntrega = " + (Ocd_ClaveEntrega == null || Ocd_ClaveEntrega.Trim().Length == 0 ? "NULL" : "'" + Ocd_ClaveEntrega.Trim().Replace("'", "''") + "'") +
        ",@E850_REF_REF02 = " + (seccion == null || seccion.Trim().Length == 0 ? "NULL" : "'" + seccion.Trim().Replace("'", "''") + "'");

            GeneraSet();

            var txt = new clsMELVIFEN_GeneraTXT();
            // The section is used untrimmed in the name, so section A gives
            // c:\tmp\<BaseDeDatos>\Citas\3BENEA followed by the stamp and .txt.
            txt.RutaDeSalida = @"c:\tmp\" + BaseDeDatos + @"\Citas\3BENE" + seccion + FechaHoraActual.ToString("yyyyMMdd_HHmmssfff") + ".txt";

            // Gets the same value on every pass, because the stamp is fixed for the run.
            RutaZip = @"c:\tmp\" + BaseDeDatos + @"\Citas\Cita_" + FechaHoraActual.ToString("yyyyMMdd_HHmmssfff") + ".zip";

            if (!txt.creaRutaDeSalida())
            {
                generaResultado(1, "No fue posible generar el archivo de citas. " + txt.MensajeDeResultado);
                return r;
            }

            if (!txt.escrituraTxtStd(Resultado))
            {
                generaResultado(1, "No fue posible generar el archivo de citas. ");
                return r;
            }

            rutas.Add(txt.RutaDeSalida);
        }

        ArchivosGenerados = rutas.ToArray();

        r = true;

        return r;
    }

    private bool obtenerListadoSecciones()
    {
        var r = false;

        List<string> secciones = new List<string>();

        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta @Ocd_ClaveEntrega = " + (Ocd_ClaveEntrega == null || Ocd_ClaveEntrega.Trim().Length == 0 ? "NULL" : "'" + Ocd_ClaveEntrega.Trim().Replace("'", "''") + "'");
        Resultado = new DataSet();
        GeneraSet();

        // Only the last table of the result is read. No tables or no rows means there is nothing
        // to build, so the chain stops here.
        if (Resultado == null || Resultado.Tables.Count == 0 || Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count == 0)
        {
            generaResultado(1, "No se han encontrado secciones correspondientes con la Clave de Entrega proporcionada.");
            return r;
        }

        foreach (DataRow dr in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
        {
            // A database NULL becomes an empty string here, and generaArchivos then sends it as
            // NULL.
            secciones.Add(dr["E850_REF_REF02"].ToString());
        }

        Secciones = secciones.ToArray();

        r = true;

        return r;
    }

    #endregion

}
