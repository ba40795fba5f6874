/*
 * Wraps the stored procedures that read and edit menu permissions by person, role, application,
 * module and menu. Callers set BasedeDatos and the properties a procedure needs, then call the
 * matching load method. Each method repoints the shared DataAccess and builds an EXECUTE statement
 * with positional arguments. It then fills and returns the same DataSet field. The options, person
 * and application procedures take no arguments, so they ignore every property except BasedeDatos.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Data;


public class clsMELVIFEN_Cat_Seguridad
{
	//Propiedades Datos
	private int lI_ID_Permiso;
	public int ID_Permiso{
		get{ return lI_ID_Permiso;}
		set{lI_ID_Permiso=value;}
	}
	//fin Datos
	
	//Propiedades seguridad
	private int lI_ID_Roll;
	public int ID_Roll{
		get{ return lI_ID_Roll;}
		set{lI_ID_Roll=value;}
	}

	private int lI_ID_Persona;
	public int ID_Persona{
		get{ return lI_ID_Persona;}
		set{lI_ID_Persona=value;}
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
	
	private int lI_ID_Menu;
	public int ID_Menu{
		get{ return lI_ID_Menu;}
		set{lI_ID_Menu=value;}
	}

	private string lSt_Per_Lectura;
	public string Per_Lectura{
		get{ return lSt_Per_Lectura;}
		set{lSt_Per_Lectura=value;}
	}
	private string lSt_Per_Escritura;
	public string Per_Escritura{
		get{ return lSt_Per_Escritura;}
		set{lSt_Per_Escritura=value;}
	}
	
	private string lSt_Per_Visible;
	public string Per_Visible{
		get{ return lSt_Per_Visible;}
		set{lSt_Per_Visible=value;}
	}
	
	/// <summary>
	/// This field holds a string even though its prefix matches the integer fields. It is sent to
	/// the edit procedure as a quoted value.
	/// </summary>
	private string lI_Opt;
	public string Opt{
		get{ return lI_Opt;}
		set{lI_Opt=value;}
	}

	private string lSt_DataBase;
	public string BasedeDatos
	{
		get{ return lSt_DataBase;}
		set{lSt_DataBase=value;}
	}
	
	private int lI_ID_Aplicacion;
	public int ID_Aplicacion
	{
		get{ return lI_ID_Aplicacion;}
		set{lI_ID_Aplicacion=value;}
	}
	
	private int lI_ID_Modulo;
	public int ID_Modulo
	{
		get{ return lI_ID_Modulo;}
		set{lI_ID_Modulo=value;}
	}
	
	private int lI_TipoBusqueda;
	public int TipoBusqueda{
		get{ return lI_TipoBusqueda;}
		set{lI_TipoBusqueda=value;}
	}

	private DataAccess loData = new DataAccess();
	
	/// <summary>
	/// Every method fills and returns this one DataSet, so successive calls on an instance pass the
	/// same object to GetData.
	/// </summary>
	private DataSet ldsCatSeguridad = new DataSet();
	
	#region Constructor
	
	public clsMELVIFEN_Cat_Seguridad()
	{
	}
	#region Methods
	
	public DataSet CargaSeguridadCab()
	{
		loData.DataBase = BasedeDatos; 
		
		// The four integers go in the order person, role, application, module. The edit call
		// repeats this prefix exactly.
		loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadCab "+ID_Persona.ToString().Trim()+"," + ID_Roll.ToString().Trim()+ ","+ID_Aplicacion.ToString().Trim()+","+ID_Modulo.ToString().Trim();

		loData.GetData(ref ldsCatSeguridad);
		
		return ldsCatSeguridad;
	}
	
	public DataSet CargaSeguridadCabEdit()
	{
		loData.DataBase = BasedeDatos; 
		
		loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadCabEdit "+ID_Persona.ToString().Trim()+"," + ID_Roll.ToString().Trim()+ ","+ID_Aplicacion.ToString().Trim()+","+ID_Modulo.ToString().Trim();
		// This line appends the menu id and then four quoted strings: read, write, visible and
		// Opt. Each string has its quotes doubled. All four must be set, because ToString and Trim
		// are called on each one.
		loData.Sentencia += ","+ID_Menu.ToString().Trim()+",'"+Per_Lectura.ToString().Trim().Replace("'", "''")+"','"+Per_Escritura.ToString().Trim().Replace("'", "''")+"','"+Per_Visible.ToString().Trim().Replace("'", "''")+"','"+Opt.ToString().Trim().Replace("'", "''")+"'";

		loData.GetData(ref ldsCatSeguridad);
		
		return ldsCatSeguridad;
	}
    
    public DataSet CargaSeguridadMenuOpcion(){
        loData.DataBase = BasedeDatos;
        // Takes no arguments, so no filter property affects the result.
        loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadMenuOpcion";
        
        loData.GetData(ref ldsCatSeguridad);

        return ldsCatSeguridad;
	}
    
    public DataSet CargaSeguridadMenuPersona(){
        loData.DataBase = BasedeDatos;
        loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadMenuPersona";
        
        loData.GetData(ref ldsCatSeguridad);

        return ldsCatSeguridad;
	}
	
	public DataSet CargaSeguridadMenuPersonaRoll(){
        loData.DataBase = BasedeDatos;
        // Sends five integers in the order role, search type, person, user, entity. The stored
        // procedure relies on position, so this order must match it.
        loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadMenuPersonaRoll "+ID_Roll.ToString().Trim()+ ","+TipoBusqueda.ToString().Trim()+ ","+ID_Persona.ToString().Trim()+ ","+ID_PersonaUsuario.ToString().Trim()+ ","+ID_PersonaEntidad.ToString().Trim();
        
        loData.GetData(ref ldsCatSeguridad);

        return ldsCatSeguridad;
	}
    
    public DataSet CargaSeguridadMenuAplicacion()
	{
		loData.DataBase = BasedeDatos; 
		
		// The statement ends with a trailing space and passes no arguments.
		loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadMenuAplicacion "; 

		loData.GetData(ref ldsCatSeguridad);
		
		return ldsCatSeguridad;
	}
    
    public DataSet CargaSeguridadMenuModulo()
	{
		loData.DataBase = BasedeDatos; 
		
		// Filters only by ID_Aplicacion, so a module list follows from the application chosen.
		loData.Sentencia  = "EXECUTE sp_MELVIFEN_SeguridadMenuModulo "+ID_Aplicacion.ToString(); 

		loData.GetData(ref ldsCatSeguridad);
		
		return ldsCatSeguridad;
	}
	#endregion
	#endregion
	
}
