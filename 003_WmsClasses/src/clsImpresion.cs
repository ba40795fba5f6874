/*
 * Generates Crystal Reports documents for warehouse paperwork and sends each one either to a file
 * on disk or to a printer. Callers set the public properties first (database name, comma-separated
 * ticket ids, parameter names and values, output type, destination folder, file name, printer) and
 * then call one Imprime method. Each of these methods follows the same path: read connection
 * tokens through the shared DataAccess object, load a .rpt template, point the main tables and
 * each subreport table at a database, set a record selection formula or parameter values, then
 * export or print and dispose the report. NombreArchivo works as both input and output, because
 * single-document exports with a blank name store the generated path back into it. A method
 * returns false only when an export throws; otherwise it returns true, even when the chosen output
 * type neither exports nor prints.
 */
using System;
using System.Collections;


using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

public class clsImpresion
{
            
    /// <summary>
    /// Printer name, read only on the NoFormat branch, where it is assigned to
    /// PrintOptions.PrinterName just before PrintToPrinter.
    /// </summary>
    private string m_impresora = "";
    private string m_Incidencia="";
    private string m_NombreArchivo = "";

   
    private string m_Servidor = "";
    private string m_BaseDatos="";
    
    private string m_NombreReporte="";

    private string m_usuario ="";
    private string m_manifiesto = "";

    private string m_Tickets = "";
  
    /// <summary>
    /// Default folder for exports; generated paths are plain string concatenation, so the value
    /// must end with a backslash, e.g. this default plus "PackingList" plus ".pdf" gives
    /// C:\tmp\PackingList.pdf.
    /// </summary>
    private string m_CarpetaDestinoArchivo = @"C:\tmp\";  
    /// <summary>
    /// Appended to every generated file name; it is not derived from TipoArchivo, so a caller
    /// exporting a format other than PDF must set Extension to match.
    /// </summary>
    private string mExtension = ".pdf";
    private string m_archivo = "";
    
    private string m_FechaInicio="";
    private string m_FechaTermino="";

    /// <summary>
    /// Result of splitting Tickets on commas; each batch method overwrites it at its start and
    /// loops once per element.
    /// </summary>
    private string[] aTickets;
    
    private string PARAMETER_FIELD_NAME1 = "";
    /// <summary>
    /// Parameter names, paired with m_Parameter_Field_Value by position among the non-blank names
    /// only (see the parameter loops).
    /// </summary>
    private string[] m_Parameters_Field_Name;
    private string[] m_Parameter_Field_Value;

    private int m_Copias = 0;

    private ParameterField paramField = new ParameterField();  
    private ParameterFields paramFields = new ParameterFields();    
    private ParameterDiscreteValue paramIncidencia = new ParameterDiscreteValue();    
    private ParameterValues oParmaVal = new ParameterValues();

    private CrystalDecisions.Shared.ExportFormatType m_TipoArchivo;
    /// <summary>
    /// Shared by every method: each method calls ObtieneTokens before reading Token1 to Token4,
    /// which are then used as server, database, user and password respectively.
    /// </summary>
    DataAccess oData = new DataAccess();

