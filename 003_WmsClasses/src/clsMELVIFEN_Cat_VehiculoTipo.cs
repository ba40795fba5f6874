/*
 * Queries and saves vehicle types by writing EXEC statements into the inherited Sentencia and
 * returning the DataSet from GeneraSet. CargaGrid, CargaCombo and CargaDatos all call
 * sp_MELVIFEN_CargaGridVehiculoTipo and differ in @Tipo (0, 1 and 2). They also differ in what
 * @Parametro carries: the description text or the type id. BasedeDatos forwards to the base
 * class's BaseDeDatos.
 */
using System;
using System.Web;
using System.Data;

/// <summary>
/// Summary description for clsMELVIFEN_Cat_VehiculoTipo
/// </summary>
public class clsMELVIFEN_Cat_VehiculoTipo:clsFHL_ClaseBase
{
    public clsMELVIFEN_Cat_VehiculoTipo()
	{
	}

    public DataSet CargaGrid()
    {
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = " + 
            (Vit_Descripcion == null || Vit_Descripcion.Trim().Length == 0 ? "NULL" : "'" + Vit_Descripcion.Trim().Replace("'", "''") + "'") + 
            ",@Tipo = 0";
        return GeneraSet();
    }
    public DataSet GuardaVehiculoTipo()
    {
        Sentencia = "EXEC sp_MELVIFEN_GuardaVehiculoTipo @ID_VehiculoTipo = " + (ID_VehiculoTipo <= 0 ? "NULL" : ID_VehiculoTipo.ToString()) +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@ID_VehiculoFamilia = " + (ID_VehiculoFamilia <= 0 ? "NULL" : ID_VehiculoFamilia.ToString()) +
            ",@Vit_Descripcion = " + (Vit_Descripcion == null || Vit_Descripcion.Trim().Length == 0 ? "NULL" : "'" + Vit_Descripcion.Replace("'", "''") + "'" ) +
            ",@Vit_RendimientoLocal = " + (Vit_RendimientoLocal <=0 ? "NULL" : Vit_RendimientoLocal.ToString()) +
            ",@Vit_RendimientoForaneo = " + (Vit_RendimientoForaneo <= 0 ? "NULL" : Vit_RendimientoForaneo.ToString()) +
            ",@Vit_RendimientoTotalForaneo = " + (Vit_RendimientoTotalForaneo <= 0 ? "NULL" : Vit_RendimientoTotalForaneo.ToString()) +
            ",@ID_Combustible = " + (ID_Combustible <= 0 ? "NULL" : ID_Combustible.ToString()) 
            ;
        return GeneraSet();
    }
    public DataSet CargaDatos()
    {
        // The id goes into @Parametro as a quoted string, so 7 is sent as '7'; 0 is sent as '0'.
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = '" + ID_VehiculoTipo.ToString().Trim() + "',@Tipo = 2";
        return GeneraSet();
    }
    public DataSet CargaCombo()
    {
        // Filters by description like CargaGrid, and a family id of 0 or below is sent as NULL.
        Sentencia = "EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro = " +
            (Vit_Descripcion == null || Vit_Descripcion.Trim().Length == 0 ? "NULL" : "'" + Vit_Descripcion.Trim().Replace("'", "''") + "'") +
            ",@Tipo = 1,@ID_VehiculoFamilia = " + (ID_VehiculoFamilia <= 0 ? "NULL" : ID_VehiculoFamilia.ToString());
        return GeneraSet();
    }

    #region atributos
    
    public int ID_VehiculoTipo { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_VehiculoFamilia { get; set; }
    public int ID_Combustible { get; set; }
    public string Vit_Descripcion { get; set; }
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }
    public float Vit_RendimientoLocal { get; set; }
    public float Vit_RendimientoForaneo { get; set; }
    public float Vit_RendimientoTotalForaneo { get; set; }
    #endregion
}
