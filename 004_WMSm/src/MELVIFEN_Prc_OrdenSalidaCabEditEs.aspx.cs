/*
 * Runs an ASP.NET Web Forms page that creates and edits one outbound order, identified by a ticket
 * kept in Session["ID_Incidencia"]. On the first request it fills the dropdowns and, when a ticket
 * exists, loads the header and both detail grids. On every request it registers start-up client
 * script and rebuilds the destination dropdowns from hidden pipe-separated fields. Button handlers
 * save the header, add, edit or remove detail lines one by one or in bulk under one shared
 * transaction, check availability before sending the order on, and manage delivery addresses and
 * favorite products. Static web methods give client script product availability, delivery data and
 * pending pickups from the same session values.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Collections.Generic;
using System.Web.Configuration;

using Wms_Classes;
using FlexCel.Core;
using FlexCel.XlsAdapter;  //es para  acceder a todo el dll

namespace WMS_m
{
    /// <summary>
    /// Every handler reads its database name, user, role and ticket from Session, so those keys
    /// must be set before the page is requested.
    /// </summary>
    public class MELVIFEN_Prc_OrdenSalidaCabEditEs : System.Web.UI.Page
    {
        /// <summary>
        /// Refreshed from Session["sRol"] on every request, including postbacks, so client script
        /// can read the current role.
        /// </summary>
        protected HtmlInputHidden txtID_Roll;
        protected ImageButton imgGuardar;
        protected ImageButton imgNuevo;
        protected ImageButton imgEnviarOrdenSalida;
        protected ImageButton imgSeguimiento;
        protected ImageButton imgFavoritos;
        protected Button imgPrdCaducidad;
        protected HtmlInputText txtID_Incidencia;
        protected HtmlInputText txtOsa_Referencia;
        protected DropDownList ddl_ID_Estatus;
        protected DropDownList ddl_ID_Cedis;
        protected DropDownList ddl_ID_Prioridad;
        protected DropDownList ddl_ID_ProcedimientoAlmacen;
        protected DropDownList ddl_ID_ProcedimientoDistribucion;
        protected DropDownList ddl_ID_Transportista;
        protected HtmlTextArea txtOsa_Observaciones;
        protected HtmlInputText txtBuscaEntidadNegocioRelacionada;
        protected ImageButton imgBuscaEntidadNegocioRelacionada;
        protected DropDownList ddl_ID_EntidadNegocioRelacionada;
        protected DropDownList ddl_ID_EntidadNegocioClienteOrigen;
        protected DropDownList ddl_ID_EntidadNegocioDireccionOrigen;
        protected HtmlInputText txtContacto;
        protected HtmlInputText txtBuscaDestino;
        protected ImageButton imgBuscaDestino;
        protected DropDownList ddl_ID_EntidadNegocioClienteDestino;
        /// <summary>
        /// Holds "client|entity" written by client script, for example "45|7"; cargaEntrega splits
        /// it to rebuild the destination client dropdown.
        /// </summary>
        protected HtmlInputHidden txtID_EntidadNegocioClienteDestino;
        protected HtmlInputText txtOsa_ContactoEntrega;
        protected DropDownList ddl_ID_EntidadNegocioDireccionDestino;
        /// <summary>
        /// Holds "address|..." written by client script; only the first piece, the address id, is
        /// read by cargaEntrega.
        /// </summary>
        protected HtmlInputHidden txtID_EntidadNegocioDireccionDestino;
        protected HtmlInputText txtOsa_Area;
        protected HtmlInputText txtOsa_AreaContacto;
        protected HtmlInputText txtBuscaPrd;
        protected ImageButton imgBuscaPrd;
        protected HtmlInputHidden Hidden1;
        protected HtmlInputHidden Hidden2;
        protected DataGrid DatagridPrdMaleta;
        protected HtmlInputText txtOsa_FechaEmbarque;
        protected HtmlInputText txtOsa_FechaCompromisoInicio;
        protected HtmlGenericControl divFecha;
        protected HtmlInputText txtOsa_FechaCompromisoTermino;
        protected HtmlGenericControl Label1;
        protected HtmlGenericControl lblTiempoEstimadoServicio;
        protected HtmlGenericControl Label2;
        protected HtmlGenericControl lblTiempoEstimadoServicioFH_Sur;
        protected HtmlInputHidden txtID_OrdenSalidaDetalle;
        protected HtmlInputText txtBuscaProducto;
        protected ImageButton imgBuscaProducto;
        protected DropDownList ddl_ID_Producto;
        protected HtmlInputText txtOed_CantidadDisponible;
        protected HtmlInputText txtOsd_Cantidad;
        /// <summary>
        /// Kit product currently expanded; a value above 0 makes cargaGridOrdenSalidaDetalle load
        /// that kit's lines instead of all lines.
        /// </summary>
        protected HtmlInputHidden txtID_ProductoKit;
        /// <summary>
        /// Kit description shown in the detail panel title; it is JavaScript-encoded before being
        /// placed in script.
        /// </summary>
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
        protected HtmlInputText txtFiltro;
        /// <summary>
        /// Bulk selection as "product,quantity,lot,serial" groups joined by '|', parsed by
        /// guardaDetalleMasivo.
        /// </summary>
        protected HtmlInputHidden txtID_Producto_Seleccionado;
        protected DataGrid grdDetalleMasivo;
        protected DataGrid grdDetalleKit;
        protected ImageButton imgGuardaDetalleMasivo;
        /// <summary>
        /// Product family whose kit detail is wanted; read by imgBuscaProducto_ConDetalleKit_Click,
        /// where text that does not parse counts as 0.
        /// </summary>
        protected HtmlInputHidden txtID_ProductoFamiliaConsultaDetalle;
        protected ImageButton imgBuscaProducto_ConDetalleKit;
        protected DataGrid grdDisponibleValida;
        protected ImageButton imgEnviarConDisponibleParcial;
        protected DataGrid grdFavorito;
        protected ImageButton imgGuardaFavorito;

        /// <summary>
        /// Shared holder of the bulk-save transaction. The instance made here exists for each
        /// request; inicializaOSA_Masiva replaces it before a bulk save, and other methods borrow
        /// its transaction only while transaccionIniciada is true.
        /// </summary>
        clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA_Masiva = new clsMELVIFEN_Prc_OrdenSalida_Mobil();
        /// <summary>
        /// Page_Load runs before any postback event handler, so the work done here on every request
        /// is already in place when a button handler reads the controls.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Session["sRol"] must exist; calling ToString on a missing value throws.
            this.txtID_Roll.Value = Session["sRol"].ToString();
            if (!IsPostBack)
            {
                // Set on first load so scriptsDeInicio can call ToString on it on every later
                // postback; cargaOrdenSalida refills it when the order has a reference.
                Session["txtOsa_Referencia"] = "";
                divFecha.Visible = false;
                try
                {
                    // Errors while filling combos or applying defaults are shown to the user, and
                    // loading still goes on to the ticket check below.
                    cargaCombos();
                    ajustesInicialesDeForma();
                }
                catch (Exception ex)
                {
                    clsMELVIFEN_Utils.muestraError(this, ex.Message);
                }
                // Only a non-blank ticket loads an existing order; an empty or missing ticket
                // leaves the form as a new order.
                if (Session["ID_Incidencia"] != null && Session["ID_Incidencia"].ToString().Trim() != "")
                {
                    cargaOrdenSalida();
                }
                // Runs after the order is loaded so the date inputs follow the loaded priority.
                rangoEntragaCliente_SetEnabled();
            }
            // Both calls run on every request; cargaEntrega restores the destination dropdowns
            // before handlers such as guardaOSA read them.
            scriptsDeInicio();
            cargaEntrega();
        }

        #region <Page Events>

        /// <summary>
        /// Builds one start-up script that calls validaDatosReferenciaBoton, restores the stored
        /// reference into its input, and shows and titles the kit detail panel when a kit is
        /// selected.
        /// </summary>
        private void scriptsDeInicio()
        {
            string strFunctionsToLoad = "";
            // Kit value "0" counts the same as blank, so the panel stays hidden.
            if (this.txtID_ProductoKit.Value.Trim().Length > 0 && this.txtID_ProductoKit.Value.Trim() != "0")
            {
                strFunctionsToLoad += "$('#div_GrdOrdenSalidaDetalle').css('display', 'inline');";
            }
            if (this.txtID_ProductoKit_Descripcion.Value.Trim().Length > 0)
            {
                // JavaScriptStringEncode escapes quotes and backslashes, so a description such as
                // O'Neil cannot end the quoted JavaScript string early.
                strFunctionsToLoad += "$('#p_GrdOrdenSalidaDetalle_Panel_Title').text('Detalle " + HttpUtility.JavaScriptStringEncode(this.txtID_ProductoKit_Descripcion.Value.Trim()) + "');";
            }
            // The stored reference is written back into the input after validaDatosReferenciaBoton
            // has been called.
            if (Session["txtOsa_Referencia"].ToString().Trim() != "")
                clsMELVIFEN_Utils.registraScript(this, "validaDatosReferenciaBoton();$('#" + txtOsa_Referencia.ClientID + "').val('" + HttpUtility.JavaScriptStringEncode(Session["txtOsa_Referencia"].ToString().Trim()) + "');" + strFunctionsToLoad);
            else
                clsMELVIFEN_Utils.registraScript(this, "validaDatosReferenciaBoton();" + strFunctionsToLoad);

            // Registered as a separate script on every request with the argument true.
            clsMELVIFEN_Utils.registraScript(this, "cambiaCapturaSegunProcedimientoDistribucion(true);");
        }
        /// <summary>
        /// Rebuilds the destination client and address dropdowns from the hidden pipe fields, only
        /// when the distribution procedure's selected value is "135".
        /// </summary>
        private void cargaEntrega()
        {
            // Every condition must hold; otherwise the dropdowns keep the state they were posted
            // with.
            if (txtID_EntidadNegocioClienteDestino.Value != "" &&
                txtID_EntidadNegocioClienteDestino.Value.Contains("|") &&
                txtID_EntidadNegocioDireccionDestino.Value != "" &&
                txtID_EntidadNegocioDireccionDestino.Value.Contains("|") &&
                ddl_ID_ProcedimientoDistribucion.SelectedValue == "135")
            {
                // With "45|7" the client is "45" and the entity is "7". Empty pieces are dropped,
                // so "45|" yields one piece and reading index 1 throws; the hidden value must
                // carry two non-empty parts.
                string strID_EntidadNegocioCliente = txtID_EntidadNegocioClienteDestino.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)[0];
                string intID_EntidadNegocio = txtID_EntidadNegocioClienteDestino.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)[1];
                string strID_EntidadNegocioDireccion = txtID_EntidadNegocioDireccionDestino.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)[0];

                // Each load comes before the setValue on the same dropdown, because the selection
                // is made among the items just loaded, and the address list depends on the client
                // chosen one line earlier.
                cls_FHL_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteDestino, intID_EntidadNegocio);
                cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioClienteDestino, strID_EntidadNegocioCliente);
                cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, strID_EntidadNegocioCliente);
                cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioDireccionDestino, strID_EntidadNegocioDireccion);
            }
        }
        #endregion

        #region <Private Methods>
        /// <summary>
        /// Registers the same panel-show and title scripts that scriptsDeInicio builds, but as two
        /// separate registrations.
        /// </summary>
        private void mostrarDivDetalleMaleta()
        {
            if (this.txtID_ProductoKit.Value.Trim().Length > 0 && this.txtID_ProductoKit.Value.Trim() != "0")
            {
                clsMELVIFEN_Utils.registraScript(this, "$('#div_GrdOrdenSalidaDetalle').css('display', 'inline');");
            }
            if (this.txtID_ProductoKit_Descripcion.Value.Trim().Length > 0)
            {
                clsMELVIFEN_Utils.registraScript(this, "$('#p_GrdOrdenSalidaDetalle_Panel_Title').text('Detalle " + HttpUtility.JavaScriptStringEncode(this.txtID_ProductoKit_Descripcion.Value.Trim()) + "');");
            }
        }
        /// <summary>
        /// Loads the order header for the session ticket into the form, then reloads both detail
        /// grids and the estimated service time.
        /// </summary>
        private void cargaOrdenSalida()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOS = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            int intWork;
            oOS.ID_Incidencia = Session["ID_Incidencia"].ToString();
            // The ticket doubles as the search text; the status filter is passed as the literal
            // string "NULL".
            oOS.busquedaBus = oOS.ID_Incidencia;
            oOS.EstatusBus = "NULL";
            // When parsing fails TryParse sets intWork to 0, and both branches return intWork, so
            // the result is the parsed id or 0.
            oOS.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out intWork) ? intWork : intWork;
            oOS.ID_Roll = int.TryParse(Session["sRol"].ToString(), out intWork) ? intWork : intWork;
            // The query runs first, then asignaValores fills the properties read below.
            oOS.ConsultaOrdenesSalidaCab();
            oOS.asignaValores();
            txtID_Incidencia.Value = oOS.ID_Incidencia.Trim();
            txtOsa_Referencia.Value = oOS.Osa_Referencia == null ? "" : oOS.Osa_Referencia.Trim();
            if (txtOsa_Referencia.Value.Trim().Length > 0)
            {
                Session["txtOsa_Referencia"] = txtOsa_Referencia.Value.Trim();
            }
            cls_FHL_Combos.setValue(ddl_ID_Estatus, oOS.ID_Estatus);
            cls_FHL_Combos.setValue(ddl_ID_Cedis, oOS.ID_Cedis);
            cls_FHL_Combos.setValue(ddl_ID_Prioridad, oOS.ID_Prioridad);
            cls_FHL_Combos.setValue(ddl_ID_ProcedimientoAlmacen, oOS.ID_ProcedimientoAlmacen);
            cls_FHL_Combos.setValue(ddl_ID_ProcedimientoDistribucion, oOS.ID_ProcedimientoDistribucion);
            cls_FHL_Combos.setValue(ddl_ID_Transportista, oOS.ID_Transportista);
            txtOsa_Observaciones.Value = oOS.Osa_Observaciones == null ? "" : oOS.Osa_Observaciones.Trim();
            // Origin chain: the client list is loaded by the order's client id and then selected,
            // the address list is loaded for that selection and then selected, and the contact
            // comes last because it reads both selections.
            cls_FHL_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteOrigen, oOS.ID_EntidadNegocioClienteOrigen.ToString());
            cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioClienteOrigen, oOS.ID_EntidadNegocioClienteOrigen);
            cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionOrigen, ddl_ID_EntidadNegocioClienteOrigen.SelectedValue);
            cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioDireccionOrigen, oOS.ID_EntidadNegocioDireccionOrigen);
            CargaContacto_Origen();
            // Same chain for the destination. Reversing any pair would select from a list built
            // for a different client.
            cls_FHL_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteDestino, oOS.ID_EntidadNegocioClienteDestino.ToString());
            cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioClienteDestino, oOS.ID_EntidadNegocioClienteDestino);
            cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
            cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioDireccionDestino, oOS.ID_EntidadNegocioDireccionDestino);
            // Fills the delivery contact from the selected destination address; a contact saved on
            // the order replaces it further down.
            cls_FHL_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, ddl_ID_EntidadNegocioClienteDestino.SelectedValue, ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
            // The relacionada dropdown is filled by type 3, using the stored id as its filter,
            // before that id is selected.
            cls_FHL_Combos.EntidadNegocio_Carga_EntidadNegocioTipo(ddl_ID_EntidadNegocioRelacionada, 3, oOS.ID_EntidadNegocioRelacionada.ToString());
            cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioRelacionada, oOS.ID_EntidadNegocioRelacionada);
            // Uses the same "dd/MM/yyyy HH:mm" pattern that guardaOSA parses with ParseExact, so
            // the dates survive a save without reformatting.
            txtOsa_FechaEmbarque.Value = oOS.Osa_FechaEmbarque.ToString("dd/MM/yyyy HH:mm");
            txtOsa_FechaCompromisoInicio.Value = oOS.Osa_FechaCompromisoInicio.ToString("dd/MM/yyyy HH:mm");
            txtOsa_FechaCompromisoTermino.Value = oOS.Osa_FechaCompromisoTermino.ToString("dd/MM/yyyy HH:mm");
            txtOsa_Area.Value = oOS.Osa_Area;
            txtOsa_AreaContacto.Value = oOS.Osa_AreaContacto;
            // Both grids read Session["ID_Incidencia"], not this object, so the ticket in session
            // must match the loaded order.
            cargaGridOrdenSalidaDetalle();
            cargaGridOrdenSalidaDetalle_Consulta_Agrupado();
            // A blank or null stored contact keeps the address contact loaded above.
            if (oOS.Osa_ContactoEntrega != null && oOS.Osa_ContactoEntrega.Trim().Length > 0)
            {
                txtOsa_ContactoEntrega.Value = oOS.Osa_ContactoEntrega.Trim();
            }
            // For priority 1 the service time is queried and asignaValores runs again to refresh
            // the properties; for any other priority the label is cleared.
            if (oOS.ID_Prioridad == 1)
            {
                oOS.TiempoEstimadoServicio();
                oOS.asignaValores();
                lblTiempoEstimadoServicio.InnerText = oOS.Osa_TiempoEstimadoServicio.Trim();
            }
            else
            {
                lblTiempoEstimadoServicio.InnerText = "";
            }
        }
        /// <summary>
        /// Applies first-load defaults. It runs before cargaOrdenSalida, so an existing order's
        /// values replace these.
        /// </summary>
        private void ajustesInicialesDeForma()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOS = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());
            // The origin dropdowns become enabled only when EditarEntidadOrigen returns true;
            // otherwise they keep the Enabled state set in markup.
            if (oOS.EditarEntidadOrigen())
            {
                ddl_ID_EntidadNegocioClienteOrigen.Enabled = true;
                ddl_ID_EntidadNegocioDireccionOrigen.Enabled = true;
            }
            // All three dates default to the server's current time, in the format guardaOSA
            // parses.
            txtOsa_FechaEmbarque.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            txtOsa_FechaCompromisoInicio.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
            txtOsa_FechaCompromisoTermino.Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm");
        }
        /// <summary>
        /// The origin client list is filled before its address list and contact, since each of
        /// those reads the previous dropdown's SelectedValue.
        /// </summary>
        private void cargaCombos()
        {
            cls_FHL_Combos.Cedis_CargaCombo(ddl_ID_Cedis);
            cls_FHL_Combos.Prioridad_CargaCombo(ddl_ID_Prioridad);
            cls_FHL_Combos.Procedimiento_CargaCombo_TipoSalida(ddl_ID_ProcedimientoAlmacen);
            cls_FHL_Combos.Procedimiento_CargaCombo_TipoDistribucion(ddl_ID_ProcedimientoDistribucion);
            cls_FHL_Combos.Estatus_CargaCombo_12(ddl_ID_Estatus);
            cls_FHL_Combos.EntidadNegocio_CargaClienteOrigen(ddl_ID_EntidadNegocioClienteOrigen);
            CargaCombo_EntidadNegocioDireccion_Origen();
            CargaContacto_Origen();
            cls_FHL_Combos.Transportista_CargaCombo(ddl_ID_Transportista);
        }
        /// <summary>
        /// Takes the origin contact from the currently selected origin client and address, so call
        /// it only after both lists are set.
        /// </summary>
        private void CargaContacto_Origen()
        {
            cls_FHL_Combos.EntidadNegocioDireccion_CargaContacto(txtContacto, ddl_ID_EntidadNegocioClienteOrigen.SelectedValue, ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue);
        }
        /// <summary>
        /// Reloads the origin address list for the selected client and then refreshes the contact
        /// for whichever address ends up selected.
        /// </summary>
        private void CargaCombo_EntidadNegocioDireccion_Origen()
        {
            cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionOrigen, ddl_ID_EntidadNegocioClienteOrigen.SelectedValue);
            CargaContacto_Origen();
        }
        #endregion

        #region <Button Handlers>

        /// <summary>
        /// The save button ignores guardaOSA's result; any messages are shown from inside it.
        /// </summary>
        protected void imgGuardar_Click(object sender, ImageClickEventArgs e)
        {
            guardaOSA();
        }
        /// <summary>
        /// Revisa los campos mínimos necesarios para guardar la orden.
        /// </summary>
        /// <returns>True si la validación es correcta, False si no.</returns>
        private bool validaDatos()
        {
            // The destination client and the three date fields are required only when a
            // distribution procedure is chosen, meaning any value other than "-1".
            if (ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString() != "-1")
            {
                if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario el Cliente Destino");
                    return false;
                }
                if (txtOsa_FechaEmbarque.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de embarque");
                    return false;
                }
                if (txtOsa_FechaCompromisoInicio.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de Inicio");
                    return false;
                }
                if (txtOsa_FechaCompromisoTermino.Value.Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario la fecha de Termino");
                    return false;
                }
            }
            // Example: origin client "10" with address "3" and destination client "10" with
            // address "3" is rejected. This check comes before the "-1" checks, so two clients and
            // two addresses all at "-1" show this message.
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString())
            {
                if (ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue.ToString() == ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString())
                {
                    clsMELVIFEN_Utils.muestraError(this, "No pueden Ser los mismos lugares de entrega");
                    return false;
                }
            }
            // The first matching branch returns: destination client "-1", destination address "-1"
            // or with empty text, both procedures "-1" (one chosen is enough), origin client "-1",
            // then status "-1".
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Cliente Destino");
                return false;
            }
            else if (ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString() == "-1" || Convert.ToString(ddl_ID_EntidadNegocioDireccionDestino.SelectedItem) == "")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el lugar de entrega destino");
                return false;
            }
            else if (ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString() == "-1" & ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Tipo de Salida o de distribución");
                return false;
            }
            else if (ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el cliente Origen");
                return false;
            }
            else if (ddl_ID_Estatus.SelectedValue.ToString() == "-1")
            {
                clsMELVIFEN_Utils.muestraError(this, "Es necesario el Estatus");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the quantity and searches with family 0, which opens the modal without a kit
        /// section.
        /// </summary>
        protected void imgBuscaProducto_Click(object sender, ImageClickEventArgs e)
        {
            this.txtOsd_Cantidad.Value = "";
            cargaGridProducto();
        }

        protected void imgBuscaProducto_ConDetalleKit_Click(object sender, ImageClickEventArgs e)
        {
            int intID_ProductoFamiliaConsultaDetalle = 0;
            // A non-numeric family value stays 0 and behaves like the plain search.
            int.TryParse(txtID_ProductoFamiliaConsultaDetalle.Value.Trim(), out intID_ProductoFamiliaConsultaDetalle);
            cargaGridProducto(intID_ProductoFamiliaConsultaDetalle);
        }

        /// <summary>
        /// Plain product search, the same as asking for family 0.
        /// </summary>
        private void cargaGridProducto()
        {
            cargaGridProducto(0);
        }

        /// <summary>
        /// Queries available products for the search text, filtered by the selected destination
        /// client, address and distribution procedure, and opens the bulk-selection modal with the
        /// results.
        /// </summary>
        private void cargaGridProducto(int _ID_ProductoFamiliaConsultaDetalle)
        {
            int intWork;
            int intID_EntidadNegocio;
            int intID_EntidadNegocioDireccion;
            string strScripts = "";
            clsFHL_Cat_Producto oProducto = new clsFHL_Cat_Producto();
            // Reads the database name through HttpContext.Current; in a page request this is the
            // same session as Session.
            oProducto.BasedeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            oProducto.Prd_ClaveProducto = this.txtBuscaProducto.Value.Trim();
            oProducto.ID_ProductoFamiliaConsultaDetalle = _ID_ProductoFamiliaConsultaDetalle;
            // int.Parse throws when Session["ID_Persona"] is not numeric, unlike the TryParse
            // calls below, which fall back to 0.
            oProducto.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            int.TryParse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue, out intID_EntidadNegocio);
            oProducto.ID_EntidadNegocio = intID_EntidadNegocio;
            int.TryParse(ddl_ID_EntidadNegocioDireccionDestino.SelectedValue, out intID_EntidadNegocioDireccion);
            oProducto.ID_EntidadNegocioDireccion = intID_EntidadNegocioDireccion;
            int.TryParse(ddl_ID_ProcedimientoDistribucion.SelectedValue, out intWork);
            oProducto.ID_ProcedimientoDistribucion = intWork;
            oProducto.Tipo = "0";
            DataSet dsResults = oProducto.Producto_Disponible();
            // The result must hold at least two tables: the first feeds the bulk grid and the
            // second the kit grid.
            this.grdDetalleMasivo.DataSource = dsResults.Tables[0];
            this.grdDetalleMasivo.DataBind();
            this.grdDetalleKit.DataSource = dsResults.Tables[1];
            this.grdDetalleKit.DataBind();
            // With a family above 0 and at least one kit row, the modal opens with the kit grid
            // shown and scrolled into view; otherwise the page scrolls to the detail editor and
            // opens the modal without it.
            if (_ID_ProductoFamiliaConsultaDetalle > 0 && dsResults.Tables[1].Rows.Count > 0)
            {
                strScripts = "$('#modDetalleMasivo').modal();$('#" + this.grdDetalleMasivo.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');$('#" + this.grdDetalleKit.ClientID + "').css('display', 'table');$('#modDetalleMasivo').animate({ scrollTop: $('#divGrdDetalleKit').offset().top }, 'slow');" + afterModalShown();
            }
            else
            {
                strScripts = "$('html,body').animate({scrollTop: $('#divOrdenSalidaDetalleEdit').offset().top - 105},'slow');$('#modDetalleMasivo').modal();$('#" + this.grdDetalleMasivo.ClientID + "').find('tr:first-child').find('th:first-child').attr('width', '24px');" + afterModalShown();
            }
            clsMELVIFEN_Utils.registraScript(this, strScripts);
        }
        /// <summary>
        /// Saves the order header from the form and returns true only when the save succeeds with
        /// Error "0". When a bulk transaction is active it joins that transaction and leaves detail
        /// saving and the reload to guardaDetalleMasivo.
        /// </summary>
        private bool guardaOSA()
        {
            bool bRegresa = false;
            // Rebuilds the destination dropdowns from the hidden fields before validaDatos reads
            // them.
            cargaEntrega();
            bool blnImportaExporta = false;
            // A failed validation shows its own message and the method returns false.
            if (validaDatos())
            {
                int intWork;
                clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());

                // Borrowing the transaction and connection puts the header write inside the same
                // unit that guardaDetalleMasivo commits or rolls back.
                if (oOSA_Masiva != null && oOSA_Masiva.transaccionIniciada)
                {
                    oOSA.transaccionIniciada = oOSA_Masiva.transaccionIniciada;
                    oOSA.oTran = oOSA_Masiva.oTran;
                    oOSA.oConexion = oOSA_Masiva.oConexion;
                }

                oOSA.ID_Incidencia = this.txtID_Incidencia.Value.Trim();
                oOSA.ID_PersonaEntidad = int.Parse(Session["sEntidad"].ToString());
                oOSA.ID_PersonaUsuario = int.Parse(Session["ID_persona"].ToString());
                oOSA.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
                oOSA.ID_PersonaContactoCallCenter = 0;
                oOSA.ID_EntidadNegocioClienteOrigen = int.Parse(ddl_ID_EntidadNegocioClienteOrigen.SelectedValue.ToString());
                oOSA.ID_EntidadNegocioClienteDestino = int.Parse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue.ToString());
                oOSA.ID_EntidadNegocioDireccionOrigen = int.Parse(ddl_ID_EntidadNegocioDireccionOrigen.SelectedValue.ToString());
                oOSA.ID_EntidadNegocioDireccionDestino = int.Parse(ddl_ID_EntidadNegocioDireccionDestino.SelectedValue.ToString());
                // Facturar and Relacionada both take the same dropdown; a value that does not
                // parse gives 0.
                oOSA.ID_EntidadNegocioFacturar = int.TryParse(ddl_ID_EntidadNegocioRelacionada.SelectedValue, out intWork) ? intWork : intWork;
                oOSA.ID_EntidadNegocioRelacionada = int.TryParse(ddl_ID_EntidadNegocioRelacionada.SelectedValue, out intWork) ? intWork : intWork;
                oOSA.ID_EntidadNegocioDireccionConfirmado = 0;
                // Fields set to literals in this block are fixed for every order saved from this
                // page.
                oOSA.ID_Vehiculo = 1;
                oOSA.ID_ZonaEntrega = 0;
                oOSA.ID_ProcedimientoAlmacen = int.Parse(ddl_ID_ProcedimientoAlmacen.SelectedValue.ToString());
                oOSA.ID_ProcedimientoDistribucion = int.Parse(ddl_ID_ProcedimientoDistribucion.SelectedValue.ToString());
                oOSA.ID_UnidadMedida = 0;
                oOSA.ID_Estatus = int.Parse(ddl_ID_Estatus.SelectedValue.ToString());
                oOSA.ID_Almacen = 1;
                oOSA.ID_AlmacenLDD = -1;
                oOSA.ID_TipoEnvioHot = -1;
                oOSA.ID_EntidadNegocioClientePartner = 0;
                oOSA.Osa_Orden = this.txtOsa_Referencia.Value.Trim();
                oOSA.Osa_Cantidad = 0;
                oOSA.Osa_RestriccionTracCam = false;
                oOSA.Osa_Observaciones = txtOsa_Observaciones.Value.Trim();
                oOSA.Osa_MayoristaMinorista = false;
                oOSA.Osa_ImportaExporta = blnImportaExporta;
                oOSA.Osa_MontoImportaExporta = 0;
                oOSA.Osa_Referencia = this.txtOsa_Referencia.Value.Trim().Trim();
                oOSA.Osa_FacturarBultos = 0;
                oOSA.Osa_FacturarFH = 0;
                oOSA.Osa_LDD_Kilometraje = 0;
                oOSA.Osa_LDD_Autorizacion = "";
                oOSA.OS_Estandar = true;
                oOSA.ID_Prioridad = int.Parse(ddl_ID_Prioridad.SelectedValue.ToString());
                oOSA.ID_FormaPago = -1;
                // ParseExact with a null provider uses the current culture and throws
                // FormatException for text not in "dd/MM/yyyy HH:mm"; that exception is not caught
                // here.
                oOSA.Osa_FechaEmbarque = DateTime.ParseExact(txtOsa_FechaEmbarque.Value, "dd/MM/yyyy HH:mm", null);
                oOSA.Osa_FechaCompromisoInicio = DateTime.ParseExact(txtOsa_FechaCompromisoInicio.Value, "dd/MM/yyyy HH:mm", null);
                // The end of the commitment range is saved equal to its start; the text in
                // txtOsa_FechaCompromisoTermino is not sent.
                oOSA.Osa_FechaCompromisoTermino = oOSA.Osa_FechaCompromisoInicio;
                oOSA.Osa_Guia = "";
                oOSA.Osa_TarimaDoc = "";
                oOSA.Osa_TipoMaterialPeligroso = "";
                oOSA.ID_Transportista = int.Parse(ddl_ID_Transportista.SelectedValue);
                oOSA.Osa_Area = txtOsa_Area.Value.Trim();
                oOSA.Osa_AreaContacto = txtOsa_AreaContacto.Value.Trim();
                // A blank ticket marks a new order, so the order id is forced to 0.
                if (this.txtID_Incidencia.Value == "")
                {
                    oOSA.ID_OrdenSalida = 0;
                }
                oOSA.ID_Cedis = int.Parse(ddl_ID_Cedis.SelectedValue.ToString());
                oOSA.Osa_ContactoEntrega = txtOsa_ContactoEntrega.Value.Trim();

                // GuardaOrdenSalida's return value and Error are checked separately: a true return
                // can still carry an error code.
                if (oOSA.GuardaOrdenSalida())
                {
                    // The returned ticket is stored even when Error is not "0", so later detail
                    // saves and reloads target it.
                    Session["ID_Incidencia"] = oOSA.ID_Incidencia.ToString().Trim();
                    if (oOSA.Error != "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, oOSA.ErrorDesc.ToString().Trim());
                    }
                    else
                    {
                        // The hidden ticket is still blank at this point for a new order, which is
                        // how the new-ticket message is chosen.
                        if (this.txtID_Incidencia.Value.Trim().Length == 0)
                        {
                            bRegresa = true;
                            clsMELVIFEN_Utils.muestraExito(this, "Orden generada con éxito. Ticket " + Session["ID_Incidencia"].ToString().Trim() + ".");
                        }
                        else
                        {
                            bRegresa = true;
                            clsMELVIFEN_Utils.muestraExito(this, "Datos guardados con éxito.");
                        }
                        // A product left selected in the single-line combo is saved as a line as
                        // well, but not in bulk mode, where guardaDetalleMasivo saves its own
                        // lines.
                        if (ddl_ID_Producto.SelectedValue != "" && ddl_ID_Producto.SelectedValue != "-1")
                        {
                            if (oOSA_Masiva == null || !oOSA_Masiva.transaccionIniciada)
                            {
                                guardaDetalle();
                            }
                        }
                        // Outside bulk mode the form reloads at once; in bulk mode the reload
                        // waits for the commit.
                        if (oOSA_Masiva == null || !oOSA_Masiva.transaccionIniciada)
                        {
                            cargaOrdenSalida();
                        }
                    }
                }
                else
                {
                    // On a false return the server's error text is preferred, with a generic
                    // message when Error is "0".
                    if (oOSA.Error != "0")
                    {
                        clsMELVIFEN_Utils.muestraError(this, oOSA.ErrorDesc.ToString().Trim());
                    }
                    else
                    {
                        clsMELVIFEN_Utils.muestraError(this, "Datos no Guardados");
                    }
                }
            }
            return bRegresa;
        }
        /// <summary>
        /// Clearing the ticket before the redirect makes the fresh request take the new-order path
        /// in Page_Load.
        /// </summary>
        protected void imgNuevo_Click(object sender, ImageClickEventArgs e)
        {
            Session["ID_Incidencia"] = "";
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx");
        }

        /// <summary>
        /// Changing the destination client reloads its addresses and contact, then recomputes the
        /// service time for the new pair.
        /// </summary>
        protected void ddl_ID_EntidadNegocioClienteDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaCombo_EntidadNegocioDireccion_Destino();
            calculaTiempoEstimadoServicio();
        }
        /// <summary>
        /// The contact is read after the address list is rebuilt, so it matches the address now
        /// selected.
        /// </summary>
        private void CargaCombo_EntidadNegocioDireccion_Destino()
        {
            cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
            cls_FHL_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, ddl_ID_EntidadNegocioClienteDestino.SelectedValue, ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
        }
        /// <summary>
        /// A new destination address changes the contact and the service time, but not the address
        /// list.
        /// </summary>
        protected void ddl_ID_EntidadNegocioDireccionDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            cls_FHL_Combos.EntidadNegocioDireccion_CargaContacto(txtOsa_ContactoEntrega, ddl_ID_EntidadNegocioClienteDestino.SelectedValue, ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
            calculaTiempoEstimadoServicio();
        }
        /// <summary>
        /// Origin changes touch only the origin lists and contact; the service time depends on the
        /// destination alone.
        /// </summary>
        protected void ddl_ID_EntidadNegocioClienteOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaCombo_EntidadNegocioDireccion_Origen();
        }
        protected void ddl_ID_EntidadNegocioDireccionOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaContacto_Origen();
        }

        /// <summary>
        /// Binds the detail grid for the session ticket: a kit id above 0 shows that kit's lines,
        /// otherwise all order lines are shown.
        /// </summary>
        private void cargaGridOrdenSalidaDetalle()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            DataSet dsResults = null;
            int intWork = 0;
            oOSA.ID_Incidencia = Session["ID_Incidencia"].ToString();
            oOSA.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oOSA.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            oOSA.Osa_ProductoDet = "";
            int.TryParse(txtID_ProductoKit.Value.Trim(), out intWork);
            if (intWork > 0)
            {
                oOSA.ID_ProductoKit = intWork;
                dsResults = oOSA.Detalle_Consulta_DetalleKit();
            }
            else
            {
                dsResults = oOSA.ObtienePartidasDetalle();
            }
            // When the last table has no rows, one blank row is appended so the bound grid has at
            // least one row to render.
            if (dsResults != null && dsResults.Tables.Count > 0 && dsResults.Tables[dsResults.Tables.Count - 1].Rows.Count == 0)
            {
                DataRow drEmpty = dsResults.Tables[dsResults.Tables.Count - 1].NewRow();
                dsResults.Tables[dsResults.Tables.Count - 1].Rows.Add(drEmpty);
            }

            grdOrdenSalidaDetalle.DataSource = dsResults;
            grdOrdenSalidaDetalle.DataBind();
        }
        /// <summary>
        /// Binds the grouped-detail grid for the session ticket, appending one blank row to the
        /// last table when it is empty.
        /// </summary>
        private void cargaGridOrdenSalidaDetalle_Consulta_Agrupado()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSD = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            oOSD.ID_Incidencia = Session["ID_Incidencia"].ToString();
            DataSet dsResults = oOSD.Detalle_Consulta_Agrupado();
            if (dsResults != null && dsResults.Tables.Count > 0 && dsResults.Tables[dsResults.Tables.Count - 1].Rows.Count == 0)
            {
                DataRow drEmpty = dsResults.Tables[dsResults.Tables.Count - 1].NewRow();
                dsResults.Tables[dsResults.Tables.Count - 1].Rows.Add(drEmpty);
            }

            grdDetalle_Agrupado.DataSource = dsResults;
            grdDetalle_Agrupado.DataBind();
        }

        /// <summary>
        /// Saves the product chosen in the single-line combo with the typed quantity as a new line,
        /// after rejecting a missing product or a negative quantity.
        /// </summary>
        private bool guardaDetalle()
        {
            bool bRegresa = false;
            ClsUtilities oCls_Utils = new ClsUtilities();
            int intID_Producto;
            int.TryParse(ddl_ID_Producto.SelectedValue.ToString().Trim(), out intID_Producto);
            // A blank value or any id at or below 0, such as "-1", counts as no product.
            if (ddl_ID_Producto.SelectedValue.ToString().Trim() == "" || intID_Producto <= 0)
            {
                if (Session["culture"].ToString() == "es-MX")
                    clsMELVIFEN_Utils.muestraError(this, "Es necesario seleccionar un producto");
                else
                    clsMELVIFEN_Utils.muestraError(this, "You need to select a product");
                return bRegresa;
            }
            decimal decOsd_Cantidad;
            // Writes back a normalized quantity: " 2.5 " becomes "2.5", while "abc" fails to parse
            // and becomes "0".
            this.txtOsd_Cantidad.Value = decimal.TryParse(txtOsd_Cantidad.Value.Trim(), out decOsd_Cantidad) ? decOsd_Cantidad.ToString() : decOsd_Cantidad.ToString();
            if (oCls_Utils.IsNumeric(txtOsd_Cantidad.Value))
            {
                if (decOsd_Cantidad < 0)
                {
                    if (Session["culture"].ToString() == "es-MX")
                        clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                    else
                        clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                    return bRegresa;
                }
            }
            // Passes detail id 0 with an empty lot and serial through the overload chain to the
            // main guardaDetalleUnitario.
            bRegresa = guardaDetalleUnitario(intID_Producto, decOsd_Cantidad);
            return bRegresa;
        }
        /// <summary>
        /// Checks availability for the hidden ticket first; only a passing check sends the order
        /// on, and each failure case opens its own message or modal.
        /// </summary>
        protected void imgEnviarOrdenSalida_Click(object sender, ImageClickEventArgs e)
        {
            int intWork;
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());
            oOSA.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out intWork) ? intWork : intWork;
            oOSA.ID_Incidencia = this.txtID_Incidencia.Value.Trim();
            if (!oOSA.ValidaDisponible())
            {
                // A single result row with a blank ID_Producto means an order-level message rather
                // than per-product shortages.
                if (oOSA.LastTable().Rows.Count == 1 && oOSA.LastRow()["ID_Producto"].ToString().Trim() == "")
                {
                    clsMELVIFEN_Utils.muestraError(this, oOSA.MensajeDeResultado);
                }
                else
                    if (oOSA.LastTable().Rows.Count > 0 && oOSA.LastRow()["MaletaVacia"].ToString().Trim().Length > 0 && bool.Parse(oOSA.LastRow()["MaletaVacia"].ToString().Trim()) && oOSA.LastRow()["ErrorMaleta"].ToString().Trim() == "0")
                {
                    // Chosen when the last row reports MaletaVacia true and ErrorMaleta "0".
                    // bool.Parse accepts only "True" or "False" text, case-insensitive, and throws
                    // on anything else.
                    clsMELVIFEN_Utils.registraScript(this, "$('#modDisponibleValidaCeroPor').modal();" + afterModalShown());
                }
                else
                        if (oOSA.LastTable().Rows.Count > 0 && oOSA.LastRow()["MaletaVacia"].ToString().Trim().Length > 0 && bool.Parse(oOSA.LastRow()["MaletaVacia"].ToString().Trim()) && oOSA.LastRow()["ErrorMaleta"].ToString().Trim() == "2")
                {
                    // ErrorMaleta "2" with MaletaVacia true shows the row's ErrorDesc.
                    clsMELVIFEN_Utils.muestraError(this, oOSA.LastRow()["ErrorDesc"].ToString().Trim());
                }
                else
                {
                    // Every other failure lists the shortages in a modal, from which
                    // imgEnviarConDisponibleParcial can send the order anyway.
                    grdDisponibleValida.DataSource = oOSA.Resultado;
                    grdDisponibleValida.DataBind();
                    clsMELVIFEN_Utils.registraScript(this, "$('#modDisponibleValida').modal();" + afterModalShown());
                }
            }
            else
            {
                generaTicketOperacion();
            }
        }
        /// <summary>
        /// Both the send button, after a passing check, and the partial-availability button end
        /// here.
        /// </summary>
        private void generaTicketOperacion()
        {
            enviarATablasOperacion();
        }
        /// <summary>
        /// Sends the order for the hidden ticket and shows the result message, whether success or
        /// error.
        /// </summary>
        private void enviarATablasOperacion()
        {
            int intWork;
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            oOSA.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out intWork) ? intWork : intWork;
            oOSA.ID_Incidencia = this.txtID_Incidencia.Value.Trim();
            if (oOSA.enviarOrdenSalidaATablasProduccion())
            {
                clsMELVIFEN_Utils.muestraExito(this, oOSA.MensajeDeResultado);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, oOSA.MensajeDeResultado);
            }
        }
        protected void imgGuardaEntidadNegocioDireccion_Click(object sender, ImageClickEventArgs e)
        {
            guardaEntidadNegocioDireccion();
        }
        /// <summary>
        /// Adds a delivery address to the selected destination client and, when that succeeds,
        /// selects it in the destination address list.
        /// </summary>
        private void guardaEntidadNegocioDireccion()
        {
            int intWork;
            clsMELVIFEN_Cat_EntidadNegocioDireccion oENDir = new clsMELVIFEN_Cat_EntidadNegocioDireccion();
            oENDir.BaseDeDatos = Session["sBase"].ToString();
            // The person and the user ids are both taken from Session["ID_Persona"]; a parse
            // failure gives 0.
            oENDir.ID_Persona = int.TryParse(Session["ID_Persona"].ToString(), out intWork) ? intWork : intWork;
            oENDir.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out intWork) ? intWork : intWork;
            oENDir.ID_EntidadNegocio = int.TryParse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue, out intWork) ? intWork : intWork;
            // The country is fixed to "MEX" for addresses added here.
            oENDir.ID_Pais = "MEX";
            oENDir.End_Pais = "MEX";
            oENDir.End_Calle = this.txtEnd_Calle.Value.Trim();
            oENDir.End_Contacto = this.txtEnd_Contacto.Value.Trim();
            oENDir.End_CP = this.txtEnd_CP.Value.Trim();
            // After a successful save, asignaValores supplies the new address id used to select
            // the reloaded item.
            if (oENDir.Guarda())
            {
                oENDir.asignaValores();
                this.txtEnd_Calle.Value = "";
                this.txtEnd_Contacto.Value = "";
                this.txtEnd_CP.Value = "";
                cls_FHL_Combos.EntidadNegocioDireccion_CargaCombo(ddl_ID_EntidadNegocioDireccionDestino, ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
                cls_FHL_Combos.setValue(ddl_ID_EntidadNegocioDireccionDestino, oENDir.ID_EntidadNegocioDireccion);
                clsMELVIFEN_Utils.muestraExito(this, oENDir.MensajeDeResultado);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, oENDir.MensajeDeResultado);
            }
        }
        /// <summary>
        /// Reloads destination clients by the typed search text, then their addresses and contact,
        /// then scrolls to the delivery section and recomputes the service time.
        /// </summary>
        protected void imgBuscaDestino_Click(object sender, ImageClickEventArgs e)
        {
            Wms_Classes.cls_FHL_Combos.EntidadNegocio_CargaClienteDestino(ddl_ID_EntidadNegocioClienteDestino, txtBuscaDestino.Value);
            CargaCombo_EntidadNegocioDireccion_Destino();
            clsMELVIFEN_Utils.registraScript(this, "$('html,body').animate({scrollTop: $('#divEntrega').offset().top - 105},'slow');");
            calculaTiempoEstimadoServicio();
        }
        /// <summary>
        /// For priority 1 with a destination client and address selected, shows the two estimated
        /// service times and sets both commitment dates to now plus the first estimate.
        /// </summary>
        private void calculaTiempoEstimadoServicio()
        {
            // SelectedValue is "" when a list has no selected item, so empty lists skip the
            // calculation. A value such as "-1" still passes and is parsed.
            if (ddl_ID_EntidadNegocioClienteDestino.SelectedValue != "" && ddl_ID_EntidadNegocioDireccionDestino.SelectedValue != "")
            {
                clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());

                oOSA.ID_EntidadNegocio = int.Parse(ddl_ID_EntidadNegocioClienteDestino.SelectedValue);
                oOSA.ID_EntidadNegocioDireccion = int.Parse(ddl_ID_EntidadNegocioDireccionDestino.SelectedValue);
                // Other priorities skip the query; rangoEntragaCliente_SetEnabled below then
                // clears the label.
                if (ddl_ID_Prioridad.SelectedValue == "1")
                {
                    oOSA.TiempoEstimadoServicio();
                    oOSA.asignaValores();
                    // Any exception inside this block is swallowed, so the labels and dates may be
                    // left partly updated.
                    try
                    {
                        lblTiempoEstimadoServicio.InnerText = "";
                        // Example: 2 hours and 30 minutes gives "2 hrs. 30 min."; 0 hours and 45
                        // minutes gives " 45 min." with a leading space.
                        if (oOSA.HorasServicio > 0)
                        {
                            lblTiempoEstimadoServicio.InnerText = oOSA.HorasServicio.ToString() + " hrs.";
                        }
                        if (oOSA.MinutosServicio > 0)
                        {
                            lblTiempoEstimadoServicio.InnerText += " " + oOSA.MinutosServicio.ToString() + " min.";
                        }

                        lblTiempoEstimadoServicioFH_Sur.InnerText = "";
                        if (oOSA.HorasServicioFH_Sur > 0)
                        {
                            lblTiempoEstimadoServicioFH_Sur.InnerText = oOSA.HorasServicioFH_Sur.ToString() + " hrs.";
                        }
                        if (oOSA.MinutosServicioFH_Sur > 0)
                        {
                            lblTiempoEstimadoServicioFH_Sur.InnerText += " " + oOSA.MinutosServicioFH_Sur.ToString() + " min.";
                        }
                        // Both commitment dates get the same value, the server's current time plus
                        // HorasServicio and MinutosServicio; the second estimate only affects its
                        // label.
                        txtOsa_FechaCompromisoInicio.Value = DateTime.Now.AddHours(oOSA.HorasServicio).AddMinutes(oOSA.MinutosServicio).ToString("dd/MM/yyyy HH:mm");
                        txtOsa_FechaCompromisoTermino.Value = DateTime.Now.AddHours(oOSA.HorasServicio).AddMinutes(oOSA.MinutosServicio).ToString("dd/MM/yyyy HH:mm");

                    }
                    catch { }
                }
            }
            // Runs even when no calculation was made, so the date inputs always follow the current
            // priority.
            rangoEntragaCliente_SetEnabled();
        }
        /// <summary>
        /// Priority "1" locks both commitment date inputs because they are computed; any other
        /// priority unlocks them and clears the estimate label.
        /// </summary>
        private void rangoEntragaCliente_SetEnabled()
        {
            if (ddl_ID_Prioridad.SelectedValue == "1")
            {
                txtOsa_FechaCompromisoInicio.Disabled = true;
                txtOsa_FechaCompromisoTermino.Disabled = true;
            }
            else
            {
                txtOsa_FechaCompromisoInicio.Disabled = false;
                txtOsa_FechaCompromisoTermino.Disabled = false;
                lblTiempoEstimadoServicio.InnerText = "";
            }
        }
        /// <summary>
        /// Reloads the relacionada list filtered by type 3 and the typed search text.
        /// </summary>
        protected void imgBuscaEntidadNegocioRelacionada_Click(object sender, ImageClickEventArgs e)
        {
            cls_FHL_Combos.EntidadNegocio_Carga_EntidadNegocioTipo(ddl_ID_EntidadNegocioRelacionada, 3, this.txtBuscaEntidadNegocioRelacionada.Value.Trim());
        }
        protected void imgSeguimiento_Click(object sender, ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_PrcSeguimientoGuias.aspx");
        }

        /// <summary>
        /// Removes a line by saving quantity "0" for its detail id; if the removed product is the
        /// kit being shown, its panel is hidden and the kit fields are cleared.
        /// </summary>
        protected void imgProductoElimina_Click(object sender, ImageClickEventArgs e)
        {
            if (guardaDetalleUnitario(txtID_Producto.Value.Trim(), "0", txtID_OrdenSalidaDetalle.Value.Trim()))
            {
                // Compared as trimmed text, so "12" and " 12 " match.
                if (txtID_Producto.Value.Trim() == txtID_ProductoKit.Value.Trim())
                {
                    txtID_ProductoKit.Value = "";
                    txtID_ProductoKit_Descripcion.Value = "";
                    clsMELVIFEN_Utils.registraScript(this, "$('#div_GrdOrdenSalidaDetalle').css('display', 'none');");
                }
            }
        }
        /// <summary>
        /// String form with detail id "0", as for a new line.
        /// </summary>
        private bool guardaDetalleUnitario(string tempID_Producto, string tempOsd_Cantidad)
        {
            return guardaDetalleUnitario(tempID_Producto, tempOsd_Cantidad, "0");
        }
        /// <summary>
        /// Converts text arguments to numbers; any that fail to parse become 0, so a bad quantity
        /// is saved as 0.
        /// </summary>
        private bool guardaDetalleUnitario(string tempID_Producto, string tempOsd_Cantidad, string tempID_OrdenSalidaDetalle)
        {
            int intID_Producto = 0;
            int intID_OrdenSalidaDetalle = 0;
            decimal decOsd_Cantidad = 0;
            int.TryParse(tempID_OrdenSalidaDetalle, out intID_OrdenSalidaDetalle);
            int.TryParse(tempID_Producto, out intID_Producto);
            decimal.TryParse(tempOsd_Cantidad, out decOsd_Cantidad);
            return guardaDetalleUnitario(intID_Producto, decOsd_Cantidad, intID_OrdenSalidaDetalle);
        }
        /// <summary>
        /// Saves the edited quantity for an existing detail id; messages come from the main
        /// overload.
        /// </summary>
        protected void imgEditaPartida_Click(object sender, ImageClickEventArgs e)
        {
            guardaDetalleUnitario(txtID_Producto.Value.Trim(), txtCantidadEdita.Value.Trim(), txtID_OrdenSalidaDetalle.Value.Trim());
        }

        /// <summary>
        /// Bulk save of the products checked in the modal.
        /// </summary>
        protected void imgGuardaDetalleMasivo_Click(object sender, ImageClickEventArgs e)
        {
            guardaDetalleMasivo();
        }
        /// <summary>
        /// Saves the header and every selected line inside one transaction: the first failure rolls
        /// back everything, header included. The method always returns false.
        /// </summary>
        private bool guardaDetalleMasivo()
        {
            bool bRegresa = false;
            // An empty selection stops before any transaction is opened.
            if (txtID_Producto_Seleccionado.Value == "")
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe seleccionar al menos una partida para guardar en este ticket.");
                return bRegresa;
            }
            int intID_Producto;
            int intOsd_Cantidad;
            string strOsd_Lote;
            string strOsd_Serie;

            // Example: "12,3,L1,S9|15,1,," yields two groups; empty groups from "||" are dropped.
            string[] strSplitProductoDetalles = txtID_Producto_Seleccionado.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // The transaction holder must be created and started before guardaOSA, which borrows
            // it only when transaccionIniciada is true.
            inicializaOSA_Masiva();
            oOSA_Masiva.BeginTransaction();
            if (guardaOSA())
            {
                foreach (string strDetalle in strSplitProductoDetalles)
                {
                    // Empty pieces are kept, so "15,1,," gives four parts with a blank lot and
                    // serial; a group with fewer than four parts throws IndexOutOfRangeException.
                    string[] strSplitDetalle = strDetalle.Split(new char[] { ',' });
                    int.TryParse(strSplitDetalle[0].Trim(), out intID_Producto);
                    // The quantity is parsed as an int, so "2.5" fails and becomes 0; it is then
                    // widened to decimal for the save.
                    int.TryParse(strSplitDetalle[1].Trim(), out intOsd_Cantidad);
                    strOsd_Lote = strSplitDetalle[2].Trim();
                    strOsd_Serie = strSplitDetalle[3].Trim();
                    if (!guardaDetalleUnitario(intID_Producto, intOsd_Cantidad, strOsd_Lote, strOsd_Serie))
                    {
                        // Rolling back here also undoes the header saved by guardaOSA in this
                        // transaction.
                        oOSA_Masiva.Rollback(); return false;
                    }
                    intID_Producto = 0;
                    intOsd_Cantidad = 0;
                }
                // The order is reloaded for display after the commit: the reload creates its own
                // objects and does not borrow the transaction, so it sees the lines once committed.
                oOSA_Masiva.Commit();
                cargaOrdenSalida();
            }
            else
            {
                oOSA_Masiva.Rollback();
            }
            return bRegresa;
        }
        /// <summary>
        /// Overload for a new line with no lot or serial.
        /// </summary>
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad)
        {
            return guardaDetalleUnitario(tempID_Producto, tempOsd_Cantidad, 0);
        }
        /// <summary>
        /// Overload for an existing or new line by detail id, with no lot or serial.
        /// </summary>
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad, int inttempID_OrdenSalidaDetalle)
        {
            return guardaDetalleUnitario(tempID_Producto, tempOsd_Cantidad, "", "", inttempID_OrdenSalidaDetalle);
        }
        /// <summary>
        /// Overload for a new line with a lot and serial, used by the bulk save.
        /// </summary>
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad, string tempOsd_Lote, string tempOsd_Serie)
        {
            return guardaDetalleUnitario(tempID_Producto, tempOsd_Cantidad, tempOsd_Lote, tempOsd_Serie, 0);
        }
        /// <summary>
        /// Saves one detail line for the session ticket. In bulk mode it joins the shared
        /// transaction and skips messages and grid refresh; otherwise it reports the result and
        /// reloads both grids.
        /// </summary>
        private bool guardaDetalleUnitario(int tempID_Producto, decimal tempOsd_Cantidad, string tempOsd_Lote, string tempOsd_Serie, int intID_OrdenSalidaDetalle)
        {
            bool bRegresa = false;
            ClsUtilities oCls_Utils = new ClsUtilities();
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSD = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());

            // Borrowed only while a bulk transaction is active; otherwise the save uses the
            // object's own connection.
            if (oOSA_Masiva != null && oOSA_Masiva.transaccionIniciada)
            {
                oOSD.transaccionIniciada = oOSA_Masiva.transaccionIniciada;
                oOSD.oTran = oOSA_Masiva.oTran;
                oOSD.oConexion = oOSA_Masiva.oConexion;
            }
            // Negative quantities are rejected before any database call, and in bulk mode this
            // makes the caller roll back.
            if (tempOsd_Cantidad < 0)
            {
                if (Session["culture"].ToString() == "es-MX")
                    clsMELVIFEN_Utils.muestraError(this, "La cantidad solicitada no puede ser negativa");
                else
                    clsMELVIFEN_Utils.muestraError(this, "The amount requested can not be negative");
                return bRegresa;
            }
            oOSD.ID_Incidencia = Session["ID_Incidencia"].ToString();
            oOSD.ID_Producto = int.Parse(tempID_Producto.ToString());
            oOSD.Osd_Cantidad = tempOsd_Cantidad;
            // Blank or whitespace lot and serial are sent as ""; callers must pass non-null
            // strings because Trim is called on them.
            oOSD.Osd_Lote = ""; if (tempOsd_Lote.Trim().Length > 0) { oOSD.Osd_Lote = tempOsd_Lote.Trim(); }
            oOSD.Osd_Serie = ""; if (tempOsd_Serie.Trim().Length > 0) { oOSD.Osd_Serie = tempOsd_Serie.Trim(); }
            // A detail id of 0 is passed for new lines; a positive id names an existing line to
            // update.
            oOSD.ID_OrdenSalidaDetalle = intID_OrdenSalidaDetalle;
            oOSD.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oOSD.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            DataSet dsRes = oOSD.GuardaOrdenSalidaDetalle();
            // Success is decided by the Error column of the first row in the last returned table.
            if (clsMELVIFEN_Utils.LastTable(dsRes).Rows[0]["Error"].ToString() == "0")
            {
                // Messages and refresh are skipped in bulk mode so one commit and one reload cover
                // all lines.
                if (oOSA_Masiva == null || !oOSA_Masiva.transaccionIniciada)
                {
                    if (Session["Culture"].ToString() == "es-MX")
                        clsMELVIFEN_Utils.muestraExito(this, "Datos Guardados");
                    else
                        clsMELVIFEN_Utils.muestraExito(this, "Data Saved");

                    this.txtOsd_Cantidad.Value = "";
                    // Clearing the product combo leaves SelectedValue empty, so a later header
                    // save does not add this line again through guardaDetalle.
                    ddl_ID_Producto.Items.Clear();
                    cargaGridOrdenSalidaDetalle();
                    cargaGridOrdenSalidaDetalle_Consulta_Agrupado();
                }
                bRegresa = true;
            }
            else
            {
                // The code "20" is read from the first table and shows the scanned-item message;
                // any other code shows MensajeDeResultado.
                if (dsRes.Tables[0].Rows[0]["Error"].ToString() == "20")
                {
                    if (Session["Culture"].ToString() == "es-MX")
                        clsMELVIFEN_Utils.muestraError(this, "No se puede desapartar ya se escaneo");
                    else
                        clsMELVIFEN_Utils.muestraError(this, "Can not remove the hold, if it was scanned");
                }
                else
                {
                    if (Session["Culture"].ToString() == "es-MX")
                        clsMELVIFEN_Utils.muestraError(this, oOSD.MensajeDeResultado);
                    else
                        clsMELVIFEN_Utils.muestraError(this, oOSD.MensajeDeResultado);
                }
                bRegresa = false;
            }
            return bRegresa;
        }

        /// <summary>
        /// Prepares a fresh transaction holder with the session user, role and ticket for
        /// guardaDetalleMasivo.
        /// </summary>
        private void inicializaOSA_Masiva()
        {
            oOSA_Masiva = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString().Trim());
            oOSA_Masiva.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oOSA_Masiva.ID_Roll = int.Parse(Session["sRol"].ToString().Trim());
            // For a new order the ticket is left unset because none exists yet.
            if (Session["ID_Incidencia"] != null && Session["ID_Incidencia"].ToString().Trim().Length > 0)
            {
                oOSA_Masiva.ID_Incidencia = Session["ID_Incidencia"].ToString();
            }
        }

        /// <summary>
        /// Reloads the detail grid, which shows the kit's lines when a kit id is set, and scrolls
        /// to it.
        /// </summary>
        protected void imgDetalleDeProductoKit_Click(object sender, ImageClickEventArgs e)
        {
            cargaGridOrdenSalidaDetalle();
            clsMELVIFEN_Utils.registraScript(this, "$('html,body').animate({scrollTop: $('#div_GrdOrdenSalidaDetalle').offset().top - 105},'slow');");
        }

        /// <summary>
        /// Sends the order without repeating the availability check that led to the
        /// partial-availability modal.
        /// </summary>
        protected void imgEnviarConDisponibleParcial_Click(object sender, ImageClickEventArgs e)
        {
            generaTicketOperacion();
        }
        #endregion

        /// <summary>
        /// The priority decides whether the service time is computed and whether the dates are
        /// locked.
        /// </summary>
        protected void ddl_ID_Prioridad_SelectedIndexChanged(object sender, EventArgs e)
        {
            calculaTiempoEstimadoServicio();
        }

        #region <Favoritos>
        /// <summary>
        /// Lists the user's favorite products in a grid and opens the favorites modal.
        /// </summary>
        protected void imgFavoritos_Click(object sender, ImageClickEventArgs e)
        {
            clsMELVIFEN_PersonaProductoFavorito oFav = new clsMELVIFEN_PersonaProductoFavorito();
            oFav.BaseDeDatos = Session["sBase"].ToString().Trim();
            oFav.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oFav.ID_Persona = int.Parse(Session["ID_Persona"].ToString());
            grdFavorito.DataSource = oFav.Consulta();
            grdFavorito.DataBind();
            clsMELVIFEN_Utils.registraScript(this, "$('#modFavorito').modal();" + afterModalShown());
        }
        /// <summary>
        /// Returns the client call appended after each modal-opening script.
        /// </summary>
        public string afterModalShown()
        {
            return "afterModalShown();";
        }

        protected void imgGuardaFavorito_Click(object sender, ImageClickEventArgs e)
        {
            guardaFavorito();
        }
        /// <summary>
        /// Saves every favorite row's checked state in one transaction: checked saves status 1 and
        /// unchecked status 2. The first failed save rolls back and stops.
        /// </summary>
        public bool guardaFavorito()
        {
            bool bRegresa = false;
            HtmlInputHidden oInHidID_Producto = null;
            HtmlInputCheckBox oInChkID_Status = null;
            int intStatus = 0;
            int intID_Producto = 0;
            clsMELVIFEN_PersonaProductoFavorito oPerProFav = new clsMELVIFEN_PersonaProductoFavorito();
            oPerProFav.BaseDeDatos = Session["sBase"].ToString().Trim();
            oPerProFav.ID_PersonaUsuario = int.Parse(Session["ID_Persona"].ToString());
            oPerProFav.ID_Persona = int.Parse(Session["ID_Persona"].ToString());

            // The transaction covers every row; nothing is kept unless Commit succeeds.
            oPerProFav.BeginTransaction();
            foreach (DataGridItem grdGridItem in grdFavorito.Items)
            {
                foreach (TableCell grdTableCell in grdGridItem.Cells)
                {
                    foreach (Control grdControl in grdTableCell.Controls)
                    {
                        // Controls are matched by a substring of their ID.
                        if (grdControl.ID != null && grdControl.ID.Contains("hdnID_Producto"))
                        {
                            oInHidID_Producto = (HtmlInputHidden)grdControl;
                            int.TryParse(oInHidID_Producto.Value.Trim(), out intID_Producto);
                        }
                        else if (grdControl.ID != null && grdControl.ID.Contains("chkID_Estatus"))
                        {
                            oInChkID_Status = (HtmlInputCheckBox)grdControl;
                            if (oInChkID_Status.Checked == true)
                            {
                                intStatus = 1;
                            }
                            else if (oInChkID_Status.Checked == false)
                            {
                                intStatus = 2;
                            }
                        }
                        // A pair is saved as soon as both controls have been seen with a product
                        // id above 0; the fields are then reset for the next pair.
                        if (oInHidID_Producto != null && oInChkID_Status != null && intID_Producto > 0 && intStatus > 0)
                        {
                            oPerProFav.ID_Producto = intID_Producto;
                            oPerProFav.ID_Estatus = intStatus;
                            if (!oPerProFav.Guarda())
                            {
                                clsMELVIFEN_Utils.muestraError(this, oPerProFav.MensajeDeResultado);
                                oPerProFav.Rollback();
                                return bRegresa;
                            }
                            oInHidID_Producto = null;
                            oInChkID_Status = null;
                            intStatus = 0;
                            intID_Producto = 0;
                        }
                    }
                    // Resetting after each cell means a hidden field and its checkbox are paired
                    // only when both sit in the same cell.
                    oInHidID_Producto = null;
                    oInChkID_Status = null;
                    intStatus = 0;
                    intID_Producto = 0;
                }
            }
            // The message is read before Commit is called, and that text is what is shown on
            // success.
            string sMensaje = oPerProFav.MensajeDeResultado;
            if (oPerProFav.Commit())
            {
                bRegresa = true;
                clsMELVIFEN_Utils.muestraExito(this, sMensaje);
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, oPerProFav.MensajeDeResultado);
                oPerProFav.Rollback();
            }
            return bRegresa;
        }
        #endregion <Favoritos>

        /// <summary>
        /// Searches products for the session ticket and binds the results, or shows the server
        /// error and clears the grid.
        /// </summary>
        protected void imgBuscaPrd_Click(object sender, ImageClickEventArgs e)
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOS = new clsMELVIFEN_Prc_OrdenSalida_Mobil(Session["sBase"].ToString());
            // With no ticket in session the search is sent with an empty ticket.
            oOS.ID_Incidencia = (Session["ID_Incidencia"] != null ? Session["ID_Incidencia"].ToString() : "");
            oOS.Osa_Producto = this.txtBuscaPrd.Value;
            DataSet dsRes = oOS.DatosBusquedaProductoMaleta();
            // An empty last table gets a blank row before the Error check below reads row 0.
            if (dsRes != null && dsRes.Tables.Count > 0 && dsRes.Tables[dsRes.Tables.Count - 1].Rows.Count == 0)
            {
                DataRow drEmpty = dsRes.Tables[dsRes.Tables.Count - 1].NewRow();
                dsRes.Tables[dsRes.Tables.Count - 1].Rows.Add(drEmpty);
            }

            // Decided by the Error cell of the first row of the last table.
            if (clsMELVIFEN_Utils.LastTable(dsRes).Rows[0]["Error"].ToString() == "0")
            {
                DatagridPrdMaleta.DataSource = dsRes;
                DatagridPrdMaleta.DataBind();
            }
            else
            {
                clsMELVIFEN_Utils.muestraError(this, clsMELVIFEN_Utils.LastTable(dsRes).Rows[0]["ErrorDesc"].ToString());
                DatagridPrdMaleta.DataSource = null;
                DatagridPrdMaleta.DataBind();
            }
        }

        #region<Reportes>
        /// <summary>
        /// Opens the expiry-report template for the session's database and, when that succeeds,
        /// hands report generation to a popup page.
        /// </summary>
        protected void imgPrdCaducidad_Click(object sender, EventArgs e)
        {
            try
            {
                clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(HttpContext.Current.Session["sBase"].ToString());

                DataAccess oData = new DataAccess();

                string sentencia = "EXEC sp_MELVIFEN_Rpt_CaducidadProductos";

                oData.DataBase = "FH_CLIENTE";
                // The template path is the page folder, then "informes", then the session database
                // name, then the file name.
                string ruta = Server.MapPath("") + "\\informes\\" + Session["sBase"].ToString();
                string archivo = "MELVIFEN_Rpt_Caducidades.xls";
                XlsFile xls = new XlsFile(true);
                // If Open throws, for example when the template is missing, the catch shows the
                // message and GeneraRptExcel is not reached.
                xls.Open(ruta + "\\" + archivo);
                GeneraRptExcel(sentencia, "MELVIFEN_Rpt_Caducidades", "DIS");
            }
            catch (Exception ex)
            {
                clsMELVIFEN_Utils.muestraError(this, ex.Message);
            }
        }
        /// <summary>
        /// Passes the query, template and output name to the popup page through Session, because
        /// the popup URL carries no parameters.
        /// </summary>
        private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string NombreArchivo)
        {
            // Session.Add replaces an existing value under the same key, so each report request
            // overwrites the previous one.
            Session.Add("XlsSentencia", lsSentencia);
            Session.Add("XlsPlantilla", lsPlantilla);
            Session.Add("XlsNomArchivo", NombreArchivo);
            Session.Add("XlsBase", "");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<script language='javascript'>");
            sb.Append("window.open('MELVIFEN_Prc_GeneraExcel.aspx','Impresion','width=10,height=10,scrollbars=NO,left=250,top=350,Location=NO,Menubar=NO,Status=NO,Toolbar=NO')");
            sb.Append("</script>");
            // addScriptTags is false because the builder already wraps the call in script tags.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "ajax", sb.ToString(), false);
        }
        #endregion <Reportes>

        #region<Validar Recolecciones de Maletas>
        /// <summary>
        /// Static page method callable over HTTP; EnableSession gives it the caller's session
        /// through HttpContext.Current. Returns the server's ErrorDesc text after asignaValores.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static string MaletaPendieteRecoleccion_DataList()
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(HttpContext.Current.Session["sBase"].ToString());
            int intID_Persona;
            int.TryParse(HttpContext.Current.Session["ID_Persona"].ToString(), out intID_Persona);
            oOSA.ID_PersonaUsuario = intID_Persona;
            oOSA.MaletaPendieteRecoleccion_DataList();
            oOSA.asignaValores();
            return oOSA.ErrorDesc;
        }
        #endregion<Validar Recolecciones de Maletas>

        #region<WS>
        /// <summary>
        /// Shape returned by Producto_Disponible_WS; asignaValores, inherited from
        /// clsFHL_ClaseBase, fills it from a result row.
        /// </summary>
        public class Producto_Disponible : clsFHL_ClaseBase
        {
            public int ID_Producto { get; set; }
            public string Prd_ClaveProducto { get; set; }
            public string Prd_Descripcion { get; set; }
            public string Concatenacion { get; set; }
            public string Oed_CantidadDisponible { get; set; }
            public string TiempoEstimado { get; set; }
            public int ID_ProductoKit { get; set; }
            public int ID_ProductoKitFamilia { get; set; }
            public int MinutosServicio { get; set; }
            public int HorasServicio { get; set; }
            public string TiempoEstimadoServicio { get; set; }
            public int MinutosServicioFH_Sur { get; set; }
            public int HorasServicioFH_Sur { get; set; }
            public string TiempoEstimadoServicioFH_Sur { get; set; }
        }

        /// <summary>
        /// Returns at most 1000 available products for the search text and distribution procedure.
        /// Unlike cargaGridProducto, it sets no destination client, address or product family.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static List<Producto_Disponible> Producto_Disponible_WS(string strBusqueda, int tempID_ProcedimientoDistribucion)
        {
            // Counts rows added, to cap the result.
            int intLimiteRegistros = 0;

            List<Producto_Disponible> lstDevol = new List<Producto_Disponible>();
 
            clsFHL_Cat_Producto oProducto = new clsFHL_Cat_Producto();
            oProducto.BasedeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
            oProducto.Prd_ClaveProducto = strBusqueda.Trim();
            oProducto.ID_PersonaUsuario = int.Parse(HttpContext.Current.Session["ID_Persona"].ToString());
            oProducto.ID_ProcedimientoDistribucion = tempID_ProcedimientoDistribucion;
            oProducto.Tipo = "0";
            DataSet dsResults = oProducto.Producto_Disponible();

            foreach (DataRow dr in dsResults.Tables[0].Rows)
            {
                intLimiteRegistros = intLimiteRegistros + 1;
                Producto_Disponible Producto = new Producto_Disponible();
                // Both defaults are set before asignaValores(dr), so any value that call assigns
                // from the row replaces them.
                Producto.Oed_CantidadDisponible = "0";
                Producto.TiempoEstimado = "0";
                Producto.asignaValores(dr);
                lstDevol.Add(Producto);

                // The count rises before the add, so the 1000th row is added and then the loop
                // stops.
                if (intLimiteRegistros > 999)
                    break;
            }                        
            return lstDevol;
        }
        #endregion

        #region <DatosEntrega>
        /// <summary>
        /// Shape returned by DatosEntrega_Consulta, filled from the last result row by
        /// asignaValores.
        /// </summary>
        public class DatosEntrega : clsFHL_ClaseBase
        {
            public string ID_Incidencia { get; set; }
            public int ID_EntidadNegocio { get; set; }
            public int ID_EntidadNegocioDireccion { get; set; }
            public string Ene_RazonSocial { get; set; }
            public string End_Calle { get; set; }
            public string Osa_ContactoEntrega { get; set; }
            public string Osa_Area { get; set; }
            public string Osa_AreaContacto { get; set; }

            public int Error { get; set; }
            public string  ErrorDesc { get; set; }

            public int MinutosServicio { get; set; }
            public int HorasServicio { get; set; }
            public string TiempoEstimadoServicio { get; set; }
            public string FechaHoraEstimadoServicio { get; set; }

            public int MinutosServicioFH_Sur { get; set; }
            public int HorasServicioFH_Sur { get; set; }
            public string TiempoEstimadoServicioFH_Sur { get; set; }
            public string FechaHoraEstimadoServicioFH_Sur { get; set; }
            public int ID_Cedis { get; set; }
        }

        /// <summary>
        /// Returns the delivery data for a ticket using the session's database and user.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public static DatosEntrega DatosEntrega_Consulta(string strID_Incidencia)
        {
            clsMELVIFEN_Prc_OrdenSalida_Mobil oOSA = new clsMELVIFEN_Prc_OrdenSalida_Mobil(HttpContext.Current.Session["sBase"].ToString());
            int intID_Persona;
            int.TryParse(HttpContext.Current.Session["ID_Persona"].ToString(), out intID_Persona);
            oOSA.ID_PersonaUsuario = intID_Persona;
            // Every single quote is doubled and the result trimmed before the ticket is set on the
            // query object.
            oOSA.ID_Incidencia = strID_Incidencia.Replace("'","''").Trim();
            oOSA.DatosEntrega_Consulta();
            
            DatosEntrega Entrega = new DatosEntrega();
            // Only the last row of the last result table is mapped into the returned object.
            Entrega.asignaValores(oOSA.LastRow());

            return Entrega;
        }

        #endregion
    }
}
