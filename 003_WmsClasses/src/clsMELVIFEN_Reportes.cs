/*
 * ImprimeReporte loads a Crystal Reports file and points the main report's tables and each
 * subreport's tables at a database. It then applies parameters, formula texts and a
 * record-selection formula, and exports to PDF or Excel in CarpetaDestinoArchivo or prints to a
 * named printer, disposing the documents afterwards. PackigList works for one database only. It
 * loads a FlexCel Excel template again for each comma-separated ticket, fills a Cross, Free or
 * Generico sheet from a stored procedure and appends that sheet to a single PDF. Both methods take
 * their inputs from properties, which must be set before the call.
 */
using  System;
using  Microsoft.VisualBasic;
using  System.Collections;
using  System.IO;
using  CrystalDecisions.Shared;
using  CrystalDecisions.CrystalReports.Engine;
using  System.Data;
using  FlexCel.Core;
using  FlexCel.XlsAdapter;
using  FlexCel.Report;

public class clsMELVIFEN_Reportes
{

    string m_lSt_Impresora;
    string[] m_Formulas;
    string[] m_Parameters_Field_Name;
    string[] m_Parameter_Field_Value;             
    ExportFormatType m_TipoArchivo;
    
    string m_Archivo = "";
    string m_ticket = "";
    string m_referencia = "";
    string m_servidor = "";
    /// <summary>
    /// This field backs both baseDatos and BasedeDatos, so setting either property changes the
    /// other.
    /// </summary>
    string m_baseDatos = "";
    string m_fechaInicio = "";
    string m_fechaTermino = "";
    string m_estatus = "";
    string m_almacen = "";
    string m_producto = "";    
    /// <summary>
    /// NombreFinal and the fallback name are joined to this folder by plain concatenation, so the
    /// folder must end with a path separator.
    /// </summary>
    string m_CarpetaDestinoArchivo = @"C:\tmp\";
    /// <summary>
    /// Extension is used only to build the fallback file name Rpt_prueba plus this extension when
    /// NombreFinal is empty.
    /// </summary>
    string mExtension = ".pdf";
    string m_nombreFinal = "";
    string m_seleccionFormula = "";
    string m_StoreProcedure = "";

    int m_Copias = 1;

    DataAccess oData = new DataAccess();

    CrystalDecisions.Shared.ParameterField paramField = new CrystalDecisions.Shared.ParameterField();
    CrystalDecisions.Shared.ParameterFields paramFields = new CrystalDecisions.Shared.ParameterFields();
    CrystalDecisions.Shared.ParameterDiscreteValue paramIncidencia = new CrystalDecisions.Shared.ParameterDiscreteValue();
    CrystalDecisions.Shared.ParameterValues oParmaVal = new CrystalDecisions.Shared.ParameterValues();

    public clsMELVIFEN_Reportes()
    {
     
    }

