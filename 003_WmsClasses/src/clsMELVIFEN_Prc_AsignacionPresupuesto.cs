/*
 * Holds one budget allocation's fields and turns them into EXEC statements with positional
 * arguments, run against the database in BasedeDatos. CargaAsignacionPresupuesto fills the
 * properties from a single row, and CargaGrid lists allocations matching the current values. The
 * three write methods differ only in how many arguments they send to the edit procedure. Every
 * query hands the shared dsAsignacionPresupuesto field by reference to GetData, and BasedeDatos
 * has to be assigned before any call.
 */
using System;
using System.Data;

/// <summary>
/// Vehicle budget allocations read through sp_MELVIFEN_AsignacionPresupuestoConsulta and written
/// through sp_MELVIFEN_AsignacionPresupuestoEdit.
/// </summary>
public class clsMELVIFEN_Prc_AsignacionPresupuesto
{
    /// <summary>
    /// Not created here. It starts as null, GetData receives it by reference on each call, and the
    /// load then reads Tables[0] from it.
    /// </summary>
    DataSet dsAsignacionPresupuesto;

    /// <summary>
    /// Only this id has an explicit start of 0, the value CargaAsignacionPresupuesto treats as no
    /// record to load.
    /// </summary>
    int vID_AsignacionPresupuesto = 0;
    int vID_VehiculoFamilia;
    int vID_VehiculoTipo;
    int vID_Vehiculo;
    int vID_Procedimiento;
    int vID_PersonaUsuario;
    int vID_Estatus;
    DateTime vApr_FechaInicio;
    DateTime vApr_FechaTermino;
    /// <summary>
    /// Kept as a float, so the amount has single precision before it is formatted into the
    /// statement.
    /// </summary>
    float vApr_MontoAsignado;
    string lSt_DataBase;

    DataAccess loData = new DataAccess();

    public clsMELVIFEN_Prc_AsignacionPresupuesto()
    {
    }

