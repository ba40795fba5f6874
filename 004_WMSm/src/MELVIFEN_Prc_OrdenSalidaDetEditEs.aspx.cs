/*
 * Shows one output order's header fields and its detail lines, and saves a product and quantity as
 * a detail line for that order. The order id comes only from Session["ID_Incidencia"], and without
 * it the page redirects to the header edit page. Page_Load runs on every request, postbacks
 * included, so the header and grid are reloaded before any button handler runs. A successful save
 * then reloads the grid a second time. Messages are chosen in Spanish or English from
 * Session["culture"].
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using Wms_Classes;
using Microsoft.VisualBasic;

namespace WMS_m
{
    public partial class MELVIFEN_Prc_OrdenSalidaDetEditEs : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["ID_Incidencia"] == null || Session["ID_Incidencia"].ToString().Trim() == "")
            {
                // With no order in session the page sends the user back to the order header page.
                Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
                return;
            }
            if (Session["ID_Incidencia"] != null && Session["ID_Incidencia"].ToString().Trim() != "")
            {
                cargaOrdenSalida();
            }
        }

        /// <summary>
        /// Loads the order header by using the order id itself as the search text, with EstatusBus
        /// set to the literal string "NULL". It then fills the two header textboxes and the detail
        /// grid.
        /// </summary>
        private void cargaOrdenSalida()
        {
            int iValor;

            clsMELVIFEN_Prc_OrdenSalida_Mobil osOrdenSalida = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());
            osOrdenSalida.ID_Incidencia = Session["ID_Incidencia"].ToString();
            osOrdenSalida.busquedaBus = osOrdenSalida.ID_Incidencia;
            osOrdenSalida.EstatusBus = "NULL";
            osOrdenSalida.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out iValor) ? iValor : iValor;
            // The DataSet returned here is not kept; asignaValores is called right after, and the
            // header values are then read from the object's properties.
            osOrdenSalida.ConsultaOrdenesSalidaCab();
            osOrdenSalida.asignaValores();

            txtID_Incidencia.Value = osOrdenSalida.ID_Incidencia.Trim();
            txtOsa_Referencia.Value = osOrdenSalida.Osa_Referencia.Trim();
            cargaGridOrdenSalidaDetalle();

        }


        /// <summary>
        /// Binds the order's detail lines, with Osa_ProductoDet set empty before
        /// ObtienePartidasDetalle is called.
        /// </summary>
        private void cargaGridOrdenSalidaDetalle()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil osOrdenSalidaDetalle = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            osOrdenSalidaDetalle.ID_Incidencia = Session["ID_Incidencia"].ToString();
            osOrdenSalidaDetalle.Osa_ProductoDet = "";
            DataSet Grid = osOrdenSalidaDetalle.ObtienePartidasDetalle();
            if (Grid != null)
            {
                if (Grid.Tables.Count > 0)
                {
                    // Only the last table of the result is checked; if it has no rows, one blank
                    // row is added so the grid binds one empty row rather than none. A null
                    // DataSet skips this check and is bound as is.
                    if (Grid.Tables[Grid.Tables.Count - 1].Rows.Count == 0)
                    {
                        DataRow rwnew = Grid.Tables[Grid.Tables.Count - 1].NewRow();
                        Grid.Tables[Grid.Tables.Count - 1].Rows.Add(rwnew);
                    }
                }
            }
            grdOrdenSalidaDetalle.DataSource = Grid;
            grdOrdenSalidaDetalle.DataBind();
        }


        protected void imgBuscaProducto_Click(object sender, ImageClickEventArgs e)
        {
            // Fills the product dropdown from the search text; when the list ends up with more
            // than one entry, the quantity defaults to 1.
            cls_FHL_Combos.Producto_CargaCombo(ddl_ID_Producto, txtBuscaProducto.Value.Trim());
            if (ddl_ID_Producto.Items.Count > 1)
            {
                txtOsd_Cantidad.Value = "1";
            }
        }

        protected void imgOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }



        protected void imgGuardar_Click(object sender, ImageClickEventArgs e)
        {
            guardaDetalle();
        }


        /// <summary>
        /// Guarda datos del detalle de Orden de Salida
        /// </summary>
        private void guardaDetalle()
        {
            ClsUtilities cHelper = new ClsUtilities();
            clsMELVIFEN_Prc_OrdenSalida_Mobil osOrdenSalida = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());

            decimal decValor;
            // A quantity that does not parse as decimal is rewritten as "0", since TryParse leaves
            // decValor at 0 in that case; a parsed value is written back in its decimal text form.
            txtOsd_Cantidad.Value = decimal.TryParse(txtOsd_Cantidad.Value,out decValor)?decValor.ToString():decValor.ToString();
            if (cHelper.IsNumeric(txtOsd_Cantidad.Value))
            {
                // A negative quantity stops the save with an error; zero passes this check and is
                // sent on to GuardaOrdenSalidaDetalle.
                if (decimal.Parse(txtOsd_Cantidad.Value) < (decimal)0)
                {
                    if (Session["culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                    }
                    return;
                }
            }

            // An empty selected value means no product was chosen, so the error is shown and
            // nothing is saved.
            if(ddl_ID_Producto.SelectedValue.ToString().Trim()=="")
            {
                if (Session["culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un producto");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "You need to select a product");
                    }
            }
            else
            {
                // Session keys are matched without regard to case, so "id_incidencia" and
                // "id_persona" read the same entries as "ID_Incidencia" and "ID_Persona".
                osOrdenSalida.ID_Incidencia = Session["id_incidencia"].ToString();
                osOrdenSalida.ID_Producto = int.Parse(ddl_ID_Producto.SelectedValue.ToString());
                osOrdenSalida.Osd_Cantidad = decimal.Parse(txtOsd_Cantidad.Value);
                osOrdenSalida.ID_PersonaUsuario = int.Parse(Session["id_persona"].ToString());
                // The product value, user id and role are read with int.Parse, so each must hold
                // an integer string.
                osOrdenSalida.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());

                DataSet RegresoGuarda = osOrdenSalida.GuardaOrdenSalidaDetalle();
                // The first row's "error" column picks the outcome. "0" means saved, after which
                // the quantity resets to "0" and the grid reloads. "20" shows the message about an
                // already scanned line, and any other value shows the generic not-saved message.
                if (RegresoGuarda.Tables[0].Rows[0]["error"].ToString() == "0")
                {
                    if (Session["culture"].ToString() == "es-MX")
                    {
                        clsMELVIFEN_Utils.muestraExito(this, "Datos Guardados");
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraExito(this, "Data Saved");
                    }
                    txtOsd_Cantidad.Value = "0";
                    cargaGridOrdenSalidaDetalle();
                }
                else
                {
                    if (RegresoGuarda.Tables[0].Rows[0]["error"].ToString() == "20")
                    {
                        if (Session["culture"].ToString() == "es-MX")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "No se puede desapartar ya se escaneo");
                        }
                        else
                        {
                            clsMELVIFEN_Utils.muestraError(this, "can not remove the hold, if it was scanned");
                        }
                    }
                    else
                    {
                        if (Session["culture"].ToString() == "es-MX")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "No se Guardaron los Datos");
                        }
                        else
                        {
                            clsMELVIFEN_Utils.muestraError(this, "Data not saved");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the session order id before going to the header edit page, so that page receives
        /// no current order.
        /// </summary>
        protected void imgOrdenSalida_Nueva_Click(object sender, ImageClickEventArgs e)
        {
            Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        protected void ddl_ID_Producto_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any product change replaces the entered quantity with 1, the same default a search
            // with results sets.
            txtOsd_Cantidad.Value = "1";
        }
    }
}
