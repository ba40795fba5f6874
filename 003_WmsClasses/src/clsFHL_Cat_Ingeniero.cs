/*
 * Lists and saves engineer records through the single procedure sp_FHL_Ingeniero, choosing the
 * operation with @tipo: 1 in CargaCombo, 3 in CargarIngenieros and 2 in GuardarIngeniero. The two
 * listing methods append a filter only when its property is non-blank, or non-zero for
 * ID_Ingeniero. The save sends nearly every field. All three methods put their result in the
 * public dsIngeniero field.
 */
using System;
using System.Data;
using System.Web;

public class clsFHL_Cat_Ingeniero
{
    int lSt_ID_PersonaUsuario;
    int lSt_ID_Estatus;
    int lSt_ID_Persona;
    int lSt_ID_IngenieroSupervisor;
    private DataAccess loData = new DataAccess();
    int lSt_ID_Ingeniero = 0;
    string lSt_DataBase = "";
    /// <summary>
    /// The string fields start as "". CargaCombo and CargarIngenieros call Trim on Ing_IDCliente,
    /// Ing_Usuario and Ing_Nombre, so setting any of those to null makes the methods that trim it
    /// throw.
    /// </summary>
    string lSt_Ing_Usuario = "";
    string lSt_Ing_IDCliente = "";
    string lSt_Ing_Nombre = "";
    string lSt_Ing_Paterno = "";
    string lSt_Ing_Materno = "";
    string lSt_Ing_Grupo = "";
    string lSt_Ing_Subgrupo = "";
    string lSt_Ing_Roll = "";
    string lSt_Ing_Ciudad = "";
    string lSt_Ing_Correo = "";
    string lSt_Ing_CorreoSupervisor = "";
    string lSt_Ing_UsuarioSupervisor = "";
    /// <summary>
    /// Public and shared by all three queries, so it holds whichever result was loaded last and
    /// callers can read it directly.
    /// </summary>
    public DataSet dsIngeniero = new DataSet();
	
    public clsFHL_Cat_Ingeniero(){}

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;
        // Each optional filter begins with a comma so it chains after @tipo = 1. Example:
        // Ing_IDCliente "C1" with an empty Ing_Usuario gives "EXECUTE sp_FHL_Ingeniero @tipo = 1 ,
        // @Ing_IDCliente = 'C1'".
        loData.Sentencia = "EXECUTE sp_FHL_Ingeniero @tipo = 1 " + 
        (string.IsNullOrEmpty(Ing_IDCliente.Trim()) ? "" : ",  @Ing_IDCliente = '" + EscapaTexto(Ing_IDCliente.Trim()) + "'") +
        (string.IsNullOrEmpty(Ing_Usuario.Trim()) ? "" : ",  @Ing_Usuario = '" + EscapaTexto(Ing_Usuario.Trim()) + "'");

