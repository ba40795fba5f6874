<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="src/MELVIFEN_InicioSesionEs.aspx.cs" Inherits="WMS_m.MELVIFEN_InicioSesionEs" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <meta name="viewport" content="width=device-width, initial-scale=1" />
    <title>WMS - Iniciar sesión</title>
    <link href="lib/bootstrap4/css/bootstrap.min.css" rel="stylesheet" />
    <link href="css/wms.css" rel="stylesheet" />
    <script src="lib/jquery/jquery.min.js"></script>
    <script src="lib/bootstrap4/js/bootstrap.min.js"></script>
    <script src="js/wms.js"></script>
</head>
<body>
    <form id="form1" runat="server" defaultbutton="imgEntrar">
        <div class="login">
            <h1>WMS</h1>
            <p class="cuenta"><%= Server.HtmlEncode(Convert.ToString(Session["AliasCuenta"])) %></p>
            <label for="txtAlias">Usuario</label>
            <input type="text" id="txtAlias" runat="server" autocomplete="username" />
            <label for="txtPassword">Contraseña</label>
            <input type="password" id="txtPassword" runat="server" autocomplete="current-password" />
            <div id="divRol" runat="server">
                <label>Rol</label>
                <asp:DropDownList ID="ddl_ID_Roll" runat="server" AutoPostBack="true" DataTextField="Rol_Nombre" DataValueField="ID_Roll" OnSelectedIndexChanged="ddl_ID_Roll_SelectedIndexChanged" />
            </div>
            <asp:ImageButton ID="imgEntrar" runat="server" AlternateText="Entrar" ToolTip="Entrar" CssClass="boton" OnClick="imgEntrar_Click" />
        </div>
    </form>
</body>
</html>
