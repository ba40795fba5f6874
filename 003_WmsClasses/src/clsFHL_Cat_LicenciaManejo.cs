/*
 * Reads and saves rows through sp_FHL_LicenciaManejo, where @tipo picks the operation: 0 in
 * CargaLicencia, 1 in GuardaLicencia and 2 in CargaComboLicencia. The query and the save send the
 * same six fields taken from the properties, so a caller sets ids, status, key, description and
 * BasedeDatos, then calls one method. Each result lands in the shared dsLicencia field.
 */
using System;
using System.Data;

public class clsFHL_Cat_LicenciaManejo
{
    /// <summary>
    /// Has no initializer, so it is null until BasedeDatos is set.
    /// </summary>
    string lSt_DataBase;
    private DataAccess loData = new DataAccess();

    int lI_ID_Estatus = 0;
    int lI_ID_PersonaUsuario = 0;
    int lI_ID_LicenciaManejo = 0;
    int lI_ID_LicenciaManejoTipo = 0;
    string lSt_Lic_Descripcion = "";
    string lSt_Lic_Clave = "";
    DataSet dsLicencia = new DataSet();

    public clsFHL_Cat_LicenciaManejo(){}

    public DataSet CargaLicencia()
    {
        loData.DataBase = BasedeDatos;
        // The four numeric fields default to 0 and are always sent. The two text fields are
        // trimmed and quote-escaped, so Lic_Clave " A" is sent as 'A'. Setting either text field
        // to null makes the ToString call throw.
        loData.Sentencia = "EXECUTE sp_FHL_LicenciaManejo @tipo = 0 , @ID_LicenciaManejo  = " + ID_LicenciaManejo.ToString().Trim() +
                                                            ", @ID_LicenciaManejoTipo   = " + ID_LicenciaManejoTipo.ToString().Trim() +
                                                            ", @ID_PersonaUsuario   = " + ID_PersonaUsuario.ToString().Trim() +
                                                            ", @ID_Estatus  = " + ID_Estatus.ToString().Trim() +
                                                            ", @Lic_Clave  = '" + EscapaTexto(Lic_Clave.ToString().Trim()) +
                                                            "', @Lic_Descripcion = '" + EscapaTexto(Lic_Descripcion.ToString().Trim()) + "'";
        loData.GetData(ref dsLicencia);
        return dsLicencia;
    }

    public DataSet GuardaLicencia()
    {
        loData.DataBase = BasedeDatos;
        // Same parameter list as CargaLicencia but with @tipo = 1. The class makes no
        // insert/update choice itself; ID_LicenciaManejo is sent as set, 0 by default.
        loData.Sentencia = "EXECUTE sp_FHL_LicenciaManejo @tipo = 1 , @ID_LicenciaManejo  = " + ID_LicenciaManejo.ToString().Trim() +
                                                            ", @ID_LicenciaManejoTipo   = " + ID_LicenciaManejoTipo.ToString().Trim() +
                                                            ", @ID_PersonaUsuario   = " + ID_PersonaUsuario.ToString().Trim() +
                                                            ", @ID_Estatus  = " + ID_Estatus.ToString().Trim() +
                                                            ", @Lic_Clave  = '" + EscapaTexto(Lic_Clave.ToString().Trim())
                                                            + "', @Lic_Descripcion = '" + EscapaTexto(Lic_Descripcion.ToString().Trim()) + "'";
        loData.GetData(ref dsLicencia);
        return dsLicencia;
    }

    public DataSet CargaComboLicencia()
    {
        loData.DataBase = BasedeDatos;
        // Sends only @tipo = 2, so none of the properties affect this list.
        loData.Sentencia = "EXECUTE sp_FHL_LicenciaManejo @tipo = 2 ";
        loData.GetData(ref dsLicencia);
        return dsLicencia;
    }

    /// <summary>
    /// Doubles single quotes so text stays inside its SQL literal; null becomes "".
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    public int ID_LicenciaManejo
    {
        get { return lI_ID_LicenciaManejo; }
        set { lI_ID_LicenciaManejo = value; }
    }
    public int ID_LicenciaManejoTipo
    {
        get { return lI_ID_LicenciaManejoTipo; }
        set { lI_ID_LicenciaManejoTipo = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public int ID_Estatus
    {
        get { return lI_ID_Estatus; }
        set { lI_ID_Estatus = value; }
    }
    public string Lic_Clave
    {
        get { return lSt_Lic_Clave; }
        set { lSt_Lic_Clave = value; }
    }
    public string Lic_Descripcion
    {
        get { return lSt_Lic_Descripcion; }
        set { lSt_Lic_Descripcion = value; }
    }
    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }
}
