namespace WMS_m
{
    public partial class MELVIFEN_SeguimientoMaletas
    {
        protected global::System.Web.UI.WebControls.ImageButton imgOrdenDeSalida;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtID_Incidencia;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtMaleta;

        protected global::System.Web.UI.WebControls.DropDownList ddl_Maleta;

        protected global::System.Web.UI.WebControls.ImageButton btnBuscar;

        protected global::System.Web.UI.WebControls.Label lbl1;

        protected global::System.Web.UI.WebControls.TextBox txtIdentificador;

        protected global::System.Web.UI.WebControls.TextBox txtProcedimiento;

        protected global::System.Web.UI.WebControls.TextBox txtServicioDistribucion;

        protected global::System.Web.UI.WebControls.TextBox txtFechaEntrega;

        protected global::System.Web.UI.WebControls.TextBox txtEntidad;

        protected global::System.Web.UI.WebControls.TextBox txtContacto;

        protected global::System.Web.UI.WebControls.TextBox txtDireccion;

        protected global::System.Web.UI.WebControls.DataGrid grdSeguimiento;
    }
}
