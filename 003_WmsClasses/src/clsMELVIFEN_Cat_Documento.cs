/*
 * Loads document catalog data sets by building sp_MELVIFEN_Documento calls, choosing a mode
 * through @Tipo, and handing them to the inherited Sentencia and GeneraSet. The three
 * parameterless loaders send fixed text. The two incident-aware loaders read ID_Inicidencia,
 * ID_DocumentoComportamiento and, for one of them, ID_PersonaUsuario, so those properties must be
 * set before the call. Every query sends @ID_Documento = 0, and no query here reads the
 * ID_Documento property.
 */
using System.Data;


public class clsMELVIFEN_Cat_Documento:clsFHL_ClaseBase
{
	private int lID_Documento = 0;

    private string lstDescripcion;

    private string lstID_Inicidencia;
    private int pInt_ID_DocumentoComportamiento;

    private int pInt_ID_PersonaUsuario;    

	public clsMELVIFEN_Cat_Documento()
	{	}

    public DataSet CargaComboDocumentosASubir()
    {
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 3,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaCombo()
    {
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 0,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaDocumento()
    {
        Sentencia = "EXEC sp_MELVIFEN_Documento @Tipo = 1,@ID_Documento = 0";
        return GeneraSet();
    }

    public DataSet CargaDocumentoExistente()
    {
        // A null or blank ID_Inicidencia becomes NULL; otherwise it is trimmed and its quotes
        // doubled, so " A'1 " is sent as 'A''1'. A behaviour id of 0 or less becomes NULL, but
        // ID_PersonaUsuario is always sent as a number, even 0.
        Sentencia = "EXEC sp_MELVIFEN_Documento " +
                    "@Tipo = 1," +
                    "@ID_Documento = 0," +
                    "@ID_Incidencia = " + ((this.ID_Inicidencia==null)||(this.ID_Inicidencia.Trim().Length==0) ? "NULL" : "'" + this.ID_Inicidencia.Trim().Replace("'", "''") + "'") + "," +
                    "@ID_DocumentoComportamineto = " + (this.ID_DocumentoComportamiento<=0 ? "NULL" : this.ID_DocumentoComportamiento.ToString()) + "," +
                    "@ID_Persona=" + this.ID_PersonaUsuario.ToString();
                     
        return GeneraSet();
    }

    public DataSet CargaDocumentoDeTicket()
    {
        // Same mode-1 call as CargaDocumentoExistente, but without the @ID_Persona argument.
        Sentencia = "EXEC sp_MELVIFEN_Documento " +
                    "@Tipo = 1,"+
                    "@ID_Documento = 0," +
                    "@ID_Incidencia = " + ((this.ID_Inicidencia == null) || (this.ID_Inicidencia.Trim().Length == 0) ? "NULL" : "'" + this.ID_Inicidencia.Trim().Replace("'", "''") + "'") + "," +
                    "@ID_DocumentoComportamineto = " + (this.ID_DocumentoComportamiento <= 0 ? "NULL" : this.ID_DocumentoComportamiento.ToString());

        return GeneraSet();
    }


    #region Public Properties
 
	public int ID_Documento
    {
        get { return lID_Documento; }
        set { lID_Documento = value; }
    }

    public int ID_DocumentoComportamiento
    {
        get { return pInt_ID_DocumentoComportamiento; }
        set { pInt_ID_DocumentoComportamiento = value; }
    }

    public int ID_PersonaUsuario
    {
        get { return pInt_ID_PersonaUsuario; }
        set { pInt_ID_PersonaUsuario = value; }
    }

    /// <summary>
    /// Wraps the inherited BaseDeDatos rather than a field of its own.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }

    public string Descripcion
    {
        get { return lstDescripcion; }
        set { lstDescripcion = value; }
    }

    public string ID_Inicidencia
    {
        get { return lstID_Inicidencia; }
        set { lstID_Inicidencia = value; }
    }
    #endregion

}
