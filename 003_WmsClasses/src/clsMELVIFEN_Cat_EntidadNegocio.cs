/*
 * Reads and writes business entities. The loaders and EntidadNegocio build procedure calls for a
 * private DataAccess aimed at BasedeDatos, while Guarda builds an sp_MELVIFEN_EntidadNegocio call
 * run by the inherited ExecConResultadoStd. CargaCombo and CargaComboPorGrupo can switch to
 * CargaComboExt, which must call setConnectionData first so that generaResultado has the Pem_
 * fields and StringConnection ready. Every loader that fills by reference uses dsEN, so those
 * calls return the same object.
 */
using System;
using System.Data;


/// <summary>
/// Business entities. When ID_PersonaEntidad is non-zero, the queries run against that entity's own
/// server and database, looked up in MELVIFEN_PersonaEntidad.
/// </summary>
public class clsMELVIFEN_Cat_EntidadNegocio : clsFHL_ClaseBase
{
    #region Private Variables

    private int lI_ID_EntidadNegocioTipo;

    private int lI_ID_PersonaUsuario;

    private int lI_Tipo;

    private string lSt_Ene_Referencia;

    private string lSt_DataBase;

    private string lID_EntidadNegocioGrupo;

    private string lID_EntidadNegocioTipo;

    private string lEne_Referencia;

    private DateTime lDt_Ene_FechaRegistro;

    #endregion

    DataAccess loData = new DataAccess();

    private int lI_ID_EntidadNegocio = 0;
    
    private int lI_ID_EntidadNegocioGrupo = 0;
    
    /// <summary>
    /// Starts as an empty string, so the loaders' Ene_RazonSocial.ToString() only throws if a
    /// caller assigns null.
    /// </summary>
    private string lSt_Ene_RazonSocial = "";
    
    private string lEne_RazonSocial = "";
    
    private string vEne_ClaveAx = "";

    DataSet dsEN = new DataSet();

    /// <summary>
    /// Filled by setConnectionData from the MELVIFEN_PersonaEntidad row, and left as empty strings
    /// when no row is found.
    /// </summary>
    private string Pem_BaseDatos { get; set; }

    private string Pem_Servidor { get; set; }

    /// <summary>
    /// Connection string for generaResultado. Only setConnectionData and the .4.5 branch of
    /// CargaComboExt assign it.
    /// </summary>
    private string StringConnection { get; set; }

    public clsMELVIFEN_Cat_EntidadNegocio()
    { }


