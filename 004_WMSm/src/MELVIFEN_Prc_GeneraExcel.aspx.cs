/*
 * Builds an Excel workbook from a FlexCel .xls template and sends it to the browser as a download.
 * Every input comes from session state. Page_Load picks one of two GeneraRptExcel overloads,
 * depending on whether session key XlsBase holds a non-blank value. Both overloads get a DataSet,
 * register its tables and named values on a FlexCelReport according to the template name, and run
 * the template into memory. They then save a copy under c:\tmp, optionally e-mail it, and write
 * the bytes to the response. The query's result sets must come back in the order that the
 * template's branch indexes them.
 */
using System;
using System.Data;
using FlexCel.Report;
using System.IO;

public class MELVIFEN_Prc_GeneraExcel : System.Web.UI.Page
{
    /// <summary>
    /// Shared by both overloads: the database name and statement are set on it before GetData fills
    /// ds.
    /// </summary>
    DataAccess oData = new DataAccess();
    /// <summary>
    /// Filled either from a DataSet staged in session or by oData.GetData, then read by the branch
    /// that matches the template.
    /// </summary>
    DataSet ds = new DataSet();

    /// <summary>
    /// XlsSentencia, XlsPlantilla and XlsNomArchivo must all be in session, because ToString on a
    /// missing entry throws before any report is built.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string strEval = "";
        // Defaults the e-mail flag to "0" so both overloads can call ToString on it without a null
        // check.
        if (Session["EnviarReportexCorreo"] == null)
        {
            Session.Add("EnviarReportexCorreo", "0");
        }

