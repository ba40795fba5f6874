/*
 * Builds stored-procedure calls for process records on top of clsFHL_ClaseBase. Each method sets
 * Sentencia, adds named parameters with ParamAdd and runs GeneraSet to get the result. Most
 * parameters pass only a name that matches a property of this class, while @lang is given its
 * value from Idioma explicitly.
 */
using System.Data;

/// <summary>
/// Summary description for clsFHL_Cat_Proceso
/// </summary>
public class clsFHL_Cat_Proceso : clsFHL_ClaseBase
{
		public clsFHL_Cat_Proceso() : this("")
		{}
		public clsFHL_Cat_Proceso(string _BaseDeDatos) : base(_BaseDeDatos)
    {
        // Every instance starts with "es-MX" as the language that CargaProceso sends in @lang,
        // until a caller changes Idioma.
        Idioma = "es-MX";
	}

    public object CargaProcesosTarimas()
    {
        Sentencia = "EXEC sp_FHL_ProcesoTarimas ";
        return GeneraSet();    
    }

    public DataSet CargaProceso()
    {
        clsMELVIFEN_Incidencia oIncidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        // The database is replaced with the one the incidence object reports for ID_Incidencia.
        // Any value set through BasedeDatos is overwritten here and stays overwritten for later
        // calls on this instance.
        BaseDeDatos = oIncidencia.Pem_BaseDatos();

        Sentencia = "EXEC sp_FHL_ProcesoCabConsulta ";
        ParamAdd("@ID_Proceso");
        ParamAdd("@Prc_Nombre");
        ParamAdd("@ID_Estatus");
        ParamAdd("@ID_ProcedimientoTipo");
        ParamAdd("@ID_Incidencia");
        ParamAdd("@lang", Idioma);
        
        return GeneraSet();
    }

    public DataSet ConsultaProcesosAbiertos()
    {
        Sentencia = "EXEC sp_FHL_ConsultaProcesosAbiertos ";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_PersonaUsuario");
        return GeneraSet();
    }
    
    public DataSet GuardaProceso()
    {
        
        // The procedure is named through the FH_ADS database in the statement itself.
        Sentencia = "EXEC FH_ADS..sp_FHL_ProcesoCabEdit ";
        ParamAdd("@ID_Proceso");
        ParamAdd("@ID_Estatus");
        ParamAdd("@Prc_Nombre");
        ParamAdd("@Prc_Nombre_EN_US");
        ParamAdd("@Prc_Giro");
        ParamAdd("@Prc_ImgProceso");
        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_ProcedimientoTipo");
       
        return GeneraSet();
    }

    public DataSet CargaProcesoCV()
    {
        Sentencia = "EXEC sp_FHL_ProcedimientoCabEditCV ";
        ParamAdd("@ID_Proceso");
        ParamAdd("@Prc_Nombre");
        
        return GeneraSet();
    }

		public int ID_Proceso { get; set; }
		public int ID_PersonaUsuario { get; set; }
		public int ID_ProcedimientoTipo { get; set; }
		public string Prc_Nombre { get; set; }
		public string Prc_Nombre_EN_US { get; set; }
		public string Prc_Giro { get; set; }
		public string Prc_ImgProceso { get; set; }

    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, the same value that CargaProceso overwrites.
    /// </summary>
    public string BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }
        set
        {
            BaseDeDatos = value;
        }
    }

    public string ID_Incidencia { get; set; }
    public string Idioma { get; set; }

}
