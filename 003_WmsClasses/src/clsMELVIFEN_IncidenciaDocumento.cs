/*
 * Wraps the incidence-document stored procedures in one object. A caller fills the public
 * properties and then calls one action method. That method builds an EXEC statement from the
 * properties into the base class's Sentencia and returns the DataSet that the base class's
 * GeneraSet yields. The five methods on sp_MELVIFEN_IncidenciaDocumento send the same argument
 * list and differ only in @Tipo, 1 through 5, so the procedure decides what each code does. The
 * Docufy method calls a second procedure with its own argument set. Properties keep their values
 * between calls, so whatever is left from one call is sent again by the next unless it is changed.
 */
using System;
using System.Data;

/// <summary>
/// Sentencia, GeneraSet and BaseDeDatos come from clsFHL_ClaseBase; this class only composes the
/// statement text and exposes BaseDeDatos as BasedeDatos.
/// </summary>
public class clsMELVIFEN_IncidenciaDocumento : clsFHL_ClaseBase
{
	public clsMELVIFEN_IncidenciaDocumento()
	{
        
    }
    public DataSet CargaIncidenciaDocumento()
    {
        // Example: ID_Incidencia = " A'7 " is trimmed to "A'7", escaped to "A''7" and sent as
        // @ID_Incidencia = 'A''7', while ID_Incidencia = "   " is sent as @ID_Incidencia = NULL.
        // The null test has to come first in each condition, because the || short-circuits and
        // Trim on a null string would throw.
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento "
            + " @Tipo = 1 "
            + ", @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "'"
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "'"
            + ", @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            + ", @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ", @Idoc_Observaciones = " + ((Idoc_Observaciones == null || Idoc_Observaciones.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(Idoc_Observaciones.Trim()) + "'")
            + ", @Idoc_Referencia = " + ((idoc_Referencia == null || idoc_Referencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(idoc_Referencia.Trim()) + "'")
            + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "'"
            + ", @ID_IncidenciaManifiesto = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_IncidenciaManifiesto.Trim()) + "'")
            + ", @ID_PersonaEntidad = null "
            + ", @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        // GeneraSet is called with no arguments, so what it returns can depend only on object
        // state such as the Sentencia assigned just above; the assignment must therefore stay
        // before this call.
        return GeneraSet();
    }
    public DataSet GuardaIncidenciaDocumento()
    {
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento "
            + " @Tipo = 2 "
            + ", @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "'"
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "'"
            + ", @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            + ", @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ", @Idoc_Observaciones = " + ((Idoc_Observaciones == null || Idoc_Observaciones.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(Idoc_Observaciones.Trim()) + "'")
            + ", @Idoc_Referencia = " + ((idoc_Referencia == null || idoc_Referencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(idoc_Referencia.Trim()) + "'")
            + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "'"
            + ", @ID_IncidenciaManifiesto = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_IncidenciaManifiesto.Trim()) + "'")
            + ", @ID_PersonaEntidad = null "
            + ", @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    } 
    public DataSet BorrarIncidenciaDocumento()
    {
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento "
            + " @Tipo = 3 "
            + ", @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "'"
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "'"
            + ", @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            + ", @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ", @Idoc_Observaciones = " + ((Idoc_Observaciones == null || Idoc_Observaciones.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(Idoc_Observaciones.Trim()) + "'")
            + ", @Idoc_Referencia = " + ((idoc_Referencia == null || idoc_Referencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(idoc_Referencia.Trim()) + "'")
            + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "'"
            + ", @ID_IncidenciaManifiesto = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_IncidenciaManifiesto.Trim()) + "'")
            + ", @ID_PersonaEntidad = null "
            + ", @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();

    }

    public DataSet DocufyIncidenciaDocumento()
    {
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento "
            + " @Tipo = 4 "
            + ", @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "'"
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "'"
            + ", @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            + ", @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ", @Idoc_Observaciones = " + ((Idoc_Observaciones == null || Idoc_Observaciones.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(Idoc_Observaciones.Trim()) + "'")
            + ", @Idoc_Referencia = " + ((idoc_Referencia == null || idoc_Referencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(idoc_Referencia.Trim()) + "'")
            + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "'"
            + ", @ID_IncidenciaManifiesto = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_IncidenciaManifiesto.Trim()) + "'")
            + ", @ID_PersonaEntidad = null "
            + ", @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    }

    public DataSet EntregaIncidenciaDocumento()
    {
        Sentencia = "EXEC sp_MELVIFEN_IncidenciaDocumento "
            + " @Tipo = 5 "
            + ", @ID_IncidenciaDocumento = '" + ID_IncidenciaDocumento.ToString().Trim() + "'"
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_Documento = '" + ID_Documento.ToString().Trim() + "'"
            + ", @ID_Estatus = '" + ID_Estatus.ToString().Trim() + "'"
            + ", @ID_PersonaUsuario = '" + ID_PersonaUsuario.ToString().Trim() + "'"
            + ", @Idoc_Observaciones = " + ((Idoc_Observaciones == null || Idoc_Observaciones.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(Idoc_Observaciones.Trim()) + "'")
            + ", @Idoc_Referencia = " + ((idoc_Referencia == null || idoc_Referencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(idoc_Referencia.Trim()) + "'")
            + ", @ID_DocumentoComportamiento = '" + ID_DocumentoComportamiento.ToString().Trim() + "'"
            + ", @ID_IncidenciaManifiesto = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_IncidenciaManifiesto.Trim()) + "'")
            + ", @ID_PersonaEntidad = null "
            + ", @ID_IncidenciaDocumentoAsociado = '" + ID_IncidenciaDocumentoAsociado.ToString().Trim() + "'";
        return GeneraSet();
    } 

   public DataSet GuardaIncidenciaDocumentoDocufy()
    {
        // Here the integer IDs go unquoted and become NULL when zero or negative:
        // ID_DocufyDocuments = 0 sends NULL, while 12 sends 12. Fecha_Digitalizacion is always
        // quoted and never NULL, so an empty value sends ''. A null value makes ToString throw
        // NullReferenceException before Sentencia is assigned. NumPages is text, sent quoted such
        // as '3' or as NULL when blank.
        Sentencia = "EXECute sp_MELVIFEN_IncidenciaDocumentoDocufy "
            + " @Tipo = 0 "
            + ", @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(ID_Incidencia.Trim()) + "'")
            + ", @ID_IncidenciaDocumento = " + (ID_IncidenciaDocumento <= 0 ? "NULL" : ID_IncidenciaDocumento.ToString())
            + ", @ID_DocufyDocuments = " + (ID_DocufyDocuments <= 0 ? "NULL" : ID_DocufyDocuments.ToString())
            + ", @IdocD_FechaDigitalizacion = '" + EscapaTexto(Fecha_Digitalizacion.ToString().Trim()) + "'"
            + ", @IdocD_Numpage = " + ((NumPages == null || NumPages.Trim().Length == 0) ? "NULL" : "'" + EscapaTexto(NumPages.Trim()) + "'")
            + ", @ID_Documento = " + (ID_Documento <= 0 ? "NULL" : ID_Documento.ToString());
            return GeneraSet();

    }

    /// <summary>
    /// Doubles every single quote, so a value like O'Neil becomes O''Neil and stays inside its
    /// quoted SQL literal. Null passes through as null, although the callers here pass only
    /// trimmed, non-null text.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    public int ID_IncidenciaDocumento { get; set; }
    public int ID_IncidenciaDocumentoAsociado { get; set; } 
    public String ID_Incidencia { get; set; }
    public String ID_IncidenciaManifiesto { get; set; }
    public Int32 ID_Documento { get; set; }
    public Int32 ID_DocumentoComportamiento { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_Estatus { get; set; }
    public String idoc_Referencia { get; set; }
    /// <summary>
    /// Reads and writes the base class's BaseDeDatos directly; no separate value is held in this
    /// class.
    /// </summary>
    public String BasedeDatos
    {
        get
        {
            return BaseDeDatos;
        }
        set
        {
            BaseDeDatos = value;
        }
    }
    public String Idoc_Observaciones { get; set; }
    public int  ID_DocufyDocuments { get; set; }
    public string Fecha_Digitalizacion { get; set; }
    public string NumPages { get; set; }
}
