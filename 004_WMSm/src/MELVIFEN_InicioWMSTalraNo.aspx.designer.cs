namespace WMS_m
{
    public partial class MELVIFEN_InicioWMSTalraNo
    {
        protected global::System.Web.UI.WebControls.ImageButton imgMELVIFEN_Prc_OrdenSalidaCabEditEs;

        protected global::System.Web.UI.WebControls.ImageButton imgMELVIFEN_PrcSeguimiento;

        protected global::System.Web.UI.WebControls.ImageButton imgMELVIFEN_PrcSeguimientoMaletas;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBuscaOrdenSalida;

        protected global::System.Web.UI.WebControls.ImageButton imgBuscaOrdenSalida;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtID_Incidencia;

        protected global::System.Web.UI.WebControls.GridView grdOrdenSalida;
    }
}
