<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_Prc_OrdenSalidaCabEs.aspx.cs" Inherits="WMS_m.MELVIFEN_Prc_OrdenSalidaCabEs" Title="Órdenes de salida" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Órdenes de salida</h2>
    <asp:ImageButton ID="imgOrdenSalida_Nueva" runat="server" AlternateText="Nueva" ToolTip="Nueva orden de salida" CssClass="boton" OnClick="imgOrdenSalida_Nueva_Click" />
    <asp:ImageButton ID="imgOrdenSalida_Edita" runat="server" AlternateText="Editar" ToolTip="Editar la orden seleccionada" CssClass="boton" OnClick="imgOrdenSalida_Edita_Click" />
    <asp:Panel ID="pnlBusca" runat="server" DefaultButton="imgBuscaOrdenSalida">
        <input type="text" id="txtBuscaOrdenSalida" runat="server" placeholder="Buscar orden / referencia" />
        <asp:ImageButton ID="imgBuscaOrdenSalida" runat="server" AlternateText="Buscar" ToolTip="Buscar" CssClass="boton" OnClick="imgBuscaOrdenSalida_Click" />
    </asp:Panel>
    <input type="hidden" id="txtID_Incidencia" runat="server" />
    <asp:DataGrid ID="grdOrdenSalida" runat="server" AutoGenerateColumns="false" UseAccessibleHeader="true">
        <Columns>
            <asp:BoundColumn DataField="ID_Incidencia" HeaderText="Orden" />
            <asp:BoundColumn DataField="Osa_Referencia" HeaderText="Referencia" />
            <asp:BoundColumn DataField="ID_Estatus" HeaderText="Estatus" />
            <asp:BoundColumn DataField="Osa_FechaRegistro" HeaderText="Registro" />
            <asp:BoundColumn DataField="Osa_FechaCompromisoInicio" HeaderText="Compromiso" />
            <asp:BoundColumn DataField="Osa_ContactoEntrega" HeaderText="Contacto" />
            <asp:BoundColumn DataField="Osa_Area" HeaderText="Destino" />
            <asp:BoundColumn DataField="Osa_Observaciones" HeaderText="Observaciones" />
        </Columns>
    </asp:DataGrid>
    <script>wmsPickRows('<%= grdOrdenSalida.ClientID %>', '<%= txtID_Incidencia.ClientID %>', 0);</script>
</asp:Content>
