/*
 * Lists output order headers in a grid and passes the chosen order to the header edit page through
 * Session["ID_Incidencia"]. The grid is filled on the first load and again on each search click.
 * Each fill uses the connection name in Session["sBase"], the user id in Session["ID_Persona"] and
 * the search textbox as the filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaCabEs : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                cargaGridOrdenSalida();
            }

        }


        /// <summary>
        /// Esta accion, carga el grid con las ordenes de Salida.
        /// </summary>
        private void cargaGridOrdenSalida()
        {
            int iValor;

            clsMELVIFEN_Prc_OrdenSalida_Mobil osOrdeSalida = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            // A non-numeric Session["ID_Persona"] leaves iValor at 0 after TryParse, so either
            // branch passes 0 in that case.
            osOrdeSalida.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iValor) ? iValor : iValor;
            osOrdeSalida.busquedaBus = txtBuscaOrdenSalida.Value.Trim();
            DataSet ds = osOrdeSalida.ConsultaOrdenesSalidaCab();
            grdOrdenSalida.DataSource = ds;
            grdOrdenSalida.DataBind();
        }

        protected void imgBuscaOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
            cargaGridOrdenSalida();
        }



        protected void imgOrdenSalida_Nueva_Click(object sender, ImageClickEventArgs e)
        {
            // Clears any order id left in session before moving to the edit page.
            Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }


        protected void imgOrdenSalida_Edita_Click(object sender, ImageClickEventArgs e)
        {
            // The hidden field's value becomes the order id the edit page reads from session.
            Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }
    }
}
