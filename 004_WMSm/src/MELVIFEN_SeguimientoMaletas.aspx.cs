/*
 * Looks up a delivery ticket for a chosen suitcase product and shows its header fields and
 * tracking rows. On the first load the suitcase dropdown is bound before anything else, because
 * every lookup reads its selected value. A search click or a dropdown change repeats the lookup.
 * An order id left in Session["ID_Incidencia"] is prefilled and searched on the first load, and a
 * successful lookup stores the id back there. Lookups go through clsFHL_Prc_Seguimiento, using the
 * connection name from Session["sBase"].
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using Wms_Classes;
using Microsoft.VisualBasic;


namespace WMS_m
{
    public partial class MELVIFEN_SeguimientoMaletas : System.Web.UI.Page
    {
        DataSet ds = new DataSet();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Must run before the lookup below, which sends ddl_Maleta.SelectedValue as the
                // suitcase.
                CargaMaletas();

                if (Session["ID_Incidencia"] != null)
                {
                    if (Session["ID_Incidencia"].ToString().Trim().Length > 0)
                    {
                        txtID_Incidencia.Value = Session["ID_Incidencia"].ToString();
                        BuscaInformacionTicketMaleta();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the full ticket id and queries ConsultaTicketMaleta. It then either fills the
        /// textboxes and grid from the first row, or clears them all and shows an error. Any
        /// exception is shown as its message instead of propagating.
        /// </summary>
        private void BuscaInformacionTicketMaleta()
        {
            try
            {
                System.Data.DataSet ds = new System.Data.DataSet();
                String sID_Incidencia = "";

                clsFHL_Prc_Seguimiento oSeguimiento = new clsFHL_Prc_Seguimiento();

                oSeguimiento.BasedeDatos = Session["sBase"].ToString();
                // An id that does not start with the session entity and a dash gets that prefix.
                // For example, "33971" with sEntidad "2905" becomes "2905-33971", and that full
                // value is written back to the textbox.
                if (txtID_Incidencia.Value.Trim().StartsWith(Session["sEntidad"].ToString() + "-", StringComparison.Ordinal))
                {
                    // The prefix test uses the trimmed text, but this branch keeps the textbox
                    // value untrimmed.
                    sID_Incidencia = txtID_Incidencia.Value;
                }
                else
                {
                    sID_Incidencia = Session["sEntidad"].ToString() + "-" + txtID_Incidencia.Value.Trim();
                    txtID_Incidencia.Value = sID_Incidencia;
                }

                oSeguimiento.ID_Incidencia = sID_Incidencia;
                oSeguimiento.Maleta = ddl_Maleta.SelectedValue;
                ds = oSeguimiento.ConsultaTicketMaleta();

                // There are three outcomes. Rows with Error "0" fill the form. Rows with another
                // Error clear the form and show DesError from that row. No rows clear the form and
                // show a fixed not-found message.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["Error"].ToString() == "0")
                    {
                        txtIdentificador.Text = ds.Tables[0].Rows[0]["inc_identificador"].ToString().Trim();
                        txtContacto.Text = ds.Tables[0].Rows[0]["osa_contactoEntrega"].ToString().Trim();
                        txtFechaEntrega.Text = ds.Tables[0].Rows[0]["osa_fechacompromisoinicio"].ToString().Trim();
                        txtEntidad.Text = ds.Tables[0].Rows[0]["Ene_RazonSocial"].ToString().Trim();
                        txtProcedimiento.Text = ds.Tables[0].Rows[0]["Pro_Nombre"].ToString().Trim();
                        txtServicioDistribucion.Text = ds.Tables[0].Rows[0]["ServicioD"].ToString().Trim();
                        txtDireccion.Text = ds.Tables[0].Rows[0]["Direccion"].ToString().Trim();
                        // The grid binds the DataSet's first table, the same table the header
                        // fields were read from.
                        grdSeguimiento.DataSource = ds;
                        grdSeguimiento.DataBind();
                        // Keeping the prefixed id in session lets the next first load of this page
                        // reload the same ticket.
                        Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
                    }
                    else
                    {
                        txtIdentificador.Text = "";
                        txtContacto.Text = "";
                        txtFechaEntrega.Text = "";
                        txtEntidad.Text = "";
                        txtServicioDistribucion.Text = "";
                        txtProcedimiento.Text = "";
                        txtDireccion.Text = "";
                        // Binding a null source empties the grid, so no rows from an earlier
                        // ticket remain.
                        grdSeguimiento.DataSource = null;
                        grdSeguimiento.DataBind();
                        clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["DesError"].ToString().Trim());
                    }
                }
                else
                {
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
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        protected void btnBuscar_Click(object sender, ImageClickEventArgs e)
        {
            BuscaInformacionTicketMaleta();
        }

        protected void imgOrdenDeSalida_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }


        protected void CargaMaletas()
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            clsFHL_Prc_Seguimiento oCatMaleta = new clsFHL_Prc_Seguimiento();
            
            oCatMaleta.BasedeDatos = Session["sBase"].ToString();
            ds = oCatMaleta.ConsultaMaletas();
            // The dropdown shows the Maleta column and posts back the ID_Producto column, which
            // becomes oSeguimiento.Maleta in the lookup.
            ddl_Maleta.DataTextField = "Maleta";
            ddl_Maleta.DataValueField = "ID_Producto";
            ddl_Maleta.DataSource = ds;
            ddl_Maleta.DataBind();
        }

        protected void ddl_Maleta_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the suitcase reruns the lookup with the ticket id currently in the textbox.
            BuscaInformacionTicketMaleta();
        }
    }
}
