/*
 * Imports a product layout workbook that comes in through an AsyncFileUpload, sending it to the
 * product tables inside one SQL transaction, and writes a result workbook for each row next to the
 * upload. importaProductoBralenix saves the upload under c:\tmp and rejects a file name already
 * recorded in melvifen_importacionProducto. It then checks the header cell and sends each data row
 * to sp_MELVIFEN_ImportacionProducto in mode 0, and finally calls the procedure once in mode 1 for
 * the whole file. It commits only when every row is accepted, mode 1 reports error 0 and no row
 * has an impP_Consumo value; in every other case it rolls back. Status text goes into column 40 of
 * the sheet, and the annotated copy is saved as log_ plus the file name.
 */
using System;
using System.Web.UI;
using System.Drawing;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using FlexCel.XlsAdapter;

/// <summary>
///  Importar archivos
/// </summary>
public partial class clsMELVIFEN_Imp_Producto : clsFHL_ClaseBase
{
    /// <summary>
    /// Shared command object. Each query sets Sentencia and then calls GetData with the connection
    /// and transaction passed in, so Sentencia always holds the last statement run. That is the
    /// text the exception handler writes into the log.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities oUtl = new ClsUtilities();
    private SqlConnection m_Coneccion;
    private SqlTransaction m_Transaccion;

    private string m_strSQL = "";

    private string m_strServer = "";
    private string m_strDataBase = "";
    private string m_strSentencia = "";
    public string Server_MapPath { get; set; }

    public AsyncFileUpload fuLent
    {
        get;
        set;
    }

    public DataSet ds
    {
        get;
        set;
    }

    public Page oPagina
    {
        get;
        set;
    }

    public string Almacen
    {
        get;
        set;
    }

    public string ServidorPro
    {
        get;
        set;
    }
    public string NombreArchivo
    {
        get;
        set;
    }

    public string ValidaColumnaExcel
    {
        get;
        set;
    }

    public int ErrorCelda
    {
        get;
        set;
    }

    string clienteGrupo;
    string clienteGrupoValor;

    System.Data.IDbTransaction oTran;
    System.Data.IDbConnection odbConnection;

    string str_cnx = "";

    public clsMELVIFEN_Imp_Producto()
    {
    }

    string ProductoFamilia = "";
    string Fabricante = "";
    string Pais = "";
    string ProductoTipo = "";
    string Marca = "";
    string UnidadMedida = "";
    string EntidadNegocio = "";
    string ProductoPresentacion = "";
    string ProductoComportamiento = "";
    string MaterialPeligroso = "";
    string ClaveProducto = "";
    string ClaveProducto2 = "";
    string Descripcion = "";
    string ContenidoPorUnidad = "";
    string ContenidoPorPallet = "";
    string ContenidoPorCaja = "";
    string Color = "";
    string PesoNeto = "";
    string PesoBruto = "";
    string Coleccion = "";
    string SubColeccion = "";
    string Grupo = "";
    string SubGrupo = "";
    string Temporada = "";
    string Modelo = "";
    string Alto = "";
    string Largo = "";
    string Ancho = "";
    string UPC = "";
    string UPCUnidad = "";
    string Costounitario = "";
    string EAN = "";
    string SKU = "";
    string valorDinero = "";
    string conceptoDinero = "";
    string moneda = "";
    FlexCel.XlsAdapter.XlsFile flxlPartidas;
    private int log=0;
    private int proce = 0;
    private string fileName = "";
    private DataSet dsImp = new DataSet();
    /// <summary>
    /// Folder for uploads and logs. importaProductoBralenix declares a local of the same name and
    /// also writes c:\tmp\ directly into each Open and Save, so changing this field alone does not
    /// move those files.
    /// </summary>
    private string savePath = @"c:\tmp\";

    /// <summary>
    /// Doubles every single quote so the value can sit between the single quotes of the SQL text
    /// built below, and turns null into an empty string; for example O'Neil becomes O''Neil. Cell
    /// values, the file name and IDPersona pass through it before they are concatenated.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }
    
