/*
 * Reads and saves product catalog data through stored procedures and one plain query, using the
 * clsFHL_ClaseBase pattern of setting Sentencia, adding parameters with ParamAdd and calling
 * GeneraSet. The public properties hold the product fields, and each method sends only the ones
 * its procedure takes, most by a parameter name that matches a property name. Where the names
 * differ, or the value comes from an argument or a constant, the value is passed explicitly.
 * GuardaProducto sends the full record, while the other methods send a few filters.
 */
using System;
using System.Data;

/// <summary>
/// Summary description for clsFHL_Cat_Producto
/// </summary>
public class clsFHL_Cat_Producto : clsFHL_ClaseBase
{
    public int ID_Producto { get; set; }
    public int ID_ProductoFamilia { get; set; }
    public int ID_Fabricante { get; set; }
    public string ID_Pais { get; set; }
    public int ID_ProductoTipo { get; set; }
    public int ID_ProductoNegocio { get; set; }
    public int ID_Marca { get; set; }
    public int ID_UnidadMedida { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_EntidadNegocio { get; set; }
    public int ID_EntidadNegocioDireccion { get; set; }
    public int ID_Prd_Presentacion { get; set; }
    public int ID_ProductoComportamiento { get; set; }
    public string Prd_ClaveProducto { get; set; }
    public string Prd_ClaveProducto2 { get; set; }
    public string Prd_Descripcion { get; set; }
    public decimal Prd_ContenidoPorUnidad { get; set; }
    public string Prd_Color { get; set; }
    public decimal Prd_PesoNeto { get; set; }
    public decimal Prd_PesoBruto { get; set; }
    public string Prd_Coleccion { get; set; }
    public string Prd_SubColeccion { get; set; }
    public string Prd_Grupo { get; set; }
    public string Prd_SubGrupo { get; set; }
    public string Prd_Temporada { get; set; }
    public string Prd_Modelo { get; set; }
    public string Prd_Alto { get; set; }
    public string Prd_Largo { get; set; }
    public string Prd_Ancho { get; set; }
    public decimal Prd_ContenidoPorPallet { get; set; }
    public string Prd_UPC { get; set; }
    public string Prd_UPCUnidad { get; set; }
    public decimal Prd_ContenidoPorCaja { get; set; }
    public decimal Prd_CostoUnitario { get; set; }
    public int ID_MaterialPeligroso { get; set; }
    public DateTime Prd_Festringegistro { get; set; }
    public string Tipo { get; set; }

    public string BasedeDatos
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

    public string id_incidencia { get; set; }
    public int Prd_ExistenciaMaxima { get; set; }
    public int Prd_ExistenciaMinima { get; set; }
    public int Prd_CantidadMaximaLote { get; set; }
    public string Opt_Clave { get; set; }
    public int ID_ProductoFamiliaConsultaDetalle { get; set; }
    public int ID_ProcedimientoDistribucion { get; set; }

    public clsFHL_Cat_Producto() 
        : this("")
    {
     
    }
    public clsFHL_Cat_Producto(string _BaseDeDatos)
        : base(_BaseDeDatos)
    {
     
    }

    public DataSet BuscaProducto()
    {
        // Null is normalized to an empty string before it goes out as @ticket. The property keeps
        // the new value after the call.
        if (id_incidencia == null)
            id_incidencia = "";

        // A value such as "  " trims to empty and is replaced by "0". The replacement stays on the
        // instance, so it is also what a later CargaProducto or GuardaProducto call sends as
        // @OptWeb.
        if (Tipo == null || Tipo.Trim() == "")
            Tipo = "0";

        Sentencia = "EXEC sp_FHL_ConsultaProducto ";
        ParamAdd("@Prd_ClaveProducto");
        ParamAdd("@Tipo", Tipo);
        ParamAdd("@ticket", id_incidencia);
        ParamAdd("@ID_ProductoNegocio");

        return  GeneraSet();
    }
    public DataSet CargaProductoCab()
    {
        Sentencia = "EXEC sp_FHL_ProductoCab ";
        ParamAdd("@Prd_ClaveProducto");
        ParamAdd("@Prd_Descripcion");

        return GeneraSet();
   }

    public DataSet MuestraSuministros(int Opcion)
    {
        Sentencia = "EXEC sp_FHL_MuestraSuministros ";
        // The option comes from the argument and the search text comes from Prd_ClaveProducto,
        // because neither parameter name matches a property.
        ParamAdd("@Opcion", Opcion);
        ParamAdd("@Busqueda", Prd_ClaveProducto);

        return GeneraSet();
    }

    public DataSet CargaProducto()
    {
        // Shares its procedure with GuardaProducto; here only @OptWeb and @ID_Producto are sent.
        Sentencia = "EXEC sp_FHL_Producto ";
        ParamAdd("@OptWeb", Tipo);
        ParamAdd("@ID_Producto");
        
        return GeneraSet();
    }

    public DataSet Producto_Disponible()
    {
        Sentencia = "EXEC sp_FHL_Producto_Disponible ";
        ParamAdd("@Prd_ClaveProducto");
        ParamAdd("@ID_ProductoFamiliaConsultaDetalle");
        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_ProcedimientoDistribucion");
        ParamAdd("@ID_EntidadNegocio");
        ParamAdd("@ID_EntidadNegocioDireccion");

        return GeneraSet();
    }



    public DataSet CargaComboProducto()
    {
        // Calls the same procedure as CargaProductoCab, but the batch first sets ARITHABORT ON. It
        // also adds the family filter and sends a fixed @Tipo of 1 instead of the Tipo property.
        Sentencia = "SET ARITHABORT ON;EXEC sp_FHL_ProductoCab ";
        ParamAdd("@Prd_ClaveProducto");
        ParamAdd("@Prd_Descripcion");
        ParamAdd("@ID_ProductoFamilia");
        ParamAdd("@Tipo", 1);
        
        return GeneraSet();
    }

    public DataSet GuardaProducto()
    {
        Sentencia = "EXEC sp_FHL_Producto ";
        ParamAdd("@OptWeb", Tipo);
        ParamAdd("@ID_Producto");
        ParamAdd("@ID_ProductoFamilia");
        ParamAdd("@ID_Fabricante");
        ParamAdd("@ID_Pais");
        ParamAdd("@ID_ProductoTipo");
        ParamAdd("@ID_Marca");
        ParamAdd("@ID_UnidadMedida");
        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_EntidadNegocio");
        // The property name differs from the parameter name, so the value is passed explicitly, as
        // with the two stock limits below.
        ParamAdd("@ID_ProductoPresentacion", ID_Prd_Presentacion);
        ParamAdd("@Prd_ClaveProducto");
        ParamAdd("@Prd_ClaveProducto2");
        ParamAdd("@Prd_Descripcion");
        ParamAdd("@Prd_ContenidoPorUnidad");
        ParamAdd("@Prd_Color");
        ParamAdd("@Prd_PesoNeto");
        ParamAdd("@Prd_PesoBruto");
        ParamAdd("@Prd_Coleccion");
        ParamAdd("@Prd_SubColeccion");
        ParamAdd("@Prd_Grupo");
        ParamAdd("@Prd_SubGrupo");
        ParamAdd("@Prd_Temporada");
        ParamAdd("@Prd_Modelo");
        ParamAdd("@Prd_Alto");
        ParamAdd("@Prd_Largo");
        ParamAdd("@Prd_Ancho");
        ParamAdd("@Prd_ContenidoPorPallet");
        ParamAdd("@Prd_UPC");
        ParamAdd("@ID_ProductoComportamiento");
        ParamAdd("@Prd_UPCUnidad");
        ParamAdd("@Prd_ContenidoPorCaja");
        ParamAdd("@Prd_CostoUnitario");
        ParamAdd("@ID_MaterialPeligroso");
        ParamAdd("@Prd_CantidadMaximaLote");
        ParamAdd("@ExistenciaMinima", Prd_ExistenciaMinima);
        ParamAdd("@ExistenciaMaxima", Prd_ExistenciaMaxima);
        // @ID_ProductoNegocio is sent only when the value is positive; with 0 or a negative value
        // the call leaves the parameter out.
        if (ID_ProductoNegocio > 0)
            ParamAdd("@ID_ProductoNegocio");
        
        return GeneraSet();
    }

    public DataSet CargaColeccion()
    {
        // Returns one row per grouped collection value, with trailing spaces removed and sorted by
        // the trimmed text; the query takes no parameters.
        Sentencia = "SELECT RTRIM(Prd_Coleccion)Prd_Coleccion FROM FHL_Producto GROUP BY Prd_Coleccion ORDER BY RTRIM(Prd_Coleccion)";
        return GeneraSet();
    }
 

    public DataSet CargaComponentesTarima()
    {
        Sentencia = "EXEC sp_FHL_ProductoTarima ";
        ParamAdd("@Opt_Clave");
        return GeneraSet();
    }


}