        loData.GetData(ref dsIngeniero);
        return dsIngeniero;
    }

    public DataSet CargarIngenieros()
    {
        loData.DataBase = BasedeDatos;
        // ID_Ingeniero 0 means no id filter. Emptiness is tested on the trimmed text but the
        // untrimmed text is sent, so a value of only blanks is left out while " ab " keeps its
        // spaces.
        loData.Sentencia = "EXECUTE sp_FHL_Ingeniero @tipo = 3 " + 
            (ID_Ingeniero == 0 ? "" : " ,@ID_Ingeniero = " + ID_Ingeniero.ToString()) +
            (string.IsNullOrEmpty(Ing_IDCliente.Trim()) ? "" : " ,@Ing_IDCliente = '" + EscapaTexto(Ing_IDCliente) + "'") +
            (string.IsNullOrEmpty(Ing_Usuario.Trim()) ? "" : " ,@Ing_Usuario = '" + EscapaTexto(Ing_Usuario) + "'") +
            (string.IsNullOrEmpty(Ing_Nombre.Trim()) ? "" : " ,@Ing_Nombre = '" + EscapaTexto(Ing_Nombre) + "'");
        loData.GetData(ref dsIngeniero);
        return dsIngeniero;
    }

    public DataSet GuardarIngeniero()
    {
        loData.DataBase = BasedeDatos;
        // ID_Persona is the only field omitted, and only when it is 0. ID_IngenieroSupervisor is
        // sent even when 0, and ID_Ingeniero goes last. Text passes through EscapaTexto, so a null
        // string is sent as ''.
        loData.Sentencia = "EXEC sp_FHL_Ingeniero @tipo = 2 " + 
            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString() + 
            ",@ID_Estatus = " + ID_Estatus.ToString() +
            (ID_Persona == 0 ? "" : ",@ID_Persona = " + ID_Persona.ToString()) +
            ",@ID_IngenieroSupervisor = " + ID_IngenieroSupervisor.ToString() +
            ",@Ing_Usuario = '" + EscapaTexto(Ing_Usuario) + "'" + 
            ",@Ing_IDCliente = '" + EscapaTexto(Ing_IDCliente) + "'" +
            ",@Ing_Nombre = '" + EscapaTexto(Ing_Nombre) + "'" +
            ",@Ing_Paterno = '" + EscapaTexto(Ing_Paterno) + "'" +
            ",@Ing_Materno = '" + EscapaTexto(Ing_Materno) + "'" +
            ",@Ing_UsuarioSupervisor = '" + EscapaTexto(Ing_UsuarioSupervisor) + "'" +
            ",@Ing_Grupo = '" + EscapaTexto(Ing_Grupo) + "'" +
            ",@Ing_Subgrupo = '" + EscapaTexto(Ing_Subgrupo) + "'" +
            ",@Ing_Roll = '" + EscapaTexto(Ing_Roll) + "'" +
            ",@Ing_Ciudad = '" + EscapaTexto(Ing_Ciudad) + "'" +
            ",@Ing_Correo = '" + EscapaTexto(Ing_Correo) + "'" +
            ",@Ing_CorreoSupervisor = '" + EscapaTexto(Ing_CorreoSupervisor) + "'" +
            ",@ID_Ingeniero = " + ID_Ingeniero.ToString();
        loData.GetData(ref dsIngeniero);
        return dsIngeniero;
    }

    /// <summary>
    /// Doubles single quotes so text stays inside its SQL literal; null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_Ingeniero
    {
        get
        {
            return lSt_ID_Ingeniero;
        }
        set
        {
            lSt_ID_Ingeniero = value;
        }
    }
    public int ID_PersonaUsuario
    {
        get
        {
            return lSt_ID_PersonaUsuario;
        }
        set
        {
            lSt_ID_PersonaUsuario = value;
        }
    }

    public int ID_Estatus
    {
        get
        {
            return lSt_ID_Estatus;
        }
        set
        {
            lSt_ID_Estatus = value;
        }
    }

    public int ID_Persona
    {
        get
        {
            return lSt_ID_Persona;
        }
        set
        {
            lSt_ID_Persona = value;
        }
    }

    public int ID_IngenieroSupervisor
    {
        get
        {
            return lSt_ID_IngenieroSupervisor;
        }
        set
        {
            lSt_ID_IngenieroSupervisor = value;
        }
    }

    public string Ing_Usuario
    {
        get
        {
            return lSt_Ing_Usuario;
        }
        set
        {
            lSt_Ing_Usuario = value;
        }
    }

    public string Ing_IDCliente
    {
        get
        {
            return lSt_Ing_IDCliente;
        }
        set
        {
            lSt_Ing_IDCliente = value;
        }
    }

    public string Ing_Nombre
    {
        get
        {
            return lSt_Ing_Nombre;
        }
        set
        {
            lSt_Ing_Nombre = value;
        }
    }

    public string Ing_Paterno
    {
        get
        {
            return lSt_Ing_Paterno;
        }
        set
        {
            lSt_Ing_Paterno = value;
        }
    }

    public string Ing_Materno
    {
        get
        {
            return lSt_Ing_Materno;
        }
        set
        {
            lSt_Ing_Materno = value;
        }
    }

    public string Ing_UsuarioSupervisor
    {
        get
        {
            return lSt_Ing_UsuarioSupervisor;
        }
        set
        {
            lSt_Ing_UsuarioSupervisor = value;
        }
    }

    public string Ing_Grupo
    {
        get
        {
            return lSt_Ing_Grupo;
        }
        set
        {
            lSt_Ing_Grupo = value;
        }
    }

    public string Ing_Subgrupo
    {
        get
        {
            return lSt_Ing_Subgrupo;
        }
        set
        {
            lSt_Ing_Subgrupo = value;
        }
    }

    public string Ing_Roll
    {
        get
        {
            return lSt_Ing_Roll;
        }
        set
        {
            lSt_Ing_Roll = value;
        }
    }

    public string Ing_Ciudad
    {
        get
        {
            return lSt_Ing_Ciudad;
        }
        set
        {
            lSt_Ing_Ciudad = value;
        }
    }

    public string Ing_Correo
    {
        get
        {
            return lSt_Ing_Correo;
        }
        set
        {
            lSt_Ing_Correo = value;
        }
    }

    public string Ing_CorreoSupervisor
    {
        get
        {
            return lSt_Ing_CorreoSupervisor;
        }
        set
        {
            lSt_Ing_CorreoSupervisor = value;
        }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
