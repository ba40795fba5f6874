/*
 * Builds SQL text to find document records and runs it through a DataAccess instance, returning
 * the results in a DataSet held by the object. Callers set properties first: client, document,
 * type and creation date for BuscaDocumentos, or database and incident IDs for BuscaDocumentosSP.
 * Both methods hand the same lds_Documentos field to GetData. BuscaDocumentos reports validation
 * and query failures through ErrorDocDocufy instead of throwing, while BuscaDocumentosSP lets
 * exceptions propagate.
 */
using System;
using System.Data;

public class clsMELVIFEN_Docufy
{
    private DateTime lDt_FechaCreacion;
    private DataAccess loData = new DataAccess();
    private DataSet lds_Documentos = new DataSet();
    private string lSt_DataBase = "";
    private string lSt_Servidor = "10.10.3.5";
    private string lSt_DatoaBuscar = "";
    private string lSt_ClienteDocufy = "1851";
    private string lSt_ErrorDocDocufy = "";
    private string lSt_URLDocDocufy = "";
    private string lst_doctype = "";
    private string lSt_ID_incidenciaDocumento = "";
    private string lSt_ID_incidencia = "";
    //******************************************************************************************
    //CONSTRUCTOR
    public clsMELVIFEN_Docufy()
    {
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal, and turns null
    /// into an empty string; for example O'Neil becomes O''Neil.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public System.Data.DataSet BuscaDocumentos()
    {
        // A blank or whitespace-only client stops the search, sets the message and returns the
        // DataSet untouched.
        if (ClienteDocufy.Trim().Length == 0)
        {
            ErrorDocDocufy = "No se ha Especificado el No de Cliente";
            return lds_Documentos;
        }
        // The message is only set when no error is already stored, but the method returns either
        // way.
        if (Documento.Trim().Length == 0 && ErrorDocDocufy.Trim().Length == 0)
        {
            ErrorDocDocufy = "No se ha Especificado el Documento a buscar";
            return lds_Documentos;
        }
            loData.EsDocufy = true;
            loData.DataBase = "Docufy";

        // The Ticket column takes the last '|'-delimited field of keywords: for "A|B|T5|" the
        // reversed text without its first character is "5T|B|A", the part before the first '|' is
        // "5T", and reversing gives "T5".
        loData.Sentencia = "SELECT keywords Doc,RTRIM(replace(VirtualPath,'./',''))+(path)  Ruta,Creation_date,REPLACE(title, 'Dictamen ', '') as doctype ,'' Dummy, doctype TipoDoc,format,";
        loData.Sentencia += " reverse(substring(";
        loData.Sentencia += " rtrim(substring(reverse(rtrim(keywords)), 2, len(rtrim(keywords)) - 1))";
        loData.Sentencia += " , 1, charindex('|', rtrim(substring(reverse(rtrim(keywords)), 2, len(rtrim(keywords)) - 1))) - 1)) as Ticket";
        loData.Sentencia += " FROM docufy..DOCUMENTS With(Nolock)";
        // An empty Doctype makes the second condition true, so the title filter then matches every
        // type.
        loData.Sentencia += " where (charindex('|" + TextoSql(Documento) + "|',keywords)>=0) and ((title LIKE '%" + TextoSql(Documento) + "%') or (Keywords LIKE '%" + TextoSql(Documento) + "%') )" + 
            "and ((rtrim(title) like '%" + TextoSql(Doctype.Trim()) + "%') or('"+TextoSql(Doctype.Trim())+"'=''))";
        // The client number must match a whole '|'-delimited field of keywords, including the
        // first or last field.
        loData.Sentencia += " and (charindex('|" + TextoSql(ClienteDocufy.Trim()) + "|','|'+rtrim(keywords)+'|')>0)";
        // An unset date is replaced by a fixed start date and written back to the property, so it
        // stays on the instance for later calls.
        if (FechaCreacion == DateTime.MinValue)
            FechaCreacion = new DateTime(2013,1,1);
        // Rows must be created strictly after the given day, compared as a yyyyMMdd literal.
        loData.Sentencia += " and Creation_date>'" + string.Format("{0:yyyyMMdd}", FechaCreacion) + "' ";
        loData.Sentencia += " order by Creation_date desc";

            try
        {
            // A failure leaves its message in ErrorDocDocufy and still returns the DataSet.
            loData.GetData(ref lds_Documentos);
        }
        catch (Exception e)
        {
            ErrorDocDocufy = e.Message;
        }
        return lds_Documentos;
    }

    public System.Data.DataSet BuscaDocumentosSP()
    {
        loData.DataBase = BasedeDatos;
        // ID_incidencia is trimmed before quoting, but ID_incidenciaDocumento is passed as given.
        loData.Sentencia = "execute sp_MELVIFEN_DocufyDocumento 0,'"+TextoSql(this.ID_incidencia.Trim()) +"','"+TextoSql(ID_incidenciaDocumento)+"'";
        loData.GetData(ref lds_Documentos);
        return lds_Documentos;
    }

    // Informacion Adicional del Documento del Incidencia
    public string ID_incidenciaDocumento
    {
        get { return lSt_ID_incidenciaDocumento; }
        set { lSt_ID_incidenciaDocumento = value; }
    }
    public string ID_incidencia
    {
        get { return lSt_ID_incidencia; }
        set { lSt_ID_incidencia = value; }
    }
    public string ClienteDocufy
    {
        get { return lSt_ClienteDocufy; }
        set { lSt_ClienteDocufy = value; }
    }
    public string Documento
    {
        get { return lSt_DatoaBuscar; }
        set { lSt_DatoaBuscar = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
    public string URLDocufy
    {
        get { return lSt_URLDocDocufy; }
        set { lSt_URLDocDocufy = value; }
    }
    public string ErrorDocDocufy
    {
        get { return lSt_ErrorDocDocufy; }
        set { lSt_ErrorDocDocufy = value; }
    }
    public string Doctype
    {
        get { return lst_doctype; }
        set { lst_doctype = value; }
    }
    public DateTime FechaCreacion
    {
        get { return lDt_FechaCreacion; }
        set { lDt_FechaCreacion = value; }
    }
}
