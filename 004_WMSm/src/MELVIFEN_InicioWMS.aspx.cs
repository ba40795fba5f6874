/*
 * Lists outbound order headers for the signed-in user and sends the user on to other pages. On the
 * first load and on each search click, cargaGridOrdenSalida reads the account base, person and
 * role from session, queries headers filtered by the search box, and binds them to the grid. Three
 * of the navigation buttons copy the hidden ticket id into Session["ID_Incidencia"] before
 * redirecting, and MELVIFEN_PrcSeguimientoGuias reads that key on its first load. The report
 * button stores a query, a template and a file name in session, then has the browser open
 * MELVIFEN_Prc_GeneraExcel.aspx in a popup.
 */
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wms_Classes;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMS : System.Web.UI.Page
    {
        /// <summary>
        /// The log category is set to page load on every request. The grid is filled only on the
        /// first GET, and postbacks refill it only through the search button.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            clsFHL_Bitacora_Base.TipoProcesoActual = clsFHL_Bitacora_Base.TipoProceso.pagesLoad;
            if (!IsPostBack)
            {
                cargaGridOrdenSalida();
            }
        }

        /// <summary>
        /// A blank hidden field leaves any earlier Session["ID_Incidencia"] in place, so the next
        /// page sees the last ticket stored, not an empty one.
        /// </summary>
        protected void imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (txtID_Incidencia.Value.Trim() != "")
            {
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        protected void imgMELVIFEN_Prc_OrdenSalidaCabEs_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
        }

        /// <summary>
        /// Needs the session keys sBase, ID_Persona and sRol. A missing key throws here, before the
        /// try block, so the error is not caught in this method.
        /// </summary>
        private void cargaGridOrdenSalida()
        {
            int _i;

            clsMELVIFEN_Prc_OrdenSalida_Mobil oData = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());
            // TryParse sets _i to 0 when parsing fails, so "abc" becomes 0 and "15" becomes 15.
            // Both branches of the conditional yield the same _i.
            oData.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out _i) ? _i : _i;
            oData.ID_Roll = int.TryParse(Session["sRol"].ToString(), out _i) ? _i : _i;
            oData.busquedaBus = txtBuscaOrdenSalida.Value.Trim();

            DataSet ds = oData.ConsultaOrdenesSalidaCab();

            grdOrdenSalida.DataSource = ds;
            grdOrdenSalida.DataBind();

            try
            {
                // Putting the header row in a thead section and adding data-* attributes to its
                // cells is for client-side use. A null HeaderRow, for example after an empty
                // result, or fewer than eight columns throws, and the empty catch lets the grid
                // render without them.
                grdOrdenSalida.HeaderRow.TableSection = TableRowSection.TableHeader;
                TableCellCollection cel = grdOrdenSalida.HeaderRow.Cells;

                cel[0].Attributes.Add("data-toggle", "true");
                cel[0].Attributes.Add("data-class", "expand");

                cel[1].Attributes.Add("data-class", "expand");
                cel[2].Attributes.Add("data-hide", "phone");
                cel[3].Attributes.Add("data-class", "expand");
                cel[4].Attributes.Add("data-hide", "phone,tablet");
                cel[5].Attributes.Add("data-hide", "phone");
                cel[6].Attributes.Add("data-class", "expand");
                cel[7].Attributes.Add("data-hide", "phone,tablet");

            }
            catch
            {

            }

        }

        protected void imgBuscaOrdenSalida_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            cargaGridOrdenSalida();
        }

        protected void imgMELVIFEN_PrcSeguimientoGuias_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (txtID_Incidencia.Value.Trim() != "")
            {
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            Response.Redirect("MELVIFEN_PrcSeguimientoGuias.aspx");
        }

        protected void imgMELVIFEN_PrcSeguimientoMaletas_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (txtID_Incidencia.Value.Trim() != "")
            {
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            Response.Redirect("MELVIFEN_SeguimientoMaletas.aspx");
        }


        /// <summary>
        /// The template is opened before the popup is requested. If the file under
        /// informes\&lt;sBase&gt;\MELVIFEN_Rpt_Caducidades.xls cannot be opened, the exception
        /// skips GeneraRptExcel and muestraError shows its message.
        /// </summary>
        protected void imgPrdCaducidad_Click(object sender, EventArgs e)
        {
            try
            {
                clsMELVIFEN_Prc_OrdenSalida_Mobil Cls = new clsMELVIFEN_Prc_OrdenSalida_Mobil(HttpContext.Current.Session["sBase"].ToString());
                DataAccess oData = new DataAccess();

                string lsSentencia = "EXEC sp_MELVIFEN_Rpt_CaducidadProductos";

                oData.DataBase = "FH_BOSTON";

                string lsRutaArchivo = Server.MapPath("") + "\\informes\\" + Session["sBase"].ToString();
                string lsPlantilla = "MELVIFEN_Rpt_Caducidades.xls";

                XlsFile oFile = new XlsFile(true);
                oFile.Open(lsRutaArchivo + "\\" + lsPlantilla);

                // The template name is passed without its .xls extension, with DIS as the output
                // file name.
                GeneraRptExcel(lsSentencia, "MELVIFEN_Rpt_Caducidades", "DIS");
            }
            catch(Exception err)
            {
                clsMELVIFEN_Utils.muestraError(this, err.Message);
            }
        }

        /// <summary>
        /// Session.Add replaces any value already under the same key, so each call overwrites the
        /// previous report's settings. All four keys are written before the startup script is
        /// registered, and that script opens the Excel page in a 10x10 window once the response
        /// reaches the browser.
        /// </summary>
        private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string NombreArchivo)
        {
            HttpContext.Current.Session.Add("XlsSentencia", lsSentencia);
            HttpContext.Current.Session.Add("XlsPlantilla", lsPlantilla);
            HttpContext.Current.Session.Add("XlsNomArchivo", NombreArchivo);
            HttpContext.Current.Session.Add("XlsBase", "");

            StringBuilder SB = new StringBuilder();

            SB.Append("<script language='javascript'>");
            SB.Append("window.open('MELVIFEN_Prc_GeneraExcel.aspx','Impresion','width=10,height=10,scrollbars=NO,left=250,top=350,Location=NO,Menubar=NO,Status=NO,Toolbar=NO')");
            SB.Append("</script>");

            ScriptManager.RegisterStartupScript(this, this.GetType(), "ajax", SB.ToString(), false);
        }

        protected void imgMELVIFEN_PrcConfirmaRecoleccion_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_PrcConfirmaRecoleccion.aspx");
        }
    }
}
