/*
 * Imports outbound orders from three upload formats: two Excel layouts read with FlexCel and one
 * fixed-width text file. The two Excel methods follow the same path. Inside one SQL transaction
 * they check that the file name was not processed before, save the upload to disk and check the
 * header row against a column table. They then send each data row to a staging procedure and run a
 * generator procedure, committing only if every step reported success. Messages for each row are
 * written back into a log_ copy of the workbook. The text method opens its own connection and
 * transaction, cuts each line at fixed character offsets, stages it, and generates orders only
 * when no line failed, appending progress to a text log under c:\tmp. The methods share inherited
 * state such as Sentencia, fileName and MensajeDeResultado, so each step sets Sentencia
 * immediately before running it.
 */
using System;
using System.Linq;
using System.Web.UI;
using AjaxControlToolkit;
using FlexCel.Core;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using System.Web.UI.WebControls;

/*INICIO Estructura de tabla y orden que debe de tener
 -------------------------------------------
 Excel	AccessdataType	vacio/ máximo caracteres requeridos
 1	    Clp Nbr	        Text	NULL - 13
 2	    Bkg#	        Text	NULL - 50
 C	    SHIPPER	        Text	NULL - 100
 D	    Destination	    Text	NULL - 3
 E  	DC	            Text	NULL - 3
 F	    SHIP TO	        Text	NULL - 100
 G  	PO	            Text	NULL - 13
 H	    ITEM	        Text	NULL - 50
 I	    Line Item	    Text	NULL - 50
 J	    Cartons	        Single	     - NULL
 K	    Pieces	        Single	     - NULL
 L	    CBM	            Single	     - NULL
 M	    KGS	            Single	     - NULL
 N  	Cust Acct Cd	Text	NULL - 3
--------------------------------------------
 */
//FIN Estructura de tabla y orden que debe de tener

namespace Wms.Classes
{
    /// <summary>
    /// Holds one import method per customer layout on top of the import base class, whose
    /// statement, transaction and message members every method here relies on.
    /// </summary>
    public class clsMELVIFEN_Imp_OrdenSalida : clsMELVIFEN_ClaseBase_Importacion
    {
        /// <summary>
        /// Data access object used only by the text-file method; its Sentencia and GetData run on
        /// the connection and transaction that method opens itself, not on the base-class
        /// transaction.
        /// </summary>
        private DataAccess oData = new DataAccess();
        /// <summary>
        /// Connection string built from the server and entity arguments of the text-file method;
        /// only that method reads it.
        /// </summary>
        private string str_cnx;
        
