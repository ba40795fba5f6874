/*
 * Imports a fixed-width text file into the database one row at a time through a stored procedure.
 * Importar checks that the file exists, records its file name, and picks a branch by the inherited
 * BaseDeDatos value. The branch first asks the database whether that file name was processed
 * before, and only if not reads the file. The ImpEpl_ properties act as shared state across lines:
 * type 30 and 40 lines fill them, and each type 70 line saves one row with whatever they hold at
 * that point.
 */
using System;
using System.IO;

public class clsFHL_Imp_EPL:clsFHL_ClaseBase
{
    #region Propiedades
    public int ID_PersonaUsuario { set; get; }
    public string FullPath { set; get; }

    public string ImpEpl_LINE_ITEM { set; get; }
    public string ImpEpl_PO { set; get; }
    public string ImpEpl_PO_LINE { set; get; }
    public string ImpEpl_SKU { set; get; }
    public string ImpEpl_BOOKING { set; get; }
    public string ImpEpl_PLANT { set; get; }
    public string ImpEpl_SHIP_TO { set; get; }
    public string ImpEpl_PCS { set; get; }
    public string ImpEpl_UCC { set; get; }
    public string ImpEpl_NombreArchivo { set; get; }
    public string ImpEpl_ArchivoCSV { set; get; }
    #endregion

    #region Constructors
        public clsFHL_Imp_EPL()
        { }

        /// <summary>
        /// Importar reads the file at FullPath, so this constructor or the setter must provide it
        /// first.
        /// </summary>
        public clsFHL_Imp_EPL(string InitialFullPath)
        {
            FullPath = InitialFullPath;
        }
    #endregion

        /// <summary>
        /// Returns false for a missing file, an unsupported database or a failed import; only the
        /// branch result can make it true.
        /// </summary>
        public bool Importar()
        {
            bool res = false;

            if (!File.Exists(FullPath)) {
                generaResultado(1, "No existe el archivo especificado.");
                return res;
            }

            // The name without directory is used both for the duplicate check and as a column on
            // every saved row.
            ImpEpl_NombreArchivo = System.IO.Path.GetFileName(FullPath);

                switch(BaseDeDatos){
                    case "FH_IXROVEL":
                        res = FH_IXROVEL_Importar_EPL();
                        break;
                    default:
                        generaResultado(1, "La base de datos indicada no tiene un proceso de importación de EPL.");
                        return false;
                }

            return res;
        }

        #region IXROVEL

            private bool FH_IXROVEL_Importar_EPL()
            {
                bool res = false;

                // When the check reports the file as already processed, the file is never opened
                // and false is returned.
                if(archivoProcesadoAnteriormente()){
                    res = false;
                }else{
                    res = recorreImporta();
                }
                return res;
            }
            
            //Recibe el archivo epl, lo lee y hace un insert a la tabla temporal
            private bool recorreImporta(){
                int lineNumber = 0;
                string line;

                System.IO.StreamReader file =
                   new System.IO.StreamReader(FullPath);

                while ((line = file.ReadLine()) != null)
                {
                    lineNumber += 1;     

                    ImpEpl_LINE_ITEM  = getLINE_ITEM(line);

                    // Lines whose two-character prefix is not 30, 40 or 70 are skipped and leave
                    // every field unchanged.
                    switch (ImpEpl_LINE_ITEM)
                    {
                        case "30":
                           
                            // Substring needs at least 12 characters here or it throws.
                            ImpEpl_PO = obtenerCadena(line, 2, 10);
                            // Clearing the line fields stops a new PO from inheriting values from
                            // the previous PO's lines.
                            ImpEpl_PO_LINE = "";
                            ImpEpl_SKU = "";
                            ImpEpl_BOOKING = "";
                            ImpEpl_PLANT = "";
                            ImpEpl_SHIP_TO = "";
                            ImpEpl_PCS = "";
                            ImpEpl_UCC = "";
                       
                            break;

                        case "40":
                            
                            // Padding lets a line with missing trailing text still reach the last
                            // field, since 177 + 6 = 183; padded positions come back as spaces,
                            // which the save step turns into NULL.
                            line = line.PadRight(183);
                            ImpEpl_PO_LINE  = obtenerCadena(line , 2 , 5);
                            ImpEpl_SKU = obtenerCadena(line , 7 , 10);
                            ImpEpl_BOOKING = obtenerCadena(line , 177 , 6);
                            ImpEpl_PLANT = obtenerCadena(line , 50 , 6);
                            ImpEpl_SHIP_TO = obtenerCadena(line , 173 , 4);
                            ImpEpl_PCS = obtenerCadena(line , 56 , 9);
                            // UCC is cleared so it is filled only by the 70 lines that follow this
                            // 40 line.
                            ImpEpl_UCC = ""; 

                            break;
                        case "70":
                            
                            // Needs at least 28 characters. Several 70 lines under one 40 line
                            // save several rows with the same PO and line fields but different UCC
                            // values.
                            ImpEpl_UCC  = obtenerCadena(line , 8 , 20);
                            if( !guardaEnBaseDeDatos() ){
                                // Stops at the first failed save, but rows saved earlier stay in
                                // the database.
                                file.Close();
                                return false;
                            }

                            break;
                    }
                }

                
                file.Close();
                
                return true;
            }

