/*
 * Reads and saves catalog entries through stored procedures, building every call from the object's
 * properties. Guarda sends the fields to sp_FHL_inconformidadCabEdit and copies the returned id
 * back when ID_Inconformidad is 0. MuestraCatInconformidad sends the same fields plus
 * TipoConsulta. The other loaders fetch components, grades and a combo list. All methods reuse the
 * dsInconformidad field for their result.
 */
using System;
using System.Data;

public class clsFHL_Cat_Inconformidad:clsFHL_ClaseBase
{
    DateTime m_inco_FechaRegistro;
    DataSet dsInconformidad;
    int lI_Tipo;
    
    /// <summary>
    /// Ids default to -1, not 0. Guarda reads a new id back only when ID_Inconformidad is exactly
    /// 0, so a caller creating a record sets it to 0.
    /// </summary>
    int m_ID_Inconformidad = -1;
    int m_ID_TipoInconformidad = -1;
    int m_ID_CategoriaInconformidad = -1;
    int m_ID_PersonaUsuario = -1;
    int m_TipoConsulta = 0;
    string m_inco_Descripcion = "";
    string m_ErrorCat_Inconformidad = "";
    string m_BasedeDatos = "";
    int m_ID_Estatus = -1;

    private DataAccess oData = new DataAccess();

    public clsFHL_Cat_Inconformidad() { }

    public bool Guarda()
    {
        bool Resultado = false;
        oData.DataBase = BasedeDatos;
        // A category of zero or less is sent as -1, and a product family of zero or less as NULL.
        // For example, ID_ProductoFamilia 0 gives "@ID_ProductoFamilia = NULL". inco_Descripcion
        // must not be null because Trim is called on it.
        oData.Sentencia = "exec sp_FHL_inconformidadCabEdit @ID_Inconformidad = "
            + ID_Inconformidad.ToString() 
            + ",@ID_TipoInconformidad = "
            + ID_TipoInconformidad.ToString()
            + ",@ID_CategoriaInconformidad = " 
            + (ID_CategoriaInconformidad <= 0 ? "-1" : ID_CategoriaInconformidad.ToString())
            + ",@ID_PersonaUsuario = " 
            + ID_PersonaUsuario.ToString()
            + ",@inco_Descripcion = '" 
            + EscapaTexto(inco_Descripcion.Trim())  
            + "',@id_Estatus = " + ID_Estatus.ToString()
            + ",@ID_ProductoFamilia = " + (ID_ProductoFamilia <= 0 ? "NULL" : ID_ProductoFamilia.ToString());
        try
        {
            oData.GetData(ref dsInconformidad);
            // Only when the id is 0 does it read ID_Inconformidad from the first row of the first
            // table; an existing id is kept as set.
            if (ID_Inconformidad == 0)
                ID_Inconformidad = int.Parse(dsInconformidad.Tables[0].Rows[0]["ID_Inconformidad"].ToString());
            Resultado = true;
        }
        catch (Exception ex)
        {
            ErrorInconformidad = ex.Message;
            Resultado = false;
        }
        return Resultado;
    }

    public DataSet MuestraCatInconformidad()
    {
        oData.DataBase = BasedeDatos;
        // Uses the same parameter mapping as Guarda plus @Tipo from TipoConsulta, which defaults
        // to 0.
        oData.Sentencia = "exec sp_FHL_inconformidadCabConsulta @ID_Inconformidad = " 
            + ID_Inconformidad.ToString() 
            + ",@ID_TipoInconformidad = "
            + ID_TipoInconformidad.ToString()
            + ",@ID_CategoriaInconformidad = "
            + (ID_CategoriaInconformidad <= 0 ? "-1" : ID_CategoriaInconformidad.ToString())
            + ",@ID_PersonaUsuario = "
            + ID_PersonaUsuario.ToString()
            + ",@inco_Descripcion = '"
            + EscapaTexto(inco_Descripcion.Trim()) 
            + "',@Tipo = " + TipoConsulta.ToString()
            + ",@id_Estatus = " + ID_Estatus.ToString()
            + ",@ID_ProductoFamilia = " + (ID_ProductoFamilia <= 0 ? "NULL" : ID_ProductoFamilia.ToString());
        oData.GetData(ref dsInconformidad);
        return dsInconformidad;
    }

    public DataSet MuestraInconformidadComponentes()
    {
        oData.DataBase = BasedeDatos;
        // The first positional argument is fixed at 1. An unset ClaveProducto is sent as ''
        // because EscapaTexto turns null into "".
        oData.Sentencia = "exec sp_FH_MuestraInconformidadComponentes " +
            "1," +
            ID_ProductoFamilia.ToString() + ",'" +
            EscapaTexto(ClaveProducto) + "'";
        oData.GetData(ref dsInconformidad);
         return dsInconformidad;
    }

     public DataSet CargaGradoInconformidad()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_InconformidadGradoConsulta ";
        oData.GetData(ref dsInconformidad);
        return dsInconformidad;
    }



     public DataSet CargaCombo()
     {
         oData.DataBase = "FH_CIL";
         oData.Sentencia = "EXEC sp_FHL_ConsultaCatInconformidad ";
         oData.GetData(ref dsInconformidad);
         return dsInconformidad;
     }

    /// <summary>
    /// Doubles single quotes so text stays inside its SQL literal; null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_Inconformidad
    {
        get { return m_ID_Inconformidad; }
        set { m_ID_Inconformidad = value; }
    }
    public int ID_TipoInconformidad
    {
        get { return m_ID_TipoInconformidad; }
        set { m_ID_TipoInconformidad = value; }   
    }
    public int ID_CategoriaInconformidad
    {
        get { return m_ID_CategoriaInconformidad; }
        set { m_ID_CategoriaInconformidad = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return m_ID_PersonaUsuario; }
        set { m_ID_PersonaUsuario = value; }

    }
    public string inco_Descripcion
    {
        get { return m_inco_Descripcion; }
        set { m_inco_Descripcion = value; }
    }
    public string ErrorInconformidad
    {
        get { return m_ErrorCat_Inconformidad; }
        set { m_ErrorCat_Inconformidad = value; }
    }
    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }
    public DateTime inco_FechaRegistro 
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
        set { m_TipoConsulta = value;  }
    }
    /// <summary>
    /// Auto-property defaulting to 0, which every query above translates to NULL.
    /// </summary>
    public int ID_ProductoFamilia { get; set; }
    public string ClaveProducto { get; set; }
    public string Sentencia { get; set; }
    public int Tipo
    {
        get
        {
            return lI_Tipo;
        }
        set
        {
            lI_Tipo = value;
        }
    }
}
