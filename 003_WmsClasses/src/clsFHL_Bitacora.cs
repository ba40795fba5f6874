/*
 * Writes per-user activity log lines to text files on drive C. BitacoraVerificaPermiso asks a
 * stored procedure whether this user, role and menu should be logged. If so, it passes the
 * properties to the private Bitacora writer, which appends one delimited line to a daily file in a
 * folder per entity and month. BitacoraEs and BitacoraManifiestos append a given message to a file
 * named after an uploaded file's name. Every property read by BitacoraVerificaPermiso must be set
 * before it is called.
 */
using System;
using System.Data;

public class clsFHL_Bitacora
{
    public clsFHL_Bitacora() { }
    private Int32 lI_ID_PersonaUsuario;
    private Int32 lI_ID_PersonaEntidad;
    private Int32 lI_ID_Roll;
    private Int32 lI_ID_Menu;
    private String lSt_BasedeDatos;
    private String lSt_Mensaje;
    private String lSt_PersonaEntidad;
    private String lSt_Estatus;
    private DataAccess loData = new DataAccess();
    private DataSet ldsBitacora = new DataSet();
   
    public void BitacoraVerificaPermiso()
    {
       // Nothing is queried or written unless PersonaEntidad, trimmed, equals this literal; a null
       // PersonaEntidad throws here.
       if (PersonaEntidad.ToString().Trim() == "FH_RENVEVEL_A")
        {
        // Verifica persona tiene permiso de bitacora
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_PersonaPermisoBitacora " + ID_PersonaUsuario.ToString().Trim() + ",'" + PersonaEntidad.ToString().Trim() + "'," + ID_Roll.ToString().Trim() + "," + ID_Menu.ToString().Trim(); 
        
        loData.GetData(ref ldsBitacora);
        // Only the value "1" in the first cell of the first row triggers a write; a result with no
        // rows throws IndexOutOfRangeException.
        if (ldsBitacora.Tables[0].Rows[0][0].ToString().Trim() == "1")
        {
            Bitacora(Mensaje.ToString().Trim(), ID_PersonaUsuario.ToString().Trim(), PersonaEntidad.ToString().Trim(), ID_Menu.ToString().Trim(), Estatus.ToString().Trim());
        }
        }
    }
    // Crea Bitacorca
    private void Bitacora(String Mensaje,String ID_PersonaUsuario,String PersonaEntidad,String ID_Menu,String Estatus)
    {
        // Any failure while creating the folder or writing is caught and discarded, so logging
        // does not interrupt the caller.
        try
        {
            // The folder is named after the entity and the month name formatted in the current
            // culture. The file inside is named yyyyMMdd.txt, which gives one file per day.
            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo("c:\\Bitacora_" + PersonaEntidad.Trim() + "\\" + string.Format("{0:MMMM}", System.DateTime.Now).ToString());
            if (!Dir.Exists)
                Dir.Create();
            String fileName = "c:\\Bitacora_" + PersonaEntidad.Trim() + "\\" + string.Format("{0:MMMM}", System.DateTime.Now).ToString() + "\\" + System.DateTime.Now.Year.ToString().PadLeft(4, '0') + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + System.DateTime.Now.Day.ToString().PadLeft(2, '0') + ".txt";
            System.IO.FileInfo f = new System.IO.FileInfo(fileName);

            using (System.IO.StreamWriter b = f.AppendText())
            {
                // Status "0" is logged as Procesado; any other value, including empty, is logged
                // as No Procesado.
                if (Estatus.Trim() == "0")
                {
                    Estatus = "Procesado";
                }
                else
                {
                    Estatus = "No Procesado";
                }
                // The time comes as HHmmss, followed by !-separated labels. At 09:05:03 for user
                // 12, menu 4 and message Alta, the line is
                // "090503!ID_Persona!12!ID_Menu!4!Alta!Estatus!Procesado".
                Mensaje = DateTime.Now.Hour.ToString().PadLeft(2, '0') + DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0') + "!ID_Persona!" + ID_PersonaUsuario.ToString().Trim() + "!ID_Menu!" + ID_Menu.ToString().Trim() + "!" + Mensaje + "!Estatus!" + Estatus;
                b.WriteLine(Mensaje);
                b.Close();
            }

        }
        catch (System.Exception){}
    }
    // Crea Bitacorca Adunanas Es
    public void BitacoraEs(String fileName, String sMensaje, String Entidad)
    {
        // Keeps the part after the last backslash and replaces every "xls" in it with "txt", so
        // "carga.xls" becomes "carga.txt". A name without a backslash is kept whole, because
        // LastIndexOf returns -1.
        fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1).Replace("xls", "txt");
        System.IO.FileInfo f = new System.IO.FileInfo("c:\\calranex\\" + fileName);

        // No folder is created and nothing is caught here or in BitacoraManifiestos, so a missing
        // folder makes the call throw to the caller.
        using (System.IO.StreamWriter b = f.AppendText())
        {
            b.WriteLine(sMensaje);
            b.Close();
        }
    }
    // Crea Bitacorca Manifiestos
    public void BitacoraManifiestos(String fileName, String sMensaje)
    {
        fileName = fileName.Substring(fileName.LastIndexOf("\\") + 1).Replace("xls", "txt");
        System.IO.FileInfo f = new System.IO.FileInfo("c:\\Manifiestos_Zensatec\\" + fileName);

        using (System.IO.StreamWriter b = f.AppendText())
        {
            b.WriteLine(sMensaje);
            b.Close();
        }
    }
    public Int32 ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }

    }
    public Int32 ID_PersonaEntidad
    {
        get { return lI_ID_PersonaEntidad; }
        set { lI_ID_PersonaEntidad = value; }

    }
    public Int32 ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }

    }
    public Int32 ID_Menu
    {
        get { return lI_ID_Menu; }
        set { lI_ID_Menu = value; }

    }
    public String PersonaEntidad
    {
        get { return lSt_PersonaEntidad; }
        set { lSt_PersonaEntidad = value; }

    }
    public String Mensaje
    {
        get { return lSt_Mensaje; }
        set { lSt_Mensaje = value; }

    }
    public String Estatus
    {
        get { return lSt_Estatus; }
        set { lSt_Estatus = value; }

    }
    public String BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set
        {
            lSt_BasedeDatos = value;
        }
    }
}
