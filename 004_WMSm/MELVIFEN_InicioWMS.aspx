<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_InicioWMS.aspx.cs" Inherits="WMS_m.MELVIFEN_InicioWMS" Title="Inicio" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Mis órdenes de salida</h2>
    <asp:ImageButton ID="imgMELVIFEN_Prc_OrdenSalidaCabEditEs" runat="server" AlternateText="Orden de salida" ToolTip="Nueva orden, o la seleccionada" CssClass="boton" OnClick="imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click" />
    <asp:ImageButton ID="imgMELVIFEN_PrcSeguimientoGuias" runat="server" AlternateText="Seguimiento" ToolTip="Seguimiento de guías" CssClass="boton" OnClick="imgMELVIFEN_PrcSeguimientoGuias_Click" />
    <asp:ImageButton ID="imgMELVIFEN_PrcSeguimientoMaletas" runat="server" AlternateText="Maletas" ToolTip="Seguimiento de maletas" CssClass="boton" OnClick="imgMELVIFEN_PrcSeguimientoMaletas_Click" />
    <asp:ImageButton ID="imgMELVIFEN_PrcConfirmaRecoleccion" runat="server" AlternateText="Recolección" ToolTip="Confirmar recolección" CssClass="boton" OnClick="imgMELVIFEN_PrcConfirmaRecoleccion_Click" />
    <asp:Button ID="imgPrdCaducidad" runat="server" Text="Caducidades" ToolTip="Reporte de caducidad de productos" CssClass="boton" OnClick="imgPrdCaducidad_Click" />
    <asp:Panel ID="pnlBusca" runat="server" DefaultButton="imgBuscaOrdenSalida">
        <input type="text" id="txtBuscaOrdenSalida" runat="server" placeholder="Buscar orden / referencia" />
        <asp:ImageButton ID="imgBuscaOrdenSalida" runat="server" AlternateText="Buscar" ToolTip="Buscar" CssClass="boton" OnClick="imgBuscaOrdenSalida_Click" />
    </asp:Panel>
    <input type="hidden" id="txtID_Incidencia" runat="server" />
    <asp:GridView ID="grdOrdenSalida" runat="server" AutoGenerateColumns="false" EmptyDataText="Sin órdenes de salida.">
        <Columns>
            <asp:BoundField DataField="ID_Incidencia" HeaderText="Orden" />
            <asp:BoundField DataField="Osa_Referencia" HeaderText="Referencia" />
            <asp:BoundField DataField="ID_Estatus" HeaderText="Estatus" />
            <asp:BoundField DataField="Osa_FechaRegistro" HeaderText="Registro" />
            <asp:BoundField DataField="Osa_FechaCompromisoInicio" HeaderText="Compromiso" />
            <asp:BoundField DataField="Osa_ContactoEntrega" HeaderText="Contacto" />
            <asp:BoundField DataField="Osa_Area" HeaderText="Destino" />
            <asp:BoundField DataField="Osa_Observaciones" HeaderText="Observaciones" />
        </Columns>
    </asp:GridView>
    <script>wmsPickRows('<%= grdOrdenSalida.ClientID %>', '<%= txtID_Incidencia.ClientID %>', 0);</script>
</asp:Content>
