/*
 * Reads and writes vehicle records by building EXEC statements into the inherited Sentencia
 * property. It runs them with GeneraSet, which returns a DataSet, or with ExecConResultadoStd,
 * which returns a bool; both come from clsFHL_ClaseBase. Callers set the relevant properties
 * first, and each method reads them at call time and keeps no other state. Several queries share
 * sp_MELVIFEN_VehiculoCabConsulta, where @Tipo and @Vit_Remolcable choose the kind of list
 * returned. GuardaVehiculo sends nearly every property in one call, turning unset dates and a
 * non-positive capacity into NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;

public class clsMELVIFEN_Cat_Vehiculo : clsFHL_ClaseBase
{
    #region variables
    int lIID_Vehicuo;
    int lIID_PersonaUsuario;
    int lIVit_NumeroCilindros;
    int lIID_VehiculoTipo;
    int lIID_Estado;

    string lStVit_Placas;
    string lStVit_SubMarca;
    string lStVit_Año;
    string lStVit_color;
    string lStVit_Observaciones;
    string lStVit_NumeroSerie;
    string lStVit_NumeroMotor;
    string lStVit_Kilometraje;
    string lStVit_Marca;
    string lStVit_Combustible;
    string lStVit_Carga;
    string lStVit_Status;
    string lStVit_TipoPlacas;
    string lStVit_Modelo;
    string lStVit_VECO;
    string lSt_DataBase;
    /// <summary>
    /// Starts as an empty string, so GuardaVehiculo can Trim it without a prior set and
    /// CargaVehiculo sends NULL for it.
    /// </summary>
    private string lStvit_descripcion = "";

    DateTime lDtVit_FechaRegistro;

    string LSVit_RevistaVehicular;
    string LSVit_PolizaSeguro;
    string LSVit_PerZonaCentro;
    /// <summary>
    /// These five dates use DateTime.MinValue, the default before any set, to mean no value, and
    /// GuardaVehiculo sends NULL for them in that case.
    /// </summary>
    DateTime LSVit_FechaVenTarjetaCirculacion;
    DateTime LSVit_Veri1SemIn;
    DateTime LSVit_Veri1SemFin;
    DateTime LSVit_Veri2SemIn;
    DateTime LSVit_Veri2SemFin;
    string LIID_MaterialPeligroso;
    #endregion
    public clsMELVIFEN_Cat_Vehiculo()
	{		
	}

    /// <summary>
    /// Passes ID_Vehicuo as the only positional argument, even when it is 0 or negative.
    /// </summary>
    public DataSet CargaUnVehiculo()
    {
        Sentencia = "execute sp_MELVIFEN_CargaVehiculoUn " + ID_Vehicuo.ToString();
        return GeneraSet();
    }
    /// <summary>
    /// Positional arguments are an empty first value, the vehicle type id as a quoted string (type
    /// 4 gives '4') and 1 as the third.
    /// </summary>
    public DataSet CargaCombo()
    {
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta '','" + ID_VehiculoTipo.ToString().Trim() + "',1";
        return GeneraSet();
    }
    public DataSet CargaComboNoRemolcables()
    {
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo = NULL,@Parametro = NULL,@Tipo = 1,@Vit_Remolcable = 0";
        return GeneraSet();
    }
    public DataSet CargaComboRemolcables()
    {
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo = NULL,@Parametro = NULL,@Tipo = 1,@Vit_Remolcable = 1";
        return GeneraSet();
    }
    public DataSet CargaVehiculo()
    {
        Sentencia = "EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo = " + (ID_Vehicuo <= 0 ? "NULL" : ID_Vehicuo.ToString()) +
            ",@Parametro = " + (vit_descripcion == null || vit_descripcion.Trim().Length == 0 ? "NULL" : "'" + vit_descripcion.Trim().Replace("'", "''") + "'") +
            ",@Tipo = 0";
        return GeneraSet();
    }
    /// <summary>
    /// Every string property here except Vit_NumeroTarjetaIAVE is trimmed without a null check. All
    /// of them must therefore be set, even to "", before calling, or building the statement throws
    /// NullReferenceException. ID_Vehicuo, ID_VehiculoTipo, ID_Estado and Vit_NumeroCilindros are
    /// sent as they are, including 0. The bool result is whatever ExecConResultadoStd reports.
    /// </summary>
    public bool GuardaVehiculo()
    {   
        // Dates go out as 'yyyyMMdd HH:mm:ss' literals. Vit_CapacidadLts goes out with two
        // decimals, so 45.5 becomes 45.50, or as NULL when it is 0 or below. A blank IAVE card
        // number becomes NULL. Vit_Status is sent under the parameter name @Id_Estatus.
        Sentencia = 
            "EXEC sp_MELVIFEN_VehiculoCabEdit @ID_Vehiculo = " + ID_Vehicuo.ToString().Trim() +
            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
            ",@Vit_Descripcion = '" + vit_descripcion.Trim().Replace("'", "''") +
            "',@Vit_Placas = '" + Vit_Placas.Trim().Replace("'", "''") +
            "',@Vit_SubMarca = '" + Vit_SubMarca.Trim().Replace("'", "''") +
            "',@Vit_Año = '" + Vit_Año.Trim().Replace("'", "''") +
            "',@Vit_color = '" + Vit_color.Trim().Replace("'", "''") +
            "',@Vit_Observaciones = '" + Vit_Observaciones.Trim().Replace("'", "''") +
            "',@Vit_NumeroSerie = '" + Vit_NumeroSerie.Trim().Replace("'", "''") +
            "',@Vit_NumeroMotor = '" + Vit_NumeroMotor.Trim().Replace("'", "''") +
            "',@Vit_NumeroCilindros = " + Vit_NumeroCilindros.ToString().Trim() +
            ",@Vit_Kilometraje = '" + Vit_Kilometraje.Trim().Replace("'", "''") +
            "',@Vit_Marca = '" + Vit_Marca.Trim().Replace("'", "''") +
            "',@Vit_Combustible = '" + Vit_Combustible.Trim().Replace("'", "''") +
            "',@Vit_Carga = '" + Vit_Carga.Trim().Replace("'", "''") +
            "',@Id_Estatus = '" + Vit_Status.Trim().Replace("'", "''") +
            "',@Vit_TipoPlacas = '" + Vit_TipoPlacas.Trim().Replace("'", "''") +
            "',@Vit_Modelo = '" + Vit_Modelo.Trim().Replace("'", "''") +
            "',@Vit_VECO = '" + Vit_VECO.Trim().Replace("'", "''") +
            "',@Vit_RevistaVehicular = '" + Vit_RevistaVehicular.Trim().Replace("'", "''") +
            "',@Vit_PolizaSeguro = '" + Vit_PolizaSeguro.Trim().Replace("'", "''") +
            "',@Vit_PerZonaCentro = '" + Vit_PerZonaCentro.Trim().Replace("'", "''") +
            "',@Vit_FechaVenTarjetaCirculacion = " + (Vit_FechaVenTarjetaCirculacion == DateTime.MinValue ? "NULL" : "'" + Vit_FechaVenTarjetaCirculacion.ToString("yyyyMMdd HH:mm:ss") + "'") +
            ",@Vit_Veri1SemIn = " + (Vit_Veri1SemIn == DateTime.MinValue ? "NULL" : "'" + Vit_Veri1SemIn.ToString("yyyyMMdd HH:mm:ss") + "'") +
            ",@Vit_Veri1SemFin = " + (Vit_Veri1SemFin == DateTime.MinValue ? "NULL" : "'" + Vit_Veri1SemFin.ToString("yyyyMMdd HH:mm:ss") + "'") +
            ",@Vit_Veri2SemIn = " + (Vit_Veri2SemIn == DateTime.MinValue ? "NULL" : "'" + Vit_Veri2SemIn.ToString("yyyyMMdd HH:mm:ss") + "'") +
            ",@Vit_Veri2SemFin = " + (Vit_Veri2SemFin == DateTime.MinValue ? "NULL" : "'" + Vit_Veri2SemFin.ToString("yyyyMMdd HH:mm:ss") + "'") +
            ",@ID_VehiculoTipo = " + ID_VehiculoTipo.ToString() +
            ",@ID_Estado = " + ID_Estado.ToString() +
            ",@Vit_CapacidadLts = " + (Vit_CapacidadLts <= 0 ? "NULL" : Vit_CapacidadLts.ToString("0.00")) +
            ",@Vit_NumeroTarjetaIAVE = " + (Vit_NumeroTarjetaIAVE == null || Vit_NumeroTarjetaIAVE.Trim().Length == 0 ? "NULL" : "'" + Vit_NumeroTarjetaIAVE.Trim().Replace("'", "''") + "'")
            ;
        return ExecConResultadoStd();                    
    }
    /// <summary>
    /// Sends the vehicle id, the quoted Id_materialPeligroso and the user id as positional
    /// arguments. Id_materialPeligroso must not be null because it is trimmed. Returns the DataSet
    /// from GeneraSet.
    /// </summary>
    public DataSet GuardaTipoCarga()
    {
        Sentencia = "execute sp_MelviFen_VehiculoUn " + ID_Vehicuo.ToString() + ",'" + Id_materialPeligroso.Trim().Replace("'", "''") + "'," + ID_PersonaUsuario.ToString();
        return GeneraSet();
    }
    /// <summary>
    /// Looks up by ID_Vehicuo alone; no other property affects the result.
    /// </summary>
    public DataSet ObtieneoperadorVehiculo()
    {
        Sentencia = "execute sp_MELVIFEN_CargaPersonaVehiculo " + ID_Vehicuo.ToString();
        return GeneraSet();
    }
    #region atributos
    /// <summary>
    /// ID_Vehicuo is the key for every single-vehicle call: CargaUnVehiculo, CargaVehiculo,
    /// GuardaVehiculo, GuardaTipoCarga and ObtieneoperadorVehiculo.
    /// </summary>
    public int ID_Vehicuo
   {
       get
       {
           return lIID_Vehicuo;
       }
       set
       {
           lIID_Vehicuo = value;
       }
   }
    /// <summary>
    /// CargaCombo uses this as a filter, and GuardaVehiculo sends it as it is.
    /// </summary>
    public int ID_VehiculoTipo
   {
       get
       {
           return lIID_VehiculoTipo;
       }
       set
       {
           lIID_VehiculoTipo = value;
       }
   }
    public int ID_PersonaUsuario
    {
        get
        {
            return lIID_PersonaUsuario;
        }
        set
        {
            lIID_PersonaUsuario = value;
        }
    }
    public int  ID_Estado
    {
        get
        {
            return lIID_Estado;
        }
        set
        {
            lIID_Estado = value;
        }
    }
    public int  Vit_NumeroCilindros
    {
        get
        {
            return lIVit_NumeroCilindros;
        }
        set
        {
            lIVit_NumeroCilindros = value;
        }
    }
    public string vit_descripcion
    {
        get
        {
            return lStvit_descripcion;
        }
        set
        {
            lStvit_descripcion = value;
        }
    }
    public string Vit_Placas
    {
        get
        {
            return lStVit_Placas;
        }
        set
        {
            lStVit_Placas = value;
        }
    }
    public string Vit_SubMarca
    {
        get
        {
            return lStVit_SubMarca;
        }
        set
        {
            lStVit_SubMarca = value;
        }
    }
    public string Vit_Año
    {
        get
        {
            return lStVit_Año;
        }
        set
        {
            lStVit_Año = value;
        }
    }
    public string Vit_color
    {
        get
        {
            return lStVit_color;
        }
        set
        {
            lStVit_color = value;
        }
    }
    public string Vit_Observaciones
    {
        get
        {
            return lStVit_Observaciones;
        }
        set
        {
            lStVit_Observaciones = value;
        }
    }
    public string Vit_NumeroSerie
    {
        get
        {
            return lStVit_NumeroSerie;
        }
        set
        {
            lStVit_NumeroSerie = value;
        }
    }
    public string Vit_NumeroMotor
    {
        get
        {
            return lStVit_NumeroMotor;
        }
        set
        {
            lStVit_NumeroMotor = value;
        }
    }
    public string Vit_Kilometraje
    {
        get
        {
            return lStVit_Kilometraje;
        }
        set
        {
            lStVit_Kilometraje = value;
        }
    }
    public string Vit_Marca
    {
        get
        {
            return lStVit_Marca;
        }
        set
        {
            lStVit_Marca = value;
        }
    }
    public string Vit_Combustible
    {
        get
        {
            return lStVit_Combustible;
        }
        set
        {
            lStVit_Combustible = value;
        }
    }
    public string Vit_Carga
    {
        get
        {
            return lStVit_Carga;
        }
        set
        {
            lStVit_Carga = value;
        }
    }
    public string Vit_Status
    {
        get
        {
            return lStVit_Status;
        }
        set
        {
            lStVit_Status = value;
        }
    }
    public string Vit_TipoPlacas
    {
        get
        {
            return lStVit_TipoPlacas;
        }
        set
        {
            lStVit_TipoPlacas = value;
        }
    }
    public string Vit_Modelo
    {
        get
        {
            return lStVit_Modelo;
        }
        set
        {
            lStVit_Modelo = value;
        }
    }
    public string Vit_VECO
    {
        get
        {
            return lStVit_VECO;
        }
        set
        {
            lStVit_VECO = value;
        }
    }
    /// <summary>
    /// GuardaVehiculo does not send this date.
    /// </summary>
    public DateTime Vit_FechaRegistro
    {
        get
        {
            return lDtVit_FechaRegistro;
        }
        set
        {
            lDtVit_FechaRegistro = value;
        }
    }

    public string Vit_RevistaVehicular
    {
        get
        {
            return LSVit_RevistaVehicular;
        }
        set
        {
            LSVit_RevistaVehicular = value;
        }
    }
    public string Vit_PolizaSeguro
    {
        get
        {
            return LSVit_PolizaSeguro;
        }
        set
        {
            LSVit_PolizaSeguro = value;
        }
    }
    public string Vit_PerZonaCentro
    {
        get
        {
            return LSVit_PerZonaCentro;
        }
        set
        {
            LSVit_PerZonaCentro = value;
        }
    }
    public DateTime Vit_FechaVenTarjetaCirculacion
    {
        get
        {
            return LSVit_FechaVenTarjetaCirculacion;
        }
        set
        {
            LSVit_FechaVenTarjetaCirculacion = value;
        }
    }
    public DateTime Vit_Veri1SemIn
    {
        get
        {
            return LSVit_Veri1SemIn;
        }
        set
        {
            LSVit_Veri1SemIn = value;
        }
    }
    public DateTime Vit_Veri1SemFin
    {
        get
        {
            return LSVit_Veri1SemFin;
        }
        set
        {
            LSVit_Veri1SemFin = value;
        }
    }
    public DateTime Vit_Veri2SemIn
    {
        get
        {
            return LSVit_Veri2SemIn;
        }
        set
        {
            LSVit_Veri2SemIn = value;
        }
    }
    public DateTime Vit_Veri2SemFin
    {
        get
        {
            return LSVit_Veri2SemFin;
        }
        set
        {
            LSVit_Veri2SemFin = value;
        }
    }
    public string Id_materialPeligroso
    {
        get
        {
            return LIID_MaterialPeligroso;
        }
        set
        {
            LIID_MaterialPeligroso = value;
        }
    }
    /// <summary>
    /// GuardaVehiculo sends NULL for a capacity of 0 or below and for a blank card number.
    /// </summary>
    public float Vit_CapacidadLts { get; set; }    
    public string Vit_NumeroTarjetaIAVE { get; set; }
    #endregion
    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, not a field of this class.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }
    public bool Vit_Remolcable { get; set; }
    public bool Vit_PuedeRemolcar { get; set; }
    public int ID_PersonaOperador { get; set; }
}
