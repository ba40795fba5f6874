/*
 * Imports an uploaded Excel sheet of service-order updates. ActualizaOS saves the upload under
 * c:\tmp and checks the ten header names in row 1. It then walks the data rows, validating each
 * one and calling sp_MELVIFEN_ActualizaOSDetalle inside a single transaction. Every row gets a
 * result note in column 12, and the annotated workbook is saved as a log_ copy next to the upload.
 * Any row failure rolls back all rows, so a file is stored entirely or not at all.
 */
using System;
using System.Globalization;
using System.Data;
using System.Web.UI;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Data.SqlClient;
using AjaxControlToolkit;



public class clsMELVIFEN_Imp_ActualizaOS
{
    
    private SqlTransaction m_Transaccion;
    private SqlConnection m_Coneccion;
    
    private DataAccess oData = new DataAccess();
    private ClsUtilities oUtl = new ClsUtilities();
    private clsFHL_Bitacora oBit = new clsFHL_Bitacora();

    private string m_strSQL = "";
    private string m_strServer = "";
    private string m_strDataBase = "";
    private string m_strSentencia = "";

    private string str_cnx = "";

    public clsMELVIFEN_Imp_ActualizaOS()
	{
        
	}

    /// <summary>
    /// Doubles each single quote so the value can sit between quotes in the statement text, e.g.
    /// a'b becomes a''b.
    /// </summary>
    private static string SqlTexto(string valor)
    {
        return valor.Replace("'", "''");
    }

    /// <summary>
    /// Checks that the value parses as a decimal with only an optional leading sign and a decimal
    /// point in the invariant culture, then returns the original string unchanged for unquoted use;
    /// "-12.5" passes, while "1,000", " 5" or an empty string throw FormatException.
    /// </summary>
    private static string SqlNumero(string valor)
    {
        decimal numero;
        if (!decimal.TryParse(valor, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out numero))
            throw new FormatException("Valor numerico invalido: " + valor);
        return valor;
    }

