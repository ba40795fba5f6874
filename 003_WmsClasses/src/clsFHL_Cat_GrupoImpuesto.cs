/*
 * Returns the list from sp_FHL_GrupoImpuestoConsulta, using the database named in the session key
 * "sBase", so it needs an active HTTP session.
 */
using System;
using System.Web;
using System.Data;

public class clsFHL_Cat_GrupoImpuesto
{
    private DataAccess oData = new DataAccess();
    private string vBaseDatos = "";

    public clsFHL_Cat_GrupoImpuesto() { }

    public DataSet CargaCombo()
    {
        oData.DataBase = vBaseDatos;
        DataSet oDataSet = new DataSet();
        oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        oData.Sentencia = "sp_FHL_GrupoImpuestoConsulta ";
        oData.GetData(ref oDataSet);
        return oDataSet;
    }

    public string BaseDatos
    {
        get { return vBaseDatos; }
        set { vBaseDatos = value; }
    }
}
