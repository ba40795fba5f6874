<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_Prc_OrdenSalidaDetEditEs.aspx.cs" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaDetEditEs" Title="Partidas de la orden de salida" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Partidas de la orden de salida</h2>

    <asp:ImageButton ID="imgOrdenSalida" runat="server" AlternateText="Orden Salida" ToolTip="Orden Salida" CssClass="boton" OnClick="imgOrdenSalida_Click" />
    <asp:ImageButton ID="imgOrdenSalida_Nueva" runat="server" AlternateText="Orden Salida Nueva" ToolTip="Orden Salida Nueva" CssClass="boton" OnClick="imgOrdenSalida_Nueva_Click" />
    <span class="campo"><label>ID Incidencia</label> <input type="text" id="txtID_Incidencia" runat="server" /></span>
    <span class="campo"><label>Osa Referencia</label> <input type="text" id="txtOsa_Referencia" runat="server" /></span>
    <input type="hidden" id="txtID_OrdenSalidaDetalle" runat="server" />
    <asp:Panel ID="pnlBusca" runat="server" DefaultButton="imgBuscaProducto">
    <span class="campo"><label>Busca Producto</label> <input type="text" id="txtBuscaProducto" runat="server" /></span>
    <asp:ImageButton ID="imgBuscaProducto" runat="server" AlternateText="Busca Producto" ToolTip="Busca Producto" CssClass="boton" OnClick="imgBuscaProducto_Click" />
    </asp:Panel>
    <span class="campo"><label>Producto</label> <asp:DropDownList ID="ddl_ID_Producto" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_ID_Producto_SelectedIndexChanged" /></span>
    <span class="campo"><label>Osd Cantidad</label> <input type="text" id="txtOsd_Cantidad" runat="server" /></span>
    <asp:ImageButton ID="imgGuardar" runat="server" AlternateText="Guardar" ToolTip="Guardar" CssClass="boton" OnClick="imgGuardar_Click" />
    <asp:DataGrid ID="grdOrdenSalidaDetalle" runat="server" />
    <script>wmsPickRows('<%= grdOrdenSalidaDetalle.ClientID %>', '<%= txtID_OrdenSalidaDetalle.ClientID %>', 0);</script>
</asp:Content>
