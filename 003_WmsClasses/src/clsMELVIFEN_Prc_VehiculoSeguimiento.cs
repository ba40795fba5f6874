/*
 * Each of the five methods copies BasedeDatos into oData, builds a stored-procedure call from the
 * properties as they stand at that moment, runs it with GetData and returns dsVehiculoSeguimiento.
 * BasedeDatos and the values a method reads must therefore be set before it is called, and
 * integers left unset go out as 0. DescVehiculo and id_incidenciaManifiesto are trimmed and Nota
 * is not; all three have their single quotes doubled so they fit inside T-SQL string literals.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;


/// <summary>
/// Data access for vehicle tracking; every method calls sp_MELVIFEN_VehiculoSeguimiento with a
/// different option number and reuses one DataSet field.
/// </summary>
public class clsMELVIFEN_Prc_VehiculoSeguimiento
{

    private string lSt_DataBase;
    private string lSt_Nota;
    private string lSt_DescVehiculo;
    private string lSt_incidenciaManifiesto;

    private int lSt_id_vehiculo;
    private int lSt_id_estatus = 0;
    private int lSt_id_persona;

    /// <summary>
    /// This field has no initial value. It is handed to GetData by reference on every call, and
    /// each method returns what it holds afterwards.
    /// </summary>
    private DataSet dsVehiculoSeguimiento;

    //@OPCION=1 o VACIO => CONSULTA Y/O BUSQUEDA
    //OPCION = 2 => ACTUALIZACION ULTIMO ESTATUS 
    //OPCION = 3 => LLENADO COMBO DE ESTATUS  
    //OPCION = 4 => LLENADO COMBO DE VEHICULOS    
    //opcion=5 => CARGA DE DATOS DEL GRID DURANTE EL PAGEINDEXCHANGING 
    DataAccess oData = new DataAccess();

    public clsMELVIFEN_Prc_VehiculoSeguimiento()
    {

    }

    public System.Data.DataSet ConsultaVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // The vehicle id is fixed at 0 for this search. DescVehiculo must be non-null because Trim
        // is called on it; "A'B " goes out as @DescVehiculo = 'A''B'.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento  @opcion = 1, @id_vehiculo =0 , @id_estatus = " + id_estatus.ToString().Trim() + ", @DescVehiculo = '" + DescVehiculo.Trim().Replace("'", "''") + "'";
        oData.GetData(ref dsVehiculoSeguimiento);
        return dsVehiculoSeguimiento;

    }

    public System.Data.DataSet GuardaVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // Arguments are positional up to Nota and named after it. With id_vehiculo 7, id_estatus
        // 3, id_persona 12 and Nota "ok", the text reads sp_MELVIFEN_VehiculoSeguimiento 2,7
        // ,3,12,'ok',@id_IncidenciaManifiesto = '...'. Nota and id_incidenciaManifiesto must both
        // be non-null.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 2," + id_vehiculo.ToString() + " ";
        oData.Sentencia += " ," + id_estatus.ToString() + "," + id_persona.ToString() + ",'" + Nota.ToString().Replace("'", "''") +"',@id_IncidenciaManifiesto = '" + id_incidenciaManifiesto.Trim().Replace("'", "''") + "'";
        oData.GetData(ref dsVehiculoSeguimiento);
        return dsVehiculoSeguimiento;

    }

    public System.Data.DataSet CargaEstatusVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 3 ,@id_estatus = " + id_estatus.ToString().Trim();
        oData.GetData(ref dsVehiculoSeguimiento);
        return dsVehiculoSeguimiento;
    }


    public System.Data.DataSet CargaVehiculosVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 4 ";
        oData.GetData(ref dsVehiculoSeguimiento);
        return dsVehiculoSeguimiento;
    }

    public System.Data.DataSet CargaGridDetalleVehiculoSeguimiento()
    {
        oData.DataBase = BasedeDatos;
        // id_vehiculo fills both the second and third positions, a literal 0 the fourth and
        // id_persona the fifth, ahead of the named incidence argument, which must be non-null.
        oData.Sentencia = "sp_MELVIFEN_VehiculoSeguimiento 5," + id_vehiculo.ToString() + "," + id_vehiculo.ToString() + ",0, " + id_persona.ToString() + " ,@id_IncidenciaManifiesto = '" + id_incidenciaManifiesto.Trim().Replace("'", "''") + "'";
        oData.GetData(ref dsVehiculoSeguimiento);
        return dsVehiculoSeguimiento;
    }


    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }//--

    public string Nota
    {
        get { return lSt_Nota; }
        set { lSt_Nota = value; }
    }//--

    public string DescVehiculo
    {
        get { return lSt_DescVehiculo; }
        set { lSt_DescVehiculo = value; }
    }//--

    public int id_vehiculo
    {
        get { return lSt_id_vehiculo; }
        set { lSt_id_vehiculo = value; }
    }//--

    public int id_estatus
    {
        get { return lSt_id_estatus; }
        set { lSt_id_estatus = value; }
    }//--

    public int id_persona
    {
        get { return lSt_id_persona; }
        set { lSt_id_persona = value; }
    }//--

    public string id_incidenciaManifiesto
    {
        get { return lSt_incidenciaManifiesto; }
        set { lSt_incidenciaManifiesto = value; }
    }
}
