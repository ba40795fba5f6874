/*
 * Imports an uploaded fixed-width text file as an outbound order, with one method for each of two
 * file layouts that follow the same path. Each method opens its own connection and transaction and
 * rejects a file name already found in melvifen_importacionSal. It then saves the upload to a
 * local temp folder, reads every line and picks fields at fixed character positions chosen by a
 * two-letter record type. Header values are held in locals and reused by the detail lines after
 * them, so record order in the file matters. Details go to sp_MELVIFEN_ImpSal,
 * sp_MELVIFEN_GeneraImpSalida then builds the order, and each outcome is written to a per-file
 * log; true is returned only after a commit.
 */
using System;
using System.Collections;
using System.Linq;
using System.Data;
using AjaxControlToolkit;
using System.Data.SqlClient;
using System.Web.UI;
using System.IO;


    public partial class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion    
    {
        /// <summary>
        /// Handles the layout whose record type is read at character 18 and whose DS lines each
        /// expand into several staged rows. tipoSalida must hold at least two comma-separated
        /// values: the first decides where the 15-character code of a DT line is stored, and both
        /// are passed unchanged to the staging procedure. Server_MapPath, oPagina, id_entidad and
        /// almacen are not read here. When no file was uploaded it returns false without writing
        /// any log.
        /// </summary>
        public bool OrdenSalidaHAGGARnordaza(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string tipoSalida)
        {
            string fecsal;
            string fecsal1 = "";
            string fecsal2;
            string fecsal3;
            string fecsal4;
            string fecsal5;
            string fecsal6 = "";
            string hora1;
            string consumo = "";
            string tipomov;
            string prov1;
            string prov2;
            string prov3 = "";
            string prov4;
            string norden = "";
            string ordencompra = "";
            string referencia = "";
            string cod_cl_destino;
            string numeroGuia = "";
            string comentarios = "";
            string upc = "";
            string cbx_caja = "";
            string qty = "";
            string material = "";
            string descrip1 = "";
            string descrip2 = "";
            string descrip3 = "";
            string pre = "";
            string num_bulto = "";
            string NumPallet = "";
            string pzCaja;
            string dato;
            // Both the log and the saved copy of the upload go into this folder; the log is named
            // "Log_" followed by the uploaded file name.
            string ruta2 = "c:\\tmp\\";
            string rutanombrearchivo;
            string lote;
            string PO;
            // error3 becomes 1 once any staging call fails and never goes back, which turns the
            // run into a rollback. error4 counts the lines read and is sent with each staged row,
            // so failures can be reported by line.
            int error3 = 0;
            int error4 = 0;

            DataSet Ds_Datos = new DataSet();
            // str_cnx, fileName and oData are declared outside this method, so every call
            // overwrites them on the instance.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            IDbConnection conn = new SqlConnection(str_cnx);
            conn.Open();

            // Every query below, including the duplicate check, runs inside this one transaction,
            // so the staging writes are committed or rolled back together.
            IDbTransaction miTrans = conn.BeginTransaction();

            string miLineaArchivo = "";
            ArrayList lstLineasArchivo = new ArrayList();
            // For example "1,0" gives opcPLTSalida "1" and opcPZSalida "0". A value without a
            // comma fails on the second index before the try block is reached.
            string[] vecTipoSal = tipoSalida.Split(',');
            string opcPLTSalida = vecTipoSal[0];
            string opcPZSalida = vecTipoSal[1];   
            if (fuLEnt.HasFile)//Procesa Archivos
            {
                fileName = fuLEnt.FileName;
                string nombreArchivo = Path.GetFileName(fileName);
                rutanombrearchivo = ruta2 + "Log_" + nombreArchivo;
                // The log is opened before the duplicate check, so a rejected file still leaves a
                // log saying why.
                StreamWriter file = new StreamWriter(rutanombrearchivo);


                // verifica archivo procesado
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                // A match on the file name ends the import before the upload is saved or anything
                // is staged.
                DataSet dsExisteArchivo = oData.GetData(conn, miTrans);
                if (dsExisteArchivo.Tables[0].Rows.Count > 0)
                {
                    file.WriteLine("Anteriormente ya fue procesado este archivo");
                    file.Close();
                    miTrans.Rollback();
                    conn.Close();
                    return false;
                }

                try
                {
                    // The upload is written to the temp folder under its own name and read back.
                    // All of its lines are held in memory, and the reader is closed before any
                    // line is parsed.
                    ruta2 += nombreArchivo;
                    fuLEnt.SaveAs(ruta2);
                    StreamReader sr = new StreamReader(ruta2);
                    while (miLineaArchivo != null)
                    {
                        miLineaArchivo = sr.ReadLine();
                        if (miLineaArchivo != null)
                            lstLineasArchivo.Add(miLineaArchivo);

                    }
                    sr.Close();

                    foreach (string miLineaArchivo2 in lstLineasArchivo)
                    {
                        // error4 is incremented for every line, skipped types included, so it
                        // equals the 1-based line number in the file.
                        error4 = error4 + 1;
                        // Every line must be at least 20 characters long. A shorter one makes
                        // Substring throw, which lands in the catch below as Error 0 and rolls
                        // back the whole file.
                        tipomov = miLineaArchivo2.Substring(18, 2);
                        switch (tipomov)
                        {
                            case "SB":
                                //SI INICIA POR SB
                                tipomov = miLineaArchivo2.Substring(18, 2);
                                hora1 = miLineaArchivo2.Substring(20, 15);
                                prov1 = miLineaArchivo2.Substring(35, 12);
                                prov2 = miLineaArchivo2.Substring(47, 2);
                                prov3 = miLineaArchivo2.Substring(49, 2);
                                prov4 = miLineaArchivo2.Substring(51, 2);
                                break;


                            // HD values stay in locals and are reused by every following DS line
                            // until the next HD. A DS line placed before any HD is staged with an
                            // empty order number and empty dates. An HD line must reach position
                            // 157.
                            case "HD":
                                norden = miLineaArchivo2.Substring(20, 10);

                                fecsal = miLineaArchivo2.Substring(28, 4);
                                fecsal1 = miLineaArchivo2.Substring(32, 2);
                                fecsal2 = miLineaArchivo2.Substring(34, 2);


                                dato = fecsal + fecsal1 + fecsal2;

                                // Two values form the window sent with each staged row. The start
                                // is three 2-character pieces at 85, 87 and 89 with " 00:00"
                                // appended. The end is a 4-, 2- and 2-character group at 91, 95
                                // and 97 with " 23:59" appended. The pieces are only concatenated;
                                // nothing is parsed or checked here.
                                fecsal3 = miLineaArchivo2.Substring(85, 2);
                                fecsal4 = miLineaArchivo2.Substring(87, 2);
                                fecsal5 = miLineaArchivo2.Substring(89, 2);
                                fecsal6 = fecsal3 + fecsal4 + fecsal5 + " 00:00";
                                fecsal3 = miLineaArchivo2.Substring(91, 4);
                                fecsal4 = miLineaArchivo2.Substring(95, 2);
                                fecsal5 = miLineaArchivo2.Substring(97, 2);
                                fecsal1 = fecsal3 + fecsal4 + fecsal5 + " 23:59";

                                referencia = miLineaArchivo2.Substring(100, 17);
                                ordencompra = miLineaArchivo2.Substring(118, 6);
                                cod_cl_destino = miLineaArchivo2.Substring(139, 9);
                                // Commas become dots, so "12,5" is sent as "12.5"; qty below is
                                // treated the same way.
                                numeroGuia = miLineaArchivo2.Substring(148, 9).Replace(",", ".");
                                break;
                            // A DT line only loads detail values. Nothing is staged until a DS
                            // line follows, and each DS line reuses the values of the latest DT. A
                            // DT line must reach position 246 for the lot field.
                            case "DT":
                                consumo = miLineaArchivo2.Substring(20, 11);
                                qty = miLineaArchivo2.Substring(41, 6).Replace(",", ".");
                                material = miLineaArchivo2.Substring(77, 30);
                                num_bulto = miLineaArchivo2.Substring(107, 30);
                                descrip3 = miLineaArchivo2.Substring(131, 20);

                                descrip1 = miLineaArchivo2.Substring(165, 30);
                                NumPallet = miLineaArchivo2.Substring(226, 5);
                                lote = miLineaArchivo2.Substring(239, 7);
                                // With opcPLTSalida "1" the 15 characters at 47 go to cbx_caja,
                                // otherwise to upc. The other variable keeps what an earlier DT
                                // line set, or its empty starting value.
                                if (opcPLTSalida == "1")
                                    cbx_caja = miLineaArchivo2.Substring(47, 15);
                                else
                                    upc = miLineaArchivo2.Substring(47, 15);

                                PO = miLineaArchivo2.Substring(151, 9);
                                pzCaja = miLineaArchivo2.Substring(102, 4);
                                descrip2 = "";

                                break;
                            // A DS line carries repeated 16-character slots from position 22. In
                            // each slot the first 7 characters go to prov3 and the next 9 to pre,
                            // and a slot with both parts non-blank becomes one call to
                            // sp_MELVIFEN_ImpSal. Trace for a 54-character line: p=22 reads 22-37,
                            // p=38 reads 38-53, p=54 fails 70<=54 and reads nothing, and p=70 ends
                            // the loop.
                            case "DS":
                                int q = miLineaArchivo2.ToString().Length;
                                int p = 22;


                                while (p <= q)
                                {
                                    prov3 = "";
                                    pre = "";
                                    // A trailing slot shorter than 16 characters leaves both
                                    // values blank, so the check below skips it.
                                    if (p + 16 <= q)
                                    {
                                        prov3 = miLineaArchivo2.Substring(p, 7);
                                        pre = miLineaArchivo2.Substring(p + 7, 9);
                                    }

                                    if (prov3.Trim() != "" && pre.Trim() != "")
                                    {
                                        // Builds a positional call from the last HD, the last DT
                                        // and this slot. Each value is placed in a quoted literal
                                        // with its single quotes doubled, and fields this layout
                                        // lacks are sent as empty strings or nulls. The line
                                        // number and file name tie the staged row back to its
                                        // source line, and the argument order must match the
                                        // procedure's parameter list exactly.
                                        oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'',";
                                        oData.Sentencia += "'" + norden.ToString().Trim().Replace("'", "''") + "','',";
                                        oData.Sentencia += "'" + norden.ToString().Trim().Replace("'", "''") + "','";
                                        oData.Sentencia += "','','','" + cbx_caja.ToString().Trim().Replace("'", "''") + "','";
                                        oData.Sentencia += (descrip2.Trim() + " " + descrip3.Trim() + " " + num_bulto).Replace("'", "''") + "','','" + pre.ToString().Trim().Replace("'", "''") + "','";
                                        oData.Sentencia += "','','','";
                                        oData.Sentencia += "','','','','" + ordencompra.ToString().Trim().Replace("'", "''") + "','','','','','','','','";
                                        oData.Sentencia += "" + comentarios.Trim() + "','" + fecsal6.Trim().Replace("'", "''") + "','" + fecsal1.Trim().Replace("'", "''") + "','" + numeroGuia.Trim().Replace("'", "''");
                                        oData.Sentencia += "','" + prov3.Replace("'", "''") + "','" + NumPallet.Replace("'", "''") + "','" + cbx_caja.Replace("'", "''") + "','" + material.Replace("'", "''") + "','" + upc.Replace("'", "''") + "','" + opcPLTSalida + "','";
                                        oData.Sentencia += opcPZSalida + "','" + descrip1.Replace("'", "''") + "','" + num_bulto.Replace("'", "''") + "','" + error4.ToString().Trim() + "','" + fileName.Trim().Replace("'", "''") + "',";
                                        oData.Sentencia += "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,'" + qty.ToString().Trim().Replace("'", "''") + "'";
                                        Ds_Datos = oData.GetData(conn, miTrans);

                                        // The procedure is expected to return a row with an
                                        // "error" column. A value other than "0", or no row at
                                        // all, marks the run as failed, but parsing goes on so
                                        // later problems are logged too.
                                        if (Ds_Datos.Tables[0].Rows.Count > 0)
                                        {
                                            if (Ds_Datos.Tables[0].Rows[0]["error"].ToString() != "0")
                                            {
                                                //verificaError
                                                file.WriteLine("Error 1, al guardar datos en tabla temporal");
                                                error3 = 1;
                                            }
                                        }
                                        else
                                        {   //verificaError
                                            file.WriteLine("Error 2, al guardar datos en tabla temporal");
                                            file.WriteLine("");
                                            error3 = 1;
                                        }
                                    }
                                    p = p + 16;
                                }
                                break;
                            // Lines whose type matches no case are ignored and get no log entry.
                            default:
                                //descartaras el registro que no cumpla con el prefijo establecido
                                break;
                        }
                    }
                    // Generation is attempted only when every staging call succeeded; otherwise
                    // the run ends as Error 5.
                    if(error3==0)
                    {
                        // sp_MELVIFEN_GeneraImpSalida receives the person and the file name, and
                        // an empty result is Error 4.
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        Ds_Datos = oData.GetData(conn, miTrans);
                        if (Ds_Datos.Tables[0].Rows.Count > 0)
                        {
                            // After generation, staged rows of this file that still carry a
                            // non-null ImpSal_Consumo count as rejected. They are listed in the
                            // log and the whole transaction is rolled back.
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            DataSet dsdatos1 = oData.GetData(conn,miTrans);
                            if (dsdatos1.Tables[0].Rows.Count > 0)
                            {
                                file.WriteLine("Error 3, al generar Orden de salida");
                                file.WriteLine(" ");
                                foreach (DataRow drdatos1 in dsdatos1.Tables[0].Rows)
                                {
                                    // The stored line number is parsed as an integer before
                                    // printing, which drops any padding; a non-numeric value would
                                    // throw into the catch as Error 0.
                                    file.WriteLine(int.Parse(drdatos1["ImpSal_LineaExcel"].ToString().Trim()).ToString() + "  " + drdatos1["ImpSal_Consumo"].ToString().Trim());
                                }
                                file.Close();
                                miTrans.Rollback();
                                conn.Close();
                                return false;
                            }
                            else
                            {
                                file.WriteLine("Orden de salida generada exitosamenrte");
                                file.Close();
                                // This is the only commit: generation returned rows and no staged
                                // row was rejected.
                                miTrans.Commit();
                                conn.Close();
                                return true;
                            }
                        }
                        else
                        {
                            file.WriteLine("Error 4, al generar Orden de salida");
                            file.Close();
                            miTrans.Rollback();
                            conn.Close(); 
                            return false;
                        }
                    }
                    else
                    {
                        file.WriteLine("Error 5, al generar Orden de salida");
                        file.Close();
                        miTrans.Rollback();
                        conn.Close();
                        return false;
                    }
                }
                catch (Exception es)
                {
                    file.WriteLine("Error 0, durante el proceso para generar la orden de salida ");
                    file.WriteLine(es.ToString());
                    file.Close();
                    miTrans.Rollback();
                    conn.Close();
                    return false;
                }
            }
            else
            {
                // Without an uploaded file nothing is logged, and the transaction opened above is
                // rolled back.
                miTrans.Rollback();
                conn.Close();
                return false;
            }
        }

        /// <summary>
        /// Handles the layout whose record type is the first two characters of each line. Each DT
        /// line is staged directly, with no DS expansion, and CM lines supply comment text. The
        /// parameter rules, duplicate check, error numbers and commit logic match the method above.
        /// Here the log writer is created before the upload check, so a call without a file still
        /// leaves an empty log named after the upload field's file name.
        /// </summary>
        public bool OrdenSalidaHAGGARcimaco(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string tipoSalida)
        {
            string fecsal;
            string numpedido = "";
            string fecha_hora;
            string fecsal1;
            string fecsal2;
            string fecsal5 = "";
            string fecsal6 = "";
            string consumo;
            string item_no;
            string color;
            string upc;
            string descripcion;
            string cve_producto = "";
            string desc2 = "";
            string dato;
            string dato1;
            string ruta2 = "c:\\tmp\\";
            string ruta = "";
            string cantidad;
            string tipomov;
            string hora1;
            string prov1;
            string prov2;
            string prov3;
            string prov4;
            string norden = "";
            string comentarios = "";
            string cod_cl_destino;
            string razon_social;
            string PO;
            string referencia = "";
            string rutanombrearchivo;
    
            // tipoImp, desc2, cve_producto and referencia stay empty strings for the whole run and
            // are sent as empty arguments.
            int error3 = 0;
            string tipoImp = "";

            DataSet Ds_Datos = new DataSet();
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            IDbConnection conn = new SqlConnection(str_cnx);
            conn.Open();
            int error4 = 0;
            StreamWriter file;
            IDbTransaction miTrans = conn.BeginTransaction();
            string miLineaArchivo = "";
            ArrayList lstLineasArchivo = new ArrayList();
                       string[] vecTipoSal = tipoSalida.Split(',');
            string opcPLTSalida = vecTipoSal[0];
            string opcPZSalida = vecTipoSal[1];   
            fileName = fuLEnt.FileName;
            string nombreArchivo = Path.GetFileName(fileName);
            rutanombrearchivo = ruta2 + "Log_" + nombreArchivo;
                file = new StreamWriter(rutanombrearchivo);
            if (fuLEnt.HasFile)//Procesa Archivos
            {
                

                // verifica archivo procesado
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                DataSet dsExisteArchivo = oData.GetData(conn, miTrans);
                if (dsExisteArchivo.Tables[0].Rows.Count > 0)
                {
                    file.WriteLine("Anteriormente ya fue procesado este archivo");
                    file.Close();
                    miTrans.Rollback();
                    conn.Close();
                    return false;
                }

                try
                {
                    ruta2 += nombreArchivo;
                    fuLEnt.SaveAs(ruta2);
                    StreamReader sr = new StreamReader(ruta2);
                    while (miLineaArchivo != null)
                    {
                        miLineaArchivo = sr.ReadLine();
                        if (miLineaArchivo != null)
                            lstLineasArchivo.Add(miLineaArchivo);

                    }
                    sr.Close();

                    foreach (string miLineaArchivo2 in lstLineasArchivo)
                    {
                        error4 = error4 + 1;
                        // Lines shorter than two characters throw here and end the run as Error 0.
                        tipomov = miLineaArchivo2.Substring(0, 2);
                        // There is no default branch, so types other than SB, HD, CM and DT pass
                        // through the switch without effect.
                        switch (tipomov)
                        {
                            case "SB":
                                //SI INICIA POR SB
                                tipomov = miLineaArchivo2.Substring(18, 2);
                                hora1 = miLineaArchivo2.Substring(20, 15);
                                prov1 = miLineaArchivo2.Substring(35, 12);
                                prov2 = miLineaArchivo2.Substring(47, 2);
                                prov3 = miLineaArchivo2.Substring(49, 2);
                                prov4 = miLineaArchivo2.Substring(51, 2);
                                break;


                            case "HD":
                                // The order number is the 7 characters at position 2. The 6
                                // characters at 28 go to both numpedido and ruta, and each of
                                // those is sent in its own argument.
                                norden = miLineaArchivo2.Substring(2, 7);
                                numpedido = miLineaArchivo2.Substring(28, 6);
                                ruta = miLineaArchivo2.Substring(28, 6);
                                fecsal = miLineaArchivo2.Substring(152, 4);
                                fecsal1 = miLineaArchivo2.Substring(156, 2);
                                fecsal2 = miLineaArchivo2.Substring(158, 2);
                                dato = fecsal + fecsal1 + fecsal2;

                                fecsal = miLineaArchivo2.Substring(152, 4);
                                fecsal1 = miLineaArchivo2.Substring(156, 2);
                                fecsal2 = miLineaArchivo2.Substring(158, 2);

                                // The window start is built from pieces at 152, 156 and 158 with "
                                // 00:00" appended, and the end from 168, 172 and 174 with " 23:59"
                                // appended. An HD line must therefore reach position 176.
                                fecsal6 = fecsal + fecsal1 + fecsal2 + " 00:00";
                                fecsal = miLineaArchivo2.Substring(168, 4);
                                fecsal1 = miLineaArchivo2.Substring(172, 2);
                                fecsal2 = miLineaArchivo2.Substring(174, 2);
                                fecsal5 = fecsal + fecsal1 + fecsal2 + " 23:59";
                                break;
                            case "CM":
                                // Takes the text after the two-character prefix, dropping trailing
                                // whitespace. Texts are appended with no separator, so "CMHELLO "
                                // and then "CMWORLD" give "HELLOWORLD". comentarios is never
                                // reset, so DT lines before a CM line are staged without its text
                                // and later ones with it.
                                dato1 = miLineaArchivo2.Substring(2, miLineaArchivo2.ToString().Trim().Length - 2);
                                comentarios = comentarios + dato1;
                                break;
                            case "DT":
                                // Each DT line is staged at once with the latest HD values and all
                                // comments read so far. It must reach position 224 for the PO
                                // field.
                                consumo = miLineaArchivo2.Substring(2, 7);

                                item_no = miLineaArchivo2.Substring(10, 4);
                                color = miLineaArchivo2.Substring(14, 4);
                                fecha_hora = miLineaArchivo2.Substring(18, 19);
                                cod_cl_destino = miLineaArchivo2.Substring(37, 20);

                                descripcion = miLineaArchivo2.Substring(60, 10);
                                upc = miLineaArchivo2.Substring(70, 16);
                                razon_social = miLineaArchivo2.Substring(85, 50);
                                PO = miLineaArchivo2.Substring(215, 9);

                                cantidad = miLineaArchivo2.Substring(202, 11);
                                // Every "X" in the 10-character description becomes two spaces, so
                                // "32X34" becomes "32  34" and is one character longer. This
                                // happens before the value is used in both the combined
                                // description and its own argument.
                                descripcion = descripcion.Replace("X", "  ");
                                // Argument positions mirror the staging call in the method above.
                                // cantidad sits where pre goes there, numpedido where ordencompra
                                // goes, consumo where material goes, and PO is the last argument
                                // where qty is sent there.
                                oData.Sentencia = " execute sp_MELVIFEN_ImpSal " + IDPersona.ToString() + ",'',";
                                oData.Sentencia += "'" + norden.ToString().Trim().Replace("'", "''") + "','',";
                                oData.Sentencia += "'" + norden.ToString().Trim().Replace("'", "''") + "','";
                                oData.Sentencia += "','','','" + desc2.ToString().Trim() + "','";
                                oData.Sentencia += (razon_social.Trim() + " " + upc.Trim() + " " + descripcion).Replace("'", "''") + "','','" + cantidad.ToString().Trim().Replace("'", "''") + "','";
                                oData.Sentencia += "','','','";
                                oData.Sentencia += "','','','','" + numpedido.Trim().Replace("'", "''") + " ','','','','','','','','";
                                oData.Sentencia += "" + comentarios.Trim().Replace("'", "''") + "','" + fecsal6.Trim().Replace("'", "''") + "','" + fecsal5.Trim().Replace("'", "''") + "','" + referencia.Trim();
                                oData.Sentencia += "','" + ruta.Replace("'", "''") + "','" + tipoImp + "','" + desc2 + "','" + consumo.Replace("'", "''") + "','" + cve_producto + "','" + opcPLTSalida.Trim() + "','";
                                oData.Sentencia += opcPZSalida.Trim() + "','" + fecha_hora.Trim().Replace("'", "''") + "','" + descripcion.Trim().Replace("'", "''") + "','" + error4.ToString().Trim() + "','" + fileName.Trim().Replace("'", "''") + "',";
                                oData.Sentencia += "null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,'" + PO.ToString().Trim().Replace("'", "''") + "'";
                                Ds_Datos = oData.GetData(conn, miTrans);

                                // As in the other method, a non-"0" error column or an empty
                                // result marks the run failed, while parsing continues.
                                if (Ds_Datos.Tables[0].Rows.Count > 0)
                                {
                                    if(Ds_Datos.Tables[0].Rows[0]["error"].ToString()!="0")
                                    {
                                        //verificaError
                                        file.WriteLine("Error 1, al guardar datos en tabla temporal");
                                        error3 = 1;
                                    }
                                }
                                else
                                {   //verificaError
                                    file.WriteLine("Error 2, al guardar datos en tabla temporal");
                                    file.WriteLine("");
                                    error3 = 1;
                                }

                                break;
                        }
                    }

                    // The rest follows the method above. Staging failures give Error 5, an empty
                    // generation result Error 4, and rows left with a consumo value are listed as
                    // Error 3. Only a run with none of these commits.
                    if (error3 == 0)
                    {
                        oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida " + IDPersona.ToString() + ",'" + fileName.ToString().Trim().Replace("'", "''") + "'";
                        Ds_Datos = oData.GetData(conn, miTrans);
                        if (Ds_Datos.Tables[0].Rows.Count > 0)
                        {
                            oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock) where ImpSal_Consumo is not null and ImpSal_Archivo='" + fileName.ToString().Trim().Replace("'", "''") + "'";
                            DataSet dsdatos1 = oData.GetData(conn, miTrans);
                            if (dsdatos1.Tables[0].Rows.Count > 0)
                            {
                                file.WriteLine("Error 3, al generar Orden de salida");
                                file.WriteLine(" ");
                                foreach (DataRow drdatos1 in dsdatos1.Tables[0].Rows)
                                {
                                    file.WriteLine(int.Parse(drdatos1["ImpSal_LineaExcel"].ToString().Trim()).ToString() + "  " + drdatos1["ImpSal_Consumo"].ToString().Trim());
                                }
                                file.Close();
                                miTrans.Rollback();
                                conn.Close();
                                return false;
                            }
                            else
                            {
                                file.WriteLine("Orden de salida generada exitosamenrte");
                                file.Close();
                                
                                miTrans.Commit();
                                conn.Close();
                               return true;
                            }
                        }
                        else
                        {
                            file.WriteLine("Error 4, al generar Orden de salida");
                            file.Close();
                            miTrans.Rollback();
                            conn.Close();
                          return false;
                        }
                    }
                    else
                    {
                        file.WriteLine("Error 5, al generar Orden de salida");
                        file.Close();
                        miTrans.Rollback();
                        conn.Close();
                      return false;
                    }
                }
                catch (Exception es)
                {
                    file.WriteLine("Error 0, durante el proceso para generar la orden de salida ");
                    file.WriteLine(es.ToString());
                    file.Close();
                    miTrans.Rollback();
                    conn.Close();
                  return false;
                }
            }
            else
            {
                // Without a file, the log opened earlier is closed empty and the transaction is
                // rolled back.
                file.Close();
                miTrans.Rollback();
                conn.Close();
                return false;
                            }
        }
    }
