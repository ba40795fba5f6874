/*
 * Loads the detail rows of one incidence by first asking clsMELVIFEN_Incidencia which database
 * holds them, then running the detail procedure there with the incidence and user as parameters.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;


public class clsMELVIFEN_IncidenciaDetalle : clsFHL_ClaseBase
{

    public clsMELVIFEN_IncidenciaDetalle()
        : this("")
    {

    }

    public clsMELVIFEN_IncidenciaDetalle(string _BaseDeDatos)
        : base(_BaseDeDatos)
    {

    }

    public string ID_Incidencia { get; set; }
    public int ID_PersonaUsuario { get; set; }

    public DataSet CargaIncidenciaDetalle()
    {
        // The lookup runs on its own instance against FH_DISTRIBUCION; when no row is found the
        // database name becomes an empty string.
        clsMELVIFEN_Incidencia CincidenciaSQL = new clsMELVIFEN_Incidencia(ID_Incidencia);
        BaseDeDatos = CincidenciaSQL.Pem_BaseDatos();
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDetalle " + "\r\n" +
                    "@tipo = 0";
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_PersonaUsuario");
        return GeneraSet();
    }

    /// <summary>
    /// Exposes the base class's BaseDeDatos; CargaIncidenciaDetalle overwrites it on each call.
    /// </summary>
    public String BasedeDatos
    {
        get
        {
            return this.BaseDeDatos;
        }
        set
        {
            this.BaseDeDatos = value;
        }
    }
}
