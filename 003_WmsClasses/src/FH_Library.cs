/*
 * Catalog and lookup classes for the warehouse screens. Each class keeps a database name and
 * filter values in properties and, on each call, builds a stored-procedure or SELECT text from
 * their current values. It hands that text to a DataAccess instance, and GetData fills a DataSet
 * field that the method then returns. Callers must set BasedeDatos and every property a method
 * reads before calling it. Most string values are trimmed, and single quotes are doubled before
 * being placed inside quoted literals. clsFHL_Cat_Area, and one method of clsFHL_CargaObjetos, use
 * members inherited from clsFHL_ClaseBase instead of a DataAccess field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.SessionState;

/// <summary>
/// Loads combo-box lists and reads on/off settings. Every method that uses loData fills and returns
/// the single ldsCargaObjeto field, so successive calls on one instance all go through the same
/// DataSet.
/// </summary>
public class clsFHL_CargaObjetos : clsFHL_ClaseBase
{
    private Int32 lSt_Tipo = 0;
    private String lSt_DataBase;
    private DataAccess loData = new DataAccess();
    private DataSet ldsCargaObjeto = new DataSet();
    public clsFHL_CargaObjetos() { }
    
    // Carga Combos Genericos
    public DataSet CargaCombo()
    {
        // The text is rebuilt on each call from the current Tipo; with Tipo = 3 it reads "Execute
        // sp_FHL_CargaObjetos  @tipo = 3".
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute sp_FHL_CargaObjetos  @tipo = " + Tipo.ToString();
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }
    public DataSet CargaComboTipoEntrada()
    {
        loData.DataBase = BasedeDatos;
        // Calls a different procedure, sp_FHL_CargaTipoEntrada, with the same @tipo value and no
        // Execute keyword in front.
        loData.Sentencia = "sp_FHL_CargaTipoEntrada  @tipo = " + Tipo.ToString();
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }
    public DataSet CargaComboTipoCarga()
    {
        loData.DataBase = BasedeDatos;
        // Sends exactly the same text as CargaComboTipoFiltro and, apart from the leading Execute,
        // as CargaCombo, so the three return the same list for the same Tipo.
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = " + Tipo.ToString();
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }
    public DataSet CargaComboTipoFiltro()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = " + Tipo.ToString();
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }

    public DataSet CargaComboFiltroSeguiminetoSalida()
    {
        loData.DataBase = BasedeDatos;
        // The @tipo value is written into the text, so setting Tipo has no effect on this method
        // or on the three like it that follow.
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = 5";
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }

    public DataSet CargaComboFiltroSeguiminetoEmbarque()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = 7";
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }
    public DataSet CargaComboFiltroSeguiminetoRecepcion()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = 8";
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }
    public DataSet CargaComboFiltroColor()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "sp_FHL_CargaObjetos  @tipo = 6";
        loData.GetData(ref ldsCargaObjeto);

        return ldsCargaObjeto;
    }


    #region Properties

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set
        {
            lSt_DataBase = value;
        }
    }

    public Int32 Tipo
    {
        get { return lSt_Tipo; }
        set { lSt_Tipo = value; }
    }
    #endregion
    
    #region Privadas
    /// <summary>
    /// Reads FHL_GestionParametro by its Pag_Parametro key and returns true only when the first
    /// row's value, trimmed, is exactly "1". A value of " 1 " gives true, while "0", "01", an empty
    /// or NULL value, or no row at all give false. The four methods below repeat this pattern, each
    /// with its own key.
    /// </summary>
    public Boolean InventarioHistoricoDinamico()
    {
        Boolean InventarioHistoricoDinamico = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select Pag_Valor from FHL_GestionParametro with(nolock) where Pag_Parametro = 'ID_InventarioHistoricoDetalle' ";
        loData.GetData(ref ldsCargaObjeto);

        // Tables[0] is read without a check, so GetData must leave at least one table in the
        // shared DataSet.
        if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
        {
            // The column is asked for as pag_valor while the query selects Pag_Valor; DataTable
            // lookup by column name falls back to a case-insensitive match, so it is found.
            if (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")
            {
                InventarioHistoricoDinamico = true;
            }

        }
        else InventarioHistoricoDinamico = false;

        return InventarioHistoricoDinamico;
    }

    public Boolean MuestraSegundaTablaInventario()
    {
        Boolean MuestraSegundaTablaInventario = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select Pag_Valor from FHL_GestionParametro with(nolock) where Pag_Parametro = 'ID_MuestraSegundaTablaInventario' ";
        loData.GetData(ref ldsCargaObjeto);

        if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
        {
            if (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")
            {
                MuestraSegundaTablaInventario = true;
            }

        }
        else MuestraSegundaTablaInventario = false;

        return MuestraSegundaTablaInventario;
    }

    public Boolean FiltroFechasSalida()
    {
        Boolean FiltroFechasSalida = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select Pag_Valor from FHL_GestionParametro with(nolock) where Pag_Parametro = 'ID_FiltroFechaSalida' ";
        loData.GetData(ref ldsCargaObjeto);

        if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
        {
            if (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")
            {
                FiltroFechasSalida = true;
            }

        }
        else FiltroFechasSalida = false;

        return FiltroFechasSalida;
    }

    public Boolean FiltroCuentaSeguimiento()
    {
        Boolean FiltroCuentaSeguimiento = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select Pag_Valor from FHL_GestionParametro with(nolock) where Pag_Parametro = 'ID_muestraCuentaSeguimineto' ";
        loData.GetData(ref ldsCargaObjeto);

        if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
        {
            if (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")
            {
                FiltroCuentaSeguimiento = true;
            }

        }
        else FiltroCuentaSeguimiento = false;

        return FiltroCuentaSeguimiento;
    }

    public Boolean ValidaEstatusOrdenDistribucion()
    {
        Boolean ValidaEstatusOrdenDistribucion = false;
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "select Pag_Valor from FHL_GestionParametro with(nolock) where Pag_Parametro = 'ID_ValidaEstatusOrdenDistribucion' ";
        loData.GetData(ref ldsCargaObjeto);

        if (ldsCargaObjeto.Tables[0].Rows.Count > 0)
        {
            if (ldsCargaObjeto.Tables[0].Rows[0]["pag_valor"].ToString().Trim() == "1")
            {
                ValidaEstatusOrdenDistribucion = true;
            }

        }
        else ValidaEstatusOrdenDistribucion = false;

        return ValidaEstatusOrdenDistribucion;
    }

    #endregion

    public DataSet CargaComboFiltroSeguiminetoRecepcion_SinEntrada()
    {
        // Goes through the inherited BaseDeDatos, Sentencia and GeneraSet instead of loData. The
        // database name is therefore copied into the base property first, and the result does not
        // pass through ldsCargaObjeto.
        BaseDeDatos = BasedeDatos;
        Sentencia = " exec sp_FHL_CargaObjetos @tipo = 9";
        return GeneraSet();
    }
}

/// <summary>
/// Reads the addresses of a business entity with one stored-procedure call built from three of its
/// properties.
/// </summary>
public class clsFHL_CatEntidadNegocioDireccion
{
    #region Variables
    private Int32 lIn_ID_EntidadaNegocio;
    private Int32 lIn_ID_PersonaUsuario;
    private Int32 lIn_ID_EntidadaDireccion;
    private Int32 lIn_Tipo;
    private String lSt_BasedeDatos = "";
    private DataAccess loData = new DataAccess();
    /// <summary>
    /// Starts as null and is handed to GetData by ref, so the returned value is whatever GetData
    /// leaves in it.
    /// </summary>
    private DataSet lds_EntidadNegocioDireccion;
    #endregion

    #region Constructores
    public clsFHL_CatEntidadNegocioDireccion()
    {

    }
    #endregion
    #region Metodos
    public DataSet ConsultaEntidadNegocioDireccion()
    {
        loData.DataBase = BasedeDatos;
        // Arguments are positional and must stay in the order entity, address, Tipo. With 10, 0
        // and 2 the text is "sp_FHL_EntidadNegocioDireccionConsulta 10,0,2"; ID_PersonaUsuario is
        // not sent.
        loData.Sentencia = "sp_FHL_EntidadNegocioDireccionConsulta " + ID_EntidadNegocio.ToString() + "," + ID_EntidadNegocioDireccion.ToString() + "," + Tipo.ToString();
        loData.GetData(ref lds_EntidadNegocioDireccion);
        return lds_EntidadNegocioDireccion;
    }
    #endregion
    #region Metodos
    public String BasedeDatos
    {
        get { return lSt_BasedeDatos; }
        set
        {
            lSt_BasedeDatos = value;
        }
    }
    #endregion
    #region Atributos
    public Int32 ID_EntidadNegocio
    {
        get { return lIn_ID_EntidadaNegocio; }
        set
        {
            lIn_ID_EntidadaNegocio = value;
        }
    }
    public Int32 ID_EntidadNegocioDireccion
    {
        get { return lIn_ID_EntidadaDireccion; }
        set
        {
            lIn_ID_EntidadaDireccion = value;
        }
    }

    public Int32 Tipo
    {
        get { return lIn_Tipo; }
        set
        {
            lIn_Tipo = value;
        }
    }
    public Int32 ID_PersonaUsuario
    {
        get { return lIn_ID_PersonaUsuario; }
        set
        {
            lIn_ID_PersonaUsuario = value;
        }
    }
    #endregion
}

/// <summary>
/// Customs-office lookups: a combo list for the current user, and a search filtered by name and by
/// key/section.
/// </summary>
public class clsFHL_Cat_Aduana
{
    private Int32 lIID_Aduana;
    private Int32 li_ID_PeronaUsuario;
    private String lStAdu_Clave;
    private String lStAdu_Seccion;
    private String lSt_DataBase;
    private DataAccess loData = new DataAccess();

    private String lStAdu_Nombre = "";
    private DataSet ldsAduana = new DataSet();

    public clsFHL_Cat_Aduana() { }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;

        // @ParaCombo, @id_Aduana and an empty @Descripcion are fixed in the text and only the user
        // id varies, so ID_Aduana and Adu_Nombre do not filter this list.
        loData.Sentencia = "Exec sp_FHL_ConsultaCatAduana @ParaCombo=1,@id_Aduana=-88888,@Descripcion='',@ID_PersonaUsuario=" + ID_PersonaUsuario.ToString();

        loData.GetData(ref ldsAduana);

        return ldsAduana;
    }

    public DataSet BuscaAduana()
    {
        loData.DataBase = BasedeDatos;
        // Builds named arguments one at a time, each ending in ", ". Optional ones can then be
        // appended in any combination, and the trailing separator is cut once at the end.
        loData.Sentencia =  "Exec sp_FHL_ConsultaCatAduana  ";
        loData.Sentencia += "@ParaCombo = 0, ";
        loData.Sentencia += "@id_Aduana = -88888, ";
        
        // The name and ClaveSeccion are added only when they are non-blank after trimming.
        // ClaveSeccion is checked for null because, unlike the name field, it has no initial
        // value. A name of O'Neil becomes @Descripcion = 'O''Neil'.
        loData.Sentencia += lStAdu_Nombre.Trim() == "" ? "" :   "@Descripcion = '" + lStAdu_Nombre.Trim().Replace("'", "''") + "', ";
        loData.Sentencia += ClaveSeccion == null || ClaveSeccion.Trim()  == "" ? ""  :  "@ClaveSeccion = '" + ClaveSeccion.Trim().Replace("'", "''")  + "', ";

        // Drops the last two characters, which are always the ", " of the final fragment. With
        // neither filter set, the text ends "@id_Aduana = -88888".
        loData.Sentencia = loData.Sentencia.Substring(0, loData.Sentencia.Length - 2);

        loData.GetData(ref ldsAduana);

        return ldsAduana;
    }
    
    // Propiedades
    public Int32 ID_PersonaEntidad { get; set; }

    public Int32 ID_Aduana
    {
        get { return lIID_Aduana; }
        set
        {
            lIID_Aduana = value;
        }
    }

    public Int32 ID_PersonaUsuario
    {
        get { return li_ID_PeronaUsuario; }
        set { li_ID_PeronaUsuario = value; }
    }

    public String Adu_Clave
    {
        get { return lStAdu_Clave; }
        set
        {
            lStAdu_Clave = value;
        }
    }
    public String Adu_Seccion
    {
        get { return lStAdu_Seccion; }
        set { lStAdu_Seccion = value; }
    }

    public String ClaveSeccion { get; set; }

    public String Adu_Nombre
    {
        get { return lStAdu_Nombre; }
        set { lStAdu_Nombre = value; }
    }

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set
        {
            lSt_DataBase = value;
        }
    }
}

#region Almacen
/// <summary>
/// Warehouse catalog: combo lists by user and role, plus query, load and save through
/// sp_FHL_Almacen, which receives a different first argument for each.
/// </summary>
public class clsFHL_Cat_Almacen
{
    private Int32 lI_OptWeb;
    private Int32 lI_ID_Almacen;
    private Int32 lI_ID_AlmacenPadre;
    private Int32 lI_ID_PersonaUsuario;
    private Int32 lI_Alm_Es_DGI;
    private Int32 lI_ID_Estatus;
    private Int32 lI_ID_Roll;
    private String lSt_Alm_Descripcion;
    private String lSt_Alm_Clave;
    private String lSt_DataBase;
    private String lSt_ID_EntidadNegocio;
    private DateTime lDt_Alm_FechaRegistro;
    private float lflt_Alm_DiferenciaZonaHoraria;
    private DataAccess loData = new DataAccess();
    private DataSet ldsCatAlmacen = new DataSet();
    /// <summary>
    /// Exposed as ID_PersonaEntidad and starts at 0; CargaComboGlobal sends it as the first
    /// argument.
    /// </summary>
    private Int32 vID_PersonaEntidad = 0;

    public clsFHL_Cat_Almacen() { }

    public DataSet CargaComboGlobal()
    { 
        loData.DataBase = BasedeDatos;

        // Positional text: entity 0 and user 15 give "sp_FHL_ConsultaCatAlmacenGlobal 0,15".
        loData.Sentencia = "sp_FHL_ConsultaCatAlmacenGlobal " + vID_PersonaEntidad.ToString() + "," + ID_PersonaUsuario.ToString().Trim();

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    public DataSet CargaCombo()
    {
        loData.DataBase = BasedeDatos;

        // The first three arguments are fixed. CargaComboTransferencia differs only in passing
        // 'Transferencia' as the third, so both need ID_PersonaUsuario and ID_Roll set.
        loData.Sentencia = "sp_FHL_ConsultaCatAlmacen 1,-88888,''," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Roll.ToString().Trim();

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    public DataSet CargaComboTransferencia()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_ConsultaCatAlmacen 1,-88888,'Transferencia'," + ID_PersonaUsuario.ToString().Trim() + "," + ID_Roll.ToString().Trim();

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    public DataSet ConsultaAlmacen()
    {
        loData.DataBase = BasedeDatos;

        // The first argument is 0 here, 3 in CargaAlmacen and OptWeb in GuardaAlmacen; together
        // with the length of the argument list, it is what tells these three calls apart.
        loData.Sentencia = "sp_FHL_Almacen 0," + ID_Almacen.ToString() + ",0,0,0,0";
        // Alm_Descripcion has no initial value, so it must be set before this call; ToString on a
        // null string reference throws NullReferenceException.
        loData.Sentencia += ",'" + Alm_Descripcion.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    public DataSet CargaAlmacen()
    {
        loData.DataBase = BasedeDatos;

        loData.Sentencia = "sp_FHL_Almacen 3," + ID_Almacen.ToString();

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    public DataSet GuardaAlmacen()
    {
        loData.DataBase = BasedeDatos;

        // Nine positional arguments in this order: OptWeb, warehouse, parent, user, entity as
        // quoted text, status, description, key, time-zone offset. For example OptWeb 1, warehouse
        // 5, parent 0, user 7, entity "12", status 1, description "Norte", key "N1" and offset -6
        // give "sp_FHL_Almacen 1,5,0,7,'12',1,'Norte','N1',-6".
        loData.Sentencia = "sp_FHL_Almacen " + OptWeb.ToString() + "," + ID_Almacen.ToString() + "," + ID_AlmacenPadre.ToString();
        loData.Sentencia += "," + ID_PersonaUsuario.ToString() + ",'" + ID_EntidadNegocio.ToString().Trim().Replace("'", "''") + "'," + ID_Estatus.ToString();
        // The description is trimmed, but the key is only quote-escaped, so spaces around
        // Alm_Clave are sent as typed. ID_EntidadNegocio, Alm_Descripcion and Alm_Clave must all
        // be non-null.
        loData.Sentencia += ",'" + Alm_Descripcion.ToString().Trim().Replace("'", "''") + "','" + Alm_Clave.ToString().Replace("'", "''") + "'," + Alm_DiferenciaZonaHoraria.ToString();

        loData.GetData(ref ldsCatAlmacen);

        return ldsCatAlmacen;
    }

    #region propiedades

    public Int32 OptWeb
    {
        get { return lI_OptWeb; }
        set { lI_OptWeb = value; }
    }

    public Int32 ID_Almacen
    {
        get { return lI_ID_Almacen; }
        set { lI_ID_Almacen = value; }
    }

    public Int32 ID_AlmacenPadre
    {
        get { return lI_ID_AlmacenPadre; }
        set { lI_ID_AlmacenPadre = value; }
    }

    public Int32 ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }

    public Int32 ID_PersonaEntidad
    {
        get { return vID_PersonaEntidad; }
        set { vID_PersonaEntidad = value; }
    }

    public String ID_EntidadNegocio
    {
        get { return lSt_ID_EntidadNegocio; }
        set { lSt_ID_EntidadNegocio = value; }
    }

    public Int32 ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }

    public Int32 ID_Roll
    {
        get { return lI_ID_Roll; }
        set { lI_ID_Roll = value; }
    }
    public String Alm_Descripcion
    {
        get { return lSt_Alm_Descripcion; }
        set { lSt_Alm_Descripcion = value; }
    }

    public String Alm_Clave
    {
        get { return lSt_Alm_Clave; }
        set { lSt_Alm_Clave = value; }
    }

    public DateTime Alm_FechaRegistro
    {
        get { return lDt_Alm_FechaRegistro; }
        set { lDt_Alm_FechaRegistro = value; }
    }

    public float Alm_DiferenciaZonaHoraria
    {
        get { return lflt_Alm_DiferenciaZonaHoraria; }
        set { lflt_Alm_DiferenciaZonaHoraria = value; }
    }

    public Int32 Alm_Es_DGI
    {
        get { return lI_Alm_Es_DGI; }
        set { lI_Alm_Es_DGI = value; }
    }

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set
        {
            lSt_DataBase = value;
        }
    }

    #endregion propiedades
}
#endregion
   
/// <summary>
/// clsFHL_Cat_Area:Contiene los atributos de la clase Area.
/// </summary> 
public class clsFHL_Cat_Area:clsFHL_ClaseBase
{   
    //Constructor   
    public clsFHL_Cat_Area() {}
    
    /// <summary>
    ///     Almacena los datos del Area.
    /// </summary>
    /// <returns> 
    ///     Devuelve verdadero (si es guardado con exito) o falso 
    ///     en caso contrario.
    /// </returns>    
    public Boolean Guarda()
    {       
        // The statement text is set before the ParamAdd calls. Guarda names four parameters,
        // including @ID_PersonaUsuario, and returns the Boolean given by ExecConResultadoStd.
        Sentencia = "EXEC sp_FHL_Area ";
        ParamAdd("@ID_Area");
        ParamAdd("@ID_Estatus");
        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@Are_Nombre");
        return ExecConResultadoStd();
    }
    
    /// <summary>
    ///     Consulta los datos de un Area.
    /// </summary>
    /// <returns> 
    ///     Devuelve los datos del Area encontrada.
    /// </returns>    
    public DataSet Consulta()
    {        
        // Names the same procedure as Guarda but leaves out @ID_PersonaUsuario, and returns the
        // DataSet given by GeneraSet.
        Sentencia = "EXEC sp_FHL_Area ";
        ParamAdd("@ID_Area");
        ParamAdd("@ID_Estatus");
        ParamAdd("@Are_Nombre");
        return GeneraSet();
    }
    
    //Propiedades
    public Int32 ID_Area { get; set; }
    public Int32 ID_Estatus { get; set; }
    public Int32 ID_PersonaUsuario { get; set; }
    public String Are_Nombre { get; set; }
    

}

/**
    <summary>
        Contiene la clase que implementa Catalogos de Capacitacion
    </summary>
*/
public class clsFHL_Cat_Capacitacion
{
    private String lSt_DataBase;
    private DataAccess loData = new DataAccess();
    private Int32 lI_ID_Estatus = 0;
    private Int32 lI_ID_PersonaUsuario = 0;
    private Int32 lI_ID_Capacitacion = 0;
    /// <summary>
    /// Both text fields start as empty strings, so the Trim calls in the statements only fail if a
    /// caller sets them to null.
    /// </summary>
    private String lSt_Cap_Descripcion = "";
    private String lSt_Cap_Clave = "";
    /// <summary>
    /// Shared by all three methods; each one returns this field after GetData.
    /// </summary>
    private DataSet   dsCapacitacion = new DataSet();
    

