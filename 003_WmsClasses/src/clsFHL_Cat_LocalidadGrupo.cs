/*
 * Calls sp_FHL_LocalidadGrupo, whose first argument picks the action: 0 with the user id, 1 with a
 * group id and 2 with id, description and user for a save. Every method leaves its result in the
 * shared ldsCatLocalidadGrupo field.
 */
using System;
using System.Data;


public class clsFHL_Cat_LocalidadGrupo
{
    int lI_ID_LocalidadGrupo = 0;
    int lI_ID_PersonaUsuario;
    string lSt_DescripcionGrupo;
    string lSt_DataBase;
    DateTime lDt_LocG_FechaRegistro;

    private DataAccess loData = new DataAccess();
    DataSet ldsCatLocalidadGrupo = new DataSet();

    public clsFHL_Cat_LocalidadGrupo() { }

    public DataSet CargaComboLocalidadGrupo()
    {
        loData.DataBase = BasedeDatos;
        // Named parameters, unlike the two positional calls below; only ID_PersonaUsuario is sent
        // as a filter.
        loData.Sentencia = "sp_FHL_LocalidadGrupo @tipo=0,@id_PersonaUsuario="+this.ID_PersonaUsuario.ToString();

        loData.GetData(ref ldsCatLocalidadGrupo);
        return ldsCatLocalidadGrupo;
    }

    public DataSet CargaLocalidadGrupo()
    {
        loData.DataBase = BasedeDatos;
        // ID_LocalidadGrupo defaults to 0, so an unset id sends "sp_FHL_LocalidadGrupo 1,0".
        loData.Sentencia = "sp_FHL_LocalidadGrupo 1," +
            ID_LocalidadGrupo.ToString().Trim()+"";
        loData.GetData(ref ldsCatLocalidadGrupo);
        return ldsCatLocalidadGrupo;
    }

    public DataSet GuardaLocalidadGrupo()
    {
        loData.DataBase = BasedeDatos;
        // LocG_DescripcionGrupo has no initializer, so it must be set before saving or its
        // ToString call throws. Example: id 0, description "Norte" and user 7 give
        // "sp_FHL_LocalidadGrupo 2,0,'Norte',7".
        loData.Sentencia = "sp_FHL_LocalidadGrupo 2," +
            ID_LocalidadGrupo.ToString().Trim() +",'"+
            EscapaTexto(LocG_DescripcionGrupo.ToString().Trim())+"',"+
            ID_PersonaUsuario.ToString().Trim();
        loData.GetData(ref ldsCatLocalidadGrupo);
        return ldsCatLocalidadGrupo;
    }

    /// <summary>
    /// Doubles single quotes so the description stays inside its SQL literal; null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_LocalidadGrupo
    {
        get { return lI_ID_LocalidadGrupo; }
        set { lI_ID_LocalidadGrupo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public DateTime LocG_FechaRegistro
    {
        get { return lDt_LocG_FechaRegistro; }
        set { lDt_LocG_FechaRegistro = value; }
    }

    public string LocG_DescripcionGrupo
    {
        get { return lSt_DescripcionGrupo; }
        set { lSt_DescripcionGrupo = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
