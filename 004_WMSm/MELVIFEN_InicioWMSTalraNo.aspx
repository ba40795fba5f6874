<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_InicioWMSTalraNo.aspx.cs" Inherits="WMS_m.MELVIFEN_InicioWMSTalraNo" Title="Inicio" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Tickets</h2>
    <asp:ImageButton ID="imgMELVIFEN_Prc_OrdenSalidaCabEditEs" runat="server" AlternateText="Ticket" ToolTip="Nuevo ticket, o el seleccionado" CssClass="boton" OnClick="imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click" />
    <asp:ImageButton ID="imgMELVIFEN_PrcSeguimiento" runat="server" AlternateText="Tickets generados" ToolTip="Reporte de tickets generados" CssClass="boton" OnClick="imgMELVIFEN_PrcSeguimiento_Click" />
    <asp:ImageButton ID="imgMELVIFEN_PrcSeguimientoMaletas" runat="server" AlternateText="Maletas" ToolTip="Maletas" CssClass="boton" />
    <asp:Panel ID="pnlBusca" runat="server" DefaultButton="imgBuscaOrdenSalida">
        <input type="text" id="txtBuscaOrdenSalida" runat="server" placeholder="Buscar ticket" />
        <asp:ImageButton ID="imgBuscaOrdenSalida" runat="server" AlternateText="Buscar" ToolTip="Buscar" CssClass="boton" />
    </asp:Panel>
    <input type="hidden" id="txtID_Incidencia" runat="server" />
    <asp:GridView ID="grdOrdenSalida" runat="server" />
    <script>wmsPickRows('<%= grdOrdenSalida.ClientID %>', '<%= txtID_Incidencia.ClientID %>', 0);</script>
</asp:Content>