    /// <summary>
    /// Imprime el reporte
    /// </summary>
    /// <returns></returns>
    public bool ImprimeReporte()
    {
        bool Resultado = false;

        // The nested checks throw only when both NombreFinal and Impresora are blank. When
        // NombreFinal is blank, Impresora must be non-null, because it has no initial value and
        // Trim is called on it.
        if (NombreFinal.Trim().Length == 0)
            if (Impresora.Trim().Length == 0)
                throw new CrystalDecisions.CrystalReports.Engine.InvalidArgumentException("Nombre de Archivo Final Incorrecto", CrystalDecisions.CrystalReports.Engine.EngineExceptionErrorID.ArgumentInvalidArgumentException);

        ArrayList oLst = new ArrayList();
        ArrayList as400 = new ArrayList();

        CrystalDecisions.Shared.ReportInfo report = new CrystalDecisions.Shared.ReportInfo();
        // The tokens are looked up by database name. Token1 serves as server, Token2 as database,
        // Token3 as user id and Token4 as password, here and in SetDatabaseLogon below.
        oData.ObtieneTokens(baseDatos);

        CrystalDecisions.Shared.ConnectionInfo mConnetInfo = new CrystalDecisions.Shared.ConnectionInfo();
        mConnetInfo.DatabaseName = oData.Token2;
        mConnetInfo.ServerName = oData.Token1;
        mConnetInfo.UserID = oData.Token3;
        mConnetInfo.Password = oData.Token4;


        ReportDocument cryRpt = new ReportDocument();

        cryRpt.Load(Archivo);

        CrystalDecisions.CrystalReports.Engine.Tables crtableLogoninfos = cryRpt.Database.Tables;

        foreach (CrystalDecisions.CrystalReports.Engine.Table crtable in crtableLogoninfos)
        {
            // Each main-report table sets the database name to baseDatos instead of Token2. This
            // also changes the name tested against FH_ELVERIX below, which still holds Token2 only
            // when the report has no tables.
            mConnetInfo.DatabaseName = baseDatos;
            crtable.LogOnInfo.ConnectionInfo = mConnetInfo;
            TableLogOnInfo mTableLogInfo = crtable.LogOnInfo;
            mTableLogInfo.ConnectionInfo = mConnetInfo;
            crtable.ApplyLogOnInfo(mTableLogInfo);
            mTableLogInfo = null;
        }

        ReportDocument _subReport;
        CrystalDecisions.Shared.ConnectionInfo _connectioninfo;
        
        CrystalDecisions.CrystalReports.Engine.Sections secs;
        CrystalDecisions.CrystalReports.Engine.ReportObjects ros;
        CrystalDecisions.CrystalReports.Engine.SubreportObject subReportObject;
    
        // _subReport is created up front so the Dispose and Close calls at the end have an object
        // even when there are no subreports; the loop replaces it with each subreport it opens.
        _subReport = new ReportDocument();
        _connectioninfo = new ConnectionInfo();
        CrystalDecisions.CrystalReports.Engine.Database database;
        CrystalDecisions.CrystalReports.Engine.Tables tbls;

        secs = cryRpt.ReportDefinition.Sections;

        foreach (CrystalDecisions.CrystalReports.Engine.Section sec in secs)
        {
            ros = sec.ReportObjects;

            foreach (CrystalDecisions.CrystalReports.Engine.ReportObject ro in ros)
            {
                if (ro.Kind == CrystalDecisions.Shared.ReportObjectKind.SubreportObject)
                {
                    subReportObject = (CrystalDecisions.CrystalReports.Engine.SubreportObject)ro;
                    _subReport = subReportObject.OpenSubreport(subReportObject.SubreportName);
                    database = _subReport.Database;
                    tbls = database.Tables;

                    foreach (CrystalDecisions.CrystalReports.Engine.Table tbl in tbls)
                    {
                        // Subreport tables log on with the servidor, baseDatos, Usuario and
                        // Password properties rather than the tokens, and one ConnectionInfo
                        // object is shared by all of them.
                        _connectioninfo.ServerName = servidor;
                        _connectioninfo.DatabaseName = baseDatos;
                        _connectioninfo.UserID = Usuario;
                        _connectioninfo.Password = Password;
            
                        TableLogOnInfo crtableLogoninfo = tbl.LogOnInfo;
                        crtableLogoninfo.ConnectionInfo = _connectioninfo;
                        tbl.ApplyLogOnInfo(crtableLogoninfo);
                    }
                }
            }
        }


        // For FH_ELVERIX the verify and token-based SetDatabaseLogon steps are skipped and only
        // the per-table logons apply.
        if (mConnetInfo.DatabaseName != "FH_ELVERIX")
        {

            // Database verification is skipped when the report path contains any of these three
            // case-sensitive substrings.
            if (Archivo.IndexOf("Alta Personal") == -1 && Archivo.IndexOf("WareHouse_Release") == -1 && Archivo.IndexOf("ListaSurtido") == -1)
                cryRpt.VerifyDatabase();


            // SetDatabaseLogon takes user, password, server and database in that order, here
            // Token3, Token4, Token1 and Token2.
            cryRpt.SetDatabaseLogon(oData.Token3, oData.Token4, oData.Token1, oData.Token2);
        }

        //-- Revisa si tiene parametros, para poder llenarlos

        int cmtParms = 0;

        if (PARAMETER_FIELD_NAME != null)
        {
            // Names and values are paired by index, and cmtParms also advances for blank names.
            // Names {"a","","b"} with values {"1","x","2"} set a to 1 and b to 2; every non-blank
            // name needs a value at its own index.
            foreach (string ParamKey in PARAMETER_FIELD_NAME)
            {
                if (ParamKey.Trim().Length > 0)
                {
                    SetCurrentValuesForParameterField(cryRpt, Parameter_Field_Value[cmtParms], ParamKey);
                }
                cmtParms++;
            }
        }
       
        if (Formulas != null)
        {

            if (Formulas.Length > 0)
            {
                string k = "";
                foreach (string r in Formulas)
                {
                    // Each entry has the form Name#Text, so "Titulo#'Ventas'" sets formula Titulo
                    // to 'Ventas'. An entry without '#' makes v[1] throw IndexOutOfRangeException,
                    // and text after a second '#' is dropped.
                    string[] v = r.Split('#');
                    cryRpt.DataDefinition.FormulaFields[v[0]].Text = v[1];
                }

            }

        }

        // The formula is applied only when one was given; which branch runs depends on Token2, not
        // on baseDatos.
        if (seleccionFormula.Trim().Length > 0)
        {
            // En caso de esta base de datos
            // se necesita quitar las comillas
            if ( oData.Token2 == "FH_SKY")
            {
                cryRpt.DataDefinition.RecordSelectionFormula = seleccionFormula.Replace("'", "");
            }
            else
            {
                cryRpt.DataDefinition.RecordSelectionFormula = seleccionFormula;
            }

                
            
        }

        if (TipoArchivo == ExportFormatType.Excel || TipoArchivo == ExportFormatType.PortableDocFormat)
        {
            try
            {

                // When NombreFinal is set, the property keeps just the file name. Otherwise the
                // report is written as Rpt_prueba plus Extension and NombreFinal becomes the full
                // path, so the default folder and extension leave it as C:\tmp\Rpt_prueba.pdf.
                if (NombreFinal.Trim().Length > 0)
                {
                    cryRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + NombreFinal);
                }
                else
                {
                    cryRpt.ExportToDisk(TipoArchivo, CarpetaDestinoArchivo + "Rpt_prueba" + Extension);
                    NombreFinal = CarpetaDestinoArchivo + "Rpt_prueba" + Extension;                    
                }
            
            }
            catch (Exception ex)
            {
                // An exception during export is not rethrown: both documents are released, false
                // is returned, and NombreFinal keeps its earlier value.
                _subReport.Dispose();
                _subReport.Close();
                _subReport = null;

                cryRpt.Dispose();
                cryRpt.Close();
                cryRpt = null;

                
           
                return false;
            }            
                        
        }
        else
        {
            //-- Si es un valor 0, quiere decir que es para impresora
            //-- donde imprime directamente a la impresora

            if (TipoArchivo == ExportFormatType.NoFormat)
            {
                // NoFormat means printing straight to Impresora with Copias collated copies, and
                // page arguments 0 and 0 print the whole report. Any other format neither exports
                // nor prints, yet the method still returns true.
                cryRpt.PrintOptions.PrinterName = Impresora;
                
                cryRpt.PrintToPrinter(Copias, true, 0, 0);
            }
        }

