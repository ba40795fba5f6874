/*
 * Each method copies BasedeDatos onto the shared DataAccess, builds one statement, and fills and
 * returns ldsCodigoPostal, so successive calls return the same DataSet object. The reads differ in
 * which properties they pass: the postal code text for modes 0 and 1, the state name for 3, state
 * and municipality IDs for 6, and the record ID for 7. Placeholder '' values keep later arguments
 * in their positions. GuardaCodigoPostal sends every editable field positionally, each as a quoted
 * string, with tipo first. Callers set the needed properties before calling.
 */
using System;
using System.Data;

/// <summary>
/// Postal code catalogue. Reads go through sp_MELVIFEN_CodigoPostalCab, where the first argument
/// picks the mode (0 to 7); saves go through sp_MELVIFEN_CodigoPostalCabEdit.
/// </summary>
public class clsMELVIFEN_Cat_CodigoPostal
{
    #region "Atributos"
    private int lIID_Estados = 0;
    private int lIID_Municipio = 0;
    private int lIID_CodigoPostal = 0;
    private int lIID_PersonaUsuario = 0;
    private int lIID_Zona = 0;
    /// <summary>
    /// Sent only as the first argument of the save; no read uses it.
    /// </summary>
    private int lITipo = 0;
    private string lStCod_CodigoPostal = "";
    private string lStCod_Estado = "";
    private string lStCod_Delegacion_Municipio = "";
    private string lStCod_Ciudad = "";
    private string lStCod_Colonia = "";
    private string lStCod_TipoAsentamiento = "";
    private string lStCod_TipoZonaAsentamiento = "";
    private DateTime lDtCod_tiempo;
    /// <summary>
    /// Distance is held as text, defaulting to "0", and the save sends it quoted with single quotes
    /// doubled like the other strings.
    /// </summary>
    private string lstCod_Distancia = "0";
    /// <summary>
    /// No initializer, so BasedeDatos is null until a caller sets it.
    /// </summary>
    private string lSt_DataBase;
    private int lICod_TiempoEstimado = 0;
    private int lICod_VariacionPorcentajeDistancia = 0;
    /// <summary>
    /// Latitude, longitude and the three cost fields are float; the save sends their ToString
    /// output, which follows the current culture's number format, inside quotes.
    /// </summary>
    private float lFtCod_Latitud = 0;
    private float lFtCod_Longitud = 0;
    private float lFtCod_TarifaNeta = 0;
    private float lFtCod_CostoMinimo = 0;
    private float lFtCod_CostoOperacion = 0;
    DataAccess loData = new DataAccess();
    /// <summary>
    /// One DataSet shared by every method of the class.
    /// </summary>
    private DataSet ldsCodigoPostal = new DataSet();
    #endregion
    #region "Constructores"
    public clsMELVIFEN_Cat_CodigoPostal()
    { }
    #endregion
    #region "Propiedades"
    public int ID_PersonaUsuario
    {
        get { return lIID_PersonaUsuario; }
        set { lIID_PersonaUsuario = value; }
    }
    public int ID_CodigoPostal
    {
        get { return lIID_CodigoPostal; }
        set { lIID_CodigoPostal = value; }

    }
    public int ID_Zona
    {
        get { return lIID_Zona; }
        set { lIID_Zona = value; }
    }
    public int ID_Estados
    {
        get { return lIID_Estados; }
        set { lIID_Estados = value; }
    }
    public int ID_Municipio
    {
        get { return lIID_Municipio; }
        set { lIID_Municipio = value; }
    }
    public int Cod_TiempoEstimado
    {
        get { return lICod_TiempoEstimado; }
        set { lICod_TiempoEstimado = value; }
    }
    public int Cod_VariacionPorcentajeDistancia
    {
        get { return lICod_VariacionPorcentajeDistancia; }
        set { lICod_VariacionPorcentajeDistancia = value; }
    }
    public int tipo
    {
        get { return lITipo; }
        set { lITipo = value; }
    }
    public string Cod_CodigoPostal
    {
        get { return lStCod_CodigoPostal; }
        set { lStCod_CodigoPostal = value; }
    }
    public string Cod_Estado
    {
        get { return lStCod_Estado; }
        set { lStCod_Estado = value; }
    }
    public string Cod_Delegacion_Municipio
    {
        get { return lStCod_Delegacion_Municipio; }
        set { lStCod_Delegacion_Municipio = value; }
    }
    public string Cod_Ciudad
    {
        get { return lStCod_Ciudad; }
        set { lStCod_Ciudad = value; }
    }
    public string Cod_Colonia
    {
        get { return lStCod_Colonia; }
        set { lStCod_Colonia = value; }
    }
    public string Cod_TipoAsentamiento
    {
        get { return lStCod_TipoAsentamiento; }
        set { lStCod_TipoAsentamiento = value; }
    }
    public string Cod_TipoZonaAsentamiento
    {
        get { return lStCod_TipoZonaAsentamiento; }
        set { lStCod_TipoZonaAsentamiento = value; }
    }
    public string Cod_Distancia
    {
        get { return lstCod_Distancia; }
        set { lstCod_Distancia = value; }
    }
    public float Cod_Latitud
    {
        get { return lFtCod_Latitud; }
        set { lFtCod_Latitud = value; }
    }
    public float Cod_Longitud
    {
        get { return lFtCod_Longitud; }
        set { lFtCod_Longitud = value; }
    }
    public float Cod_TarifaNeta
    {
        get { return lFtCod_TarifaNeta; }
        set { lFtCod_TarifaNeta = value; }
    }
    public float Cod_CostoMinimo
    {
        get { return lFtCod_CostoMinimo; }
        set { lFtCod_CostoMinimo = value; }
    }
    public float Cod_CostoOperacion
    {
        get { return lFtCod_CostoOperacion; }
        set { lFtCod_CostoOperacion = value; }
    }

    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public DateTime Cod_tiempo 
    { 
        get { return lDtCod_tiempo; }
        set { lDtCod_tiempo = value; }
    }
    #endregion
    #region "Métodos Públicos"
    public DataSet CargaCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Reads the backing field of Cod_CodigoPostal directly. A value of " 06000 " gives execute
        // sp_MELVIFEN_CodigoPostalCab 0,'06000', and a null would throw at ToString.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "0" + ",'" + this.lStCod_CodigoPostal.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;

    }
    public DataSet CargaUnCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Identical to CargaCodigoPostal except for mode 1.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "1" + ",'" + this.lStCod_CodigoPostal.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet CargaComboEstadoCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Mode 2 plus two empty placeholders; no property is read.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "2" + "," + "''" + "," + "''";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;

    }
    public DataSet CargaComboMunicipioCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Cod_Estado goes in the third position after an empty placeholder, so Norte gives execute
        // sp_MELVIFEN_CodigoPostalCab 3,'','Norte'.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "3" + "," + "''" + "," + "'" + this.Cod_Estado.ToString().Trim().Replace("'", "''") + "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet CargaComboAsentamiento()
    {
        loData.DataBase = this.BasedeDatos;
        // Like mode 2, modes 4 and 5 send only the two empty placeholders.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "4" + "," + "''" + "," + "''";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet CargaComboTipoAsentamiento()
    {
        loData.DataBase = this.BasedeDatos;
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "5" + "," + "''" + "," + "''";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet CargaComboColonia()
    {
        loData.DataBase = this.BasedeDatos;
        // The IDs go as quoted text in the fourth and fifth positions, so state 9 and municipality
        // 15 give 6,'','','9','15'.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "6" + "," + "''" + "," + "''" + ",'" + this.ID_Estados.ToString().Trim() + "'" + ",'" + this.ID_Municipio.ToString().Trim() + "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet ObtenerCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Positions four and five are filled with '0' so the record ID lands sixth; ID 120 gives
        // 7,'','','0','0','120'.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCab " + "7" + "," + "''" + "," + "''" + ",'0'" + ",'0'" + ",'" + this.ID_CodigoPostal.ToString()+ "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    public DataSet GuardaCodigoPostal()
    {
        loData.DataBase = this.BasedeDatos;
        // Built in pieces over several lines. The 19 arguments are, in order: tipo,
        // ID_CodigoPostal, ID_PersonaUsuario, ID_Zona, code, state, municipality, city, colonia,
        // settlement type, zone type, latitude, longitude, distance, distance variation
        // percentage, estimated time, net rate, minimum cost and operating cost.
        loData.Sentencia = "execute sp_MELVIFEN_CodigoPostalCabEdit " + "'" + this.tipo.ToString().Trim() + "','" + this.ID_CodigoPostal.ToString().Trim() + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.ID_PersonaUsuario.ToString().Trim() + "','" + this.ID_Zona.ToString().Trim() + "'" + ",'";
        // Each text field goes through ToString and Trim, so all of them must be non-null; they
        // default to "". Single quotes are doubled only in these text fields.
        loData.Sentencia = loData.Sentencia + this.Cod_CodigoPostal.ToString().Trim().Replace("'", "''") + "','" + this.Cod_Estado.ToString().Trim().Replace("'", "''") + "','" + this.Cod_Delegacion_Municipio.ToString().Trim().Replace("'", "''") + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.Cod_Ciudad.ToString().Trim().Replace("'", "''") + "','" + this.Cod_Colonia.ToString().Trim().Replace("'", "''") + "','" + this.Cod_TipoAsentamiento.ToString().Trim().Replace("'", "''") + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.Cod_TipoZonaAsentamiento.ToString().Trim().Replace("'", "''") + "','" + this.Cod_Latitud.ToString().Trim() + "','" + this.Cod_Longitud.ToString().Trim() + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.Cod_Distancia.ToString().Trim().Replace("'", "''") + "','" + this.Cod_VariacionPorcentajeDistancia.ToString().Trim() + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.Cod_TiempoEstimado.ToString().Trim() + "','" + this.Cod_TarifaNeta.ToString().Trim() + "'" + ",'";
        loData.Sentencia = loData.Sentencia + this.Cod_CostoMinimo.ToString().Trim() + "','" + this.Cod_CostoOperacion.ToString().Trim() + "'";
        loData.GetData(ref ldsCodigoPostal);
        return ldsCodigoPostal;
    }
    #endregion
}
