/*
 * Saves and queries inconformity-type catalog rows through stored procedures. Callers set the
 * public properties first, then call Guardar or MuestaCatTipoInconformidad. Both methods build the
 * statement text from those properties and run it through the shared DataAccess object against
 * BasedeDatos. Both read the answer into the same dsInconformidad field.
 */
using System;
using System.Data;

public class clsFH_Cat_TipoInconformidad
{
    private DateTime m_inco_FechaRegistro;
    private DataSet dsInconformidad;
    private int m_ID_Inconformidad = -1;
    private int m_ID_TipoInconformidad = -1;
    private int m_ID_CategoriaInconformidad = -1;
    private int m_ID_PersonaUsuario = -1;
    private int m_TipoConsulta = 0;
    private string m_inco_Descripcion = "";
    private string m_ErrorCat_Inconformidad = "";
    private string m_BasedeDatos = "";
    private int m_ID_Estatus = -1;
    private DataAccess oData = new DataAccess();

    public clsFH_Cat_TipoInconformidad()
    {
        
    }

    /// <summary>
    /// Returns true when the procedure's first row reports an Error of 0 or less. A positive Error
    /// copies that row's Descripcion into ErrorTipoInconformidad. An empty result or a missing
    /// Error column throws instead of returning false.
    /// </summary>
    public bool Guardar()
    {
        bool resultado = false;
        oData.DataBase = BasedeDatos;
        // Single quotes in the description are doubled so the text stays one SQL literal. For
        // example, ID 0, user 5, text can't and status 1 give exec sp_MELVIFEN_inconformidadTipo
        // 0,5,'can''t',1.
        oData.Sentencia = "exec sp_MELVIFEN_inconformidadTipo " + ID_TipoInconformidad + "," + ID_PersonaUsuario + ",'" + tiIn_Descripcion.Trim().Replace("'", "''") +
                   "'," + ID_Estatus.ToString();
        oData.GetData(ref dsInconformidad);
        if (int.Parse(dsInconformidad.Tables[0].Rows[0]["Error"].ToString()) > 0)
        {
            resultado = false;
            ErrorTipoInconformidad = dsInconformidad.Tables[0].Rows[0]["Descripcion"].ToString();
        }
        else
        {
            // An ID of 0 marks a new row, so the key generated by the procedure is read back and
            // kept for later calls on this object.
            if (ID_TipoInconformidad == 0)
                ID_TipoInconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_TipoInconformidad"].ToString());
            resultado = true;
        }

        return resultado;
    }

    /// <summary>
    /// Returns the dataset field itself, so a later Guardar call on the same object refills the
    /// instance the caller is holding.
    /// </summary>
    public DataSet MuestaCatTipoInconformidad()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "sp_melvifen_inconformidadtipoConsulta '" + tiIn_Descripcion.Trim().Replace("'", "''") + "'," + TipoConsulta.ToString() + "," + ID_Estatus.ToString();
        oData.GetData(ref dsInconformidad);
        return dsInconformidad;
    }

    public int ID_TipoInconformidad
    {
        get { return m_ID_TipoInconformidad; }
        set { m_ID_TipoInconformidad = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }
    }
    public string tiIn_Descripcion
    {
        get { return m_inco_Descripcion; }
        set { m_inco_Descripcion = value; }
    }

    public string ErrorTipoInconformidad
    {
        get { return m_ErrorCat_Inconformidad; }
        set { m_ErrorCat_Inconformidad = value; }
    }

    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }
    public DateTime tiIn_FechaRegistro
    {
        get { return m_inco_FechaRegistro; }
        set { m_inco_FechaRegistro = value; }
    }
    public int ID_Estatus
    {
        get { return m_ID_Estatus; }
        set { m_ID_Estatus = value; }
    }
    public int TipoConsulta
    {
        get { return m_TipoConsulta; }
        set { m_TipoConsulta = value; }
    }
}