    /** 
        <summary>
            Constructor de la clase
        </summary>
    */
    public clsFHL_Cat_Capacitacion() { }


    //Métodos.
    /**
        <summary>
            Entrega los datos de una capacitacion.
        </summary>
        <returns>
            Un objeto dataset con las capacitaciones.
        </returns>
    */
    public DataSet CargaCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // This read sends the same five named values as the save below; only @tipo (0 here, 1
        // there) tells them apart. With key "A1" and description "Montacargas", the text ends
        // ",@Cap_Clave = 'A1',@Cap_Descripcion = 'Montacargas'".
        loData.Sentencia = "EXECUTE sp_FHL_Capacitacion @tipo = 0 " +
                            ",@ID_Capacitacion = " + ID_Capacitacion.ToString().Trim() +
                            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                            ",@ID_Estatus = " + ID_Estatus.ToString().Trim() +
                            ",@Cap_Clave = '" + Cap_Clave.ToString().Trim().Replace("'", "''") + "'" +
                            ",@Cap_Descripcion = '" + Cap_Descripcion.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref dsCapacitacion);

        return dsCapacitacion;
    }
    
    /**
        <summary>
            Guarda una capacitacion.
        </summary>
        <returns>
            Un objeto dataset con las capacitaciones.
        </returns>
    */ 
    public DataSet GuardaCapacitacion() {
    
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "EXECUTE sp_FHL_Capacitacion @tipo = 1 " +
                            ",@ID_Capacitacion= " + ID_Capacitacion.ToString().Trim() +
                            ",@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString().Trim() +
                            ",@ID_Estatus = " + ID_Estatus.ToString().Trim() +
                            ",@Cap_Clave = '" + Cap_Clave.ToString().Trim().Replace("'", "''") + "'" +
                            ",@Cap_Descripcion = '" + Cap_Descripcion.ToString().Trim().Replace("'", "''") + "'";

        loData.GetData(ref dsCapacitacion);

        return dsCapacitacion;
    }

    /**
        <summary>
            Carga las capacitaciones para combo.
        </summary>
        <returns>
            Un objeto dataset con las capacitaciones.
        </returns>
    */    
    public DataSet CargaComboCapacitacion()
    {
        loData.DataBase = BasedeDatos;
        // Only @tipo is sent, so none of the properties affect this combo list.
        loData.Sentencia = "EXECUTE sp_FHL_Capacitacion @tipo = 2 ";
        loData.GetData(ref dsCapacitacion);

        return dsCapacitacion;
    }


    //Propiedades.

    public Int32 ID_Capacitacion
    {
        get { return lI_ID_Capacitacion; }
        set { lI_ID_Capacitacion = value; }
    }
    
      public Int32 ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }

    }

      public Int32 ID_Estatus 
      {
          get { return lI_ID_Estatus; }
          set { lI_ID_Estatus = value; }
      }


      public String Cap_Clave 
      {
          get { return lSt_Cap_Clave; }
          set { lSt_Cap_Clave = value; }
      
      }
      
      public String Cap_Descripcion
      {
          get { return lSt_Cap_Descripcion; }
          set { lSt_Cap_Descripcion = value; }
      }
       
    

    public String BasedeDatos
    {
        get { return lSt_DataBase; }
        set
        {
            lSt_DataBase = value;
        }
    }

}
