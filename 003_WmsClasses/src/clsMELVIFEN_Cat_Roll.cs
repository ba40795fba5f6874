/*
 * Wraps the stored procedures that read role records. Callers set the filter properties and
 * BasedeDatos first, then call one of the two load methods. Each method points the shared
 * DataAccess at that database, builds the command text by concatenation, and fills one DataSet
 * held by the instance. It then returns that DataSet.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Data;


public class clsMELVIFEN_Cat_Roll
{
	//Propiedades Datos
	private int lI_ID_Roll;
	public int ID_Roll{
		get{ return lI_ID_Roll;}
		set{lI_ID_Roll=value;}
	}
	//fin Datos
	
	//Propiedades seguridad
	private int lI_ID_Jerarquia;
	public int ID_Jerarquia{
		get{ return lI_ID_Jerarquia;}
		set{lI_ID_Jerarquia=value;}
	}
	private int lI_ID_Giro;
	public int ID_Giro{
		get{ return lI_ID_Giro;}
		set{lI_ID_Giro=value;}
	}
	private int lI_Rol_Estatus;
	public int Rol_Estatus{
		get{ return lI_Rol_Estatus;}
		set{lI_Rol_Estatus=value;}
	}
		
	private int lI_TipoBusqueda;
	public int TipoBusqueda{
		get{ return lI_TipoBusqueda;}
		set{lI_TipoBusqueda=value;}
	}
	
	private int lI_Persona;
	public int Persona{
		get{ return lI_Persona;}
		set{lI_Persona=value;}
	}
	
	private int lI_ID_PersonaUsuario;
	public int ID_PersonaUsuario{
		get{ return lI_ID_PersonaUsuario;}
		set{lI_ID_PersonaUsuario=value;}
	}
	
	private int lI_ID_PersonaEntidad;
	public int ID_PersonaEntidad{
		get{ return lI_ID_PersonaEntidad;}
		set{lI_ID_PersonaEntidad=value;}
	}
	
	private string lSt_Rol_Nombre;
	public string Rol_Nombre{
		get{ return lSt_Rol_Nombre;}
		set{lSt_Rol_Nombre=value;}
	}
	
	private string lSt_Rol_Nombre_EN_US;
	public string Rol_Nombre_EN_US{
		get{ return lSt_Rol_Nombre_EN_US;}
		set{lSt_Rol_Nombre_EN_US=value;}
	}
	
	
	
	private string lSt_DataBase;
	public string BasedeDatos
	{
		get{ return lSt_DataBase;}
		set{lSt_DataBase=value;}
	}
	private DataAccess loData = new DataAccess();
	
	/// <summary>
	/// The same DataSet instance is passed to GetData by both load methods and handed back to the
	/// caller, so the results of both methods share one object.
	/// </summary>
	private DataSet ldsCatRoll = new DataSet();
	
	#region Constructor
	
	public clsMELVIFEN_Cat_Roll()
	{
	}
	#region Methods
	
	/// <summary>
	/// Sends seven positional arguments in this order, so the order of the concatenation must match
	/// the parameter order of sp_MELVIFEN_RollConsulta. Rol_Nombre must be set, since calling
	/// ToString on a null name throws.
	/// </summary>
	public DataSet CargaRoll()
	{
		// Every call sets the database again, so changing BasedeDatos between calls takes effect
		// on the next query.
		loData.DataBase = BasedeDatos; 
		
		// The name goes in as a quoted SQL literal with each single quote doubled. For example,
		// O'Neil is sent as 'O''Neil'. Every other argument is an unquoted integer.
		loData.Sentencia  = "sp_MELVIFEN_RollConsulta "+ID_Roll.ToString().Trim()+","+Rol_Estatus.ToString().Trim()+",'"+Rol_Nombre.ToString().Trim().Replace("'", "''")+"'";
		loData.Sentencia += ","+TipoBusqueda.ToString().Trim()+","+Persona.ToString().Trim()+"," + ID_PersonaUsuario.ToString().Trim() + "," + ID_PersonaEntidad.ToString().Trim();
		
		loData.GetData(ref ldsCatRoll);
		
		return ldsCatRoll;
	}
    
    /// <summary>
    /// Sends a single argument, ID_PersonaEntidad, and none of the other filter properties.
    /// </summary>
    public DataSet CargaRollGlobal()
    {
		loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_RollConsultaGlobal "+ID_PersonaEntidad.ToString();
        loData.GetData(ref ldsCatRoll);
        
        return ldsCatRoll;
    }
	
	#endregion
	#endregion
	
}
