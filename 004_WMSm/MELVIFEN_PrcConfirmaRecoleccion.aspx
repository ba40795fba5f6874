<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_PrcConfirmaRecoleccion.aspx.cs" Inherits="WMS_m.MELVIFEN_PrcConfirmaRecoleccion" Title="Confirmar recolección" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Confirmar recolección</h2>

    <div id="divFecha" runat="server">
    </div>
    <div id="div1" runat="server">
    </div>
    <input type="hidden" id="txtID_Roll" runat="server" />
    <span class="campo"><label>ID Incidencia</label> <input type="text" id="txtID_Incidencia" runat="server" /></span>
    <span class="campo"><label>Osa Referencia</label> <input type="text" id="txtOsa_Referencia" runat="server" /></span>
    <span class="campo"><label>Entidad Negocio Cliente Origen</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioClienteOrigen" runat="server" /></span>
    <span class="campo"><label>Entidad Negocio Direccion Origen</label> <asp:DropDownList ID="ddl_ID_EntidadNegocioDireccionOrigen" runat="server" /></span>
    <span class="campo"><label>Contacto</label> <input type="text" id="txtContacto" runat="server" /></span>
    <span class="campo"><label>Razon Social</label> <input type="text" id="txtRazonSocial" runat="server" /></span>
    <span class="campo"><label>Osa Contacto Entrega</label> <input type="text" id="txtOsa_ContactoEntrega" runat="server" /></span>
    <span class="campo"><label>End Calle</label> <input type="text" id="txtEnd_Calle_" runat="server" /></span>
    <span class="campo"><label>Osa Area</label> <input type="text" id="txtOsa_Area" runat="server" /></span>
    <span class="campo"><label>Osa Area Contacto</label> <input type="text" id="txtOsa_AreaContacto" runat="server" /></span>
    <span class="campo"><label>Text1</label> <input type="text" id="Text1" runat="server" /></span>
    <span class="campo"><label>Osa Fecha Compromiso Inicio</label> <input type="text" id="txtOsa_FechaCompromisoInicio" runat="server" /></span>
    <span class="campo"><label>Osa Fecha Compromiso Termino</label> <input type="text" id="txtOsa_FechaCompromisoTermino" runat="server" /></span>
    <span class="campo"><label>Text2</label> <input type="text" id="Text2" runat="server" /></span>
    <span class="campo"><label>Text3</label> <input type="text" id="Text3" runat="server" /></span>
    <span id="Label3" runat="server"></span>
    <span id="Label4" runat="server"></span>
    <span id="Label5" runat="server"></span>
    <span id="Label6" runat="server"></span>
    <span class="campo"><label>End Calle</label> <textarea id="txtEnd_Calle" runat="server"></textarea></span>
    <span class="campo"><label>End CP</label> <input type="text" id="txtEnd_CP" runat="server" /></span>
    <span class="campo"><label>End Contacto</label> <input type="text" id="txtEnd_Contacto" runat="server" /></span>
    <asp:ImageButton ID="imgGuardaEntidadNegocioDireccion" runat="server" AlternateText="Guarda Entidad Negocio Direccion" ToolTip="Guarda Entidad Negocio Direccion" CssClass="boton" />
    <span class="campo"><label>Cantidad Edita</label> <input type="text" id="txtCantidadEdita" runat="server" /></span>
    <asp:ImageButton ID="imgEditaPartida" runat="server" AlternateText="Edita Partida" ToolTip="Edita Partida" CssClass="boton" />
    <asp:ImageButton ID="imgDetalleDeProductoKit" runat="server" AlternateText="Detalle De Producto Kit" ToolTip="Detalle De Producto Kit" CssClass="boton" />
    <asp:ImageButton ID="imgProductoElimina" runat="server" AlternateText="Producto Elimina" ToolTip="Producto Elimina" CssClass="boton" />
    <span class="campo"><label>Filtro</label> <input type="text" id="txtFiltro" runat="server" /></span>
    <input type="hidden" id="txtID_Producto_Seleccionado" runat="server" />
    <asp:DataGrid ID="grdDetalleMasivo" runat="server" />
    <asp:DataGrid ID="grdDetalleKit" runat="server" />
    <asp:ImageButton ID="imgGuardaDetalleMasivo" runat="server" AlternateText="Guarda Detalle Masivo" ToolTip="Guarda Detalle Masivo" CssClass="boton" />
    <input type="hidden" id="txtID_ProductoFamiliaConsultaDetalle" runat="server" />
    <asp:ImageButton ID="imgBuscaProducto_ConDetalleKit" runat="server" AlternateText="Busca Producto Con Detalle Kit" ToolTip="Busca Producto Con Detalle Kit" CssClass="boton" />
    <asp:DataGrid ID="grdDisponibleValida" runat="server" />
    <asp:ImageButton ID="imgEnviarConDisponibleParcial" runat="server" AlternateText="Enviar Con Disponible Parcial" ToolTip="Enviar Con Disponible Parcial" CssClass="boton" />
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
    <asp:ImageButton ID="imgGuardaFavorito" runat="server" AlternateText="Guarda Favorito" ToolTip="Guarda Favorito" CssClass="boton" />

</asp:Content>