    /// <summary>
    /// Loads the template file named by Reporte from the fixed template folder, connects it,
    /// applies every named parameter from PARAMETER_FIELD_NAME and Parameter_Field_Value, and
    /// produces one document; Tickets is not read here. The export target is always built from
    /// Incidencia, e.g. Incidencia "345" with the default folder and extension writes
    /// C:\tmp\Solicitud345.pdf, and that full path is then stored in NombreArchivo.
    /// </summary>
    public bool ImprimeOrdenSolictudDepositoComprobanteGasto(string Reporte)
    {
        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();
        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        // Must run before the Token reads below; the argument is the database name the caller set
        // in BasedeDatos.
        oData.ObtieneTokens(BasedeDatos);       
        //Definiendo la conexion
        ConnectionInfo conex = new ConnectionInfo();

        // Token2, Token1, Token3 and Token4 fill database, server, user and password; DatabaseName
        // is replaced again inside the table loop.
        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        ReportDocument oRpt = new ReportDocument();
        // Reporte is appended straight to the folder, so it must be a bare file name; Load must
        // come before Database.Tables and ReportDefinition are read below.
        oRpt.Load(@"C:\Web_FHL_Plantillas\" + Reporte);

        Tables oTablesReport = oRpt.Database.Tables;
           


        // Every main-report table receives the same ConnectionInfo with DatabaseName overwritten
        // by BasedeDatos, so the main report reads from the caller's database while subreports
        // below keep Token2.
        foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
        {



            conex.DatabaseName = BasedeDatos;
            oTableReport.LogOnInfo.ConnectionInfo = conex;


            // The table's LogOnInfo is read back, given the connection and passed to
            // ApplyLogOnInfo, which is the call that commits the logon to that table.
            TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
            infoLogSQLReport.ConnectionInfo = conex;
            oTableReport.ApplyLogOnInfo(infoLogSQLReport);
            infoLogSQLReport = null;


        }

        // Starts as an empty ReportDocument so the cleanup calls below always have an object; when
        // the template has several subreports it ends up holding the last one opened.
        ReportDocument oSubRpt;
        oSubRpt = new ReportDocument();
        ConnectionInfo subconex = new ConnectionInfo();

        Sections oSecc = oRpt.ReportDefinition.Sections;

        // Walks every object of every section to find subreport objects, opens each by name and
        // gives all its tables Token1 to Token4 unchanged, so subreports always use the token
        // database.
        foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
        {
            ReportObjects oRObjs;
            oRObjs = oSec.ReportObjects;
            foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
            {
                if (oRObj.Kind == ReportObjectKind.SubreportObject)
                {
                    SubreportObject oSubRptObj;
                    oSubRptObj = (SubreportObject)oRObj;
                    oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                    Database oDB = oSubRpt.Database;
                    CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                    foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                    {
                        subconex.ServerName = oData.Token1;
                        subconex.DatabaseName = oData.Token2;
                        subconex.UserID = oData.Token3;
                        subconex.Password = oData.Token4;
                        TableLogOnInfo oInfo;
                        oInfo = oTable.LogOnInfo;
                        oInfo.ConnectionInfo = subconex;
                        oTable.ApplyLogOnInfo(oInfo);
                    }
                }
            }
        }
         
        // SetDatabaseLogon takes user, password, server and database in that order, hence Token3,
        // Token4, Token1, Token2; it runs after the per-table logons.
        oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
        // VerifyDatabase checks the report's tables against the connected database before
        // parameters are applied; only this method calls it.
        oRpt.VerifyDatabase();


              
        //Paso de parametros
        int i = 0;
    // i advances only for non-blank names, so Parameter_Field_Value holds one value per non-blank
    // name in the same order: names {"@a","","@b"} with values {"5","7"} set @a=5 and @b=7. A null
    // name array throws in the foreach, and fewer values than non-blank names throws
    // IndexOutOfRangeException.
    foreach (string  Nombre_PARAMETER in PARAMETER_FIELD_NAME) 
    { 
            if (Nombre_PARAMETER.Trim().Length>0)
            {                
             SetCurrentValuesForParameterField(oRpt,Parameter_Field_Value[i],Nombre_PARAMETER);
             i++;
            }
    }
        



    // Export is chosen whenever a file name is given or the type is PDF or Excel; for example
    // WordForWindows with NombreArchivo "x.doc" exports, while WordForWindows with a blank name
    // falls to the switch below.
    if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
           {

            try
            {

                // The caller's NombreArchivo is not used as the target here; it is overwritten
                // only after a successful export, so on failure it keeps its earlier value.
                oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "Solicitud" + Incidencia + Extension);
                NombreArchivo = CarpetaDestinoArchivo + "Solicitud" + Incidencia + Extension;
            }
            catch (Exception exc)
            {

                // On export failure both documents are released before returning false, so the
                // catch mirrors the normal cleanup at the end.
                oSubRpt.Dispose();
                oSubRpt.Close();

                oSubRpt = null;

                oRpt.Dispose();
                oRpt.Close();
                oRpt = null;
                return false;
            }
    }
        else
        {
            // PDF and Excel never reach this switch because the condition above exports them; Word
            // and HTML cases output nothing, and only NoFormat prints, so Word with a blank name
            // still returns true without output.
            switch (TipoArchivo)
            {
                case ExportFormatType.PortableDocFormat:
                    break;
                case ExportFormatType.WordForWindows:
                    break;
                case ExportFormatType.Excel:
                    break;
                case ExportFormatType.HTML40:
                    break;

                default:

                    if (TipoArchivo == ExportFormatType.NoFormat)
                    {

                        oRpt.PrintOptions.PrinterName = Impresora;                        
                        // Prints one collated copy; a start and end page of 0 tells Crystal to
                        // print all pages.
                        oRpt.PrintToPrinter(1, true, 0, 0);
                    }
                    
                    break;
            }

        }
         


        // Normal cleanup: the subreport document is released first, then the main report.
        oSubRpt.Dispose();
        oSubRpt.Close();

        oSubRpt = null;
        oRpt.Dispose();
        oRpt.Close();
        oRpt = null;       
        status=true;      
        return status ;
    }


    /// <summary>
    /// Produces one distribution order per comma-separated id in Tickets, each from a fresh load of
    /// the same fixed template, filtered by the record selection formula and stamped with Usuario.
    /// With exactly one id the record is selected by Incidencia instead of that id, while the
    /// generated file name still uses the id.
    /// </summary>
    public bool ImprimeOrdenDistribucion()
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();
        ReportInfo infoReporte = new ReportInfo();
        bool status = false;
      
        // "101,102" gives {"101","102"}; an empty Tickets gives one empty element, so the loop
        // still runs once and the single-id rules apply.
        aTickets = Tickets.Split(',');

        // Tokens are read once for all iterations; each iteration reuses the same ConnectionInfo
        // object.
        oData.ObtieneTokens(BasedeDatos);

