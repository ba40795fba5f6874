/*
 * Reads and saves locations through sp_FHL_Localidad and sp_FHL_ConsultaCatLocalidad, building
 * each call from the object's properties. GuardaLocalidad sends both the current and the _Ant
 * warehouse and location values, with OptWeb as the option, while the load methods use fixed
 * options such as 0 or 3. All methods share the ldsCatLocalidad field for their result.
 */
using System;
using System.Data;


public class clsFHL_Cat_Localidad
{
    int lI_OptWeb;
    int lI_ID_Almacen;
    int lI_ID_PersonaUsuario;
    int lI_ID_Almacen_Ant;
    /// <summary>
    /// ID_Localidad, ID_Localidad_Ant and BasedeDatos start null. CargaLocalidad, ConsultaLocalidad
    /// and GuardaLocalidad call ToString on the location fields and throw if they are still unset.
    /// </summary>
    string lSt_ID_Localidad;
    string lSt_DataBase;
    string lSt_ID_Localidad_Ant;
    DateTime lDt_Loc_FechaRegistro;

    private DataAccess loData = new DataAccess();
    int lI_ID_LocalidadGrupo = 0;
    int lI_ID_Ingeniero = 0;
    string lSt_Descripcion="";
    DataSet ldsCatLocalidad=new DataSet();

    public clsFHL_Cat_Localidad() { }

    public DataSet CargaComboLocalidad()
    {
        loData.DataBase=BasedeDatos;
        // Positional call with only the option 0, so no warehouse or location filter is passed.
        loData.Sentencia = "EXECUTE sp_FHL_Localidad 0";

        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }

    public DataSet CargaLocalidad()
    {
        loData.DataBase = BasedeDatos;
        // Same option 0 as CargaComboLocalidad, plus warehouse and location as positional
        // arguments. Example: ID_Almacen 5 and ID_Localidad "A-01" give "EXECUTE sp_FHL_Localidad
        // 0,5,'A-01'".
        loData.Sentencia = "EXECUTE sp_FHL_Localidad 0," +
            ID_Almacen.ToString()+ ",'"+
            EscapaTexto(ID_Localidad.ToString().Trim())+
            "'";

        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }

    public DataSet ConsultaLocalidad()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_FHL_Localidad  @OptWeb = 3" +
            ", @ID_Almacen = " + ID_Almacen.ToString() +
            ", @ID_Localidad = '" + EscapaTexto(ID_Localidad.ToString()) + "'";
        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }
    
    public DataSet GuardaLocalidad()
    {
        loData.DataBase = BasedeDatos;
        // OptWeb defaults to 0 and is taken as set. Loc_Prioridad's text is added through
        // clsFHL_ClaseBase.ValidaParametro rather than concatenated directly like the other
        // fields.
        loData.Sentencia = "EXECUTE sp_FHL_Localidad  @OptWeb = " + OptWeb.ToString() +
            ", @ID_Almacen = " + ID_Almacen.ToString() +
            ", @ID_Localidad = '" + EscapaTexto(ID_Localidad.ToString()) + "'"+
            ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() +
            ", @ID_Almacen_Ant = " + ID_Almacen_Ant.ToString()+
            ", @ID_Localidad_Ant = '" + EscapaTexto(ID_Localidad_Ant.ToString()) +"'" +
            ", @id_localidadGrupo = " + ID_LocalidadGrupo.ToString().Trim() +
            ", @ID_Ingeniero = " + ID_Ingeniero.ToString() +
            clsFHL_ClaseBase.ValidaParametro(",@Loc_Prioridad", Loc_Prioridad.ToString(),false);
        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // The first argument is 1, where CargaLocalidades passes @ParaCombo = 0. The numeric user
        // id is sent inside quotes.
        loData.Sentencia = "sp_FHL_ConsultaCatLocalidad 1,"+ 
            this.ID_Almacen.ToString()+",'"+
            this.ID_PersonaUsuario.ToString().Trim()+"'";
        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }

    public DataSet CargaLocalidades()
    {
        loData.DataBase = BasedeDatos;
        // Uses named parameters. Descripcion defaults to "" and is trimmed and escaped before
        // being quoted.
        loData.Sentencia = "EXECUTE sp_FHL_ConsultaCatLocalidad " +
            " @ParaCombo = 0 " +
            ", @id_almacen = " + ID_Almacen.ToString() +
            ", @Descripcion = '" + EscapaTexto(Descripcion.ToString().Trim()) + "'"; 
        loData.GetData(ref ldsCatLocalidad);
        return ldsCatLocalidad;
    }

    /// <summary>
    /// Doubles single quotes so text stays inside its SQL literal; null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int OptWeb
    {
        get { return lI_OptWeb; }
        set { lI_OptWeb = value; }
    }

    public int ID_Almacen
    {
        get { return lI_ID_Almacen; }
        set { lI_ID_Almacen = value; }
    }

    public string ID_Localidad
    {
        get { return lSt_ID_Localidad; }
        set { lSt_ID_Localidad = value; }
    }
    public string Descripcion
    {
        get { return lSt_Descripcion; }
        set { lSt_Descripcion = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public DateTime Loc_FechaRegistro
    {
        get { return lDt_Loc_FechaRegistro; }
        set { lDt_Loc_FechaRegistro = value; }
    }

    public int ID_Almacen_Ant
    {
        get { return lI_ID_Almacen_Ant; }
        set { lI_ID_Almacen_Ant = value; }
    }

    public int ID_Ingeniero
    {
        get { return lI_ID_Ingeniero; }
        set { lI_ID_Ingeniero = value; }
    }

    public string ID_Localidad_Ant
    {
        get { return lSt_ID_Localidad_Ant; }
        set { lSt_ID_Localidad_Ant = value; }
    }
    public int ID_LocalidadGrupo
    {
        get { return lI_ID_LocalidadGrupo; }
        set { lI_ID_LocalidadGrupo = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    public int Loc_Prioridad { get; set; }
}
