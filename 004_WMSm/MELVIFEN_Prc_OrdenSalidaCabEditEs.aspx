<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_Prc_OrdenSalidaCabEditEs.aspx.cs" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaCabEditEs" Title="Orden de salida" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Orden de salida</h2>

    <div class="barra-pagina">
        <asp:ImageButton ID="imgGuardar" runat="server" AlternateText="Guardar" ToolTip="Guardar" CssClass="boton" OnClick="imgGuardar_Click" />
        <asp:ImageButton ID="imgNuevo" runat="server" AlternateText="Nuevo" ToolTip="Nuevo" CssClass="boton" OnClick="imgNuevo_Click" />
        <asp:ImageButton ID="imgEnviarOrdenSalida" runat="server" AlternateText="Enviar Orden Salida" ToolTip="Enviar Orden Salida" CssClass="boton" OnClick="imgEnviarOrdenSalida_Click" />
        <asp:ImageButton ID="imgSeguimiento" runat="server" AlternateText="Seguimiento" ToolTip="Seguimiento" CssClass="boton" OnClick="imgSeguimiento_Click" />
        <asp:ImageButton ID="imgFavoritos" runat="server" AlternateText="Favoritos" ToolTip="Favoritos" CssClass="boton" OnClick="imgFavoritos_Click" />
        <asp:Button ID="imgPrdCaducidad" runat="server" Text="Prd Caducidad" CssClass="boton" OnClick="imgPrdCaducidad_Click" />
    </div>
    <div class="seccion">
        <input type="hidden" id="txtID_Roll" runat="server" />
        <span class="campo"><label>ID Incidencia</label> <input type="text" id="txtID_Incidencia" runat="server" /></span>
        <span class="campo"><label>Osa Referencia</label> <input type="text" id="txtOsa_Referencia" runat="server" /></span>
        <span class="campo"><label>Estatus</label> <asp:DropDownList ID="ddl_ID_Estatus" runat="server" /></span>
        <span class="campo"><label>Cedis</label> <asp:DropDownList ID="ddl_ID_Cedis" runat="server" /></span>
        <span class="campo"><label>Prioridad</label> <asp:DropDownList ID="ddl_ID_Prioridad" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Prioridad_SelectedIndexChanged" /></span>
        <span class="campo"><label>Procedimiento Almacen</label> <asp:DropDownList ID="ddl_ID_ProcedimientoAlmacen" runat="server" /></span>
        <span class="campo"><label>Procedimiento Distribucion</label> <asp:DropDownList ID="ddl_ID_ProcedimientoDistribucion" runat="server" /></span>
        <span class="campo"><label>Transportista</label> <asp:DropDownList ID="ddl_ID_Transportista" runat="server" /></span>
        <span class="campo"><label>Osa Observaciones</label> <textarea id="txtOsa_Observaciones" runat="server"></textarea></span>
        <span class="campo"><label>Busca Entidad Negocio Relacionada</label> <input type="text" id="txtBuscaEntidadNegocioRelacionada" runat="server" /></span>
        <asp:ImageButton ID="imgBuscaEntidadNegocioRelacionada" runat="server" AlternateText="Busca Entidad Negocio Relacionada" ToolTip="Busca Entidad Negocio Relacionada" CssClass="boton" OnClick="imgBuscaEntidadNegocioRelacionada_Click" />
        <span class="campo"><label>Entidad Negocio Relacionada</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioRelacionada" runat="server" /></span>
        <span class="campo"><label>Entidad Negocio Cliente Origen</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioClienteOrigen" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioClienteOrigen_SelectedIndexChanged" /></span>
        <span class="campo"><label>Entidad Negocio Direccion Origen</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioDireccionOrigen" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioDireccionOrigen_SelectedIndexChanged" /></span>
        <span class="campo"><label>Contacto</label> <input type="text" id="txtContacto" runat="server" /></span>
    </div>
    <div id="divEntrega" class="seccion">
        <span class="campo"><label>Busca Destino</label> <input type="text" id="txtBuscaDestino" runat="server" /></span>
        <asp:ImageButton ID="imgBuscaDestino" runat="server" AlternateText="Busca Destino" ToolTip="Busca Destino" CssClass="boton" OnClick="imgBuscaDestino_Click" />
        <span class="campo"><label>Entidad Negocio Cliente Destino</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioClienteDestino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioClienteDestino_SelectedIndexChanged" /></span>
        <input type="hidden" id="txtID_EntidadNegocioClienteDestino" runat="server" />
        <span class="campo"><label>Entidad Negocio Direccion Destino</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioDireccionDestino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_EntidadNegocioDireccionDestino_SelectedIndexChanged" /></span>
        <input type="hidden" id="txtID_EntidadNegocioDireccionDestino" runat="server" />
        <span class="campo"><label>Osa Contacto Entrega</label> <input type="text" id="txtOsa_ContactoEntrega" runat="server" /></span>
        <span class="campo"><label>Osa Area</label> <input type="text" id="txtOsa_Area" runat="server" /></span>
        <span class="campo"><label>Osa Area Contacto</label> <input type="text" id="txtOsa_AreaContacto" runat="server" /></span>
        <span class="campo"><label>End Calle</label> <textarea id="txtEnd_Calle" runat="server"></textarea></span>
        <span class="campo"><label>End CP</label> <input type="text" id="txtEnd_CP" runat="server" /></span>
        <span class="campo"><label>End Contacto</label> <input type="text" id="txtEnd_Contacto" runat="server" /></span>
        <asp:ImageButton ID="imgGuardaEntidadNegocioDireccion" runat="server" AlternateText="Guarda Entidad Negocio Direccion" ToolTip="Guarda Entidad Negocio Direccion" CssClass="boton" OnClick="imgGuardaEntidadNegocioDireccion_Click" />
    </div>
    <div class="seccion">
        <span class="campo"><label>Busca Prd</label> <input type="text" id="txtBuscaPrd" runat="server" /></span>
        <asp:ImageButton ID="imgBuscaPrd" runat="server" AlternateText="Busca Prd" ToolTip="Busca Prd" CssClass="boton" OnClick="imgBuscaPrd_Click" />
        <input type="hidden" id="Hidden1" runat="server" />
        <input type="hidden" id="Hidden2" runat="server" />
        <asp:DataGrid ID="DatagridPrdMaleta" runat="server" />
    </div>
    <div id="divFecha" runat="server" class="seccion">
        <span class="campo"><label>Osa Fecha Embarque</label> <input type="text" id="txtOsa_FechaEmbarque" runat="server" /></span>
        <span class="campo"><label>Osa Fecha Compromiso Inicio</label> <input type="text" id="txtOsa_FechaCompromisoInicio" runat="server" /></span>
        <span class="campo"><label>Osa Fecha Compromiso Termino</label> <input type="text" id="txtOsa_FechaCompromisoTermino" runat="server" /></span>
        <span id="Label1" runat="server"></span>
        <span id="lblTiempoEstimadoServicio" runat="server"></span>
        <span id="Label2" runat="server"></span>
        <span id="lblTiempoEstimadoServicioFH_Sur" runat="server"></span>
    </div>
    <div id="div_GrdOrdenSalidaDetalle" class="seccion">
        <p id="p_GrdOrdenSalidaDetalle_Panel_Title">Detalle</p>
        <input type="hidden" id="txtID_OrdenSalidaDetalle" runat="server" />
        <input type="hidden" id="txtID_Producto" runat="server" />
        <input type="hidden" id="txtID_ProductoKit" runat="server" />
        <input type="hidden" id="txtID_ProductoKit_Descripcion" runat="server" />
        <input type="hidden" id="txtID_ProductoFamiliaConsultaDetalle" runat="server" />
        <span class="campo"><label>Busca Producto</label> <input type="text" id="txtBuscaProducto" runat="server" /></span>
        <asp:ImageButton ID="imgBuscaProducto" runat="server" AlternateText="Busca Producto" ToolTip="Busca Producto" CssClass="boton" OnClick="imgBuscaProducto_Click" />
        <asp:ImageButton ID="imgBuscaProducto_ConDetalleKit" runat="server" AlternateText="Busca Producto Con Detalle Kit" ToolTip="Busca Producto Con Detalle Kit" CssClass="boton" OnClick="imgBuscaProducto_ConDetalleKit_Click" />
        <span class="campo"><label>Producto</label> <asp:DropDownList ID="ddl_ID_Producto" runat="server" /></span>
        <span class="campo"><label>Oed Cantidad Disponible</label> <input type="text" id="txtOed_CantidadDisponible" runat="server" /></span>
        <span class="campo"><label>Osd Cantidad</label> <input type="text" id="txtOsd_Cantidad" runat="server" /></span>
        <asp:DataGrid ID="grdOrdenSalidaDetalle" runat="server" />
        <asp:DataGrid ID="grdDetalle_Agrupado" runat="server" />
    </div>
    <div id="divOrdenSalidaDetalleEdit" class="seccion">
        <span class="campo"><label>Cantidad Edita</label> <input type="text" id="txtCantidadEdita" runat="server" /></span>
        <asp:ImageButton ID="imgEditaPartida" runat="server" AlternateText="Edita Partida" ToolTip="Edita Partida" CssClass="boton" OnClick="imgEditaPartida_Click" />
        <asp:ImageButton ID="imgDetalleDeProductoKit" runat="server" AlternateText="Detalle De Producto Kit" ToolTip="Detalle De Producto Kit" CssClass="boton" OnClick="imgDetalleDeProductoKit_Click" />
        <asp:ImageButton ID="imgProductoElimina" runat="server" AlternateText="Producto Elimina" ToolTip="Producto Elimina" CssClass="boton" OnClick="imgProductoElimina_Click" />
    </div>
    <div id="modDetalleMasivo" class="modal" tabindex="-1"><div class="modal-dialog modal-lg"><div class="modal-content modal-body">
        <span class="campo"><label>Filtro</label> <input type="text" id="txtFiltro" runat="server" /></span>
        <input type="hidden" id="txtID_Producto_Seleccionado" runat="server" />
        <asp:DataGrid ID="grdDetalleMasivo" runat="server">
            <Columns>
                <asp:TemplateColumn HeaderText="Cantidad">
                    <ItemTemplate><input type="text" class="cant" size="5" /></ItemTemplate>
                </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <div id="divGrdDetalleKit">
            <asp:DataGrid ID="grdDetalleKit" runat="server" />
        </div>
        <asp:ImageButton ID="imgGuardaDetalleMasivo" runat="server" AlternateText="Guarda Detalle Masivo" ToolTip="Guarda Detalle Masivo" CssClass="boton" OnClick="imgGuardaDetalleMasivo_Click" />
        <button type="button" data-dismiss="modal" class="boton">Cerrar</button>
    </div></div></div>
    <div id="modDisponibleValidaCeroPor" class="modal" tabindex="-1"><div class="modal-dialog modal-lg"><div class="modal-content modal-body">
        <p>No hay disponible para ningún producto de la orden.</p>
        <button type="button" data-dismiss="modal" class="boton">Cerrar</button>
    </div></div></div>
    <div id="modDisponibleValida" class="modal" tabindex="-1"><div class="modal-dialog modal-lg"><div class="modal-content modal-body">
        <p>Productos sin disponible suficiente:</p>
        <asp:DataGrid ID="grdDisponibleValida" runat="server" />
        <asp:ImageButton ID="imgEnviarConDisponibleParcial" runat="server" AlternateText="Enviar Con Disponible Parcial" ToolTip="Enviar Con Disponible Parcial" CssClass="boton" OnClick="imgEnviarConDisponibleParcial_Click" />
        <button type="button" data-dismiss="modal" class="boton">Cerrar</button>
    </div></div></div>
    <div id="modFavorito" class="modal" tabindex="-1"><div class="modal-dialog modal-lg"><div class="modal-content modal-body">
        <asp:DataGrid ID="grdFavorito" runat="server">
            <Columns>
                <asp:TemplateColumn HeaderText="Favorito">
                    <ItemTemplate>
                        <input type="hidden" id="hdnID_Producto" runat="server" value='<%# Eval("ID_Producto") %>' />
                        <input type="checkbox" id="chkID_Estatus" runat="server" checked='<%# Convert.ToString(Eval("ID_Estatus")) == "1" %>' />
                    </ItemTemplate>
                </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
        <asp:ImageButton ID="imgGuardaFavorito" runat="server" AlternateText="Guarda Favorito" ToolTip="Guarda Favorito" CssClass="boton" OnClick="imgGuardaFavorito_Click" />
        <button type="button" data-dismiss="modal" class="boton">Cerrar</button>
    </div></div></div>
    <script>
        /* Called by the page's registered scripts. */
        function validaDatosReferenciaBoton() { }
        function cambiaCapturaSegunProcedimientoDistribucion(inicio) { }
        function afterModalShown() { }
        wmsPickRows('<%= grdOrdenSalidaDetalle.ClientID %>', '<%= txtID_OrdenSalidaDetalle.ClientID %>', 0);
        wmsPickRows('<%= grdOrdenSalidaDetalle.ClientID %>', '<%= txtID_Producto.ClientID %>', 1);
        wmsPickRows('<%= grdOrdenSalidaDetalle.ClientID %>', '<%= txtCantidadEdita.ClientID %>', 4);
        wmsPickMany('<%= grdDetalleMasivo.ClientID %>', '<%= txtID_Producto_Seleccionado.ClientID %>', 'ID_Producto', 4);
    </script>
</asp:Content>