    public bool CargaAsignacionPresupuesto()
    {
        // Id 0 means there is nothing to load, so the method returns false without querying.
        if (ID_AsignacionPresupuesto == 0)
            return false;

        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoConsulta " + this.ID_AsignacionPresupuesto.ToString();

        loData.GetData(ref dsAsignacionPresupuesto);
        // Exactly one row is required. No match or several rows give false and leave the
        // properties unchanged.
        if (dsAsignacionPresupuesto.Tables[0].Rows.Count == 1)
        {
            // Each value is parsed from its text form, so a NULL column, which yields empty text,
            // makes Parse throw a FormatException.
            this.ID_AsignacionPresupuesto = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_AsignacionPresupuesto"].ToString());
            this.ID_PersonaUsuario = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_PersonaUsuario"].ToString());
            this.ID_VehiculoFamilia = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_VehiculoFamilia"].ToString());
            this.ID_VehiculoTipo = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_VehiculoTipo"].ToString());
            this.ID_Vehiculo = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Vehiculo"].ToString());
            this.ID_Procedimiento = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Procedimiento"].ToString());
            this.ID_Estatus = int.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["ID_Estatus"].ToString());
            this.Apr_FechaInicio = DateTime.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_FechaInicio"].ToString());
            this.Apr_FechaTermino = DateTime.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_FechaTermino"].ToString());
            this.Apr_MontoAsignado = float.Parse(dsAsignacionPresupuesto.Tables[0].Rows[0]["Apr_MontoAsignado"].ToString());
            return true;
        }
        else
        {
            return false;
        }

        
    }

    public DataSet CargaGrid()
    {
        loData.DataBase = this.BasedeDatos;
        // The leading 0 fills the id slot, followed by procedure, amount, vehicle family, type and
        // vehicle. The amount uses the default ToString here, unlike the fixed format in
        // GuardaAsignacionPresupuesto. An unset start or end date (DateTime.MinValue) becomes
        // today minus or plus 18 months, so the default window spans 36 months around today. Dates
        // are sent as quoted yyyyMMdd literals.
        loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoConsulta " +
                            "0" +
                            "," + this.ID_Procedimiento.ToString() +
                            "," + this.Apr_MontoAsignado.ToString() +
                            "," + this.ID_VehiculoFamilia.ToString() +
                            "," + this.ID_VehiculoTipo.ToString() +
                            "," + this.ID_Vehiculo.ToString() +
                            "," + "'" + ( this.Apr_FechaInicio == DateTime.MinValue ? 
                                                    DateTime.Today.AddMonths(-18).ToString("yyyyMMdd") : 
                                                    this.Apr_FechaInicio.ToString("yyyyMMdd") ) + "'" +
                            "," + "'" + ( this.Apr_FechaTermino == DateTime.MinValue ? 
                                                    DateTime.Today.AddMonths(18).ToString("yyyyMMdd") : 
                                                    this.Apr_FechaTermino.ToString("yyyyMMdd") ) + "'" +
                            "";

        loData.GetData(ref dsAsignacionPresupuesto);
        return dsAsignacionPresupuesto;
    }


    public DataSet GuardaAsignacionPresupuesto()
    {
        loData.DataBase = this.BasedeDatos;
        // Argument order is id, status, procedure, user, start, end, amount, family, type,
        // vehicle. The amount is written with four decimals, so 1500.5 becomes 1500.5000. An unset
        // date goes out as '00010101' because no default is applied here.
        loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " + this.ID_AsignacionPresupuesto.ToString() +
                            ", " + this.ID_Estatus.ToString() +
                            ", " + this.ID_Procedimiento.ToString() +
                            ", " + this.ID_PersonaUsuario.ToString() +
                            ", " + "'"+this.Apr_FechaInicio.ToString("yyyyMMdd")+"'" +
                            ", " + "'" + this.Apr_FechaTermino.ToString("yyyyMMdd") + "'" +
                            ", " + this.Apr_MontoAsignado.ToString("0.0000") +
                            ", " + this.ID_VehiculoFamilia.ToString() +
                            ", " + this.ID_VehiculoTipo.ToString() +
                            ", " + this.ID_Vehiculo.ToString() +
                            "";

        loData.GetData(ref dsAsignacionPresupuesto);
        return dsAsignacionPresupuesto;
    }

    public DataSet CambiaEstadoAsignacionPresupuesto()
    {
        loData.DataBase = this.BasedeDatos;
        // Sends only the id and ID_Estatus, in the first two positions that
        // GuardaAsignacionPresupuesto also uses.
        loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " + this.ID_AsignacionPresupuesto.ToString() +
                            ", " + this.ID_Estatus.ToString() +
                            "";

        loData.GetData(ref dsAsignacionPresupuesto);
        return dsAsignacionPresupuesto;
    }

    public DataSet EliminaAsignacionPresupuesto()
    {
        loData.DataBase = this.BasedeDatos;
        // The literal 3 fills the second position, which is where the other edit calls put
        // ID_Estatus.
        loData.Sentencia = "EXEC sp_MELVIFEN_AsignacionPresupuestoEdit " + this.ID_AsignacionPresupuesto.ToString() +
                            ", 3";

        loData.GetData(ref dsAsignacionPresupuesto);
        return dsAsignacionPresupuesto;
    }

    public int ID_AsignacionPresupuesto
    {
        get { return vID_AsignacionPresupuesto; }
        set { vID_AsignacionPresupuesto = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return vID_PersonaUsuario; }
        set { vID_PersonaUsuario = value; }
    }

    public int ID_VehiculoFamilia
    {
        get { return vID_VehiculoFamilia; }
        set { vID_VehiculoFamilia = value; }
    }

    public int ID_VehiculoTipo
    {
        get { return vID_VehiculoTipo; }
        set { vID_VehiculoTipo = value; }
    }

    public int ID_Vehiculo
    {
        get { return vID_Vehiculo; }
        set { vID_Vehiculo = value; }
    }

    public int ID_Procedimiento
    {
        get { return vID_Procedimiento; }
        set { vID_Procedimiento = value; }
    }

    public int ID_Estatus
    {
        get { return vID_Estatus; }
        set { vID_Estatus = value; }
    }

    public DateTime Apr_FechaInicio
    {
        get { return vApr_FechaInicio; }
        set { vApr_FechaInicio = value; }
    }

    public DateTime Apr_FechaTermino
    {
        get { return vApr_FechaTermino; }
        set { vApr_FechaTermino = value; }
    }

    public float Apr_MontoAsignado
    {
        get { return vApr_MontoAsignado; }
        set { vApr_MontoAsignado = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }

    
}
