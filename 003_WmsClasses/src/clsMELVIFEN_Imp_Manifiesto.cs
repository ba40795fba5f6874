/*
 * Loads an uploaded manifest workbook into the database named by the caller, inside a single SQL
 * transaction. The file is saved under c:\tmp and each data row from row 2 is checked for required
 * and numeric cells. Each valid row is passed to sp_MELVIFEN_ImportarManifiesto: the full crew
 * data for the first row of a crew, or the IDs returned for the previous row when consecutive rows
 * share the same crew. Results and failures are written into columns 21 and 22 of the sheet. After
 * all rows, a final check for orders not found decides between running the detail procedure and
 * committing, or rolling back. Either way the annotated workbook is saved as a log_ copy next to
 * the upload.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;

using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.XlsAdapter;

/// <summary>
/// Imports a manifest workbook into the database chosen by the caller. Each row is validated, sent
/// to sp_MELVIFEN_ImportarManifiesto, and annotated in columns 21 and 22.
/// </summary>
public class clsMELVIFEN_Imp_Manifiesto
{
    System.Data.SqlClient.SqlTransaction m_Transaccion;
    System.Data.SqlClient.SqlConnection m_Coneccion;
    /// <summary>
    /// Shared per instance: each database step sets Sentencia and then calls GetData with the open
    /// connection and transaction, so the statement text must be assigned right before each call.
    /// </summary>
    DataAccess oData = new DataAccess();
    ClsUtilities   oUtl = new ClsUtilities();
    clsFHL_Bitacora oBit = new clsFHL_Bitacora();
    string m_strSQL = "";
    string m_strServer = "";
    string m_strDataBase = "";
    string m_strSentencia = "";
    /// <summary>
    /// Set by ManifiestoArchivoZensatec from the server and database names it receives.
    /// </summary>
    string str_cnx = "";
    
    public clsMELVIFEN_Imp_Manifiesto()
	{
    }

    /// <summary>
    /// Doubles every single quote so the value can sit inside a quoted T-SQL literal, for example
    /// O'Neil becomes O''Neil; a null input comes back as null, which string concatenation then
    /// treats as empty.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    #region ArchivoManifiesto
    
    /// <summary>
    /// Metodo que lee un archivo tipo XLS y realiza la carga del manifiesto
    /// </summary>
    /// <param name="Server_MapPath">dirección servidor</param>
    /// <param name="IDPersona">IDPersona</param>
    /// <param name="fuLEnt">Objeto a cargar</param>
    /// <param name="oPagina">Pagina web</param>
    /// <param name="Entidad">Nombre de la base de datos a utilizar</param>
    /// <param name="id_entidad">Id de la entidad a trabajar</param>
    /// <returns>True o False</returns>
    public bool ManifiestoArchivoZensatec(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad,string almacen, string servidorpro)
    {
        // Hold the current row's cell text; they are declared outside the row loop, so a value
        // stays from one row to the next unless that row's cell overwrites it.
        string operador="";
        string nombreoperador = "";
        string apellido1ope = "";
        string apellido2ope = "";
        string nombreaxiliar="";
        string apellido1 = "";
        string apellido2 = "";
        string operaux = "";
        string placa = "";
        string pedi = "";
        string dclass = "";
        string pass = "";
        string vigva = "";
        string poli = "";
        string vigne = "";
        string veh = "";
        string vigtm = "";
        string Con = "";
        string num_asesora = "";
        string num_pedido = "";
        string carga = "";
        string validaCarga = "";
        string fechaDespacho = "";

        // IDs returned by the procedure for the last row sent; mode '2' calls send them back so a
        // crew is looked up only once. A value of 0 means the last lookup found nothing.
        int ID_PersonaOperador = 0;
        int ID_PersonaAxiliar = 0;
        int ID_Vehiculo = 0;
        // Key of the previous row sent (column 1, column 2, and columns 3 and 4 joined by a
        // space), used to detect a row that continues the same crew.
        string opeant = "";
        string nomopeant = "";
        string pedant = "";
        int ID_ManifiestoRet = 0;
        int ID_ManifiestoFinal = 0;

        string rutaorigen=  "c:\\tmp\\";


        // ban marks the whole file as failed (rollback at the end) and is also sent as the mode of
        // a new crew call; llegaque marks only the current row as invalid, so it is skipped.
        int ban = 0;
        int lin = 0;
        int llegaque = 0;
        int llegaque1 = 0;
        int idvoid = 0;
        int idvoid_tmp = 0;
        int iexiste = 0;
        int iexiste_aux = 0;


        // Builds the connection string from the trimmed server and database names; the transaction
        // opened below covers every procedure call for this file, so the load is all or nothing.
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());

        System.Data.IDbConnection coneccion = new System.Data.SqlClient.SqlConnection(str_cnx);
        coneccion.Open();
        System.Data.IDbTransaction objTransaction = coneccion.BeginTransaction();

        // With no uploaded file, the open transaction is rolled back and the method returns false
        // without touching the database.
        if (fuLEnt.HasFile)
        {
            
                //Abriendo libro
                String strNomFilePrv = System.IO.Path.GetFileName(fuLEnt.FileName);
                // GetFileName keeps only the file name from the client's path, so the upload lands
                // directly in c:\tmp and later overwrites or is overwritten by any upload with the
                // same name.
                rutaorigen += strNomFilePrv;
                fuLEnt.SaveAs(rutaorigen);
                
                XlsFile xls = new XlsFile(true);
            try
            {
                
                xls.Open("c:\\tmp\\" + strNomFilePrv);
                
                lin = 1;
                
                // Checks the header: cell (1,1) must read Operador, otherwise a note goes into
                // cell (1,21).
                if (xls.GetCellValue(1, 1).ToString() != "Operador")
                {                    
                        xls.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna 1");
                        ban = 1;
                        llegaque = 1;  
                }
                
                ban = 0; 
                

                // Data starts on row 2 and runs to the last used row; llegaque is cleared per row
                // so each row is judged on its own cells.
                for (int i = 2; i <= xls.RowCount; i++)
                {
                   
                    llegaque = 0;
                    // Columns 1, 2, 3, 5, 6, 9 and 16 are required and column 4 must also be
                    // numeric. Each missing value writes a note to column 21, replacing what is
                    // there, except column 6, which appends its note to the existing text.
                    if (xls.GetCellValue(i, 1) != null)
                    {
                        operador = xls.GetCellValue(i, 1).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(i, 21, "/ Archivo con campo nulo (columna 1)");
                        ban = 1;
                        llegaque = 1;
                    }
                    
                    if (xls.GetCellValue(i, 2) != null)
                    {
                        nombreoperador = xls.GetCellValue(i, 2).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(i, 21, "/ Archivo con campo nulo (columna 2)");
                        ban = 1;
                        llegaque = 1;
                    }
                    if (xls.GetCellValue(i, 3) != null)
                    {
                        apellido1ope = xls.GetCellValue(i, 3).ToString();
                    }
                     else
                    {
                        xls.SetCellValue(i, 21, "/ Archivo con campo nulo (columna 3)");
                        ban = 1;
                        llegaque = 1;
                    }
                     if (xls.GetCellValue(i, 4) != null)
                     {
                         // IsNumeric is tested on the trimmed text, and the trimmed text is what
                         // gets stored, e.g. " 123 " is accepted as "123".
                         if(oUtl.IsNumeric(xls.GetCellValue(i, 4).ToString().Trim()))
                         {
                            apellido2ope = xls.GetCellValue(i, 4).ToString().Trim();
                         }else
                         {
                            xls.SetCellValue(i, 21, "/ Es numerico el campo no acepta letras ni signos (columna 4)");
                            ban = 1;
                            llegaque = 1;
                         }
                     }
                     else
                     {
                         xls.SetCellValue(i, 21, "/ Archivo con campo nulo (columna 4)");
                         ban = 1;
                         llegaque = 1;
                     }
                    if (xls.GetCellValue(i, 5) != null)
                    {
                        operaux = xls.GetCellValue(i, 5).ToString().Trim();
                    }
                     else
                    {
                        xls.SetCellValue(i, 21, "/ Archivo con campo nulo (columna 5)");
                        ban = 1;
                        llegaque = 1;
                    }
                    if (xls.GetCellValue(i, 6) != null)
                    {
                        nombreaxiliar = xls.GetCellValue(i, 6).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(i, 21,Convert.ToString(xls.GetCellValue(i, 21)).Trim() + "/ Archivo con campo nulo (columna 6)");
                        ban = 1;
                        llegaque = 1;
                    }

                    // Columns 7, 8, 10 to 15, 17 and 18 are optional; an empty cell becomes an
                    // empty string and does not fail the row.
                    if (xls.GetCellValue(i, 7) != null)
                    {
                        apellido1 = xls.GetCellValue(i, 7).ToString().Trim();
                    }
                    else
                    {
                        apellido1 = "";
                    }
                    if (xls.GetCellValue(i, 8) != null)
                    {
                        apellido2 = xls.GetCellValue(i, 8).ToString().Trim();
                    }
                    else
                    {
                        apellido2 = "";
                    }
                    if (xls.GetCellValue(i, 9) != null)
                    {
                        num_asesora = xls.GetCellValue(i, 9).ToString();
                    }
                    else
                    {
                        xls.SetCellValue(i, 21, "Es necesario la num de asesora (columna 9)");
                        ban = 1;
                        llegaque = 1;
                    }
                    if (xls.GetCellValue(i, 10) != null)
                    {
                        placa = xls.GetCellValue(i, 10).ToString();
                    }
                    else
                    {
                        placa = "";
                    }
                    if (xls.GetCellValue(i, 11) != null)
                    {
                        veh = xls.GetCellValue(i, 11).ToString();
                    }
                    else
                    {
                        veh = "";
                    }
                    if (xls.GetCellValue(i, 12) != null)
                    {
                        dclass = xls.GetCellValue(i, 12).ToString();
                    }
                    else
                    {
                        dclass = "";
                    }
                    if (xls.GetCellValue(i, 13) != null)
                    {
                        vigva = xls.GetCellValue(i, 13).ToString();
                    }
                    else
                    {
                        vigva = "";
                    }
                    if (xls.GetCellValue(i, 14) != null)
                    {
                        poli = xls.GetCellValue(i, 14).ToString();
                    }
                    else
                    {
                        poli = "";
                    }
                    if (xls.GetCellValue(i, 15) != null)
                    {
                        vigne = xls.GetCellValue(i, 15).ToString();
                    }
                     else
                    {
                        vigne = "";
                    }
                    if (xls.GetCellValue(i, 16) != null)
                    {
                        num_pedido = xls.GetCellValue(i, 16).ToString();
                    }
                     else
                    {
                        xls.SetCellValue(i, 21, "Es necesario la num de pedido (columna 16)");
                        ban = 1;
                        llegaque = 1;
                    }
                     if (xls.GetCellValue(i, 17) != null)
                     {
                         pedi = xls.GetCellValue(i, 17).ToString();
                     }
                     else
                     {
                         pedi = "";
                     }
                     if (xls.GetCellValue(i, 18) != null)
                     {
                         Con = xls.GetCellValue(i, 18).ToString();
                     }
                     else
                     {
                         Con = "";
                     }
                     if (xls.GetCellValue(i, 19) != null)
                     {
                         fechaDespacho = xls.GetCellValue(i, 19).ToString();
                    }
                     

                    // Only rows without a validation failure reach the database; a failed row
                    // still makes the whole file roll back through ban.
                    if (llegaque == 0)
                     {
                           DataSet ds = new DataSet();

                           // Consecutive rows with the same operator, name and columns 3–4 count
                           // as one crew. Mode '2' sends empty crew fields and the operator,
                           // assistant and vehicle IDs returned for the earlier row. opeant,
                           // nomopeant and pedant are updated only for rows sent to the
                           // procedure.
                           if (opeant.Trim() == operador.Trim() && nomopeant.Trim() == nombreoperador.Trim() && pedant == apellido1ope.Trim() + " " + apellido2ope.Trim())
                           {
                            

                            // Mode '2' call: the eight crew name fields are sent empty, followed
                            // by the same row fields as a new crew call, the file name, the sheet
                            // row number i, and the three IDs kept from the previous row.
                            oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto '2','','','','','','','','','" + SqlTexto(IDPersona.Trim()) + "','" + SqlTexto(operaux.Trim()) + "','" + SqlTexto(nombreaxiliar.Trim()) + "','" + SqlTexto(apellido1.Trim()) + "','" + SqlTexto(apellido2.Trim()) + "','" + SqlTexto(num_asesora.Trim()) + "','" + SqlTexto(placa.Trim()) + "','" + SqlTexto(veh.Trim()) + "','" + SqlTexto(dclass.Trim()) + "','" + SqlTexto(vigva.Trim()) + "','" + SqlTexto(poli.Trim()) + "','" + SqlTexto(vigne.Trim()) + "','" + SqlTexto(num_pedido.Trim()) + "','" + SqlTexto(pedi.Trim()) + "','" + SqlTexto(Con.Trim()) + "','" + SqlTexto(strNomFilePrv.ToString().Trim()) + "'," + i.ToString().Trim() + "," + ID_PersonaOperador.ToString() + "," + ID_PersonaAxiliar.ToString() + "," + ID_Vehiculo.ToString();
                            ds = oData.GetData(coneccion,objTransaction);
                           }
                           else
                           {
                               string nom1ope = "";
                               string nom2ope = "";
                               string nom3ope = "";
                               string ape1ope = "";
                               string ape2ope = "";
                               string ape3ope = "";

                               // Column 1 is split on single spaces into up to three names, e.g.
                               // "Ana Maria" gives nom1ope "Ana", nom2ope "Maria" and nom3ope "".
                               // Words past the third are dropped, and a double space yields an
                               // empty piece.
                               string[] nombreope = operador.Split(' ');
                               if (nombreope.Length != 0 && (nombreope[0] != null || nombreope[0] != ""))
                               {
                                   nom1ope = nombreope[0];
                               }
                               if (nombreope.Length > 1 && (nombreope[1] != null || nombreope[1] != ""))
                               {
                                   nom2ope = nombreope[1];
                               }
                               if (nombreope.Length > 2 && (nombreope[2] != null || nombreope[2] != ""))
                               {
                                   nom3ope = nombreope[2];
                               }                               


                               // Column 2 is split the same way into up to three surname parts.
                               string[] apellidoope = nombreoperador.Split(' ');
                               if (apellidoope.Length != 0 && (apellidoope[0] != null || apellidoope[0] != ""))
                               {
                                   ape1ope = apellidoope[0];
                               }
                               if (apellidoope.Length > 1 && (apellidoope[1] != null || apellidoope[1] != ""))
                               {
                                   ape2ope = apellidoope[1];
                               }
                               if (apellidoope.Length > 2 && (apellidoope[2] != null || apellidoope[2] != ""))
                               {
                                   ape3ope = apellidoope[2];
                               }                               

                               // New crew call: the first argument is the current ban value, "0"
                               // while no earlier row has failed and "1" after any failure. Then
                               // come the six name parts, columns 3 and 4, the user, the assistant
                               // and vehicle fields, the file name and the sheet row number, with
                               // no IDs.
                               oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto '" + ban.ToString().Trim() + "','" + SqlTexto(nom1ope.Trim()) + "','" + SqlTexto(nom2ope) + "','" + SqlTexto(nom3ope) + "','" + SqlTexto(ape1ope) + "','" + SqlTexto(ape2ope) + "','" + SqlTexto(ape3ope) + "','" + SqlTexto(apellido1ope.Trim()) + "','" + SqlTexto(apellido2ope.Trim()) + "','" + SqlTexto(IDPersona.Trim()) + "','" + SqlTexto(operaux.Trim()) + "','" + SqlTexto(nombreaxiliar.Trim()) + "','" + SqlTexto(apellido1.Trim()) + "','" + SqlTexto(apellido2.Trim()) + "','" + SqlTexto(num_asesora.Trim()) + "','" + SqlTexto(placa.Trim()) + "','" + SqlTexto(veh.Trim()) + "','" + SqlTexto(dclass.Trim()) + "','" + SqlTexto(vigva.Trim()) + "','" + SqlTexto(poli.Trim()) + "','" + SqlTexto(vigne.Trim()) + "','" + SqlTexto(num_pedido.Trim()) + "','" + SqlTexto(pedi.Trim()) + "','" + SqlTexto(Con.Trim()) + "','" + SqlTexto(strNomFilePrv.ToString().Trim()) + "'," + i.ToString().Trim();
                               ds = oData.GetData(coneccion,objTransaction);
                           }

                            // Only the first row of the first result table is read. Each ID that
                            // is zero or negative writes a note to column 21 and resets the kept
                            // ID to 0, but does not set ban. A non-integer value makes int.Parse
                            // throw, which ends in the catch block and a rollback.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                if (int.Parse(ds.Tables[0].Rows[0]["ID_PersonaOperador"].ToString().Trim()) <= 0)
                                {
                                    xls.SetCellValue(i, 21, "/ No encontro el opérador");
                                    ID_PersonaOperador = 0;
                                }
                                else
                                {
                                    ID_PersonaOperador = int.Parse(ds.Tables[0].Rows[0]["ID_PersonaOperador"].ToString().Trim());
                                }
                                if (int.Parse(ds.Tables[0].Rows[0]["ID_PersonaAuxiliar"].ToString().Trim()) <= 0)
                                {
                                    xls.SetCellValue(i, 21, "/ No encontro el auxiliar");
                                    ID_PersonaAxiliar = 0;
                                }
                                else
                                {
                                    ID_PersonaAxiliar = int.Parse(ds.Tables[0].Rows[0]["ID_PersonaAuxiliar"].ToString().Trim());
                                    
                                }
                                if(int.Parse(ds.Tables[0].Rows[0]["ID_Vehiculo"].ToString().Trim()) <= 0)
                                {
                                    xls.SetCellValue(i, 21, "/ No encontro el vehiculo");
                                    ID_Vehiculo = 0;
                                }
                                else
                                {
                                    ID_Vehiculo = int.Parse(ds.Tables[0].Rows[0]["ID_Vehiculo"].ToString().Trim());
                                }                               
                                // An Error value of zero or less counts as success and is noted in
                                // column 22; a positive value leaves column 22 empty without
                                // failing the file.
                                if (int.Parse(ds.Tables[0].Rows[0]["Error"].ToString().Trim()) <= 0)
                                {                                 
                                    xls.SetCellValue(i, 22, "Se genero el detalle");
                                }
                            }
                            else
                            {
                                // An empty result means the header could not be created, so the
                                // file is marked for rollback.
                                ban = 1;
                                xls.SetCellValue(i, 22, "Hubo un error en generar la cab");
                            }
                        
                     }                                       
                     // Stores the key in the same form used in the comparison above, e.g. columns
                     // 3 and 4 "X" and "12" give pedant "X 12".
                     if (llegaque == 0)
                     {
                         opeant = operador.Trim();
                         nomopeant = nombreoperador.Trim();
                         pedant = apellido1ope.Trim() + " " + apellido2ope.Trim();
                     }
                }

                //------------ PEDIDOS QUE NO SE ENCONTRARON EN LA BD----------------
                DataSet dsNoLlego = new DataSet();
                // Mode '3' is called once after all rows and returns the orders that were not
                // found, each with its LineaExcel value.
                oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiesto '3'";
                dsNoLlego = oData.GetData(coneccion,objTransaction);
                if (dsNoLlego.Tables[0].Rows.Count > 0)
                {
                    // Rows are counted from 1 and read at j - 1. Each positive LineaExcel is
                    // treated as a sheet row number, like the i sent with each row, gets a note in
                    // column 21 and fails the file.
                    for (int j = 1; j <= dsNoLlego.Tables[0].Rows.Count; j++)
                    {
                        if (int.Parse(dsNoLlego.Tables[0].Rows[j - 1]["LineaExcel"].ToString().Trim()) > 0)
                        {
                            int idlineaerror = int.Parse(dsNoLlego.Tables[0].Rows[j - 1]["LineaExcel"].ToString().Trim());
                            ban = 1;
                            xls.SetCellValue(idlineaerror, 21, "/ No encontro el pedido");
                        }
                    }                   
                }
                // The detail procedure runs only when no row or order failed, still inside the
                // same transaction, so the rollback below can undo it.
                if (ban == 0)
                {
                    oData.Sentencia = "EXECUTE sp_MELVIFEN_ImportarManifiestoDetalle";
                    DataSet ds = oData.GetData(coneccion,objTransaction);
                }
                // On failure, everything done in this transaction is undone, and a status note
                // goes into cell (1,21) before the annotated workbook is saved as c:\tmp\log_ plus
                // the file name.
                if (ban == 1)
                {
                    objTransaction.Rollback();
                    coneccion.Close();
                        xls.SetCellValue(1, 21, "No se cargo el archivo.");
                        xls.Save("c:\\tmp\\log_" + strNomFilePrv);
                }
                else
                {
                    // Commit happens only after the detail procedure, so rows and details are
                    // committed together.
                    objTransaction.Commit();
                    coneccion.Close();
                        xls.SetCellValue(1, 21, "Se cargo el archivo.");
                        xls.Save("c:\\tmp\\log_" + strNomFilePrv);
                }
            }
            catch (Exception ex)
            {

                // Any exception, including a bad integer in a result, rolls back the whole load
                // and writes the message to the manifest log. The annotated workbook is not saved
                // on this path.
                objTransaction.Rollback();
                coneccion.Close();
                oBit.BitacoraManifiestos(strNomFilePrv, "NO se realizo la carga del archivo por " + ex.Message + "\\nLinea" + lin.ToString());
                return false;
            }
        }
        else
        {
            objTransaction.Rollback();
            coneccion.Close();
            return false;
        }
        // True is returned whenever a file was read without an exception, including when it was
        // rolled back because of data errors. A caller has to read the log workbook's cell (1,21)
        // to know whether the load was kept.
        return true;
                
    }
    #endregion
}