        // A missing XlsBase entry makes ToString throw. The catch turns that into an empty string,
        // so absent and blank values both select the three-argument overload.
        try
        {
            strEval = Session["XlsBase"].ToString().Trim();
        }
        catch (Exception)
        {
            strEval = "";
        }
        if (strEval != "")
        {
            // With an explicit database name, the four-argument overload uses it instead of
            // session sBase for both the query and the template folder.
            GeneraRptExcel(Session["XlsSentencia"].ToString().Trim(), Session["XlsPlantilla"].ToString().Trim(), Session["XlsNomArchivo"].ToString().Trim(), Session["XlsBase"].ToString().Trim());
        }
        else
        {
            GeneraRptExcel(Session["XlsSentencia"].ToString().Trim(), Session["XlsPlantilla"].ToString().Trim(), Session["XlsNomArchivo"].ToString().Trim());
        }

    }

    /// <summary>
    /// Uses session sBase as the database and the template folder. It resolves the template name,
    /// gets data, binds tables per template, renders, saves, optionally mails and streams the
    /// result.
    /// </summary>
    private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string lsAdmonNom)
    {
        // For this template name the real template comes from session nombrepaisreporte, so the
        // saved file is named after that value.
        if (lsPlantilla.Trim() == "MetricasCalranexBolivia")
        {
            lsPlantilla = Session["nombrepaisreporte"].ToString().Trim();
        }

        // The output path is computed before the Peru remap below. A MetricasCalranexPeru report
        // is therefore saved under the Peru name while the Bolivia template file is read.
        string strEvaluate = "c:\\tmp\\" + lsPlantilla.Trim() + "_" + string.Format("{0:yyyyMMdd_HHss}", DateTime.Now) + ".xls";
        if (lsPlantilla.Trim() == "MetricasCalranexPeru")
            lsPlantilla = "MetricasCalranexBolivia";
        // The template path is informes/<sBase>/<template> under the page's folder; ".xls" is
        // appended only when the file is opened.
        string yourPath = Server.MapPath("") + "/informes/" + Session["sBase"].ToString().Trim() + "/" + lsPlantilla.Trim();
        // Kept in session so the FH_TALTEDEX step near the end can pass the saved file's location
        // on.
        Session["Archivo"] = strEvaluate;
        // A DataSet staged in session under lst_ReporteAX takes precedence over running the query.
        // The entry is cleared so it serves only this one request.
        if (Session["lst_ReporteAX"] != null)
            {
            ds = (System.Data.DataSet)Session["lst_ReporteAX"];
            Session["lst_ReporteAX"] = null;
            }
        else
        {
            oData.DataBase = Session["sBase"].ToString();
            oData.Sentencia = lsSentencia.Trim();
            oData.GetData(ref ds);
        }
        
        // With no result sets, nothing is rendered, saved, mailed or written to the response.
        if (ds.Tables.Count == 0) return;
        //Finish Stored procudre Execution
        FlexCel.Report.FlexCelReport xlr = new FlexCelReport();
        byte[] result;

        // Tables come in pairs. Even index i holds a table whose column names describe sheet i/2,
        // and odd index i+1 holds that sheet's data. For example, four tables give sheet 0 from
        // tables 0/1 and sheet 1 from tables 2/3.
        if (lsPlantilla.Trim() == "PlantillaImportacion")
        {
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                int NoTabla;
                if (i % 2 == 0)
                {
                    NoTabla = i / 2;
                    // Sheet 0 has 38 column slots and later sheets have 26. For lsAdmonNom "Imp"
                    // and column "Clave" on sheet 0, variable0_0 gets "Clave" and variable0_Dato0
                    // gets the tag "<#Imp0.Clave>", which points at the data table registered as
                    // Imp0.
                    int iNoCol = (NoTabla == 0) ? 38 : 26;
                    for (int j = 0; j < iNoCol; j++)
                    {
                        // When the header table has fewer columns than slots, Columns[j] throws
                        // and both slot values are set to empty strings.
                        try
                        {
                            xlr.SetValue("variable" + NoTabla.ToString() + "_" + j.ToString(), ds.Tables[i].Columns[j].ColumnName);
                            xlr.SetValue("variable" + NoTabla.ToString() + "_Dato" + j.ToString(), "<#" + lsAdmonNom + NoTabla.ToString() + "." + ds.Tables[i].Columns[j].ColumnName + ">");
                        }
                        catch (Exception)
                        {
                            xlr.SetValue("variable" + NoTabla.ToString() + "_" + j.ToString(), "");
                            xlr.SetValue("variable" + NoTabla.ToString() + "_Dato" + j.ToString(), "");
                        }

                    }
                }
                else if (i % 2 == 1)
                {
                    NoTabla = (i - 1) / 2;
                    // Each odd table overwrites BookCount, so it ends as the index of the last
                    // sheet processed.
                    xlr.SetValue("BookCount", NoTabla);
                    xlr.AddTable(lsAdmonNom + NoTabla.ToString(), ds.Tables[i]);
                    // The default caption is the header table's first column name plus that
                    // table's index, e.g. "Clave2" for i = 3. If the data table has rows, the
                    // caption is replaced by the first row's NombreTabla column.
                    xlr.SetValue("hoja" + NoTabla.ToString(), ds.Tables[i - 1].Columns[0].ColumnName + (i - 1).ToString());
                    if (ds.Tables[i].Rows.Count > 0)
                    {
                        xlr.SetValue("hoja" + NoTabla.ToString(), ds.Tables[i].Rows[0]["NombreTabla"].ToString());
                    }

                }
            }
            // Pads the unused sheet slots up to index 10 with empty tables and "Hoja" captions.
            // For example, six tables fill sheets 0 to 2, and slots 3 to 10 are padded with
            // captions Hoja4 to Hoja11.
            for (int i = ds.Tables.Count / 2; i < 11; i++)
            {
                xlr.AddTable(lsAdmonNom + i.ToString(), new DataTable());
                xlr.SetValue("hoja" + i.ToString(), "Hoja" + (i + 1).ToString());
            }
        }
        else if (lsPlantilla.Trim() == "Salidas Estatus Facturacion" && Session["sBase"].ToString() == "FH_IXBENO")
        {
            xlr.AddTable(lsAdmonNom, ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("SalidaEAral", ds.Tables[1]);
            xlr.SetValue("BookCount2", 1);
            xlr.AddTable("SalidaEResguardo", ds.Tables[2]);
            xlr.SetValue("BookCount3", 2);
            xlr.AddTable("tasasgeneral", ds.Tables[3]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("tasasaral", ds.Tables[4]);
            xlr.SetValue("BookCount2", 1);
            xlr.AddTable("tasasresguardo", ds.Tables[5]);
            xlr.SetValue("BookCount3", 2);
            xlr.AddTable("costeo", ds.Tables[6]);
            xlr.SetValue("BookCount4", 3);
            xlr.AddTable("Sal", ds.Tables[7]);
            xlr.SetValue("BookCount5", 4);
            xlr.AddTable("SalA", ds.Tables[8]);
            xlr.SetValue("BookCount6", 5);
            xlr.AddTable("SalR", ds.Tables[9]);
            xlr.SetValue("BookCount7", 6);
        }
        else if (Session["sBase"].ToString()== "FH_SKY2017" && lsPlantilla.Trim()=="InventarioNoValuado")
        {
            xlr.AddTable("Inv", ds.Tables[0]);
            xlr.SetValue("Hoja1", 0);
            xlr.AddTable("InvDet", ds.Tables[1]);
            xlr.SetValue("Hoja2", 1);
        }
        else if (lsPlantilla.Trim() == "OrdenSalidaNoOrdenCompra")
        {
            xlr.AddTable("OrdenSalida", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("OrdenCompra", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim() == "ProductoRelacion")
        {
            xlr.AddTable("EDI850", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("PRICAT", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim() == "Bitácora Gastos Mannto")
        {
            xlr.AddTable("BitacoraC", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("BitacoraD", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim() == "ExcepcionesOSD")
        {
            xlr.AddTable("BitacoraC", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("BitacoraD", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla == "TiemposCargaDescarga")
        {
            xlr.AddTable("Tiempo", ds.Tables[1]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("TiempoDescarga", ds.Tables[0]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim().Contains("KPI"))
        {
            xlr.AddTable("Inv", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            if (ds.Tables.Count >= 2)
                {
                xlr.AddTable("Det", ds.Tables[1]);
                xlr.SetValue("BookCount", 1);
            }
        }
        else if (lsPlantilla == "MetricasCalranexBolivia")
        {
            xlr.AddTable("Metrica1", ds.Tables[0]);
            xlr.SetValue("Mes", 0);
            xlr.AddTable("Metrica2", ds.Tables[1]);
            xlr.SetValue("Causas", 0);
            xlr.AddTable("Metrica3", ds.Tables[2]);
            xlr.SetValue("Detalle", 0);
        }
        else if (lsPlantilla == "FH_Rpt_Facturacion_Throughput")
        {
            xlr.AddTable("CilR", ds.Tables[0]);
            xlr.SetValue("Resumen", 0);
            xlr.AddTable("CilD", ds.Tables[1]);
            xlr.SetValue("Detalle", 1);
        }
        else if (lsPlantilla == "FH_Rpt_Localidades_Ocupadas")
        {
            // As in TiemposCargaDescarga, CilRL takes the second table and CilDL takes the first.
            xlr.AddTable("CilRL", ds.Tables[1]);
            xlr.SetValue("Resumen", 0);
            xlr.AddTable("CilDL", ds.Tables[0]);
            xlr.SetValue("Detalle", 1);
        }
        else if (lsPlantilla == "FH_Rpt_RemisionAlmacenGeneral")
        {
            // Four tables, indexes 0 to 3, are required. Salida is set to 0 after each binding.
            xlr.AddTable("Empaques", ds.Tables[0]);
            xlr.SetValue("Salida", 0);
            xlr.AddTable("Enviar", ds.Tables[1]);
            xlr.SetValue("Salida", 0);
            xlr.AddTable("Detsal", ds.Tables[2]);
            xlr.SetValue("Salida", 0);

            xlr.AddTable("Ticket", ds.Tables[3]);
            xlr.SetValue("Salida", 0);
        }
        else if (lsPlantilla == "MELVIFEN_Rpt_DiferenciasEscaneoEntrada")
        {
            xlr.AddTable("CabDifEscEnt", ds.Tables[0]);
            xlr.SetValue("Discrepancies", 0);
            xlr.AddTable("DetDifEscEnt", ds.Tables[1]);
            xlr.SetValue("Discrepancies", 0);
        }
        else if (lsPlantilla == "MELVIFEN_Rpt_DiferenciasEscaneoReubicacion")
        {
            xlr.AddTable("CabDifEscEnt", ds.Tables[0]);
            xlr.SetValue("Discrepancies", 0);
            xlr.AddTable("DetDifEscEnt", ds.Tables[1]);
            xlr.SetValue("Discrepancies", 0);
        }
        else if (lsPlantilla == "FH_Rpt_RemisionEntradas")
        {
            xlr.AddTable("Empaques", ds.Tables[0]);
            xlr.SetValue("Entradas", 0);
            xlr.AddTable("FolioC", ds.Tables[1]);
            xlr.SetValue("Entradas", 0);
            xlr.AddTable("EntDet", ds.Tables[2]);
            xlr.SetValue("Entradas", 0);
        }
        else if (lsPlantilla.Trim() == "PlantillaImportacionOrdenSalida")
        {
            xlr.AddTable("Almacen", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("Transportista", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
            xlr.AddTable("EntidadNegocio", ds.Tables[2]);
            xlr.SetValue("BookCount", 2);
            xlr.AddTable("Procedimiento", ds.Tables[3]);
            xlr.SetValue("BookCount", 3);
        }
        else if (lsPlantilla.Trim() == "ListaSurtido" && Session["sBase"].ToString() == "FH_HOLSTER_V2")
        {
            xlr.AddTable("Cab", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("SalidaE", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim() == "ProductoCat")
        {
            xlr.AddTable("ProductoCat", ds.Tables[0]);
            xlr.SetValue("ProductoCat", 0);
        }
        else if (lsPlantilla == "Rpt_Cuestionario_Salida")
        {
            xlr.AddTable("Cusal", ds.Tables[0]);
            xlr.SetValue("Hoja1", 0);
            xlr.AddTable("Cusald", ds.Tables[1]);
            xlr.SetValue("Hoja2", 1);
        }
        else if (lsPlantilla.Trim() == "InventarioSystemToSystem")
        {
            xlr.AddTable("InventarioSystemToSystem", ds.Tables[0]);
            xlr.SetValue("InventarioSystemToSystem", 0);
        }
        else if (lsPlantilla.Trim() == "Reporte de Levantamiento de Inventario")
        {
            xlr.AddTable("Inv", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("Det", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else
        {
            xlr.AddTable(lsAdmonNom, ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
        }

        // FileShare.ReadWrite lets the template be opened while other handles have it open. Run
        // fills the template into memory, and the bytes are kept in result for saving, mailing and
        // the response.
        using (FileStream xlsFile = new FileStream(yourPath + ".xls", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xlr.Run(xlsFile, memoryStream);
                result = memoryStream.ToArray();
                // The disk copy is written before the mail steps, which receive its path.
                File.WriteAllBytes(strEvaluate, result);
            }
        }
        // Only when the session flag is "1"; NombreReporte and Parametros must then be present in
        // session.
        if (Session["EnviarReportexCorreo"].ToString() == "1")
        {
            ClsUtilities oOUti = new ClsUtilities();
            oOUti.Archivo = strEvaluate;
            // A new stream over the rendered bytes is given to the mailer, separate from the
            // render stream disposed above.
            MemoryStream player = new MemoryStream(result);
            oOUti.EnviaReporte(Session["sBase"].ToString(), Session["NombreReporte"].ToString(), player, Session["Parametros"].ToString());
            oOUti = null;
        }
        // The database check ignores case. The saved path reaches this step through session
        // Archivo, set before the data was fetched.
        if (Session["sBase"].ToString().Trim().ToUpper() == "FH_TALTEDEX" && lsPlantilla.Trim() == "FH_Rpt_Plantillas_Entradas")
        {
            clsFHL_prc_OrdenEntrada oOEntrada = new clsFHL_prc_OrdenEntrada();
            oOEntrada.BasedeDatos = Session["sBase"].ToString();
            oOEntrada.ID_Incidencia = Session["ID_Incidencia"].ToString();
            oOEntrada.Ruta = Session["Archivo"].ToString();
            oOEntrada.EnviaCorreo();
        }

        // Clears any buffered output so that only the workbook bytes are sent, with a
        // Content-Length equal to result's size.
        Response.Clear();
        Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(strEvaluate));
        Response.AddHeader("Content-Length", result.Length.ToString());
        Response.ContentType = "application/excel";
        Response.BinaryWrite(result);
        Response.End();
        xlr.ClearConnections();
    }

    /// <summary>
    /// Same pipeline, but the database and template folder come from the sBase argument. The query
    /// always runs, no session DataSet is used, the template name is not remapped, and fewer
    /// templates have special bindings.
    /// </summary>
    private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string lsAdmonNom, string sBase)
    {
        int NoTabla = 0;
        int iNoCol = 0;
        // Because the name is not remapped, the saved file and the template file share the same
        // base name.
        string strEvaluate = "c:\\tmp\\" + lsPlantilla.Trim() + "_" + string.Format("{0:yyyyMMdd_HHss}", DateTime.Now) + ".xls";
        string yourPath = Server.MapPath("") + "/informes/" + sBase + "/" + lsPlantilla.Trim();
        oData.DataBase = sBase;
        oData.Sentencia = lsSentencia.Trim();
        oData.GetData(ref ds);
        //Finish Stored procudre Execution
        if (ds.Tables.Count == 0) return;
        FlexCel.Report.FlexCelReport xlr = new FlexCelReport();
        byte[] result;

        // Same paired-table layout, 38/26 column slots and padding to index 10 as the other
        // overload, with tags built from lsAdmonNom.
        if (lsPlantilla.Trim() == "PlantillaImportacion")
        {
            for (int i = 0; i < ds.Tables.Count; i++)
            {
                if (i % 2 == 0)
                {
                    NoTabla = i / 2;
                    iNoCol = (NoTabla == 0) ? 38 : 26;
                    for (int j = 0; j < iNoCol; j++)
                    {
                        try
                        {
                            xlr.SetValue("variable" + NoTabla.ToString() + "_" + j.ToString(), ds.Tables[i].Columns[j].ColumnName);
                            xlr.SetValue("variable" + NoTabla.ToString() + "_Dato" + j.ToString(), "<#" + lsAdmonNom + NoTabla.ToString() + "." + ds.Tables[i].Columns[j].ColumnName + ">");
                        }
                        catch (Exception)
                        {
                            xlr.SetValue("variable" + NoTabla.ToString() + "_" + j.ToString(), "");
                            xlr.SetValue("variable" + NoTabla.ToString() + "_Dato" + j.ToString(), "");
                        }

                    }
                }
                else if (i % 2 == 1)
                {
                    NoTabla = (i - 1) / 2;
                    xlr.SetValue("BookCount", NoTabla);
                    xlr.AddTable(lsAdmonNom + NoTabla.ToString(), ds.Tables[i]);
                    xlr.SetValue("hoja" + NoTabla.ToString(), ds.Tables[i - 1].Columns[0].ColumnName + (i - 1).ToString());
                    if (ds.Tables[i].Rows.Count > 0)
                    {
                        xlr.SetValue("hoja" + NoTabla.ToString(), ds.Tables[i].Rows[0]["NombreTabla"].ToString());
                    }

                }
            }
            // For example, with four tables the loop pads slots 2 to 10 with empty tables and
            // captions Hoja3 to Hoja11.
            for (int i = ds.Tables.Count / 2; i < 11; i++)
            {
                xlr.AddTable(lsAdmonNom + i.ToString(), new DataTable());
                xlr.SetValue("hoja" + i.ToString(), "Hoja" + (i + 1).ToString());
            }

        }  
        else if (lsPlantilla.Trim() == "Salidas Estatus Facturacion" && Session["sBase"].ToString() == "FH_IXBENO")
        {
            xlr.AddTable(lsAdmonNom, ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("SalidaEAral", ds.Tables[1]);
            xlr.SetValue("BookCount2", 1);
            xlr.AddTable("tasasgeneral", ds.Tables[2]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("tasasaral", ds.Tables[3]);
            xlr.SetValue("BookCount2", 1);
            xlr.AddTable("costeo", ds.Tables[4]);
            xlr.SetValue("BookCount3", 2);
            xlr.AddTable("Sal", ds.Tables[5]);
            xlr.SetValue("BookCount4", 3);
            xlr.AddTable("SalA", ds.Tables[6]);
            xlr.SetValue("BookCount5", 4);
        }
        else if (lsPlantilla.Trim() == "Bitácora Gastos Mannto")
        {
            xlr.AddTable("BitacoraC", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("BitacoraD", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim() == "ExcepcionesOSD")
        {
            xlr.AddTable("BitacoraC", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("BitacoraD", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla == "TiemposCargaDescarga")
        {
            // Reversed order: the second table is Tiempo and the first is TiempoDescarga.
            xlr.AddTable("Tiempo", ds.Tables[1]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("TiempoDescarga", ds.Tables[0]);
            xlr.SetValue("BookCount", 1);
        }
        else if (lsPlantilla.Trim().Contains("KPI"))
        {
            xlr.AddTable("Inv", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            if (ds.Tables.Count >= 2)
            {
                xlr.AddTable("Det", ds.Tables[1]);
                xlr.SetValue("BookCount", 1);
            }
        }
        else if (lsPlantilla.Trim() == "Reporte de Levantamiento de Inventario")
        {
            xlr.AddTable("Inv", ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
            xlr.AddTable("Det", ds.Tables[1]);
            xlr.SetValue("BookCount", 1);
        }
        else
        {
            // The first table goes under lsAdmonNom, and any others are not registered.
            xlr.AddTable(lsAdmonNom, ds.Tables[0]);
            xlr.SetValue("BookCount", 0);
        }
        result = null;
        // Renders the template from the sBase folder into memory and writes the c:\tmp copy before
        // mailing or streaming.
        using (FileStream xlsFile = new FileStream(yourPath + ".xls", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                xlr.Run(xlsFile, memoryStream);
                result = memoryStream.ToArray();
                File.WriteAllBytes(strEvaluate, result);
            }
        }
        if (Session["EnviarReportexCorreo"].ToString() == "1")
        {
            ClsUtilities oOUti = new ClsUtilities();
            oOUti.Archivo = strEvaluate;
            MemoryStream player = new MemoryStream(result);
            // Mails using the sBase argument as the database name rather than the session value.
            oOUti.EnviaReporte(sBase, Session["NombreReporte"].ToString(), player, Session["Parametros"].ToString());
            oOUti = null;
        }

        // Sends the workbook as an attachment named after the saved file.
        Response.Clear();
        Response.AddHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(strEvaluate));
        Response.AddHeader("Content-Length", result.Length.ToString());
        Response.ContentType = "application/excel";
        Response.BinaryWrite(result);
        Response.End();
        xlr.ClearConnections();
    }

}
