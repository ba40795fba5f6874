/*
 * Sends accounting requests to the database by building EXEC text for two stored procedures and
 * running it through DataAccess. Callers set the public properties first, BasedeDatos included.
 * Each method then sets DataBase and Sentencia, passes the shared ldstasa DataSet to GetData by
 * reference, and returns it. Most calls go to the movimiento procedure, whose first argument picks
 * the operation and whose next two are date strings, left blank unless a date range is given.
 */
using System;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Clase utilizada para llamar a los SP's de la aplicación 
/// </summary>
public class clsMELVIFEN_Contabilidad
{
    //objeto con la dirección de la conexión
    DataAccess loData = new DataAccess();
    /// <summary>
    /// Passed by reference to GetData and returned by every query method, so all calls share this
    /// one field.
    /// </summary>
    DataSet ldstasa = new DataSet();

    public clsMELVIFEN_Contabilidad()
    { }

    /// <summary>
    /// Operation 1 with blank dates, filtered by ID_ConceptosCuentas.
    /// </summary>
    public DataSet CargaMovimiento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 1,'','',"
                                    + ID_ConceptosCuentas.ToString() + " ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }


    /// <summary>
    /// Operation 6 with concept 0, passing ID_CuentaContable as the fifth argument.
    /// </summary>
    public DataSet CargaCatCuentas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 6,'','',0," + ID_CuentaContable.ToString() + " ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    /// <summary>
    /// Same operation 1, with FechaIni and FechaFin as yyyyMMdd text. An unset date is
    /// DateTime.MinValue and is formatted as 00010101.
    /// </summary>
    public DataSet CargaMovimientoFechas()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 1,'"+ string.Format("{0:yyyyMMdd}", FechaIni) + "','"
            + string.Format("{0:yyyyMMdd}", FechaFin) + "'," + ID_ConceptosCuentas.ToString() + " ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }




    /// <summary>
    /// Operation 5, with arguments in this order: concept, account, status, user, quantity, total,
    /// application date and record type.
    /// </summary>
    public DataSet GuardaMovimiento()
    {
        string fechaAplica;
        // DateTime.MinValue is the value of an unset DateTime, so an unassigned application date
        // is sent as ''.
        if (ccc_FechaAplicacion == DateTime.MinValue) { fechaAplica = ""; }
        else { fechaAplica = string.Format("{0:yyyyMMdd}", ccc_FechaAplicacion); }
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 5,'','',"
                                    + ID_ConceptosCuentas.ToString() + " ";

        loData.Sentencia = loData.Sentencia 
                                    + " ," + ID_CuentaContable.ToString() + ","  
                                    + ID_Estatus.ToString() + "," 
                                    + ID_PersonaUsuario.ToString() + "  ";
        // The amounts go into the SQL text in the invariant culture, so a comma culture cannot
        // split a value into two arguments.
        loData.Sentencia = loData.Sentencia 
                                    + " ," + ccc_Cantidad.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + ccc_Total.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",'" + fechaAplica.ToString() + "'," + ID_TipoRegistroConcepto.ToString() + "  ";
          
            loData.GetData(ref ldstasa);

        return ldstasa;
    }

    /// <summary>
    /// Calls the account procedure with 0 first, then the account id and user, the quoted number
    /// and description with apostrophes doubled, then status and nature. A null NumeroCuenta or
    /// DescripcionCuenta throws NullReferenceException at ToString.
    /// </summary>
    public DataSet GuardaCuenta ()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_CargaCuentaContable 0,"
                                    + ID_CuentaContable.ToString() + ","
                                                                    + ID_PersonaUsuario.ToString() +"     ";
        loData.Sentencia = loData.Sentencia
                                    + " ,'" + NumeroCuenta.ToString().Replace("'", "''") + "','" + DescripcionCuenta.ToString().Replace("'", "''") +"',"
                                    + ID_Estatus.ToString()+ "," + ID_Naturaleza.ToString() + "  ";
           loData.GetData(ref ldstasa);

           return ldstasa;
    }

    /// <summary>
    /// Like operations 3, 4 and 7 below, operation 2 takes no ids and sends blank dates and concept
    /// 0.
    /// </summary>
    public DataSet CargaCuentas ()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 2,'','',0 " ;

        loData.GetData(ref ldstasa);
        return ldstasa;
    }


    public DataSet CargaEstatus()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 3,'','',0 ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    public DataSet CargaTipoMovimiento()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 4,'','',0 ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    public DataSet CargaNaturaleza()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_MELVIFEN_Contabilidad_Movimiento 7,'','',0 ";

        loData.GetData(ref ldstasa);
        return ldstasa;
    }

    //Para enviarse de Pantalla a variables locales
    int lIID_ConceptosCuentas; 
    public int ID_ConceptosCuentas
    {
        get { return this.lIID_ConceptosCuentas; }
        set { this.lIID_ConceptosCuentas = value; }
    }

    int lIID_CuentaContable;
    public int ID_CuentaContable
    {
        get { return this.lIID_CuentaContable; }
        set { this.lIID_CuentaContable = value; }
    }

    int lIID_Estatus;
    public int ID_Estatus
    {
        get { return this.lIID_Estatus; }
        set { this.lIID_Estatus = value; }
    }

    int lIID_TipoRegistroConcepto;
    public int ID_TipoRegistroConcepto
    {
        get { return this.lIID_TipoRegistroConcepto; }
        set { this.lIID_TipoRegistroConcepto = value; }
    }

    int lIID_PersonaUsuario;
    public int ID_PersonaUsuario
    {
        get { return this.lIID_PersonaUsuario; }
        set { this.lIID_PersonaUsuario = value; }
    }

    int lIID_Naturaleza;
    public int ID_Naturaleza
    {
        get { return this.lIID_Naturaleza; }
        set { this.lIID_Naturaleza = value; }
    }

    decimal lIccc_Cantidad;
    public decimal ccc_Cantidad
    {
        get { return this.lIccc_Cantidad; }
        set { this.lIccc_Cantidad = value; }
    }

    decimal lIccc_Total;
    public decimal ccc_Total
    {
        get { return this.lIccc_Total; }
        set { this.lIccc_Total = value; }
    }

    /// <summary>
    /// Backing field for BasedeDatos, declared away from that property.
    /// </summary>
    string lSt_DataBase;
    string lSt_NumeroCuenta;
    public string NumeroCuenta
    {
        get { return this.lSt_NumeroCuenta; }
        set { this.lSt_NumeroCuenta = value; }
    }

    string lSt_DescripcionCuenta;
    public string DescripcionCuenta
    {
        get { return this.lSt_DescripcionCuenta; }
        set { this.lSt_DescripcionCuenta = value; }
    }

    DateTime lStccc_FechaAplicacion;
    public DateTime ccc_FechaAplicacion
    {
        get { return this.lStccc_FechaAplicacion; }
        set { this.lStccc_FechaAplicacion = value; }
    }

    DateTime lStFechaIni;
    public DateTime FechaIni
    {
        get { return this.lStFechaIni; }
        set { this.lStFechaIni = value; }
    }

    DateTime lStFechaFin;
    public DateTime FechaFin
    {
        get { return this.lStFechaFin; }
        set { this.lStFechaFin = value; }
    }
    /// <summary>
    /// Copied into loData.DataBase by every query method before its statement runs.
    /// </summary>
    public string BasedeDatos
    {
        get { return this.lSt_DataBase; }
        set { this.lSt_DataBase = value; }
    }

    public SqlTransaction stranValidaPaso;
    public SqlConnection oConnectionValidaPaso;
}
