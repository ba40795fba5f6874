<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="src/MELVIFEN_Prc_GeneraExcel.aspx.cs" Inherits="MELVIFEN_Prc_GeneraExcel" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>WMS - Reporte</title></head>
<body></body>
</html>