        //Definiendo la conexion
        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        // Each pass loads, connects, filters and outputs its own ReportDocument and disposes it
        // before the next; if one export throws the method returns false at once, and files
        // exported by earlier passes stay on disk.
        for (int i = 0; i < aTickets.Length; i++)
        {

            ReportDocument oRpt = new ReportDocument();
            
            paramField.Name = "@id_incidencia";
            aTablas.Add(aTickets[i]);
            aSelectionFormulas.Add("@id_incidencia");
            paramIncidencia.Value = aTickets[i].ToString();
            



            oRpt.Load(@"C:\Web_FHL_Plantillas\FillOfLandingRenvevel.rpt");

            Tables oTablesReport = oRpt.Database.Tables;

            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {

               
                
                    // As in the other methods, main tables get BasedeDatos as database name while
                    // subreport tables keep Token2.
                    conex.DatabaseName = BasedeDatos;
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;


                
            }

            // Recreated for every id so each pass disposes only its own subreport document.
            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject oSubRptObj;
                        oSubRptObj = (SubreportObject)oRObj;
                        oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                        Database oDB = oSubRpt.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                        foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                        {
                            subconex.ServerName = oData.Token1;
                            subconex.DatabaseName = oData.Token2;
                            subconex.UserID = oData.Token3;
                            subconex.Password = oData.Token4;
                            TableLogOnInfo oInfo;
                            oInfo = oTable.LogOnInfo;
                            oInfo.ConnectionInfo = subconex;
                            oTable.ApplyLogOnInfo(oInfo);
                        }
                    }
                }
            }


           

            // Logon is set before the selection formula and formula field so the filtered query
            // runs against the connected database.
            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
            // With Tickets "101,102" and i=1 the formula becomes "
            // {fhl_ordensalida.id_incidencia}='102'"; with one id it uses Incidencia, e.g. "77"
            // gives '77'. LiteralFormula doubles any single quote inside the value.
            oRpt.DataDefinition.RecordSelectionFormula = " {fhl_ordensalida.id_incidencia}=" + LiteralFormula(aTickets.Length == 1 ? Incidencia.ToString() : aTickets[i], '\'');
            // The formula field named Usuario receives Usuario as a quoted literal, e.g. "jlopez"
            // becomes 'jlopez', so the report prints it as text.
            oRpt.DataDefinition.FormulaFields["Usuario"].Text = LiteralFormula(Usuario, '\'');

            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {

                try
                {
                    // File naming: one id with NombreArchivo set writes folder plus NombreArchivo
                    // and leaves the property unchanged; one id with a blank name writes
                    // OrdenDistribucion plus id and stores that full path back; several ids write
                    // one file per id, e.g. OrdenDistribucion101.pdf and OrdenDistribucion102.pdf,
                    // without touching NombreArchivo.
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "OrdenDistribucion" + aTickets[i] + Extension);
                            NombreArchivo = CarpetaDestinoArchivo + "OrdenDistribucion" + aTickets[i] + Extension;

                        }
                    }
                    else
                    {
                        oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "OrdenDistribucion" + aTickets[i] + Extension);
                    }

                }
                catch (Exception exc)
                {

                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                // Reached only when no file name is set and the type is neither PDF nor Excel;
                // only NoFormat prints, once per id.
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }

           
                // Per-id cleanup, run after either export or print, before the loop loads the next
                // id.
                oSubRpt.Dispose();
                oSubRpt.Close();

                oSubRpt = null;            
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;
               
            
        }

        status = true;
        return status;
    }

    /// <summary>
    /// Same flow as ImprimeOrdenDistribucion on the packing list template, with two differences:
    /// the selection formula uses double-quoted literals, and no Usuario formula field is set. A
    /// single document with a blank NombreArchivo is always named PackingList plus Extension, with
    /// no id in the name.
    /// </summary>
    public bool ImprimePackingList()
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();
        
        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        oData.ObtieneTokens(BasedeDatos);

        // Split after ObtieneTokens here, unlike ImprimeOrdenDistribucion; the order does not
        // matter since the split does not read oData.
        aTickets = Tickets.Split(',');


        //Definiendo la conexion
        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        for (int i = 0; i < aTickets.Length; i++)
        {
            ReportDocument oRpt = new ReportDocument();

            paramField.Name = "@id_incidencia";
            aTablas.Add(aTickets[i]);
            aSelectionFormulas.Add("@id_incidencia");
            paramIncidencia.Value = aTickets[i].ToString();

            
            oRpt.Load(@"C:\Web_FHL_Plantillas\PackingList.rpt");

            Tables oTablesReport = oRpt.Database.Tables;



            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {
                
                    // Each main table reads from BasedeDatos; subreport tables below use Token2.
                    conex.DatabaseName = BasedeDatos;
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;

               
            }


            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject oSubRptObj;
                        oSubRptObj = (SubreportObject)oRObj;
                        oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                        Database oDB = oSubRpt.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                        foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                        {
                            subconex.ServerName = oData.Token1;
                            subconex.DatabaseName = oData.Token2;
                            subconex.UserID = oData.Token3;
                            subconex.Password = oData.Token4;
                            TableLogOnInfo oInfo;
                            oInfo = oTable.LogOnInfo;
                            oInfo.ConnectionInfo = subconex;
                            oTable.ApplyLogOnInfo(oInfo);
                        }
                    }
                }
            }


           
            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
            // With ids {"7","8"} and i=0 the formula is {FHL_OrdenSalida.ID_Incidencia}="7"; a
            // value containing a double quote has it doubled by LiteralFormula.
            oRpt.DataDefinition.RecordSelectionFormula = "{FHL_OrdenSalida.ID_Incidencia}=" + LiteralFormula(aTickets.Length == 1 ? Incidencia.ToString() : aTickets[i], '"');

            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {

                try
                {
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // For one id and a blank name the path is fixed, e.g.
                            // C:\tmp\PackingList.pdf, and it is stored in NombreArchivo so the
                            // caller can read where the file went.
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "PackingList" + Extension);
                            NombreArchivo = CarpetaDestinoArchivo + "PackingList" + Extension;
                        }
                    }
                    else
                    {
                        // Several ids add the id to the name, e.g. PackingList7.pdf and
                        // PackingList8.pdf.
                        oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "PackingList" + aTickets[i] + Extension);
                    }

                }
                catch (Exception exc)
                {

                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }

            oSubRpt.Dispose();
            oSubRpt.Close();
            oSubRpt = null;
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;
            
        }

        status = true;
        return status;
    }

    
    /// <summary>
    /// Produces one carta porte per comma-separated id in Tickets from the template under
    /// MapPath\Informes\ in the folder named by the trimmed PersonaEntidad. Tokens come from a
    /// fixed database name rather than BasedeDatos, and main tables use PersonaEntidad as database
    /// name. Which filter applies depends on PersonaEntidad: one name gets a record selection
    /// formula on Manifiesto or the id, every other name gets the parameter arrays, and names
    /// outside the three listed literals also get a subreport parameter.
    /// </summary>
    public bool ImprimeCartaPorte(string PersonaEntidad, string MapPath)
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();
        
        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        // The fixed name passed here decides which tokens are read; BasedeDatos is not used by
        // this method.
        oData.ObtieneTokens("FH_DISTRIBUCION");

        aTickets = Tickets.Split(',');

        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        for (int i = 0; i < aTickets.Length; i++)
        {

            ReportDocument oRpt = new ReportDocument();

            paramField.Name = "@id_manifiesto";
            aTablas.Add(aTickets[i]);
            aSelectionFormulas.Add("@id_manifiesto");
            paramIncidencia.Value = aTickets[i].ToString();


            // MapPath "D:\site" and PersonaEntidad " X " load
            // D:\site\Informes\X\CartaPorteManifiesto.rpt, since both values are trimmed before
            // joining.
            oRpt.Load(MapPath.Trim() + @"\Informes\" + PersonaEntidad.Trim() + @"\CartaPorteManifiesto.rpt");


            Tables oTablesReport = oRpt.Database.Tables;

            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {
                // The trimmed entity name doubles as the database name for every main-report
                // table.
                conex.DatabaseName = PersonaEntidad.Trim();
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;

            }



            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject oSubRptObj;
                        oSubRptObj = (SubreportObject)oRObj;
                        oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                        Database oDB = oSubRpt.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                        foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                        {
                            subconex.ServerName = oData.Token1;
                            subconex.DatabaseName = oData.Token2;
                            subconex.UserID = oData.Token3;
                            subconex.Password = oData.Token4;
                            TableLogOnInfo oInfo;
                            oInfo = oTable.LogOnInfo;
                            oInfo.ConnectionInfo = subconex;
                            oTable.ApplyLogOnInfo(oInfo);
                        }
                    }
                }
            }

            // Applies only when PersonaEntidad matches none of the three literals; the first two
            // are compared untrimmed and the third trimmed. It sets @id_Manifiesto in the
            // subreport named ShipMentSummary to Parameter_Field_Value[0] for a single id or to
            // the current id otherwise. Without braces, the if covers only the next line.
            if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim() != "FH_RENVEVEL")
            oRpt.SetParameterValue("@id_Manifiesto", aTickets.Length == 1 ? Parameter_Field_Value[0].ToString() : aTickets[i], "ShipMentSummary");
           
            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            // The two conditions here are complementary, so exactly one of the two blocks runs.
            // This one filters by number: Manifiesto "55" with one id gives
            // {FHL_Manifiesto.ID_Manifiesto}=ToNumber('55'), converting the quoted text before
            // comparing.
            if (PersonaEntidad.Trim()  == "FH_RENVEVEL")
            {
                oRpt.DataDefinition.RecordSelectionFormula = "{FHL_Manifiesto.ID_Manifiesto}=ToNumber(" + LiteralFormula(aTickets.Length == 1 ? Manifiesto.ToString() : aTickets[i], '\'') + ")";          
            }
            if (PersonaEntidad.Trim() != "FH_RENVEVEL")
            {

                // A separate index i1 is used because i is the ticket loop index; the same names
                // and values are applied to every id's document.
                int i1 = 0;
                foreach (string Nombre_PARAMETER in PARAMETER_FIELD_NAME)
                {
                    if (Nombre_PARAMETER.Trim().Length > 0)
                    {
                        SetCurrentValuesForParameterField(oRpt, Parameter_Field_Value[i1], Nombre_PARAMETER);
                        i1++;
                    }
                }
            }

            
            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {

                try
                {
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // The name is assigned before exporting and combines Manifiesto with
                            // the seconds of the current time: Manifiesto "55" at 10:15:07 gives
                            // C:\tmp\CartaPorteManifiesto_55_07.pdf.
                            NombreArchivo = CarpetaDestinoArchivo + "CartaPorteManifiesto_" + Manifiesto.ToString().Trim() + "_" + String.Format("{0:ss}", DateTime.Now) + Extension;
                            oRpt.ExportToDisk(TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        // With several ids, each file uses its own id plus the seconds of the
                        // moment it is exported, e.g. CartaPorteManifiesto_12_07.pdf.
                        oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "CartaPorteManifiesto_" + aTickets[i] + "_" + String.Format("{0:ss}", DateTime.Now) + Extension);
                    }

                }
                catch (Exception exc)
                {
                    // NombreArchivo is cleared on failure, so after a false return the caller
                    // reads an empty name rather than the path generated above or its own input.
                    NombreArchivo = "";
                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }
            oSubRpt.Dispose();
            oSubRpt.Close();

            oSubRpt = null;
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;
        }

        status = true;
        return status;
    }

  
    /// <summary>
    /// Same flow as ImprimeCartaPorte, except that the template depends on PersonaEntidad: one
    /// trimmed name loads a fixed template from the template folder, names outside the three listed
    /// literals load BillOfLadingGalrolor.rpt, and the remaining two names load Manifiesto.rpt,
    /// both under MapPath\Informes\ in the entity's folder. Filters, subreport parameter and naming
    /// follow the same rules, with Manifiesto_ as the file prefix.
    /// </summary>
    public bool ImprimeManifiesto(string PersonaEntidad, string MapPath)
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();

        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        // Tokens come from the fixed database name, so BasedeDatos has no effect in this method.
        oData.ObtieneTokens("FH_DISTRIBUCION");

        aTickets = Tickets.Split(',');

        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        for (int i = 0; i < aTickets.Length; i++)
        {

            ReportDocument oRpt = new ReportDocument();

            paramField.Name = "@id_manifiesto";
            aTablas.Add(aTickets[i]);
            aSelectionFormulas.Add("@id_manifiesto");
            paramIncidencia.Value = aTickets[i].ToString();
            
            // For example, MapPath "D:\site" with an entity that matches none of the literals
            // loads D:\site\Informes\<entity>\BillOfLadingGalrolor.rpt.
            if (PersonaEntidad.Trim() == "FH_RENVEVEL")
            {
                oRpt.Load(@"C:\Web_FHL_Plantillas\Master_BillOfLadingRenvevel.rpt");
               
            }
            else
           {
                if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim()!="FH_RENVEVEL")
                {
                    oRpt.Load(MapPath.Trim() + @"\Informes\" + PersonaEntidad.Trim() + @"\BillOfLadingGalrolor.rpt");
                }
                else
                {
                    oRpt.Load(MapPath.Trim() + @"\Informes\" + PersonaEntidad.Trim() + @"\Manifiesto.rpt");
                }

           }

            
            

            Tables oTablesReport = oRpt.Database.Tables;

            

            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {
                // Main tables read from the database named by the trimmed entity; subreport tables
                // use Token2.
                conex.DatabaseName = PersonaEntidad.Trim();
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;

            }



            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject oSubRptObj;
                        oSubRptObj = (SubreportObject)oRObj;
                        oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                        Database oDB = oSubRpt.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                        foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                        {
                            subconex.ServerName = oData.Token1;
                            subconex.DatabaseName = oData.Token2;
                            subconex.UserID = oData.Token3;
                            subconex.Password = oData.Token4;
                            TableLogOnInfo oInfo;
                            oInfo = oTable.LogOnInfo;
                            oInfo.ConnectionInfo = subconex;
                            oTable.ApplyLogOnInfo(oInfo);
                        }
                    }
                }
            }

            // The same literal test as in the template choice, so only templates loaded from the
            // BillOfLadingGalrolor branch get the ShipMentSummary subreport parameter.
            if (PersonaEntidad != "FH_ZENSATEC" && PersonaEntidad != "FH_DISTRIBUCION" && PersonaEntidad.Trim() != "FH_RENVEVEL")
                oRpt.SetParameterValue("@id_Manifiesto", aTickets.Length == 1 ? Parameter_Field_Value[0].ToString() : aTickets[i], "ShipMentSummary");

            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);

            if (PersonaEntidad.Trim()  == "FH_RENVEVEL")
            {
                // Only the branch that loaded the fixed template filters by record selection;
                // Manifiesto "9" with one id gives {FHL_Manifiesto.ID_Manifiesto}=ToNumber('9').
                oRpt.DataDefinition.RecordSelectionFormula = "{FHL_Manifiesto.ID_Manifiesto}=ToNumber(" + LiteralFormula(aTickets.Length == 1 ? Manifiesto.ToString() : aTickets[i], '\'') + ")";          
            }
            if (PersonaEntidad.Trim() != "FH_RENVEVEL")
            {
                // All other entities get the parameter arrays, applied with their own index as in
                // ImprimeCartaPorte.
                int i1 = 0;
                foreach (string Nombre_PARAMETER in PARAMETER_FIELD_NAME)
                {
                    if (Nombre_PARAMETER.Trim().Length > 0)
                    {
                        SetCurrentValuesForParameterField(oRpt, Parameter_Field_Value[i1], Nombre_PARAMETER);
                        i1++;
                    }
                }
            }


            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {

                try
                {
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // Manifiesto "9" at second 42 gives C:\tmp\Manifiesto_9_42.pdf, which
                            // is stored in NombreArchivo before the export runs.
                            NombreArchivo = CarpetaDestinoArchivo + "Manifiesto_" + Manifiesto.ToString().Trim() + "_" + String.Format("{0:ss}", DateTime.Now) + Extension;
                            oRpt.ExportToDisk(TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "Manifiesto_" + aTickets[i] + "_" + String.Format("{0:ss}", DateTime.Now) + Extension);
                    }

                }
                catch (Exception exc)
                {
                    // Cleared so a failed export leaves no generated or caller-supplied name
                    // behind.
                    NombreArchivo = "";
                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }


     
                oSubRpt.Dispose();
                oSubRpt.Close();

                oSubRpt = null;
          
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;
        }

        status = true;
        return status;
    }

     /// <summary>
     /// Produces one certificate per comma-separated id in Tickets from the template under
     /// MapPath\Informes\ in the entity folder. Tokens are read for BasedeDatos, but main tables
     /// use the trimmed PersonaEntidad as database name. No selection formula is set; the parameter
     /// arrays are applied unchanged on every pass, so the ids affect only the generated file
     /// names.
     /// </summary>
     public bool ImprimeCertificadoAnalisisMaquila(string PersonaEntidad, string MapPath)
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();
        
        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        oData.ObtieneTokens(BasedeDatos);

        aTickets = Tickets.Split(',');

        //Definiendo la conexion
        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;

        for (int i = 0; i < aTickets.Length; i++)
        {

            ReportDocument oRpt = new ReportDocument();

            paramField.Name = "@id_manifiesto";
            aTablas.Add(aTickets[i]);
            aSelectionFormulas.Add("@id_manifiesto");
            paramIncidencia.Value = aTickets[i].ToString();


            // The template file name contains spaces and is joined exactly like the other MapPath
            // templates, e.g. D:\site\Informes\X\ followed by that name.
            oRpt.Load(MapPath.Trim() + @"\Informes\" + PersonaEntidad.Trim() + @"\CertificadoAnalisis FENRADEX Maquila.rpt");

            Tables oTablesReport = oRpt.Database.Tables;


            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {
                conex.DatabaseName = PersonaEntidad.Trim();
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;

            }





            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                        SubreportObject oSubRptObj;
                        oSubRptObj = (SubreportObject)oRObj;
                        oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                        Database oDB = oSubRpt.Database;
                        CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                        foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                        {
                            subconex.ServerName = oData.Token1;
                            subconex.DatabaseName = oData.Token2;
                            subconex.UserID = oData.Token3;
                            subconex.Password = oData.Token4;
                            TableLogOnInfo oInfo;
                            oInfo = oTable.LogOnInfo;
                            oInfo.ConnectionInfo = subconex;
                            oTable.ApplyLogOnInfo(oInfo);
                        }
                    }
                }
            }



            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
            // Every pass applies the same names and values, since neither array depends on i.
            int i1 = 0;
            foreach (string Nombre_PARAMETER in PARAMETER_FIELD_NAME)
            {
                if (Nombre_PARAMETER.Trim().Length > 0)
                {
                    SetCurrentValuesForParameterField(oRpt, Parameter_Field_Value[i1], Nombre_PARAMETER);
                    i1++;
                }
            }


            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {

                try
                {
                    if (aTickets.Length == 1)
                    {
                        if (NombreArchivo.Trim().Length > 0)
                        {
                            oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                        }
                        else
                        {
                            // A single document with a blank name is named after Manifiesto, not
                            // the id, e.g. Manifiesto "55" at second 07 gives
                            // CertificadoAnalisis_55_07.pdf.
                            NombreArchivo = CarpetaDestinoArchivo + "CertificadoAnalisis_" + Manifiesto.ToString().Trim() + "_" + String.Format("{0:ss}", DateTime.Now) + Extension;
                            oRpt.ExportToDisk(TipoArchivo, NombreArchivo);
                        }
                    }
                    else
                    {
                        oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "CertificadoAnalisis_" + aTickets[i] + "_" + String.Format("{0:ss}", DateTime.Now) + Extension);
                    }

                }
                catch (Exception exc)
                {
                    // Same failure rule as the other MapPath methods: the name is cleared and both
                    // documents are released before returning false.
                    NombreArchivo = "";
                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }
            
                oSubRpt.Dispose();
                oSubRpt.Close();

                oSubRpt = null;
           
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;
        }

        status = true;
        return status;
    }


    /// <summary>
    /// Produces one vehicle card from the template at the full path PathReporte, filtered by
    /// idVehiculo; Tickets, parameters and BasedeDatos are not read. Tokens and main-table database
    /// both use the fixed database name, and the output follows the same export-or-print rule as
    /// the other methods.
    /// </summary>
    public bool ImprimeTarjeton(string idVehiculo, string PathReporte)
    {

        System.Collections.ArrayList aTablas = new System.Collections.ArrayList();
        System.Collections.ArrayList aSelectionFormulas = new System.Collections.ArrayList();

        ReportInfo infoReporte = new ReportInfo();
        bool status = false;

        ReportDocument oRpt = new ReportDocument();


        oData.ObtieneTokens("FH_DISTRIBUCION");

        //Definiendo la conexion
        ConnectionInfo conex = new ConnectionInfo();

        conex.DatabaseName = oData.Token2;
        conex.ServerName = oData.Token1;
        conex.UserID = oData.Token3;
        conex.Password = oData.Token4;


            // PathReporte is used as given, with no folder prefix or trimming.
            oRpt.Load(PathReporte);


            Tables oTablesReport = oRpt.Database.Tables;



            foreach (CrystalDecisions.CrystalReports.Engine.Table oTableReport in oTablesReport)
            {
                // Main tables use the same fixed database name passed to ObtieneTokens; subreport
                // tables use Token2 from that call.
                conex.DatabaseName = "FH_DISTRIBUCION";
                    oTableReport.LogOnInfo.ConnectionInfo = conex;


                    TableLogOnInfo infoLogSQLReport = oTableReport.LogOnInfo;
                    infoLogSQLReport.ConnectionInfo = conex;
                    oTableReport.ApplyLogOnInfo(infoLogSQLReport);
                    infoLogSQLReport = null;

            }



            ReportDocument oSubRpt;
            oSubRpt = new ReportDocument();
            ConnectionInfo subconex = new ConnectionInfo();

            Sections oSecc = oRpt.ReportDefinition.Sections;

            foreach (CrystalDecisions.CrystalReports.Engine.Section oSec in oSecc)
            {
                ReportObjects oRObjs;
                oRObjs = oSec.ReportObjects;
                foreach (CrystalDecisions.CrystalReports.Engine.ReportObject oRObj in oRObjs)
                {
                    if (oRObj.Kind == ReportObjectKind.SubreportObject)
                    {
                                SubreportObject oSubRptObj;
                                oSubRptObj = (SubreportObject)oRObj;
                                oSubRpt = oSubRptObj.OpenSubreport(oSubRptObj.SubreportName);
                                Database oDB = oSubRpt.Database;
                                CrystalDecisions.CrystalReports.Engine.Tables oTables = oDB.Tables;
                                foreach (CrystalDecisions.CrystalReports.Engine.Table oTable in oTables)
                                {
                                    subconex.ServerName = oData.Token1;
                                    subconex.DatabaseName = oData.Token2;
                                    subconex.UserID = oData.Token3;
                                    subconex.Password = oData.Token4;
                                    TableLogOnInfo oInfo;
                                    oInfo = oTable.LogOnInfo;
                                    oInfo.ConnectionInfo = subconex;
                                    oTable.ApplyLogOnInfo(oInfo);
                                }
                    }
                }
            }




            oRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
            // idVehiculo "V-12" gives {sp_FHL_CREADENCIAL_Vehiculos;1.NEconomico} = 'V-12', with
            // any single quote in the id doubled.
            oRpt.DataDefinition.RecordSelectionFormula = "{sp_FHL_CREADENCIAL_Vehiculos;1.NEconomico} = " + LiteralFormula(idVehiculo, '\'');
            

            if (NombreArchivo.Trim().Length > 0 || TipoArchivo == ExportFormatType.PortableDocFormat || TipoArchivo == ExportFormatType.Excel)
            {
                try
            {
                            // There is no ticket count here: a set NombreArchivo is written under
                            // the folder as given, otherwise the name is TarjetonVehiculo plus the
                            // id and seconds, e.g. TarjetonVehiculoV-12_07.pdf, stored back in
                            // NombreArchivo.
                            if (NombreArchivo.Trim().Length > 0)
                            {
                                oRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreArchivo);
                            }
                            else
                            {
                                NombreArchivo = CarpetaDestinoArchivo + "TarjetonVehiculo" + idVehiculo + "_" + String.Format("{0:ss}", DateTime.Now) + Extension;
                                oRpt.ExportToDisk(TipoArchivo, NombreArchivo);
                            }
                        
                    
                }
                catch (Exception exc)
                {
                    // On failure NombreArchivo is emptied and both documents released before
                    // returning false.
                    NombreArchivo = "";
                    oSubRpt.Dispose();
                    oSubRpt.Close();

                    oSubRpt = null;

                    oRpt.Dispose();
                    oRpt.Close();
                    oRpt = null;
                    return false;
                }

            }
            else
            {
                switch (TipoArchivo)
                {
                    case ExportFormatType.PortableDocFormat:
                        break;
                    case ExportFormatType.WordForWindows:
                        break;
                    case ExportFormatType.Excel:
                        break;
                    case ExportFormatType.HTML40:
                        break;

                    default:

                        if (TipoArchivo == ExportFormatType.NoFormat)
                        {

                            oRpt.PrintOptions.PrinterName = Impresora;                            
                            oRpt.PrintToPrinter(1, true, 0, 0);
                        }
                        
                        break;
                }

            }

            oSubRpt.Dispose();
            oSubRpt.Close();
            oSubRpt = null;
            oRpt.Dispose();
            oRpt.Close();
            oRpt = null;

        status = true;
        return status;
    }
    




    private void SetCurrentValuesForParameterField(ReportDocument reportDocument,System.Collections.ArrayList arrayList)
    {
        // Create a new set of parameter values. 
        ParameterValues currentParameterValues = new ParameterValues();

        // Apply each submitted value to the parameter field.
        foreach (object submittedValue in arrayList)
        {
            // create a new value object for each value 
            ParameterDiscreteValue myParameterDiscreteValue = new ParameterDiscreteValue();
            myParameterDiscreteValue.Value = submittedValue.ToString();

            // Add the value object to the current value collection for the parameter field.
            currentParameterValues.Add(myParameterDiscreteValue);

            // Get the parameter field collection of the report document.
            ParameterFieldDefinitions myParameterFieldDefinitions = reportDocument.DataDefinition.ParameterFields;

            // We can use the parameter field name (stored in parameterName) to find a specific parameter field 
            // within the report document, and then apply the parameter value.
            ParameterFieldDefinition myParameterFieldDefinition = myParameterFieldDefinitions[PARAMETER_FIELD_NAME1];
            myParameterFieldDefinition.ApplyCurrentValues(currentParameterValues);
        }
    }
    /// <summary>
    /// Replaces the current values of the named parameter with a single discrete value; the
    /// parameter loops in the Imprime methods call it once per non-blank name. A null
    /// submittedValue throws on Trim.
    /// </summary>
    private void SetCurrentValuesForParameterField(ReportDocument reportDocument, string submittedValue, string FIELD_NAME_PARAMETER)
    {
            // Create a new set of parameter values. 
            ParameterValues currentParameterValues = new ParameterValues();

                // New value object
                ParameterDiscreteValue myDiscreteValues = new ParameterDiscreteValue();
                // The two-character text '' (after trimming) is sent as DBNull.Value, so " '' "
                // clears the parameter to null, while any other string, including "", is passed as
                // text.
                myDiscreteValues.Value = (submittedValue.Trim() == "''") ? System.DBNull.Value : (object)submittedValue;

                // Add the value object to the current value collection for the parameter field.
                currentParameterValues.Add(myDiscreteValues);

                // Get the parameter field collection of the report document.
                ParameterFieldDefinitions myParameterFieldDefinitions = reportDocument.DataDefinition.ParameterFields;

                // Find the parameter field by its name and apply the parameter value.
                ParameterFieldDefinition myParameterFieldDefinition = myParameterFieldDefinitions[FIELD_NAME_PARAMETER];
                myParameterFieldDefinition.ApplyCurrentValues(currentParameterValues);

    }

    // Builds a Crystal formula string literal, doubling the delimiter inside the value.
    private static string LiteralFormula(string valor, char comilla)
    {
        string delimitador = comilla.ToString();
        // A null value is treated as empty, giving just the two delimiters; "O'Hara" with a single
        // quote becomes 'O''Hara'.
        return delimitador + (valor ?? "").Replace(delimitador, delimitador + delimitador) + delimitador;
    }

    /// <summary>
    /// Read only by ImprimeOrdenDistribucion, which writes it into the Usuario formula field.
    /// </summary>
    public string Usuario
    {
        get { return m_usuario; }
        set { m_usuario = value; }
    }

    /// <summary>
    /// Blank or whitespace entries are skipped; each non-blank name consumes the next element of
    /// Parameter_Field_Value.
    /// </summary>
    public string[] PARAMETER_FIELD_NAME
    {
        get { return m_Parameters_Field_Name; }
        set { m_Parameters_Field_Name=value; }
    }
    /// <summary>
    /// One value per non-blank name, in order; ImprimeCartaPorte and ImprimeManifiesto also read
    /// element 0 for the ShipMentSummary subreport when there is a single id.
    /// </summary>
    public string[] Parameter_Field_Value
    {
        get { return m_Parameter_Field_Value; }
        set { m_Parameter_Field_Value = value; }
    }
    /// <summary>
    /// Split on commas with no trimming, so "1, 2" yields " 2" with its leading space inside both
    /// the formula literal and the file name.
    /// </summary>
    public string Tickets
    {
        get { return m_Tickets; }
        set { m_Tickets = value; }
    }

    /// <summary>
    /// Used for the single-id selection in ImprimeOrdenDistribucion and in the file name built by
    /// ImprimeOrdenSolictudDepositoComprobanteGasto.
    /// </summary>
    public string Incidencia
    {

        get { return m_Incidencia; }
        set { m_Incidencia = value; }

    }

    public string Impresora
    {
        get { return m_impresora; }
        set { m_impresora = value; }
    }

    public int Copias
    {
        get { return m_Copias; }
        set { m_Copias = value; }
    }
    /// <summary>
    /// Input and output: a non-blank value forces export and is joined under CarpetaDestinoArchivo;
    /// after a blank-name single export it holds the full generated path, and the MapPath and
    /// vehicle methods clear it when export fails.
    /// </summary>
    public string NombreArchivo
    {
        get { return m_NombreArchivo; }
        set { m_NombreArchivo = value; }
    }

    /// <summary>
    /// PDF and Excel always export; NoFormat prints when no file name is set; Word and HTML export
    /// only when a file name is set.
    /// </summary>
    public ExportFormatType TipoArchivo
    {

        get { return m_TipoArchivo; }
        set { m_TipoArchivo = value; }
    }

    public string Servidor
    {
        get { return m_Servidor; }
        set { m_Servidor = value; }
    }

    /// <summary>
    /// Passed to ObtieneTokens by four methods, and used as main-table database name by the three
    /// that load from the fixed template folder.
    /// </summary>
    public string BasedeDatos
    {
        get { return m_BaseDatos; }
        set { m_BaseDatos = value; }
    }

    public string Reporte
    {
     get { return m_NombreReporte; }
     set { m_NombreReporte = value; }
    }

    /// <summary>
    /// Prefix joined without a separator to every export path, so it needs its trailing backslash.
    /// </summary>
    public string CarpetaDestinoArchivo
    {
        get { return m_CarpetaDestinoArchivo; }
        set { m_CarpetaDestinoArchivo = value; }
    }
    
    public string Extension
    {
        get { return mExtension; }
        set { mExtension = value; }
    }

    public string Archivo
    {
    
      get { return m_archivo; }
      set { m_archivo = value; }
    }

     /// <summary>
     /// Single-id value for the ToNumber selection formula and for the generated file names in the
     /// MapPath methods.
     /// </summary>
     public string Manifiesto
    {
        get { return m_manifiesto; }
        set { m_manifiesto = value; }
    }
	
}