    /// <summary>
    /// When ID_PersonaEntidad is non-zero this delegates to CargaComboExt, which does not send the
    /// group id.
    /// </summary>
    public DataSet CargaComboPorGrupo()
    {
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;

            // Mode 2 with named arguments plus the group id. With the defaults it reads
            // @ID_EntidadNegocio = 0, @Ene_RazonSocial = '', @Id_EntidadNegocioGrupo = 0.
            loData.Sentencia = "Execute sp_MELVIFEN_ConsultaCatEntidadNegocio " +
                            "@Tipo = 2 " +
                            ", @ID_EntidadNegocio = " + ID_EntidadNegocio.ToString() + ", @Ene_RazonSocial = '" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") +
                            "', @Id_EntidadNegocioGrupo = " + ID_EntidadNegocioGrupo.ToString().Trim();

            loData.GetData(ref this.dsEN);

            return this.dsEN;
        }
        else
        {
            return CargaComboExt();
        }
    }

    public DataSet CargaCombo()
    {
        if (ID_PersonaEntidad == 0)
        {
            loData.DataBase = BasedeDatos;

            // Positional arguments in the order Tipo, ID_EntidadNegocio, Ene_RazonSocial. For Tipo
            // 1, id 5 and O'X this gives Exec sp_MELVIFEN_ConsultaCatEntidadNegocio 1,5,'O''X'.
            loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " +
                                Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'";

            loData.GetData(ref this.dsEN);

            return this.dsEN;
        }
        else
        {
            return CargaComboExt();
        }
    }

    private DataSet CargaComboExt()
    {
        // When the lookup finds no row, Pem_Servidor is empty, neither branch below matches, and
        // the method returns an empty DataSet.
        this.setConnectionData();

        // The target is chosen by a substring of Pem_Servidor, and a server matching neither .4.4
        // nor .4.5 also gets an empty DataSet. Both branches send the same positional query as
        // CargaCombo.
        if (Pem_Servidor.Contains(".4.4"))
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " +
                                Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'");

        if (Pem_Servidor.Contains(".4.5"))
        {
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);
            return generaResultado("Exec sp_MELVIFEN_ConsultaCatEntidadNegocio " +
                                                            Tipo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + Ene_RazonSocial.ToString().Trim().Replace("'", "''") + "'");
        }

        return new DataSet();
    }

    /// <summary>
    /// Runs sqlQry on a new SqlConnection built from StringConnection, which setConnectionData must
    /// already have set.
    /// </summary>
    public DataSet generaResultado(string sqlQry)
    {
        // The connection is opened outside the try, so a failure to open reaches the caller, while
        // a failing query is caught and turned into an empty DataSet.
        IDbConnection Conexion = new System.Data.SqlClient.SqlConnection(this.StringConnection);

        Conexion.Open();

        loData.Sentencia = sqlQry;

        DataSet ds;

        try
        {
            ds = loData.GetData(Conexion);
        }
        catch (Exception)
        {
            Conexion.Close(); ds = new DataSet(); return ds;
        }
        finally
        {
            Conexion.Close();
        }

        return ds;
    }


    private bool setConnectionData()
    {
        DataSet DSconnection = new DataSet();

        // The lookup runs against the database named in the session key sBase, not BasedeDatos, so
        // it needs a current HTTP context holding that key.
        loData.DataBase = System.Web.HttpContext.Current.Session["sBase"].ToString().Trim();

        loData.Sentencia = "SELECT Pem_BaseDatos,Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = " + ID_PersonaEntidad.ToString();

        loData.GetData(ref DSconnection);

        // Reads the first row of the last table returned. An empty result blanks both Pem_ fields
        // and leaves StringConnection as it was.
        if (DSconnection.Tables.Count > 0 && DSconnection.Tables[DSconnection.Tables.Count - 1].Rows.Count > 0)
        {
            Pem_BaseDatos = DSconnection.Tables[DSconnection.Tables.Count - 1].Rows[0]["Pem_BaseDatos"].ToString().Trim();
            Pem_Servidor = DSconnection.Tables[DSconnection.Tables.Count - 1].Rows[0]["Pem_Servidor"].ToString().Trim();
            StringConnection = DataAccess.CadenaConeccion(Pem_Servidor, Pem_BaseDatos);

            return true;
        }
        else
        {
            Pem_BaseDatos = "";
            Pem_Servidor = "";
            return false;
        }
    }

    public bool Guarda()
    {
        // Ids of 0 or less and null or blank strings become NULL, strings are trimmed with quotes
        // doubled, and Tipo is sent as @OptWeb. For example, id 0 and Ene_Referencia ' R1 ' give
        // @ID_EntidadNegocio = NULL,…,@Ene_Referencia = 'R1'.
        this.Sentencia = "EXEC sp_MELVIFEN_EntidadNegocio " +
                    "@OptWeb = " + this.Tipo.ToString().Trim() + "," +
                    "@ID_EntidadNegocio = " + (this.ID_EntidadNegocio <= 0 ? "NULL" : this.ID_EntidadNegocio.ToString()) + "," +
                    "@ID_EntidadNegocioGrupo = " + (this.ID_EntidadNegocioGrupo <= 0 ? "NULL" : this.ID_EntidadNegocioGrupo.ToString()) + "," +
                    "@ID_EntidadNegocioTipo = " + (this.ID_EntidadNegocioTipo <= 0 ? "NULL" : this.ID_EntidadNegocioTipo.ToString()) + "," +
                    "@Ene_Referencia = " + ((this.Ene_Referencia == null) || (this.Ene_Referencia.Trim().Length == 0) ? "NULL" : "'" + this.Ene_Referencia.Trim().Replace("'", "''") + "'") + "," +
                    "@Ene_RazonSocial = " + ((this.Ene_RazonSocial == null) || (this.Ene_RazonSocial.Trim().Length == 0) ? "NULL" : "'" + this.Ene_RazonSocial.Trim().Replace("'", "''") + "'") + "," +
                    "@ID_PersonaUsuario = " + (this.ID_PersonaUsuario <= 0 ? "NULL" : this.ID_PersonaUsuario.ToString());

        return this.ExecConResultadoStd();
    }

	public DataSet EntidadNegocio()
	{
        // A zero id becomes "0", which ToString would also give, so every id, negatives included,
        // reaches the call unchanged.
        if (this.ID_EntidadNegocioGrupo == 0)
        {						
            this.lID_EntidadNegocioGrupo = "0";
        }
        else
        {						
            this.lID_EntidadNegocioGrupo = this.ID_EntidadNegocioGrupo.ToString().Trim();
		}

        if (this.ID_EntidadNegocioTipo == 0)
        {	
			this.lID_EntidadNegocioTipo = "0";
        }
        else
        {				
            this.lID_EntidadNegocioTipo = this.ID_EntidadNegocioTipo.ToString().Trim();
        }

        // A null string is sent as the literal '0' rather than NULL, while an empty string stays
        // empty.
        if (this.Ene_Referencia == null)
        {						
            this.lEne_Referencia	= "0";
        }
        else
        {										
            this.lEne_Referencia	= this.Ene_Referencia.ToString().Trim();
        }

		if(this.Ene_RazonSocial== null)
		{						
            this.lEne_RazonSocial	= "0";
        }
		else
		{										
            this.lEne_RazonSocial	= this.Ene_RazonSocial.ToString().Trim();
        }

		loData.DataBase		= BasedeDatos;

        // Without an Exec keyword, this works only as the first statement of the batch, which SQL
        // Server accepts. Arguments go in the order Tipo, entity, group, type, 'referencia',
        // 'razón social', ID_PersonaUsuario.
        loData.Sentencia = "sp_MELVIFEN_EntidadNegocio " + 
									this.Tipo.ToString().Trim()		+","+
                                    this.ID_EntidadNegocio.ToString().Trim() + "," +
                                    this.lID_EntidadNegocioGrupo.ToString().Trim() + ",";
			
			loData.Sentencia  +=	this.lID_EntidadNegocioTipo.ToString().Trim()			+ ",'" + 
									this.lEne_Referencia.ToString().Trim().Replace("'", "''")	+ "','" + 
									this.lEne_RazonSocial.ToString().Trim().Replace("'", "''")	+ "'," +
									this.ID_PersonaUsuario.ToString().Trim();
		
		loData.GetData(ref this.dsEN);

        return this.dsEN;
    }

    public DataSet EntidadNegocioxGrupo()
    {
        loData.DataBase = BasedeDatos;

        // The group id goes in unquoted, so 0 is sent as 0.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo " + this.ID_EntidadNegocioGrupo.ToString();

        loData.GetData(ref this.dsEN);

        return this.dsEN;

    }

    public DataSet buscaPorClaveContable()
    {
        loData.DataBase = BasedeDatos;

        // A null or blank Ene_ClaveAx is sent as NULL; otherwise it is trimmed and quoted. Only
        // @ID_AxClienteContable is passed to the procedure that CargaCombo uses.
        loData.Sentencia = "Exec sp_MELVIFEN_ConsultaCatEntidadNegocio @ID_AxClienteContable = "+(this.Ene_ClaveAx == null || this.Ene_ClaveAx.Trim().Length == 0 ? "NULL" : "'" + this.Ene_ClaveAx.Trim().Replace("'", "''") + "'");

        loData.GetData(ref this.dsEN);

        return this.dsEN;
    }

    #region Public Properties

    public int ID_EntidadNegocio
    {
        get { return lI_ID_EntidadNegocio; }
        set { lI_ID_EntidadNegocio = value; }
    }

    public int ID_EntidadNegocioGrupo
    {
        get { return lI_ID_EntidadNegocioGrupo; }
        set { lI_ID_EntidadNegocioGrupo = value; }
    }

    public int ID_EntidadNegocioTipo
    {
        get { return lI_ID_EntidadNegocioTipo; }
        set { lI_ID_EntidadNegocioTipo = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }


    public int Tipo
    {
        get { return lI_Tipo; }
        set { lI_Tipo = value; }
    }

    public string Ene_Rfc
    {
        get;
        set;
    }

    public string Ene_Referencia
    {
        get { return lSt_Ene_Referencia; }
        set { lSt_Ene_Referencia = value; }
    }

    public string Ene_RazonSocial
    {
        get { return lSt_Ene_RazonSocial; }
        set { lSt_Ene_RazonSocial = value; }
    }

    public DateTime Ene_FechaRegistro
    {
        get { return lDt_Ene_FechaRegistro; }
        set { lDt_Ene_FechaRegistro = value; }
    }

    /// <summary>
    /// Wraps the inherited BaseDeDatos, so the loaders that copy BasedeDatos into loData read the
    /// value the base class holds.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public string Ene_ClaveAx
    {
        get { return vEne_ClaveAx; }
        set { vEne_ClaveAx = value; }
    }

    #endregion
}
