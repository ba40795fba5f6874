/*
 * Looks up one configuration value by parameter name in FHL_GestionParametro. An instance needs
 * BasedeDatos and Pag_Parametro set first, or the static helper takes the database from the
 * session. Both paths end in ObtieneParametroString, which reduces the query result to the trimmed
 * first column of the first row.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;

public class clsFHL_Cat_GestionParametro
{
    int lIn_Id_GestionParametro;
    int lIn_Id_PersonaEntidad;
    int lIn_Id_Estatus;
    string lSt_Pag_Parametro;
    string lSt_Pag_Valor;
    string lSt_Pag_Descripcion;
    DateTime lDt_Pag_Fecha;

    /// <summary>
    /// Has no initializer, so it starts null; each lookup passes it to GetData by reference to
    /// receive the result.
    /// </summary>
    DataSet lds_GestionParametro;
    string lSt_DataBase = "";
    private DataAccess loData = new DataAccess();

    public clsFHL_Cat_GestionParametro() { }

    public clsFHL_Cat_GestionParametro(string _BasedeDatos, string _Parametro) 
    {
        BasedeDatos = _BasedeDatos;
        Pag_Parametro = _Parametro;
    }

    public string ObtieneParametroString()
    {
        try
        {
            // Any exception becomes an empty string, including no table, no row or a failed query,
            // so a missing parameter looks the same as a blank one. Example: a stored value "  30
            // " returns "30".
            return ObtieneParametro().Tables[0].Rows[0][0].ToString().Trim();
        }
        catch
        {
            return "";
        }
    }

    public DataSet ObtieneParametro()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select pag_valor from FHL_GestionParametro where pag_parametro='" + EscapaTexto(Pag_Parametro) + "'";
        loData.GetData(ref lds_GestionParametro);
        return lds_GestionParametro;
    }

    /// <summary>
    /// Needs an active HTTP request whose session holds "sBase". That read happens before
    /// ObtieneParametroString's try, so a missing session or key throws instead of returning "".
    /// </summary>
    public static string ObtieneParametro(string Pag_Parametro)
    {
        clsFHL_Cat_GestionParametro obj = new clsFHL_Cat_GestionParametro();
        obj.BasedeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        obj.Pag_Parametro = Pag_Parametro;
        return obj.ObtieneParametroString();
    }

    /// <summary>
    /// Doubles each single quote so the value stays inside the quoted SQL literal ("a'b" becomes
    /// "a''b"); null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int Id_GestionParametro
    {
        get { return lIn_Id_GestionParametro; }
        set { lIn_Id_GestionParametro = value; }
    }

    public int Id_PersonaEntidad
    {
        get { return lIn_Id_PersonaEntidad; }
        set { lIn_Id_PersonaEntidad = value; }
    }

    public int Id_Estatus
    {
        get { return lIn_Id_Estatus; }
        set { lIn_Id_Estatus = value; }
    }

    public string Pag_Parametro
    {
        get { return lSt_Pag_Parametro; }
        set { lSt_Pag_Parametro = value; }
    }

    public string Pag_Valor
    {
        get { return lSt_Pag_Valor; }
        set { lSt_Pag_Valor = value; }
    }

    public string Pag_Descripcion
    {
        get { return lSt_Pag_Descripcion; }
        set { lSt_Pag_Descripcion = value; }
    }

    public DateTime Pag_Fecha
    {
        get { return lDt_Pag_Fecha; }
        set { lDt_Pag_Fecha = value; }
    }
    public string BasedeDatos
    { 
        get{return lSt_DataBase;}
        set{lSt_DataBase=value;}
    }

}
