/*
 * Asks the database whether a person may use a function, looked up either by numeric function id
 * or by function name. Each check builds a T-SQL batch that runs the stored procedure and captures
 * its return code in @Resultado. The batch then selects that code, and the method reads it back.
 * Every call takes the database name from the current web session's "sBase" entry, so these
 * methods only work inside a request where that entry is set. Opcion becomes 1 in both
 * parameterised constructors, while ID_Roll stays 0 unless the caller assigns it.
 */
using System;
using System.Web;
using System.Data;

public class clsMELVIFEN_PermisoFuncion {
    private DataAccess oData = new DataAccess();

    public int ID_Persona { get; set; }
    public int ID_Roll { get; set; }
    public int Opcion { get; set; }
    public int ID_Funcion { get; set; }
    public String Fun_Nombre { get; set; }

    public clsMELVIFEN_PermisoFuncion() {
        
    }

    public clsMELVIFEN_PermisoFuncion(int _ID_Persona) {
        this.ID_Persona = _ID_Persona;
        this.Opcion = 1;
    }

    public clsMELVIFEN_PermisoFuncion(int _ID_Persona, String _Fun_Nombre) {
        this.ID_Persona = _ID_Persona;
        this.Fun_Nombre = _Fun_Nombre;
        this.Opcion = 1;
    }

    /// <summary>
    /// Stores the name before querying because generaParametrosNombre reads it from the property,
    /// so it also stays on the object for later calls.
    /// </summary>
    public bool ConsultaPermisoPorNombre(String _Fun_Nombre) {
        this.Fun_Nombre = _Fun_Nombre;
        return ConsultaPermisoPorNombre();
    }

    public bool ConsultaPermisoPorNombre() {
        DataSet oDataSet = new DataSet();
        // If the session has no "sBase" entry the indexer yields null and ToString throws before
        // any query is sent.
        this.oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        this.oData.Sentencia = "DECLARE @Resultado INT = 0; \n\r";
        this.oData.Sentencia += "EXEC @Resultado = sp_MELVIFEN_PermisoFuncionXNombre " + this.generaParametrosNombre() + "; \n\r";
        this.oData.Sentencia += "SELECT @Resultado";
        this.oData.GetData(ref oDataSet);

        // Reads the first cell of the last result table, because the closing SELECT produces the
        // last set. A returned 1 gives true, while 0, an empty set or no tables at all give false.
        return (((
            oDataSet != null) && (
            oDataSet.Tables.Count > 0) && (
            oDataSet.Tables[oDataSet.Tables.Count - 1].Rows.Count > 0) && (
            oDataSet.Tables[oDataSet.Tables.Count - 1].Rows[0][0].ToString().Trim() == "1"
        )));
    }

    public bool ConsultaPermiso(int _ID_Funcion) {
        this.ID_Funcion = _ID_Funcion;
        return ConsultaPermiso();
    }

    public bool ConsultaPermiso() {
        DataSet oDataSet = new DataSet();
        this.oData.DataBase = HttpContext.Current.Session["sBase"].ToString().Trim();
        this.oData.Sentencia = "DECLARE @Resultado INT = 0; \n\r";
        this.oData.Sentencia += "EXEC @Resultado = sp_MELVIFEN_PermisoFuncion " + this.generaParametrosID() + "; \n\r";
        this.oData.Sentencia += "SELECT @Resultado";
        this.oData.GetData(ref oDataSet);

        return (((
            oDataSet != null) && (
            oDataSet.Tables.Count > 0) && (
            oDataSet.Tables[oDataSet.Tables.Count - 1].Rows.Count > 0) && (
            oDataSet.Tables[oDataSet.Tables.Count - 1].Rows[0][0].ToString().Trim() == "1"
        )));
    }

    private String generaParametrosNombre() {
        String parametros = "";
        parametros += "@Opcion = " + this.Opcion.ToString() + ", ";
        // A null name leaves @Fun_Nombre out entirely. Otherwise the name is trimmed and each
        // single quote is doubled so it stays inside the T-SQL string literal.
        parametros += this.Fun_Nombre != null ? "@Fun_Nombre = '" + this.Fun_Nombre.Trim().Replace("'", "''") + "', " : "";
        parametros += "@ID_Persona = " + this.ID_Persona.ToString() + ", ";
        parametros += "@ID_Roll = " + this.ID_Roll.ToString() + ", ";
        
        // Strips the trailing ", " left by the last parameter. The check always passes because
        // @Opcion is always added.
        if (parametros.Length > 2) {
            parametros = parametros.Substring(0, parametros.Length - 2);
        }

        return parametros;
    }

    private String generaParametrosID() {
        String parametros = "";
        // With Opcion 1, ID_Funcion 5, ID_Persona 7 and ID_Roll 0 this yields "@Opcion = 1,
        // @ID_Funcion = 5, @ID_Persona = 7, @ID_Roll = 0".
        parametros += "@Opcion = " + this.Opcion.ToString() + ", ";
        parametros += "@ID_Funcion = " + this.ID_Funcion.ToString() + ", ";
        parametros += "@ID_Persona = " + this.ID_Persona.ToString() + ", ";
        parametros += "@ID_Roll = " + this.ID_Roll.ToString() + ", ";
        
        if (parametros.Length > 2) {
            parametros = parametros.Substring(0, parametros.Length - 2);
        }

        return parametros;
    }
}