            private bool guardaEnBaseDeDatos(){
                // Each value is trimmed, its single quotes are doubled and it is wrapped in
                // quotes, so "O'NEIL " becomes 'O''NEIL'. A null or blank value is sent as NULL.
                // ImpEpl_ArchivoCSV is never assigned in this class, so it is NULL unless a caller
                // sets it.
                Sentencia = "EXEC sp_FHL_Importacion_EPL @ID_Importacion_EPL = NULL" +
                            ",@ID_PersonaUsuario = "+ ID_PersonaUsuario.ToString() +
                            ",@ImpEpl_NombreArchivo = " + ((ImpEpl_NombreArchivo != null && ImpEpl_NombreArchivo.Trim().Length > 0) ? "'" + ImpEpl_NombreArchivo.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_LINE_ITEM = " + ((ImpEpl_LINE_ITEM != null && ImpEpl_LINE_ITEM.Trim().Length > 0) ? "'" + ImpEpl_LINE_ITEM.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_PO = " + ((ImpEpl_PO != null && ImpEpl_PO.Trim().Length > 0) ? "'" + ImpEpl_PO.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_PO_LINE = " + ((ImpEpl_PO_LINE != null && ImpEpl_PO_LINE.Trim().Length > 0) ? "'" + ImpEpl_PO_LINE.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_SKU = " + ((ImpEpl_SKU != null && ImpEpl_SKU.Trim().Length > 0) ? "'" + ImpEpl_SKU.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_BOOKING = " + ((ImpEpl_BOOKING != null && ImpEpl_BOOKING.Trim().Length > 0) ? "'" + ImpEpl_BOOKING.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_PLANT = " + ((ImpEpl_PLANT != null && ImpEpl_PLANT.Trim().Length > 0) ? "'" + ImpEpl_PLANT.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_SHIP_TO = " + ((ImpEpl_SHIP_TO != null && ImpEpl_SHIP_TO.Trim().Length > 0) ? "'" + ImpEpl_SHIP_TO.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_PCS = " + ((ImpEpl_PCS != null && ImpEpl_PCS.Trim().Length > 0) ? "'" + ImpEpl_PCS.Trim().Replace("'", "''") + "'" : "NULL") +
                            ",@ImpEpl_UCC = " + ((ImpEpl_UCC != null && ImpEpl_UCC.Trim().Length > 0) ? "'" + ImpEpl_UCC.Trim().Replace("'", "''") + "'" : "NULL") + 
                            ",@ImpEpl_ArchivoCSV=" + ((ImpEpl_ArchivoCSV != null && ImpEpl_ArchivoCSV.Trim().Length > 0) ? "'" + ImpEpl_ArchivoCSV.Trim().Replace("'", "''") + "'" : "NULL") ;
               
                return ExecConResultadoStd();
            }
            private string obtenerCadena(string line, int startIndex, int length)
            {
                return line.Substring(startIndex, length);
            }
            /// <summary>
            /// Returns the first two characters. A line shorter than two characters is returned
            /// whole, so a lone "3" never matches a case.
            /// </summary>
            private string getLINE_ITEM(string line){
                if( line != null && line.Length >= 2){
                    return obtenerCadena(line,0,2);
                }else if(line != null){
                    return line;
                }else{
                    return "";   
                }
            }

            private bool archivoProcesadoAnteriormente()
            {
                 Sentencia = "sp_FHL_Importacion_EPL_ArchivoProcesado @ImpEpl_NombreArchivo = " + ((ImpEpl_NombreArchivo != null && ImpEpl_NombreArchivo.Trim().Length > 0) ? "'" + ImpEpl_NombreArchivo.Trim().Replace("'", "''") + "'" : "NULL");
                // The inherited call's result is negated, so a false result from the check
                // procedure means the file counts as processed.
                return !ExecConResultadoStd();
        
            }          
        #endregion
}
