/*
 * Queries and saves production lines through two stored procedures and reports save outcomes
 * through the Resultado property. Guarda counts as success only an Error value of "0" in the first
 * row of the last returned table. When the call throws or returns nothing, generaResultado builds
 * a one-row Error/ErrorDesc table instead. That helper also throws when lanzarExcepciones is true.
 */
using System;
using System.Data;

public class clsFHL_Cat_LineaProduccion
{
    private DataAccess oData = new DataAccess();

    public clsFHL_Cat_LineaProduccion() { }

    public DataSet CargaDatos()
    {
        DataSet dtsResultado = new DataSet();
        oData.DataBase = DataBase;
        // An id of zero or less becomes NULL, and a null or blank key is left out. With no filters
        // the call is just "@ID_LineaProduccion = NULL".
        oData.Sentencia = "EXEC sp_FHL_LineaProduccionConsulta @ID_LineaProduccion = " +
            (ID_LineaProduccion <= 0 ? "NULL" : ID_LineaProduccion.ToString()) +
            (Lip_Clave == null || Lip_Clave.Trim().Length == 0 ? "" : ",@Lip_Clave = '" + EscapaTexto(Lip_Clave.Trim()) + "'");
        oData.GetData(ref dtsResultado);
        return dtsResultado;
    }

    public bool Guarda()
    {
        bool resultado = false;
        DataSet dtsResultado = new DataSet();
        oData.DataBase = DataBase;
        // Unlike CargaDatos, a non-positive id is sent as 0 here. ID_PersonaUsuario is added only
        // when positive, and Lip_Clave only when non-blank.
        oData.Sentencia = "EXEC sp_FHL_LineaProduccion @ID_LineaProduccion = " +
            (ID_LineaProduccion <= 0 ? "0" : ID_LineaProduccion.ToString()) +
            (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString()) +
            (Lip_Clave == null || Lip_Clave.Trim().Length == 0 ? "" : ",@Lip_Clave = '" + EscapaTexto(Lip_Clave.Trim()) + "'");
        try
        {
            oData.GetData(ref dtsResultado);
            resultado = true;
        }
        catch(Exception ex)
        {
            generaResultado(1, ex.Message);
            return resultado;
        }
        // The status is read from the last table, so earlier result sets are skipped, and
        // Resultado then holds the whole DataSet. A result without an Error column throws here,
        // outside the try.
        if (dtsResultado != null && dtsResultado.Tables.Count > 0 && dtsResultado.Tables[dtsResultado.Tables.Count - 1].Rows.Count > 0)
        {
            this.Resultado = dtsResultado;
            resultado = (dtsResultado.Tables[dtsResultado.Tables.Count - 1].Rows[0]["Error"].ToString() == "0");
        }
        else
        {
            // Error is 1 here, so this also throws when lanzarExcepciones is true.
            generaResultado(1, "La consulta devolvio una respuesta vacía.");
            resultado = false;
        }
        return resultado;
    }

    /// <summary>
    /// Replaces Resultado with a single-row table so callers still find Error and ErrorDesc after a
    /// failure. It throws only for an Error greater than 0.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable thisResult = new DataTable();
        thisResult.Columns.Add("Error", typeof(int));
        thisResult.Columns.Add("ErrorDesc", typeof(string));
        DataRow myRow = thisResult.NewRow();
        myRow["Error"] = Error;
        myRow["ErrorDesc"] = ErrorDesc;
        thisResult.Rows.Add(myRow);
        DataSet dtsResultado = new DataSet();
        dtsResultado.Tables.Add(thisResult);
        this.Resultado = dtsResultado;
        if (Error > 0 && this.lanzarExcepciones)
        {
            throw new Exception(ErrorDesc);
        }
    }

    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_LineaProduccion { get; set; }

    public int ID_PersonaUsuario{ get; set; }
    public string Lip_Clave{ get; set; }
    public string DataBase{ get; set; }
    public DataSet Resultado { get; set; }
    public bool lanzarExcepciones { get; set; }
}
