/*
 * Provides the shared machinery for importing an Excel sheet, read through FlexCel, row by row
 * into the database, driven by a column layout loaded from stored configuration.
 * estableceParametrosDeImportacion must run first: it runs the configuration query, sets the error
 * column and builds estructuraColumnaExcel, where entry i describes sheet column i. With that
 * layout, validaColumnas checks the header row, and generaParametros_Add or generaParametros turns
 * one data row into typed parameters or into SQL assignment text. Failures are written as text
 * into the error column of the offending workbook row, and escribeErroresPorLinea copies per-row
 * messages from the last result table into that same column.
 */
using System;
using System.Collections.Generic;
using System.Data; //DataRow

//Libreria de Excel
using FlexCel.XlsAdapter;
using FlexCel.Core;

public class clsMELVIFEN_ClaseBase_Importacion : clsFHL_ClaseBase
{
    /// <summary>
    /// Receives the header message from the validaColumnas overloads that take no XlsFile; it stays
    /// empty after a successful check.
    /// </summary>
    protected string errorDeValidacion;

    /// <summary>
    /// Column types named in configuration text. determinaTipoDeDato matches the text ignoring
    /// case, so the double member must be written fDouble, and any unmatched text falls back to
    /// tString.
    /// </summary>
    public enum tipoDeDatos
    {
        tInt,
        tFloat,
        fDouble,
        tDateTime,
        tDate,
        tTime,
        tString
    }

    public clsMELVIFEN_ClaseBase_Importacion() : base()
	{
    }

    /// <summary>
    /// Writes into the workbook held in flxlPartidas.
    /// </summary>
    protected void escribeErroresPorLinea(string columnaLinea, string columnaConsumo)
    {
        escribeErroresPorLinea(columnaLinea, columnaConsumo, flxlPartidas);
    } 

