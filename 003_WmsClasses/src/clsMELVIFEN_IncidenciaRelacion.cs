/*
 * Records and reads parent-child links between incidences through sp_MELVIFEN_IncidenciaRelacion,
 * using positional arguments whose first value selects the action: 1 to save, 2 to cancel and 0 to
 * load the grid. Each method points the shared DataAccess at BasedeDatos, sets the statement text,
 * and has GetData fill the single DataSet field passed by reference, which it then returns.
 * BasedeDatos starts as an empty string, so it should be set before any call.
 */
using System;
using System.Data;

public class clsMELVIFEN_IncidenciaRelacion
{
    private int lInt_ID_PersonaUsuario;
    private int lInt_ID_Estatus;
    private int lInt_ID_Persona;

    string lSt_DataBase = "";
    string lSt_Incidencia = "";
    string lSt_IncidenciaHijo = "";

    /// <summary>
    /// One DataSet is shared by all three methods and handed to GetData by reference. It starts as
    /// null.
    /// </summary>
    DataSet dsIncidenciaRelaciona;
    DataAccess oData = new DataAccess();

    public clsMELVIFEN_IncidenciaRelacion()
    {

    }
    public DataSet GuardaIncidenciaRelacion()
    {
        oData.DataBase = BasedeDatos;
        // ID_Persona is an int but is sent quoted, so 42 goes as '42'. ID_Incidencia and
        // ID_IncidenciaHijo are quote-escaped, and both start as "", so unset values send ''.
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 1, '" + EscapaTexto(ID_Incidencia.ToString()) + "','" + EscapaTexto(ID_IncidenciaHijo) + "','" + ID_Persona.ToString() + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }
    public DataSet CancelaIncidenciaRelacion()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 2, '" + EscapaTexto(ID_Incidencia.ToString()) + "','" + EscapaTexto(ID_IncidenciaHijo) + "','" + ID_Persona.ToString() + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }
    public DataSet CargaGrid()
    {
        oData.DataBase = BasedeDatos;
        // Only the action code and ID_Incidencia are passed here.
        oData.Sentencia = "sp_MELVIFEN_IncidenciaRelacion 0, '" + EscapaTexto(ID_Incidencia.ToString()) + "'";
        oData.GetData(ref dsIncidenciaRelaciona);
        return dsIncidenciaRelaciona;
    }

    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public string ID_Incidencia
    {
        get
        {
            return lSt_Incidencia;
        }
        set
        {
            lSt_Incidencia = value;
        }
    }
    public string ID_IncidenciaHijo
    {
        get
        {
            return lSt_IncidenciaHijo;
        }
        set
        {
            lSt_IncidenciaHijo = value;
        }
    }
    public int ID_Persona
    {
        get
        {
            return lInt_ID_Persona;
        }
        set
        {
            lInt_ID_Persona = value;
        }
    }
    public int ID_Estatus
    {
        get
        {
            return lInt_ID_Estatus;
        }
        set
        {
            lInt_ID_Estatus = value;
        }
    }
    public String BasedeDatos
    {
        get
        {
            return lSt_DataBase;
        }
        set
        {
            lSt_DataBase = value;
        }
    }
}