    /// <summary>
    /// Returns true only when the transaction was committed. servidorpro and Entidad choose the
    /// database through DataAccess.CadenaConeccion, IDPersona goes into every procedure call, and
    /// fuLEnt supplies the workbook. Exceptions that the inner handler does not catch are rethrown
    /// after the transaction is rolled back and the connection closed.
    /// </summary>
    public bool importaProductoBralenix(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina,string Entidad,int id_entidad, string  almacen, string servidorpro)
    {
        // Impd1 to Impd36 hold the text of sheet columns 1 to 36 for the current row. Each one is
        // reassigned on every row, to the cell text or to an empty string, so no value carries
        // over from the previous row.
        string Impd10 = "";
        string Impd9 = "";
        string Impd8 = "";
        string Impd7 = "";
        string Impd6 = "";
        string Impd5 = "";
        string Impd4 = "";
        string Impd3 = "";
        string Impd2 = "";
        string Impd1 = "";

        string Impd20 = "";
        string Impd19 = "";
        string Impd18 = "";
        string Impd17 = "";
        string Impd16 = "";
        string Impd15 = "";
        string Impd14 = "";
        string Impd13 = "";
        string Impd12 = "";
        string Impd11 = "";

        string Impd30 = "";
        string Impd29 = "";
        string Impd28 = "";
        string Impd27 = "";
        string Impd26 = "";
        string Impd25 = "";
        string Impd24 = "";
        string Impd23 = "";
        string Impd22 = "";
        string Impd21 = "";

        string Impd31 = "";
        string Impd32 = "";
        string Impd33 = "";
        string Impd34 = "";
        string Impd35 = "";
        string Impd36 = "";

        // These two are never filled from the sheet, so their two positions in the mode 0 call
        // always receive empty strings.
        string ImpdVacio1 = "";
        string ImpdVacio2 = "";

        // error is the result for the whole file and the value the final return compares with 0;
        // any failed row sets it to 1. error2 marks a row whose key cell is missing.
        int error = 0;
        int error2 = 0;

        // Holds the result of the most recent procedure call; the error column of its first row is
        // compared as text with "0".
        DataSet ds124 = new DataSet();

        string savePath = @"c:\tmp\";
        // Both values are trimmed, so stray spaces in the server or entity name do not change the
        // connection string.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        // The connection and transaction are opened before the file is checked, and every early
        // return rolls them back and closes them. When there is no uploaded file they are also
        // rolled back and closed, and the method returns false.
        System.Data.IDbConnection odbConn = new SqlConnection(str_cnx);
        // Open and BeginTransaction run before the outer try, so a failure here propagates with
        // nothing to roll back.
        odbConn.Open();
        System.Data.IDbTransaction odbTran = odbConn.BeginTransaction();


        try
        {
        if (fuLEnt.HasFile)
        {   
            //guardo el archivo físico en una ruta temporal que ya esta establecido en la variable savepath
            string fileName = System.IO.Path.GetFileName(fuLEnt.FileName); 
            // GetFileName drops any client path. An upload named C:\data\prod.xlsx is stored as
            // c:\tmp\prod.xlsx and its log as c:\tmp\log_prod.xlsx, so a later upload with the
            // same name overwrites the earlier copy.
            savePath += fileName; 
            fuLEnt.SaveAs(savePath);
            // The true argument lets FlexCel overwrite files on Save, which the repeated saves of
            // log_ files depend on.
            XlsFile Xls = new XlsFile(true);            
            // Duplicates are detected by file name only, inside the same transaction. The same
            // content under a new name is accepted, and a new file under an old name is rejected.
            oData.Sentencia = "select count(*) as Count from melvifen_importacionProducto where ImpP_archivo='" + TextoSql(fileName.ToString().Trim()) + "'";
            DataSet dsCount = oData.GetData(odbConn, odbTran);
            if (int.Parse(dsCount.Tables[0].Rows[0]["Count"].ToString()) > 0)
            {
                // On this path the workbook is opened only to carry the message; no row is read,
                // and the log holds the message in row 1, column 40.
                Xls.Open(@"c:\tmp\" + fileName);
                Xls.SetCellValue(1, 40, "Anteriormente ya fue procesado este archivo");
                Xls.Save(@"c:\tmp\log_" + fileName);   
                odbTran.Rollback();
                odbConn.Close(); 
                return false;
            }
            // Inside this try, any exception from reading the workbook or running a statement is
            // written into the log and becomes a false return instead of propagating.
            try
            {                
                Xls.Open(@"c:\tmp\" + fileName); //Archivo con los datos del lay-out para hacer el import
                // Cell A1 must hold exactly Clave Producto. If A1 is empty, GetCellValue returns
                // null and ToString throws, so the inner catch logs the exception and the method
                // returns false.
                if (Xls.GetCellValue(1, 1).ToString() != "Clave Producto")
                {
                    Xls.Open(@"c:\tmp\" + fileName);
                    Xls.SetCellValue(1, 40, "Archivo con formato incorrecto en la columna 1");
                    Xls.Save(@"c:\tmp\log_" + fileName);
                    odbTran.Rollback();
                    odbConn.Close();
                    return false;
                    
                }

                
                // Row 1 is the header, so data starts at row 2 and runs through RowCount, the last
                // used row of the active sheet.
                for (int l = 2; l <= Xls.RowCount; l++)
                {
                    // Reset for each row, before column 1 is checked.
                    error2 = 0;
                    
                    if (Xls.GetCellValue(l, 1) != null)
                    {
                        Impd1 = Xls.GetCellValue(l, 1).ToString();
                    }
                    else
                    {
                        // An empty key cell ends the whole loop, not just this row. Earlier rows
                        // keep their status, later rows are never read, and error = 1 sends the
                        // file down the rollback path. Rows 2 to 4 filled and row 5 blank, for
                        // example, means rows 6 and beyond are ignored.
                        Xls.SetCellValue(l, 40, "Es necesario la Clave del producto (columna 1)");
                        error = 1;
                        error2 = 1;
                        break;                        
                                              
                    }
                    // Columns 2 to 36 are optional; an empty cell is sent as an empty string.
                    if (Xls.GetCellValue(l, 2) != null)
                    {
                        // Cells are read as objects and turned into text with ToString, so numbers
                        // and dates take the server's current culture format rather than the
                        // format shown in Excel; 2.5 may arrive as 2.5 or as 2,5.
                        Impd2 = Xls.GetCellValue(l, 2).ToString();
                    }
                    else
                    {
                        Impd2 = "";
                    }
                    if (Xls.GetCellValue(l, 3) != null)
                    {
                        Impd3 = Xls.GetCellValue(l, 3).ToString();
                    }
                    else
                    {
                        Impd3 = "";
                    }

                    if (Xls.GetCellValue(l, 4) != null)
                    {
                        Impd4 = Xls.GetCellValue(l, 4).ToString();
                    }
                    else
                    {
                        
                        Impd4 = "";
                    }

                    if (Xls.GetCellValue(l, 5) != null)
                    {
                        Impd5 = Xls.GetCellValue(l, 5).ToString();
                    }
                    else
                    {
                        Impd5 = "";
                    }
                    if (Xls.GetCellValue(l, 6) != null)
                    {
                        Impd6 = Xls.GetCellValue(l, 6).ToString();
                    }
                    else
                    {
                        Impd6 = "";
                    }
                    if (Xls.GetCellValue(l, 7) != null)
                    {
                        Impd7 = Xls.GetCellValue(l, 7).ToString();
                    }
                    else
                    {
                        Impd7 = "";
                    }

                    if (Xls.GetCellValue(l, 8) != null)
                    {
                        Impd8 = Xls.GetCellValue(l, 8).ToString();
                    }

                    else
                    {
                        Impd8 = "";
                    }
                    if (Xls.GetCellValue(l, 9) != null)
                    {
                        Impd9 = Xls.GetCellValue(l, 9).ToString();
                    }
                    else
                    {
                        Impd9 = "";
                    }

                    if (Xls.GetCellValue(l, 10) != null)
                    {
                        Impd10 = Xls.GetCellValue(l, 10).ToString();

                    }
                    else
                    {
                        Impd10 = "";
                    }
                    if (Xls.GetCellValue(l, 11) != null)
                    {
                        Impd11 = Xls.GetCellValue(l, 11).ToString();
                    }
                    else
                    {
                        Impd11 = "";
                    }
                    if (Xls.GetCellValue(l, 12) != null)
                    {
                        Impd12 = Xls.GetCellValue(l, 12).ToString();
                    }
                    else
                    {
                        Impd12 = "";
                    }
                    if (Xls.GetCellValue(l, 13) != null)
                    {
                        Impd13 = Xls.GetCellValue(l, 13).ToString();
                    }
                    else
                    {
                        Impd13 = "";
                    }
                    if (Xls.GetCellValue(l, 14) != null)
                    {
                        Impd14 = Xls.GetCellValue(l, 14).ToString();
                    }
                    else
                    {
                        Impd14 = "";
                    }
                    if (Xls.GetCellValue(l, 15) != null)
                    {
                        Impd15 = Xls.GetCellValue(l, 15).ToString();
                    }
                    else
                    {
                        Impd15 = "";
                    }
                    if (Xls.GetCellValue(l, 16) != null)
                    {
                        Impd16 = Xls.GetCellValue(l, 16).ToString();
                    }
                    else
                    {
                        Impd16 = "";
                    }
                    if (Xls.GetCellValue(l, 17) != null)
                    {
                        Impd17 = Xls.GetCellValue(l, 17).ToString();
                    }
                    else
                    {
                        Impd17 = "";
                    }
                    if (Xls.GetCellValue(l, 18) != null)
                    {
                        Impd18 = Xls.GetCellValue(l, 18).ToString();
                    }
                    else
                    {
                        Impd18 = "";
                    }

                    if (Xls.GetCellValue(l, 19) != null)
                    {
                        Impd19 = Xls.GetCellValue(l, 19).ToString();
                    }
                    else
                    {
                        Impd19 = "";
                    }

                    if (Xls.GetCellValue(l, 20) != null)
                    {
                        Impd20 = Xls.GetCellValue(l, 20).ToString();
                    }
                    else
                    {
                        Impd20 = "";
                    }
                    if (Xls.GetCellValue(l, 21) != null)
                    {
                        Impd21 = Xls.GetCellValue(l, 21).ToString();
                    }
                    else
                    {
                        Impd21 = "";
                    }
                    if (Xls.GetCellValue(l, 22) != null)
                    {
                        Impd22 = Xls.GetCellValue(l, 22).ToString();
                    }
                    else
                    {
                        Impd22 = "";
                    }
                    if (Xls.GetCellValue(l, 23) != null)
                    {
                        Impd23 = Xls.GetCellValue(l, 23).ToString();
                    }
                    else
                    {
                        Impd23 = "";
                    }
                    if (Xls.GetCellValue(l, 24) != null)
                    {
                        Impd24 = Xls.GetCellValue(l, 24).ToString();

                    }
                    else
                    {
                        Impd24 = "";
                    }
                    if (Xls.GetCellValue(l, 25) != null)
                    {
                        Impd25 = Xls.GetCellValue(l, 25).ToString();
                    }
                    else
                    {
                        Impd25 = "";
                    }

                    if (Xls.GetCellValue(l, 26) != null)
                    {
                        Impd26 = Xls.GetCellValue(l, 26).ToString();

                    }
                    else
                    {
                        Impd26 = "";
                    }
                    if (Xls.GetCellValue(l, 27) != null)
                    {

                        Impd27 = Xls.GetCellValue(l, 27).ToString();
                    }
                    else
                    {
                        Impd27 = "";
                    }

                    if (Xls.GetCellValue(l, 28) != null)
                    {
                        Impd28 = Xls.GetCellValue(l, 28).ToString();

                    }
                    else
                    {
                        Impd28 = "";
                    }

                    if (Xls.GetCellValue(l, 29) != null)
                    {
                        Impd29 = Xls.GetCellValue(l, 29).ToString();

                    }
                    else
                    {
                        Impd29 = "";
                    }
                    
                    if (Xls.GetCellValue(l, 30) != null)
                    {
                        Impd30 = Xls.GetCellValue(l, 30).ToString();
                    }
                    else
                    {
                        Impd30 = "";
                    }
                    if (Xls.GetCellValue(l, 31) != null)
                    {
                        Impd31 = Xls.GetCellValue(l, 31).ToString();
                    }
                    else
                    {
                        Impd31 = "";
                    }
                    if (Xls.GetCellValue(l, 32) != null)
                    {
                        Impd32 = Xls.GetCellValue(l, 32).ToString();
                    }
                    else
                    {
                        Impd32 = "";
                    }
                    if (Xls.GetCellValue(l, 33) != null)
                    {
                        Impd33 = Xls.GetCellValue(l, 33).ToString();
                    }
                    else
                    {
                        Impd33 = "";
                    }
                    if (Xls.GetCellValue(l, 34) != null)
                    {
                        Impd34 = Xls.GetCellValue(l, 34).ToString();
                    }
                    else
                    {
                        Impd34 = "";
                    }
                    if (Xls.GetCellValue(l, 35) != null)
                    {
                        Impd35 = Xls.GetCellValue(l, 35).ToString();
                    }
                    else
                    {
                        Impd35 = "";
                    }
                    if (Xls.GetCellValue(l, 36) != null)
                    {
                        Impd36 = Xls.GetCellValue(l, 36).ToString();
                    }
                    else
                    {
                        Impd36 = "";
                    }

                    // Mode 0 call for one row, sent on the shared transaction so nothing is
                    // committed yet.
                    if (error2 == 0)
                    {
                        
                        // Arguments are positional and do not follow sheet order. After the file
                        // name and IDPersona come columns 6, 8, 5, 7, 9, 13, 12, 10, 11, 4, then
                        // 1, 2, 3, 14, 15, 16, 25, 17 to 24, 28, 27, 26, 29, the two empty values,
                        // 32, 33, 30, 31, 34, 35, 36, and finally the row number. Any change here
                        // must keep the procedure's parameter order.
                        oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 0,'" + TextoSql(fileName.ToString().Trim()) + "','" + TextoSql(IDPersona) + "','";
                        oData.Sentencia += TextoSql(Impd6.Trim()) + "','" + TextoSql(Impd8.Trim()) + "','" + TextoSql(Impd5.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd7.Trim()) + "','" + TextoSql(Impd9.Trim()) + "','" + TextoSql(Impd13.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd12.Trim()) + "','" + TextoSql(Impd10.Trim()) + "','" + TextoSql(Impd11.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd4.Trim()) + "','" + TextoSql(Impd1.Trim()) + "','" + TextoSql(Impd2.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd3.Trim()) + "','" + TextoSql(Impd14.Trim()) + "','" + TextoSql(Impd15.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd16.Trim()) + "','" + TextoSql(Impd25.Trim()) + "','" + TextoSql(Impd17.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd18.Trim()) + "','" + TextoSql(Impd19.Trim()) + "','" + TextoSql(Impd20.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd21.Trim()) + "','" + TextoSql(Impd22.Trim()) + "','" + TextoSql(Impd23.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd24.Trim()) + "','" + TextoSql(Impd28.Trim()) + "','" + TextoSql(Impd27.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd26.Trim()) + "','" + TextoSql(Impd29.Trim()) + "','" + TextoSql(ImpdVacio1.Trim()) + "','";
                        oData.Sentencia += TextoSql(ImpdVacio2.Trim()) + "','" + TextoSql(Impd32.Trim()) + "','" + TextoSql(Impd33.Trim()) + "','";
                        oData.Sentencia += TextoSql(Impd30.Trim()) + "','" + TextoSql(Impd31.Trim()) + "','";
                        // The sheet row number l is sent last, as quoted text. It comes back later
                        // as impP_lineaExcel so that messages land on the right row.
                        oData.Sentencia += TextoSql(Impd34.Trim()) + "','" + TextoSql(Impd35.Trim()) + "','" + TextoSql(Impd36.Trim()) + "','" + l.ToString() + "'";

                        ds124 = oData.GetData(odbConn, odbTran);

                        // A row the procedure rejects, or one that returns no result row, only
                        // sets error. The loop goes on, so the log shows a status for every
                        // remaining row.
                        if (ds124.Tables[0].Rows.Count > 0)
                        {
                            if (ds124.Tables[0].Rows[0]["error"].ToString() == "0")
                            {
                                Xls.SetCellValue(l, 40, "Datos Procesados");
                            }
                            else
                            {
                                Xls.SetCellValue(l, 40, "No se Procesaron los Datos");
                                error = 1;
                            }
                        }
                        else
                        {
                            Xls.SetCellValue(l, 40, "No se guardaron los Datos");
                            error = 1;
                        }
                    }
                }
                // The whole-file step runs only when every row was accepted in mode 0.
                if (error == 0)
                {
                    // Preset to failure. Only the commit branch sets it back to 0, so every other
                    // branch below ends in a false return.
                    error = 1;
                    // Mode 1 receives only the file name and IDPersona and works on what the mode
                    // 0 calls sent for that file.
                    oData.Sentencia = "execute sp_MELVIFEN_ImportacionProducto 1,'" + TextoSql(fileName.ToString().Trim()) + "','" + TextoSql(IDPersona) + "'";
                    ds124 = oData.GetData(odbConn, odbTran);
                    if (ds124.Tables[0].Rows.Count > 0)
                    {
                        if (ds124.Tables[0].Rows[0]["error"].ToString() == "0")
                        {
                            // This query runs on the same connection and transaction, before any
                            // rollback, so it sees what the procedure calls did inside it. Any row
                            // with an impP_Consumo value blocks the commit even though mode 1
                            // returned error 0.
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + TextoSql(fileName.ToString()) + "' and impP_Consumo is not null";
                            DataSet ds1 = oData.GetData(odbConn, odbTran);
                            if (ds1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds1.Tables[0].Rows)
                                {
                                    // Each message goes to column 40 of the sheet row stored as
                                    // impP_lineaExcel. A value of 7 replaces Datos Procesados in
                                    // row 7. A non-numeric value makes int.Parse throw, which the
                                    // inner catch logs.
                                    Xls.SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                }
                                // The database work is finished before the summary is written; the
                                // workbook does not depend on the connection, so it can still be
                                // saved after Close.
                                odbTran.Rollback();
                                odbConn.Close();
                                Xls.SetCellValue(1,40, "No se generaron los productos");
                                Xls.Save(@"c:\tmp\log_" + fileName);
                            }
                            else
                            {
                                // The only branch that commits. The summary is written first, and
                                // the log is saved after the connection closes.
                                Xls.SetCellValue(1,40, "Se generaron los productos");
                                odbTran.Commit(); 
                                error = 0;
                                odbConn.Close();
                                Xls.Save(@"c:\tmp\log_" + fileName);
                            }
                        }
                        else
                        {
                            // Mode 1 reported an error. The same message lookup runs so the log
                            // shows per-row causes when the table has any; otherwise only the
                            // generic summary is written.
                            oData.Sentencia = "select impP_lineaExcel,impP_Consumo from MELVIFEN_ImportacionProducto where impP_Archivo='" + TextoSql(fileName.ToString()) + "' and impP_Consumo is not null";
                            DataSet ds12 = oData.GetData(odbConn, odbTran);
                            if (ds12.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow row in ds12.Tables[0].Rows)
                                {
                                    Xls.SetCellValue(int.Parse(row["impP_lineaExcel"].ToString().Trim()), 40, row["impP_Consumo"].ToString().Trim());
                                }
                                odbTran.Rollback();
                                odbConn.Close(); 
                                Xls.SetCellValue(1,40, "No se generaron los productos");
                                Xls.Save(@"c:\tmp\log_" + fileName);
                            }
                            else
                            {

                                odbTran.Rollback();
                                Xls.SetCellValue(1, 40, "No se generaron los productos");
                                Xls.Save(@"c:\tmp\log_" + fileName);
                                odbConn.Close();
                            }

                        }

                    }
                    else
                    {
                        // Mode 1 returned no result row, so there is no error value to read. The
                        // file is rolled back and the procedure name is logged.
                        odbTran.Rollback();
                        Xls.SetCellValue(1,40, "Error al correr el sp_MELVIFEN_ImportacionProducto");
                        Xls.Save(@"c:\tmp\log_" + fileName);
                        odbConn.Close();
                    }

                    
                }
                else
                {
                    // At least one row failed in mode 0. The per-row statuses already in column 40
                    // are saved as they are, with no summary in row 1.
                    Xls.Save(@"c:\tmp\log_" + fileName);
                    odbTran.Rollback();  
                    odbConn.Close();
                }
                
            }
            catch (Exception ex)
            {
                // The full exception text goes to row 1, column 40, and the last statement to
                // column 41. That statement may be any query run so far, not only a procedure
                // call.
                Xls.SetCellValue(1,40, ex.ToString()); 
                Xls.SetCellValue(1, 41, oData.Sentencia.ToString());
                Xls.Save(@"c:\tmp\log_" + fileName);
                odbTran.Rollback();
                odbConn.Close(); 
                Xls.Save(@"c:\tmp\log_" + fileName);
                return false;
            }
        }
        else
        {
            // No file was uploaded, so no log is written and the empty transaction is just
            // released.
            odbTran.Rollback();
            odbConn.Close();
            return false;
        }
        }
        catch
        {
            // Reached by failures outside the inner try, such as SaveAs, the duplicate query or
            // the duplicate-path Save, and by anything thrown inside the inner catch. Rollback
            // runs only while the connection is open, and finally closes it even if Rollback
            // throws. In that case the rollback exception propagates instead of the original one.
            try { if (odbConn.State == ConnectionState.Open) odbTran.Rollback(); }
            finally { odbConn.Close(); }
            throw;
        }
        // true means the file was committed. A file whose rows failed and were rolled back
        // returns false; the details have to be read from the log workbook.
        return error == 0; 
    }
}
