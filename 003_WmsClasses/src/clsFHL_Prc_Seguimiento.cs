/*
 * Wraps customs and tracking stored procedures for a web application, reaching the database
 * through a single DataAccess instance: each call sets its DataBase, builds a command string in
 * Sentencia and calls GetData. Save-style methods read the first row of the first result table,
 * treat an "Error" value of "0" as success and copy a "Descripcion" text into Error or
 * Error_Seguimiento otherwise. Read-style methods hand back a DataSet, or bind one to an ASP.NET
 * list control. The file-generation methods run a FlexCel template named by Plantilla over query
 * results and write the workbook to ArchivoDestino. Several queries read instance properties such
 * as Orden, ID_Incidencia or Maleta, so those must be set before the matching call.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Runtime.InteropServices;

using System.Security.Cryptography;
using System.Net.Mail;

using FlexCel.Report;
using FlexCel.Core;

/// <summary>
/// Inherits BaseDeDatos and the Sentencia, ParamAdd and GeneraSet members from clsFHL_ClaseBase;
/// only Busca2b18 uses the parameter helpers, and every other method goes through oData instead.
/// </summary>
public class clsFHL_Prc_Seguimiento : clsFHL_ClaseBase
{
    //umt
    public int id_InstitucionRegulatoria { get; set; }
    public int id_TipoRestriccion { get; set; }
    public int id_AplicaRestriccion { get; set; }
    public int id_CodigoRequisito { get; set; }
    public int id_UMT { get; set; }
    public string Servidor { get; set; }
    /// <summary>
    /// Read by BuscaIncidencia and by the file-generation methods; those that call Trim on it need
    /// it non-null.
    /// </summary>
    public string Orden { get; set; }

    /// <summary>
    /// Shared by every method, so each call overwrites DataBase and Sentencia before running; two
    /// calls on one instance must not overlap.
    /// </summary>
    private DataAccess oData = new DataAccess();
    /// <summary>
    /// Shared result holder reused by most queries, so a DataSet returned by one method is the same
    /// field a later call on this instance passes to GetData again.
    /// </summary>
    private DataSet ds = new DataSet();

    /// <summary>
    /// Receives failure text from GuardaPeso, the Guarda_Cat_* methods,
    /// Elimina_Cat_InstitucionRegulatoria and GeneraArchivoEcuador's pre-check; other methods write
    /// to Error, so a caller must read the property that matches the method it called.
    /// </summary>
    public string Error_Seguimiento = "";
    
    private string m_Error = "";
    /// <summary>
    /// Set on failure by most save methods and by the catch blocks of the file generators; a
    /// successful call does not clear it, so an old message can remain.
    /// </summary>
    public string Error
    {
        get { return m_Error; }
        set { m_Error = value; }
    }

    private string m_Plantilla = "";
    private string m_Aerolinea = "";
    public string Aerolinea
    {
        get { return m_Aerolinea; }
        set { m_Aerolinea = value; }
    }

    private string m_DUI = "";
    public string DUI
    {
        get { return m_DUI; }
        set { m_DUI = value; }
    }

    private string m_ReceivedBy = "";
    public string ReceivedBy
    {
        get { return m_ReceivedBy; }
        set { m_ReceivedBy = value; }
    }

    public string Plantilla
    {
        get { return m_Plantilla; }
        set { m_Plantilla = value; }
    }


    /// <summary>
    /// Output path for the FlexCel workbooks; most generators overwrite it with a time-stamped
    /// name, while GeneraReporteSeguimiento keeps the folder part already stored here.
    /// </summary>
    public string ArchivoDestino { get; set; }

    public clsFHL_Prc_Seguimiento()
	{
	}

    /// <summary>
    /// Passes Orden, trimmed, as the single positional argument and returns the shared ds field.
    /// </summary>
    public DataSet BuscaIncidencia()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_BuscaIncidencia '" + Orden.Trim() + "'";
        oData.GetData(ref ds);

        return ds;
    }

    public String Id_incidencia { get; set; }

    // para el seguimiento
    public DataSet BuscaIncidencia2()
    {
        // Same procedure as BuscaIncidencia but with a fixed literal argument, so it ignores
        // Orden.
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_BuscaIncidencia '153851053'";
        oData.GetData(ref ds);

        return ds;
    }


    /// <summary>
    /// Sends product and country as two positional arguments, untrimmed.
    /// </summary>
    public DataSet BuscaIncidenciaproducto(string producto, string pais)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_BuscaIncidencia_PRODUCTO  '" + producto + "','" + pais + "'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Delegates to clsFHL_Cat_Proceso and replaces the shared ds field with its result.
    /// </summary>
    public DataSet Obtieneprocesos(string id_incidencia, String Idioma)
    {

        clsFHL_Cat_Proceso bPrc = new clsFHL_Cat_Proceso();
        // Replaced again by CargaProceso's result below, so this new DataSet only serves as the
        // value until that call returns.
        ds = new DataSet();

        bPrc.Idioma = Idioma;

        // Uses a fixed database name rather than this object's BasedeDatos.
        bPrc.BasedeDatos = "FH_GESTION";
        bPrc.ID_Incidencia = id_incidencia;

        ds = bPrc.CargaProceso();

        bPrc = null;

        return ds;
    }


    /// <summary>
    /// Returns true when the procedure reports Error "0"; otherwise Error gets the trimmed
    /// Descripcion.
    /// </summary>
    public bool GuardaMAWB(string id_Incidencia, string MAWB, string ClaveProducto,String Fecha)
    {
        bool resultado=false;

        oData.DataBase = "FH_CALRANEX";
        // Fecha is parsed with the current culture and resent as yyyyMMdd, so an unparseable date
        // throws here; there is no catch in this method.
        oData.Sentencia = "exec sp_FHL_GuardaMAWB @id_Incidencia='" + id_Incidencia.Trim() + "',@ClaveProducto='" + ClaveProducto.Trim() + "',@MAWB='" + MAWB.Trim() + "',@Fecha='"+string.Format("{0:yyyyMMdd}",DateTime.Parse(Fecha))+"'";
        oData.GetData(ref ds);

        // Compares without trimming, so only the exact text "0" counts as success.
        resultado = ds.Tables[0].Rows[0]["Error"].ToString() == "0";

        if (!resultado)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
        }

        return resultado;
    }

    /// <summary>
    /// Works on a fixed database name, like the other comment and 3b18 methods, regardless of
    /// BasedeDatos.
    /// </summary>
    public DataSet Commentarios(string id_Incidencia)
    {

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec dbo.sp_comentarios @id_Incidencia='" + id_Incidencia.Trim() + "'";
        oData.GetData(ref ds);

        return ds;
    }
    /// <summary>
    /// Returns the procedure's raw result without checking an Error column.
    /// </summary>
    public DataSet AgregarComentarios(string comentario,string salesorder,string idpersona)
    {

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec dbo.sp_guardarcomentarios @comentario='" + comentario.Trim() + "',@salesorder = '"+salesorder+"', @ID_PERSONA ='"+idpersona+"'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// FOB is written with float.ToString, so its text follows the current culture's number format.
    /// </summary>
    public bool GuardaTipoProducto3b18Cb(string ID_Incidencia, int ID_Persona, string TipoProducto,float FOB)
    {
        bool resultado = false;

        oData.DataBase = "FH_CALRANEX";

        // ID_Incidencia is trimmed but TipoProducto is sent as given.
        oData.Sentencia = "exec sp_FHL_GuardaTipoProducto3b18 @id_Incidencia='" + ID_Incidencia.Trim() + "',@ID_Persona=" + ID_Persona.ToString() + ",@TipoProducto='" + TipoProducto + "', @fob="+FOB.ToString();
        oData.GetData(ref ds);

        resultado = ds.Tables[0].Rows[0]["Error"].ToString() == "0";

        if (!resultado)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim(); ;
        }

        return resultado;
    }

    /// <summary>
    /// Unlike the other save methods, reads the failure text from an "ErrorDesc" column and wraps
    /// the call in try/catch so any exception also ends as false with Error set.
    /// </summary>
    public bool GuardaNuevoDUI(string Id_incidencia, string FechaInicio, string FechaFin, string AddDUI, string FechaArrival)
    {
        bool resultado = false;

        try
        {
            oData.DataBase = BasedeDatos;

            oData.Sentencia = "exec sp_FHL_AgregaNuevoDUI @ID_Incidencia='" + Id_incidencia + "', @Ide_FechaInicio='" + FechaInicio + "', @Ide_FechaTermino='" + FechaFin + "', @DUI='" + AddDUI + "', @Ide_FechaArrival='" + FechaArrival + "'";
            oData.GetData(ref ds);

            // Trims the Error value before comparing, so "0 " still counts as success.
            if (ds.Tables[0].Rows[0]["Error"].ToString().Trim()!="0")
            {
                Error = ds.Tables[0].Rows[0]["ErrorDesc"].ToString();
                resultado = false;
            }
            else
                resultado = true;
        }
        catch (Exception e)
        {
            Error = e.Message;
            resultado = false;
        }
        return resultado;
    }

    /// <summary>
    /// The switch only decides whether the update procedure is called at all; the procedure always
    /// receives every value passed in, whichever process id is given.
    /// </summary>
    public bool GuardaDatos(string id_incidencia, string id_Proceso, string id_Persona, string Aerolinea, string DUI, string ReceivedBy, string MAWB, string HAWB, bool RollBack)
    {
        string campo = "";
        string valor = "";

        // Process ids 125, 127, 128, 130 and 131 select a field; any other id leaves campo empty.
        switch (id_Proceso.ToString())
        {
            case "125": //3b18
                campo = "C3B18_Aerolinea='" + Aerolinea + "',C3b18_MAWB='" + MAWB + "', C3b18_HAWB='" + HAWB + "'";
                break;
            case "127": //3b18 customs release
            case "130": //recepcin bodega customs
                campo = "C3b18_DUI";
                valor = DUI;
                break;
            case "128":
            case "131": //rellease customs
                campo = "C3b18_ReceivedBy";
                valor = ReceivedBy; 
                break;
            default:
                break;
        }

        bool resultado = false;

        // Example: id_Proceso "126" leaves campo empty, so no database call is made and the method
        // returns true.
        if (campo.Trim().Length > 0)
        {
            oData.DataBase = BasedeDatos;
            try
            {
                // RollBack is sent via bool.ToString, giving True or False as the parameter text.
                oData.Sentencia = "exec sp_Actualizab2b3b18Cab @id_incidencia='" + id_incidencia + "',@id_proceso=" + id_Proceso + ",@Aerolinea='" + Aerolinea + "', @MAWB ='" + MAWB + "', @HAWB='" + HAWB + "',@DUI='" + DUI + "', @Recibidopor ='" + ReceivedBy + "',@Rollback=" + RollBack.ToString();
                oData.GetData(ref ds);

                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
                {
                    Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                    resultado = false;
                }
                else
                    resultado = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                resultado = false;
            }
        }
        else
        {
            // An unhandled process id is reported as success with no database call.
            resultado = true;
        }
        
        return resultado;
    }
    public DataSet ObtieneCatDependencias()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec SP_fhl_ConsultaDependencias @ParaCombo=1";
        oData.GetData(ref ds);

        return ds;
    }

    public DataSet ObtieneCatTipoRestricciones()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec SP_fhl_ConsultaCatFraccionTipoRestriccion @ParaCombo=1";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// On failure sets Error_Seguimiento, not Error.
    /// </summary>
    public bool GuardaPeso(string ClaveProducto, float Peso)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_GuardaPesoSeguimiento @ClaveProducto='" + ClaveProducto + "', @peso=" + Peso.ToString();
        oData.GetData(ref ds);

        // int.Parse throws if the Error cell is not numeric; nothing in this method catches it.
        if (int.Parse(ds.Tables[0].Rows[0]["Error"].ToString()) == 0)
        {
            resultado = true;
        }
        else
        {
            Error_Seguimiento = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }

        return resultado;
    }

    /// <summary>
    /// Uses a local DataSet so the shared ds field is left untouched; the column is aliased to
    /// Descripcion for list binding.
    /// </summary>
    public DataSet ObtieneCat_TipoCableFuncion()
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select ID_TipoCable , cab_Descripcion Descripcion from FHL_TipoCableFuncion where id_estatus=1";
        oData.GetData(ref dt);

        return dt;
    }
    public DataSet ObtieneCat_SubPartidaTipoCable()
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select ID_Subpartida , SubC_Descripcion Descripcion from FHL_SubPartidaTipoCableFuncion where id_estatus=1";
        oData.GetData(ref dt);

        return dt;
    }

    /// <summary>
    /// Saves or, with Borrar true, deactivates a requirement code; on success the id returned by
    /// the procedure is stored in id_CodigoRequisito.
    /// </summary>
    public bool Guarda_Cat_CodigoRequisito(int ID_Requisito, string CodigoRequisito, bool Borrar)
    {
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_Cat_CodigoRequisito @id_CodigoRequisito=" + ID_Requisito.ToString() + ", @Descripcion='" + CodigoRequisito + "'";
        // The deletion flag is appended as an extra named parameter only when requested; otherwise
        // the procedure gets no @Baja value.
        if (Borrar)
            oData.Sentencia = oData.Sentencia + ",@Baja=1";
        
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
        {
            resultado = true;
            // Requires the result row to carry an id_CodigoRequisito column that parses as an
            // integer, even after a deletion.
            this.id_CodigoRequisito = int.Parse(dt.Tables[0].Rows[0]["id_CodigoRequisito"].ToString());
        }

        // Clears the local reference; the caller receives only the boolean and the id property.
        dt = null;

        return resultado;
    }

    /// <summary>
    /// Same save/deactivate pattern as Guarda_Cat_CodigoRequisito, storing the returned id in
    /// id_AplicaRestriccion.
    /// </summary>
    public bool Guarda_Cat_AplicaRestriccion(int ID_AplicaRestriccion, string Restriccion, bool Baja)
    {
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_Cat_AplicaRestriccion @id_AplicaRestriccion=" + ID_AplicaRestriccion.ToString() + ", @Descripcion='" + Restriccion + "'";
        if (Baja)
            oData.Sentencia = oData.Sentencia + ", @Baja=1";
        
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
        {
            this.id_AplicaRestriccion = int.Parse(dt.Tables[0].Rows[0]["id_AplicaRestriccion"].ToString().Trim());
            resultado = true;
        }

        dt = null;

        return resultado;
    }


    //umt
    public bool Guarda_Cat_UMT(int ID_UMT, string Descripcion, bool Baja)
    {
        // Same pattern again for units, storing the ID_UMT column of the result in id_UMT on
        // success.
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_Cat_UMT @id_UMT=" + ID_UMT.ToString() + ", @Descripcion='" + Descripcion + "'";
        if (Baja)
            oData.Sentencia = oData.Sentencia + ", @Baja=1";
        
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
        {
            resultado = true;
            // The column is read as ID_UMT here, though the property is named id_UMT.
            this.id_UMT = int.Parse(dt.Tables[0].Rows[0]["ID_UMT"].ToString().Trim());
        }

        dt = null;

        return resultado;
    }

    public bool Elimina_Cat_InstitucionRegulatoria(int ID_Institucion, string Descripcion, string Pais)
    {
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_Dependencia @id_Dependencia=" + ID_Institucion.ToString() + ", @Nombre='" + Descripcion + "', @Pais='" + Pais + "', @Baja=1";
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
            resultado = true;

        dt = null;

        return resultado;
    }

    /// <summary>
    /// Inserts or updates an institution; on success the procedure's id_Dependencia is stored in
    /// id_InstitucionRegulatoria.
    /// </summary>
    public bool Guarda_Cat_InstitucionRegulatoria(int ID_Institucion, string Descripcion, string Pais)
    {
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_Dependencia @id_Dependencia=" + ID_Institucion.ToString() + ", @Nombre='" + Descripcion + "', @Pais='" + Pais + "'";
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0) 
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
        {
            id_InstitucionRegulatoria = int.Parse(dt.Tables[0].Rows[0]["id_Dependencia"].ToString());
            resultado = true;
        }

        dt = null;

        return resultado;
    }

    /// <summary>
    /// Saves or deactivates a restriction type and stores the returned Id_TipoRestriccion in
    /// id_TipoRestriccion.
    /// </summary>
    public bool Guarda_Cat_TipoRestriccion(int ID_TipoRestriccion, string Descripcion, bool Baja)
    {
        bool resultado = false;
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;

        oData.Sentencia = "exec sp_FHL_TipoRestriccion @Id_TipoRestriccion=" + ID_TipoRestriccion.ToString() + ", @Descripcion='" + Descripcion + "'";
        if (Baja)
            oData.Sentencia = oData.Sentencia + ",@Baja=1";
        
        oData.GetData(ref dt);
        if (int.Parse(dt.Tables[0].Rows[0]["Error"].ToString()) != 0)
        {
            Error_Seguimiento = dt.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
        {
            id_TipoRestriccion = int.Parse(dt.Tables[0].Rows[0]["Id_TipoRestriccion"].ToString());
            resultado = true;
        }

        dt = null;

        return resultado;
    }

    /// <summary>
    /// Lists only rows with id_estatus 1, aliasing the text column to Descripcion for binding.
    /// </summary>
    public DataSet ObtieneCat_CodigoRequisito()
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select ID_CodigoRequisito, CodR_Descripcion Descripcion from FHL_CodigoRequisito where id_estatus=1";
        oData.GetData(ref dt);

        return dt;
    }

    public DataSet ObtieneCat_AplicaRestriccion()
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select ID_AplicaRestriccion, Descripcion from FHL_AplicaRestriccion where id_estatus=1";
        oData.GetData(ref dt);

        return dt;
    }

    //umt
    public DataSet ObtieneCat_UMT()
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "select id_UMT, descripcion from FHL_UMT where id_estatus=1";
        oData.GetData(ref dt);

        return dt;
    }

    /// <summary>
    /// Overload of ObtieneCatDependencias that filters by country; a blank Pais is replaced by a
    /// fixed default before the query.
    /// </summary>
    public DataSet ObtieneCatDependencias(string Pais)
    {
        // Pais must be non-null, since Trim is called on it.
        if (Pais.Trim().Length==0)
            Pais = "PER";

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec SP_fhl_ConsultaDependencias @ParaCombo=1, @Pais='" + Pais.Trim() + "'";

        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Builds one procedure call from the whole tariff record; string arguments are quoted, while
    /// Id_TipoRestriccion and Peso are inserted unquoted, so those two must already be valid
    /// numeric text.
    /// </summary>
    public bool GuardaFraccionProducto(string claveProducto,
        string Descripcion, string Fraccion,
        string codigoComplementario, string codigoSuplementario,
        string Id_InstitucionRegulatoria, string Id_TipoRestriccion,
        string FechaAplicaRestriccion, string Pais, string Comentarios,
        string Peso, string UMC, string UMT, string Subpartida_ROCALVI,
        string Advalorem, string Tnan, string Restriccion, string Tiempo_para_Gestionar_La_Licencia,
        string Tipo_de_Cable_Funcion_Principal, string SubPartida_tipo_Cable, int AD_VALOREM,
        string Arancel_especifico, int ANTIDUMPING, float FONDO_INNFA, int ICE_AD_VALOREM,
        float PORCENTAJE_TECH, float SALVAGUARDIA, float INCREMENTO_ICE,
        float AEC, float Iva, string Codigo_de_requisito,
        string Criterio_adicional_de_aplicacion, string Factor_Conversion_UMC_UMT, string Clave_UMT)
    {
        bool resultado = false;
        oData.DataBase = BasedeDatos;
        // Numeric taxes are formatted with ToString, so their decimal separator follows the
        // current culture.
        oData.Sentencia = "EXEC  sp_FHL_GuardaFraccion " +
            "@claveProducto='" + claveProducto.Trim() + "', @Descripcion='" + Descripcion.Trim() + "' , @Fraccion='" + Fraccion + "', @codigoComplementario='" + codigoComplementario.Trim() + "', @codigoSuplementario='" + codigoSuplementario.Trim() + "', " +
            "@Id_InstitucionRegulatoria='" + Id_InstitucionRegulatoria.Trim() + "', @Id_TipoRestriccion=" + Id_TipoRestriccion + ", @FechaAplicaRestriccion='" + FechaAplicaRestriccion + "', @Pais='" + Pais.Trim() + "', @Comentarios='" + Comentarios.Trim() + "', @Peso=" + Peso + "" +
            ",@UMC='" + UMC.Trim() + "',@UMT='" + UMT + "', @Subpartida_ROCALVI='" + Subpartida_ROCALVI + "'," +
            "@Advalorem='" + Advalorem + "',@Tnan='" + Tnan + "', @Restriccion='" + Restriccion + "'," +
            "@Tiempo_para_Gestionar_La_Licencia='" + Tiempo_para_Gestionar_La_Licencia + "'," +
            "@Tipo_de_Cable_Funcion_Principal='" + Tipo_de_Cable_Funcion_Principal + "'," +
            "@SubPartida_tipo_Cable='" + SubPartida_tipo_Cable + "'," +
            "@AD_VALOREM=" + AD_VALOREM.ToString() + ", @Arancel_especifico='" + Arancel_especifico + "'," +
            "@ANTIDUMPING=" + ANTIDUMPING.ToString() + ",@FONDO_INNFA=" + FONDO_INNFA.ToString() + "," +
            "@ICE_AD_VALOREM=" + ICE_AD_VALOREM.ToString() + ",@PORCENTAJE_TECH=" + PORCENTAJE_TECH.ToString() + "," +
            "@SALVAGUARDIA=" + SALVAGUARDIA.ToString() + ", @INCREMENTO_ICE=" + INCREMENTO_ICE.ToString() + "," +
            "@AEC=" + AEC.ToString() + ",@Iva=" + Iva.ToString() + ",@Codigo_de_requisito='" + Codigo_de_requisito + "'," +
            "@Criterio_adicional_de_aplicacion='" + Criterio_adicional_de_aplicacion + "', " +
            "@Factor_Conversion_UMC_UMT='" + Factor_Conversion_UMC_UMT + "', " +
            "@ClaveUMT='" + Clave_UMT + "'";

        oData.GetData(ref ds);

        // Failure text goes to Error.
        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

            return resultado;
    }

    /// <summary>
    /// Uses option 1 of the product/agency procedure; QuitaInstitucionRegulatoria uses option 2 and
    /// MuestraProductoDependencias option 3 on the same procedure.
    /// </summary>
    public bool AgregaInstitucionRegulatoria(string ClaveProducto, string ID_InsitucionRegulatoria, string Pais)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        // ID_InsitucionRegulatoria is inserted unquoted, so it must be numeric text.
        oData.Sentencia = "EXEC sp_FHL_ProductoAgenciaGubernamental @opcion=1," +
                    "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @pais='" + Pais + "'";
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }

    /// <summary>
    /// Records the date from which a restriction applies for a product and agency.
    /// </summary>
    public bool GuardaProductoFraccionAplicaRestriccion(string ClaveProducto, string ID_InsitucionRegulatoria, 
        string Id_TipoRestriccion, string FechaAplicaRestriccion)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_GuardaProductoFraccionAplicaRestriccion " +
                    "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @ID_TipoRestriccion=" + Id_TipoRestriccion + "," +
                    "@FehaAplicaRestriccion='" + FechaAplicaRestriccion + "'";
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }


    /// <summary>
    /// Option 2 of the product/agency procedure, with the same arguments as the add call.
    /// </summary>
    public bool QuitaInstitucionRegulatoria(string ClaveProducto, string ID_InsitucionRegulatoria, string Pais)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_ProductoAgenciaGubernamental @opcion=2," +
                    "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @pais='" + Pais + "'";
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }

    /// <summary>
    /// Option 1 of the product/agency/restriction procedure; QuitaTipoRestriccion,
    /// MuestraProductoRestricciones and MuestraProductoRestriccion use options 2, 3 and 4.
    /// </summary>
    public bool AgregaTipoRestriccion(string ClaveProducto, string ID_InsitucionRegulatoria, string ID_TipoRestriccion, string FechaAplicaRestriccion)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_ProductoFraccionDependenciaRestriccion @opcion=1," +
            "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @ID_TipoRestriccion=" + ID_TipoRestriccion + ", @FechaAplicacion='" + FechaAplicaRestriccion + "'";
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }

    public bool QuitaTipoRestriccion(string ClaveProducto, string ID_InsitucionRegulatoria, string ID_TipoRestriccion)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        // Removal sends @FechaAplicacion as SQL null since no date is needed.
        oData.Sentencia = "EXEC sp_FHL_ProductoFraccionDependenciaRestriccion @opcion=2," +
            "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @ID_TipoRestriccion=" + ID_TipoRestriccion + ", @FechaAplicacion=null";
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }

    /// <summary>
    /// Binds the product's agencies for the country to the list, with dep_Nombre as text and
    /// ID_Dependencia as value; -1 is passed as the agency id for this listing option.
    /// </summary>
    public void MuestraProductoDependencias(ListBox lst, string ClaveProducto, string Pais)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_ProductoAgenciaGubernamental @opcion=3,@ClaveProducto ='" + ClaveProducto + "', @ID_Dependencia=-1,@pais='"+Pais+"'";
        oData.GetData(ref ds);
        // Binding to the DataSet uses its first table.
        lst.DataSource = ds;
        lst.DataTextField = "dep_Nombre";
        lst.DataValueField = "ID_Dependencia";
        lst.DataBind();

    }

    /// <summary>
    /// Lists a product's restriction types for one agency, passing -1 as the restriction id.
    /// </summary>
    public void MuestraProductoRestricciones(ListBox lst, string ClaveProducto, string ID_InsitucionRegulatoria)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_ProductoFraccionDependenciaRestriccion @opcion=3," +
            "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @ID_TipoRestriccion=-1, @FechaAplicacion=null";
        oData.GetData(ref ds);
        lst.DataSource = ds;
        lst.DataTextField = "TipoRestriccion";
        lst.DataValueField = "ID_TipoRestriccion";
        lst.DataBind();
    }

    /// <summary>
    /// Selects the drop-down item whose text equals the stored application date, or the item with
    /// value "-1" when no row comes back; the list must already contain whichever item is looked
    /// up.
    /// </summary>
    public void MuestraProductoRestriccion(DropDownList ddl, string ClaveProducto, string ID_InsitucionRegulatoria, string ID_TipoRestriccion)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "EXEC sp_FHL_ProductoFraccionDependenciaRestriccion @opcion=4," +
            "@ClaveProducto ='" + ClaveProducto + "',@ID_Dependencia=" + ID_InsitucionRegulatoria + ", @ID_TipoRestriccion=" + ID_TipoRestriccion + ", @FechaAplicacion=null";
        oData.GetData(ref ds);
        // With no result table at all, the selection is left unchanged.
        if (ds.Tables.Count > 0)
        {
            if (ds.Tables[0].Rows.Count > 0)
                ddl.Items.FindByText(ds.Tables[0].Rows[0]["FechaAplicaRestriccion"].ToString().Trim()).Selected = true;
            else
                ddl.Items.FindByValue("-1").Selected = true;
        }
    }


    /// <summary>
    /// Overload that updates a product's classification and approval data; the user id comes from
    /// the current HTTP session.
    /// </summary>
    public bool GuardaFraccionProducto(string ClaveProducto, string FraccionArancelaria, string Fraccion_Peru,
        string DescripcionEspanol, string DescripcionEspanolPeru, int RequiereRestriccionArancelaria, int Id_ResrticcionArancelaria,
        int RequiereHomologacion, string Homologacion, int EsDigital, int PagaImpuestoPersepcion, string Observaciones,
        int ID_Dependencia, string Pais, string approvaldate)
    {
        bool resultado = false;

        try
        {
            oData.DataBase = BasedeDatos;
            // Needs HttpContext.Current with an ID_Persona session entry; if either is missing the
            // exception is caught below and Error gets its message.
            oData.Sentencia = "exec sp_FHL_ActualizaFracion @ClaveProducto='" + ClaveProducto + "',@Fraccion='" + FraccionArancelaria + "',@DescripcionEs='" + DescripcionEspanol + "', @id_PersonaUsuario=" + HttpContext.Current.Session["ID_Persona"].ToString() + ",";
            oData.Sentencia = oData.Sentencia + "@Descripcion_es_Peru='" + DescripcionEspanolPeru.Trim() + "',@Fraccion_Peru='" + Fraccion_Peru.Trim() + "',";
            oData.Sentencia = oData.Sentencia + "@RequiereRestriccionArancelaria =" + RequiereRestriccionArancelaria.ToString() + ",@RequiereHomologacion=" + RequiereHomologacion.ToString() + ",";
            oData.Sentencia = oData.Sentencia + "@CertificadoDeHomologacion='" + Homologacion.Trim() + "',@EsDigital=" + EsDigital.ToString() + ",";
            oData.Sentencia = oData.Sentencia + "@PagaImpuestosalaPercepcion=" + PagaImpuestoPersepcion.ToString() + ",";
            oData.Sentencia = oData.Sentencia + "@Observaciones='" + Observaciones.Trim() + "',@ID_Dependencia=" + ID_Dependencia.ToString() + ",@pais='" + Pais.Trim() + "',@ApprovalDate='" + approvaldate.ToString().Trim() + "'";
            
            oData.GetData(ref ds);

            if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
            {
                Error = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                resultado = false;
            }
            else
                resultado = true; 
        }
        catch (Exception e)
        {
            Error = e.Message;
            resultado = false;
        }

        return resultado;
    }

    /// <summary>
    /// Same success/failure pattern as GuardaTipoProducto3b18Cb, sending the job number quoted.
    /// </summary>
    public bool GuardaJobNumer3b18Cb(string ID_Incidencia, int ID_Persona, string jobNumber)
    {
        bool resultado = false;

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_FHL_GuardarJobNumber3b18 @id_Incidencia='" + ID_Incidencia.Trim() + "',@ID_Persona=" + ID_Persona.ToString() + ", @job='"+jobNumber+"'";
        oData.GetData(ref ds);

        resultado = ds.Tables[0].Rows[0]["Error"].ToString() == "0";

        if (!resultado)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim(); ;
        }

        return resultado;
    }

    /// <summary>
    /// Returns the causes of delay recorded for the given incident id.
    /// </summary>
    public DataSet MostrarCausasDeRetraso(string ticket)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_FHL_CausasRetrasoMostrar @ticket='" + ticket + "'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Searches delay causes by free text.
    /// </summary>
    public DataSet BuscarCausasDeRetraso(string texto)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_FHL_CausasRetrasoBuscar @texto='" + texto + "'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Returns the process detail rows for an incident, using the same id parameter name as
    /// MostrarCausasDeRetraso.
    /// </summary>
    public DataSet ObtenerProcesosIncidenciaDetalle(string idIncidencia)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_FHL_CausasRetrasoProcesos @ticket = '" + idIncidencia + "'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Generic form of the product/agency procedure, with the option number chosen by the caller.
    /// </summary>
    public bool ProductoAgenciaGubernamental(int Opcion, string ClaveProducto, int ID_Dependencia)
    {
        bool resultado = false;

        oData.DataBase = BasedeDatos;
        // No EXEC keyword is used; SQL Server accepts a bare procedure name when it starts the
        // batch.
        oData.Sentencia = "sp_FHL_ProductoAgenciaGubernamental @OPCION ="+Opcion.ToString()+",@ClaveProducto='"+ClaveProducto.ToString()+"' , @ID_Dependencia ="+ID_Dependencia.ToString();
        oData.GetData(ref ds);

        if (ds.Tables[0].Rows[0]["Error"].ToString() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            resultado = false;
        }
        else
            resultado = true;

        return resultado;
    }

    /// <summary>
    /// Option 3 without agency or country, into a local DataSet so the shared field is not touched.
    /// </summary>
    public DataSet ConsultaProductoAgenciaGubernamental(string ClaveProducto)
    {
        DataSet dt = new DataSet();
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "sp_FHL_ProductoAgenciaGubernamental @OPCION =3,@ClaveProducto='" + ClaveProducto.ToString() + "'";
        oData.GetData(ref dt);

        return dt;
    }

    /// <summary>
    /// Every argument, including ids, is sent as quoted text.
    /// </summary>
    public bool AgregarCausaDeRetraso(string idIncidencia, string IdIncidenciaDetalle,
        string idEstatus, string idPersonaUsuario)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_FHL_CausasRetrasoAgregar @ID_Incidencia = '" + idIncidencia + "' ,"+
            "@ID_IncidenciaDetalle = '" + IdIncidenciaDetalle + "' ,"+
            "@ID_Estatus = '" + idEstatus + "' ,"+
            "@ID_PersonaUsuario = '" + idPersonaUsuario + "'";
        oData.GetData(ref ds);

        // Compares the Error value untrimmed.
        if (ds.Tables[0].Rows[0]["Error"].ToString() != "0")
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim();
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Returns the product's tariff data for one country.
    /// </summary>
    public DataSet MuestraInfoFraccionProducto(string ClaveProducto, string Pais)
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_muestraInfoFraccionProducto @ClaveProducto='" + ClaveProducto + "', @Pais ='" + Pais + "'";

        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Advances an incident to the next process step, first checking that the user may act on that
    /// process.
    /// </summary>
    public bool AvanzaTicket(string id_incidencia, string id_Proceso, string id_Persona,String Fecha)
    {
        bool resultado = false;

        try
        {
            oData.DataBase = BasedeDatos;

            //verifica que el usuario tenga permiso
            oData.Sentencia = "exec fh_Gestion..sp_FH_SeguridadProcesosBolivia  @id_entidad=173,@id_proceso =" + id_Proceso + ",@id_persona =" + id_Persona;
            // The permission procedure runs with a fixed entity id; any returned row counts as
            // permission granted.
            oData.GetData(ref ds);

            // An empty result raises the permission exception, which the catch turns into Error
            // text and a false result.
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Detail id -1 and condition 'T' are passed as fixed values.
                oData.Sentencia = "exec FH_GESTION..Sp_ADS_ActualizaEstatusA @Id_Incidencia ='" + id_incidencia + "',@Id_Proceso=" + id_Proceso + ",@Id_IncidenciaDetalle =-1,@Id_Persona=" + id_Persona + ",@Fecha='"+Fecha+"',@Condicion='T'";
                oData.GetData(ref ds);

                // The first cell is the status code; only 0 means success.
                resultado = int.Parse(ds.Tables[0].Rows[0][0].ToString()) == 0;

                // Example: a code of 1 raises the invalid-date message, a code of 2 raises the
                // not-completed message, and 0 raises nothing and returns true.
                if (int.Parse(ds.Tables[0].Rows[0][0].ToString()) != 1)
                {
                    if (!resultado)
                        throw new InvalidProgramException("tracking progress no completed");
                }
                else
                {
                    if (!resultado)
                        throw new InvalidProgramException("Invalid tracking progress Date");
                }
            }
            else
            {
                throw new InvalidProgramException("You don´t have permission");
            }
        }
        catch (Exception e)
        {
            // All failures, including the thrown status messages, end here, so callers only see
            // false and Error.
            Error = e.Message;
            resultado = false;
        }
        return resultado;
    }


    #region "Reportes"

    /// <summary>
    /// Fills the template with the first table of dsInfo as "Fac" and writes a time-stamped
    /// workbook.
    /// </summary>
    public bool GeneraReporteSeguimiento(DataSet dsInfo)
    {
        bool registrecorded = false;

        // Null is treated as an empty path, so IndexOf gives -1.
        int previo = (ArchivoDestino ?? "").IndexOf("ReporteSeguimiento");
        // Example: if ArchivoDestino holds folder X followed by an earlier ReporteSeguimiento
        // name, it is cut back to X before appending "ReporteSeguimiento", the ddMMyyyy_HHmmss
        // time and ".xls", so repeated calls do not stack names.
        ArchivoDestino = (previo < 0 ? ArchivoDestino : ArchivoDestino.Substring(0, previo)) + "ReporteSeguimiento" + string.Format("{0:ddMMyyyy_HHmmss}", DateTime.Now) + ".xls";

        // Create a new FlexCelReport object
        FlexCelReport fr = new FlexCelReport();

        try
        {
            //Add some fixed values to our template
            fr.AddTable("Fac", dsInfo.Tables[0]);

            // BookCount is a template value fixed at 0.
            fr.SetValue("BookCount", 0);

            //Run it!
            byte[] result = null;
            // The template is opened read-only with ReadWrite sharing, so another process may hold
            // it open at the same time.
            using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // FileMode.Create replaces an existing file of the same name.
                using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                {
                    fr.Run(template, fs);
                }

                // Redundant with the using block's disposal, but harmless.
                template.Close();
            }

            registrecorded = true;
        }
        catch (Exception e)
        {
            Error = e.Message;
            registrecorded = false;
        }
        return registrecorded;
    }

    /// <summary>
    /// Runs the product comparison for Orden and writes it as table "prd"; when no rows return it
    /// throws instead of returning false.
    /// </summary>
    public bool GeneraReporteProductosPeru()
    {
        bool registrecorded = false;

        ArchivoDestino = @"c:\tmp\rpt_Productos_" + string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + ".xls";

        oData.DataBase = BasedeDatos;
        // Orden is sent untrimmed here, unlike the other generators.
        oData.Sentencia = "exec sp_FHL_ComparaProductosPeru @SalesOrder='" + Orden + "'";
        oData.GetData(ref ds);

        // Create a new FlexCelReport object
        if (ds.Tables[0].Rows.Count > 0)
        {
            // Only template and file errors are caught; the empty-result exception below escapes
            // to the caller.
            try
            {
                FlexCelReport fr = new FlexCelReport();

                //Add some fixed values to our template
                fr.AddTable("prd", ds.Tables[0]);

                fr.SetValue("BookCount", 0);

                //Run it!
                using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                    {
                        fr.Run(template, fs);
                    }

                    template.Close();
                }

                registrecorded = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                registrecorded = false;
            }
        }
        else
        {
            // Thrown outside the try, so it reaches the caller rather than setting Error.
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return registrecorded;
    }

    /// <summary>
    /// Writes the file named after Orden with a yyyyMMdd_HHmmss stamp, exposing the first result
    /// table as "Invoice".
    /// </summary>
    public bool GeneraArchivoPeru()
    {
        bool registrecorded = false;

        ClsUtilities UT = new ClsUtilities();

        int NumRows = 0;
        int RowCount = 0;

        // Orden is used untrimmed in the file name and must not contain characters invalid in a
        // path.
        ArchivoDestino = @"c:\tmp\" + Orden + "_" + string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + ".xls";
        
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_GeneraArchivoPeru @SalesOrder='" + Orden.Trim() + "'";
        oData.GetData(ref ds);

        // Create a new FlexCelReport object
        if (ds.Tables[0].Rows.Count > 0)
        {
            try
            {
                FlexCelReport fr = new FlexCelReport();

                //Add some fixed values to our template
                fr.AddTable("Invoice", ds.Tables[0]);

                fr.SetValue("BookCount", 0);

                //Run it!
                using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                    {
                        fr.Run(template, fs);
                    }

                    template.Close();
                }

                registrecorded = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                registrecorded = false;
            }
        }
        else
        {
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return registrecorded;
    }

    /// <summary>
    /// Uses three result tables as "b2bCab", "b2bDet" and "b2bTotal", so the procedure must return
    /// at least three tables when the first has rows.
    /// </summary>
    public bool GeneraArchivo()
    {
        ClsUtilities UT = new ClsUtilities();

        bool registrecorded = false;

        int NumRows = 0;
        int RowCount = 0;
        ArchivoDestino = @"c:\tmp\" + Orden + "_" + string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + ".xls";

        oData.DataBase = BasedeDatos;
        // Orden is passed as a positional argument.
        oData.Sentencia = "exec sp_FHL_GeneraArchivoBolivia '" + Orden.Trim() + "'";
        oData.GetData(ref ds);

        // Create a new FlexCelReport object
        if (ds.Tables[0].Rows.Count > 0)
        {
            try
            {
                FlexCelReport fr = new FlexCelReport();

                //Add some fixed values to our template
                fr.AddTable("b2bCab", ds.Tables[0]);
                // Indexes tables 1 and 2 inside the try, so a missing table becomes Error text and
                // false.
                fr.AddTable("b2bDet", ds.Tables[1]);
                fr.AddTable("b2bTotal", ds.Tables[2]);

                fr.SetValue("BookCount", 0);

                //Run it!
                using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                    {
                        fr.Run(template, fs);
                    }

                    template.Close();
                }

                registrecorded = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                registrecorded = false;
            }
        }
        else
        {
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return registrecorded;
    }

    /// <summary>
    /// Same as GeneraArchivoPeru but first checks for a validation message the procedure may return
    /// instead of data.
    /// </summary>
    public bool GeneraArchivoEcuador()
    {
        bool registrecorded = false;

        string error = "";

        ClsUtilities UT = new ClsUtilities();

        int NumRows = 0;
        int RowCount = 0;
        ArchivoDestino = @"c:\tmp\" + Orden + "_" + string.Format("{0:yyyyMMdd_HHmmss}", DateTime.Now) + ".xls";

        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_GeneraArchivoEcuador @SalesOrder='" + Orden.Trim() + "'";
        oData.GetData(ref ds);

        // Create a new FlexCelReport object
        if (ds.Tables[0].Rows.Count > 0)
        {
            // The procedure signals a problem by returning a table with an Error column; its
            // Descripcion is then taken as the message.
            if (ds.Tables[0].Columns.Contains("Error"))
                error = ds.Tables[0].Rows[0]["Descripcion"].ToString();

            // A non-blank message stops generation and is reported through Error_Seguimiento, not
            // Error.
            if (error.Trim().Length > 0)
            {
                Error_Seguimiento = error;
                return false;
            }

            try
            {
                FlexCelReport fr = new FlexCelReport();

                //Add some fixed values to our template
                fr.AddTable("Invoice", ds.Tables[0]);

                fr.SetValue("BookCount", 0);

                //Run it!
                using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                    {
                        fr.Run(template, fs);
                    }

                    template.Close();
                }

                registrecorded = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                registrecorded = false;
            }
        }
        else
        {
            // Reached only when the first table has no rows.
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return registrecorded;
    }

    #endregion

    /// <summary>
    /// Feeds an airline drop-down, adding a row with id -1 and the text 'Select...' as a
    /// placeholder.
    /// </summary>
    public DataSet CargaAerolineas()
    {
        oData.DataBase = "FH_CALRANEX";
        // The ORDER BY applies to the whole UNION result.
        oData.Sentencia = "Select -1 ID_Aerolinea,'Select...' Aer_Descripcion union select id_Aerolinea, Aer_Descripcion from fhl_aerolineas order by Aer_Descripcion";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Builds the call through the base class's Sentencia, ParamAdd and GeneraSet rather than
    /// oData; the four parameter names match the FechaInicio, FechaTermino, ID_Incidencia and
    /// ID_Proceso properties.
    /// </summary>
    public DataSet Busca2b18()
    {
        Sentencia = "EXEC sp_FHL_b2b_3b18Cab_Consulta_IMPEXP ";
        ParamAdd("@FechaInicio");
        ParamAdd("@FechaTermino");
        ParamAdd("@ID_Incidencia");
        ParamAdd("@ID_Proceso");
        
        return GeneraSet();

    }

    /// <summary>
    /// Sends start and end dates and times as positional text arguments and returns the raw result.
    /// </summary>
    public DataSet sp_ActualizaFechasProcesos(string fini,string horaini, string ffin,string horafin,string incidencia,string proceso)
    {
        // A local ds shadows the shared field, so this call leaves the field untouched.
        DataSet ds = new DataSet();
        

        oData.DataBase = BasedeDatos;
        // No EXEC keyword; the procedure name starts the batch.
        oData.Sentencia = "sp_ActualizaFechasProcesos '" + fini + "','" + horaini + "','" + ffin + "','" + horafin + "','" + incidencia + "','" + proceso +  "'";
        oData.GetData(ref ds);

        return ds;

    }

    #region "Properties"
    /// <summary>
    /// Forwards to the base class's BaseDeDatos, so setting either name changes the database every
    /// BasedeDatos-based query uses.
    /// </summary>
    public string BasedeDatos
    {
        get { return base.BaseDeDatos; }
        set { base.BaseDeDatos = value; }
    }
    /// <summary>
    /// Only named in Busca2b18's parameter list; no other method here reads these dates.
    /// </summary>
    public DateTime FechaInicio { get; set; }
    public DateTime FechaTermino { get; set; }

    public string ID_Incidencia { get; set; }
    public int ID_Proceso { get; set; }
    #endregion

    //averitt
    public bool GuardaSeguimientoAveritt(string Guia, string Proceso, string Fecha, string Lugar)
    {
        // Stores one tracking event for a shipment with a fixed carrier id and returns whether the
        // first result cell is 0.
        bool resultado = false;
        // Fecha is parsed with the invariant culture, so input in a culture-specific format may
        // fail to parse and the exception reaches the caller.
        System.Globalization.CultureInfo cultureInfo = System.Globalization.CultureInfo.InvariantCulture;
        oData.DataBase = "FH_CALRANEX";
        // The parsed moment is resent as yyyyMMdd HH:mm, dropping the seconds.
        oData.Sentencia = "exec sp_FHL_SeguimientoServicios @RMA='" + Guia + "',@ID_Carrier =2,@tra_Mensaje ='" + Proceso + "',@tra_FechaMensaje ='"+string.Format("{0:yyyyMMdd HH:mm}",DateTime.Parse(Fecha,cultureInfo))+"',@tra_Lugar='"+Lugar+"'";
        oData.GetData(ref ds);

        // Failure leaves both Error and Error_Seguimiento unchanged.
        resultado = int.Parse(ds.Tables[0].Rows[0][0].ToString()) == 0;

        return resultado;
    } 


    /// <summary>
    /// Returns the stored tracking events for an RMA.
    /// </summary>
    public DataSet ConsultaSTracking(string RMA)
    {
        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "exec sp_FHL_SeguimientoConsultaRMA @RMA='" + RMA + "'";
        oData.GetData(ref ds);

        return ds;
    } 

    /// <summary>
    /// Returns the first cell of the first row, or an empty string when the procedure returns no
    /// table or no rows.
    /// </summary>
    public string BuscaGuia(string RMA)
    {
        string guia = "";

        oData.DataBase = "FH_CALRANEX";
        oData.Sentencia = "sp_FHL_ConsultaGuia @Ticket='" + RMA + "'";
        oData.GetData(ref ds);

        // Both empty cases give the same empty result, so callers cannot tell them apart.
        if (ds.Tables.Count > 0)
        {
            if (ds.Tables[0].Rows.Count == 0)
                guia = "";
            else
                guia = ds.Tables[0].Rows[0][0].ToString();
        }
        else
            guia = "";

        return guia;

    }

    /// <summary>
    /// Flete and peso are sent as quoted text; the result follows the usual Error "0" convention.
    /// </summary>
    public bool GuardaFletePesoAduana(string idIncidencia, string flete, string peso)
    {
        bool resultado = false;

        oData.DataBase = "FH_CALRANEX";

        oData.Sentencia = "exec sp_FHL_GuardarFletePesoAduana @id_Incidencia='" + idIncidencia + "' , @flete ='"+flete+"', @peso ='"+peso+"'";
        oData.GetData(ref ds);

        resultado = ds.Tables[0].Rows[0]["Error"].ToString() == "0";

        if (!resultado)
        {
            Error = ds.Tables[0].Rows[0]["Descripcion"].ToString().Trim(); ;
        }

        return resultado;
    }

    /// <summary>
    /// Overload whose parameter hides the ArchivoDestino property, so the file goes to the path
    /// given and the property is left unchanged.
    /// </summary>
    public bool GeneraArchivo(string ArchivoDestino)
    {
        ClsUtilities UT = new ClsUtilities();

        bool registrecorded = false;

        // Runs the same procedure and table mapping as the parameterless GeneraArchivo.
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_GeneraArchivoBolivia '" + Orden.Trim() + "'";
        oData.GetData(ref ds);

        // Create a new FlexCelReport object
        if (ds.Tables[0].Rows.Count > 0)
        {

            try
            {
                FlexCelReport fr = new FlexCelReport();

                //Add some fixed values to our template
                fr.AddTable("b2bCab", ds.Tables[0]);
                fr.AddTable("b2bDet", ds.Tables[1]);
                fr.AddTable("b2bTotal", ds.Tables[2]);

                fr.SetValue("BookCount", 0);

                //Run it!
                using (FileStream template = new FileStream(Plantilla, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (FileStream fs = new FileStream(ArchivoDestino, FileMode.Create))
                    {
                        fr.Run(template, fs);
                    }

                    template.Close();
                }

                registrecorded = true;
            }
            catch (Exception e)
            {
                Error = e.Message;
                registrecorded = false;
            }
        }
        else
        {
            throw new InvalidProgramException("Some items have incomplete information");
        }

        return registrecorded;
    }

    /// <summary>
    /// Read by ConsultaTicketMaleta and must be non-null there.
    /// </summary>
    public string Maleta { get; set; }

    /// <summary>
    /// Requires ID_Incidencia to be set, since it is trimmed before the call.
    /// </summary>
    public DataSet ConsultaTicket()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_ConsultaTicket '"+ID_Incidencia.Trim()+"'";
        oData.GetData(ref ds);

        return ds;
    } 

    /// <summary>
    /// Sends ID_Incidencia and Maleta, both trimmed, as positional arguments.
    /// </summary>
    public DataSet ConsultaTicketMaleta()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_SegumientoMobilTicketMaleta '"+ID_Incidencia.Trim()+"' ,'"+ Maleta.Trim() +"'";
        oData.GetData(ref ds);

        return ds;
    }

    /// <summary>
    /// Takes no arguments and returns the shared ds field.
    /// </summary>
    public DataSet ConsultaMaletas()
    {
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "exec sp_FHL_CargaMaletasDisponibles ";
        oData.GetData(ref ds);

        return ds;

    }
}
