namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaCabEs
    {
        protected global::System.Web.UI.WebControls.ImageButton imgOrdenSalida_Nueva;

        protected global::System.Web.UI.WebControls.ImageButton imgOrdenSalida_Edita;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBuscaOrdenSalida;

        protected global::System.Web.UI.WebControls.ImageButton imgBuscaOrdenSalida;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_Incidencia;

        protected global::System.Web.UI.WebControls.DataGrid grdOrdenSalida;
    }
}
