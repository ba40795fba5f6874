/*
 * Appends timestamped lines to a log file whose path depends on the process type held in static
 * properties. Escribe resolves the path and returns silently when none is set. Otherwise it
 * creates the folder, waits while another handle holds the file, then appends. On an IOException
 * the write is retried once per thread. All state is static, so every caller in the process shares
 * the same path and settings.
 */
using System;
using System.IO;
using System.Threading;

public class clsFHL_Bitacora_Base
{
    public static string BaseDeDatosBitacora { get; set; }
    public static string bitacoraPath { get; set; }
    /// <summary>
    /// When null, bitacoraPath keeps whatever a caller assigned. pagesLoad has no case in
    /// estableceBitacoraPath, so it likewise keeps the current value.
    /// </summary>
    public static TipoProceso? TipoProcesoActual { get; set; }
    /// <summary>
    /// Per-thread flag that limits the retry in escribeEnArchivoBitacora to one nested call on each
    /// thread.
    /// </summary>
    [ThreadStatic]
    private static bool reintentandoEscritura;
    public enum TipoProceso
    {
        WMS_Movil,
        clsMELVIFEN_WS_Interfaz,
        pagesLoad
    }
    public static void Escribe(string sMensaje)
    {
        estableceBitacoraPath(); //este método establece datos en la propiedad bitacoraPath
        //clausula de protección
        if (bitacoraPath == null || bitacoraPath.Trim().Length == 0)
        {
            return;
        }
        creaDirectorioBitacora();
        esperaBitacoraSinBloqueo();
        escribeEnArchivoBitacora(sMensaje);
    }
    private static void estableceBitacoraPath()
    {
        if (TipoProcesoActual == null)
            return;
        switch (TipoProcesoActual)
        {
            case TipoProceso.WMS_Movil:
            // For WMS_Movil the path is c:\tmp\Bitacora\WMS_Movil\yyyy\MM\yyyyMMdd.txt, one file
            // per day.
            bitacoraPath = @"c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + "Bitacora" 
                + Path.DirectorySeparatorChar + "WMS_Movil" + Path.DirectorySeparatorChar +
                DateTime.Now.ToString("yyyy") + Path.DirectorySeparatorChar + DateTime.Now.ToString("MM") + Path.DirectorySeparatorChar +
                 DateTime.Now.ToString("yyyyMMdd") + ".txt";
            ; break;
            case TipoProceso.clsMELVIFEN_WS_Interfaz:
            // For the interface, the path goes through a folder named by BaseDeDatosBitacora and
            // then Interfaz\OUT\yyyy\MM, and the file is named only by day of month, such as
            // 05.txt.
            bitacoraPath = @"c:" + Path.DirectorySeparatorChar + "tmp" + Path.DirectorySeparatorChar + "Bitacora" 
                + Path.DirectorySeparatorChar + BaseDeDatosBitacora + Path.DirectorySeparatorChar + "Interfaz" + Path.DirectorySeparatorChar +
                "OUT" + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyy") + Path.DirectorySeparatorChar + DateTime.Now.ToString("MM") + Path.DirectorySeparatorChar +
                DateTime.Now.ToString("dd") + ".txt";; break;
        }
    }
    private static void escribeEnArchivoBitacora(string sMensaje)
    {
        try
        {
            using (StreamWriter sw = new StreamWriter(bitacoraPath, true))
            {
                sw.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + "| " + sMensaje);
                sw.Close();
            }
        }
        catch (IOException) //si hay un error de sobreescritura, llamo nuevamente esta funcion.
        {
            // A second IOException during the retry arrives here with the flag already set, so the
            // message is dropped rather than retried again. The finally block clears the flag for
            // later calls.
            if (!reintentandoEscritura)
            {
                reintentandoEscritura = true;
                try
                {
                    Escribe(sMensaje);
                }
                finally
                {
                    reintentandoEscritura = false;
                }
            }
        }
    }
    private static void esperaBitacoraSinBloqueo()
    {
        if (File.Exists(bitacoraPath))
        {
            // Sleeps in random steps of 0 to 249 ms, and keeps waiting for as long as the file
            // stays locked.
            while (IsFileLocked(new FileInfo(bitacoraPath))) //retrasa el proceso mientras el archivo se encuentre bloqueado por alguien mas y sale cuando se desbloquee
            {
                Random random = new Random(DateTime.Now.Millisecond);
                int valorDevuelto = random.Next(250);
                Thread.Sleep(valorDevuelto);
            }
        }
    }
    private static void creaDirectorioBitacora()
    {
        if (!Directory.Exists(Path.GetDirectoryName(bitacoraPath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(bitacoraPath));
        }
    }
    protected static bool IsFileLocked(FileInfo file)
    {
        FileStream stream = null;

        try
        {
            // An exclusive ReadWrite open fails with IOException while another handle is open.
            // Other exception types, such as denied access, are not caught here and reach the
            // caller.
            stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        }
        catch (IOException)
        {
            //la bitacora sigue en uso
            return true;
        }
        finally
        {
            if (stream != null)
                stream.Close();
        }
        //bitacora cerrada antes de escribro en ella
        return false;
    }
}
