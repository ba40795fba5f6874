/*
 * Queries documents tied to physical persons through a private DataAccess pointed at BasedeDatos.
 * MuestraCatDocumentosPersonaFisica filters the catalog by the Documento text, while
 * CargaDocumentosporPersonaFisica lists the documents of the person in ID_PersonaFisica. Both
 * methods share the ds field. The remaining properties only hold values, and no query here reads
 * them.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_DocumentosPersonaFisica
{
    #region Private Variables

    /// <summary>
    /// Shared result. MuestraCatDocumentosPersonaFisica replaces it with a new DataSet, whereas
    /// CargaDocumentosporPersonaFisica passes whatever it currently holds, which is null if nothing
    /// ran before.
    /// </summary>
    DataSet ds;

    private long m_ID_DocumentoPersonaFisica = 0;

    private int m_ID_Documento = 0;

    private int m_ID_PersonaFisica = 0;

    /// <summary>
    /// Both dates default to the moment the object is constructed.
    /// </summary>
    private DateTime m_docPF_FechaRegistro = DateTime.Now;

    private DateTime m_docPF_FechaRecepcion = DateTime.Now;

    private bool m_docPF_Recibido = false;


    private string m_ErrorDocumentos = "";
    private string m_BasedeDatos = "";

    #endregion

    DataAccess oData = new DataAccess();

    public clsMELVIFEN_Cat_DocumentosPersonaFisica()
    { }




    public DataSet MuestraCatDocumentosPersonaFisica()
    {


        oData.DataBase = BasedeDatos;
        ds = new DataSet();
        // A null Documento is sent as an empty string literal, and quotes are doubled, so Acta d'x
        // becomes 'Acta d''x'.
        oData.Sentencia = "exec sp_MELVIFEN_CatDocumentosPersonaFisicaConsulta @Documento='" + (Documento ?? "").Replace("'", "''") + "'";
        oData.GetData(ref ds);

        return ds;
    }


    public DataSet CargaDocumentosporPersonaFisica()
    {

        oData.DataBase = BasedeDatos;
        // The id goes in as a bare positional number, so 0 is sent as 0, not NULL.
        oData.Sentencia = "exec sp_MELVIFEN_PersonaFisicaDocumentosConsulta " + ID_PersonaFisica.ToString();
        oData.GetData(ref ds);

        return ds;
    }


    #region Public Properties

    public string BasedeDatos
    {
        get { return m_BasedeDatos; }
        set { m_BasedeDatos = value; }
    }

    public long ID_DocumentoPersonaFisica
    {
        get { return m_ID_DocumentoPersonaFisica; }
        set { m_ID_DocumentoPersonaFisica = value; }
    }

    public int ID_Documento
    {
        get { return m_ID_Documento; }
        set { m_ID_Documento = value; }
    }

    public int ID_PersonaFisica
    {
        get { return m_ID_PersonaFisica; }
        set { m_ID_PersonaFisica = value; }
    }

    public string Documento
    {
        get;
        set;
    }

    public bool docPF_Recibido
    {
        get { return m_docPF_Recibido; }
        set { m_docPF_Recibido = value; }
    }

    public bool docPF_Requerido
    {
        get;
        set;
    }

    public DateTime docPF_FechaRegistro
    {
        get { return m_docPF_FechaRegistro; }
        set { m_docPF_FechaRegistro = value; }
    }

    public DateTime docPF_FechaRecepcion
    {
        get { return m_docPF_FechaRecepcion; }
        set { m_docPF_FechaRecepcion = value; }
    }

    public string ErrorDocumento
    {
        get { return m_ErrorDocumentos; }
        set { m_ErrorDocumentos = value; }
    }
    #endregion
}
