/*
 * Builds Execute statements for sp_MELVIFEN_ProductoValuado from the integer, decimal and database
 * properties, runs them through loData and returns dsPrdValuado after GetData. Option 0 serves two
 * lookups: one by product alone, and one by user, valuation, product and value type. Option 1
 * saves a valuation, and options 2 to 5 take no further arguments. BasedeDatos and the IDs a
 * method uses must be set before the call, and any ID left unset is sent as 0.
 */
using Microsoft.VisualBasic;
using System.Data;
using System.Runtime.Serialization.Json;

/// <summary>
/// Data access for product valuations; every call goes to sp_MELVIFEN_ProductoValuado, selected by
/// its first argument, and shares one DataSet field.
/// </summary>
public class clsMELVIFEN_ProductoValuado
{
    DataAccess loData = new DataAccess();

    int lI_ID_ProductoValuado;
    int lI_ID_TipoValor;
    int lI_ID_Producto;
    int lI_ID_Moneda;
    int lI_ID_PersonaUsuario;
    int lI_ID_ValorGrupo;
    int lI_ID_Entidad;
           
    string lSt_DataBase;

    decimal lst_Pval_Valor;

    /// <summary>
    /// The DataSet is created once with the object and passed by reference to every GetData call;
    /// all methods return this field.
    /// </summary>
    DataSet dsPrdValuado = new DataSet();

    public clsMELVIFEN_ProductoValuado()
    {
     
    }
  
    public System.Data.DataSet CargaProductoValuado()
    {
        loData.DataBase = BasedeDatos;
        // Only the product id is sent, quoted as text, with empty strings in the two positions
        // before it; ID_Producto 15 yields Execute sp_MELVIFEN_ProductoValuado 0,'','','15'.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 0,'','','" + ID_Producto.ToString()  + "'";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet ConsultaProductoValuado()
    {        
        loData.DataBase = BasedeDatos;
        // This call uses the same option 0 but passes the four leading IDs as numbers and pads
        // with four zeros. User 2, valuation 9, product 15 and type 1 give ... 0,2,9,15,1,0,0,0,0.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 0," + ID_PersonaUsuario.ToString()  + "," + ID_ProductoValuado.ToString()  + "," + ID_Producto.ToString()  + "," + ID_TipoValor.ToString()  + ",0,0,0,0 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet GuardaProductoValuado()
    {        
        // Argument order is option, user, valuation, product, value type, group, entity, currency,
        // value; all eight properties are read at call time.
        loData.DataBase = BasedeDatos;
        // Pval_Valor is turned into text with the invariant culture, so its decimal separator is
        // always a point.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 1," + ID_PersonaUsuario.ToString()  + "," + ID_ProductoValuado.ToString()  + "," + ID_Producto.ToString()  + "," + ID_TipoValor.ToString(  )+ "," + ID_ValorGrupo.ToString()  + "," + ID_Entidad.ToString()  + "," + ID_Moneda.ToString()  + "," + Pval_Valor.ToString(System.Globalization.CultureInfo.InvariantCulture)  + " ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet CargaGrupo()
    {        
        loData.DataBase = BasedeDatos;
        // Options 2 to 5, used here and in TipoValor, GrupoTipo and Moneda, carry no arguments, so
        // only BasedeDatos needs to be set first.
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 2 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet TipoValor()
    {        
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 3 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet GrupoTipo()
    {       
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 4 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public System.Data.DataSet Moneda()
    {
        loData.DataBase = BasedeDatos;
        loData.Sentencia = "Execute sp_MELVIFEN_ProductoValuado 5 ";
        loData.GetData(ref dsPrdValuado);
        return dsPrdValuado;
    }

    public int ID_ProductoValuado {
        set { lI_ID_ProductoValuado = value; }
        get { return lI_ID_ProductoValuado; }
    }//-

    public int ID_TipoValor
    {
        set { lI_ID_TipoValor = value; }
        get { return lI_ID_TipoValor; }
    }//-


    public int ID_ValorGrupo
    {
        set { lI_ID_ValorGrupo = value; }
        get { return lI_ID_ValorGrupo; }
    }//-

    public int ID_Entidad
    {
        set { lI_ID_Entidad = value; }
        get { return lI_ID_Entidad; }
    }//-

    public int ID_Producto
    {
        set { lI_ID_Producto = value; }
        get { return lI_ID_Producto; }
    }//-

    public int ID_Moneda
    {
        set { lI_ID_Moneda = value; }
        get { return lI_ID_Moneda; }
    }//-

    public int ID_PersonaUsuario
    {
        set { lI_ID_PersonaUsuario = value; }
        get { return lI_ID_PersonaUsuario; }
    }//--

    public decimal Pval_Valor
    {
        set { lst_Pval_Valor = value; }
        get { return lst_Pval_Valor; }
    }//--

    public string BasedeDatos
    {
        set { lSt_DataBase = value; }
        get { return lSt_DataBase; }
    }//--
}
