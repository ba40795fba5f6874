<%@ WebService Language="C#" Class="Wst_02" %>
