/*
 * Builds EXEC statements from the object's five ids and runs them against the database named in
 * BasedeDatos, plus a uniform lookup keyed on the natural person's id. BasedeDatos must be set
 * before any call, since each method copies it into the data access object first. Every method
 * passes the same ds field by reference to GetData and returns it to the caller.
 */
using System;
using System.Data;

/// <summary>
/// Links a natural person to an organisation through sp_MELVIFEN_PersonaFisicaEntidad. The first
/// argument picks the action: 0 loads, 1 saves, 2 deletes.
/// </summary>
public class clsMELVIFEN_PersonaFisicaEntidad
{
    string lSt_DataBase;
    /// <summary>
    /// All ids start at 0, which is the value the procedure receives for any id the caller leaves
    /// unset.
    /// </summary>
    int li_ID_PersonaFisicaEntidad = 0;
    int li_ID_PersonaFisica = 0;
    int li_ID_PersonaEntidad = 0;
    int li_ID_PersonaUsuario = 0;
    int li_ID_Estatus = 0;

    private DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();

	public clsMELVIFEN_PersonaFisicaEntidad()
	{
        
    }


    public DataSet CargaPersonaFisicaEntidad()
    {
        loData.DataBase = this.BasedeDatos;
        // Arguments go positionally as quoted strings in the order user, link id, person,
        // organisation, status. With ID_PersonaUsuario 3 and the rest at 0 the text is exec
        // sp_MELVIFEN_PersonaFisicaEntidad 0,'3','0','0','0','0'.
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 0,'"+this.ID_PersonaUsuario.ToString().Trim() +
        "','"+this.ID_PersonaFisicaEntidad.ToString().Trim()
        +"','"+this.ID_PersonaFisica.ToString().Trim()
        + "','" + this.ID_PersonaEntidad.ToString().Trim() +
        "','" + this.ID_Estatus.ToString().Trim()+"'";

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet CargaUniformes()
    {
        loData.DataBase = this.BasedeDatos;
        // Unlike the other calls this one uses a named parameter and sends only ID_PersonaFisica,
        // without quotes.
        loData.Sentencia = "exec sp_MELVIFEN_UniformesConsulta " +
        "@Id_persona=" + this.ID_PersonaFisica.ToString().Trim() + "";

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet GuardaPersonaFisicaEntidad()
    {
        loData.DataBase = this.BasedeDatos;
        // Same argument list and order as the load, with 1 as the action.
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 1,'" +
        this.ID_PersonaUsuario.ToString().Trim() +
        "','" + this.ID_PersonaFisicaEntidad.ToString().Trim()
        + "','" + this.ID_PersonaFisica.ToString().Trim()
        + "','" + this.ID_PersonaEntidad.ToString().Trim() +
        "','" + this.ID_Estatus.ToString().Trim() + "'";

        loData.GetData(ref ds);
        return ds;
    }

    public DataSet BorraPersonaFisicaEntidad()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaEntidad 2,'" +
        this.ID_PersonaUsuario.ToString().Trim() +
        "','" + this.ID_PersonaFisicaEntidad.ToString().Trim()
        + "','" + this.ID_PersonaFisica.ToString().Trim()
        + "','" + this.ID_PersonaEntidad.ToString().Trim() +
        "','" + this.ID_Estatus.ToString().Trim() + "'";

        loData.GetData(ref ds);
        return ds;
    }

    public int ID_PersonaFisicaEntidad
    {
        get { return li_ID_PersonaFisicaEntidad; }
        set { li_ID_PersonaFisicaEntidad = value; }
    }

    public int ID_PersonaFisica
    {
        get { return li_ID_PersonaFisica; }
        set { li_ID_PersonaFisica = value; }
    }

    public int ID_PersonaEntidad
    {
        get { return li_ID_PersonaEntidad; }
        set { li_ID_PersonaEntidad = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return li_ID_PersonaUsuario; }
        set { li_ID_PersonaUsuario = value; }
    }

    public int ID_Estatus
    {
        get { return li_ID_Estatus; }
        set { li_ID_Estatus = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }


}