        //INICIO CLIENTE IXROVEL_CLP
        public bool OrdenSalida_FH_IXROVEL_CLP(AsyncFileUpload fuFile)
        {
            // Set first so that every later base-class call in this method sees this database
            // name.
            BaseDeDatos = "FH_IXROVEL";
            //Utilizada a partir de que línea del archivo se evalúan los datos. Todo lo de arriba será ignorado.
            lineaInicial = 2;
            
            //Verifica que exista el directorio para depositar los archivos.
            if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
            {
                // Fallback folder when none is configured; it ends with a backslash because file
                // names are appended to it by plain string concatenation below.
                carpetaGuardaArchivo = @"c:\tmp\";
            }

            //INICIO Columnas a leer de cada dato
            clsMELVIFEN_ClaseBase_Importacion.colExcel[] arryColumnas = new clsMELVIFEN_ClaseBase_Importacion.colExcel[15]{
                new clsMELVIFEN_ClaseBase_Importacion.colExcel(""                           , ""                        , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 0
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clp Nbr"                  , "@ImpClp_Clp_Nbr"         , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 1
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Bkg#"                     , "@ImpClp_BKG"             , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 2
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("SHIPPER"                  , "@ImpClp_SHIPPER"         , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 3
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Destination"              , "@ImpClp_Destination"     , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 4
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("DC"                       , "@ImpClp_DC"              , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 5
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("SHIP TO"                  , "@ImpClp_SHIP_TO"         , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 6
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("PO"                       , "@ImpClp_PO"              , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 7
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("ITEM"                     , "@ImpClp_ITEM"            , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 8
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Line Item"                , "@ImpClp_Line_Item"       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 9
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Cartons"                  , "@ImpClp_Cartons"         , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.fDouble)// 10
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Pieces"                   , "@ImpClp_Pieces"          , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.fDouble)// 11
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("CBM"                      , "@ImpClp_CBM"             , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.fDouble)// 12
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("KGS"                      , "@ImpClp_KGS"             , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.fDouble)// 13
                , new clsMELVIFEN_ClaseBase_Importacion.colExcel("Cust Acct Cd"             , "@ImpClp_Cust_Acct_Cd"    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)// 14
            };
            //FIN Columnas a leer de cada dato

            //Columna del layout donde se escribirá el error por fila en caso de existir.
            columnaEcribirError = (arryColumnas.Length + 2);

            // Path.GetFileName keeps only the name part of whatever the client sent, and that bare
            // name is used both for the saved copies and as the value the procedures receive.
            fileName = Path.GetFileName(fuFile.FileName);
            // Working copy of the upload; plain concatenation means the folder must already end
            // with a separator.
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

            // Created before HasFile is checked so the duplicate-check branch below can open the
            // log copy with it; the true argument lets FlexCel overwrite an existing file on Save,
            // which matters because the same log_ file is saved again on later runs.
            FlexCel.XlsAdapter.XlsFile excelFile = new FlexCel.XlsAdapter.XlsFile(true);
            // Without an uploaded file nothing touches the database and the else branch reports
            // the problem.
            if (fuFile.HasFile)
            {
                // Starts the transaction that every statement below shares; each exit after this
                // rolls it back, and only the end of a fully successful run commits.
                BeginTransaction();
                // Builds the duplicate check: a blank or missing name becomes the literal NULL,
                // otherwise the trimmed name is quoted with its apostrophes doubled, so
                // "O'Hara.xlsx" is sent as 'O''Hara.xlsx'.
                Sentencia = @"EXEC sp_MELVIFEN_Importacion_CLP_ArchivoProcesado @ImpCLP_NombreArchivo = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : "'" + EscapaSql(fileName.Trim()) + "'");
                //verficar si no se ha procesado anteriormente
                if (!ExecConResultadoStd())
                {
                    // When the check fails, the upload is saved under a log_ prefix and the
                    // message is written into that copy, so the user gets back their own workbook
                    // showing why it was refused; the normal working copy is never written in this
                    // case.
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    excelFile.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    // Row 1 is the header row; columnaEcribirError is 17 in this method (15 table
                    // entries plus 2), so the message lands in column 17, after the 14 data
                    // columns.
                    excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    excelFile.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    // The log file saved just above is outside the transaction, so it stays on
                    // disk after the rollback.
                    Rollback();
                    excelFile = null;
                    return false;                    
                }
                //::::: IMPORTACION DEL ARCHIVO
                fuFile.SaveAs(rutaGuardaArchivo);
                // A fresh workbook object is opened on the saved working copy; all row reads and
                // message writes below go through this object.
                excelFile = new FlexCel.XlsAdapter.XlsFile(true);
                excelFile.Open(rutaGuardaArchivo);

                string strMenajeError;
                // When the workbook's columns don't match the table, the message from
                // validaColumnas is passed to generaResultado and the import stops before any row
                // reaches the database.
                if (!validaColumnas(excelFile, arryColumnas, out strMenajeError))
                {
                    Rollback();
                    generaResultado(1, strMenajeError);                    
                    return false;
                }

                // FlexCel rows are 1-based and RowCount is included, so with lineaInicial 2 the
                // header in row 1 is skipped and the last used row is still read.
                for (int linea = lineaInicial; linea <= excelFile.RowCount; linea++)
                {
                    //La primer columna de todos los archivos debe tener algo para considerarse una fila válida
                    if (excelFile.GetCellValue(linea, 1) == null || excelFile.GetCellValue(linea, 1).ToString().Trim().Length == 0)
                    {
                        // break rather than continue: the first empty cell in column A ends the
                        // import, so with data in rows 2 to 5, a blank row 6 and more data in row
                        // 8, row 8 is never sent.
                        break;
                    }

                    // The procedure call is the fixed prefix followed by the parameter list
                    // generaParametros builds from this row and the column table.
                    Sentencia = "EXEC sp_MELVIFEN_Importacion_CLP " + generaParametros(excelFile, arryColumnas, linea);
                    // An empty parameter list leaves the bare prefix; that counts as no data and
                    // rolls back every row already staged in this run, not just this one.
                    if (Sentencia == "EXEC sp_MELVIFEN_Importacion_CLP ")
                    {
                        Rollback();
                        generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }
                    //incluye el ID_PersonaUsuario que está cargando el archivo para poder dar seguimiento en caso de ser necesario.
                    Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario;
                    // The file name is sent with every row and again to the generator call below,
                    // which ties the staged rows of one upload together.
                    Sentencia += ", @ImpClp_NombreArchivo = '" + EscapaSql(fileName.Trim()) + "'";

                    // Even on success the procedure's message is written into the row's message
                    // column, so the returned workbook shows a result for each row.
                    if (ExecConResultadoStd())
                    {
                        excelFile.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    }
                    else
                    {
                        //Si hubo algún error durante el proceso... termina el proceso devolviendo un mensaje y salvando
                        //el archivo de regreso para que el cliente vea los errores dentro de su EXCEL.
                        excelFile.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                        // This copy goes to the fixed c:\tmp folder rather than
                        // carpetaGuardaArchivo, so with a different configured folder it lands
                        // elsewhere than the duplicate-check log.
                        excelFile.Save(@"c:\tmp\log_" + fileName.Trim());

                        // Two results are recorded: one naming the row number and file, then the
                        // bare procedure message.
                        generaResultado(1, "Error al procesar la linea " + linea + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                        generaResultado(1, MensajeDeResultado);

                        // Undoes every row staged earlier in the loop; only the saved workbook
                        // keeps the messages.
                        Rollback();
                        excelFile = null;
                        return false;
                    }
                }

                //::::: Ejecuta el generador de ordenes de salidas
                Sentencia = @"EXEC sp_MELVIFEN_Importacion_CLP_MELVIFEN_OrdenSalida @ImpClp_NombreArchivo = '" + EscapaSql(fileName.Trim()) + @"',@ID_PersonaUsuario = " + ID_PersonaUsuario;
                // The generator runs after all rows are staged and inside the same transaction, so
                // if it fails, every staged row is rolled back along with it.
                if (!ExecConResultadoStd())
                {
                    // The generator's message goes into row 1, next to the headers, since it
                    // concerns the whole file rather than one row.
                    excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    excelFile.Save(@"c:\tmp\log_" + fileName.Trim());

                    Rollback();
                    return false;
                }

                // The log copy is saved before Commit, with the generator's success message in row
                // 1.
                excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                excelFile.Save(@"c:\tmp\log_" + fileName.Trim());

                // Only reached when the duplicate check, the column check, every row and the
                // generator all reported success.
                Commit();
                return true;
            }            
            else
            {
                // Reports the missing upload; no transaction was started on this path.
                generaResultado(1, "No hay ningún archivo para procesar.");
                return false;
            }
        }
        //FIN CLIENTE IXROVEL_CLP

        //INICIO CLIENTE PRIRORIX
        public bool OrdenSalida_FH_PRIRORIX(AsyncFileUpload fuFile)
        {
            // Set first so that every later base-class call in this method sees this database
            // name.
            BaseDeDatos = "FH_PRIRORIX";
            //Utilizada a partir de que línea del archivo se evalúan los datos. Todo lo de arriba será ignorado.
            lineaInicial = 2;

            //Verifica que exista el directorio para depositar los archivos.
            if (carpetaGuardaArchivo == null || carpetaGuardaArchivo.Trim().Length == 0)
            {
                // The default folder is nested by database name, so with BaseDeDatos "X" on
                // Windows it becomes c:\tmp\X\OrdenSalidaImportacion\, ending in a separator
                // because names are concatenated onto it.
                carpetaGuardaArchivo = @"c:" + System.IO.Path.DirectorySeparatorChar + @"tmp" + System.IO.Path.DirectorySeparatorChar + BaseDeDatos.Trim() + System.IO.Path.DirectorySeparatorChar + @"OrdenSalidaImportacion" + System.IO.Path.DirectorySeparatorChar;
            }
            //Comprueba la existencia de la carpeta para poder guardar el archivo Excel, y sino existe la crea.
            try
            {
                // CreateDirectory builds every missing level of the path at once, so only the
                // deepest folder needs checking.
                if (!System.IO.Directory.Exists(carpetaGuardaArchivo))
                {
                    System.IO.Directory.CreateDirectory(carpetaGuardaArchivo);
                }
            }
            catch (Exception e)
            {
                // Any exception here, such as a permission or path error, is reported with its
                // message and the method stops before opening a transaction.
                generaResultado(1, "No fue posible crear o comprobar la existencia de la carpeta de salida '" + carpetaGuardaArchivo + "'. " + e.Message);
                return false;
            }

            //INICIO Columnas a leer de cada dato
            clsMELVIFEN_ClaseBase_Importacion.colExcel[] arryColumnas = new clsMELVIFEN_ClaseBase_Importacion.colExcel[41]{
                new clsMELVIFEN_ClaseBase_Importacion.colExcel(""                                        , ""                                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 0
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave de Servicio Almacen"              , "@ImpSal_ProcedimientoAlmacen"                        , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 1
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave de Servicio Distribucion"         , "@ImpSal_ProcedimientoDistribucion"                   , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 2
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Referencia"                             , "@ImpSal_Referencia"                                  , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 3
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Factura"                                , "@ImpSal_Factura"                                     , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 4
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Delivery"                               , "@ImpSal_Delivery"                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             // 5
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave Prioridad"                        , "@ID_Prioridad"                                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                // 6
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave Almacen Origen"                   , "@ID_Almacen"                                         , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                // 7
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave Almacen Destino"                  , "@ID_AlmacenLDD"                                      , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                // 8
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave de Transportista"                 , "@ID_Transportista"                                   , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                // 9
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Numero de Guia Transportista"           , "@ImpSal_Guia"                                        , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //10
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Entidad Origen"                         , "@ID_EntidadNegocioClienteOrigen"                     , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                //11
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Entidad Origen Clave Direccion"         , "@ID_EntidadNegocioDireccionOrigen"                   , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                //12
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Entidad Destino"                        , "@ID_EntidadNegocioClienteDestino"                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                //13
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Entidad Destino Clave Direccion"        , "@ID_EntidadNegocioDireccionDestino"                  , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                //14
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Cliente Final"                          , "@ImpSal_ClienteFinal"                                , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //15
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Pais"                                   , "@ImpSal_Pais"                                        , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //16
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Ciudad"                                 , "@ImpSal_Ciudad"                                      , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //17
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Delegacion/Municipio"                   , "@ImpSal_Delegacion"                                  , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //18
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Colonia"                                , "@ImpSal_Colonia"                                     , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //19
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Codigo Postal"                          , "@ImpSal_CP"                                          , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //20
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Calle"                                  , "@ImpSal_Calle"                                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //21
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Numero"                                 , "@ImpSal_Numero"                                      , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //22
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Telefono"                               , "@ImpSal_Telefono"                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //23
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Correo"                                 , "@ImpSal_Email"                                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //24
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Contacto"                               , "@ImpSal_Contacto"                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //25
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Fecha Compromiso de Embarque"           , "@ImpSal_FechaEmbarque"                               , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tDateTime)           //26
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Fecha Compromiso de Entrega Inicio"     , "@ImpSal_FechaCompromisoInicio"                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tDateTime)           //27
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Fecha Compromiso de Entrega Termino"    , "@ImpSal_FechaCompromisoTermino"                      , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tDateTime)           //28
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Notas"                                  , "@ImpSal_Observaciones"                               , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //29
                //Campos para Articulo
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Clave Producto"                         , "@ImpSal_ClaveProducto"                               , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //30
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("PO Cliente (Contrato)"                  , "@ImpSal_PO"                                          , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //31
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Sales Order"                            , "@ImpSal_SalesOrder"                                  , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //32
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Cantidad solicitada"                    , "@ImpSal_Cantidad"                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tFloat)              //33
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Pallet"                                 , "@ImpSal_Tarima"                                      , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //34
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Lote"                                   , "@ImpSal_Lote"                                        , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //35
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Serie"                                  , "@ImpSal_Serie"                                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //36
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Serie Fabrica"                          , "@ImpSal_SerieFabrica"                                , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //37
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("SerieKit"                               , "@ImpSal_SerieKit"                                    , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //38
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Entidad Negocio Relacionada"            , "@ID_EntidadNegocioRelacionada"                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tInt)                //39
                ,new clsMELVIFEN_ClaseBase_Importacion.colExcel("Localidad"                              , "@ID_Localidad"                                       , clsMELVIFEN_ClaseBase_Importacion.tipoDeDatos.tString)             //40
            };
            //FIN Columnas a leer de cada dato

            //Columna del layout donde se escribirá el error por fila en caso de existir.
            columnaEcribirError = (arryColumnas.Length);

            // Keeps only the name part of the uploaded file, used for the saved copies and sent to
            // every procedure.
            fileName = Path.GetFileName(fuFile.FileName);
            rutaGuardaArchivo = carpetaGuardaArchivo + fileName.Trim();

            // Allows overwriting on Save, since the same log_ file is written again on each run
            // and at several exits below.
            FlexCel.XlsAdapter.XlsFile excelFile = new FlexCel.XlsAdapter.XlsFile(true);
            if (fuFile.HasFile)
            {
                // A failed BeginTransaction stops the import at once and adds the base-class
                // message to the reported text.
                if (!BeginTransaction())
                {
                    generaResultado(1, "No fue posible iniciar una transacción en el servidor SQL. " + MensajeDeResultado);
                    return false;
                }
                // Duplicate check for this layout; a blank name becomes NULL and apostrophes are
                // doubled.
                Sentencia = @"EXEC sp_MELVIFEN_ImportacionSal_ArchivoProcesado @ImpSal_Archivo = " + (fileName == null || fileName.Trim().Length == 0 ? "NULL" : "'" + EscapaSql(fileName.Trim()) + "'");
                //verficar si no se ha procesado anteriormente
                if (!ExecConResultadoStd())
                {
                    // A refused file is returned as a log_ copy of the upload with the reason in
                    // row 1.
                    fuFile.SaveAs(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    excelFile.Open(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    // columnaEcribirError equals the array length here, 41, so messages land in
                    // column 41.
                    excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    excelFile.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    Rollback();
                    return false;
                }
                //::::: IMPORTACION DEL ARCHIVO
                fuFile.SaveAs(rutaGuardaArchivo);
                // A fresh workbook object opened on the working copy receives all reads and
                // message writes below.
                excelFile = new FlexCel.XlsAdapter.XlsFile(true);
                excelFile.Open(rutaGuardaArchivo);

                string strMenajeError;
                // A column mismatch stops the import before any row is staged, reporting the
                // validator's message.
                if (!validaColumnas(excelFile, arryColumnas, out strMenajeError))
                {
                    Rollback();
                    generaResultado(1, strMenajeError);
                    return false;
                }

                // Starts at row 2 and includes RowCount, because FlexCel rows are 1-based and row
                // 1 holds headers.
                for (int linea = lineaInicial; linea <= excelFile.RowCount; linea++)
                {
                    //La primer columna de todos los archivos debe tener algo para considerarse una fila válida
                    if (excelFile.GetCellValue(linea, 1) == null || excelFile.GetCellValue(linea, 1).ToString().Trim().Length == 0)
                    {
                        // The first empty cell in column A ends the loop; rows after a gap are
                        // never read.
                        break;
                    }

                    // Staging call for this layout; the parameter list comes from the row and the
                    // 41-entry column table.
                    Sentencia = "EXEC sp_MELVIFEN_ImpSal " + generaParametros(excelFile, arryColumnas, linea);
                    // Equality with the bare prefix means no parameters were produced, which
                    // aborts and rolls back the whole file.
                    if (Sentencia == "EXEC sp_MELVIFEN_ImpSal ")
                    {
                        Rollback();
                        generaResultado(1, "No hay datos que procesar.");
                        return false;
                    }
                    //incluye el ID_PersonaUsuario que está cargando el archivo para poder dar seguimiento en caso de ser necesario.
                    Sentencia += ", @ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
                    // The file name groups the staged rows for the generator call below.
                    Sentencia += ", @ImpSal_Archivo = '" + EscapaSql(fileName.Trim()) + "'";
                    // The workbook row number is stored with each staged row; the same column name
                    // is later given to escribeErroresPorLinea together with ImpSal_Consumo, which
                    // is how generator messages are matched back to their rows.
                    Sentencia += ", @ImpSal_LineaExcel = " + linea.ToString();

                    if (ExecConResultadoStd())
                    {
                        excelFile.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                    }
                    else
                    {
                        //Si hubo algún error durante el proceso... termina el proceso devolviendo un mensaje y salvando
                        //el archivo de regreso para que el cliente vea los errores dentro de su EXCEL.
                        excelFile.SetCellValue(linea, columnaEcribirError, MensajeDeResultado);
                        // Unlike the first Excel method, this error log goes to
                        // carpetaGuardaArchivo.
                        excelFile.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());

                        generaResultado(1, "Error al procesar la linea " + linea + " del archivo '" + fileName.Trim() + "': " + MensajeDeResultado);
                        generaResultado(1, MensajeDeResultado);

                        // Undoes all rows staged so far in this run.
                        Rollback();
                        return false;
                    }
                }

                //::::: Ejecuta el generador de ordenes de salidas
                Sentencia = @"EXEC sp_MELVIFEN_GeneraImpSalida @ImpSal_Archivo = '" + EscapaSql(fileName.Trim()) + @"',@ID_PersonaUsuario = " + ID_PersonaUsuario;
                // Turns the staged rows of this file into orders in the same transaction.
                if (!ExecConResultadoStd())
                {
                    // On failure the order is rollback, then the per-row messages from
                    // escribeErroresPorLinea, then the generator message in row 1, then the save.
                    Rollback();
                    escribeErroresPorLinea("ImpSal_LineaExcel", "ImpSal_Consumo", excelFile);
                    excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                    excelFile.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                    return false;
                }

                // Commit happens before the per-row messages and the log save, so an error while
                // writing the log can no longer undo the import.
                Commit();
                escribeErroresPorLinea("ImpSal_LineaExcel", "ImpSal_Consumo", excelFile);
                // The generator's message goes into row 1 of the saved log copy.
                excelFile.SetCellValue(1, columnaEcribirError, MensajeDeResultado);
                excelFile.Save(carpetaGuardaArchivo + "log_" + fileName.Trim());
                return true;
            }
            else
            {
                // Reports the missing upload; nothing was started on this path.
                generaResultado(1, "No hay ningún archivo para procesar.");
                return false;
            }
        }
        //FIN CLIENTE PRIRORIX
        
        //INICIO CLIENTE SYNONIX
        //Evento SYNONIX            
        public bool OrdenSalidaSYNONIX(string Server_MapPath, string IDPersona, AsyncFileUpload fuLEnt, Page oPagina, string Entidad, int id_entidad, string almacen, string servidorpro, string fechaCorte)
        {
            // The parsed fields are declared outside the line loop, so a line shorter than 160
            // characters is still sent below with the values left by the previous line, or empty
            // strings on the first line.
            string strFecha = string.Empty;
            string strIdKit = string.Empty;
            string strDescripKit = string.Empty;
            string strComponente = string.Empty;
            string strDescripcion = string.Empty;
            string strReferenciaK = string.Empty;
            string strTotalKit = string.Empty;
            string strUnidadComponent = string.Empty;
            string strPeso_tarifa_componen = string.Empty;
            string strPeso_tarifa_Kit = string.Empty;
            string strCod_ModalidadC = string.Empty;           
            // Reused for the result of each staging and generator call.
            DataSet ds = new System.Data.DataSet();
            // Uploads are saved straight into this fixed folder under their own names.
            string pathFile = "c:\\tmp\\";
            // Stays 0 while every line succeeds; any short line, failed staging call or empty
            // result sets it to 1, which later skips order generation.
            int blnError = 0;
            // The connection string comes from the server and entity arguments rather than the
            // base-class database name.
            str_cnx = DataAccess.CadenaConeccion(servidorpro.Trim(), Entidad.Trim());
            // Opened, together with its transaction, before HasFile is checked, so the no-file
            // branch at the end must still roll back and close them.
            System.Data.IDbConnection oConection = new SqlConnection(str_cnx);
            oConection.Open();
            System.Data.IDbTransaction oTrans = oConection.BeginTransaction();
            if (fuLEnt.HasFile)
            {
                fileName = Path.GetFileName(fuLEnt.FileName);
                pathFile += fileName;
                // The file must be on disk before the check below because ReadFromTxtFile reads it
                // from this path.
                fuLEnt.SaveAs(pathFile);
                //VERIFICA QUE EL ARCHIVO NO HAYA SIDO PROCESADO ANTES
                oData.Sentencia = "select * from melvifen_importacionSal where ImpSal_ArchivoExcel='" + EscapaSql(fileName.ToString().Trim()) + "'";
                // Runs inside the new transaction, so it uses the same connection as every later
                // call.
                DataSet ds1 = oData.GetData(oConection, oTrans);
                // A duplicate is logged to the text log, the transaction rolled back, the
                // connection closed and false returned before any line is read.
                if (ds1.Tables[0].Rows.Count>0)
                {
                    InsertarComentario(fileName, "Anteriormente ya fue procesado este archivo");
                    oTrans.Rollback();
                    oConection.Close();
                    return false;
                }

                // ReadFromTxtFile returns null when the file can't be read, in which case no line
                // is processed.
                string[] lineas = ReadFromTxtFile(pathFile);
                
                if (lineas != null)
                {                       
                    try
                    {
                        // The raw file contents and a separator go into the log before any of the
                        // per-line messages appended below.
                        CrearLog(fileName, lineas);
                        // Starts at 0 and is incremented before each staging call, so the first
                        // line is sent as 1.
                        int linea = 0;
                        foreach (string line in lineas)
                        {
                            // The fixed-width record needs 160 characters, because its last field
                            // starts at 154 and is 6 long.
                            if (line.Length >= 160)
                            { 
                            // Each field starts where the previous one ended: 0+10=10, 10+9=19,
                            // 19+50=69, 69+9=78, 78+6=84, 84+6=90, 90+9=99, 99+50=149, 149+2=151,
                            // 151+3=154.
                            strFecha = line.Substring(0, 10);
                            strIdKit = line.Substring(10, 9);
                            strDescripKit = line.Substring(19, 50);
                            strReferenciaK = line.Substring(69, 9);
                            strTotalKit = line.Substring(78, 6);
                            strPeso_tarifa_Kit = line.Substring(84, 6);
                            strComponente = line.Substring(90, 9);
                            strDescripcion = line.Substring(99, 50);
                            strCod_ModalidadC = line.Substring(149, 2);
                            strUnidadComponent = line.Substring(151, 3);
                            strPeso_tarifa_componen = line.Substring(154, 6);



                            // Round-tripping through Convert.ToInt32 drops leading zeros, turning
                            // "000012" into "12"; a field of only spaces or letters throws, and
                            // the catch below then rolls back the whole file.
                            strTotalKit = Convert.ToInt32(strTotalKit).ToString();
                            strPeso_tarifa_Kit = Convert.ToInt32(strPeso_tarifa_Kit).ToString();
                            strUnidadComponent = Convert.ToInt32(strUnidadComponent).ToString();
                            strPeso_tarifa_componen = Convert.ToInt32(strPeso_tarifa_componen).ToString();
                            }
                            else
                            {
                                // A short line is logged and flags the file, but processing
                                // continues and the line is still sent to the staging procedure.
                                InsertarComentario(fileName, "Error: El registro no contiene todos los caracteres necesarios");
                                blnError = 1;
                            }
                         
                             
                            
                            linea++;
                            // Kit-level text fields are trimmed before sending, while the
                            // component reference, description and modality code keep their
                            // padding; the four numeric fields are sent as the converted integer
                            // strings.
                            oData.Sentencia = "Execute sp_MELVIFEN_ImpSal @id_personaUsuario = '" + EscapaSql(IDPersona.ToString()) + "', @ImpSal_LineaExcel = " + linea.ToString() + ", @ImpSal_ArchivoExcel = '" + EscapaSql(fileName.Trim()) + "', @ImpSal_FechaPedido = '" + EscapaSql(strFecha.Trim()) + "'" +
                            ", @ImpSal_IdKit = '" + EscapaSql(strIdKit.Trim()) + "', @ImpSal_DescripcionKit = '" + EscapaSql(strDescripKit.Trim()) + "', @ImpSal_ReferenciaKit = '" + EscapaSql(strReferenciaK.Trim()) + "', @ImpSal_TotalKits = '" + strTotalKit.Trim() + "', @ImpSal_PesoTarifaKit = '" + strPeso_tarifa_Kit.Trim() + "'" +
                            ", @ImpSal_ReferenciaComponente = '" + EscapaSql(strComponente) + "', @ImpSal_DescripcionComponente = '" + EscapaSql(strDescripcion) + "', @ImpSal_CodigoModalidad = '" + EscapaSql(strCod_ModalidadC) + "', @ImpSal_UnidadesComponente = '" + strUnidadComponent + "', @ImpSal_PesoTarifaComponente = '" + strPeso_tarifa_componen + "'";

                            // The result set of the staging procedure decides whether this line
                            // counts as processed.
                            ds = oData.GetData(oConection, oTrans);

                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // Only the first row's error column is read; "0" means success,
                                // any other value flags the file, and the loop goes on so every
                                // line gets a log entry.
                                if (ds.Tables[0].Rows[0]["error"].ToString() == "0")
                                {
                                    InsertarComentario(fileName, "Datos Procesados");
                                }
                                else {
                                    InsertarComentario(fileName, "No se Procesaron los Datos");
                                    blnError = 1;
                                }
                            }
                            else
                            {
                                InsertarComentario(fileName, "Error al procesar los datos");
                                blnError = 1;
                            }

                        }

                        // Orders are generated only when no line was flagged; otherwise everything
                        // staged is rolled back.
                        if (blnError == 0)
                        {
                            // The generator is called with positional arguments, person id first
                            // and file name second.
                            oData.Sentencia = "execute sp_MELVIFEN_GeneraImpSalida '" + EscapaSql(IDPersona.ToString()) + "','" + EscapaSql(fileName.ToString().Trim()) + "'";
                            ds = oData.GetData(oConection, oTrans);

                            // An empty result from the generator is treated as failure and rolls
                            // back.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                // Staged rows of this file with a non-null ImpSal_Consumo value
                                // are the generator's per-line errors; each one is logged and any
                                // of them cancels the whole file.
                                oData.Sentencia = "select ImpSal_Consumo,ImpSal_LineaExcel from MELVIFEN_ImportacionSal with(nolock)" +
                                    " where ImpSal_Consumo is not null and ImpSal_Archivo='" + EscapaSql(fileName.ToString().Trim()) + "'";
                                ds1 = oData.GetData(oConection, oTrans);

                                if (ds1.Tables[0].Rows.Count > 0)
                                {
                                    foreach(DataRow stroConsumo in ds1.Tables[0].Rows){
                                        InsertarComentario(fileName, "Error: " + stroConsumo["ImpSal_Consumo"].ToString().Trim());
                                    }
                                    // Rolled back before the final log line, so nothing from this
                                    // file is kept.
                                    oTrans.Rollback();
                                    oConection.Close();
                                    InsertarComentario(fileName, "No se Genero las Salidas");
                                }
                                else
                                { 
                                    InsertarComentario(fileName, "Se generaron las Salidas");
                                    // Commits only when the generator returned rows and none of
                                    // the staged rows carries an ImpSal_Consumo value.
                                    oTrans.Commit();
                                    oConection.Close();
                                }
                            }
                            else
                            {
                                InsertarComentario(fileName, "No se generaron las salidas");
                                oTrans.Rollback();
                                oConection.Close();
                            }
                        }
                        else {
                            InsertarComentario(fileName, "No se Realizaron la salidas");
                            oTrans.Rollback();
                            oConection.Close();
                        }

                      }
                    catch (Exception ex) {

                        // Any exception, including a failed number conversion, is logged with its
                        // full text before rolling back.
                        InsertarComentario(fileName, "Error: " + ex.ToString());

                        oTrans.Rollback();
                        oConection.Close();
                        return false;
                    }
                }

                // Reached whether or not orders were generated; the actual outcome is recorded in
                // the log file, not in the return value.
                return true;
                }
            else
            {
                // No file was uploaded, so the transaction opened above is rolled back and the
                // connection closed.
                oTrans.Rollback();
                oConection.Close();
                return false;
            }
        }
        //FIN CLIENTE SYNONIX

        private static string EscapaSql(string valor)
        {
            // Doubles each single quote so the value can sit inside a T-SQL string literal,
            // turning "O'Hara" into "O''Hara"; null stays null.
            return valor == null ? null : valor.Replace("'", "''");
        }

        #region Metodos Archivo txt
        /// <summary>
        /// File.ReadAllLines returns every line without its line terminator; on any exception the
        /// message is captured but not used, and null is returned.
        /// </summary>
        private string[] ReadFromTxtFile(String path)
        {
            string[] fileRead = null;

            try
            {
                fileRead = System.IO.File.ReadAllLines(path);
                return fileRead;
            }
            catch (Exception ex)
            {

                string mgs = ex.Message;
            }


            return fileRead;
        }
        /// <summary>
        /// Appends to c:\tmp\log_ plus the file name, the same file InsertarComentario writes, so
        /// one log holds the raw contents, a separator and then the messages.
        /// </summary>
        private void CrearLog(string filename, string[] lineas)
        {
            String str = "C:\\tmp\\log_" + filename;
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(str, true))
            {
                foreach (var line in lineas)
                    writer.WriteLine(line);
                // WriteLine of Environment.NewLine writes two line breaks, so the separator is
                // framed by blank lines.
                writer.WriteLine(System.Environment.NewLine);
                writer.WriteLine("===========================================================================================================================================");
                writer.WriteLine(System.Environment.NewLine);
            }
        }
        /// <summary>
        /// Appends one message line per call, opening and closing the log file each time so earlier
        /// lines are kept even if the import later throws.
        /// </summary>
        private void InsertarComentario(String filename, String comentario)
        {
            string[] comentarios = { comentario };
            String str = "C:\\tmp\\log_" + filename;
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(str, true))
            {
                foreach (var line in comentarios)
                    writer.WriteLine(line);
            }
        }
        #endregion Metodos Archivo txt
    }
}
