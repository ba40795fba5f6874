/*
 * Each method writes a statement string into Sentencia and then returns what GeneraSet returns, or
 * the bool from ExecConResultadoStd for the kit-family link. Property values are written straight
 * into the SQL text. ID_ProductoKitPadre is sent only by ProductoKit_ProductoKitFamilia.
 */
using System;
using System.Data;

/// <summary>
/// Kit and kit component queries, run through the Sentencia and GeneraSet members of
/// clsFHL_ClaseBase.
/// </summary>
public class clsMELVIFEN_Cat_ProductoKit : clsFHL_ClaseBase
{

    int lI_ID_ProductoKit;
    int lI_ID_ProductoComponente;
    float lFl_Prk_Cantidad;
    int lI_TipoBusqueda;
    int lI_ID_PersonaUsuario;
    string lSt_Prd_ClaveProducto;

    public clsMELVIFEN_Cat_ProductoKit()
    {
    }

    public DataSet CargaProductoComponente() 
    {
        // Prd_ClaveProducto has no default, so it must be set before this call or its ToString
        // throws NullReferenceException. Quotes in it are doubled so they stay inside the literal.
        Sentencia = "EXECUTE sp_MELVIFEN_ProductoComponente @ID_ProductoKit = " + ID_ProductoKit.ToString().Trim() +
                                                    ",@ID_ProductoComponente = "+ ID_ProductoComponente.ToString().Trim() +
                                                    ",@Prd_ClaveProducto = '"+ Prd_ClaveProducto.ToString().Trim().Replace("'", "''") +
                                                    "',@ID_PersonaUsuario = "+ ID_PersonaUsuario.ToString().Trim() +
                                                    ",@TipoBusqueda = "+ TipoBusqueda.ToString().Trim();    

       
        return GeneraSet();
    }

    public DataSet ProductoKit()
    {

        // Positional order is kit, component, quantity, user, search type; the float quantity is
        // written as text using the invariant culture.
        Sentencia = "sp_MELVIFEN_ProductoKit " + ID_ProductoKit.ToString().Trim() + "," +
                                            ID_ProductoComponente.ToString().Trim() + "," +
                                            Prk_Cantidad.ToString(System.Globalization.CultureInfo.InvariantCulture).Trim() + "," +
                                            ID_PersonaUsuario.ToString().Trim() + "," +
                                            TipoBusqueda.ToString().Trim();
        return GeneraSet();

    }

    public DataSet CargaDatos()
    {
        // Takes no arguments, so none of the properties affect the result.
        Sentencia = "EXEC sp_MELVIFEN_ProductoKitConsulta ";
        return GeneraSet();
    }

    public bool ProductoKit_ProductoKitFamilia()
    {
        // ID_ProductoKit goes to the @ID_ProductoKitComponente parameter, and any of the three
        // values at 0 or below is sent as NULL. Example: kit 7, parent 0 and user 3 give
        // @ID_ProductoKitComponente = 7,@ID_ProductoKitPadre = NULL,@ID_PersonaUsuario = 3.
        Sentencia = "EXEC sp_MELVIFEN_ProductoKit_ProductoKitFamilia @ID_ProductoKitComponente = " + (ID_ProductoKit <= 0 ? "NULL" : ID_ProductoKit.ToString()) +
                                                                ",@ID_ProductoKitPadre = " + (ID_ProductoKitPadre <= 0 ? "NULL" : ID_ProductoKitPadre.ToString()) +
                                                                ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString());
        return ExecConResultadoStd();
    }
    #region *** Propiedades ***
    public int ID_ProductoKit
    {
        get { return lI_ID_ProductoKit; }
        set { lI_ID_ProductoKit = value; }
    }
    public int ID_ProductoComponente
    {
        get { return lI_ID_ProductoComponente; }
        set { lI_ID_ProductoComponente = value; }
    }
    public float Prk_Cantidad
    {
        get { return lFl_Prk_Cantidad; }
        set { lFl_Prk_Cantidad = value; }
    }
    public int TipoBusqueda
    {
        get { return lI_TipoBusqueda; }
        set { lI_TipoBusqueda = value; }
    }
    public int ID_PersonaUsuario
    {
        get { return lI_ID_PersonaUsuario; }
        set { lI_ID_PersonaUsuario = value; }
    }
    public string Prd_ClaveProducto
    {
        get { return lSt_Prd_ClaveProducto; }
        set { lSt_Prd_ClaveProducto = value; }
    }

    /// <summary>
    /// Forwards to the inherited BaseDeDatos, so both names read and write the same value.
    /// </summary>
    public string BasedeDatos
    {
        get { return BaseDeDatos; }
        set { BaseDeDatos = value; }
    }
    public int ID_ProductoKitPadre { get; set; }
    #endregion
}
