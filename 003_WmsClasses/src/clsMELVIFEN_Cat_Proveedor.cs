/*
 * Queries suppliers through a type derived from clsMELVIFEN_Cat_Persona, along two separate paths.
 * CargaRSProveedor uses its own DataAccess and BasedeDatos. ConsultaProveedor uses the inherited
 * Sentencia, BaseDeDatos and GeneraSet, taking the database from the "sBase" session entry.
 */
using System;
using System.Data;

public class clsMELVIFEN_Cat_Proveedor : clsMELVIFEN_Cat_Persona
{

    DataSet ldsProveedor;
    clsMELVIFEN_Cat_Persona lProv;

    DataAccess loData = new DataAccess();
    public clsMELVIFEN_Cat_Proveedor()
    {
    }

    public DataSet CargaRSProveedor()
    {
        lProv = new clsMELVIFEN_Cat_Proveedor();
        ldsProveedor = new DataSet();

        // ID_Persona is sent as a quoted string, and a null Per_RazonSocial goes as ''.
        loData.Sentencia = "Execute sp_MELVIFEN_ConsultaPersona @ID_Persona = '" + this.ID_Persona.ToString() + "'," +
                                                          "@RazonSocial = '" + (Per_RazonSocial ?? "").Replace("'", "''") + "'," +
                                                          "@Sistemas = " + this.ID_PersonaUsuario.ToString();
       
        loData.DataBase = BasedeDatos;
        loData.GetData(ref ldsProveedor);

        return ldsProveedor;
    }

    public DataSet ConsultaProveedor() 
    {
        this.BaseDeDatos = System.Web.HttpContext.Current.Session["sBase"].ToString();
        // The parameter list is built with inherited helpers; the text values pass true and the
        // numeric id and status pass false.
        this.Sentencia = RemoverUltimaComa("Execute sp_MELVIFEN_Proveedor " + validarParametro("@ID_Persona", ID_Persona.ToString(), false) +
                                                                         validarParametro("@RazonSocial", Per_RazonSocial, true) +
                                                                         validarParametro("@NombreCompleto", Per_Nombre, true) +
                                                                         validarParametro("@Clave", Per_NumeroEmpleado, true) +
                                                                         validarParametro("@ID_Estatus",ID_Estatus.ToString(),false));
        return GeneraSet();
    }
}
