/*
 * Reads and saves production stations through two stored procedures, using one DataAccess and the
 * DataBase property. CargaDatos returns a new DataSet on each call. Guarda runs the save, checks
 * the Error value of the first row of the last table in the reply, and leaves either that reply or
 * a one-row error table in Resultado. When lanzarExcepciones is set, a GetData exception or an
 * empty reply ends in an exception, while a nonzero Error from the procedure still returns false.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EstacionProduccion
/// </summary>
public class clsMELVIFEN_Cat_EstacionProduccion
{
    #region Constructors
    public clsMELVIFEN_Cat_EstacionProduccion()
    {
    }
    #endregion Constructors

    #region Properties

    public int ID_EstacionProduccion { set; get; }
    public int ID_LineaProduccion { set; get; }
    public int ID_PersonaUsuario { set; get; }
    public string Esp_Clave { set; get; }
    public string Esp_Descripcion { set; get; }
    public string DataBase { set; get; }
    public DataSet Resultado { set; get; }
    public bool lanzarExcepciones { set; get; }

    #endregion Properties

    #region Vars
    DataAccess oData = new DataAccess();
    #endregion Vars

    #region Methods

    private static string EscapaSql(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public DataSet CargaDatos()
    {
        DataSet dsCatalog = new DataSet();

        oData.DataBase = DataBase;
        oData.Sentencia = "EXEC sp_MELVIFEN_EstacionProduccionConsulta @ID_EstacionProduccion = "
            + (ID_EstacionProduccion <= 0 ? "NULL" : ID_EstacionProduccion.ToString())
            +(ID_LineaProduccion <= 0? "": ",@ID_LineaProduccion = "+ID_LineaProduccion.ToString())
            + (Esp_Clave == null || Esp_Clave.Trim().Length == 0 ? "" : ",@Esp_Clave = '" + EscapaSql(Esp_Clave.Trim()) + "'")
            + (Esp_Descripcion == null || Esp_Descripcion.Trim().Length == 0 ? "" : ",@Esp_Descripcion = '" + EscapaSql(Esp_Descripcion.Trim()) + "'");

        oData.GetData(ref dsCatalog);

        return dsCatalog;
    }

    public bool Guarda()
    {
        bool Correcto = false;
        DataSet dsRes = new DataSet();

        oData.DataBase = DataBase;
        // Unlike CargaDatos, a missing station ID is sent as 0 rather than NULL, and
        // ID_PersonaUsuario is sent here. Zero or blank values are dropped from the call.
        oData.Sentencia = "EXEC sp_MELVIFEN_EstacionProduccion @ID_EstacionProduccion = "
            + (ID_EstacionProduccion <= 0 ? "0" : ID_EstacionProduccion.ToString())
            + (ID_LineaProduccion <= 0? "":",@ID_LineaProduccion = "+ID_LineaProduccion.ToString())
            + (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString())
            + (Esp_Clave == null || Esp_Clave.Trim().Length == 0 ? "" : ",@Esp_Clave = '" + EscapaSql(Esp_Clave.Trim()) + "'")
            + (Esp_Descripcion == null || Esp_Descripcion.Trim().Length == 0 ? "" : ",@Esp_Descripcion = '" + EscapaSql(Esp_Descripcion.Trim()) + "'");

        try
        {
            oData.GetData(ref dsRes);
            Correcto = true;
        }
        catch (Exception ex)
        {
            // With lanzarExcepciones set, generaResultado throws here, so the error comes back as
            // a new Exception carrying the same message.
            generaResultado(1, ex.Message);
            return Correcto;
        }

        if (dsRes != null && dsRes.Tables.Count > 0 &&
            dsRes.Tables[dsRes.Tables.Count - 1].Rows.Count > 0)
        {
            Resultado = dsRes;
            // Success means the first row of the last table has Error reading exactly "0". A reply
            // with Error 3 returns false, keeps that reply in Resultado and throws nothing.
            Correcto = dsRes.Tables[dsRes.Tables.Count - 1].Rows[0]["Error"].ToString() == "0";
        }
        else
        {
            generaResultado(1, "La consulta devolvio una respuesta vacía.");
            Correcto = false;
        }

        return Correcto;
    }

    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable dtRes = new DataTable();

        dtRes.Columns.Add("Error", typeof(int));
        dtRes.Columns.Add("ErrorDesc", typeof(string));

        DataRow filaRes = dtRes.NewRow();
        filaRes["Error"] = Error;
        filaRes["ErrorDesc"] = ErrorDesc;

        dtRes.Rows.Add(filaRes);

        DataSet dsCat = new DataSet();
        dsCat.Tables.Add(dtRes);

        Resultado = dsCat;

        if (Error > 0 && lanzarExcepciones)
            throw new Exception(ErrorDesc);
    }

    #endregion Methods
}
