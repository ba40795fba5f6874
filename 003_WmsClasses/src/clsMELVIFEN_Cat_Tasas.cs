/*
 * Reads and saves billing rate records for outbound status. Both methods call the same stored
 * procedure and differ in the leading mode argument: 0 to load, 1 to save. Callers set BasedeDatos
 * and the id, plus the rate fields when saving. The result fills and returns the shared DataSet.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using System.Data;


public class clsMELVIFEN_Cat_Tasas
{
	//Propiedades Datos
	private int lIID_SalidasEstatusFacturacionTasas;
	public int ID_SalidasEstatusFacturacionTasas{
		get{ return lIID_SalidasEstatusFacturacionTasas;}
		set{lIID_SalidasEstatusFacturacionTasas=value;}
	}
	
    private int lIID_Almacen;
	public int ID_Almacen{
		get{ return lIID_Almacen;}
		set{lIID_Almacen=value;}
	}
    
    private string lStseft_descripciontasa;
	public string descripciontasa{
		get{ return lStseft_descripciontasa;}
		set{lStseft_descripciontasa=value;}
	}
	
    private double ldbseft_cargominimo;
	public double cargominimo{
		get{ return ldbseft_cargominimo;}
		set{ldbseft_cargominimo=value;}
	}
    private double ldbseft_tarifaneta;
	public double tarifaneta{
		get{ return ldbseft_tarifaneta;}
		set{ldbseft_tarifaneta=value;}
	}
    
    private double ldbseft_costooperacion;
	public double costoOperacion{
		get{ return ldbseft_costooperacion;}
		set{ldbseft_costooperacion=value;}
	}
	//fin Datos 
	
	private string lSt_DataBase;
	public string BasedeDatos
	{
		get{ return lSt_DataBase;}
		set{lSt_DataBase=value;}
	}
	
	private DataAccess loData = new DataAccess();
	
	/// <summary>
	/// Both methods fill and return this same DataSet.
	/// </summary>
	private DataSet ldstasa = new DataSet();
	
	#region Constructor
	
	public clsMELVIFEN_Cat_Tasas()
	{
	}
	#region Methods
	
	public DataSet CargaTasa()
	{
		loData.DataBase = BasedeDatos; 
		
		// The integer id is sent as a quoted string literal, so the procedure receives text in
		// that position.
		loData.Sentencia  = "sp_MELVIFEN_SalidasEstatusFacturacionTasas 0,'"+ID_SalidasEstatusFacturacionTasas.ToString()+"'";
        loData.GetData(ref ldstasa);
        
		return ldstasa;
	}
    
    public DataSet GuardaTasa()
	{
		loData.DataBase = BasedeDatos; 
		
		loData.Sentencia  = "sp_MELVIFEN_SalidasEstatusFacturacionTasas 1,'"+ID_SalidasEstatusFacturacionTasas.ToString()+"','";
		// descripciontasa must be non-null because Trim is called on it. Its quotes are doubled.
		// The three numeric amounts and the warehouse id are also sent as quoted strings.
		loData.Sentencia += descripciontasa.Trim().Replace("'", "''")+"','"+cargominimo.ToString().Trim()+"','"+tarifaneta.ToString().Trim()+"','";
        loData.Sentencia += costoOperacion.ToString().Trim()+"','"+ID_Almacen.ToString().Trim()+"'";
        
		loData.GetData(ref ldstasa);
        
		return ldstasa;
	}
	#endregion
	#endregion
	
}
