/*
 * Two spreadsheet importers for outbound orders, plus two helpers that shape cell values pasted
 * into SQL statement text. OrdenDeSalidaDalrotro and OrdenSalidaBrivotix each save the upload
 * under c:\tmp and reject a file name already present in melvifen_importacioncab. Each then
 * validates rows from the second one down and stages every valid row through a stored procedure
 * with positional arguments, all inside one transaction. When no row failed, they call
 * sp_MELVIFEN_GeneraImpSalida and look for staged rows that carry a consumo message; any such row
 * rolls the whole file back, and otherwise the transaction commits. EscapaTextoSql quotes text and
 * NumeroSql checks numbers, and their failures end in each importer's catch. Results and errors
 * are written into the workbook, which is saved as a log_ copy.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Globalization;
using System.Net.Mail;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;

public partial class clsMELVIFEN_Imp_OrdenSalida:clsMELVIFEN_ClaseBase_Importacion
{
	#region Metodos....

    /// <summary>
    /// Makes a value fit inside a single-quoted SQL literal by doubling each quote, so O'Brien
    /// gives O''Brien, and null becomes empty text. The caller still supplies the surrounding
    /// quotes.
    /// </summary>
    private static string EscapaTextoSql(string valor)
    {
        return valor == null ? "" : valor.Replace("'", "''");
    }

    /// <summary>
    /// Turns a cell value into a bare SQL number literal, or throws FormatException so the
    /// importer's catch rolls the file back.
    /// </summary>
    private static string NumeroSql(string valor)
    {
        decimal numero;
        // NumberStyles.Float with the invariant culture accepts surrounding spaces, a sign, a
        // decimal point and an exponent, but no thousands separator. So 1,5 and empty text both
        // throw, while 12.50 with spaces around it parses.
        if (valor == null || !decimal.TryParse(valor.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out numero))
        {
            throw new FormatException("Valor numerico invalido: " + valor);
        }
        // The invariant culture keeps the point as the decimal separator, and decimal keeps
        // trailing zeros, so 12.50 comes back as 12.50.
        return numero.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Returns true only when the generation step left no consumo messages and the transaction
    /// committed; every other path rolls back and returns false. The almacen argument is
    /// overwritten by column 14 of each row before it is used.
    /// </summary>
    public Boolean OrdenDeSalidaDalrotro(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro)
    {
        string razonSocial = "";
        string direccion = "";
        string ship = "";
        string addr1 = "";
        string ItemCode = "";
        string price = "";
        string Color = "";
        string box = "";
        string qtyPcs = "";
        string qtyPckg = "";
        string qtyTotal = "";
        string l_x = "";
        string l_y = "";
        string l_z = "";
        string kgs = "";
        string lbs = "";
        string ciudad = "";
        // Holds the index of the last result table returned by sp_MELVIFEN_GeneraImpSalida.
        int cont = 0;
        // It becomes true only right after Commit and is the method's result.
        Boolean procesado = false;
        DataSet DatosArchivo = new DataSet();
        //declaramos variables para validaciones
        string i_ruta = "c:\\tmp\\";
        // errorFila decides whether the current row is sent. error covers the whole file, is also
        // set when the procedure rejects a row, and blocks generation.
        int errorFila = 0;

        int error = 0;
        // Counts every empty first cell met from row 2 on; once it stands at 10, the next empty
        // first cell ends the scan.
        int row_vacias = 0;
        // The connection and transaction are opened before the upload is checked, so the no-file
        // path must roll back and close them.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        SqlConnection conx = new SqlConnection(str_cnx);
        conx.Open();
        SqlTransaction trans = conx.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            // The FileName sent by the client is used as is for the saved path, the duplicate key
            // and the log name.
            fileName = fuLEnt.FileName;            
            i_ruta += fileName;      
            fuLEnt.SaveAs(i_ruta);
            //se habre archivo a procesar
            XlsFile Archivo = new XlsFile(true);
            //se verifica si el archivo ya fue cargado anteriormente
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
            // This runs inside the transaction, and a row found for this imp_archivo means the
            // file was loaded before.
            DataSet dt2 = oData.GetData(conx, trans);
            //si el archivo ya existe
            if (dt2.Tables[0].Rows.Count > 0)
            {
                //registramos que ya existe
                Archivo.Open("c:\\tmp\\" + fileName);
                // The repeat notice goes to row 1, column 41, and the log copy is saved before the
                // rollback.
                Archivo.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                Archivo.Save("c:\\tmp\\log_" + fileName);
                trans.Rollback();
                conx.Close();
                return false;
            }
            //si no existe se procesan los datos en bd
            try
            {
                // The workbook is read from the saved copy, and all written messages end up in the
                // log_ copy.
                Archivo.Open("c:\\tmp\\" + fileName);
                //inicio de logiud de archivo
                if (Archivo.GetCellValue(1, 1).ToString() != "Escaneo")
                {
                    // This branch runs when row 1, column 1 is not exactly Escaneo: the file is
                    // refused with a notice in column 21 before any row is staged. A blank header
                    // cell gives null, and calling ToString on it throws into the catch.
                    Archivo.Open("c:\\tmp\\" + fileName);
                    Archivo.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna 1");
                    Archivo.Save("c:\\tmp\\log_" + fileName);
                    trans.Rollback();
                    conx.Close();
                    return false;
                }

                // Data rows start at 2 and run to RowCount unless the empty-cell counter stops the
                // scan first.
                for (int iFilas = 2; iFilas <= Archivo.RowCount; iFilas++)
                {
                    // errorFila is cleared for each row, while error stays set once any row has
                    // failed.
                    errorFila = 0;
                    //si la fila es nula se le incremeta el contador
                    if (Archivo.GetCellValue(iFilas, 1) == null)
                    {
                        //si el contador llega a 10 se rompe ciclo
                        if (row_vacias == 10)
                        {
                            break;
                        }
                        row_vacias++;
                    }
                    else
                    {
                        /*obtenemos datos y validamos*/
                        if (Archivo.GetCellValue(iFilas, 1) != null)
                        {
                            // Column 1 is known to be non-null here, so ship always receives the
                            // cell text.
                            ship = Archivo.GetCellValue(iFilas, 1).ToString();
                        }
                        if (Archivo.GetCellValue(iFilas, 2) != null)
                        {
                            addr1 = Archivo.GetCellValue(iFilas, 2).ToString();
                        }
                        else
                        {
                            // Required-field messages go to column 21 while procedure results go
                            // to column 41, so a row can show both. A later failing column
                            // overwrites an earlier message in column 21.
                            Archivo.SetCellValue(iFilas, 21, "Es necesario el Ean12");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 3) != null)
                        {
                            ItemCode = Archivo.GetCellValue(iFilas, 3).ToString();
                        }
                        else
                        {
                            // Optional columns reset to empty text when blank. Required ones keep
                            // the previous row's value, which does no harm because errorFila stops
                            // that row from being sent.
                            ItemCode = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 4) != null)
                        {
                            Color = Archivo.GetCellValue(iFilas, 4).ToString();
                        }
                        else
                        {
                            Color = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 5) != null)
                        {
                            box = Archivo.GetCellValue(iFilas, 5).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario el No.Box");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 6) != null)
                        {
                            qtyPcs = Archivo.GetCellValue(iFilas, 6).ToString();
                        }
                        else
                        {
                            qtyPcs = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 7) != null)
                        {
                            qtyPckg = Archivo.GetCellValue(iFilas, 7).ToString();
                        }
                        else
                        {
                            qtyPckg = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 8) != null)
                        {
                            qtyTotal = Archivo.GetCellValue(iFilas, 8).ToString();
                        }
                        else
                        {
                            qtyTotal = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 9) != null)
                        {
                            l_x = Archivo.GetCellValue(iFilas, 9).ToString();
                        }
                        else
                        {
                            l_x = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 10) != null)
                        {
                            l_y = Archivo.GetCellValue(iFilas, 10).ToString();
                        }
                        else
                        {
                            l_y = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 11) != null)
                        {
                            l_z = Archivo.GetCellValue(iFilas, 11).ToString();
                        }
                        else
                        {
                            l_z = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 12) != null)
                        {
                            kgs = Archivo.GetCellValue(iFilas, 12).ToString();
                        }
                        else
                        {
                            kgs = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 13) != null)
                        {
                            lbs = Archivo.GetCellValue(iFilas, 13).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario la cantidad");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 14) != null)
                        {
                            // Column 14 replaces the almacen argument and passes through NumeroSql
                            // below, so it must hold a number.
                            almacen = Archivo.GetCellValue(iFilas, 14).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario el almacen");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 15) != null)
                        {
                            price = Archivo.GetCellValue(iFilas, 15).ToString();
                        }
                        else
                        {
                            price = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 16) != null)
                        {
                            razonSocial = Archivo.GetCellValue(iFilas, 16).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario la razon social");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 17) != null)
                        {
                            direccion = Archivo.GetCellValue(iFilas, 17).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario la Dirección");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 18) != null)
                        {
                            ciudad = Archivo.GetCellValue(iFilas, 18).ToString();
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 21, "Es necesario la Localidad");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        
                        //comienza la insercion siempre y cuando no exita error
                        if (errorFila == 0)
                        {
                            // A blank price becomes 0 so that NumeroSql accepts it instead of
                            // throwing.
                            if (price == "")
                            {
                                price = "0";
                            }
                            //se carga comando a ejecutar se manda llamar datos del sp_melvifen_importacion
                            oData.Sentencia = "execute sp_MELVIFEN_ImportacionSal " + IDPersona.ToString() + ",'" + EscapaTextoSql(ship) + "','" + EscapaTextoSql(addr1) + "','" + EscapaTextoSql(ItemCode) + "','" + EscapaTextoSql(Color) + "','" + EscapaTextoSql(box) + "','";
                            // Arguments are positional, so their order must match the parameter
                            // list of sp_MELVIFEN_ImportacionSal. IDPersona, added on the line
                            // before, goes in unquoted.
                            oData.Sentencia += EscapaTextoSql(qtyPcs) + "','" + EscapaTextoSql(qtyPckg) + "','" + EscapaTextoSql(qtyTotal) + "','" + EscapaTextoSql(l_x) + "','" + EscapaTextoSql(l_y) + "','" + EscapaTextoSql(l_z) + "','";
                            // lbs, almacen and price go in as bare numbers through NumeroSql. A
                            // non-numeric value throws before this assignment completes, so the
                            // catch logs the statement text as built up to the line before. The
                            // spreadsheet row, the literal SALIDA, the file name and the city
                            // follow, and the row number later lets consumo messages find their
                            // line.
                            oData.Sentencia += EscapaTextoSql(kgs) + "'," + NumeroSql(lbs) + "," + NumeroSql(almacen) + "," + NumeroSql(price) + ",'" + EscapaTextoSql(razonSocial) + "','" + EscapaTextoSql(direccion) + "','" + iFilas.ToString() + "','SALIDA','" + EscapaTextoSql(fileName.ToString()) + "','" + EscapaTextoSql(ciudad.ToString()) + "'";
                            DatosArchivo = oData.GetData(conx, trans);
                            if (DatosArchivo.Tables[0].Rows.Count > 0)
                            {
                                // An error value of the text 0 means the row was staged. Otherwise
                                // the file is failed through error, but the scan continues so
                                // every row is reported.
                                if (DatosArchivo.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Archivo.SetCellValue(iFilas, 41, "Datos Procesados");
                                }
                                else
                                {
                                    Archivo.SetCellValue(iFilas, 41, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            } else
                            {
                                // An empty result also fails the file.
                                Archivo.SetCellValue(iFilas, 41, "No se guardaron los Datos"); 
                                error = 1;
                            }
                        }
                    }
                }
                //comienza la insercion siempre y cuando no exita error
                if (error == 0)
                {
                    // Generation runs only when no row failed validation or was rejected.
                    // IDPersona goes in unquoted here as well.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona + ",'" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
                    DatosArchivo = oData.GetData(conx, trans);
                    if (DatosArchivo.Tables[0].Rows.Count > 0)
                    {
                        // The error flag is read from the last table the procedure returns; with
                        // three result tables, cont becomes 2.
                        cont = DatosArchivo.Tables.Count;
                        cont = cont - 1;

                        // Whatever that flag says, both branches look for staged header rows of
                        // this file with a non-null imp_Consumo. Only a flag of 0 together with no
                        // such rows leads to a commit.
                        if (DatosArchivo.Tables[cont].Rows[0]["error"].ToString() == "0")
                        {
                            // The lookup runs in the same transaction, so it sees rows changed by
                            // the generation step.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscapaTextoSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet qError = oData.GetData(conx, trans);
                            if(qError.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow fila in qError.Tables[0].Rows)
                                {
                                    // imp_lineaExcel holds the row number sent as iFilas, so each
                                    // message returns to its source row in column 41. A value that
                                    // is not an integer throws into the catch.
                                    Archivo.SetCellValue(int.Parse(fila["imp_lineaExcel"].ToString().Trim()), 41, fila["imp_Consumo"].ToString().Trim());                                    
                                }
                                // Any consumo message rolls back every staged row together with
                                // the generated outputs.
                                trans.Rollback();
                                conx.Close();
                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + fileName);
                            } else {
                                Archivo.SetCellValue(1, 41, "Se Genero Entrada");
                                trans.Commit();
                                // This is the only place procesado becomes true, right after
                                // Commit.
                                procesado = true;
                                conx.Close();
                                Archivo.Save("c:\\tmp\\log_" + fileName);
                            }
                            
                        } else
                        {
                            // With a non-zero flag, the same lookup only decides which messages
                            // are written, because both outcomes roll back.
                            oData.Sentencia = "select imp_lineaExcel,imp_Consumo from MELVIFEN_ImportacionCab where imp_Archivo='" + EscapaTextoSql(fileName.ToString()) + "' and imp_Consumo is not null";
                            DataSet qError = oData.GetData(conx, trans);
                            if (qError.Tables[0].Rows.Count > 0)
                            {
                                
                                foreach (DataRow fila in qError.Tables[0].Rows)
                                {
                                    Archivo.SetCellValue(int.Parse(fila["imp_lineaExcel"].ToString().Trim()), 41, fila["imp_Consumo"].ToString().Trim());                                    
                                }
                                trans.Rollback();
                                conx.Close();
                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + fileName);
                            } else
                            {
                                trans.Rollback();
                                Archivo.SetCellValue(1, 41, "No se Genero la entrada");
                                Archivo.Save("c:\\tmp\\log_" + fileName);
                                conx.Close();
                            }
                        }
                    } else
                    {
                        // An empty first result from the generation step is treated as a failure.
                        trans.Rollback();
                        Archivo.SetCellValue(1, 41, "Error al correr el sp_MELVIFEN_GeneraOrdenEntradaImp");
                        Archivo.Save("c:\\tmp\\log_" + fileName);
                        conx.Close();
                    }
                } else {
                    // The validation and rejection messages are already in the sheet, so the log
                    // is saved before everything rolls back and procesado stays false.
                    Archivo.Save("c:\\tmp\\log_" + fileName);
                    trans.Rollback();
                    conx.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 41, and the last statement text to
                // column 42. The log is saved before the rollback, so the copy holds these
                // messages even if the rollback itself throws.
                Archivo.SetCellValue(1, 41, ex.ToString());
                Archivo.SetCellValue(1, 42, oData.Sentencia.ToString());
                Archivo.Save("c:\\tmp\\log_" + fileName);
                trans.Rollback();
                conx.Close();
                Archivo.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // With no upload, the open transaction is discarded and procesado stays false.
            trans.Rollback();
            conx.Close();
        }
        return procesado;
    }

    /// <summary>
    /// Follows the same flow as OrdenDeSalidaDalrotro for another layout. There is no header check,
    /// rows are staged through sp_MELVIFEN_ImpSal with fechaCorte added to each row, and consumo
    /// messages are read from MELVIFEN_ImportacionSal after generation. Each failure branch returns
    /// false, and true is reached only after Commit.
    /// </summary>
    public Boolean OrdenSalidaBrivotix(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
    {
        string in_dn = "";
        string po = "";
        string so = "";
        string material = "";
        string desc = "";
        string matQty = "";
        string plant = "";
        string pm = "";
        string brand = "";
        string ADDR_PONUM_COMMENT = "";
        string cantidad = "";
        string cust = "";
        string SHP_DIRADDR = "";
        string SHP_STREET2 = "";
        string SHP_STREET1 = "";
        string SHP_ADDR = "";
        string SHP_ZIP = "";
        string SHP_CITY = "";
        string SHP_CONTADDR = "";
        string Z_FORDPR = "";
        string Z_FORDPRD = "";
        string FM = "";
        string CCR = "";
        string region = "";
        string contacto = "";

        DataSet DatosArchivo = new DataSet();
        //declaramos variables para validaciones
        string i_ruta = "c:\\tmp\\";
        // errorFila decides whether the current row is sent, while error covers the whole file and
        // blocks generation.
        int errorFila = 0;

        int error = 0;
        // Counts consecutive empty first cells. A filled row sets the count back to 0, so the scan
        // stops at the eleventh blank row in an unbroken run.
        int row_vacias = 0;
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
        SqlConnection conx = new SqlConnection(str_cnx);
        conx.Open();
        SqlTransaction trans = conx.BeginTransaction();
        if (fuLEnt.HasFile)
        {
            // The FileName sent by the client names the saved copy, the duplicate key and the log.
            fileName = fuLEnt.FileName;
            i_ruta += fileName;
            fuLEnt.SaveAs(i_ruta);
            //se habre archivo a procesar
            XlsFile Archivo = new XlsFile(true);
            //se verifica si el archivo ya fue cargado anteriormente
            oData.Sentencia = "select * from melvifen_importacioncab where imp_archivo='" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
            // A row in melvifen_importacioncab with this imp_archivo means the file was loaded
            // before, so nothing is staged.
            DataSet dt2 = oData.GetData(conx, trans);
            //si el archivo ya existe
            if (dt2.Tables[0].Rows.Count > 0)
            {
                //registramos que ya existe
                Archivo.Open("c:\\tmp\\" + fileName);
                Archivo.SetCellValue(1, 41, "Anteriormente ya fue procesado este archivo");
                Archivo.Save("c:\\tmp\\log_" + fileName);
                trans.Rollback();
                conx.Close();
                return false;
            }
            //si no existe se procesan los datos en bd
            try
            {
                // Row 1 is skipped as headers without any content check, and data starts at row 2.
                Archivo.Open("c:\\tmp\\" + fileName);

                for (int iFilas = 2; iFilas <= Archivo.RowCount; iFilas++)
                {
                    errorFila = 0;
                    //si la fila es nula se le incremeta el contador
                    if (Archivo.GetCellValue(iFilas, 1) == null)
                    {
                        //si el contador llega a 10 se rompe ciclo
                        if (row_vacias == 10)
                        {
                            break;
                        }
                        row_vacias++;
                    }
                    else
                    {
                        /*obtenemos datos y validamos*/
                        if (Archivo.GetCellValue(iFilas, 1) != null)
                        {
                            in_dn = Archivo.GetCellValue(iFilas, 1).ToString();
                            // A filled column 1 ends the current run of blank rows.
                            row_vacias = 0;
                        }
                        else
                        {
                            in_dn = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 2) != null)
                        {
                            po = Archivo.GetCellValue(iFilas, 2).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            // Messages for missing columns 2 to 22 go to column 30, and those from
                            // column 23 on go to column 39. Procedure results go to column 41, and
                            // the file outcome goes to row 1, column 17.
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el delivery number");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 3) != null)
                        {
                            so = Archivo.GetCellValue(iFilas, 3).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            so = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 4) != null)
                        {
                            material = Archivo.GetCellValue(iFilas, 4).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el purchase order");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 5) != null)
                        {
                            desc = Archivo.GetCellValue(iFilas, 5).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el sales order ");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 6) != null)
                        {
                            matQty = Archivo.GetCellValue(iFilas, 6).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            // Optional columns fall back to empty text when blank. Required ones
                            // keep the previous row's value, but errorFila then keeps that row
                            // from being sent.
                            matQty = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 7) != null)
                        {
                            plant = Archivo.GetCellValue(iFilas, 7).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            plant = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 8) != null)
                        {
                            pm = Archivo.GetCellValue(iFilas, 8).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el material");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 9) != null)
                        {
                            brand = Archivo.GetCellValue(iFilas, 9).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            brand = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 10) != null)
                        {
                            ADDR_PONUM_COMMENT = Archivo.GetCellValue(iFilas, 10).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            ADDR_PONUM_COMMENT = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 11) != null)
                        {
                            cantidad = Archivo.GetCellValue(iFilas, 11).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el material quantity");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 12) != null)
                        {
                            cust = Archivo.GetCellValue(iFilas, 12).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            cust = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 13) != null)
                        {
                            SHP_DIRADDR = Archivo.GetCellValue(iFilas, 13).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            SHP_DIRADDR = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 14) != null)
                        {
                            SHP_STREET2 = Archivo.GetCellValue(iFilas, 14).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            SHP_STREET2 = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 15) != null)
                        {
                            SHP_STREET1 = Archivo.GetCellValue(iFilas, 15).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el customer");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 16) != null)
                        {
                            SHP_ADDR = Archivo.GetCellValue(iFilas, 16).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            SHP_ADDR = "";
                        }
                        if (Archivo.GetCellValue(iFilas, 17) != null)
                        {
                            SHP_ZIP = Archivo.GetCellValue(iFilas, 17).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el  ShiptoAddress_Customer1");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 18) != null)
                        {
                            SHP_CITY = Archivo.GetCellValue(iFilas, 18).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el  ShiptoAddress_Customer2");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 19) != null)
                        {
                            SHP_CONTADDR = Archivo.GetCellValue(iFilas, 19).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el ShiptoAddress_Street1 ");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 20) != null)
                        {
                            Z_FORDPR = Archivo.GetCellValue(iFilas, 20).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el ShiptoAddress_Street3 ");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 21) != null)
                        {
                            Z_FORDPRD = Archivo.GetCellValue(iFilas, 21).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el ShiptoAddress_Street3");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 22) != null)
                        {
                            FM = Archivo.GetCellValue(iFilas, 22).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 30, "Es necesario el ShiptoAddress_PostalCode");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 23) != null)
                        {
                            CCR = Archivo.GetCellValue(iFilas, 23).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 39, "Es necesario el ShiptoAddress_city");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        if (Archivo.GetCellValue(iFilas, 24) != null)
                        {
                            region = Archivo.GetCellValue(iFilas, 24).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 39, "Es necesario el ShiptoAddress_Region");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        // The contact is read from column 37, while columns 25 to 36 are not read.
                        if (Archivo.GetCellValue(iFilas, 37) != null)
                        {
                            contacto = Archivo.GetCellValue(iFilas, 37).ToString();
                            row_vacias = 0;
                        }
                        else
                        {
                            Archivo.SetCellValue(iFilas, 39, "Es necesario el contacto");
                            //se le asigna 1 a error
                            error = 1;
                            //se le asigna 1 a error de fila
                            errorFila = 1;
                        }
                        //comienza la insercion siempre y cuando no exita error
                        if (errorFila == 0)
                        {
                            //se carga comando a ejecutar se manda llamar datos del sp_melvifen_importacion
                            oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona + ",'" + EscapaTextoSql(in_dn.Trim()) + "','" + EscapaTextoSql(po.Trim()) + "','" + EscapaTextoSql(so.Trim()) + "','" + EscapaTextoSql(material) + "','";
                            // Arguments are positional and must follow the parameter order of
                            // sp_MELVIFEN_ImpSal. IDPersona, added on the line before, goes in
                            // unquoted, while text values are escaped, most of them trimmed, and
                            // quoted.
                            oData.Sentencia += EscapaTextoSql(desc.Trim()) + "','" + EscapaTextoSql(matQty.Trim()) + "','" + EscapaTextoSql(plant.Trim()) + "','" + EscapaTextoSql(pm.Trim()) + "','" + EscapaTextoSql(brand.Trim()) + "','";
                            oData.Sentencia += EscapaTextoSql(ADDR_PONUM_COMMENT.Trim()) + "','" + EscapaTextoSql(cantidad.Trim()) + "','" + EscapaTextoSql(cust.Trim()) + "','" + EscapaTextoSql(SHP_DIRADDR) + "','" + EscapaTextoSql(SHP_STREET2.Trim()) + "','";
                            oData.Sentencia += EscapaTextoSql(SHP_STREET1.Trim()) + "','" + EscapaTextoSql(SHP_ADDR.Trim()) + "','" + EscapaTextoSql(SHP_ZIP.Trim()) + "','" + EscapaTextoSql(SHP_CITY.Trim()) + "','" + EscapaTextoSql(SHP_CONTADDR) + "','";
                            // FM goes in as a bare number through NumeroSql. A non-numeric value
                            // throws before this assignment completes, so the catch logs the
                            // statement text built so far.
                            oData.Sentencia += EscapaTextoSql(Z_FORDPR.Trim()) + "','" + EscapaTextoSql(Z_FORDPRD.Trim()) + "'," + NumeroSql(FM) + ",'" + EscapaTextoSql(CCR.Trim()) + "','" + EscapaTextoSql(region.Trim()) + "','";
                            // fechaCorte is sent as quoted text for every row. The row number
                            // follows unquoted, then the file name; together they later let
                            // consumo messages find their row.
                            oData.Sentencia += EscapaTextoSql(contacto.Trim()) + "','" + EscapaTextoSql(fechaCorte.Trim()) + "'," + iFilas.ToString() + ",'" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
                            DatosArchivo = oData.GetData(conx, trans);
                            if (DatosArchivo.Tables[0].Rows.Count > 0)
                            {
                                // An error value of the text 0 marks the row as staged. Otherwise
                                // the file fails, but the scan goes on so every row is reported.
                                if (DatosArchivo.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    Archivo.SetCellValue(iFilas, 41, "Datos Procesados");   
                                }
                                else
                                {
                                    Archivo.SetCellValue(iFilas, 41, "No se Procesaron los Datos");
                                    error = 1;
                                }
                            } else
                            {
                                // An empty result writes its message into this row's column 17 and
                                // fails the file.
                                Archivo.SetCellValue(iFilas, 17, "Error al procesar los datos");
                                error = 1;
                                errorFila = 1;
                            }
                        }
                    }
                }
                //comienza la insercion siempre y cuando no exita error
                if (error == 0)
                {
                    // Generation runs only when no row failed, and the file name selects the
                    // staged rows to turn into outputs.
                    oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
                    DatosArchivo = oData.GetData(conx, trans);
                    // Only whether the first result is empty is checked here; its content is not
                    // inspected.
                    if (DatosArchivo.Tables[0].Rows.Count > 0)
                    {
                        // Rows of this file in MELVIFEN_ImportacionSal with a non-null
                        // ImpSal_Consumo are the ones generation could not satisfy. The query runs
                        // in the same transaction, so it sees the changes not yet committed.
                        oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaTextoSql(fileName.ToString().Trim()) + "'";
                        DataSet qError = oData.GetData(conx, trans);
                        if (qError.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow fila in qError.Tables[0].Rows)
                            {
                                // ImpSal_LineaExcel is the row number sent with the staged row, so
                                // the message lands on its source line in column 41. A value that
                                // is not an integer throws into the catch.
                                Archivo.SetCellValue(int.Parse(fila["ImpSal_LineaExcel"].ToString().Trim()), 41, fila["ImpSal_Consumo"].ToString().Trim());
                            }
                            // Any such row rolls back the whole file, and the method returns
                            // false.
                            trans.Rollback();
                            conx.Close();
                            Archivo.SetCellValue(1, 17, "No se Genero las Salidas");
                            Archivo.Save("c:\\tmp\\log_" + fileName);
                            return false;
                        } else
                        {
                            // Commit is reached only here, after the log is saved, and it leads to
                            // the true result at the end.
                            Archivo.SetCellValue(1, 17, "Se generaron las Salidas");
                            Archivo.Save("c:\\tmp\\log_" + fileName);
                            trans.Commit();
                            conx.Close();
                        }

                    } else {
                        // An empty result from generation is a failure; the log is saved and all
                        // staging is discarded.
                        Archivo.SetCellValue(1, 17, "No se generaron las salidas");                        
                        Archivo.Save("c:\\tmp\\log_" + fileName);
                        trans.Rollback();
                        conx.Close();
                        return false;
                    }
                } else {
                    // Some row failed validation or was rejected, so every row staged for this
                    // file is discarded.
                    trans.Rollback();
                    Archivo.SetCellValue(1, 17, "No se Realizaron la salidas");
                    Archivo.Save("c:\\tmp\\log_" + fileName);
                    conx.Close();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to row 1, column 41, and the last statement text to
                // column 42. The log is saved only after the rollback.
                Archivo.SetCellValue(1, 41, ex.ToString());
                Archivo.SetCellValue(1, 42, oData.Sentencia.ToString());
                trans.Rollback();
                conx.Close();
                Archivo.Save("c:\\tmp\\log_" + fileName);
                return false;
            }
        }
        else
        {
            // With no upload, the transaction opened above is discarded and the method reports
            // failure.
            trans.Rollback();
            conx.Close();
            return false;
        }
        return true;
    }
	#endregion
}
