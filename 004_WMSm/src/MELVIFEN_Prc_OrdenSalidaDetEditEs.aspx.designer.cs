namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaDetEditEs
    {
        protected global::System.Web.UI.WebControls.ImageButton imgOrdenSalida;

        protected global::System.Web.UI.WebControls.ImageButton imgOrdenSalida_Nueva;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtID_Incidencia;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsa_Referencia;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_OrdenSalidaDetalle;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBuscaProducto;

        protected global::System.Web.UI.WebControls.ImageButton imgBuscaProducto;

        protected global::System.Web.UI.WebControls.DropDownList ddl_ID_Producto;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOsd_Cantidad;

        protected global::System.Web.UI.WebControls.ImageButton imgGuardar;

        protected global::System.Web.UI.WebControls.DataGrid grdOrdenSalidaDetalle;
    }
}
