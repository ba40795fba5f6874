namespace WMS_m
{
    public partial class MELVIFEN_PrcConfirmaRecoleccion
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_Roll;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtID_Incidencia;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_Referencia;

        protected global::System.Web.UI.WebControls.DropDownList ddl_ID_EntidadNegocioClienteOrigen;

        protected global::System.Web.UI.WebControls.DropDownList ddl_ID_EntidadNegocioDireccionOrigen;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtContacto;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtRazonSocial;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_ContactoEntrega;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEnd_Calle_;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_Area;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_AreaContacto;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Text1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_FechaCompromisoInicio;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFecha;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_FechaCompromisoTermino;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Text2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Text3;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Label3;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Label4;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Label5;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Label6;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtEnd_Calle;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEnd_CP;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEnd_Contacto;

        protected global::System.Web.UI.WebControls.ImageButton imgGuardaEntidadNegocioDireccion;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCantidadEdita;

        protected global::System.Web.UI.WebControls.ImageButton imgEditaPartida;

        protected global::System.Web.UI.WebControls.ImageButton imgDetalleDeProductoKit;

        protected global::System.Web.UI.WebControls.ImageButton imgProductoElimina;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFiltro;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_Producto_Seleccionado;

        protected global::System.Web.UI.WebControls.DataGrid grdDetalleMasivo;

        protected global::System.Web.UI.WebControls.DataGrid grdDetalleKit;

        protected global::System.Web.UI.WebControls.ImageButton imgGuardaDetalleMasivo;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_ProductoFamiliaConsultaDetalle;

        protected global::System.Web.UI.WebControls.ImageButton imgBuscaProducto_ConDetalleKit;

        protected global::System.Web.UI.WebControls.DataGrid grdDisponibleValida;

        protected global::System.Web.UI.WebControls.ImageButton imgEnviarConDisponibleParcial;

        protected global::System.Web.UI.WebControls.DataGrid grdFavorito;

        protected global::System.Web.UI.WebControls.ImageButton imgGuardaFavorito;
    }
}