    /// <summary>
    /// For every row of the last result table whose columnaLinea value is not blank, parses that
    /// value as a sheet row number and writes the columnaConsumo text into that row's error column.
    /// A non-numeric row value makes int.Parse throw. The workbook is changed only in memory and is
    /// not saved here.
    /// </summary>
    protected void escribeErroresPorLinea(string columnaLinea, string columnaConsumo, XlsFile flxlPartidas)
    {
        if (Resultado != null && Resultado.Tables.Count > 0 && Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count > 0)
        {
            foreach (DataRow registroInsert in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
            {
                if (registroInsert[columnaLinea].ToString().Trim() != "")
                {
                    flxlPartidas.SetCellValue(
                        int.Parse(registroInsert[columnaLinea].ToString())
                        ,
                        columnaEcribirError
                        ,
                        registroInsert[columnaConsumo].ToString()
                        );
                }
            }   
        }
    }

    /// <summary>
    /// Checks header row 1 of flxlPartidas against estructuraColumnaExcel and keeps any message in
    /// errorDeValidacion.
    /// </summary>
    protected bool validaColumnas()
    {
        return validaColumnas(flxlPartidas, estructuraColumnaExcel, out errorDeValidacion);
    }

    /// <summary>
    /// Walks definition entries from index 1, so entry i is checked against sheet column i and
    /// entry 0 is never read. Entries with an empty expected name are skipped. A column passes when
    /// its header cell is not blank and, trimmed and upper-cased, contains the expected name: an
    /// expected Fecha accepts a header reading fecha de entrega. The first failing column ends the
    /// check.
    /// </summary>
    protected bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc)
    {
        strErrorDesc = "";
        for (int intContador = 1; intContador < definicionColumnas.Length; intContador++)
        {
            if (definicionColumnas[intContador].strColExcel != "")
            {
                if (
                        (getFlexString(archivoXls, 1, intContador).Length == 0) 
                        || 
                        !(
                                archivoXls.GetCellValue(1, intContador).ToString().Trim().ToUpper().Contains(
                                                                                     definicionColumnas[intContador].strColExcel.ToUpper().Trim()))
                        )
                {
                    strErrorDesc = "Se esperaba "
                                              + definicionColumnas[intContador].strColExcel.Trim()
                                              + " como nombre de la columna "
                                              + intContador.ToString()
                                              + ".";
                    
                    // The message goes into the error column of the header row, then the whole
                    // workbook is saved to c:\tmp under log_ followed by fileName.
                    archivoXls.SetCellValue(1, columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Passes flxlPartidas and estructuraColumnaExcel and keeps any message in errorDeValidacion.
    /// </summary>
    protected bool validaColumnas(int filaCabeceras)
    {
        return validaColumnas(flxlPartidas, estructuraColumnaExcel, out errorDeValidacion, filaCabeceras);
    }

    /// <summary>
    /// Same as the row-1 overload, except that headers are read from row filaCabeceras and the
    /// message is written to that row.
    /// </summary>
    protected bool validaColumnas(XlsFile archivoXls, colExcel[] definicionColumnas, out string strErrorDesc, int filaCabeceras)
    {
        strErrorDesc = "";
        for (int intContador = 1; intContador < definicionColumnas.Length; intContador++)
        {
            if (definicionColumnas[intContador].strColExcel != "")
            {
                if (
                        (getFlexString(archivoXls, filaCabeceras, intContador).Length == 0)
                        ||
                        !(
                                archivoXls.GetCellValue(filaCabeceras, intContador).ToString().Trim().ToUpper().Contains(
                                                                                     definicionColumnas[intContador].strColExcel.ToUpper().Trim()))
                        )
                {
                    strErrorDesc = "Se esperaba "
                                              + definicionColumnas[intContador].strColExcel.Trim()
                                              + " como nombre de la columna "
                                              + intContador.ToString()
                                              + ".";

                    archivoXls.SetCellValue(filaCabeceras, columnaEcribirError, strErrorDesc);
                    archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the cell text trimmed, or an empty string when the cell has no value (null).
    /// </summary>
    protected static string getFlexString(XlsFile flxlPartidas, int iLinea, int iColumna)
    {
        return flxlPartidas.GetCellValue(iLinea, iColumna) != null ? flxlPartidas.GetCellValue(iLinea, iColumna).ToString().Trim() : "";
    }

    /// <summary>
    /// Adds parameters for row noDeLinea of flxlPartidas using estructuraColumnaExcel.
    /// </summary>
    protected bool generaParametros_Add(int noDeLinea)
    {
        return generaParametros_Add(flxlPartidas, estructuraColumnaExcel, noDeLinea);
    }

    /// <summary>
    /// For each entry from index 1 that has both a header name and a parameter name, reads the cell
    /// in row noDeLinea and calls ParamAdd with a value typed by that entry. Blank cells give an
    /// empty string, numbers and dates are parsed, and text is trimmed. On the first value that
    /// does not parse, the message and column go to the row's error column and false is returned.
    /// Parameters already added for earlier columns are not removed here, and the workbook is not
    /// saved.
    /// </summary>
    protected bool generaParametros_Add(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string strMsgError = "";
        for (int intContador = 1; intContador < definicionColumnas.Length; intContador++)
        {
            strMsgError = "";
            if (definicionColumnas[intContador].strColExcel != "" && definicionColumnas[intContador].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, intContador) == null || archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim().Length == 0)
                {
                    //campo vacío
                    ParamAdd(definicionColumnas[intContador].strParametroSql, "");
                }
                else
                {
                    string strRetornoPreSql = "";
                    // The custom date format branch fills strRetornoPreSql and passes the parsed
                    // date to ParamAdd.
                    if (definicionColumnas[intContador].strFormatoFechaOpcional.Length > 0)
                    {
                        //Pertenece a un formato de fecha personalizado
                        try
                        {
                            strRetornoPreSql = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()
                                                                    , definicionColumnas[intContador].strFormatoFechaOpcional
                                                                    , System.Globalization.CultureInfo.CurrentCulture)
                                                                    .ToString("yyyyMMdd HH:mm:ss") + "'";
                            ParamAdd(definicionColumnas[intContador].strParametroSql, DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()
                                                                    , definicionColumnas[intContador].strFormatoFechaOpcional
                                                                    , System.Globalization.CultureInfo.CurrentCulture));
                        }
                        catch 
                        {
                            strMsgError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[intContador].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        // colType is only consulted when no custom date format is set. Each
                        // failing parse is caught and turned into a message instead of an
                        // exception.
                        switch (definicionColumnas[intContador].colType)
                        {
                            case tipoDeDatos.tInt:
                                try
                                {
                                    // Integers are parsed as long, then passed as double, whose text
                                    // keeps 15 significant digits.
                                    ParamAdd(definicionColumnas[intContador].strParametroSql, (double)long.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()));
                                }
                                catch
                                {
                                    strMsgError = "Se esperaba un valor de tipo entero";
                                }
                                break;
                            // Parsing follows the current culture's decimal separator. A float
                            // keeps about 7 significant digits, so a cell like 1234567.89 reaches
                            // ParamAdd rounded.
                            case tipoDeDatos.tFloat:
                                try
                                {
                                    ParamAdd(definicionColumnas[intContador].strParametroSql, float.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()));
                                }
                                catch 
                                {
                                    strMsgError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.fDouble:
                                try
                                {
                                    ParamAdd(definicionColumnas[intContador].strParametroSql, double.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()));
                                }
                                catch
                                {
                                    strMsgError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.tDateTime:
                                try
                                {
                                    // The cell is read as an Excel serial day count from
                                    // 30/12/1899, e.g. 45000.5 gives noon on that day plus 45000
                                    // days.
                                    ParamAdd(definicionColumnas[intContador].strParametroSql,
                                        new DateTime(1899, 12, 30).AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim())));
                                }
                                catch
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            // DateTime.Parse reads the text with the current culture, so day and
                            // month order depends on the server settings. A time part, if present,
                            // is kept.
                            case tipoDeDatos.tDate:
                                try
                                {
                                    ParamAdd(definicionColumnas[intContador].strParametroSql,
                                        DateTime.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()));
                                }
                                catch
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            // Only the time of day is passed, as 24-hour HH:mm:ss text. A cell
                            // holding only a date yields 00:00:00.
                            case tipoDeDatos.tTime:
                                try
                                {
                                    ParamAdd(definicionColumnas[intContador].strParametroSql,
                                        DateTime.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()).ToString("HH:mm:ss"));
                                }
                                catch
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tString:
                                ParamAdd(definicionColumnas[intContador].strParametroSql, archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim());
                                break;
                            // Any value outside the enum, which Enum.Parse accepts from numeric
                            // configuration text, is handled like tString.
                            default:
                                ParamAdd(definicionColumnas[intContador].strParametroSql, archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim());
                                break;
                        }
                    }
                    //Validacion de resultado
                    if (strMsgError != "")
                    {

                        // Example message: Se esperaba un valor de tipo entero en la columna
                        // Piezas(3).
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strMsgError
                                                    + " en la columna " + definicionColumnas[intContador].strColExcel
                                                    + "(" + intContador.ToString() + ").");
                        
                        //error existente
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Builds the assignment text for row noDeLinea of flxlPartidas using estructuraColumnaExcel.
    /// </summary>
    protected string generaParametros(int noDeLinea)
    {
        return generaParametros(flxlPartidas, estructuraColumnaExcel, noDeLinea);
    }

    /// <summary>
    /// Turns one data row into a comma-separated list of name = value pairs for SQL text, using the
    /// same column rules as generaParametros_Add. Blank cells become NULL, text is quoted with
    /// apostrophes doubled, dates are quoted as yyyyMMdd HH:mm:ss, yyyyMMdd or HH:mm:ss, and
    /// numbers are written bare. A parse failure marks the row's error column, saves the log copy
    /// of the workbook and returns an empty string.
    /// </summary>
    protected string generaParametros(XlsFile archivoXls, colExcel[] definicionColumnas, int noDeLinea)
    {
        string strRetornoSql = "" ,strMsgError="";
        for (int intContador = 1; intContador < definicionColumnas.Length; intContador++)
        {
            strMsgError="";
            if (definicionColumnas[intContador].strColExcel != "" && definicionColumnas[intContador].strParametroSql != "")
            {
                if (archivoXls.GetCellValue(noDeLinea, intContador) == null || archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim().Length == 0)
                {
                    //campo vacío
                    strRetornoSql += definicionColumnas[intContador].strParametroSql + " = NULL ,";
                }
                else
                {
                    string strRetornoPreSql = "";
                    if (definicionColumnas[intContador].strFormatoFechaOpcional.Length > 0)
                    {
                        //Pertenece a un formato de fecha personalizado
                        try
                        {
                            strRetornoPreSql = "'" + DateTime.ParseExact(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()
                                                                    , definicionColumnas[intContador].strFormatoFechaOpcional
                                                                    , System.Globalization.CultureInfo.CurrentCulture)
                                                                    .ToString("yyyyMMdd HH:mm:ss") + "'";
                        }
                        catch (Exception)
                        {
                            strMsgError = "Se esperaba un valor de tipo fecha con el formato '" + definicionColumnas[intContador].strFormatoFechaOpcional + "'";
                        }
                    }
                    else
                    {
                        switch (definicionColumnas[intContador].colType)
                        {
                            // The long is written back with plain ToString, which adds no
                            // separators. Text such as 007 becomes 7, and 1.5 fails as not an
                            // integer.
                            case tipoDeDatos.tInt:
                                try
                                {
                                    // Decimal numbers are rendered with the invariant culture,
                                    // so the SQL text always uses a point separator.
                                    strRetornoPreSql = long.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()).ToString();
                                }
                                catch (Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo entero";
                                }
                                break;
                            // Values are parsed and re-rendered, so a cell of 2.50 is written as
                            // 2.5.
                            case tipoDeDatos.tFloat:
                                try
                                {
                                    strRetornoPreSql = float.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch (Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.fDouble:
                                try
                                {
                                    strRetornoPreSql = double.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()).ToString(System.Globalization.CultureInfo.InvariantCulture);
                                }
                                catch(Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo numérico";
                                }
                                break;
                            case tipoDeDatos.tDateTime:
                                try
                                {
                                    // The fractional part becomes the time, so a cell ending in
                                    // .25 is written with 06:00:00 inside the quoted text.
                                    strRetornoPreSql = "'" + new DateTime(1899, 12, 30).AddDays(double.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim()))
                                                                        .ToString("yyyyMMdd HH:mm:ss") + "'";
                                }
                                catch (Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tDate:
                                try
                                {
                                    strRetornoPreSql = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim())
                                                                        .ToString("yyyyMMdd") + "'";
                                }
                                catch (Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tTime:
                                try
                                {
                                    strRetornoPreSql = "'" + DateTime.Parse(archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim())
                                                                        .ToString("HH:mm:ss") + "'";
                                }
                                catch (Exception)
                                {
                                    strMsgError = "Se esperaba un valor de tipo fecha";
                                }
                                break;
                            case tipoDeDatos.tString:
                                // Doubling each apostrophe keeps the value inside the literal, so
                                // it's is written as 'it''s'.
                                strRetornoPreSql = "'" + archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim().Replace("'", "''") + "'";
                                break;
                            default:
                                strRetornoPreSql = "'" + archivoXls.GetCellValue(noDeLinea, intContador).ToString().Trim().Replace("'", "''") + "'";
                                break;
                        }
                    }
                    //Validacion de resultado
                    if (strRetornoPreSql.Length > 0)
                    {
                        strRetornoSql += definicionColumnas[intContador].strParametroSql + " = " + strRetornoPreSql + ", ";
                    }
                    else
                    {
                        archivoXls.SetCellValue(noDeLinea, columnaEcribirError, strMsgError
                                                    + " en la columna " + definicionColumnas[intContador].strColExcel
                                                    + "(" + intContador.ToString() + ").");
                        // Unlike generaParametros_Add, this method also saves the marked workbook
                        // to the log copy before returning.
                        archivoXls.Save("c:\\tmp\\log_" + fileName.Trim());
                        //error existente
                        return "";
                    }


                }
            }
        }
        // Drops the last two characters. For example, Nombre = 'x', Piezas = 5, Fecha = NULL ,
        // becomes Nombre = 'x', Piezas = 5, Fecha = NULL. When no entry qualifies, the text is
        // empty and Substring throws ArgumentOutOfRangeException.
        return strRetornoSql.Substring(0, strRetornoSql.Length - 2);
    }


    //Estructuras para la carga de excel
    public struct colExcel
    {
        /// <summary>
        /// Text expected inside the header cell, matched as a case-insensitive substring. An empty
        /// value leaves the column out of both validation and parameter building.
        /// </summary>
        public string strColExcel;
        /// <summary>
        /// Name written before the equals sign in generaParametros and passed to ParamAdd. An empty
        /// value leaves the column out of parameter building.
        /// </summary>
        public string strParametroSql;
        public tipoDeDatos colType;
        /// <summary>
        /// When not empty, a DateTime.ParseExact format, read with the current culture, that takes
        /// precedence over colType for this column.
        /// </summary>
        public string strFormatoFechaOpcional;

        /// <summary>
        /// Defaults to a text column with no custom date format.
        /// </summary>
        public colExcel(string _strColExcel, string _strParametroSql)
            : this(_strColExcel, _strParametroSql, tipoDeDatos.tString, "")
        { }
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType)
            : this(_strColExcel, _strParametroSql, _colType, "")
        { }
        public colExcel(string _strColExcel, string _strParametroSql, tipoDeDatos _colType, string _strFormatoFechaOpcional)
        {
            strColExcel = _strColExcel;
            strParametroSql = _strParametroSql;
            colType = _colType;
            strFormatoFechaOpcional = _strFormatoFechaOpcional;
        }
    }

    //Archivo
    public AjaxControlToolkit.AsyncFileUpload fuFile { get; set; }
    /// <summary>
    /// Sheet column that receives messages. estableceParametrosDeImportacionCabecera sets it to one
    /// past the configured columns.
    /// </summary>
    protected int columnaEcribirError { get; set; }
    /// <summary>
    /// Appended to c:\tmp\log_ to name the saved copy of a marked workbook.
    /// </summary>
    protected string fileName { get; set; }
    protected string rutaGuardaArchivo { get; set; }
    public string carpetaGuardaArchivo { get; set; }
    /// <summary>
    /// estableceParametrosDeImportacionCabecera rejects zero or negative values.
    /// </summary>
    public int lineaInicial { get; set; }
    public int ID_PersonaUsuario { get; set; }

    //Estructuras genericas para cargas de excel
    protected colExcel[] estructuraColumnaExcel { get; set; }

    /// <summary>
    /// Workbook used by the overloads that take no XlsFile.
    /// </summary>
    protected XlsFile flxlPartidas { get; set; }

    /// <summary>
    /// Makes sure carpetaGuardaArchivo exists, creating it when absent, and reports the outcome by
    /// checking again. Any exception, such as the one CreateDirectory throws for a null path,
    /// becomes a result message and false.
    /// </summary>
    protected bool creaRuta()
    { 
        try
        {
            //Comprobacion y/o creacion de la ruta
            if (!System.IO.Directory.Exists(carpetaGuardaArchivo))
            {
                System.IO.Directory.CreateDirectory(carpetaGuardaArchivo);
            }

            return System.IO.Directory.Exists(carpetaGuardaArchivo);
        }
        catch (Exception ex)
        {
            generaResultado(1
                    , "No fue posible crear o comprobar la existencia de la carpeta de salida '"
                    + carpetaGuardaArchivo + "'. " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Runs the three configuration steps in order and stops at the first failure. The query step
    /// must come first because the header and detail steps read its last result table.
    /// </summary>
    public bool estableceParametrosDeImportacion()
    {
        if (!obtieneParametrosDeImportacion())
        { return false; }

        if (!estableceParametrosDeImportacionCabecera())
        { return false; }

        if (!estableceParametrosDeImportacionDetalle())
        { return false; }

        return true;
    }

    /// <summary>
    /// Each configuration row becomes one colExcel, in row order, after the placeholder added
    /// first, so the Nth row describes sheet column N. No custom date format is set here, so
    /// parsing follows colType alone.
    /// </summary>
    bool estableceParametrosDeImportacionDetalle()
    {
        //Se colocara la informacion en detalle
        List<colExcel> listaColumnasImportacion = new List<colExcel>();
        // Placeholder for index 0, keeping configured columns aligned with 1-based sheet columns.
        listaColumnasImportacion.Add(new colExcel());
        //Se procesa las columnas/campos para la carga de datos en excel
        foreach (DataRow registroCampo in LastTable().Rows)
        {
            asignaValores(registroCampo);

            tipoDeDatos colType = determinaTipoDeDato(Icd_TipoDeDato);

            colExcel columnadef = new colExcel(
                                            Icd_TextoColumnaExcel
                                            , Icd_NombreParametroInsercion
                                            , colType
                                );

            listaColumnasImportacion.Add(columnadef);
        }

        estructuraColumnaExcel = listaColumnasImportacion.ToArray();

        return true;
    }

    /// <summary>
    /// Maps configuration text to a tipoDeDatos, ignoring case. Blank or unmatched text gives
    /// tString. Numeric text parses as the underlying value, so 1 gives tFloat and 3 gives
    /// tDateTime.
    /// </summary>
    tipoDeDatos determinaTipoDeDato(string strTipoDeDato)
    {
        try
        {
            if (strTipoDeDato == null || strTipoDeDato.Trim().Length == 0)
            { return tipoDeDatos.tString; }

            tipoDeDatos rtipo = (tipoDeDatos)Enum.Parse(typeof(tipoDeDatos), strTipoDeDato, true);
            return rtipo;
        }
        catch
        {
            return tipoDeDatos.tString;
        }
    }

    bool estableceParametrosDeImportacionCabecera()
    {
        asignaValores();

        // Uses the same last table the detail step walks, so five configuration rows fill columns
        // 1 to 5 and put errors in column 6.
        columnaEcribirError = LastTable().Rows.Count + 1;
        if (!(columnaEcribirError > 0))
        { return generaResultado(1, "No fue posible determinar la columna de escritura de errores para la importación."); }

        if (!(lineaInicial > 0))
        { return generaResultado(1, "No fue posible determinar la linea inicial para la importación."); }

        return true;
    }

    /// <summary>
    /// Runs the configuration query and fails with a result message unless the result has tables
    /// and its last table has rows.
    /// </summary>
    bool obtieneParametrosDeImportacion()
    {

        Sentencia = @"EXEC sp_MELVIFEN_ImportacionConfiguracion_Consulta ";
        ParamAdd("@Ico_Nombre");
        GeneraSet();

        // The OR stops before counting rows when the result or its tables are missing, so the row
        // count is only read on a set that has tables.
        if (!(Resultado!=null && Resultado.Tables!=null && Resultado.Tables.Count!=0 && clsMELVIFEN_Utils.LastTable(Resultado).Rows!=null)
                ||
                clsMELVIFEN_Utils.LastTable(Resultado).Rows.Count==0
            )
        {
            return generaResultado(1, "No se pudo encontrar la configuración para le importación.");
        }

        return true;
    }

    //Propiedades para llenar desde la clase de consulta de parámetros o usar en la carga de excel
    public string Ico_Nombre { get; set; }
    /// <summary>
    /// Header text, parameter name and type text for the configuration row being turned into a
    /// colExcel.
    /// </summary>
    public string Icd_TextoColumnaExcel { get; set; }
    public string Icd_NombreParametroInsercion { get; set; }
    public string Icd_TipoDeDato { get; set; }
}
