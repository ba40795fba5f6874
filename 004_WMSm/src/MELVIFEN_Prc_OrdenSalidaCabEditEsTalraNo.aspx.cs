/*
 * Drives a web page for creating, editing and dispatching an outbound ticket. On the first request
 * it fills the header combo boxes and, if session names a ticket, reloads that ticket and its
 * detail grid. Later postbacks do the following: they check the header fields before creating or
 * updating the ticket, add detail lines taken from a hidden selection field, and delete lines.
 * They also send the ticket to production, which then emails two notifications that can carry a
 * generated picking list and an acknowledgement file. All data access goes through the single osa
 * instance, whose properties are set just before each call. Results come back as DataSets whose
 * first row carries an Error code ("0" for success) and a description. Session supplies the
 * database name, the user id and the current ticket id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using Wms_Classes;

namespace WMS_m
{
    /// <summary>
    /// Code-behind page; the protected fields below are the server controls declared in the markup,
    /// wired up by ASP.NET by matching their IDs, so renaming one here needs the same change in the
    /// markup.
    /// </summary>
    public class MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo : System.Web.UI.Page
    {
        protected ImageButton imgBuscaProductoConsultaInventario;
        protected HtmlInputHidden txtID_Roll;
        /// <summary>
        /// Holds the totals line built by cargaTicket; obtenerTotalesPorTicket returns its text.
        /// </summary>
        protected TextBox txtTotalesPorTicket;
        protected ImageButton imgGuardar;
        protected ImageButton imgNuevo;
        protected ImageButton imgEnviarOrdenSalida;
        protected ImageButton imgSeguimiento;
        protected ImageButton imgFavoritos;
        protected Button imgPrdCaducidad;
        /// <summary>
        /// Current ticket id. Empty means no ticket exists yet, which is how imgGuardar_Click
        /// decides between creating and updating, and why detail handlers refuse to run.
        /// </summary>
        protected HtmlInputText txtID_Incidencia;
        protected HtmlInputText txtOsa_Referencia;
        protected DropDownList ddlCuenta;
        protected DropDownList ddlAlmacen;
        protected DropDownList ddl_ID_Estatus;
        protected DropDownList ddl_ID_Cedis;
        protected DropDownList ddl_ID_TipoSalida;
        protected DropDownList ddl_ID_ProcedimientoAlmacen;
        protected DropDownList ddl_ID_Transportista;
        protected DropDownList ddl_ID_EntidadNegocioClienteOrigen;
        protected DropDownList ddl_ID_EntidadNegocioDireccionOrigen;
        protected HtmlInputText txtContacto;
        protected HtmlInputText txtBuscaDestino;
        protected ImageButton imgBuscaDestino;
        protected DropDownList ddl_ID_EntidadNegocioClienteDestino;
        protected HtmlInputHidden txtID_EntidadNegocioClienteDestino;
        protected HtmlInputText txtOsa_ContactoEntrega;
        protected DropDownList ddl_ID_EntidadNegocioDireccionDestino;
        protected HtmlInputHidden txtID_EntidadNegocioDireccionDestino;
        protected HtmlTextArea txtOsa_Observaciones;
        protected HtmlGenericControl divFecha;
        /// <summary>
        /// Commitment date; cargaTicket writes it as yyyy-MM-dd, and the save handlers join it with
        /// txtHoraIncidencia before parsing.
        /// </summary>
        protected TextBox txtOsa_FechaCompromisoTermino;
        protected TextBox txtHoraIncidencia;
        /// <summary>
        /// Id of the detail row chosen for deletion; imgProductoElimina_Click converts it with
        /// Convert.ToInt32, so it must hold digits when a real line is deleted.
        /// </summary>
        protected HtmlInputHidden txtID_OrdenSalidaDetalle;
        protected HtmlInputText txtBuscaProducto;
        protected ImageButton imgBuscaProducto;
        protected DropDownList ddl_ID_Producto;
        protected HtmlInputText txtOed_CantidadDisponible;
        protected HtmlInputText txtOsd_Cantidad;
        /// <summary>
        /// Kit product currently selected; compared with txtID_Producto in imgProductoElimina_Click
        /// to decide whether to clear the kit instead of deleting a line.
        /// </summary>
        protected HtmlInputHidden txtID_ProductoKit;
        protected HtmlInputHidden txtID_ProductoKit_Descripcion;
        protected DataGrid grdDetalle_Agrupado;
        protected HtmlInputHidden txtID_Producto;
        protected DataGrid grdOrdenSalidaDetalle;
        protected HtmlTextArea txtEnd_Calle;
        protected HtmlInputText txtEnd_CP;
        protected HtmlInputText txtEnd_Contacto;
        protected ImageButton imgGuardaEntidadNegocioDireccion;
        protected HtmlInputText txtCantidadEdita;
        protected ImageButton imgEditaPartida;
        protected ImageButton imgDetalleDeProductoKit;
        protected ImageButton imgProductoElimina;
        /// <summary>
        /// Package count entered in the modal that opens for collection procedures; only
        /// imgAceptarNoBultos_Click sends it, the other save paths send "0".
        /// </summary>
        protected HtmlInputText txtNoBultosReco;
        protected ImageButton imgAceptarNoBultos;
        protected HtmlInputText txtFiltro;
        /// <summary>
        /// Selected lines for bulk save, as entries "product,quantity,invoice" joined by '|';
        /// parsed by imgGuardaDetalleMasivo_Click.
        /// </summary>
        protected HtmlInputHidden txtID_Producto_Seleccionado;
        protected HtmlInputCheckBox Checkbox1;
        protected DataGrid grdDetalleMasivo;
        protected DataGrid grdDetalleKit;
        protected ImageButton imgGuardaDetalleMasivo;
        protected HtmlInputHidden txtID_ProductoFamiliaConsultaDetalle;
        protected ImageButton imgBuscaProducto_ConDetalleKit;
        protected DataGrid grdDetalleMasivoConsultaInventario;
        protected DataGrid grdDisponibleValida;
        protected ImageButton imgEnviarConDisponibleParcial;
        protected DataGrid grdFavorito;
        protected ImageButton imgGuardaFavorito;

        /// <summary>
        /// Shared data object for every call in this request. Property values stay set between
        /// calls, so each method assigns the properties its call needs (at least BaseDeDatos)
        /// instead of relying on earlier assignments. A new page instance is built per request, so
        /// nothing here survives a postback.
        /// </summary>
        clsFHL_Prc_OrdenSalida_Mobil_TalraNo osa = new clsFHL_Prc_OrdenSalida_Mobil_TalraNo();
        /// <summary>
        /// Reused result holder. cargaTicket overwrites it, so a handler must finish reading its
        /// own result before calling cargaTicket.
        /// </summary>
        DataSet ds = new DataSet();

        /// <summary>
        /// Combo loading happens only on the first GET; on postbacks the lists come back from view
        /// state, which is why handlers can read SelectedValue without reloading.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The account list loads first because cargaCuentas may auto-select an account and
                // load warehouses and destinations that depend on it.
                cargaCuentas();
                cargaProcedimientos();
                cargaTipoSalida();
                cargaEstatus();
                // An empty session ticket id means a new, blank ticket. Any other value is
                // reloaded after all combos are filled, since cargaTicket assigns SelectedValue on
                // each of them and needs their items present.
                if (Session["ID_incidencia"].ToString() != "")
                {
                    cargaTicket();
                }
            }
        }

        /// <summary>
        /// Starts a blank ticket by clearing the session id and redirecting to this page, which
        /// gives a fresh non-postback request where Page_Load skips cargaTicket.
        /// </summary>
        protected void imgNuevo_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                // ASP.NET session keys are case-insensitive, so this clears the same entry that
                // Page_Load reads as "ID_incidencia".
                Session["ID_Incidencia"] = "";
                Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo.aspx");
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        protected void ddlCuenta_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlCuentaChanged();
        }

        /// <summary>
        /// Shared by the account combo's change event and cargaCuentas. Value "-1" or an empty text
        /// both count as no account chosen. With a valid account it reloads warehouses and
        /// destination stores; the store loader may go on to pick a store and load its addresses.
        /// </summary>
        private void ddlCuentaChanged()
        {
            try
            {
                if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                }
                else
                {
                    cargaAlmacen();
                    cargaEntidadNegocio();
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Reloads the delivery addresses for the newly picked store; cargaEntidadNegocioDireccion
        /// auto-selects when only one address comes back.
        /// </summary>
        protected void ddl_ID_EntidadNegocioClienteDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                cargaEntidadNegocioDireccion();
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Re-queries destination stores for the chosen account, using the text typed in
        /// txtBuscaDestino as the filter (passed through osa.Referencia in cargaEntidadNegocio).
        /// </summary>
        protected void imgBuscaDestino_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                }
                else
                {
                    cargaEntidadNegocio();
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Opens the product picker for the current ticket. The checks run in order: account,
        /// warehouse, store, ticket id. The first failing check shows its message and ends the
        /// handler. Collection procedures open the package-count modal instead of listing products.
        /// </summary>
        protected void imgBuscaProducto_Click(object sender, ImageClickEventArgs e)
        {
            string script = "";
            try
            {
                if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                }
                else
                {
                    if (ddlAlmacen.SelectedValue == "-1" || ddlAlmacen.Text == "")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un almacen.");
                    }
                    else
                    {
                        if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioClienteDestino.Text == "")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tienda.");
                        }
                        else
                        {
                            if (txtID_Incidencia.Value.ToString().Trim() == "")
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Es necesario cargar o generar un ticket para cargar detalle.");
                            }
                            else
                            {
                                // ListItem.ToString returns the item text, so this matches on the
                                // procedure name; Contains is case-sensitive and matches anywhere
                                // in the text.
                                if (ddl_ID_ProcedimientoAlmacen.SelectedItem.ToString().Trim().Contains("Recolecc") == true)
                                {
                                    // The modal's accept button posts back to
                                    // imgAceptarNoBultos_Click, which saves the package count.
                                    System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "Pop", "openModalBultos();", true);
                                }
                                else
                                {
                                    osa.BaseDeDatos = Session["sBase"].ToString();
                                    osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
                                    osa.ID_Almacen = ddlAlmacen.SelectedValue.ToString().Trim();
                                    osa.ID_EntidadNegocio = ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString().Trim();
                                    osa.ID_Incidencia = txtID_Incidencia.Value.ToString().Trim();
                                    // Available products are filtered by account, warehouse, store
                                    // and ticket, all taken from the current form values.
                                    ds = osa.CargaProductosDisponibles();
                                    if (ds.Tables[0].Rows.Count > 0)
                                    {
                                        grdDetalleMasivo.DataSource = ds.Tables[0];
                                        grdDetalleMasivo.DataBind();
                                        // Client script scrolls to the detail section, opens the
                                        // bulk modal, fixes the first header cell of the grid to
                                        // 24px using the grid's generated ClientID, then runs the
                                        // afterModalShown hook.
                                        script = "$('html,body').animate({scrollTop: $('#divOrdenSalidaDetalleEdit').offset().top - 105},'slow');$('#modDetalleMasivo').modal();$('#" + grdDetalleMasivo.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');" + afterModalShown();
                                        clsMELVIFEN_Utils.registraScript(this, script);
                                    }
                                    else
                                    {
                                        clsMELVIFEN_Utils.muestraError(this, "No se ha encontrado detalle.");
                                    }
                                    // Reloads the header and grouped detail from the database for
                                    // the session ticket; this rebinds the warehouse, store and
                                    // address lists and selects the stored values.
                                    cargaTicket();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Returns the totals text written by cargaTicket, including its HTML space entities; empty
        /// until a ticket has been loaded.
        /// </summary>
        public string obtenerTotalesPorTicket()
        {
            return txtTotalesPorTicket.Text;
        }

        /// <summary>
        /// Saves the header. Reference, account, warehouse, shipping type, procedure, store,
        /// contact, address, date and hour are checked in that order, and only the first missing
        /// one is reported. An empty ticket id creates a ticket, otherwise the existing one is
        /// updated. Both paths send identical properties to GeneraOrdensalida, and the id decides
        /// the outcome.
        /// </summary>
        protected void imgGuardar_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (txtOsa_Referencia.Value == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar una referencia.");
                }
                else
                {
                    if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                    }
                    else
                    {
                        if (ddlAlmacen.SelectedValue == "-1" || ddlAlmacen.Text == "")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un almacen.");
                        }
                        else
                        {
                            if (ddl_ID_TipoSalida.SelectedValue == "-1" || ddl_ID_TipoSalida.Text == "")
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tipo de envio.");
                            }
                            else
                            {
                                if (ddl_ID_ProcedimientoAlmacen.SelectedValue == "-1" || ddl_ID_ProcedimientoAlmacen.Text == "")
                                {
                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar el tipo de salida.");
                                }
                                else
                                {
                                    if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioClienteDestino.Text == "")
                                    {
                                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tienda.");
                                    }
                                    else
                                    {
                                        if (txtOsa_ContactoEntrega.Value == "")
                                        {
                                            clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar persona de contacto.");
                                        }
                                        else
                                        {
                                            if (ddl_ID_EntidadNegocioDireccionDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioDireccionDestino.Text == "")
                                            {
                                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una dirección.");
                                            }
                                            else
                                            {
                                                if (txtOsa_FechaCompromisoTermino.Text == "")
                                                {
                                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar fecha compromiso termino.");
                                                }
                                                else
                                                {
                                                    if(txtHoraIncidencia.Text == "")
                                                    {
                                                        clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar hora compromiso termino.");
                                                    }
                                                    else
                                                    {
                                                        // No ticket yet: this branch creates one and keeps
                                                        // the returned id.
                                                        if (txtID_Incidencia.Value.Trim() == "")
                                                        {
                                                            osa.BaseDeDatos = Session["sBase"].ToString();
                                                            osa.ID_Incidencia = txtID_Incidencia.Value.Trim();
                                                            // Session["ID_persona"] must hold an integer;
                                                            // int.Parse throws otherwise and the catch shows the
                                                            // parse message.
                                                            osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                                                            osa.Referencia = txtOsa_Referencia.Value.Trim();
                                                            osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
                                                            osa.ID_Almacen = ddlAlmacen.SelectedValue.ToString().Trim();
                                                            // The status value must fit a 16-bit integer; the
                                                            // status combo defaults to "1" in cargaEstatus.
                                                            osa.ID_Estatus = Convert.ToInt16(ddl_ID_Estatus.SelectedValue.ToString().Trim());
                                                            // The procedure combo supplies ID_TipoSalida while
                                                            // ddl_ID_TipoSalida supplies ID_TipoEnvio,
                                                            // consistent with the messages above that call
                                                            // ddl_ID_TipoSalida the shipping type.
                                                            osa.ID_TipoSalida = ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString().Trim();
                                                            osa.ID_TipoEnvio = ddl_ID_TipoSalida.SelectedValue.ToString().Trim();
                                                            osa.ID_EntidadNegocio = ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString().Trim();
                                                            osa.ID_EntidadNegocioDireccion = ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString().Trim();
                                                            osa.Contacto = txtOsa_ContactoEntrega.Value.ToString().Trim();
                                                            // Lugar receives the visible address text, which is
                                                            // the End_Calle column bound in
                                                            // cargaEntidadNegocioDireccion.
                                                            osa.Lugar = ddl_ID_EntidadNegocioDireccionDestino.SelectedItem.ToString().Trim();
                                                            osa.Observaciones = txtOsa_Observaciones.Value.ToString().Trim();
                                                            // Date and hour are joined, parsed under the server
                                                            // culture, formatted as dd/MM/yyyy hh:mm:ss tt and
                                                            // parsed again. The second parse only succeeds when
                                                            // the current culture reads day-first dates and the
                                                            // AM/PM designator. For example, a reloaded ticket
                                                            // gives "yyyy-MM-dd HH:mm" text from the two boxes.
                                                            osa.FechaCompromisoTermino = DateTime.Parse(string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", DateTime.Parse(txtOsa_FechaCompromisoTermino.Text + " " + txtHoraIncidencia.Text)));
                                                            // Ordinary saves always send zero packages; only the
                                                            // collection modal path sends a count.
                                                            osa.NoBultos = "0";
                                                            ds = osa.GeneraOrdensalida();
                                                            if (ds.Tables[0].Rows.Count > 0)
                                                            {
                                                                // On success the new id goes into both the text box
                                                                // and session. Later handlers that read session
                                                                // (cargaTicket, delete, send to production) then see
                                                                // this ticket.
                                                                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                                                {
                                                                    clsMELVIFEN_Utils.muestraError(this, "Se ha generado el ticket de salida.");
                                                                    txtID_Incidencia.Value = ds.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
                                                                    Session["ID_incidencia"] = ds.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
                                                                }
                                                                else
                                                                {
                                                                    clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["ErrorDes"].ToString().Trim());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                clsMELVIFEN_Utils.muestraError(this, "No se ha pidido generar la salida.");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Existing ticket: same property set as the create
                                                            // branch, but only the text box is refreshed with
                                                            // the returned id; session already holds the ticket.
                                                            osa.BaseDeDatos = Session["sBase"].ToString();
                                                            osa.ID_Incidencia = txtID_Incidencia.Value.Trim();
                                                            osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                                                            osa.Referencia = txtOsa_Referencia.Value.Trim();
                                                            osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
                                                            osa.ID_Almacen = ddlAlmacen.SelectedValue.ToString().Trim();
                                                            osa.ID_Estatus = Convert.ToInt16(ddl_ID_Estatus.SelectedValue.ToString().Trim());
                                                            osa.ID_TipoSalida = ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString().Trim();
                                                            osa.ID_TipoEnvio = ddl_ID_TipoSalida.SelectedValue.ToString().Trim();
                                                            osa.ID_EntidadNegocio = ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString().Trim();
                                                            osa.ID_EntidadNegocioDireccion = ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString().Trim();
                                                            osa.Contacto = txtOsa_ContactoEntrega.Value.ToString().Trim();
                                                            osa.Lugar = ddl_ID_EntidadNegocioDireccionDestino.SelectedItem.ToString().Trim();
                                                            osa.Observaciones = txtOsa_Observaciones.Value.ToString().Trim();
                                                            osa.FechaCompromisoTermino = DateTime.Parse(string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", DateTime.Parse(txtOsa_FechaCompromisoTermino.Text + " " + txtHoraIncidencia.Text)));
                                                            osa.NoBultos = "0";
                                                            ds = osa.GeneraOrdensalida();
                                                            if (ds.Tables[0].Rows.Count > 0)
                                                            {
                                                                if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                                                {
                                                                    clsMELVIFEN_Utils.muestraError(this, "Se han actualizado los datos.");
                                                                    txtID_Incidencia.Value = ds.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
                                                                }
                                                                else
                                                                {
                                                                    clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["ErrorDes"].ToString().Trim());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                clsMELVIFEN_Utils.muestraError(this, "No se ha pidido actualizar los datos.");
                                                            }
                                                        }
                                                    }
                                                   
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Saves every selected line to the current ticket with one guardaDeatalle call per entry.
        /// Blank entries between '|' separators are dropped. A product or quantity that does not
        /// parse becomes 0. An entry with fewer than three comma parts throws, which stops the
        /// loop; earlier entries stay saved. For example, "15,3,F1|22,1," makes two calls: product
        /// 15, quantity 3, invoice "F1", then product 22, quantity 1, invoice "".
        /// </summary>
        protected void imgGuardaDetalleMasivo_Click(object sender, ImageClickEventArgs e)
        {
            int lnID_Producto = 0;
            int lnCantidad = 0;
            string lsFactura = "";
            string lsmensaje = "Datos Guardados.";
            string lsError = "0";
            try
            {
                if (txtID_Incidencia.Value == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario generar o cargar un ticket para guardar partidas.");
                }
                else
                {
                    if (txtID_Producto_Seleccionado.Value == "")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar al menos una partida para guardar en este ticket.");
                    }
                    else
                    {
                        string[] lsProducto = txtID_Producto_Seleccionado.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                        foreach (string lsProD in lsProducto)
                        {
                            string[] celda = lsProD.Split(new char[] { ',' });
                            Int32.TryParse(celda[0].Trim(), out lnID_Producto);
                            Int32.TryParse(celda[1].Trim(), out lnCantidad);
                            lsFactura = celda[2].Trim();
                            // The ticket id is taken from the text box, not session, so lines go
                            // to the ticket displayed on the form.
                            osa.ID_Incidencia = txtID_Incidencia.Value.ToString().Trim();
                            osa.BaseDeDatos = Session["sBase"].ToString();
                            osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                            osa.ID_Producto = lnID_Producto;
                            osa.Cantidad = lnCantidad;
                            osa.Factura = lsFactura;
                            ds = osa.guardaDeatalle();
                            // Once any entry fails, lsError stays non-zero, so later successes no
                            // longer replace the message. Each failure overwrites it, so the last
                            // error wins. For example: A succeeds, B fails with "X", C succeeds.
                            // A's text is shown at once, the message becomes "X", C changes
                            // nothing, and "X" is shown at the end.
                            if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() != "0")
                            {
                                lsmensaje = ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                                lsError = ds.Tables[0].Rows[0]["Error"].ToString().Trim();
                            }
                            else if (lsError == "0")
                            {
                                lsmensaje = ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim();
                                lsError = ds.Tables[0].Rows[0]["Error"].ToString().Trim();
                                clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());

                            }
                        }
                        // Final message: the starting "Datos Guardados." only if no entry replaced
                        // it, otherwise the last recorded description.
                        clsMELVIFEN_Utils.muestraError(this, lsmensaje);
                        lnID_Producto = 0;
                        lnCantidad = 0;
                        // Refreshes the grouped grid and totals so the new lines appear.
                        cargaTicket();
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Sends the ticket to production after rechecking the header. This check also requires a
        /// status but not the hour. On success two notification emails follow, first the internal
        /// one and then the client one. An exception while mailing lands in the catch, so the
        /// success message is not shown even though the ticket was already sent.
        /// </summary>
        protected void imgEnviarOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (txtID_Incidencia.Value == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario crear o  cargar un ticket para mandar a produccion.");
                }
                else
                {
                    if (txtOsa_Referencia.Value == "")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar una referencia.");
                    }
                    else
                    {
                        if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                        }
                        else
                        {
                            if (ddlAlmacen.SelectedValue == "-1" || ddlAlmacen.Text == "")
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un almacen.");
                            }
                            else
                            {
                                if (ddl_ID_Estatus.SelectedValue == "-1" || ddl_ID_Estatus.Text == "")
                                {
                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un estatus.");
                                }
                                else
                                {
                                    if (ddl_ID_TipoSalida.SelectedValue == "-1" || ddl_ID_TipoSalida.Text == "")
                                    {
                                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tipo de salida.");
                                    }
                                    else
                                    {
                                        if (ddl_ID_ProcedimientoAlmacen.SelectedValue == "-1" || ddl_ID_ProcedimientoAlmacen.Text == "")
                                        {
                                            clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar el tipo de salida.");
                                        }
                                        else
                                        {
                                            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioClienteDestino.Text == "")
                                            {
                                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tienda.");
                                            }
                                            else
                                            {
                                                if (txtOsa_ContactoEntrega.Value == "")
                                                {
                                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar persona de contacto.");
                                                }
                                                else
                                                {
                                                    if (ddl_ID_EntidadNegocioDireccionDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioDireccionDestino.Text == "")
                                                    {
                                                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una dirección.");
                                                    }
                                                    else
                                                    {
                                                        if (txtOsa_FechaCompromisoTermino.Text == "")
                                                        {
                                                            clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar fecha compromiso termino.");
                                                        }
                                                        else
                                                        {
                                                            osa.BaseDeDatos = Session["sBase"].ToString();
                                                            // The send uses the ticket id from session while the
                                                            // emails use the text box value; both hold the same
                                                            // id after a save or a reload.
                                                            osa.ID_Incidencia = Session["ID_incidencia"].ToString().Trim();
                                                            osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                                                            ds = osa.enviaTicketProduccion();
                                                            if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                                            {
                                                                EnviaCorreo(txtID_Incidencia.Value);
                                                                EnviaCorreoCliente(txtID_Incidencia.Value);
                                                                clsMELVIFEN_Utils.muestraError(this, "Se ha enviado el ticket a produccion.");
                                                            }
                                                            else
                                                            {
                                                                clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }      

        /// <summary>
        /// Deletes one detail line, or clears the kit selection when the selected product is the
        /// kit itself. Two empty hidden fields compare equal, so with nothing selected the kit
        /// branch runs and no database call is made.
        /// </summary>
        protected void imgProductoElimina_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (txtID_Producto.Value.Trim() == txtID_ProductoKit.Value.Trim())
                {
                    txtID_ProductoKit.Value = "";
                    txtID_ProductoKit_Descripcion.Value = "";
                    // Hides the detail grid on the client after the kit fields are cleared; no
                    // postback data changes.
                    clsMELVIFEN_Utils.registraScript(this, "$('#div_GrdOrdenSalidaDetalle').css('display', 'none');");                 
                }
                else
                {
                    osa.BaseDeDatos = Session["sBase"].ToString();
                    osa.ID_Incidencia = Session["ID_incidencia"].ToString().Trim();
                    osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                    // An empty or non-numeric detail id throws FormatException here and the catch
                    // shows its message.
                    osa.ID_OrdenSalidaDetalle = Convert.ToInt32(txtID_OrdenSalidaDetalle.Value.Trim());
                    ds = osa.eliminaDeatalle();
                    if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Se ha eliminado la partida seleccionada.");
                        // The grid is reloaded only after a successful delete; on failure the
                        // current rows stay visible.
                        cargaTicket();
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "No se ha podido eliminar por :" + ds.Tables[0].Rows[0]["ErrorDesc"].ToString().Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        /// <summary>
        /// Saves the header together with the package count typed in the collection modal. It runs
        /// the same checks as imgGuardar_Click except the hour. It calls GeneraOrdensalida with
        /// whatever ticket id the text box holds and shows the update message either way. The
        /// returned id goes to the text box only, not to session.
        /// </summary>
        protected void imgAceptarNoBultos_Click(object sender, ImageClickEventArgs e)
        {
            try
            {
                if (txtOsa_Referencia.Value == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar una referencia.");
                }
                else
                {
                    if (ddlCuenta.SelectedValue == "-1" || ddlCuenta.Text == "")
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una cuenta correcta.");
                    }
                    else
                    {
                        if (ddlAlmacen.SelectedValue == "-1" || ddlAlmacen.Text == "")
                        {
                            clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un almacen.");
                        }
                        else
                        {
                            if (ddl_ID_TipoSalida.SelectedValue == "-1" || ddl_ID_TipoSalida.Text == "")
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tipo de envio.");
                            }
                            else
                            {
                                if (ddl_ID_ProcedimientoAlmacen.SelectedValue == "-1" || ddl_ID_ProcedimientoAlmacen.Text == "")
                                {
                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar el tipo de salida.");
                                }
                                else
                                {
                                    if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioClienteDestino.Text == "")
                                    {
                                        clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una tienda.");
                                    }
                                    else
                                    {
                                        if (txtOsa_ContactoEntrega.Value == "")
                                        {
                                            clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar persona de contacto.");
                                        }
                                        else
                                        {
                                            if (ddl_ID_EntidadNegocioDireccionDestino.SelectedValue == "-1" || ddl_ID_EntidadNegocioDireccionDestino.Text == "")
                                            {
                                                clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar una dirección.");
                                            }
                                            else
                                            {
                                                if (txtOsa_FechaCompromisoTermino.Text == "")
                                                {
                                                    clsMELVIFEN_Utils.muestraError(this, "Es necesario ingresar fecha compromiso termino.");
                                                }
                                                else
                                                {
                                                    osa.BaseDeDatos = Session["sBase"].ToString();
                                                    osa.ID_Incidencia = txtID_Incidencia.Value.Trim();
                                                    osa.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                                                    osa.Referencia = txtOsa_Referencia.Value.Trim();
                                                    osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
                                                    osa.ID_Almacen = ddlAlmacen.SelectedValue.ToString().Trim();
                                                    osa.ID_Estatus = Convert.ToInt16(ddl_ID_Estatus.SelectedValue.ToString().Trim());
                                                    osa.ID_TipoSalida = ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString().Trim();
                                                    osa.ID_TipoEnvio = ddl_ID_TipoSalida.SelectedValue.ToString().Trim();
                                                    osa.ID_EntidadNegocio = ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString().Trim();
                                                    osa.ID_EntidadNegocioDireccion = ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString().Trim();
                                                    osa.Contacto = txtOsa_ContactoEntrega.Value.ToString().Trim();
                                                    osa.Lugar = ddl_ID_EntidadNegocioDireccionDestino.SelectedItem.ToString().Trim();
                                                    osa.Observaciones = txtOsa_Observaciones.Value.ToString().Trim();
                                                    // The package count is sent as the raw trimmed text
                                                    // from the modal; no numeric check is made here.
                                                    osa.NoBultos = txtNoBultosReco.Value.ToString().Trim();
                                                    osa.FechaCompromisoTermino = DateTime.Parse(string.Format("{0:dd/MM/yyyy hh:mm:ss tt}", DateTime.Parse(txtOsa_FechaCompromisoTermino.Text + " " + txtHoraIncidencia.Text)));
                                                    ds = osa.GeneraOrdensalida();
                                                    if (ds.Tables[0].Rows.Count > 0)
                                                    {
                                                        if (ds.Tables[0].Rows[0]["Error"].ToString().Trim() == "0")
                                                        {
                                                            clsMELVIFEN_Utils.muestraError(this, "Se han actualizado los datos.");
                                                            txtID_Incidencia.Value = ds.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
                                                        }
                                                        else
                                                        {
                                                            clsMELVIFEN_Utils.muestraError(this, ds.Tables[0].Rows[0]["ErrorDes"].ToString().Trim());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        clsMELVIFEN_Utils.muestraError(this, "No se ha pidido actualizar los datos.");
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }

        #region Metodos

        /// <summary>
        /// Binds the account list for the session user. When the result has exactly two rows, row 1
        /// is selected and ddlCuentaChanged loads its warehouses and destinations. With any other
        /// row count nothing is preselected. Errors from that cascade are swallowed so the first
        /// page load continues.
        /// </summary>
        public void cargaCuentas()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            ddlCuenta.DataValueField = "ID_PersonaEntidad";
            ddlCuenta.DataTextField = "Pem_Alias";
            osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
            var dsCuentas = osa.CargaComboCuentaTalrano();
            ddlCuenta.DataSource = dsCuentas;
            ddlCuenta.DataBind();

            // Every level is checked before Rows.Count, so a missing table or row collection
            // simply skips the auto-selection.
            if (dsCuentas.Tables != null && dsCuentas.Tables.Count > 0 && dsCuentas.Tables[0].Rows != null && dsCuentas.Tables[0].Rows.Count == 2)
            {
                ddlCuenta.SelectedValue = dsCuentas.Tables[0].Rows[1]["ID_PersonaEntidad"].ToString();
                try
                {
                    ddlCuentaChanged();
                }
                catch
                {
                    //maneja exception y sigue normal.
                }
            }
        }

        /// <summary>
        /// Needs ddlCuenta to have its final value, because warehouses are filtered by the selected
        /// account; cargaTicket sets the account before calling this.
        /// </summary>
        public void cargaAlmacen()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
            ddlAlmacen.DataValueField = "ID_Almacen";
            ddlAlmacen.DataTextField = "Alm_Descripcion";
            ddlAlmacen.DataSource = osa.CargaComboAlmacen();
            ddlAlmacen.DataBind();
        }

        /// <summary>
        /// Binds the procedure list and preselects value "12". Assigning a SelectedValue that is
        /// not in the bound items throws ArgumentOutOfRangeException, which would abort the first
        /// page load.
        /// </summary>
        public void cargaProcedimientos()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
            ddl_ID_ProcedimientoAlmacen.DataSource = osa.CargaComboProcedimientos();
            ddl_ID_ProcedimientoAlmacen.DataValueField = "ID_procedimiento";
            ddl_ID_ProcedimientoAlmacen.DataTextField = "Pro_Nombre";
            ddl_ID_ProcedimientoAlmacen.DataBind();
            ddl_ID_ProcedimientoAlmacen.SelectedValue = "12";
        }
        
        /// <summary>
        /// Binds destination stores for the selected account, filtered by the search box text sent
        /// through osa.Referencia. It overwrites osa.Referencia, so any later call that needs the
        /// ticket reference assigns it again. Exactly two rows trigger the same auto-selection as
        /// cargaCuentas, followed by an address load whose errors are swallowed.
        /// </summary>
        public void cargaEntidadNegocio()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
            osa.ID_EntidadNegocio = "0";
            osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
            osa.Referencia = txtBuscaDestino.Value;
            ddl_ID_EntidadNegocioClienteDestino.DataValueField = "ID_EntidadNegocio";
            ddl_ID_EntidadNegocioClienteDestino.DataTextField = "Razon_Social";            

            var dsNegocio = osa.CargaComboEntidadNegocio();
            ddl_ID_EntidadNegocioClienteDestino.DataSource = dsNegocio;
            ddl_ID_EntidadNegocioClienteDestino.DataBind();

            if (dsNegocio.Tables != null && dsNegocio.Tables.Count > 0 && dsNegocio.Tables[0].Rows != null && dsNegocio.Tables[0].Rows.Count == 2)
            {
                ddl_ID_EntidadNegocioClienteDestino.SelectedValue = dsNegocio.Tables[0].Rows[1]["ID_EntidadNegocio"].ToString();
                try
                {
                    cargaEntidadNegocioDireccion();
                }
                catch
                {
                    //maneja exception y sigue normal.
                }
            }
        }

        /// <summary>
        /// Binds addresses for the selected account and store; it must run after the store is
        /// selected. With exactly two rows it selects row 1.
        /// </summary>
        public void cargaEntidadNegocioDireccion()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaEntidad = ddlCuenta.SelectedValue.ToString().Trim();
            osa.ID_EntidadNegocio = ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString().Trim();
            ddl_ID_EntidadNegocioDireccionDestino.DataValueField = "ID_EntidadNegocioDireccion";
            ddl_ID_EntidadNegocioDireccionDestino.DataTextField = "End_Calle";

            var dsNegocios = osa.CargaComboEntidadNegocioDireccion();
            ddl_ID_EntidadNegocioDireccionDestino.DataSource = dsNegocios;
            ddl_ID_EntidadNegocioDireccionDestino.DataBind();

            if (dsNegocios.Tables != null && dsNegocios.Tables.Count > 0 && dsNegocios.Tables[0].Rows != null && dsNegocios.Tables[0].Rows.Count == 2)
            {
                ddl_ID_EntidadNegocioDireccionDestino.SelectedValue = dsNegocios.Tables[0].Rows[1]["ID_EntidadNegocioDireccion"].ToString();
            }
        }

        /// <summary>
        /// Binds statuses and defaults to "1"; the list must contain that value or the assignment
        /// throws.
        /// </summary>
        public void cargaEstatus()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            ddl_ID_Estatus.DataValueField = "id_Estatus";
            ddl_ID_Estatus.DataTextField = "est_Nombre";
            ddl_ID_Estatus.DataSource = osa.CargaComboEstatus();
            ddl_ID_Estatus.DataBind();
            ddl_ID_Estatus.SelectedValue = "1";
        }

        public void cargaPrioridad()
        {

        }

        /// <summary>
        /// Binds the shipping types shown in ddl_ID_TipoSalida and defaults to "1", with the same
        /// requirement that the value exist.
        /// </summary>
        public void cargaTipoSalida()
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            ddl_ID_TipoSalida.DataValueField = "ID_TipoServicioDistribucion";
            ddl_ID_TipoSalida.DataTextField = "DescripcionServ";
            ddl_ID_TipoSalida.DataSource = osa.CargaComboTipoEnvio();
            ddl_ID_TipoSalida.DataBind();
            ddl_ID_TipoSalida.SelectedValue = "1";
        }

        /// <summary>
        /// Name of the client function appended to every modal-opening script so the markup's
        /// post-open logic runs.
        /// </summary>
        public string afterModalShown()
        {
            return "afterModalShown();";
        }

        /// <summary>
        /// Fetches the raw ticket data for the id stored in session. The local ds hides the page
        /// field, so this call alone does not change the field; cargaTicket assigns the result to
        /// it.
        /// </summary>
        public DataSet CargaTicket()
        {
            DataSet ds = new DataSet();
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_Incidencia = Session["ID_incidencia"].ToString().Trim();
            ds = osa.CargaTicket();
            return ds;
        }

        /// <summary>
        /// Reads the whole file into memory with a single Read call, sized from the stream length;
        /// used to build email attachments.
        /// </summary>
        byte[] GetBinaryFile(string filename)
        {
            byte[] bytes;
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                bytes = new byte[file.Length];
                file.Read(bytes, 0, (int)file.Length);
            }
            return bytes;
        }

        /// <summary>
        /// Restores the form from the ticket named in session. The order is required. The account
        /// is set before warehouses and stores are loaded for it, and the store is selected before
        /// its addresses are loaded. Each SelectedValue assignment needs the value in the freshly
        /// bound list or it throws. Header fields come from row 0, so an empty result throws at the
        /// first read.
        /// </summary>
        public void cargaTicket()
        {
            ds = CargaTicket();
            // Row 0 carries the header values; later rows repeat the ticket with other detail
            // groups.
            txtID_Incidencia.Value = ds.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim();
            txtOsa_Referencia.Value = ds.Tables[0].Rows[0]["Referencia"].ToString().Trim();
            ddlCuenta.SelectedValue = ds.Tables[0].Rows[0]["ID_PersonaEntidad"].ToString().Trim();
            cargaAlmacen();
            cargaEntidadNegocio();
            ddlAlmacen.SelectedValue = ds.Tables[0].Rows[0]["ID_Almacen"].ToString().Trim();
            ddl_ID_Estatus.SelectedValue = ds.Tables[0].Rows[0]["Id_Estatus"].ToString().Trim();
            ddl_ID_ProcedimientoAlmacen.SelectedValue = ds.Tables[0].Rows[0]["ID_ProcedimientoAlmacen"].ToString().Trim();
            ddl_ID_TipoSalida.SelectedValue = ds.Tables[0].Rows[0]["Id_TipoServDis"].ToString().Trim();
            ddl_ID_EntidadNegocioClienteDestino.SelectedValue = ds.Tables[0].Rows[0]["ID_EntidadNegocioClienteDestino"].ToString().Trim();
            cargaEntidadNegocioDireccion();
            ddl_ID_EntidadNegocioDireccionDestino.SelectedValue = ds.Tables[0].Rows[0]["ID_EntidadNegocioDireccionDestino"].ToString().Trim();
            txtOsa_ContactoEntrega.Value = ds.Tables[0].Rows[0]["AreaContacto"].ToString().Trim();            
            txtOsa_Observaciones.Value = ds.Tables[0].Rows[0]["Observaciones"].ToString().Trim();
            // Rewrites the stored date as yyyy-MM-dd for the date box; the hour is copied as
            // stored.
            txtOsa_FechaCompromisoTermino.Text = string.Format("{0:yyyy-MM-dd}", DateTime.Parse(ds.Tables[0].Rows[0]["FechaComTermino"].ToString().Trim()));
            txtHoraIncidencia.Text = ds.Tables[0].Rows[0]["HoraComTermino"].ToString().Trim();
            txtNoBultosReco.Value = ds.Tables[0].Rows[0]["Bultos"].ToString().Trim();
            // A DataSet as DataSource binds its first table, the same rows the header was read
            // from.
            grdDetalle_Agrupado.DataSource = ds;
            grdDetalle_Agrupado.DataBind();
            int lnTotalePiezasPorTicket = 0;
            int lnTotolBultosPorTicket = 0;
            // Sums pieces and packages over every row; non-numeric or empty cells count as 0. For
            // example, rows with Piezas 5 and 3 and Bultos 1 and "" give 8 pieces and 1 package.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                int lnCantidad = 0;
                Int32.TryParse(row["Piezas"].ToString(), out lnCantidad);
                lnTotalePiezasPorTicket = lnTotalePiezasPorTicket + lnCantidad;

                int lnBultos = 0;
                Int32.TryParse(row["Bultos"].ToString(), out lnBultos);
                lnTotolBultosPorTicket = lnTotolBultosPorTicket + lnBultos;
            }
            // Non-breaking space entities pad the two totals apart on the rendered line.
            txtTotalesPorTicket.Text = "Total Piezas : " + lnTotalePiezasPorTicket.ToString() + " &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;Total Bultos : " + lnTotolBultosPorTicket.ToString() + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
        }

        /// <summary>
        /// Loads the internal notification data for the ticket and hands it to the shared sender.
        /// </summary>
        public void EnviaCorreo(string ticket)
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
            osa.ID_Incidencia = ticket;
            DataSet ds = osa.ConsultaInformacionCorreo();
            EnviaCorreoPorDataSet(ticket, ds);
        }

        /// <summary>
        /// Same as EnviaCorreo but loads the client-facing notification data, so the client gets
        /// its own subject, body and recipients.
        /// </summary>
        public void EnviaCorreoCliente(string ticket)
        {
            osa.BaseDeDatos = Session["sBase"].ToString();
            osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
            osa.ID_Incidencia = ticket;
            DataSet ds = osa.ConsultaInformacionCorreoCliente();
            EnviaCorreoPorDataSet(ticket, ds);
        }

        /// <summary>
        /// Builds and sends one email from row 0 of dsMessage (subject, body, recipients, copy,
        /// warehouse name). When DebeEnviarListaSurtido is true it generates the picking list and,
        /// as a side effect, the acknowledgement file, and attaches what exists. bool.Parse accepts
        /// only "True"/"False" text in any letter case; any other value throws to the caller. The
        /// email client is disposed when the using block ends.
        /// </summary>
        public void EnviaCorreoPorDataSet(string ticket, DataSet dsMessage)
        {
            WMS_m.WCFEmailMELVIFEN.SettingsMail configMail = new WMS_m.WCFEmailMELVIFEN.SettingsMail();
            using (var serviceEmail = new WMS_m.WCFEmailMELVIFEN.EmailClient())
            {
                string sAsunto = "";
                string destinatario = "";
                string cuerpoCorreo = "";
                string copia = "";
                string Almacen = "";
                WMS_m.WCFEmailMELVIFEN.Attached attachedListaSurtido = new WMS_m.WCFEmailMELVIFEN.Attached();

                osa.BaseDeDatos = Session["sBase"].ToString();
                osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
                osa.ID_Incidencia = ticket;

                sAsunto = dsMessage.Tables[0].Rows[0]["Asunto"].ToString().Trim();
                cuerpoCorreo = dsMessage.Tables[0].Rows[0]["CuerpoCorreo"].ToString().Trim();
                destinatario = dsMessage.Tables[0].Rows[0]["Destinatarios"].ToString().Trim();
                copia = dsMessage.Tables[0].Rows[0]["Copia"].ToString().Trim();
                Almacen = dsMessage.Tables[0].Rows[0]["Almacen"].ToString().Trim();

                System.IO.FileInfo fileListaDeSurtidoRpt = null;
                WMS_m.WCFEmailMELVIFEN.Attached attached = new WMS_m.WCFEmailMELVIFEN.Attached();
                // Picking-list generation runs once per email, so sending both notifications
                // generates it twice.
                if (bool.Parse(dsMessage.Tables[0].Rows[0]["DebeEnviarListaSurtido"].ToString()) == true)
                {
                    fileListaDeSurtidoRpt = Obtenerlistasurtido(ticket, Almacen);
                    if (fileListaDeSurtidoRpt != null)
                    {
                        attachedListaSurtido.Binary = GetBinaryFile(fileListaDeSurtidoRpt.FullName);
                        attachedListaSurtido.Name = fileListaDeSurtidoRpt.Name;
                    }
                    // rutaAcuse is filled by generaAcuse during Obtenerlistasurtido; it starts
                    // empty on each request and File.Exists returns false for an empty path.
                    if (System.IO.File.Exists(rutaAcuse))
                    {
                        attached.Binary = GetBinaryFile(rutaAcuse);
                        attached.Name = new System.IO.FileInfo(rutaAcuse).Name;
                    }
                }

                configMail.IsSendGrid = true;
                configMail.Header = sAsunto;
                configMail.Signature = WMS_m.WCFEmailMELVIFEN.eSignature.EmpresaMELVIFEN;
                configMail.Sistema = WMS_m.WCFEmailMELVIFEN.eSistema.SendGrid;
                configMail.To = destinatario;
                configMail.Copy = copia;
                configMail.Subject = sAsunto;
                configMail.Alias = "MELVIFEN";
                configMail.Priority = WMS_m.WCFEmailMELVIFEN.ePriority.High;
                configMail.From = "notificacion@empresa.example";
                // Attachments are set only when the picking list was produced. If the
                // acknowledgement file was missing, attached.Name is still null and only the list
                // is sent; otherwise both go.
                if (fileListaDeSurtidoRpt != null && bool.Parse(dsMessage.Tables[0].Rows[0]["DebeEnviarListaSurtido"].ToString()) == true)
                    configMail.Attachments = attached.Name == null ? new WMS_m.WCFEmailMELVIFEN.Attached[] { attachedListaSurtido } : new WMS_m.WCFEmailMELVIFEN.Attached[] { attachedListaSurtido, attached };

                configMail.Message = cuerpoCorreo;

                WMS_m.WCFEmailMELVIFEN.EmailResult emailResult = serviceEmail.EnviarEmail(configMail);

            }
        }

        /// <summary>
        /// Generates the picking list PDF for a ticket and returns its expected path, or null when
        /// generation reports failure. The acknowledgement is produced first. The template comes
        /// from the warehouse name: "CROSS" picks the cross template and "FREE" the free one; if
        /// both appear, FREE wins because it is assigned second. Anything else uses the default.
        /// Matching is case-sensitive.
        /// </summary>
        protected System.IO.FileInfo Obtenerlistasurtido(string ticket, string Almacen)
        {
            System.IO.FileInfo fileListaDeSurtidoRpt = null;
            string ls_IdIncidencia = string.Empty;

            string Ticket = "";
            string lsAlmacen = "";

            lsAlmacen = Almacen;
            ls_IdIncidencia = ticket;

            ///Genero acuse por default
            generaAcuse(ticket);
            // Writes the ticket id into session under a key that differs only in case from
            // "ID_incidencia", so it replaces that same entry.
            Session["id_Incidencia"] = ls_IdIncidencia;
            clsMELVIFEN_Reportes rpt = new clsMELVIFEN_Reportes();
            rpt.ticket = Ticket;

            if (lsAlmacen.Contains("CROSS") == true || lsAlmacen.Contains("FREE") == true)
            {
                if (lsAlmacen.Contains("CROSS") == true)
                {
                    // Templates live under informes/<database name>/ in the application root, one
                    // folder per session database.
                    rpt.Archivo = Server.MapPath("~") + "/informes/" + Session["sBase"].ToString().Trim() + "/ListaSurtidoCross.xls";
                }

                if (lsAlmacen.Contains("FREE") == true)
                {
                    rpt.Archivo = Server.MapPath("~") + "/informes/" + Session["sBase"].ToString().Trim() + "/ListaSurtidoFree.xls";
                }
            }
            else
            {
                rpt.Archivo = Server.MapPath("~") + "/informes/" + Session["sBase"].ToString().Trim() + "/ListaSurtido.xls";
            }

            // The report is named ListaSurtido<ticket>.pdf; the returned FileInfo at C:\tmp must
            // use the same name, so changing one requires changing the other.
            rpt.NombreFinal = "ListaSurtido" + ls_IdIncidencia + ".pdf";
            rpt.baseDatos = Session["sBase"].ToString().Trim();
            rpt.BasedeDatos = Session["sBase"].ToString().Trim();
            rpt.servidor = Session["sServidor"].ToString().Trim();
            rpt.ticket = ticket;
            if (rpt.PackigList() == true)
            {
                // FileInfo does not check that the file exists; the caller reads it directly, so a
                // missing file throws when it is attached.
                fileListaDeSurtidoRpt = new FileInfo("C:\\tmp\\ListaSurtido" + ticket + ".pdf");
            }
            rpt = null;
            return fileListaDeSurtidoRpt;
        }

        /// <summary>
        /// Path of the acknowledgement file, set only when generaAcuse succeeds in this request.
        /// </summary>
        private string rutaAcuse = "";

        /// <summary>
        /// Asks the code object for this ticket to build its acknowledgement. Only when that
        /// returns true is the output path stored on the order through actualizaQR and remembered
        /// in rutaAcuse for attaching. On false nothing is recorded.
        /// </summary>
        private void generaAcuse(string _ID_Incidencia)
        {
            clsMELVIFEN_QR_Code qr = new clsMELVIFEN_QR_Code(_ID_Incidencia);
            // This object uses the BasedeDatos spelling, unlike osa's BaseDeDatos; each class has
            // its own property name.
            clsFHL_Prc_OrdenSalida BackOrder = new clsFHL_Prc_OrdenSalida();
            if (qr.QRGeneraAcuce() == true)
            {
                BackOrder.BasedeDatos = Session["sBase"].ToString();
                BackOrder.ID_Incidencia = _ID_Incidencia;
                BackOrder.Osa_QrCode = qr.RutaSalidaQR;
                rutaAcuse = qr.RutaSalidaQR;
                BackOrder.actualizaQR();
            }
        }

        protected void imgBuscaControlRpt_Click(object sender, ImageClickEventArgs e)
        {
        }

        private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string NombreArchivo)
        {
            HttpContext.Current.Session.Add("XlsSentencia", lsSentencia);
            HttpContext.Current.Session.Add("XlsPlantilla", lsPlantilla);
            HttpContext.Current.Session.Add("XlsNomArchivo", NombreArchivo);
            HttpContext.Current.Session.Add("XlsBase", "");

            StringBuilder sbMensaje = new StringBuilder();
            sbMensaje.Append("<script language='javascript'>");
            sbMensaje.Append("window.open('MELVIFEN_Prc_GeneraExcel.aspx','Impresion','width=10,height=10,scrollbars=NO,left=250,top=350,Location=NO,Menubar=NO,Status=NO,Toolbar=NO')");
            sbMensaje.Append("</script>");

            System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(),
                "ajax", sbMensaje.ToString(), false);
        }

        #endregion


        /// <summary>
        /// Opens the inventory consultation modal. It uses the fixed warehouse value "3" and the
        /// session user, and needs no account, store or ticket, so it skips every check the other
        /// product search makes. The script also calls calculaTotalesConsultaInventario before the
        /// afterModalShown hook.
        /// </summary>
        protected void imgBuscaProductoConsultaInventario_Click(object sender, ImageClickEventArgs e)
        {
            string script = "";
            try
            {
                osa.BaseDeDatos = Session["sBase"].ToString();
                osa.ID_Almacen = "3";
                osa.ID_PersonaUsuario = Int32.Parse(Session["ID_persona"].ToString());
                ds = osa.CargaProductosDisponiblesConsultaInventario();
                if (ds.Tables[0].Rows.Count > 0)
                {
                    grdDetalleMasivoConsultaInventario.DataSource = ds.Tables[0];
                    grdDetalleMasivoConsultaInventario.DataBind();
                    script = "$('html,body').animate({scrollTop: $('#divOrdenSalidaDetalleEdit').offset().top - 105},'slow');$('#modDetalleMasivoConsultaInventario').modal();$('#" + grdDetalleMasivoConsultaInventario.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');calculaTotalesConsultaInventario();" + afterModalShown();
                    clsMELVIFEN_Utils.registraScript(this, script);
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "No se ha encontrado detalle.");
                }
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }  
        

    }
}