    /// <summary>
    /// Returns false, each time after a rollback, when the header check fails, when any row fails
    /// or when an exception occurs. Returns true after a commit, and also when no file was
    /// uploaded.
    /// </summary>
    public bool ActualizaOS(string Server_MapPath, string ID_Persona, AsyncFileUpload fuLEnt, Page oPagina, string PersonaEntidad, int ID_PersonaEntidad, string servidorpro)
    {
        string savePath = "c:\\tmp\\";
        string Os = ""; string Tic = ""; string TipoOS = ""; string Cac = ""; string Status = ""; string Incidencia = "";
        string OPERADOR = ""; string Contacto = ""; string Notas = ""; string TicAnt = "";

        // iinci flags a problem in the current row and ii a problem anywhere in the file; iconta
        // and iCac carry the incidence state across consecutive rows of the same ticket.
        int iinci = 0; int ii = 0; int iconta = 0; int iTic = 0; int iOs = 0; int iTipo = 0; int iCac = 0; int iStatus = 0; int iOper = 0;
        int iFecha = 0; int iNotas = 0;

        //OBtenemos a que base de datos se va a conectar
        
        str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), PersonaEntidad.Trim());
        //se abre conecion y se espesifica que sera transaccional
        IDbConnection conn = new SqlConnection(str_cnx);
        // The transaction is opened before the upload check, so every exit path below has to roll
        // it back or commit it and close the connection.
        conn.Open();
        IDbTransaction trn = conn.BeginTransaction();

        //Subimos archivo al servidor
        if (fuLEnt.HasFile)
        {
            // GetFileName keeps only the name part of the client-supplied file name, so the upload
            // and its log_ copy both land directly in c:\tmp.
            string Archivo = System.IO.Path.GetFileName(fuLEnt.FileName);
            savePath += Archivo;

            XlsFile flxlEmpaque1 = new XlsFile(true);
            try
            {
                fuLEnt.SaveAs(savePath);
                //Abrimos el archivo subido
                flxlEmpaque1.Open("c:\\tmp\\" + Archivo);

                iTipo = 1;

                // Each header that differs overwrites iFecha, so the column reported is the
                // rightmost mismatch; with columns 2 and 5 wrong the message names column 5.
                if (flxlEmpaque1.GetCellValue(1, 1).ToString().Trim() != "Ticket")
                {
                    iFecha = 1;
                }
                if (flxlEmpaque1.GetCellValue(1, 2).ToString().Trim() != "OS")
                {
                    iFecha = 2;
                }
                if (flxlEmpaque1.GetCellValue(1, 3).ToString().Trim() != "TIPO DE SERVICIO")
                {
                    iFecha = 3;
                }
                if (flxlEmpaque1.GetCellValue(1, 4).ToString().Trim() != "CAC (SERÍA CON CLAVE)")
                {
                    iFecha = 4;
                }
                if (flxlEmpaque1.GetCellValue(1, 5).ToString().Trim() != "ESTATUS")
                {
                    iFecha = 5;
                }
                if (flxlEmpaque1.GetCellValue(1, 6).ToString().Trim() != "Incidencia por clave")
                {
                    iFecha = 6;
                }
                if (flxlEmpaque1.GetCellValue(1, 7).ToString().Trim() != "OPERADOR")
                {
                    iFecha = 7;
                }
                if (flxlEmpaque1.GetCellValue(1, 8).ToString().Trim() != "CONTACTO")
                {
                    iFecha = 8;
                }
                if (flxlEmpaque1.GetCellValue(1, 9).ToString().Trim() != "Fecha")
                {
                    iFecha = 9;
                }
                if (flxlEmpaque1.GetCellValue(1, 10).ToString().Trim() != "Notas")
                {
                    iFecha = 10;
                }

                if (iFecha > 0)
                {
                    // The error text goes into column 21 of row 1 of a freshly reopened copy, and
                    // the log_ workbook is written before the rollback.
                    flxlEmpaque1.Open("c:\\tmp\\" + Archivo);
                    flxlEmpaque1.SetCellValue(1, 21, "Archivo con formato incorrecto en la columna " + iFecha.ToString().Trim());
                    flxlEmpaque1.Save("c:\\tmp\\log_" + Archivo);
                    trn.Rollback();
                    conn.Close();
                    return false;

                }

                ii = 0;

                //Se valida Archivo para evitar errores
                for (int iRen = 2; iRen <= flxlEmpaque1.RowCount; iRen++)
                {
                    iinci = 0;
                    TipoOS = ""; Incidencia = ""; Contacto = ""; Notas = "";
                    // Reading stops at the first row with an empty ticket cell; rows after it are
                    // not processed even if they are filled.
                    if (flxlEmpaque1.GetCellValue(iRen, 1) == null) 
                    {
                        break;
                    }
                    //Ticket
                    if (flxlEmpaque1.GetCellValue(iRen, 1) != null)
                    {
                        Tic = flxlEmpaque1.GetCellValue(iRen, 1).ToString();
                    }
                    else
                    {
                        flxlEmpaque1.SetCellValue(iRen, 12, "Es necesario el Ticket");
                        iinci = 1;
                        ii = 1;
                    }

                    // iconta and iCac are reset only when the ticket changes, so they accumulate
                    // over consecutive rows of one ticket: once a row of that ticket has incidence
                    // 382, iCac stays 2 and every later row of the same ticket is reported as
                    // incongruent.
                    if (Tic != TicAnt)
                    {
                        iconta = 0;
                        iCac = 0;
                    }

                    //Os
                    if (flxlEmpaque1.GetCellValue(iRen, 2) != null)
                    {
                        Os = flxlEmpaque1.GetCellValue(iRen, 2).ToString();
                    }
                    else
                    {
                        flxlEmpaque1.SetCellValue(iRen, 12, "Es necesario el os");
                        iinci = 1;
                        ii = 1;
                    }
                    //TipoOs
                    if (flxlEmpaque1.GetCellValue(iRen, 3) != null)
                    {
                        TipoOS = flxlEmpaque1.GetCellValue(iRen, 3).ToString();
                    }
                    //Cac
                    if (flxlEmpaque1.GetCellValue(iRen, 4) != null)
                    {
                        Cac = flxlEmpaque1.GetCellValue(iRen, 4).ToString();
                    }
                    else
                    {
                        flxlEmpaque1.SetCellValue(iRen, 12, "Es necesario el cac");
                        iinci = 1;
                        ii = 1;
                    }
                    //Status
                    if (flxlEmpaque1.GetCellValue(iRen, 5) != null)
                    {
                        Status = flxlEmpaque1.GetCellValue(iRen, 5).ToString();
                    }
                    else
                    {
                        flxlEmpaque1.SetCellValue(iRen, 12, "Es necesario el estatus");
                        iinci = 1;
                        ii = 1;
                    }
                    //Incidencia
                    if (flxlEmpaque1.GetCellValue(iRen, 6) != null)
                    {
                        Incidencia = flxlEmpaque1.GetCellValue(iRen, 6).ToString();
                        // An empty, missing or non-382 incidence sets iconta, while incidence 382
                        // sets iCac instead. Example: rows of ticket A with incidences 5 then 382
                        // give a save for the first row and an incongruence note for the second,
                        // because the second row reaches the check with iCac 2.
                        if (Incidencia == "")
                        {
                            iconta = 1;
                        }
                        else
                        {
                            if (Incidencia == "382")
                            {
                                iCac = 2;
                            }
                            else
                            {
                                iconta = 1;
                            }
                            
                        }

                    }
                    else
                    {
                        iconta = 1;
                    }


                    //Operador
                    if (flxlEmpaque1.GetCellValue(iRen, 7) != null)
                    {
                        OPERADOR = flxlEmpaque1.GetCellValue(iRen, 7).ToString();
                    }
                    else
                    {
                        flxlEmpaque1.SetCellValue(iRen, 12, "Es necesario el operador");
                        iinci = 1;
                        ii = 1;
                    }
                    //Contacto
                    if (flxlEmpaque1.GetCellValue(iRen, 8) != null)
                    {
                        Contacto = flxlEmpaque1.GetCellValue(iRen, 8).ToString();
                    }
                    //Notas
                    if (flxlEmpaque1.GetCellValue(iRen, 10) != null) { Notas = flxlEmpaque1.GetCellValue(iRen, 10).ToString(); }

                    

                    // Rows missing a required field already carry their note in column 12 and are
                    // neither checked nor saved.
                    if (iinci == 0)
                    {
                        // A row is saved only when iconta is 1 and iCac is 0; a row with incidence
                        // 382 never meets this, since it sets iCac.
                        if (iconta == 1 && iCac == 0)
                        {
                            // Aqui la incidencia es necesaria
                            if (Status == "NO RECOLECTADO" && Incidencia == "")
                            {
                                flxlEmpaque1.SetCellValue(iRen, 12, "Es necesaria la incidencia");
                                ii = 1;
                            }
                            else
                            {
                                // RECOLECTADO always stores incidence 16, whatever the sheet
                                // holds. For any status other than these two, an empty incidence
                                // makes SqlNumero throw, which reaches the catch block and rolls
                                // back the whole file.
                                if (Status == "RECOLECTADO")
                                {
                                    Incidencia = "16";
                                }


                                // Text values are quoted after SqlTexto; incidence, operator and
                                // ID_Persona go unquoted after SqlNumero, so a non-numeric
                                // operator also throws and cancels the load. The ticket is the
                                // only text value not trimmed.
                                oData.Sentencia = "EXECUTE sp_MELVIFEN_ActualizaOSDetalle '" + SqlTexto(Tic) + "','" + SqlTexto(Os.Trim()) + "','" + SqlTexto(TipoOS.Trim()) + "','" + SqlTexto(Cac.Trim()) + "','" + SqlTexto(Status.Trim())
                                  + "'," + SqlNumero(Incidencia.Trim()) + "," + SqlNumero(OPERADOR.Trim()) + ",'" + SqlTexto(Contacto.Trim()) + "','" + SqlTexto(Notas.Trim()) + "'," + SqlNumero(ID_Persona.Trim());


                                // The procedure runs inside the open transaction and its first row
                                // is read for an error column, where "0" means the row was stored.
                                // Any other value is appended to the note, and an empty result
                                // also counts as a failure.
                                DataSet ds = oData.GetData(conn, trn);
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    if (ds.Tables[0].Rows[0]["error"].ToString().Trim() == "0")
                                    {
                                        flxlEmpaque1.SetCellValue(iRen, 12, "Datos Guardados");
                                    }
                                    else
                                    {
                                        flxlEmpaque1.SetCellValue(iRen, 12, "Datos No Guardados " + ds.Tables[0].Rows[0]["error"].ToString().Trim());
                                        ii = 1;
                                    }
                                }
                                else
                                {
                                    flxlEmpaque1.SetCellValue(iRen, 12, "Datos No Guardados");
                                    ii = 1;
                                                                        
                                }
                            }
                        }
                        else
                        {
                            flxlEmpaque1.SetCellValue(iRen, 12, "Incongruencia en los Datos");
                            ii = 1;
                        }
                    }

                    // Remembering the ticket lets the next row tell whether it starts a new ticket
                    // group.
                    TicAnt = Tic;
                }
                // One bad row discards every row already executed in this transaction; the per-row
                // notes in the log_ copy show which rows caused it.
                if (ii == 1)
                {
                    flxlEmpaque1.SetCellValue(1, 12, "No se cargo el archivo.");
                    flxlEmpaque1.Save("c:\\tmp\\log_" + Archivo);
                    trn.Rollback();
                    conn.Close();
                    return false;
                }
                flxlEmpaque1.SetCellValue(1, 12, "Se cargo el archivo.");
                flxlEmpaque1.Save("c:\\tmp\\log_" + Archivo);
                trn.Commit();
                conn.Close();
                
            }
            catch (Exception ee)
            {
                // Rolls back whatever rows ran before the exception, then records the message and
                // iTipo through oBit, and saves the log_ copy with the notes written so far.
                trn.Rollback();
                conn.Close();
                oBit.BitacoraEs(Archivo, "NO se realizo la carga del archivo por " + ee.Message + "\\nLinea" + iTipo.ToString(), PersonaEntidad.Trim());
                flxlEmpaque1.Save("c:\\tmp\\log_" + Archivo);                
                return false;
            }
        
        
        }
        
       
       
        // Without an uploaded file nothing is read; the unused transaction is rolled back and the
        // method still returns true.
        if (!fuLEnt.HasFile)
        {
            trn.Rollback();
            conn.Close();
        }
        return true;
    }

}
