/*
 * Queries certificate types through sp_MELVIFEN_ConsultaCertificadosTipo. CargaCertificado takes a
 * filter instance and turns its ID and description into named arguments, sending NULL for any
 * unset value. With a null filter the procedure is called with no arguments. The database always
 * comes from this instance's BasedeDatos, not from the filter's.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_CertificadoTipo
{
    #region Construdutores
    DataAccess loData = new DataAccess();
    #endregion

    #region Métodos
    DataSet dsCertificado = new DataSet();


    #endregion
    #region "Construdctores"
    public clsMELVIFEN_Cat_CertificadoTipo() { }
    #endregion
    #region "Métodos Públicos"
    public DataSet CargaCertificado(clsMELVIFEN_Cat_CertificadoTipo c)
    {
        loData.DataBase = this.BasedeDatos;
        if (c != null)
        {

            // An ID that is null or 0 or less becomes NULL, as does a null or empty description.
            // For example, ID 3 with no description gives @ID_CertificadoTipo = 3,@Crt_Descripcion
            // = NULL.
            loData.Sentencia = string.Format("sp_MELVIFEN_ConsultaCertificadosTipo @ID_CertificadoTipo = {0},@Crt_Descripcion = {1}",
                ((c.ID_Certificado ?? 0) > 0) ? c.ID_Certificado.ToString() : "NULL",
                !string.IsNullOrEmpty(c.Descripcion) ? "'" + c.Descripcion.Trim().Replace("'", "''") + "'" : "NULL");

            

        }
        else
            loData.Sentencia = "sp_MELVIFEN_ConsultaCertificadosTipo " ;
        

        loData.GetData(ref dsCertificado);
        return dsCertificado;

    }
    #endregion

    #region Propiedades
    /// <summary>  
    /// Propiedad que obtiene o asigna el valor del campo "ID_Certificado".  
    /// </summary> 
    public int? ID_Certificado { get; set; }
        
    /// <summary>  
    /// Propiedad que obtiene o asigna el valor del campo "Descripcion".  
    /// </summary> 
    public string Descripcion { get; set; }
    public string BasedeDatos { get; set; }
    private string StringConnection { get; set; }
    #endregion
}
