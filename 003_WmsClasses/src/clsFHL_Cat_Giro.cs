/*
 * Fills the combo data from fh_ads..sp_FHL_ConsultaCatGiro using the object's Tipo, ID_Giro,
 * Gir_Nombre and ID_PersonaUsuario, so set those and BasedeDatos before calling CargaComboGiro.
 */
using System;
using System.Data;

public class clsFHL_Cat_Giro
{
    int lI_ID_Giro;
    int lI_Tipo;
    int lI_ID_PersonaUsuario;

    private DataAccess loData = new DataAccess();
    string lSt_Gir_Nombre = "";
    string lSt_DataBase = "";
    DataSet ldsCatGiro = new DataSet();

    public clsFHL_Cat_Giro(){}

    public DataSet CargaComboGiro()
    {
        loData.DataBase = BasedeDatos;
        // Arguments are positional in the order type, id, name, user, and only the name is quoted
        // and escaped. Gir_Nombre starts as "" but must not be set to null, since ToString is
        // called on it.
        loData.Sentencia = "fh_ads..sp_FHL_ConsultaCatGiro " + Tipo.ToString().Trim() + "," + ID_Giro.ToString().Trim() + ",'" + EscapaTexto(Gir_Nombre.ToString().Trim()) + "'," + ID_PersonaUsuario.ToString();
        loData.GetData(ref ldsCatGiro);
        return ldsCatGiro;
    }

    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_Giro 
    {
        get { return lI_ID_Giro; }
        set { lI_ID_Giro = value; }
    }

    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public string Gir_Nombre
    {
        get { return lSt_Gir_Nombre; }
        set { lSt_Gir_Nombre = value; }
    }

    public string BasedeDatos
    { 
        get{return lSt_DataBase;}
        set{lSt_DataBase=value;}
    }
}
