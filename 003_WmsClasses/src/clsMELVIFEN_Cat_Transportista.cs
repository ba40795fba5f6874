/*
 * Handles carriers: a combo list, saves in two forms, and an on-transit query. The class inherits
 * clsFHL_ClaseBase. CargaCombo and GuardaTransportista run through a DataAccess of their own
 * against BasedeDatos. GuardaTransportistaBool and Consulta_OnTransit use the inherited Sentencia
 * and executors instead. BasedeDatos reads and writes the inherited BaseDeDatos.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Data;


public class clsMELVIFEN_Cat_Transportista : clsFHL_ClaseBase
{
	//Propiedades general
	
	private int lI_OptWeb;
	public int OptWeb{
		get{ return lI_OptWeb;}
		set{lI_OptWeb=value;}
	}
	
	private int lI_ID_Transportista;
	public int ID_Transportista{
		get{ return lI_ID_Transportista;}
		set{lI_ID_Transportista=value;}
	}
	
	private int lI_ID_ViaComunicacion;
	public int ID_ViaComunicacion{
		get{ return lI_ID_ViaComunicacion;}
		set{lI_ID_ViaComunicacion=value;}
	}
	
	private int lI_ID_PersonaUsuario;
	public int ID_PersonaUsuario{
		get{ return lI_ID_PersonaUsuario;}
		set{lI_ID_PersonaUsuario=value;}
	}
	//fin Datos
	
	//Propiedades Datos
	private string lSt_Tra_Descripcion;
	public string Tra_Descripcion{
		get{ return lSt_Tra_Descripcion;}
		set{lSt_Tra_Descripcion=value;}
	}
	
	private string lSt_DataBase;
	public string BasedeDatos
	{
		get{ return BaseDeDatos;}
		set{BaseDeDatos=value;}
	}
	
	private string lSt_Tra_SCAC;
	public string Tra_SCAC{
		get{ return lSt_Tra_SCAC;}
		set{lSt_Tra_SCAC=value;}
	}
	
	private DateTime lDt_Tra_FechaRegistro;
	public DateTime Tra_FechaRegistro{
		get{ return lDt_Tra_FechaRegistro;}
		set{lDt_Tra_FechaRegistro=value;}
	}
        
    public int Tra_ClaveTransportistaDeCliente { get; set; }
	//fin Datos
	
	private DataAccess loData = new DataAccess();
	
	/// <summary>
	/// Only the two methods that use loData fill and return this DataSet.
	/// </summary>
	private DataSet ldsTransportista = new DataSet();
	
	#region Constructor
	
	public clsMELVIFEN_Cat_Transportista()
	{
	}
	#region Methods
	
	public DataSet CargaCombo()
	{
		loData.DataBase = BasedeDatos; 
                                
		// The three procedure arguments are fixed, so no property filters the list.
		loData.Sentencia  = "Exec sp_MELVIFEN_ConsultaCatTransportista 1,-88888,''";

		loData.GetData(ref ldsTransportista);
		
		return ldsTransportista;
	}
    
    public DataSet GuardaTransportista()
	{
		loData.DataBase = BasedeDatos; 
				
		// OptWeb goes first as a quoted value. Four integers follow, and then the description and
		// SCAC, both quoted with their quotes doubled. Tra_Descripcion and Tra_SCAC must both be
		// non-null here.
		loData.Sentencia  = "EXECUTE [sp_MELVIFEN_Transportista] '"+OptWeb.ToString()+"',"+ID_Transportista.ToString()+","+ID_ViaComunicacion.ToString()+
		","+ID_PersonaUsuario.ToString()+",'"+Tra_Descripcion.ToString().Trim().Replace("'", "''")+"', '"+Tra_SCAC.ToString().Trim().Replace("'", "''")+"'";

		loData.GetData(ref ldsTransportista);
		
		return ldsTransportista;
	}
    public bool GuardaTransportistaBool()
    {
        // A null or blank SCAC is sent as SQL NULL. The client carrier key is appended as a
        // seventh argument only when it is greater than zero, so a value of 0 leaves that argument
        // out entirely.
        Sentencia = "EXECUTE [sp_MELVIFEN_Transportista] '" + OptWeb.ToString() + "'," + ID_Transportista.ToString() + "," + ID_ViaComunicacion.ToString() +
        "," + ID_PersonaUsuario.ToString() + ",'" + Tra_Descripcion.ToString().Trim().Replace("'", "''") + "'," + (Tra_SCAC == null || Tra_SCAC.Trim().Length == 0 ? "NULL" : "'" + Tra_SCAC.ToString().Trim().Replace("'", "''") + "'") + (Tra_ClaveTransportistaDeCliente <= 0 ? "" : "," + Tra_ClaveTransportistaDeCliente.ToString());

        return ExecConResultadoStd();
    }
    public DataSet Consulta_OnTransit()
    {
        // Runs with no arguments through the inherited GeneraSet, against whatever database the
        // base class currently holds.
        Sentencia = "EXEC sP_MELVIFEN_Carrier_OnTransit ";
        return GeneraSet();
    }

	
	#endregion
	#endregion
	
}
