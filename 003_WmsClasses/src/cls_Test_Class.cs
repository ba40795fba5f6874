/*
 * Declares one auto-property for each of float, double, int, DateTime, string, bool and nullable
 * bool. Consulta assigns each a fixed value and registers its name through the inherited ParamAdd.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Descripción breve de cls_Test_Class
/// </summary>
public class cls_Test_Class : clsFHL_ClaseBase
{
    public cls_Test_Class()
    {
    }

    public float id_float
    {
        get;
        set;
    }

    public double id_double
    {
        get;
        set;
    }

    public Int32 id_int
    {
        get;
        set;
    }

    public DateTime id_DateTime
    {
        get;
        set;
    }

    public String id_string
    {
        get;
        set;
    }

    public bool id_bool
    {
        get;
        set;
    }

    public bool? id_bool2
    {
        get;
        set;
    }


    /// <summary>
    /// Sets Sentencia and the parameters but returns a new empty DataSet rather than any query
    /// result.
    /// </summary>
    public DataSet Consulta()
    {
        Sentencia =
            "EXEC sp_MELVIFEN_Area_Consulta ";

        id_float = 2.3f;
        ParamAdd("@id_float");

        id_double = 344.443;
        ParamAdd("@id_double");

        id_int = 34;
        ParamAdd("@id_int");

        // DateTime.Now makes this the one value that differs on every call.
        id_DateTime = DateTime.Now;
        ParamAdd("@id_DateTime");

        id_string = "this is a string";
        ParamAdd("@id_string");

        id_bool = true;
        ParamAdd("@id_bool");

        id_bool2 = false;
        ParamAdd("@id_bool2");

        return new DataSet();
    }
}
