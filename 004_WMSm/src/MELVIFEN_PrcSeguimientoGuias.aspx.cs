/*
 * Looks up one ticket and shows its details and tracking rows. The ticket id comes from the text
 * box, or from Session["ID_Incidencia"] on the first GET, and is prefixed with the account entity
 * when the user omits it. The matching first row fills the text boxes, and the whole result is
 * bound to the grid. A successful search saves the id back to session, so other pages that read
 * that key see it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wms_Classes;

namespace WMS_m
{
    public partial class MELVIFEN_PrcSeguimientoGuias : System.Web.UI.Page
    {
        DataSet ds = new DataSet();
        /// <summary>
        /// Searches automatically only on the first GET and only when a non-blank ticket id was
        /// left in session by another page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (Session["ID_Incidencia"] != null)
                {
                    if (Session["ID_Incidencia"].ToString().Trim().Length > 0)
                    {
                        txtID_Incidencia.Value = Session["ID_Incidencia"].ToString();
                        BuscaInformacionTicket();
                    }
                }
            }
        }


        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            BuscaInformacionTicket();
        }

        /// <summary>
        /// The local ds hides the class field, so each search works only with its own result.
        /// </summary>
        private void BuscaInformacionTicket()
        {
            DataSet ds = new DataSet();
            string lsIDIncidencia = "";
            clsFHL_Prc_Seguimiento oSeg = new clsFHL_Prc_Seguimiento();
            oSeg.BasedeDatos = Session["sBase"].ToString();

            //si el usuario puso su ID de cuenta y - en la referencia, dejamos su captura original
            if (txtID_Incidencia.Value.Trim().StartsWith(Session["sEntidad"].ToString() + "-", StringComparison.Ordinal))
            {
                // In this branch the text is kept as typed, without trimming.
                lsIDIncidencia = txtID_Incidencia.Value;
            }
            else//si no, agregamos ID de cuenta a la busqueda
            {
                // With sEntidad "12", an input of "345" becomes "12-345", while "12-345" is kept
                // as is. An empty input searches for "12-".
                lsIDIncidencia = Session["sEntidad"].ToString() + "-" + txtID_Incidencia.Value.Trim();
                //Devolvemos el valor para que el usuario sepa por que buscó
                txtID_Incidencia.Value = lsIDIncidencia;
            }

            oSeg.ID_Incidencia = lsIDIncidencia;
            ds = oSeg.ConsultaTicket();

            if (ds.Tables[0].Rows.Count > 0)
            {
                txtIdentificador.Text = ds.Tables[0].Rows[0]["inc_identificador"].ToString().Trim();
                txtContacto.Text = ds.Tables[0].Rows[0]["osa_contactoEntrega"].ToString().Trim();
                txtFechaEntrega.Text = ds.Tables[0].Rows[0]["osa_fechacompromisoinicio"].ToString().Trim();
                txtEntidad.Text = ds.Tables[0].Rows[0]["Ene_RazonSocial"].ToString().Trim();
                txtProcedimiento.Text = ds.Tables[0].Rows[0]["Pro_Nombre"].ToString().Trim();
                txtServicioDistribucion.Text = ds.Tables[0].Rows[0]["ServicioD"].ToString().Trim();
                txtDireccion.Text = ds.Tables[0].Rows[0]["Direccion"].ToString().Trim();

                grdSeguimiento.DataSource = ds;
                grdSeguimiento.DataBind();

                // Only a successful search updates the session key. A failed one leaves the
                // previous ticket id there.
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            else
            {
                // Every field and the grid are cleared, so no details from an earlier ticket
                // remain next to the error message.
                txtIdentificador.Text = "";
                txtContacto.Text = "";
                txtFechaEntrega.Text = "";
                txtEntidad.Text = "";
                txtServicioDistribucion.Text = "";
                txtProcedimiento.Text = "";
                txtDireccion.Text = "";

                grdSeguimiento.DataSource = null;
                grdSeguimiento.DataBind();

                clsMELVIFEN_Utils.muestraError(this, "No se encontro informacion del ticket proporcionado");
            }
        }

        /// <summary>
        /// Session["ID_Incidencia"] still holds the last ticket found here when the edit page
        /// loads.
        /// </summary>
        protected void imgOrdenDeSalida_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }
    }
}
