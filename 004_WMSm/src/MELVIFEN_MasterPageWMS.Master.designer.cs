namespace WMS_m
{
    public partial class MELVIFEN_MasterPageWMS
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;

        protected global::System.Web.UI.HtmlControls.HtmlForm formMaster;

        protected global::System.Web.UI.WebControls.ImageButton imgCerrarSesion;

        protected global::System.Web.UI.WebControls.ImageButton imgMELVIFEN_InicioWMS;

        protected global::System.Web.UI.WebControls.ImageButton imgMELVIFEN_Prc_OrdenSalidaCabEs;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
