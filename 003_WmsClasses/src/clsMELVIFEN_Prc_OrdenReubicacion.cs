/*
 * Builds EXECUTE statements for relocation stored procedures by joining property values into SQL
 * text, then runs them through DataAccess. A caller sets BasedeDatos and whatever properties a
 * call reads, then invokes one public method. Each method copies BasedeDatos into loData.DataBase,
 * assigns loData.Sentencia, calls GetData with the shared ds field, and returns that same DataSet.
 * Text arguments go through Texto, which trims and doubles single quotes before they are wrapped
 * in quotes. Numeric arguments go through Numero, which yields an unquoted number or the keyword
 * null.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_Prc_OrdenReubicacion
{
    #region "Declare variables"
    /// <summary>
    /// One DataSet shared by every public method: each passes it by ref to GetData and returns it,
    /// so callers of different methods hold references to this one instance.
    /// </summary>
    DataSet ds = new DataSet();
    DataAccess loData = new DataAccess();
    string lSt_DataBase = "";
    string lSt_FechaInicio = "";
    string lSt_FechaTermino = "";
    string lSt_Referencia = "";
    /// <summary>
    /// Several fields default to "-1". Through Numero, "-1" parses, so the procedure receives -1
    /// rather than null; through Texto it is sent as '-1'.
    /// </summary>
    string lSt_Estatus = "-1";
    string lSt_ID_Incidencia = "";
    string lSt_Producto = "-1";
    string lSt_ID_Almacen = "-1";
    /// <summary>
    /// Defaults to "", which Texto sends as an empty quoted string ''.
    /// </summary>
    string lSt_ID_Localidad = "";
    string lSt_ID_Estatus = "-1";
    string lSt_Observaciones = "";
    string lSt_ID_Persona = "-1";
    string lSt_ID_OrdenEntradaDetalleOrigen = "-1";
    string lSt_Cantidad = "-1";
    string lSt_ID_OrdenReubicacionDetalle = "-1";
    #endregion

    #region "Constructor"
    public clsMELVIFEN_Prc_OrdenReubicacion()
    {
    }
    #endregion
    #region "Public Methods"

    public DataSet CargaReubicacionCab()
    {
        loData.DataBase = BasedeDatos;

        // Fields are expected as dd/MM/yyyy and come out as yyyyMMdd HH:mm. The start takes 00:00
        // and the end 23:59. Empty or unparsable text gives DateTime.MinValue for both, formatted
        // as "00010101 00:00", so the 23:59 is lost on failure.
        string fechaInicio = EvaluaFecha(FechaInicio, " 00:00").ToString("yyyyMMdd HH:mm");
        string fechaTermino = EvaluaFecha(FechaTermino, " 23:59").ToString("yyyyMMdd HH:mm");

		
        // The formatted dates also pass through Texto, which leaves them unchanged because they
        // contain no quotes.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionCabConsulta "
				+ " @Referencia = '" + Texto(Referencia) + "', "
				+ " @FechaInicio = '" + Texto(fechaInicio) + "', "
				+ " @FechaTermino = '" + Texto(fechaTermino) + "', "
				+ " @EstatusReubicacion = '" + Texto(Estatus) + "'";

        loData.GetData(ref ds);

        return ds;
    }

    public DataSet AfectaReubicacion()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "EXECUTE sp_MELVIFEN_AfectaReubicacion "
				+ " @id_incidencia = '" + Texto(ID_Incidencia) + "', "
				+ " @id_personaUsuario = '" + Texto(ID_Persona) + "'";

        loData.GetData(ref ds);

        return ds;
    }

    public DataSet ObtieneDisponible()
    {
        loData.DataBase = BasedeDatos;
		
        // @Tipo is always 1 here. Almacen and Producto go through Numero, so non-numeric text
        // becomes null, while Localidad and Referencia are quoted text.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionObtieneDisponible "
				+ " @Tipo = 1 , "
				+ " @ID_Almacen = " + Numero(ID_Almacen) + ", "
				+ " @ID_Producto = " + Numero(ID_Producto) + ", "
				+ " @ID_Localidad = '" + Texto(ID_Localidad) + "', "
				+ " @Referencia = '" + Texto(Referencia) + "'";
        loData.GetData(ref ds);

        return ds;
    }

    public DataSet CargaReubicacion()
    {
        loData.DataBase = BasedeDatos;

        // Only ID_Incidencia is read. The result depends on the incident value set beforehand.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicaciondDetConsulta "
				+ " @Tipo = 1 , "
				+ " @id_incidencia = '" + Texto(ID_Incidencia) + "'" ;
        loData.GetData(ref ds);

        return ds;
    }

    public DataSet GuardaReubicacionCab()
    {
        loData.DataBase = BasedeDatos;

        // The output-style parameters @Error and @ErrorDesc, as well as @ID_Procedimiento, are
        // passed as null, and @MostrarLog is fixed at 1.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenreubicacionCab"
			+ " @ID_Incidencia  = '" + Texto(ID_Incidencia) + "',"
			+ " @ID_Estatus  = '" + Texto(ID_Estatus) + "',"
			+ " @ID_Procedimiento  = null ,"
			+ " @ID_PersonaUsuario  = '" + Texto(ID_Persona) + "',"
			+ " @Orb_Referencia  = '" + Texto(Referencia) + "',"
			+ " @Orb_Nota  = '" + Texto(Observaciones) + "',"
			+ " @Error  = null ,"
			+ " @ErrorDesc = null ,"
			+ " @MostrarLog = 1 ";
        loData.GetData(ref ds);

        return ds;

    }
	
    public DataSet GuardaReubicacionDet()
    {
        loData.DataBase = BasedeDatos;

        // Here ID_Persona is sent through Numero, unquoted, whereas the other methods quote it
        // through Texto. A non-numeric ID_Persona therefore becomes null only in this call.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_OrdenReubicacionDet"
			+ " @ID_OrdenReubicacionDet = null,"
			+ " @ID_OrdenEntradaDetalleOrigen = " + Numero(ID_OrdenEntradaDetalleOrigen) + ","
			+ " @ID_Incidencia = '" + Texto(ID_Incidencia) + "',"
			+ " @Almacen = NULL ,"
			+ " @ID_PersonaUsuario = " + Numero(ID_Persona) + ","
			+ " @Pallet = NULL ,"
			+ " @ID_LocalizacionDestino = '" + Texto(ID_Localidad) + "',"
			+ " @Ord_CantidadDestino = " + Numero(Cantidad) + ","
			+ " @Producto = null ,"
			+ " @ID_Almacen = " + Numero(ID_Almacen) + ","
			+ " @ID_Producto = " + Numero(ID_Producto) + ","
			+ " @ID_OrdenReubicacion = null ,"
			+ " @Error = null,"
			+ " @ErrorDesc = null,"
			+ " @MostrarLog = 1";
        loData.GetData(ref ds);

        return ds;

    }
	
    public DataSet EliminaReubicacionDet()
    {
        loData.DataBase = BasedeDatos;

        // The incident value is passed as @ticket. The detail id is unquoted via Numero, so its
        // "-1" default is sent as -1.
        loData.Sentencia = "EXECUTE sp_MELVIFEN_EliminaOrdenReubicacionDet"
			+ " @id_orden_reubicacionDet = " + Numero(ID_OrdenReubicacionDetalle) + ","
			+ " @ticket = '" + Texto(ID_Incidencia) + "',"
			+ " @producto = null ,"
			+ " @pallet = null ,"
			+ " @Error = null,"
			+ " @ErrorDesc = null,"
			+ " @MostrarLog = 1";
        loData.GetData(ref ds);

        return ds;
    }
    #endregion
    #region "Private Methods"
    /// <summary>
    /// Combines a date string with a time part and parses both. An empty or null _Hora falls back
    /// to "00:00". Every parse failure, including a null _Fecha, is caught and returns
    /// DateTime.MinValue instead of throwing.
    /// </summary>
    private DateTime EvaluaFecha(string _Fecha, string _Hora)
    {
        try
        {
            DateTime _FechaRetorno;
            // In ParseExact the "/" in the pattern stands for the current culture's date
            // separator. Day and month must be two digits each, separated from the time by one
            // space.
            _FechaRetorno = DateTime.ParseExact(_Fecha.Trim() + " " + ((_Hora != null && _Hora.Trim().Length > 0) ? _Hora.Trim() : "00:00")
            , "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            return _FechaRetorno;
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    private string Texto(string _Valor)
    {
        // Trims the value and doubles each single quote, so a'b becomes a''b. A null value throws
        // NullReferenceException, which nothing here catches.
        return _Valor.ToString().Trim().Replace("'", "''");
    }

    /// <summary>
    /// Returns the number unquoted, rewritten in invariant form, when the trimmed text reads as a number under invariant rules (sign, "."
    /// decimal, "," grouping), e.g. "12.5". Anything else, including "", becomes the SQL keyword
    /// null. A null value throws.
    /// </summary>
    private string Numero(string _Valor)
    {
        string _Texto = _Valor.ToString().Trim();
        decimal _Numero;
        if (decimal.TryParse(_Texto, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out _Numero))
        {
            // Decimal keeps the scale it parsed, so "1,000.50" comes out as "1000.50": grouping is
            // dropped and "." is kept.
            return _Numero.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        return "null";
    }
    #endregion
    #region "Properties"
    /// <summary>
    /// Every property is a plain pass-through to its backing field with no validation. Values reach
    /// SQL only when a public method runs.
    /// </summary>
    public string ID_Incidencia
    {
        get
        {
            return lSt_ID_Incidencia;
        }
        set
        {
            lSt_ID_Incidencia = value;
        }
    }

    public string ID_Persona
    {
        get
        {
            return lSt_ID_Persona;
        }
        set
        {
            lSt_ID_Persona = value;
        }
    }

    public string ID_OrdenEntradaDetalleOrigen
    {
        get
        {
            return lSt_ID_OrdenEntradaDetalleOrigen;
        }
        set
        {
            lSt_ID_OrdenEntradaDetalleOrigen = value;
        }
    }

    public string ID_OrdenReubicacionDetalle
    {
        get
        {
            return lSt_ID_OrdenReubicacionDetalle;
        }
        set
        {
            lSt_ID_OrdenReubicacionDetalle = value;
        }
    }

    public string Referencia
    {
        get
        {
            return lSt_Referencia;
        }
        set
        {
            lSt_Referencia = value;
        }
    }

    /// <summary>
    /// Backed by lSt_Producto. Sent through Numero in ObtieneDisponible and GuardaReubicacionDet.
    /// </summary>
    public string ID_Producto
    {
        get
        {
            return lSt_Producto;
        }
        set
        {
            lSt_Producto = value;
        }
    }

    public string ID_Almacen
    {
        get
        {
            return lSt_ID_Almacen;
        }
        set
        {
            lSt_ID_Almacen = value;
        }
    }

    public string ID_Localidad
    {
        get
        {
            return lSt_ID_Localidad;
        }
        set
        {
            lSt_ID_Localidad = value;
        }
    }

    public string FechaInicio
    {
        get
        {
            return lSt_FechaInicio;
        }
        set
        {
            lSt_FechaInicio = value;
        }
    }

    public string Cantidad
    {
        get
        {
            return lSt_Cantidad;
        }
        set
        {
            lSt_Cantidad = value;
        }
    }

    public string FechaTermino
    {
        get
        {
            return lSt_FechaTermino;
        }
        set
        {
            lSt_FechaTermino = value;
        }
    }

    public string ID_Estatus
    {
        get
        {
            return lSt_ID_Estatus;
        }
        set
        {
            lSt_ID_Estatus = value;
        }
    }

    public string Estatus
    {
        get
        {
            return lSt_Estatus;
        }
        set
        {
            lSt_Estatus = value;
        }
    }

    public string Observaciones
    {
        get
        {
            return lSt_Observaciones;
        }
        set
        {
            lSt_Observaciones = value;
        }
    }

    /// <summary>
    /// Read at the start of each public method, so a change here applies from the next call onward.
    /// </summary>
    public string BasedeDatos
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
    #endregion

}
