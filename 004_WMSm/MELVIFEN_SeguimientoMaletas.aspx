<%@ Page Language="C#" MasterPageFile="~/MELVIFEN_MasterPageWMS.Master" AutoEventWireup="true" CodeBehind="src/MELVIFEN_SeguimientoMaletas.aspx.cs" Inherits="WMS_m.MELVIFEN_SeguimientoMaletas" Title="Seguimiento de maletas" %>
<asp:Content ID="Content1" ContentPlaceHolderID="head" runat="server"></asp:Content>
<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Seguimiento de maletas</h2>

    <asp:ImageButton ID="imgOrdenDeSalida" runat="server" AlternateText="Orden De Salida" ToolTip="Orden De Salida" CssClass="boton" OnClick="imgOrdenDeSalida_Click" />
    <asp:Panel ID="pnlBusca" runat="server" DefaultButton="btnBuscar">
    <span class="campo"><label>ID Incidencia</label> <input type="text" id="txtID_Incidencia" runat="server" /></span>
    <asp:ImageButton ID="btnBuscar" runat="server" AlternateText="Buscar" ToolTip="Buscar" CssClass="boton" OnClick="btnBuscar_Click" />
    <span class="campo"><label>Maleta</label> <input type="text" id="txtMaleta" runat="server" /></span>
    <span class="campo"><label>Maleta</label> <asp:DropDownList ID="ddl_Maleta" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddl_Maleta_SelectedIndexChanged" /></span>
    </asp:Panel>
    <asp:Label ID="lbl1" runat="server" />
    <div class="datos">
        <span class="campo"><label>Identificador</label> <asp:TextBox ID="txtIdentificador" runat="server" /></span>
        <span class="campo"><label>Procedimiento</label> <asp:TextBox ID="txtProcedimiento" runat="server" /></span>
        <span class="campo"><label>Servicio Distribucion</label> <asp:TextBox ID="txtServicioDistribucion" runat="server" /></span>
        <span class="campo"><label>Fecha Entrega</label> <asp:TextBox ID="txtFechaEntrega" runat="server" /></span>
        <span class="campo"><label>Entidad</label> <asp:TextBox ID="txtEntidad" runat="server" /></span>
        <span class="campo"><label>Contacto</label> <asp:TextBox ID="txtContacto" runat="server" /></span>
        <span class="campo"><label>Direccion</label> <asp:TextBox ID="txtDireccion" runat="server" /></span>
    </div>
    <asp:DataGrid ID="grdSeguimiento" runat="server" />

</asp:Content>
