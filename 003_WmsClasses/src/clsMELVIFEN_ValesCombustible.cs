/*
 * Wraps fuel voucher operations in stored procedure calls. Each method builds its statement as
 * text from the object's properties and returns the DataSet from GeneraSet. Most methods share
 * sp_MELVIFEN_CargaValesCombustible and differ in the @Tipo value they send (0, 1, 3 or 4) and in
 * which properties they pass. Saving one voucher and reading the latest fuel price use their own
 * procedures. Callers set the needed properties before calling a method.
 */
using System;
using System.Data.OleDb;

public class clsMELVIFEN_ValesCombustible : clsFHL_ClaseBase
{
    public clsMELVIFEN_ValesCombustible() : base()
    {   
    }

    /// <summary>
    /// Tipo 0 with every filter. An id of zero or less, a blank incident, or a date left at
    /// DateTime.MinValue is sent as NULL, so an untouched object sends NULL for all of them. Dates
    /// go out quoted in yyyyMMdd HH:mm:ss form.
    /// </summary>
    public System.Data.DataSet CargaGridValesComb()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_CargaValesCombustible " +
            " @Tipo = 0," +
            "@ID_ValesComb = " + (ID_ValesComb <= 0 ? "NULL" : ID_ValesComb.ToString()) + "," +
            "@ID_Incidencia = " + (ID_IncidenciaAsociado == null || ID_IncidenciaAsociado.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaAsociado.Trim().Replace("'", "''") + "'") + "," +
            "@Numero_Tickets = NULL," +
            "@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) + "," +
            "@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString()) + "," +
            "@FechaInicio = " + (this.ValCom_FechaInicio == DateTime.MinValue ? "NULL" : "'" + this.ValCom_FechaInicio.ToString("yyyyMMdd HH:mm:ss") + "'") + "," +
            "@FechaTermino = " + (this.ValCom_FechaFin == DateTime.MinValue ? "NULL" : "'" + this.ValCom_FechaFin.ToString("yyyyMMdd HH:mm:ss") + "'");
        return this.GeneraSet();
    }

    /// <summary>
    /// Makes the same Tipo 0 call with only the voucher id and the incident, and leaves the
    /// remaining procedure parameters out.
    /// </summary>
    public System.Data.DataSet CargaValesComb()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_CargaValesCombustible " +
            "@Tipo = 0," +
            "@ID_ValesComb = " + (ID_ValesComb <= 0 ? "NULL" : ID_ValesComb.ToString()) + "," +
            "@ID_Incidencia = " + (ID_IncidenciaAsociado == null || ID_IncidenciaAsociado.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaAsociado.Trim().Replace("'", "''") + "'");
        return this.GeneraSet();
    }

    public float PrecioMasReciente()
    {
        this.Sentencia = "EXEC sp_MELVIFEN_CombustibleConsultaPrecioMasReciente " +
            "@ID_Combustible = " + (ID_Combustible <= 0 ? "NULL" : ID_Combustible.ToString());
        var r = 0f;

        GeneraSet();
        // Returns 0 when there are no tables, when the last table has no rows, or when
        // PrecioPorLitro does not parse as a float in the current culture. Only the first row of
        // the last table is read.
        if (Resultado.Tables.Count > 0)
        {
            if (Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
            {
                float.TryParse(Resultado.Tables[Resultado.Tables.Count - 1].Rows[0]["PrecioPorLitro"].ToString(), out r);
            }
        }

        return r;
    }

    public System.Data.DataSet GuardaValesComb()
    {
        // Both ID_Incidencia and ID_IncidenciaAsociado are sent. Text values are trimmed and
        // quote-doubled, and blank ones become NULL. The four float values never become NULL: each
        // goes through ToString, so 0 is sent as 0 and the text follows the current culture's
        // number format.
        this.Sentencia = "EXEC sp_MELVIFEN_GuardaValesGasolina " +
            "@ID_Incidencia = " + (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") + "," +
            "@ID_IncidenciaAsociado = " + (ID_IncidenciaAsociado == null || ID_IncidenciaAsociado.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaAsociado.Trim().Replace("'", "''") + "'") + "," +
            "@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) + "," +
            "@ID_Estatus = " + (ID_Estatus <= 0 ? "NULL" : ID_Estatus.ToString()) + "," +
            "@ID_Vehiculo = " + (ID_Vehiculo <= 0 ? "NULL" : ID_Vehiculo.ToString()) + "," +
            "@ID_PersonaOperador = " + (ID_PersonaOperador <= 0 ? "NULL" : ID_PersonaOperador.ToString()) + "," +
            "@NoVale = " + (ValCom_NoVale == null || ValCom_NoVale.Trim().Length == 0 ? "NULL" : "'" + ValCom_NoVale.Trim().Replace("'", "''") + "'") + "," +
            "@Precio = " + ValCom_Precio.ToString().Trim() + "," +
            "@Litros = " + ValCom_Litros.ToString().Trim() + "," +
            "@Kilometraje = " + ValCom_KilometrajeFinal.ToString().Trim() + "," +
            "@PrecioGas = " + ValCom_PrecioGasolina.ToString().Trim() + "," +
            "@Fecha = " + (this.ValCom_Fecha == DateTime.MinValue ? "NULL" : "'" + this.ValCom_Fecha.ToString("yyyyMMdd HH:mm:ss") + "'") + "," +
            "@ID_Zona = " + (ID_Zona <= 0 ? "NULL" : ID_Zona.ToString()) + "," +
            "@Observacion = " + (ValCom_Observacion == null || ValCom_Observacion.Trim().Length == 0 ? "NULL" : "'" + ValCom_Observacion.Trim().Replace("'", "''") + "'") + "," +
            "@ValCom_FechaUso = " + (this.ValCom_FechaUso == DateTime.MinValue ? "NULL" : "'" + this.ValCom_FechaUso.ToString("yyyyMMdd HH:mm:ss") + "'");
        return this.GeneraSet();
    }

    public System.Data.DataSet GuardaVariosValesComb()
    {
        // Tipo 3 sends Cantidad as @Numero_Tickets (zero or less gives NULL) along with the user
        // id. The voucher id is fixed at 0 and the incident at an empty quoted string.
        this.Sentencia = "EXEC sp_MELVIFEN_CargaValesCombustible " +
             "@Tipo = 3," +
             "@ID_ValesComb = 0," +
             "@ID_Incidencia = ''," +
             "@Numero_Tickets = " + (Cantidad <= 0 ? "NULL" : Cantidad.ToString()) + "," +
             "@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        return this.GeneraSet();
    }

    public System.Data.DataSet BuscaTransporte()
    {
        // Tipo 1 passes only ID_IncidenciaAsociado, the same property the Tipo 0 queries filter
        // on.
        this.Sentencia = "EXEC sp_MELVIFEN_CargaValesCombustible " +
            "@Tipo = 1," +
            "@ID_Incidencia = " + (ID_IncidenciaAsociado == null || ID_IncidenciaAsociado.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaAsociado.Trim().Replace("'", "''") + "'");
        return this.GeneraSet();
    }

    public System.Data.DataSet ValidaRangoVales()
    {
        // Tipo 4 sends NULL for every other filter. It passes the user plus the first and last
        // incident ids of the range, each trimmed and quote-doubled, or NULL when blank.
        this.Sentencia = "EXEC sp_MELVIFEN_CargaValesCombustible " +
          "@Tipo = 4," +
          "@ID_ValesComb = NULL," +
          "@ID_Incidencia = NULL," +
          "@Numero_Tickets = NULL," +
          "@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) + "," +
          "@ID_Vehiculo = NULL," +
          "@FechaInicio = NULL " +
          ",@FechaTermino = NULL," +
          "@ID_IncidenciaInicial = " + (ID_IncidenciaInicial == null || ID_IncidenciaInicial.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaInicial.Trim().Replace("'", "''") + "'") + "," +
          "@ID_IncidenciaFinal = " + (ID_IncidenciaFinal == null || ID_IncidenciaFinal.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaFinal.Trim().Replace("'", "''") + "'");
        return this.GeneraSet();
    }

    #region Propiedades

    public int Cantidad
    {
        get;
        set;
    }

    public int ID_ValesComb
    {
        get;
        set;
    }

    public int ID_PersonaUsuario
    {
        get;
        set;
    }

    public int ID_Estatus
    {
        get;
        set;
    }

    public int ID_Vehiculo
    {
        get;
        set;
    }

    public int ID_PersonaOperador
    {
        get;
        set;
    }

    public string ValCom_Observacion
    {
        get;
        set;
    }

    public string ID_IncidenciaAsociado
    {
        get;
        set;
    }

    public string ID_Incidencia
    {
        get;
        set;
    }

    public string ID_IncidenciaInicial
    {
        get;
        set;
    }

    public string ID_IncidenciaFinal
    {
        get;
        set;
    }

    public string ValCom_NoVale
    {
        get;
        set;
    }

    public int ID_Zona
    {
        get;
        set;
    }

    /// <summary>
    /// Zero or less sends NULL to the price lookup in PrecioMasReciente.
    /// </summary>
    public int ID_Combustible
    {
        get;
        set;
    }

    public float ValCom_Precio
    {
        get;
        set;
    }

    public float ValCom_Litros
    {
        get;
        set;
    }

    public float ValCom_KilometrajeFinal
    {
        get;
        set;
    }

    public float ValCom_PrecioGasolina
    {
        get;
        set;
    }

    public DateTime ValCom_FechaRegistro
    {
        get;
        set;
    }

    public DateTime ValCom_Fecha
    {
        get;
        set;
    }

    public DateTime ValCom_FechaActualizacion
    {
        get;
        set;
    }

    public DateTime ValCom_FechaUso
    {
        get;
        set;
    }

    /// <summary>
    /// DateTime.MinValue, the default, sends a NULL start date in CargaGridValesComb.
    /// ValCom_FechaFin works the same way for the end date.
    /// </summary>
    public DateTime ValCom_FechaInicio
    {
        get;
        set;
    }

    public DateTime ValCom_FechaFin
    {
        get;
        set;
    }

    /// <summary>
    /// An alias over the base class BaseDeDatos, so setting either one sets the other.
    /// </summary>
    public string BasedeDatos
    {
        get { return this.BaseDeDatos; }
        set { this.BaseDeDatos = value; }
    }

    #endregion
}
