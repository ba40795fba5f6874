/*
 * Maps the AduanaIncidencia record to three stored-procedure calls. Guarda saves the record,
 * Consulta looks it up, and ConsultaOrdenSalida_AduanaIncidencia reads it by outbound-order
 * incident. Each method builds a T-SQL EXEC string from the public properties into the inherited
 * Sentencia and then calls a base-class method, so callers must set the properties before the
 * call. Text values are trimmed and have single quotes doubled before they are placed inside
 * quotes. Values that are not set are left out or sent as NULL.
 */
using System;
using System.Data.SqlClient;
using System.Data;


public class clsMELVIFEN_AduanaIncidencia : clsFHL_ClaseBase
{
    // Variables Globales...
    public clsMELVIFEN_AduanaIncidencia() { }
    //procedimiento para guardar el registro
    public bool Guarda()
    {

        // Each optional piece starts with its own comma. This works because @ID_AduanaIncidencia
        // is always written first, so it must stay unconditional.
        Sentencia = "EXEC sp_MELVIFEN_AduanaIncidencia " +
         "@ID_AduanaIncidencia = " + ID_AduanaIncidencia.ToString() +
          (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") +
          (ID_IncidenciaOrdenEntrada == null || ID_IncidenciaOrdenEntrada.Trim().Length == 0 ? "" : ",@ID_IncidenciaOrdenEntrada = '" + ID_IncidenciaOrdenEntrada.ToString().Trim().Replace("'", "''") + "'") +
          (ID_IncidenciaOrdenSalida == null || ID_IncidenciaOrdenSalida.Trim().Length == 0 ? "" : ",@ID_IncidenciaOrdenSalida = '" + ID_IncidenciaOrdenSalida.ToString().Trim().Replace("'", "''") + "'") +
         (ID_Aduana <= 0 ? "" : ",@ID_Aduana = " + ID_Aduana.ToString().Trim()) +
         (ID_Unidad <= 0 ? "" : ",@ID_Unidad  = " + ID_Unidad.ToString().Trim()) +
         (ID_Estatus <= 0 ? "" : ",@ID_Estatus = " + ID_Estatus.ToString().Trim()) +
          (ID_PersonaUsuario <= 0 ? "" : ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim()) +
         (ID_EntidadNegocioImportador <= 0 ? "" : ",@ID_EntidadNegocioImportador = " + ID_EntidadNegocioImportador.ToString().Trim()) +
         (ID_MaterialPeligroso <= 0 ? "" : ",@ID_MaterialPeligroso = " + ID_MaterialPeligroso.ToString().Trim()) +
         (Ain_GUIAMaster == null || Ain_GUIAMaster.Trim().Length == 0 ? "" : ",@Ain_GUIAMaster = '" + Ain_GUIAMaster.ToString().Trim().Replace("'", "''") + "'") +
          (Ain_GUIAHouse == null || Ain_GUIAHouse.Trim().Length == 0 ? "" : ",@Ain_GUIAHouse = '" + Ain_GUIAHouse.ToString().Trim().Replace("'", "''") + "'") +
           (Ain_Pedimento == null || Ain_Pedimento.Trim().Length == 0 ? "" : ",@Ain_Pedimento = '" + Ain_Pedimento.ToString().Trim().Replace("'", "''") + "'") +
         (Ain_Control == null || Ain_Control.Trim().Length == 0 ? "" : ",@Ain_Control = '" + Ain_Control.ToString().Trim().Replace("'", "''") + "'") +
         (Ain_Peso <= 0 ? "" : ",@Ain_Peso = " + Ain_Peso.ToString().Trim()) +
         (Ain_Bultos <= 0 ? "" : ",@Ain_Bultos = " + Ain_Bultos.ToString().Trim()) +
          (Ain_Volumen <= 0 ? "" : ",@Ain_Volumen = " + Ain_Volumen.ToString().Trim()) +
          (Ain_Alto <= 0 ? "" : ",@Ain_Alto = " + Ain_Alto.ToString().Trim()) +
         (Ain_Largo <= 0 ? "" : ",@Ain_Largo = " + Ain_Largo.ToString().Trim()) +
         (Ain_Ancho <= 0 ? "" : ",@Ain_Ancho = " + Ain_Ancho.ToString().Trim()) +
         (Ain_FechaRegistro == DateTime.MinValue ? "" : ",@Ain_FechaRegistro = '" + Ain_FechaRegistro.ToString("yyyyMMdd HH:mm:ss") + "'") +
         ",@DevuelveSet = 1 " +
        (ID_IncidenciaOrdenPrevio == null || ID_IncidenciaOrdenPrevio.Trim().Length == 0 ? "" : ",@ID_IncidenciaOrdenPrevio = '" + ID_IncidenciaOrdenPrevio.ToString().Trim().Replace("'", "''") + "'") +
         (ID_UnidadMedidaPeso <= 0 ? "" : ",@ID_UnidadMedidaPeso  = " + ID_UnidadMedidaPeso.ToString().Trim()) +
     (ID_UnidadMedidaDimension <= 0 ? "" : ",@ID_UnidadMedidaDimension  = " + ID_UnidadMedidaDimension.ToString().Trim());
        // Returns the bool from the inherited ExecConResultadoStd unchanged.
        return ExecConResultadoStd();
    }

    public DataSet Consulta()
    {

        // Unlike Guarda, a zero or negative ID_AduanaIncidencia is sent as NULL. Ain_Control goes
        // to the procedure's @Referencia parameter, so a lookup by control value works with
        // ID_AduanaIncidencia left at 0.
        Sentencia = "EXEC sp_MELVIFEN_AduanaIncidenciaConsulta @ID_AduanaIncidencia = " + (ID_AduanaIncidencia <= 0 ? "NULL" : ID_AduanaIncidencia.ToString()) +
                 (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0 ? "" : ",@ID_Incidencia = '" + ID_Incidencia.ToString().Trim().Replace("'", "''") + "'") +
         (Ain_Control == null || Ain_Control.Trim().Length == 0 ? "" : ",@Referencia = '" + Ain_Control.ToString().Trim().Replace("'", "''") + "'");

        return GeneraSet();

    }

    public DataSet ConsultaOrdenSalida_AduanaIncidencia()
    {
        // The only argument, so a null or blank ID_IncidenciaOrdenSalida becomes NULL rather than
        // being left out.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Consulta_AduanIncidencia @ID_IncidenciaOrdenSalida = " +
        (ID_IncidenciaOrdenSalida == null || ID_IncidenciaOrdenSalida.Trim().Length == 0 ? "NULL" : "'" + ID_IncidenciaOrdenSalida.Trim().Replace("'", "''") + "'");

        return GeneraSet();
    }



    // Propiedades...

    public Int32 ID_AduanaIncidencia { get; set; }

    public String ID_Incidencia { get; set; }

    public String ID_IncidenciaOrdenEntrada { get; set; }

    public String ID_IncidenciaOrdenSalida { get; set; }

    public String ID_IncidenciaOrdenPrevio { get; set; }

    public Int32 ID_Aduana { get; set; }

    public Int32 ID_Unidad { get; set; }

    public Int32 ID_UnidadMedidaPeso { get; set; }

    public Int32 ID_UnidadMedidaDimension { get; set; }

    public Int32 ID_Estatus { get; set; }

    public Int32 ID_PersonaUsuario { get; set; }

    public Int32 ID_EntidadNegocioImportador { get; set; }

    public Int32 ID_MaterialPeligroso { get; set; }

    public String Ain_GUIAMaster { get; set; }

    public String Ain_GUIAHouse { get; set; }

    public String Ain_Pedimento { get; set; }

    public String Ain_Control { get; set; }

    /// <summary>
    /// Peso through Ancho are Single values. Guarda skips any that are zero or negative, so a
    /// measure of exactly 0 is never sent.
    /// </summary>
    public Single Ain_Peso { get; set; }

    public Single Ain_Bultos { get; set; }

    public Single Ain_Volumen { get; set; }

    public Single Ain_Alto { get; set; }

    public Single Ain_Largo { get; set; }

    public Single Ain_Ancho { get; set; }

    public Int64 Ain_RecID { get; set; }

    public DateTime Ain_FechaRegistro { get; set; }

    public DateTime Ain_FechaEnvioSistemaContable { get; set; }
    /// <summary>
    /// Reads and writes the inherited BaseDeDatos, so BasedeDatos and BaseDeDatos refer to one
    /// value.
    /// </summary>
    public String BasedeDatos
    {
        get{
            return BaseDeDatos;
        }
        set
        {
            BaseDeDatos = value;
        }
    }

}