        // This is reached after a successful export, after printing, or for a format that does
        // neither; on both documents Dispose runs before Close.
        _subReport.Dispose();
        _subReport.Close();
        _subReport = null;

        cryRpt.Dispose();
        cryRpt.Close();
        cryRpt = null;
        
        Resultado = true;
        return Resultado;
    }

    /// <summary>
    /// Coloca los parametros
    /// </summary>
    /// <param name="reportDocument"></param>
    /// <param name="submittedValue"></param>
    /// <param name="FIELD_NAME_PARAMETER"></param>
    private void SetCurrentValuesForParameterField(ReportDocument reportDocument, string submittedValue, string FIELD_NAME_PARAMETER)
    {
        // Only a value that trims to two single quotes becomes DBNull. Any other value is passed
        // untrimmed, so " '' " becomes null while "5 " keeps its trailing space.
        ParameterValues myParameterValues = new ParameterValues();
        ParameterDiscreteValue _ParameterValue = new ParameterDiscreteValue();


        _ParameterValue.Value = submittedValue.Trim() == "''" ? DBNull.Value : (object) submittedValue;
            
        myParameterValues.Add(_ParameterValue);

        ParameterFieldDefinitions myParameterFieldDefinitions = reportDocument.DataDefinition.ParameterFields;
        // The definition is looked up by parameter name, and its current values are replaced with
        // this single discrete value.
        ParameterFieldDefinition myParameterFieldDefinition = myParameterFieldDefinitions[FIELD_NAME_PARAMETER];
        myParameterFieldDefinition.ApplyCurrentValues(myParameterValues);
    }

    public bool PackigList()
    {
        bool Resultado = false;

        // Runs only for FH_TALRANO; for any other database it returns false without writing a
        // file.
        if (BasedeDatos == "FH_TALRANO")
        {
            string sTicket;
            byte[] ficheroXls = null;

            int Renglon = 11;
            int RenglonN = 3;
            int  Columna = 6;
            int Serie = 5;
            int Largo = 70;

            int RenglonF = 3;
            int Termino_B = 70;
			int inicioActual = 0;
            int consecutivo = 0;

            // Output goes to CarpetaDestinoArchivo plus NombreFinal; an existing file with that
            // name is deleted before the stream creates it again.
            string nombreFinal = CarpetaDestinoArchivo + NombreFinal;
            string nombreExcel = "";

            if (File.Exists(nombreFinal))
                File.Delete(nombreFinal);

            // This first load only seeds the PDF exporter; each ticket below loads the template
            // again and swaps it in through Pdf.Workbook.
            XlsFile fn = new XlsFile(Archivo);

            using (FileStream file = new FileStream(CarpetaDestinoArchivo + NombreFinal, FileMode.Create))
            {
                using (FlexCel.Render.FlexCelPdfExport Pdf = new FlexCel.Render.FlexCelPdfExport(fn, true))
                {
                    Pdf.BeginExport(file);

                    // ticket must be non-null and is split on commas without trimming. "A, B"
                    // queries "A" and " B", and an empty ticket still runs once with an empty
                    // string.
                    string[] TicketSeparado = ticket.Split(',');
                    
                    foreach(string itemTicket in TicketSeparado)
                    {
                        // Loading the template again for each ticket starts every ticket from the
                        // unfilled template, so cells written for the previous ticket do not carry
                        // over.
                        fn = new XlsFile(Archivo);
                        Pdf.Workbook = fn;

                        DataSet ldsReporte = new DataSet();
                        oData.DataBase = BasedeDatos;
                        oData.Sentencia = "sp_listaSurtidoPrueba_09Oct2020 '" + itemTicket.Replace("'", "''") + "'";
                        oData.GetData(ref ldsReporte);

                        // Rows[0] of the first table must exist. The sheet is chosen by
                        // case-sensitive tests on Almacen in this order, so a value containing
                        // both CROSS and FREE uses the Cross sheet, and one with neither uses
                        // Generico.
                        if (ldsReporte.Tables[0].Rows[0]["Almacen"].ToString().Trim().Contains("CROSS"))
                        {
                            //Default
                            inicioActual = 0;
                            Renglon = 9;

                            using (FlexCelReport repCross = new FlexCelReport(true))
                            {
                                fn.ActiveSheetByName = "Cross";
            
                                //destino
                                fn.SetCellValue(4, 2, ldsReporte.Tables[0].Rows[0]["Destino"].ToString().Trim()); 
                                // SetCellValue takes row then column, both counted from 1, so (2,
                                // 7) is cell G2. The Cross sheet gets the ticket in G2 and again
                                // between asterisks in G3.
                                fn.SetCellValue(2, 7, ldsReporte.Tables[0].Rows[0]["Ticket"].ToString().Trim()); 
                                fn.SetCellValue(3, 7, "*" + ldsReporte.Tables[0].Rows[0]["Ticket"].ToString().Trim() + "*");
                                fn.SetCellValue(6, 7, ldsReporte.Tables[0].Rows[0]["Cliente"].ToString().Trim());

                                // Header cells are written before the run. The rows are bound
                                // under the name Lista, which the template must use, and Run fills
                                // the workbook in place.
                                repCross.AddTable("Lista", ldsReporte.Tables[0]);
                                repCross.Run(fn);

                                // Each ticket appends its filled sheet to the PDF stream opened
                                // above.
                                Pdf.ExportSheet(1, -1);
                            }
                        }   
                        else if (ldsReporte.Tables[0].Rows[0]["Almacen"].ToString().Trim().Contains("FREE"))
                        {
                            //Default
                            inicioActual = 0;
                            Renglon = 9;

                            using (FlexCelReport repFree = new FlexCelReport(true))
                            {
                                fn.ActiveSheetByName = "Free";
            
                                //destino
                                fn.SetCellValue(4, 2, ldsReporte.Tables[0].Rows[0]["Destino"].ToString().Trim()); 
                                // The Free sheet places the ticket in column 9, at I2 and I3, and
                                // adds ReferenciaPedido at D7.
                                fn.SetCellValue(2, 9, ldsReporte.Tables[0].Rows[0]["Ticket"].ToString().Trim()); 
                                fn.SetCellValue(3, 9, "*" + ldsReporte.Tables[0].Rows[0]["Ticket"].ToString().Trim() + "*");
                                fn.SetCellValue(6, 7, ldsReporte.Tables[0].Rows[0]["Cliente"].ToString().Trim());
                                fn.SetCellValue(7, 4, ldsReporte.Tables[0].Rows[0]["ReferenciaPedido"].ToString().Trim());

                                repFree.AddTable("Lista", ldsReporte.Tables[0]);
                                repFree.Run(fn);

                                Pdf.ExportSheet(1, -1);
                            }
                        }
                        else
                        {
                            //Default
                            inicioActual = 0;
                            Renglon = 9;

                            using (FlexCelReport repGenerico = new FlexCelReport(true))
                            {
                                fn.ActiveSheetByName = "Generico";
            
                                //destino
                                fn.SetCellValue(6, 7, ldsReporte.Tables[0].Rows[0]["Cliente"].ToString().Trim());
                                // The Generico sheet uses ID_Incidencia in place of Ticket. It
                                // also writes CuentaAlmacen, Almacen, Identificador, and the city
                                // and zone descriptions joined by " / ".
                                fn.SetCellValue(3, 5, ldsReporte.Tables[0].Rows[0]["CuentaAlmacen"].ToString().Trim());
                                fn.SetCellValue(2, 9, ldsReporte.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim());
                                fn.SetCellValue(3, 9, "*" + ldsReporte.Tables[0].Rows[0]["ID_Incidencia"].ToString().Trim() + "*");
                                fn.SetCellValue(3, 6, "*" + ldsReporte.Tables[0].Rows[0]["Almacen"].ToString().Trim() + "*");
                                fn.SetCellValue(7, 3, ldsReporte.Tables[0].Rows[0]["Identificador"].ToString().Trim());
                                fn.SetCellValue(4, 3, ldsReporte.Tables[0].Rows[0]["Ciu_Descripcion"].ToString().Trim() + " / " + ldsReporte.Tables[0].Rows[0]["Zon_Descripcion"].ToString().Trim());

                                repGenerico.AddTable("Lista", ldsReporte.Tables[0]);
                                repGenerico.Run(fn);

                                Pdf.ExportSheet(1, -1);
                            }
                        }

                    }

                    // Ending the export completes one PDF holding every ticket's sheet, and only
                    // then is the result set to true.
                    Pdf.EndExport();
                    Resultado = true;
                }
            }
        }

        return Resultado;
    }

    #region "Propiedades"


    public string NombreReporte
    {
        get;
        set;
    }


    public string Archivo
    {
        get { return m_Archivo; }
        set { m_Archivo = value; }
    }

    public string ticket
    {
        get { return m_ticket; }
        set { m_ticket = value; }
    }//--

    public string referencia
    {
        get { return m_referencia; }
        set { m_referencia = value; }
    }//--

    public string servidor
    {
        get { return m_servidor; }
        set { m_servidor = value; }
    }//--

    /// <summary>
    /// baseDatos feeds ObtieneTokens, the main-table database name and the subreport logons.
    /// </summary>
    public string baseDatos
    {
        get { return m_baseDatos; }
        set { m_baseDatos = value; }
    }//--

    public string fechaInicio
    {
        get { return m_fechaInicio; }
        set { m_fechaInicio = value; }
    }//--

    public string fechaTermino
    {
        get { return m_fechaTermino; }
        set { m_fechaTermino = value; }
    }//--

    public string estatus
    {
        get { return m_estatus; }
        set { m_estatus = value; }
    }//--

    public string almacen
    {
        get { return m_almacen; }
        set { m_almacen = value; }
    }//--

    public string producto
    {
        get { return m_producto; }
        set { m_producto = value; }
    }//--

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

    public string NombreFinal
    {
        get { return m_nombreFinal; }
        set { m_nombreFinal = value; }
    }

    public ExportFormatType TipoArchivo
    {
        get { return m_TipoArchivo; }
        set { m_TipoArchivo = value; }
    }//--

    public string seleccionFormula
    {
        get { return m_seleccionFormula; }
        set { m_seleccionFormula = value; }
    }//--

    public string[] Formulas
    {
        get { return m_Formulas; }
        set { m_Formulas = value; }
    }

    public string[] PARAMETER_FIELD_NAME
    {
        get { return m_Parameters_Field_Name; }
        set { m_Parameters_Field_Name = value; }
    }

    public string[] Parameter_Field_Value
    {
        get { return m_Parameter_Field_Value; }
        set { m_Parameter_Field_Value = value; }
    }    

    public string Impresora
    {
        get { return m_lSt_Impresora; }
        set { m_lSt_Impresora = value; }
    }//--

    /// <summary>
    /// BasedeDatos shares m_baseDatos with baseDatos; PackigList reads it for the FH_TALRANO test
    /// and as the query database.
    /// </summary>
    public string BasedeDatos
    {
        get { return m_baseDatos; }
        set { m_baseDatos = value; }
    }//--

    public string StoreProcedure
    {
        get { return m_StoreProcedure; }
        set { m_StoreProcedure = value; }
    }//--
    
    /// <summary>
    /// Copias is used only on the printer path and defaults to 1.
    /// </summary>
    public int Copias
    {
        get { return m_Copias; }
        set { m_Copias = value; }
    }//--



    public string Cuenta{
        get ;
        set;
    }//--
    /// <summary>
    /// Usuario and Password are read only for subreport table logons; main tables use the tokens.
    /// </summary>
    public string Usuario{
        get ;
        set;
    }//--
    public string Password{
        get ;
        set;
    }//--




    #endregion
}
