/*
 * Loads, checks, stores and writes out a 945 warehouse shipping advice as X12-style text segments.
 * Edi_945_CargaDesdeIncidencia fills the segment objects from a five-table stored-procedure
 * result. Valido checks them and collects error messages. Edi_945_Guarda inserts the header,
 * addresses, dates and line items in one transaction, then stamps the new database ID into the
 * control numbers, and generaTxt writes ToString's text to a file. Every nested segment shares the
 * Segmento base, whose _ToString buffer holds error text after a failed Valido or rendered segment
 * text after a successful one. Edi_945_GeneraDesdeManifiesto runs load, save and write for each
 * order of a manifest; the save must come before the write because the file name and control
 * numbers use the ID it assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.IO;

/// <summary>
/// Each database step follows the same pattern: assign Sentencia, call ExecConResultadoStd or
/// GeneraSet, then read Resultado. Failures are reported through generaResultado, with code 1 for
/// errors and 0 for success.
/// </summary>
public class clsMELVIFEN_EDI_Writer : clsFHL_ClaseBase
{
    /// <summary>
    /// The numeric values are cast to int and given a leading zero when written, so 0 becomes "00"
    /// and 3 becomes "03" in both the segment text and the stored ISA01.
    /// </summary>
    public enum Isa01 { 
        ISA01_00_No_Authorization_Information_Present = 0,
        ISA01_03_Additional_Data_Identification = 3
    }

    /// <summary>
    /// The numeric value is written as the ST01 element, for example 945. Only the 945 member makes
    /// Valido run the full body checks in valida945.
    /// </summary>
    public enum St01
    {
        ST01_940_Warehouse_Shipping_Order = 940,
        ST01_945_Warehouse_Shipping_Advice = 945
    }

    #region Propiedades

    /// <summary>
    /// The segment fields are public and are filled either by the carga methods or directly by a
    /// caller. Valido always requires ISA and GS; the remaining segments are required only when
    /// ST01 is the 945 member.
    /// </summary>
    public clsMELVIFEN_EDI_Writer.Isa ISA;
    public clsMELVIFEN_EDI_Writer.St ST;
    public clsMELVIFEN_EDI_Writer.Gs GS;
    public clsMELVIFEN_EDI_Writer.w06 W06;
    /// <summary>
    /// Each entry renders as an N1, N3 and N4 line. A 945 needs at least one entry.
    /// </summary>
    public clsMELVIFEN_EDI_Writer.LOOP0100[] Direcciones;
    /// <summary>
    /// This is the header-level N9, and it is optional. ToString writes it only when it is present
    /// and valid, while Valido rejects it if it is present but invalid.
    /// </summary>
    public clsMELVIFEN_EDI_Writer.n9 N9;
    /// <summary>
    /// Each entry renders as one G62 line. A 945 needs at least one entry.
    /// </summary>
    public clsMELVIFEN_EDI_Writer.g62[] Fechas;
    public clsMELVIFEN_EDI_Writer.w10 W10;
    public clsMELVIFEN_EDI_Writer.w27 W27;
    public clsMELVIFEN_EDI_Writer.w28 W28;
    /// <summary>
    /// Each entry renders as an LX, W12 and N9 group. A 945 needs at least one entry.
    /// </summary>
    public clsMELVIFEN_EDI_Writer.LOOP0310[] Partidas;
    public clsMELVIFEN_EDI_Writer.w03 W03;
    public clsMELVIFEN_EDI_Writer.Se SE;
    public clsMELVIFEN_EDI_Writer.Ge GE;
    public clsMELVIFEN_EDI_Writer.Iea IEA;
    /// <summary>
    /// Valido clears this buffer and appends "|"-terminated error messages. When validation
    /// succeeds, ToString appends the segment text instead. The same field therefore carries either
    /// the error report or the finished document.
    /// </summary>
    private string _ToString;

    #endregion

    /// <summary>
    /// Every segment ends with "~" followed by CRLF. Segmentos splits on this exact string, so
    /// changing it also changes the SE01 segment count.
    /// </summary>
    public static string endOfLine = "~\r\n";

    #region Encapsulados para pruebas

    public string ID_Incidencia { get; set; } //Orden de Salida / Manifiesto
    /// <summary>
    /// Only Edi_945_GeneraDesdeManifiesto reads this value, and it must be non-blank there.
    /// </summary>
    public string ID_IncidenciaManifiesto { get; set; }
    public int ID_PersonaUsuario { get; set; }
    /// <summary>
    /// Zero or a negative value is sent as NULL to the header procedure. After a successful
    /// Edi_945_Guarda it holds the returned ID, which becomes the control numbers and part of the
    /// file name.
    /// </summary>
    public int ID_Edi_945 { get; set; }
    
    #endregion

    #region Funciones

    #region Guardar

    /// <summary>
    /// Saves and commits, which also closes the ticket afterwards.
    /// </summary>
    public bool Edi_945_Guarda()
    {
        return Edi_945_Guarda(true);
    }

    /// <summary>
    /// Validates first and opens a transaction. It then inserts the header, reads back its ID, and
    /// inserts addresses, dates and line items under that ID. Finally it commits, or it rolls back
    /// when CommitTran is false. Any failed step rolls back everything inserted so far.
    /// </summary>
    public bool Edi_945_Guarda(bool CommitTran)
    {
        // While validation fails, ToString returns the messages Valido collected rather than
        // segment text, so the result message lists every problem at once.
        if (!Valido())
        {
            generaResultado(1, ToString());
            return false;
        }

        // From here on, every exit path must call Commit or Rollback to close this transaction.
        BeginTransaction();
        #region Guarda Cabecera general

        // A text element becomes NULL when it is null or empty. Otherwise it is quoted with its
        // single quotes doubled, so A'B becomes 'A''B'. ISA and GS text is also trimmed, which
        // removes the padding Isa.Valido adds; ST02, W06, N9, W27, W28, W10 and W03 text is not
        // trimmed. Dates are sent as yyyyMMdd and times as HHmm, with MinValue sent as NULL.
        // Integer and float elements are written unquoted, zero included.
        Sentencia = "EXEC sp_MELVIFEN_Edi_945 " +
            "@ID_Edi_945 = " + (ID_Edi_945 <= 0 ? "NULL" : ID_Edi_945.ToString()) +
            ",@ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@Edi_945_ISA01 = '0" + ((int)ISA.ISA01).ToString() + "'" +
            ",@Edi_945_ISA02 = " + ((ISA.ISA02 == null || ISA.ISA02.Length == 0) ? "NULL" : "'" + ISA.ISA02.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA03 = " + ((ISA.ISA03 == null || ISA.ISA03.Length == 0) ? "NULL" : "'" + ISA.ISA03.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA04 = " + ((ISA.ISA04 == null || ISA.ISA04.Length == 0) ? "NULL" : "'" + ISA.ISA04.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA05 = " + ((ISA.ISA05 == null || ISA.ISA05.Length == 0) ? "NULL" : "'" + ISA.ISA05.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA06 = " + ((ISA.ISA06 == null || ISA.ISA06.Length == 0) ? "NULL" : "'" + ISA.ISA06.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA07 = " + ((ISA.ISA07 == null || ISA.ISA07.Length == 0) ? "NULL" : "'" + ISA.ISA07.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA08 = " + ((ISA.ISA08 == null || ISA.ISA08.Length == 0) ? "NULL" : "'" + ISA.ISA08.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA09 = " + (ISA.ISA09 == DateTime.MinValue ? "NULL" : "'" + ISA.ISA09.ToString("yyyyMMdd") + "'") +
            ",@Edi_945_ISA10 = " + (ISA.ISA10 == DateTime.MinValue ? "NULL" : "'" + ISA.ISA10.ToString("HHmm") + "'") +
            ",@Edi_945_ISA11 = " + ((ISA.ISA11 == null || ISA.ISA11.Length == 0) ? "NULL" : "'" + ISA.ISA11.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA12 = " + ((ISA.ISA12 == null || ISA.ISA12.Length == 0) ? "NULL" : "'" + ISA.ISA12.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA13 = '" + ISA.ISA13.ToString() + "'" +
            ",@Edi_945_ISA14 = " + ((ISA.ISA14 == null || ISA.ISA14.Length == 0) ? "NULL" : "'" + ISA.ISA14.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA15 = " + ((ISA.ISA15 == null || ISA.ISA15.Length == 0) ? "NULL" : "'" + ISA.ISA15.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ISA16 = " + ((ISA.ISA16 == null || ISA.ISA16.Length == 0) ? "NULL" : "'" + ISA.ISA16.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_GS01 = " + ((GS.GS01 == null || GS.GS01.Length == 0) ? "NULL" : "'" + GS.GS01.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_GS02 = " + ((GS.GS02 == null || GS.GS02.Length == 0) ? "NULL" : "'" + GS.GS02.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_GS03 = " + ((GS.GS03 == null || GS.GS03.Length == 0) ? "NULL" : "'" + GS.GS03.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_GS04 = " + (GS.GS04 == DateTime.MinValue ? "NULL" : "'" + GS.GS04.ToString("yyyyMMdd") + "'") +
            ",@Edi_945_GS05 = " + (GS.GS05 == DateTime.MinValue ? "NULL" : "'" + GS.GS05.ToString("HHmm") + "'") +
            ",@Edi_945_GS06 = " + GS.GS06.ToString() +
            ",@Edi_945_GS07 = " + ((GS.GS07 == null || GS.GS07.Length == 0) ? "NULL" : "'" + GS.GS07.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_GS08 = " + ((GS.GS08 == null || GS.GS08.Length == 0) ? "NULL" : "'" + GS.GS08.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_ST01 = '" + ((int)ST.ST01).ToString() + "'" +
            ",@Edi_945_ST02 = " + ((ST.ST02 == null || ST.ST02.Length == 0) ? "NULL" : "'" + ST.ST02.Replace("'", "''") +"'") +
            ",@Edi_945_W0601 = " + ((W06.W0601 == null || W06.W0601.Length == 0) ? "NULL" : "'" + W06.W0601.Replace("'", "''") +"'") +
            ",@Edi_945_W0602 = " + ((W06.W0602 == null || W06.W0602.Length == 0) ? "NULL" : "'" + W06.W0602.Replace("'", "''") +"'") +
            ",@Edi_945_W0603 = " + (W06.W0603 == DateTime.MinValue ? "NULL" : "'" + W06.W0603.ToString("yyyyMMdd") + "'") +
            ",@Edi_945_W0604 = " + ((W06.W0604 == null || W06.W0604.Length == 0) ? "NULL" : "'" + W06.W0604.Replace("'", "''") +"'") +
            ",@Edi_945_W0605 = " + ((W06.W0605 == null || W06.W0605.Length == 0) ? "NULL" : "'" + W06.W0605.Replace("'", "''") +"'") +
            ",@Edi_945_W0606 = " + ((W06.W0606 == null || W06.W0606.Length == 0) ? "NULL" : "'" + W06.W0606.Replace("'", "''") +"'") +
            ",@Edi_945_N901 = " + ((N9.N901 == null || N9.N901.Length == 0) ? "NULL" : "'" + N9.N901.Replace("'", "''") +"'") +
            ",@Edi_945_N902 = " + ((N9.N902 == null || N9.N902.Length == 0) ? "NULL" : "'" + N9.N902.Replace("'", "''") +"'") +
            ",@Edi_945_W2701 = " + ((W27.W2701 == null || W27.W2701.Length == 0) ? "NULL" : "'" + W27.W2701.Replace("'", "''") +"'") +
            ",@Edi_945_W2702 = " + ((W27.W2702 == null || W27.W2702.Length == 0) ? "NULL" : "'" + W27.W2702.Replace("'", "''") +"'") +
            ",@Edi_945_W2703 = " + ((W27.W2703 == null || W27.W2703.Length == 0) ? "NULL" : "'" + W27.W2703.Replace("'", "''") +"'") +
            ",@Edi_945_W2704 = " + ((W27.W2704 == null || W27.W2704.Length == 0) ? "NULL" : "'" + W27.W2704.Replace("'", "''") +"'") +
            ",@Edi_945_W2801 = " + ((W28.W2801 == null || W28.W2801.Length == 0) ? "NULL" : "'" + W28.W2801.Replace("'", "''") +"'") +
            ",@Edi_945_W2802 = " + ((W28.W2802 == null || W28.W2802.Length == 0) ? "NULL" : "'" + W28.W2802.Replace("'", "''") +"'") +
            ",@Edi_945_W2803 = " + ((W28.W2803 == null || W28.W2803.Length == 0) ? "NULL" : "'" + W28.W2803.Replace("'", "''") +"'") +
            ",@Edi_945_W2804 = " + ((W28.W2804 == null || W28.W2804.Length == 0) ? "NULL" : "'" + W28.W2804.Replace("'", "''") +"'") +
            ",@Edi_945_W2805 = " + ((W28.W2805 == null || W28.W2805.Length == 0) ? "NULL" : "'" + W28.W2805.Replace("'", "''") +"'") +
            ",@Edi_945_W2806 = " + ((W28.W2806 == null || W28.W2806.Length == 0) ? "NULL" : "'" + W28.W2806.Replace("'", "''") +"'") +
            ",@Edi_945_W2807 = " + ((W28.W2807 == null || W28.W2807.Length == 0) ? "NULL" : "'" + W28.W2807.Replace("'", "''") +"'") +
            ",@Edi_945_W2808 = " + ((W28.W2808 == null || W28.W2808.Length == 0) ? "NULL" : "'" + W28.W2808.Replace("'", "''") +"'") +
            ",@Edi_945_W1001 = " + ((W10.W1001 == null || W10.W1001.Length == 0) ? "NULL" : "'" + W10.W1001.Replace("'", "''") +"'") +
            ",@Edi_945_W1002 = " + (W10.W1002.ToString()) +
            ",@Edi_945_W0301 = " + (W03.W0301.ToString()) +
            ",@Edi_945_W0302 = " + (W03.W0302.ToString()) +
            ",@Edi_945_W0303 = " + ((W03.W0303 == null || W03.W0303.Length == 0) ? "NULL" : "'" + W03.W0303.Replace("'", "''") + "'") +
            ",@Edi_945_SE01 = " + SE.SE01.ToString() +
            ",@Edi_945_SE02 = " + SE.SE02.ToString() +
            ",@Edi_945_GE01 = " + GE.GE01.ToString() +
            ",@Edi_945_GE02 = " + GE.GE02.ToString();

        #endregion

        // If the header insert fails, nothing else has been written yet; the rollback closes the
        // open transaction.
        if (!ExecConResultadoStd())
        {
            Rollback();
            return false;
        }

        // The new ID comes from the first row of the last result table, column ID_Edi_945.
        // int.Parse throws if that value is not numeric.
        ID_Edi_945 = int.Parse(Resultado.Tables[Resultado.Tables.Count-1].Rows[0]["ID_Edi_945"].ToString());
        // These control numbers are rewritten in memory after the insert, so later ToString and
        // generaTxt calls render them with the database ID. For example, ID 57 gives ISA13
        // 000000057, IEA02 000000057, GS06 57 and GE02 57. The header row itself was inserted with
        // the earlier values.
        ISA.ISA13 = ID_Edi_945;
        IEA.IEA02 = ID_Edi_945;
        // The only ST written gets control number 0001, and SE02 = 1 renders as 0001 to match it.
        ST.ST02 = "0001";
        SE.SE02 = 1;
        GS.GS06 = ID_Edi_945;
        GE.GE02 = ID_Edi_945;

        //Guarda direcciones
        if(!Direcciones_Guarda()) 
        {
            // Children are saved after the header because each insert passes the new ID_Edi_945. A
            // child failure also undoes the header insert.
            Rollback();
            return false;
        }

        //Guarda fechas
        if(!Fechas_Guarda()) 
        {
            Rollback();
            return false;
        }

        //Guarda partidas
        if(!Partidas_Guarda())
        {
            Rollback();
            return false;
        }

        // With CommitTran false, every insert runs and is then rolled back.
        // Edi_945_GeneraDesdeManifiesto uses this to prove each order can be saved before it
        // commits any of them. The ticket is closed only after a real commit.
        if (CommitTran)
        {
            Commit();
            cierraTicketEdi945();
        }
        else { Rollback(); }

        // The method returns true on the rolled-back path as well, so callers cannot tell a dry
        // run from a commit by the return value.
        return true;
    }

    /// <summary>
    /// Cierra el ticket de Tt_Mensaje_Incidencia al finalizar la generación de Edi-945.
    /// </summary>
    private void cierraTicketEdi945() 
    {
        // Any exception from the ticket-closing procedure is swallowed, so the already committed
        // save still reports success.
        try{
            Sentencia = "EXECUTE Sp_MELVIFEN_CierraTicket @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
            GeneraSet();
        }
        catch
        {
            //No requiere manejo de errores.
            //Si no se ejecuta es por que no cumplio las condiciones necesarias.
        }
    }

    /// <summary>
    /// Saves the dates in array order and stops at the first failure; Edi_945_Guarda then rolls
    /// back. For a 945, Valido has already required a non-empty Fechas.
    /// </summary>
    private bool Fechas_Guarda()
    {
        foreach (clsMELVIFEN_EDI_Writer.g62 f in Fechas)
        {
            if (!g62_Guarda(f)) 
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Inserts one G62 row under the current ID_Edi_945, ID_Incidencia and user.
    /// </summary>
    private bool g62_Guarda(clsMELVIFEN_EDI_Writer.g62 f) 
    {
        // Once validation has failed, f.ToString returns that date's error text, which becomes the
        // result message.
        if (!f.Valido())
        {
            generaResultado(1, f.ToString());
            return false;
        }

        // G6204 is sent as NULL when it is null or MinValue; otherwise only hours and minutes are
        // sent, so 14:07 becomes '1407'. ID_Edi_945_Fecha is sent as-is, and cargaFechas leaves it
        // at 0.
        Sentencia = "EXEC sp_MELVIFEN_Edi_945_Fecha " +
            "@ID_Edi_945_Fecha = " + f.ID_Edi_945_Fecha.ToString() +
            ",@ID_Edi_945 = " + ID_Edi_945.ToString() +
            ",@ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@Edi_945_Fecha_G6201 = " + ((f.G6201 == null || f.G6201.Length == 0) ? "NULL" : "'" + f.G6201.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Fecha_G6202 = " + (f.G6202 == DateTime.MinValue ? "NULL" : "'" + f.G6202.ToString("yyyyMMdd") + "'") +
            ",@Edi_945_Fecha_G6203 = " + ((f.G6203 == null || f.G6203.Length == 0) ? "NULL" : "'" + f.G6203.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Fecha_G6204 = " + ( f.G6204==null ? "NULL" : (f.G6204 == DateTime.MinValue ? "NULL" : "'" + f.G6204.Value.ToString("HHmm") + "'"));

        if (!ExecConResultadoStd())
        { 
            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves the addresses in array order and stops at the first failure. The caller rolls back the
    /// whole transaction.
    /// </summary>
    private bool Direcciones_Guarda()
    {
        foreach (clsMELVIFEN_EDI_Writer.LOOP0100 d in Direcciones)
        {
            if (!LOOP0100_Guarda(d))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Flattens one address group (N1, N3, N4) into a single procedure call. d.Valido has already
    /// confirmed all three sub-segments are non-null before they are dereferenced below.
    /// </summary>
    private bool LOOP0100_Guarda(clsMELVIFEN_EDI_Writer.LOOP0100 d)
    {
        if (!d.Valido())
        {
            generaResultado(1, d.ToString());
            return false;
        }

        // Each address element follows the same rule as the header: NULL when empty, otherwise
        // trimmed and quote-escaped. ID_Edi_945_Direccion is sent as-is, and cargaDirecciones
        // leaves it at 0.
        Sentencia = "EXEC sp_MELVIFEN_Edi_945_Direccion " +
            "@ID_Edi_945_Direccion = " + d.ID_Edi_945_Direccion.ToString() +
            ",@ID_Edi_945 = " + ID_Edi_945.ToString() +
            ",@ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@Edi_945_Direccion_N101 = " + ((d.N1.N101 == null || d.N1.N101.Length == 0) ? "NULL" : "'" + d.N1.N101.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N102 = " + ((d.N1.N102 == null || d.N1.N102.Length == 0) ? "NULL" : "'" + d.N1.N102.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N103 = " + ((d.N1.N103 == null || d.N1.N103.Length == 0) ? "NULL" : "'" + d.N1.N103.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N104 = " + ((d.N1.N104 == null || d.N1.N104.Length == 0) ? "NULL" : "'" + d.N1.N104.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N301 = " + ((d.N3.N301 == null || d.N3.N301.Length == 0) ? "NULL" : "'" + d.N3.N301.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N401 = " + ((d.N4.N401 == null || d.N4.N401.Length == 0) ? "NULL" : "'" + d.N4.N401.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N402 = " + ((d.N4.N402 == null || d.N4.N402.Length == 0) ? "NULL" : "'" + d.N4.N402.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N403 = " + ((d.N4.N403 == null || d.N4.N403.Length == 0) ? "NULL" : "'" + d.N4.N403.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Direccion_N404 = " + ((d.N4.N404 == null || d.N4.N404.Length == 0) ? "NULL" : "'" + d.N4.N404.Trim().Replace("'", "''") + "'");

        if (!ExecConResultadoStd())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves the line items in array order and stops at the first failure. Edi_945_Guarda then
    /// rolls back every insert of this document.
    /// </summary>
    private bool Partidas_Guarda()
    {
        foreach (clsMELVIFEN_EDI_Writer.LOOP0310 p in Partidas)
        {
            if (!LOOP0310_Guarda(p))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Inserts one LX/W12/N9 group as a single detail row tied to the current ID_Edi_945.
    /// </summary>
    private bool LOOP0310_Guarda(clsMELVIFEN_EDI_Writer.LOOP0310 p) 
    {
        if (!p.Valido()) 
        {
            generaResultado(1, p.ToString());
            return false;
        }

        // LX01, W1202 to W1204 and W1210 are written as bare numbers. Every other element is NULL
        // when empty. W1209, W1213 to W1216, W1219 and W1220 are never set by cargaDetalles, so
        // they arrive as NULL unless a caller fills them.
        Sentencia = "EXEC sp_MELVIFEN_Edi_945_Detalle " +
            "@ID_Edi_945_Detalle = " + p.ID_Edi_945_Detalle.ToString() +
            ",@ID_Edi_945 = " + ID_Edi_945.ToString() +
            ",@ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'") +
            ",@ID_PersonaUsuario = " + (ID_PersonaUsuario <= 0 ? "NULL" : ID_PersonaUsuario.ToString()) +
            ",@Edi_945_Detalle_LX01 = " + p.LX.LX01.ToString() +
            ",@Edi_945_Detalle_W1201 = " + ((p.W12.W1201 == null || p.W12.W1201.Length == 0) ? "NULL" : "'" + p.W12.W1201.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1202 = " + p.W12.W1202.ToString() +
            ",@Edi_945_Detalle_W1203 = " + p.W12.W1203.ToString() +
            ",@Edi_945_Detalle_W1204 = " + p.W12.W1204.ToString() +
            ",@Edi_945_Detalle_W1205 = " + ((p.W12.W1205 == null || p.W12.W1205.Length == 0) ? "NULL" : "'" + p.W12.W1205.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1206 = " + ((p.W12.W1206 == null || p.W12.W1206.Length == 0) ? "NULL" : "'" + p.W12.W1206.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1207 = " + ((p.W12.W1207 == null || p.W12.W1207.Length == 0) ? "NULL" : "'" + p.W12.W1207.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1208 = " + ((p.W12.W1208 == null || p.W12.W1208.Length == 0) ? "NULL" : "'" + p.W12.W1208.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1209 = " + ((p.W12.W1209 == null || p.W12.W1209.Length == 0) ? "NULL" : "'" + p.W12.W1209.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1210 = " + (p.W12.W1210.ToString()) +
            ",@Edi_945_Detalle_W1211 = " + ((p.W12.W1211 == null || p.W12.W1211.Length == 0) ? "NULL" : "'" + p.W12.W1211.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1212 = " + ((p.W12.W1212 == null || p.W12.W1212.Length == 0) ? "NULL" : "'" + p.W12.W1212.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1213 = " + ((p.W12.W1213 == null || p.W12.W1213.Length == 0) ? "NULL" : "'" + p.W12.W1213.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1214 = " + ((p.W12.W1214 == null || p.W12.W1214.Length == 0) ? "NULL" : "'" + p.W12.W1214.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1215 = " + ((p.W12.W1215 == null || p.W12.W1215.Length == 0) ? "NULL" : "'" + p.W12.W1215.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1216 = " + ((p.W12.W1216 == null || p.W12.W1216.Length == 0) ? "NULL" : "'" + p.W12.W1216.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1217 = " + ((p.W12.W1217 == null || p.W12.W1217.Length == 0) ? "NULL" : "'" + p.W12.W1217.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1218 = " + ((p.W12.W1218 == null || p.W12.W1218.Length == 0) ? "NULL" : "'" + p.W12.W1218.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1219 = " + ((p.W12.W1219 == null || p.W12.W1219.Length == 0) ? "NULL" : "'" + p.W12.W1219.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1220 = " + ((p.W12.W1220 == null || p.W12.W1220.Length == 0) ? "NULL" : "'" + p.W12.W1220.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1221 = " + ((p.W12.W1221 == null || p.W12.W1221.Length == 0) ? "NULL" : "'" + p.W12.W1221.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_W1222 = " + ((p.W12.W1222 == null || p.W12.W1222.Length == 0) ? "NULL" : "'" + p.W12.W1222.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_N901 = " + ((p.N9.N901 == null || p.N9.N901.Length == 0) ? "NULL" : "'" + p.N9.N901.Trim().Replace("'", "''") + "'") +
            ",@Edi_945_Detalle_N902 = " + ((p.N9.N902 == null || p.N9.N902.Length == 0) ? "NULL" : "'" + p.N9.N902.Trim().Replace("'", "''") + "'");

        if (!ExecConResultadoStd())
        {
            return false;
        }

        return true;
    }
    #endregion

    #region CargaDesdeIncidencia

    /// <summary>
    /// Runs the order's stored procedure and checks the shape of the result. It fills header,
    /// details, dates, addresses and control segments in that order, then derives SE01. It returns
    /// false with a message on the first problem.
    /// </summary>
    public bool Edi_945_CargaDesdeIncidencia() 
    {
        // GeneraSet fills Resultado from the procedure call. Resultado is null here when it
        // returned nothing usable.
        Sentencia = "EXEC sp_MELVIFEN_OrdenSalida_Edi_945 @ID_Incidencia = " + ((ID_Incidencia == null || ID_Incidencia.Length == 0) ? "NULL" : "'" + ID_Incidencia.Trim().Replace("'", "''") + "'");
        GeneraSet();

        if(Resultado == null) 
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos vacio.");
            return false;
        }

        // The expected layout is fixed by position: table 0 header, 1 details, 2 dates, 3
        // addresses, 4 control header. Any other table count is rejected before any table is read.
        if (Resultado.Tables.Count != 5) 
        {
            generaResultado(1, "La consulta devolvió un conjunto de tablas distinto al esperado.");
            return false;
        }

        // The header must have exactly one row; zero rows and two rows are both rejected.
        if (Resultado.Tables[0].Rows.Count != 1) 
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos de cabecera distinto al esperado.");
            return false;
        }

        if (Resultado.Tables[1].Rows.Count == 0) 
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos de detalle vacio.");
            return false;
        }

        if (Resultado.Tables[2].Rows.Count == 0) 
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos de fechas vacio.");
            return false;
        }

        if (Resultado.Tables[3].Rows.Count == 0)
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos de direcciones vacio.");
            return false;
        }

        if (Resultado.Tables[4].Rows.Count == 0)
        {
            generaResultado(1, "La consulta devolvió un conjunto de datos de cabecera de control vacio.");
            return false;
        }

        // Only cargaCabecera catches parse errors and returns false. The other loaders let parse
        // exceptions escape to the caller instead of reaching these messages.
        if (!cargaCabecera(Resultado.Tables[0].Rows[0]))
        {
            generaResultado(1, "Error al cargar la cabecera de la transacción Edi-945.");
            return false;
        }

        if (!cargaDetalles(Resultado.Tables[1]))
        {
            generaResultado(1, "Error al cargar el detalle de la transacción Edi-945.");
            return false;
        }

        if (!cargaFechas(Resultado.Tables[2]))
        {
            generaResultado(1, "Error al cargar las fechas de la transacción Edi-945.");
            return false;
        }

        if (!cargaDirecciones(Resultado.Tables[3]))
        {
            generaResultado(1, "Error al cargar las direcciones de la transacción Edi-945.");
            return false;
        }
        
        // Only the first row of the control table is used; any extra rows are ignored.
        if (!cargaCabeceraDeControl(Resultado.Tables[4].Rows[0]))
        {
            generaResultado(1, "Error al cargar la cabecera de control la transacción Edi-945.");
            return false;
        }

        // SE01 counts the segments from ST through SE. Split yields one element per segment plus a
        // trailing empty one. Subtracting 5 removes ISA, GS, GE, IEA and that empty element. For
        // example, one address, one date, one item and a header N9 give 19 segments and 20
        // elements, so SE01 = 15. Segmentos is empty unless the loaded data already passes Valido,
        // including a non-zero SE01 from the control row.
        SE.SE01 = Segmentos.Length - 5;

        return true;
    }

    /// <summary>
    /// Builds one LOOP0100 per row. Every column goes through ToString, so a DBNull becomes an
    /// empty string, which validation later reports as a missing value.
    /// </summary>
    private bool cargaDirecciones(DataTable dtDetalles)
    {
        List<clsMELVIFEN_EDI_Writer.LOOP0100> directions = new List<clsMELVIFEN_EDI_Writer.LOOP0100>();
        clsMELVIFEN_EDI_Writer.LOOP0100 dir;
        foreach (DataRow row in dtDetalles.Rows)
        {
            dir = new clsMELVIFEN_EDI_Writer.LOOP0100();
            dir.N1 = new clsMELVIFEN_EDI_Writer.n1();
            dir.N1.N101 = row["N101"].ToString();
            dir.N1.N102 = row["N102"].ToString();
            dir.N1.N103 = row["N103"].ToString();
            dir.N1.N104 = row["N104"].ToString();
            dir.N3 = new clsMELVIFEN_EDI_Writer.n3();
            dir.N3.N301 = row["N301"].ToString();
            dir.N4 = new clsMELVIFEN_EDI_Writer.n4();
            dir.N4.N401 = row["N401"].ToString();
            dir.N4.N402 = row["N402"].ToString();
            dir.N4.N403 = row["N403"].ToString();
            dir.N4.N404 = row["N404"].ToString();
            directions.Add(dir);
        }
        Direcciones = directions.ToArray();
        return true;
    }

    /// <summary>
    /// Builds one G62 per row. G6202 is parsed strictly and throws on an empty or bad value. G6204
    /// uses TryParse, so an empty or unparsable time becomes null and its element is left out of
    /// the G62 line.
    /// </summary>
    private bool cargaFechas(DataTable dtDetalles)
    {
        List<clsMELVIFEN_EDI_Writer.g62> dates = new List<clsMELVIFEN_EDI_Writer.g62>();
        clsMELVIFEN_EDI_Writer.g62 date;
        foreach (DataRow row in dtDetalles.Rows)
        {
            date = new clsMELVIFEN_EDI_Writer.g62();
            date.G6201 = row["G6201"].ToString();
            date.G6202 = DateTime.Parse(row["G6202"].ToString());
            date.G6203 = row["G6203"].ToString();
            DateTime time;
            date.G6204 = DateTime.TryParse(row["G6204"].ToString(), out time) ? time : new Nullable<DateTime>();
            dates.Add(date);
        }
        Fechas = dates.ToArray();
        return true;
    }

    /// <summary>
    /// Builds one LOOP0310 per row, with fresh LX, W12 and N9 objects each time so no row shares
    /// objects with another. The int and float parses throw on empty or non-numeric columns.
    /// </summary>
    private bool cargaDetalles(DataTable dtDetalles)
    {
        List<clsMELVIFEN_EDI_Writer.LOOP0310> items = new List<clsMELVIFEN_EDI_Writer.LOOP0310>();
        clsMELVIFEN_EDI_Writer.LOOP0310 item;
        clsMELVIFEN_EDI_Writer.w12 w12;
        clsMELVIFEN_EDI_Writer.n9 n9;
        clsMELVIFEN_EDI_Writer.Lx lx;

        foreach (DataRow row in dtDetalles.Rows)
        {
            item = new clsMELVIFEN_EDI_Writer.LOOP0310();
            w12  = new clsMELVIFEN_EDI_Writer.w12();
            n9   = new clsMELVIFEN_EDI_Writer.n9();
            lx   = new clsMELVIFEN_EDI_Writer.Lx();
            // LX01 is taken from the row rather than counted here, so item numbering depends on
            // the query.
            lx.LX01 = int.Parse(row["LX01"].ToString());
            w12.W1201 = row["W1201"].ToString();
            w12.W1202 = int.Parse(row["W1202"].ToString());
            w12.W1203 = int.Parse(row["W1203"].ToString());
            w12.W1204 = int.Parse(row["W1204"].ToString());
            w12.W1205 = row["W1205"].ToString();
            w12.W1206 = row["W1206"].ToString();
            w12.W1207 = row["W1207"].ToString();
            w12.W1208 = row["W1208"].ToString();
            w12.W1210 = float.Parse(row["W1210"].ToString());
            w12.W1211 = row["W1211"].ToString();
            w12.W1212 = row["W1212"].ToString();
            w12.W1217 = row["W1217"].ToString();
            w12.W1218 = row["W1218"].ToString();
            w12.W1221 = row["W1221"].ToString();
            w12.W1222 = row["W1222"].ToString();
            n9.N901 = row["N901"].ToString();
            n9.N902 = row["N902"].ToString();
            item.W12 = w12;
            item.N9 = n9;
            item.LX = lx;
            items.Add(item);
        }
        Partidas = items.ToArray();
        return true;
    }

    /// <summary>
    /// Replaces ISA, GS, SE, GE and IEA with new objects and overwrites their constructor defaults
    /// with the row's values. There is no try/catch here, so a bad date or number throws out of
    /// Edi_945_CargaDesdeIncidencia.
    /// </summary>
    private bool cargaCabeceraDeControl(DataRow d)
    {
        this.ISA = new clsMELVIFEN_EDI_Writer.Isa();
        // Only 0 and 3 are mapped. Any other value keeps the constructor's default, which renders
        // as 00.
        switch (int.Parse(d["ISA01"].ToString()))
        {
            case 0:
                this.ISA.ISA01 = Isa01.ISA01_00_No_Authorization_Information_Present;
                break;

            case 3:
                this.ISA.ISA01 = Isa01.ISA01_03_Additional_Data_Identification;
                break;
        }
        this.ISA.ISA02 = d["ISA02"].ToString();
        this.ISA.ISA03 = d["ISA03"].ToString();
        this.ISA.ISA04 = d["ISA04"].ToString();
        this.ISA.ISA05 = d["ISA05"].ToString();
        this.ISA.ISA06 = d["ISA06"].ToString();
        this.ISA.ISA07 = d["ISA07"].ToString();
        this.ISA.ISA08 = d["ISA08"].ToString();
        this.ISA.ISA09 = DateTime.Parse(d["ISA09"].ToString());
        this.ISA.ISA10 = DateTime.Parse(d["ISA10"].ToString());
        this.ISA.ISA11 = d["ISA11"].ToString();
        this.ISA.ISA12 = d["ISA12"].ToString();
        this.ISA.ISA13 = int.Parse(d["ISA13"].ToString());
        this.ISA.ISA14 = d["ISA14"].ToString();
        this.ISA.ISA15 = d["ISA15"].ToString();
        this.ISA.ISA16 = d["ISA16"].ToString();
        this.GS = new clsMELVIFEN_EDI_Writer.Gs();
        this.GS.GS01 = d["GS01"].ToString();
        this.GS.GS02 = d["GS02"].ToString();
        this.GS.GS03 = d["GS03"].ToString();
        this.GS.GS04 = DateTime.Parse(d["GS04"].ToString());
        this.GS.GS05 = DateTime.Parse(d["GS05"].ToString());
        this.GS.GS06 = int.Parse(d["GS06"].ToString());
        this.GS.GS07 = d["GS07"].ToString();
        this.GS.GS08 = d["GS08"].ToString();
        this.SE = new clsMELVIFEN_EDI_Writer.Se();
        // This SE01 only needs to be non-zero so that Valido passes when Segmentos is read;
        // Edi_945_CargaDesdeIncidencia then replaces it with the real segment count.
        this.SE.SE01 = int.Parse(d["SE01"].ToString());
        this.SE.SE02 = int.Parse(d["SE02"].ToString());
        this.GE = new clsMELVIFEN_EDI_Writer.Ge();
        this.GE.GE01 = int.Parse(d["GE01"].ToString());
        this.GE.GE02 = int.Parse(d["GE02"].ToString());
        this.IEA = new clsMELVIFEN_EDI_Writer.Iea();
        this.IEA.IEA01 = int.Parse(d["IEA01"].ToString());
        this.IEA.IEA02 = int.Parse(d["IEA02"].ToString());

        return true;
    }

    /// <summary>
    /// Loads ST and the single-instance body segments from the one header row. Any parse exception
    /// is turned into a result message and a false return.
    /// </summary>
    private bool cargaCabecera(DataRow d)
    {
        try
        {
            ST = new clsMELVIFEN_EDI_Writer.St();

            // Only "945" is mapped. For any other value ST01 stays at its default 0, which matches
            // no St01 member, so Valido skips the 945 body checks.
            switch (d["ST01"].ToString())
            {
                case "945":
                    ST.ST01 = St01.ST01_945_Warehouse_Shipping_Advice;
                    break;
            }

            // The loaded ST02 must be numeric, because St.Valido parses it as an int.
            // Edi_945_Guarda later replaces it with 0001.
            ST.ST02 = d["ST02"].ToString();
            W06 = new clsMELVIFEN_EDI_Writer.w06();
            W06.W0601 = d["W0601"].ToString();
            W06.W0602 = d["W0602"].ToString();
            W06.W0603 = DateTime.Parse(d["W0603"].ToString());
            W06.W0604 = d["W0604"].ToString();
            W06.W0605 = d["W0605"].ToString();
            W06.W0606 = d["W0606"].ToString();
            N9 = new clsMELVIFEN_EDI_Writer.n9();
            N9.N901 = d["N901"].ToString();
            N9.N902 = d["N902"].ToString();
            W27 = new clsMELVIFEN_EDI_Writer.w27();
            W27.W2701 = d["W2701"].ToString();
            W27.W2702 = d["W2702"].ToString();
            W27.W2703 = d["W2703"].ToString();
            W27.W2704 = d["W2704"].ToString();
            W28 = new clsMELVIFEN_EDI_Writer.w28();
            W28.W2801 = d["W2801"].ToString();
            W28.W2802 = d["W2802"].ToString();
            W28.W2803 = d["W2803"].ToString();
            W28.W2804 = d["W2804"].ToString();
            W28.W2805 = d["W2805"].ToString();
            W28.W2806 = d["W2806"].ToString();
            W28.W2807 = d["W2807"].ToString();
            W28.W2808 = d["W2808"].ToString();
            W10 = new clsMELVIFEN_EDI_Writer.w10();
            W10.W1001 = d["W1001"].ToString();
            W10.W1002 = int.Parse(d["W1002"].ToString());
            W03 = new clsMELVIFEN_EDI_Writer.w03();
            W03.W0301 = int.Parse(d["W0301"].ToString());
            W03.W0302 = float.Parse(d["W0302"].ToString());
            W03.W0303 = d["W0303"].ToString();
        }
        catch (Exception e)
        {
            generaResultado(1, "No se pudo cargar la cabecera de la transacción Edi 945. " + e.Message);
            return false;
        }
                
        return true;
    }
    #endregion

    #region WriteText

    /// <summary>
    /// The rendered document split into segment lines. The last element is always empty, because
    /// the text ends with the terminator. An instance that fails validation yields an empty array.
    /// </summary>
    public string[] Segmentos
    {
        get {
            if (Valido())
            {
                return ToString().Split(new[] { endOfLine }, StringSplitOptions.None);
            }
            else { 
                return new string[0]; 
            }
        }
    }

    /// <summary>
    /// Clears the error buffer, then checks every required segment without stopping early, so all
    /// problems are reported together. Each invalid child contributes its own messages through its
    /// ToString.
    /// </summary>
    public bool Valido() 
    {
        bool resultado = true;
        _ToString = "";

        if (ISA == null) 
        {
            _ToString += "No se ha especificado el Segmento ISA|";
            resultado=false;
        }
        else if (!ISA.Valido()){
            _ToString += ISA.ToString();
            resultado = false;
        }

        if (GS == null)
        {
            _ToString += "No se ha especificado el Segmento GS|";
            resultado = false;
        }
        else if (!GS.Valido())
        {
            _ToString += GS.ToString();
            resultado = false;
        }

        // When ST is null or ST01 is not the 945 member, only ISA and GS are checked.
        if (ST != null) 
        {
            switch (ST.ST01)
            { 
                case St01.ST01_945_Warehouse_Shipping_Advice:
                    if (!valida945()) { resultado = false; }
                    break;
            }
        }

        return resultado;
    }

    /// <summary>
    /// Renders the document in fixed order: ISA, GS, ST, W06, addresses, optional N9, dates, W27,
    /// W28, W10, items, W03, SE, GE, IEA. Valido runs first and clears the buffer, so a valid
    /// instance returns only segment text; an invalid one returns the collected errors instead.
    /// Every child ToString re-runs its own Valido.
    /// </summary>
    public override string ToString()
    {
        if (Valido())
        {
            _ToString += ISA.ToString();
            _ToString += GS.ToString();
            _ToString += ST.ToString();

            _ToString += W06.ToString();
            foreach (LOOP0100 d in Direcciones)
            {
                _ToString += d.ToString();
            }

            // The header N9 is written only when present and valid; items always carry their own
            // N9 inside LOOP0310.
            if (N9 != null && N9.Valido())
            {
                _ToString += N9.ToString();
            }

            foreach (g62 f in Fechas)
            {
                _ToString += f.ToString();
            }

            _ToString += W27.ToString();
            _ToString += W28.ToString();
            _ToString += W10.ToString();

            foreach (LOOP0310 p in Partidas)
            {
                _ToString += p.ToString();
            }

            _ToString += W03.ToString();
            _ToString += SE.ToString();

            _ToString += GE.ToString();
            _ToString += IEA.ToString();
        }

        return _ToString;
    }

    /// <summary>
    /// Checks the segments a 945 needs, appending messages to the shared buffer, and returns false
    /// if any check failed.
    /// </summary>
    private bool valida945() 
    {
        bool esValido = true;

        if (ST == null)
        {
            _ToString += "No se ha especificado el Segmento ST|";
            esValido = false;
        }
        else if (!ST.Valido())
        {
            _ToString += ST.ToString();
            esValido = false;
        }

        if (W06 == null)
        {
            _ToString += "No se ha especificado el Segmento W06|";
            esValido = false;
        }
        else if (!W06.Valido())
        {
            _ToString += W06.ToString();
            esValido = false;
        }

        // A null or empty array counts as missing. Otherwise every element is checked, and all
        // failures are reported, not just the first.
        if (Direcciones == null || Direcciones.Length == 0)
        {
            _ToString += "No se ha especificado ningún elemento de tipo Loop0100|";
            esValido = false;
        }
        else 
        {
            foreach (LOOP0100 d in Direcciones) 
            {
                if (!d.Valido()) 
                {
                    _ToString += d.ToString();
                    esValido = false;
                }
            }
        }

        // A null header N9 is accepted; only a present-but-invalid one fails.
        if (N9 != null && !N9.Valido())
        {
            _ToString += N9.ToString();
            esValido = false;
        }

        if (Fechas == null || Fechas.Length == 0)
        {
            _ToString += "No se ha especificado ningún elemento de tipo G62 - Date/Time|";
            esValido = false;
        }
        else 
        {
            foreach (g62 f in Fechas) 
            {
                if (!f.Valido())
                {
                    _ToString += f.ToString();
                    esValido = false;
                }
            }
        }
        
        if (W27 == null)
        {
            _ToString += "No se ha especificado el Segmento W27|";
            esValido = false;
        }
        else if (!W27.Valido())
        {
            _ToString += W27.ToString();
            esValido = false;
        }

        if (W28 == null)
        {
            _ToString += "No se ha especificado el Segmento W28|";
            esValido = false;
        }
        else if (!W28.Valido())
        {
            _ToString += W28.ToString();
            esValido = false;
        }

        if (W10 == null)
        {
            _ToString += "No se ha especificado el Segmento W10|";
            esValido = false;
        }
        else if (!W10.Valido())
        {
            _ToString += W10.ToString();
            esValido = false;
        }

        if (Partidas == null || Partidas.Length == 0)
        {
            _ToString += "No se ha especificado ningún elemento de tipo Loop0310|";
            esValido = false;
        }
        else 
        {
            foreach (LOOP0310 p in Partidas) 
            {
                if (!p.Valido())
                {
                    _ToString += p.ToString();
                    esValido = false;
                }
            }
        }

        if (W03 == null)
        {
            _ToString += "No se ha especificado el Segmento W03|";
            esValido = false;
        }
        else if (!W03.Valido())
        {
            _ToString += W03.ToString();
            esValido = false;
        }

        // SE, GE and IEA are checked for presence and field ranges only. Their counts and control
        // numbers are not compared with the document's contents here.
        if (SE == null)
        {
            _ToString += "No se ha especificado el Segmento SE|";
            esValido = false;
        }
        else if (!SE.Valido())
        {
            _ToString += SE.ToString();
            esValido = false;
        }

        if (GE == null)
        {
            _ToString += "No se ha especificado el Segmento GE|";
            esValido = false;
        }
        else if (!GE.Valido())
        {
            _ToString += GE.ToString();
            esValido = false;
        }

        if (IEA == null)
        {
            _ToString += "No se ha especificado el Segmento IEA|";
            esValido = false;
        }
        else if (!IEA.Valido())
        {
            _ToString += IEA.ToString();
            esValido = false;
        }

        return esValido;
    }

    /// <summary>
    /// Genera archivo txt con la transacción en la ruta especificada en el parámetro ID_Edi_945_RutaArchivo.
    /// </summary>
    /// <returns>Indicador de éxito en la generación del archivo.</returns>
    public bool generaTxt() 
    {
        // The target directory comes from the ID_Edi_945_RutaArchivo parameter, trimmed, and is
        // read from this instance's BaseDeDatos.
        clsFHL_Cat_GestionParametro param = new clsFHL_Cat_GestionParametro(BaseDeDatos,"ID_Edi_945_RutaArchivo");
        string ediTxtDirectorio = param.ObtieneParametroString().Trim();
        return generaTxt(ediTxtDirectorio);
    }
    
    /// <summary>
    /// Genera archivo txt con la transacción en la ruta especificada en el parámetro ID_Edi_945_RutaArchivo.
    /// </summary>
    /// <param name="ediTxtDirectorio">Nombre completo del directorio que contendrá el archivo.</param>
    /// <returns>Indicador de éxito en la generación del archivo.</returns>
    private bool generaTxt(string ediTxtDirectorio)
    {
        // The file extension comes from the ID_Edi_945_ExtensionArchivo parameter, trimmed,
        // without a leading dot.
        clsFHL_Cat_GestionParametro param = new clsFHL_Cat_GestionParametro(BaseDeDatos, "ID_Edi_945_ExtensionArchivo");
        string ediTxtExtension = param.ObtieneParametroString().Trim();
        // Hyphens in ID_Incidencia become underscores. For example, ID_Incidencia "OS-12", ID 57
        // and extension "txt" give Edi_945_OS_12_57.txt. A blank ID_Incidencia leaves
        // "Edi_945__57.txt".
        string  movimeintoId = (ID_Incidencia == null || ID_Incidencia.Length == 0) ? "" : ID_Incidencia.Trim().Replace("-", "_") ;
        string ediTxtNombreDeArchivo = "Edi_945_"+ movimeintoId +"_" + ID_Edi_945 + "." + ediTxtExtension;
        return generaTxt(ediTxtDirectorio,ediTxtNombreDeArchivo);
    }

    /// <summary>
    /// Genera archivo txt con la transacción en la ruta especificada en el parámetro ID_Edi_945_RutaArchivo.
    /// </summary>
    /// <param name="ediTxtDirectorio">Nombre completo del directorio que contendrá el archivo.</param>
    /// <param name="ediTxtNombreDeArchivo">Nombre completo del archivo a generar.</param>
    /// <returns>Indicador de éxito en la generación del archivo.</returns>
    private bool generaTxt(string ediTxtDirectorio, string ediTxtNombreDeArchivo)
    {
        Boolean resultado = false;
        // Directory and file name are joined with a single backslash.
        string edi_945_filePath = ediTxtDirectorio + "\\" + ediTxtNombreDeArchivo;
        // Validation runs again, so a file is never written from a document that fails Valido.
        if (!Valido())
        {
            generaResultado(1, ToString());
            return resultado;
        }

        try
        {
            // File.WriteAllText creates the file or overwrites an existing one of the same name.
            // Any I/O exception is turned into a result message and a false return.
            File.WriteAllText(edi_945_filePath, ToString());
        }
        catch (Exception e)
        {
            generaResultado(1, "No se generó el archivo de la transacción." + e.Message);
            return resultado;
        }
        resultado = true;
        //Transacción EDI-945 Generada exitosamente.
        return resultado;
    }

    /// <summary>
    /// Generates a 945 for every shipping order of the manifest in ID_IncidenciaManifiesto, in two
    /// passes over the same rows. The first pass loads, validates and saves each order with a
    /// rollback. The second pass runs only if every order passed, and saves each one for real and
    /// writes its file.
    /// </summary>
    public bool Edi_945_GeneraDesdeManifiesto()
    {
        Boolean resultado = false;

        // A null or whitespace-only manifest number is rejected before any database call.
        if (ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Trim().Length == 0) 
        {
            generaResultado(1, "No se ha especificado un número de Manifiesto.");
            return resultado;
        }

        //Cambiar BD a WMS.
        BaseDeDatos = "FH_DISTRIBUCION";
        // The manifest query runs against the database name assigned just above, which changes
        // this instance's BaseDeDatos for every later call it makes.
        Sentencia = "EXEC sp_MELVIFEN_ManifiestoDetConsultaEdi_045 @ID_Incidencia = " + ((ID_IncidenciaManifiesto == null || ID_IncidenciaManifiesto.Length == 0) ? "NULL" : "'" + ID_IncidenciaManifiesto.Trim().Replace("'", "''") + "'");
        if (!ExecConResultadoStd())
        {
            return resultado;
        }

        // First pass, a dry run: each qualifying order must load, validate and save successfully.
        // Edi_945_Guarda(false) rolls its inserts back, so nothing is kept from this pass.
        foreach (DataRow fila in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
        {
            // A row is used only when its order ID, Pco_Valor and Pem_BaseDatos are all non-blank;
            // other rows are skipped in both passes.
            if (fila["ID_IncidenciaOrdenSalida"].ToString().Trim().Length != 0 && fila["Pco_Valor"].ToString().Trim().Length != 0 && fila["Pem_BaseDatos"].ToString().Trim().Length != 0)
            {
                clsMELVIFEN_EDI_Writer edi945 = new clsMELVIFEN_EDI_Writer();
                // Each order gets its own writer bound to the database named in its row, so orders
                // from different databases do not share state.
                edi945.BaseDeDatos = fila["Pem_BaseDatos"].ToString().Trim();
                edi945.ID_Incidencia = fila["ID_IncidenciaOrdenSalida"].ToString().Trim();
                // The user ID comes from the current web session's ID_Persona. This needs an
                // HttpContext with a session holding a numeric value; otherwise the call throws.
                edi945.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString().Trim());
                if (!edi945.Edi_945_CargaDesdeIncidencia())
                {
                    generaResultado(1, edi945.MensajeDeResultado + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
                if (!edi945.Valido())
                {
                    generaResultado(1, edi945.ToString() + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
                if (!edi945.Edi_945_Guarda(false))
                {
                    generaResultado(1, edi945.MensajeDeResultado + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
            }
        }

        // Second pass: the first pass's writers are discarded, so each order is reloaded, saved
        // with a commit and written to a file. If a later order fails, the orders already
        // committed in this loop stay committed.
        foreach (DataRow fila in Resultado.Tables[Resultado.Tables.Count - 1].Rows)
        {
            if (fila["ID_IncidenciaOrdenSalida"].ToString().Trim().Length != 0 && fila["Pco_Valor"].ToString().Trim().Length != 0 && fila["Pem_BaseDatos"].ToString().Trim().Length != 0)
            {
                clsMELVIFEN_EDI_Writer edi945 = new clsMELVIFEN_EDI_Writer();
                edi945.BaseDeDatos = fila["Pem_BaseDatos"].ToString().Trim();
                edi945.ID_Incidencia = fila["ID_IncidenciaOrdenSalida"].ToString().Trim();
                edi945.ID_PersonaUsuario = int.Parse(System.Web.HttpContext.Current.Session["ID_Persona"].ToString().Trim());
                if (!edi945.Edi_945_CargaDesdeIncidencia())
                {
                    generaResultado(1, edi945.MensajeDeResultado + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
                // The save must come before generaTxt, because the file name and control numbers
                // come from the ID it assigns.
                if (!edi945.Edi_945_Guarda())
                {
                    generaResultado(1, edi945.ToString() + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
                if (!edi945.generaTxt())
                {
                    generaResultado(1, edi945.MensajeDeResultado + " " + edi945.ID_Incidencia.Trim());
                    return false;
                }
            }
        }

        // The reported count is the number of rows in the result table, including any rows the
        // filter skipped.
        int i = Resultado.Tables[Resultado.Tables.Count - 1].Rows.Count;
        generaResultado(0, i.ToString() + " transacciones EDI - 945 generadas.");
        resultado = true;
        return resultado;
    }

    #endregion
    #endregion

    #region Clases

    #region Segments
    
    /// <summary>
    /// Base for every segment. Each subclass's Valido resets esValido and _ToString, then calls the
    /// validaElemento helpers, which append messages and clear esValido. Its ToString returns the
    /// rendered line when valid and the messages otherwise. The edi* helpers put the "*" separator
    /// before each element.
    /// </summary>
    public class Segmento 
    {
        /// <summary>
        /// Both fields are per-instance scratch state, rewritten on every Valido call.
        /// </summary>
        protected bool esValido;
        protected string _ToString;

        protected string SegmentCode { get; set; }

        /// <summary>
        /// Among the segments here, only Isa.Valido calls this check.
        /// </summary>
        protected void validaSegmentCode()
        {
            if (SegmentCode == null || SegmentCode.Trim().Length == 0)
            {
                esValido = false;
                _ToString += "No se ha especificado el prefijo del Segmento|";
            }
        }

        /// <summary>
        /// A float of zero is reported as missing. Then the length of its text form is checked, and
        /// a bound of 0 disables that side. For example, 1234.5 has 6 characters and passes 1 to
        /// 10.
        /// </summary>
        protected void validaElemento(string ElementName, float ElementValue, int minLength, int maxLength)
        {
            if (ElementValue == 0)
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            }

            string valor = ElementValue.ToString();
            if (valor.Length < minLength && minLength != 0)
            {
                _ToString += "El valor de " + ElementName + " no debe tener longitud menor que " + minLength + "|";
                esValido = false;
            }
            else if(valor.Length > maxLength && maxLength != 0) 
            {
                _ToString += "El valor de " + ElementName + " no debe tener longitud mayor que " + maxLength+"|";
                esValido = false;
            }
        }

        /// <summary>
        /// The value is treated as required, so 0 is reported as missing.
        /// </summary>
        protected void validaElemento(string ElementName, int ElementValue, int minLength, int maxLength)
        {
            validaElemento(ElementName, ElementValue, minLength, maxLength, true);
        }

        /// <summary>
        /// With requerido false, 0 passes the missing check, and its text "0" is still
        /// length-checked. For example, W1002 = 1000 has 4 digits and fails a maximum of 3. A minus
        /// sign counts toward the length.
        /// </summary>
        protected void validaElemento(string ElementName, int ElementValue, int minLength, int maxLength, bool requerido)
        {
            if (ElementValue == 0 & requerido)
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            }

            string valor = ElementValue.ToString();
            if (valor.Length < minLength && minLength != 0)
            {
                _ToString += "El valor de " + ElementName + " no debe tener longitud menor que " + minLength + "|";
                esValido = false;
            }
            else if (valor.Length > maxLength && maxLength != 0)
            {
                _ToString += "El valor de " + ElementName + " no debe tener longitud mayor que " + maxLength + "|";
                esValido = false;
            }
        }

        /// <summary>
        /// Only checks that the value is non-zero; there are no length bounds.
        /// </summary>
        protected void validaElemento(string ElementName, int ElementValue)
        {
            if (ElementValue == 0)
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            }
        }

        protected void validaElemento(string ElementName, DateTime ElementValue)
        {
            validaElemento(ElementName, ElementValue, true);
        }

        /// <summary>
        /// DateTime.MinValue is this code's "not set" value for dates and times.
        /// </summary>
        protected void validaElemento(string ElementName, DateTime ElementValue, bool requerido)
        {
            if (ElementValue == DateTime.MinValue & requerido)
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            }
        }

        /// <summary>
        /// For the nullable form, both null and MinValue count as not set.
        /// </summary>
        protected void validaElemento(string ElementName, Nullable<DateTime> ElementValue, bool requerido)
        {
            if ((ElementValue == null || ElementValue == DateTime.MinValue) & requerido)
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            }
        }

        protected void validaElemento(string ElementName, string ElementValue, int minLength, int maxLength)
        {
            validaElemento(ElementName, ElementValue, minLength, maxLength, true);
        }

        /// <summary>
        /// A required value must be non-empty and meet the minimum length. An optional value skips
        /// those checks but still must not exceed the maximum. Bounds of 0 disable that side, so a
        /// call with (0, 0, false) never fails.
        /// </summary>
        protected void validaElemento(string ElementName, string ElementValue, int minLength, int maxLength, bool requerido)
        {
            if ((ElementValue == null || ElementValue.Length==0) & requerido) 
            {
                _ToString += "No se ha especificado el valor de " + ElementName + "|";
                esValido = false;
            } 
            else if (requerido && (ElementValue.Length < minLength && minLength != 0)) 
            {
                _ToString += "El valor de "+ElementName+" no debe tener longitud menor que "+minLength+"|";
                esValido = false;
            } 
            else if (ElementValue!=null && ElementValue.Length > maxLength && maxLength != 0)
            {
                _ToString += "El valor de " + ElementName + " no debe tener longitud mayor que " + maxLength + "|";
                esValido = false;
            }
        }

        /// <summary>
        /// The "*" in the format string is copied literally, so the result starts with the element
        /// separator, followed by a two-digit year, month and day.
        /// </summary>
        protected string ediDate6(DateTime value)
        {
            return value.ToString("*yyMMdd");
        }

        /// <summary>
        /// Same as ediDate6 but with a four-digit year, giving nine characters including the
        /// separator.
        /// </summary>
        protected string ediDate8(DateTime value)
        {
            return value.ToString("*yyyyMMdd");
        }

        /// <summary>
        /// Null or MinValue returns an empty string with no separator, so the element disappears
        /// from the line. Otherwise it returns "*HHmm", so 14:07 gives *1407.
        /// </summary>
        protected string ediTime4(Nullable<DateTime> value, bool requerido)
        {
            string resultado = "";
            if (value == null || value==DateTime.MinValue) { }
            else {
                resultado = value.Value.ToString("*HHmm");
            }
            return resultado;
        }

        protected string ediTime4(DateTime value, bool requerido)
        {
            string resultado = "";
            if (value == DateTime.MinValue) { }
            else
            {
                resultado = value.ToString("*HHmm");
            }
            return resultado;
        }

        protected string ediTime4(DateTime value)
        {
            return ediTime4(value, true);
        }

        protected string ediStr(string value)
        {
            return ediStr(value, true);
        }

        /// <summary>
        /// Null is treated as empty. An optional empty value returns "" and drops its separator; a
        /// required one returns "*" alone as an empty placeholder. Anything non-empty becomes "*"
        /// plus the value. For example, ("", false) gives "" and (null, true) gives "*".
        /// </summary>
        protected string ediStr(string value, bool requerido)
        {
            if (value == null) { value = ""; }
            if (!requerido && value == "") { value = ""; }
            else { value = "*" + value; }
            return value;
        }

        protected string ediStr(int value)
        {
            return "*"+value.ToString();
        }

        protected string ediStr(float value)
        {
            return "*"+value.ToString();
        }

        /// <summary>
        /// Pads on the right with spaces up to fixedLength and leaves longer values untouched. For
        /// example, "AB" with length 5 gives "AB   ", and null gives five spaces.
        /// </summary>
        protected string fixLength(string value, int fixedLength)
        {
            if (value == null) { value = ""; }
            while(value.Length<fixedLength)
            {
                value+= " ";
            }
            return value;
        }

    }

    /// <summary>
    /// The interchange header, whose fixed-width elements are padded during validation.
    /// </summary>
    public class Isa : Segmento
    {
        #region Propiedades

        public Isa01 ISA01;
        public string ISA02 { get; set; }
        public string ISA03 { get; set; }
        public string ISA04 { get; set; }
        public string ISA05 { get; set; }
        public string ISA06 { get; set; }
        public string ISA07 { get; set; }
        public string ISA08 { get; set; }
        public DateTime ISA09 { get; set; }
        public DateTime ISA10 { get; set; }
        public string ISA11 { get; set; }
        public string ISA12 { get; set; }
        public int ISA13 { get; set; }
        public string ISA14 { get; set; }
        public string ISA15 { get; set; }
        public string ISA16 { get; set; }
        
        #endregion

        /// <summary>
        /// Defaults for most elements. ISA06, ISA09 and ISA10 are left unset and must be supplied,
        /// as cargaCabeceraDeControl does.
        /// </summary>
        public Isa()
        {
            SegmentCode = "ISA";
            ISA01 = Isa01.ISA01_00_No_Authorization_Information_Present;
            ISA02 = "";
            ISA03 = "00";
            ISA04 = "";
            ISA05 = "ZZ";
            ISA07 = "ZZ";
            ISA08 = "BPOBML";
            ISA11 = "U";
            ISA12 = "00401";
            ISA13 = 0;
            ISA14 = "0";
            ISA15 = "P";
            ISA16 = ">";
        }

        /// <summary>
        /// Validation mutates ISA02, ISA04, ISA06 and ISA08 by padding them, and the padding stays
        /// in the fields. Edi_945_Guarda trims these values again before storing them.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaSegmentCode();
            // Padding happens before the checks, so ISA02 and ISA04 of up to 10 characters, even
            // null, always reach length 10.
            ISA02 = fixLength(ISA02, 10);
            ISA04 = fixLength(ISA04, 10);

            // ISA02 and ISA04 are checked only when ISA01 is 03. Otherwise their padded values are
            // written without checks.
            if(ISA01 == Isa01.ISA01_03_Additional_Data_Identification){
                validaElemento("ISA02 - Authorization_Information", ISA02, 10, 10);
                validaElemento("ISA04 - Security_Information", ISA04, 10, 10);
            }

            validaElemento("ISA03 - Security information Qualifier - Password", ISA03, 2, 2);
            validaElemento("ISA05 - Interchange ID Qualifier", ISA05, 2, 2);
            // After padding to 15, any sender ID of up to 15 characters passes this check,
            // including null. Only a longer value fails.
            ISA06 = fixLength(ISA06, 15);
            validaElemento("ISA06 - Interchange Sender ID - MELVIFEN_ID", ISA06, 15, 15);
            validaElemento("ISA07 - Interchange ID Qualifier", ISA07, 2, 2);
            ISA08 = fixLength(ISA08, 15);
            validaElemento("ISA08 - Interchange Receiver ID", ISA08, 15, 15);
            validaElemento("ISA09 - Interchange Date", ISA09);
            validaElemento("ISA10 - Interchange Time", ISA10);
            validaElemento("ISA11 - Interchange Control Standards Identifier", ISA11, 1, 1);
            validaElemento("ISA12 - Interchange Control Version Number", ISA12, 5, 5);
            validaElemento("ISA13 - Interchange Control Number", ISA13);
            validaElemento("ISA14 - Acknowledgment Requested", ISA14, 1, 1);
            validaElemento("ISA15 - Usage Indicator", ISA15, 1, 1);
            validaElemento("ISA16 - Component Element Separator", ISA16, 1, 1);

            return esValido;
        }

        /// <summary>
        /// Writes every element in order. ISA09 uses a two-digit year, ISA10 uses HHmm, and ISA13
        /// is zero-padded to nine digits, so 57 gives *000000057.
        /// </summary>
        public override string ToString()
        {
            if (Valido()) 
            {
                _ToString += this.SegmentCode;
                // ISA01 becomes "00" or "03" here, matching the stored value.
                _ToString += ediStr("0" + ((int)ISA01).ToString());
                _ToString += ediStr(ISA02) + ediStr(ISA03) + ediStr(ISA04) + ediStr(ISA05) + ediStr(ISA06);
                _ToString += ediStr(ISA07) + ediStr(ISA08) + ediDate6(ISA09) + ediTime4(ISA10);
                _ToString += ediStr(ISA11) + ediStr(ISA12) + ediStr(ISA13.ToString("000000000")) + ediStr(ISA14) + ediStr(ISA15) + ediStr(ISA16);
                _ToString += endOfLine;
            }
            return _ToString;
        }
    }

    public class Gs : Segmento
    {
        #region Propiedades
        public string GS01 { get; set; }
        public string GS02 { get; set; }
        public string GS03 { get; set; }
        public DateTime GS04 { get; set; }
        public DateTime GS05 { get; set; }
        public int GS06 { get; set; }
        public string GS07 { get; set; }
        public string GS08 { get; set; }

        #endregion

        /// <summary>
        /// These defaults stand until they are overwritten. GS06 is replaced both by
        /// cargaCabeceraDeControl and by the ID assigned in Edi_945_Guarda.
        /// </summary>
        public Gs() 
        {
            this.SegmentCode = "GS";
            this.GS01 = "SW";
            this.GS03 = "BPOBML";
            this.GS06 = 94;
            this.GS07 = "X";
            this.GS08 = "004010";
        }

        /// <summary>
        /// GS02 has no default, so it must be supplied. GS06 must be non-zero with 1 to 9 digits.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("GS01 - Functional Identifier Code", GS01, 2, 2);
            validaElemento("GS02 - Interchange Sender ID - MELVIFEN_ID", GS02, 2, 15);
            validaElemento("GS03 - Application Receiver's Code", GS03, 2, 15);
            validaElemento("GS04 - Date", GS04);
            validaElemento("GS05 - Time", GS05);
            validaElemento("GS06 - Group Control Number", GS06, 1, 9);
            validaElemento("GS07 - Responsible Agency Code", GS07, 1, 2);
            validaElemento("GS08 - Version / Release / Industry Identifier Code", GS08, 1, 12);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // GS04 is written with a four-digit year, unlike ISA09. GS06 is written without
                // padding.
                _ToString = SegmentCode + ediStr(GS01) + ediStr(GS02) + ediStr(GS03) + ediDate8(GS04) + ediTime4(GS05) + ediStr(GS06) + ediStr(GS07) + ediStr(GS08) + endOfLine;
            }
            return _ToString;
        }
    }

    public class St : Segmento
    {
        #region Propiedades

        public St01 ST01;
        public string ST02 { get; set; }

        #endregion

        public St() { SegmentCode = "ST"; }

        /// <summary>
        /// ST02 is parsed as an integer and zero-padded before the length check, so "1" becomes
        /// "0001" and passes 4 to 9. A null or non-numeric ST02 throws here instead of adding a
        /// message.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("ST02 - Transaction Set Control Number", int.Parse(ST02).ToString("0000"), 4, 9);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // ST01 is written as its numeric enum value, for example *945, followed by the
                // padded control number.
                _ToString = SegmentCode + ediStr((int)ST01) + ediStr(int.Parse(ST02).ToString("0000")) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w06 : Segmento
    {
        #region Propiedades
        public string W0601 { get; set; }
        public string W0602 { get; set; }
        public DateTime W0603 { get; set; }
        public string W0604 { get; set; }
        public string W0605 { get; set; }
        public string W0606 { get; set; }

        #endregion

        /// <summary>
        /// W0601 starts as "F" and must stay exactly one character.
        /// </summary>
        public w06()
        {
            this.SegmentCode = "W06";
            this.W0601 = "F";
        }

        /// <summary>
        /// W0602 and W0606 are optional but capped at 22 characters. W0605 is never checked. W0603
        /// is a required date.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";
                        
            validaElemento("W0601 - Reporting Code", W0601, 1, 1);
            validaElemento("W0602 - Depositor Order Number", W0602, 1, 22, false);
            validaElemento("W0603 - Depositor Order Number", W0603);
            validaElemento("W0604 - Shipment Identification Number", W0604, 1, 30);
            validaElemento("W0605", W0605, 0, 0, false);
            validaElemento("W0606 - Purchase Order Number", W0606, 1, 22, false);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // ediStr treats every element as required for output, so an empty optional element
                // still leaves its separator. For example, an empty W0605 produces "**" between
                // W0604 and W0606.
                _ToString = SegmentCode + ediStr(W0601) + ediStr(W0602) + ediDate8(W0603) + ediStr(W0604) + ediStr(W0605) + ediStr(W0606) + endOfLine;
            }
            return _ToString;
        }
    }

    public class n1 : Segmento
    {
        #region Propiedades
        public string N101 { get; set; }
        public string N102 { get; set; }
        public string N103 { get; set; }
        public string N104 { get; set; }
        #endregion

        public n1() 
        {
            this.SegmentCode = "N1";
        }

        /// <summary>
        /// All four elements are required, with the length ranges below.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("N101 - Entity Identifier Code", N101, 2, 3);
            validaElemento("N102 - Name", N102, 1, 60);
            validaElemento("N103 - Identification Code Qualifier", N103, 1, 2);
            validaElemento("N104 - Identification Code", N104, 2, 80);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(N101) + ediStr(N102) + ediStr(N103) + ediStr(N104) + endOfLine;
            }
            return _ToString;
        }
    }
    
    public class n3 : Segmento 
    {
        #region Propiedades

        public string N301 { get; set; }

        #endregion

        public n3() 
        {
            this.SegmentCode = "N3";
        }

        public bool Valido()
        {
            
            esValido = true;
            _ToString = "";

            // One address line of 1 to 55 characters.
            validaElemento("N301 - Address Information", N301, 1, 55);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(N301) + endOfLine;
            }
            return _ToString;
        }
    }

    public class n4 : Segmento 
    {
        #region Propiedades
        public string N401 { get; set; }
        public string N402 { get; set; }
        public string N403 { get; set; }
        public string N404 { get; set; }
        #endregion

        public n4() 
        {
            this.SegmentCode = "N4";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // All four elements are required; the state code must be exactly two characters.
            validaElemento("N401 - City Name", N401, 2, 30);
            validaElemento("N402 - State or Province Code", N402, 2, 2);
            validaElemento("N403 - Postal Code", N403, 3, 15);
            validaElemento("N404 - Country Code", N404, 2, 3);
            
            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(N401) + ediStr(N402) + ediStr(N403) + ediStr(N404) + endOfLine;
            }
            return _ToString;
        }
    }

    /// <summary>
    /// Groups one party's N1, N3 and N4 segments. It has no segment code of its own and renders as
    /// three lines.
    /// </summary>
    public class LOOP0100 : Segmento 
    {
        #region Propiedades
        public n1 N1;
        public n3 N3;
        public n4 N4;
        public int ID_Edi_945_Direccion { get; set; }
        #endregion

        public LOOP0100() { }

        /// <summary>
        /// A null sub-segment is reported by name; an invalid one contributes its own messages.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            if (N1 == null)
            {
                _ToString += "No se ha especificado el Segmento N1|";
                esValido = false;
            }
            else if (!N1.Valido())
            {
                _ToString += N1.ToString();
                esValido = false;
            }

            if (N3 == null)
            {
                _ToString += "No se ha especificado el Segmento N3|";
                esValido = false;
            }
            else if (!N3.Valido())
            {
                _ToString += N3.ToString();
                esValido = false;
            }

            if (N4 == null)
            {
                _ToString += "No se ha especificado el Segmento N4|";
                esValido = false;
            }
            else if (!N4.Valido())
            {
                _ToString += N4.ToString();
                esValido = false;
            }

            return esValido;
        }

        /// <summary>
        /// Valido has just cleared the buffer, so the three lines are appended to an empty string.
        /// </summary>
        public override string ToString()
        {
            if (Valido())
            {
                _ToString += N1.ToString();
                _ToString += N3.ToString();
                _ToString += N4.ToString();
            }
            return _ToString;
        }
    }

    /// <summary>
    /// Used both as the optional header reference and as the required reference inside each
    /// LOOP0310.
    /// </summary>
    public class n9 : Segmento 
    {
        #region Propiedades
        public string N901 { get; set; }
        public string N902 { get; set; }
        #endregion

        public n9() 
        {
            this.SegmentCode = "N9";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("N901 - Reference Identification Qualifier", N901, 2, 3);
            validaElemento("N902 - Reference Identification", N902, 1, 30);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(N901) + ediStr(N902) + endOfLine;
            }
            return _ToString;
        }
    }

    public class g62 : Segmento 
    {
        #region Propiedades
        public string G6201 { get; set; }
        public DateTime G6202 { get; set; }//*Fecha*yyyyMMdd
        public string G6203 { get; set; }
        public Nullable<DateTime> G6204 { get; set; }//Hora*HHmm
        public int ID_Edi_945_Fecha { get; set; }
        #endregion

        public g62() {
            this.SegmentCode = "G62";
        }

        /// <summary>
        /// G6201 and G6202 are required. G6203 and G6204 are optional, with G6203 capped at 2
        /// characters.
        /// </summary>
        public bool Valido() 
        {
            esValido = true;
            _ToString = "";

            validaElemento("G6201 - Date Qualifier", G6201, 2, 2);
            validaElemento("G6202 - Date", G6202);
            validaElemento("G6203 - Time Qualifier", G6203, 1, 2, false);
            validaElemento("G6204 - Date", G6204, false);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // The optional elements drop their separators when empty. With no G6203 and no
                // G6204, the line ends right after the eight-digit date.
                _ToString = SegmentCode + ediStr(G6201) + ediDate8(G6202) + ediStr(G6203, false) + ediTime4(G6204, false) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w10 : Segmento 
    {
        #region Propiedades
        public string W1001 { get; set; }
        public int W1002 { get; set; }
        #endregion

        public w10() 
        {
            this.SegmentCode = "W10";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("W1001 - Unit Load Option Code", W1001, 2, 2);
            // W1002 must be non-zero with at most 3 digits, so values from 1 to 999 pass.
            validaElemento("W1002 - Quantity of Pallets Shipped", W1002, 1, 3);
            
            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(W1001) + ediStr(W1002) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w27 : Segmento 
    {
        #region Propiedades
        public string W2701 { get; set; }
        public string W2702 { get; set; }
        public string W2703 { get; set; }
        public string W2704 { get; set; }
        #endregion

        public w27() 
        {
            this.SegmentCode = "W27";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // All four elements are required, with the length ranges below.
            validaElemento("W2701 - Tranportation Method/Type Code", W2701, 1, 2);
            validaElemento("W2702 - Standard Carrier Alpha Code", W2702, 2, 4);
            validaElemento("W2703 - Routing", W2703, 1, 35);
            validaElemento("W2704 - Shipment Method of Payment", W2704, 2, 2);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(W2701) + ediStr(W2702) + ediStr(W2703) + ediStr(W2704) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w28 : Segmento 
    {
        #region Propiedades
        public string W2801 { get; set; }
        public string W2802 { get; set; }
        public string W2803 { get; set; }
        public string W2804 { get; set; }
        public string W2805 { get; set; }
        public string W2806 { get; set; }
        public string W2807 { get; set; }
        public string W2808 { get; set; }
        #endregion

        public w28() 
        {
            this.SegmentCode = "W28";
        }

        /// <summary>
        /// Only W2801 and W2808 are checked; W2802 to W2807 may hold anything, including nothing.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("W2801 - Consolitation Code", W2801, 1, 1);
            validaElemento("W2808 - Bill of Lading/Waybill Number", W2808, 1, 12);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // The unchecked elements are still written with their separators, so empty ones
                // appear as consecutive "*" characters.
                _ToString = SegmentCode + ediStr(W2801) + ediStr(W2802) + ediStr(W2803) + ediStr(W2804) + ediStr(W2805) + ediStr(W2806) + ediStr(W2807) + ediStr(W2808) + endOfLine;
            }
            return _ToString;
        }
    }

    public class Lx : Segmento 
    {
        #region Propiedades
        public int LX01 { get; set; }
        #endregion

        public Lx() 
        {
            this.SegmentCode = "LX";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // LX01 must be non-zero with at most 6 digits.
            validaElemento("LX01 - Assigned Number", LX01, 1, 6);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(LX01) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w12 : Segmento 
    {
        #region Propiedades
        public string W1201 { get; set; }
        public int W1202 { get; set; }
        public int W1203 { get; set; }
        public int W1204 { get; set; }
        public string W1205 { get; set; }
        public string W1206 { get; set; }
        public string W1207 { get; set; }
        public string W1208 { get; set; }
        public string W1209 { get; set; }//VC
        public float W1210 { get; set; }
        public string W1211 { get; set; }
        public string W1212 { get; set; }
        public string W1213 { get; set; }//VC
        public string W1214 { get; set; }//DDI
        public string W1215 { get; set; }//DDI
        public string W1216 { get; set; }//VC
        public string W1217 { get; set; }
        public string W1218 { get; set; }
        public string W1219 { get; set; }//DDI
        public string W1220 { get; set; }//DDI
        public string W1221 { get; set; }
        public string W1222 { get; set; }
        #endregion

        public w12() 
        {
            this.SegmentCode = "W12";
        }

        /// <summary>
        /// Some elements are required and carry the length limits below. W1204 may be 0. The (0, 0,
        /// false) calls never fail, so those elements are free-form.
        /// </summary>
        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("W1201 - Shipment/Order Status Code", W1201, 2, 2);
            validaElemento("W1202 - Quantity Ordered", W1202, 1, 15);
            validaElemento("W1203 - Number of Units Shipped", W1203, 1, 10);
            validaElemento("W1204 - Quantity Difference", W1204, 1, 9, false);
            validaElemento("W1205 - Unit or Basis for Measurement Code", W1205, 2, 2);
            validaElemento("W1206 - U.P.C. Case Code", W1206, 1, 25);
            validaElemento("W1207 - Product/Service ID Quialifier", W1207, 2, 2);
            validaElemento("W1208 - Product/Service ID", W1208, 1, 48);
            validaElemento("W1209 - No implementado", W1209, 0, 0, false);
            validaElemento("W1210 - Weight", W1210, 1, 10);
            validaElemento("W1211 - Weight Qualifier", W1211, 1, 2);
            validaElemento("W1212 - Weight Unit Code", W1212, 1, 1);
            validaElemento("W1213 - No implementado", W1213, 0, 0, false);
            validaElemento("W1214 - No implementado", W1214, 0, 0, false);
            validaElemento("W1215 - No implementado", W1215, 0, 0, false);
            validaElemento("W1216 - No implementado", W1216, 0, 0, false);
            validaElemento("W1217 - Product/Service ID Qualifier - GTIN", W1217, 2, 2);
            validaElemento("W1218 - Product/Service ID - GTIN", W1218, 1, 48, false);
            validaElemento("W1219 - No implementado", W1219, 0, 0, false);
            validaElemento("W1220 - No implementado", W1220, 0, 0, false);
            validaElemento("W1221 - Product/Service ID Qualifier - SSCC", W1221, 2, 2);
            validaElemento("W1222 - Product/Service ID - SSCC", W1222, 1, 48);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // All 22 elements are always written in position order. A null element becomes a
                // bare "*", so positions never shift.
                _ToString = SegmentCode + ediStr(W1201) + ediStr(W1202) + ediStr(W1203) + ediStr(W1204) + ediStr(W1205) + ediStr(W1206)
                    + ediStr(W1207) + ediStr(W1208) + ediStr(W1209) + ediStr(W1210) + ediStr(W1211) + ediStr(W1212) + ediStr(W1213) + ediStr(W1214) + ediStr(W1215)
                    + ediStr(W1216) + ediStr(W1217) + ediStr(W1218) + ediStr(W1219) + ediStr(W1220) + ediStr(W1221) + ediStr(W1222) + endOfLine;
            }
            return _ToString;
        }
    }

    public class w03 : Segmento 
    {
        #region Propiedades
        public int W0301 { get; set; } //Campo entero
        public float W0302 { get; set; } //Campo Real
        public string W0303 { get; set; } //Campo carácter
        #endregion

        public w03() 
        {
            this.SegmentCode = "W03";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // W0301 and W0302 must be non-zero. W0302's limit applies to its text form, decimal
            // point included.
            validaElemento("W0301 - Number of Units Shipped", W0301, 1, 10);
            validaElemento("W0302 - Weight", W0302, 1, 10);
            validaElemento("W0303 - Unit or Basis for Measurement Code", W0303, 2, 2);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(W0301) + ediStr(W0302) + ediStr(W0303) + endOfLine;
            }
            return _ToString;
        }
    }

    /// <summary>
    /// Groups one line item's LX, W12 and N9 segments. It has no segment code of its own and
    /// renders as three lines.
    /// </summary>
    public class LOOP0310 : Segmento 
    {
        #region Propiedades
        public Lx LX;
        public w12 W12;
        public n9 N9;
        public int ID_Edi_945_Detalle { get; set; }
        #endregion

        public LOOP0310() { }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            if (LX == null)
            {
                _ToString += "No se ha especificado el Segmento LX|";
                esValido = false;
            }
            else if (!LX.Valido()){
                _ToString += LX.ToString();
                esValido = false;
            }

            if (W12 == null)
            {
                _ToString += "No se ha especificado el Segmento W12|";
                esValido = false;
            }
            else if (!W12.Valido()){
                _ToString += W12.ToString();
                esValido = false;
            }

            // Unlike the header N9, the item N9 is required here.
            if (N9 == null)
            {
                _ToString += "No se ha especificado el Segmento N9|";
                esValido = false;
            }
            else if (!N9.Valido())
            {
                _ToString += N9.ToString();
                esValido = false;
            }

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString += LX.ToString();
                _ToString += W12.ToString();
                _ToString += N9.ToString();
                
            }
            return _ToString;
        }
    }

    public class Se : Segmento 
    {
        #region Propiedades
        public int SE01 { get; set; }
        public int SE02 { get; set; }
        #endregion

        public Se() 
        {
            SegmentCode = "SE";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // SE01 must be non-zero. SE02 may be 0, but it is capped at 9 digits.
            validaElemento("SE01 - Number of Included Segments", SE01, 1, 10);
            validaElemento("SE02 - Transaction Set Control Number", SE02, 0, 9);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // SE02 is zero-padded to four digits, so 1 gives 0001 and matches ST02.
                _ToString = SegmentCode + ediStr(SE01) + ediStr(SE02.ToString("0000")) + endOfLine;
            }
            return _ToString;
        }
    }

    public class Ge : Segmento 
    {
        #region Propiedades
        public int GE01 { get; set; }
        public int GE02 { get; set; }
        #endregion

        /// <summary>
        /// Both defaults are overwritten by cargaCabeceraDeControl, and GE02 again by the ID
        /// assigned in Edi_945_Guarda.
        /// </summary>
        public Ge() 
        {
            this.SegmentCode = "GE";
            this.GE01 = 1;
            this.GE02 = 94;
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            validaElemento("GE01 - Number of Transaction Sets Included", GE01, 1, 6);
            validaElemento("GE02 - Group Control Number", GE02, 1, 9);

            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                _ToString = SegmentCode + ediStr(GE01) + ediStr(GE02) + endOfLine;
            }
            return _ToString;
        }
    }

    public class Iea : Segmento 
    {
        #region Propiedades
        public int IEA01 { get; set; }
        public int IEA02 { get; set; }
        #endregion

        public Iea() 
        {
            this.SegmentCode = "IEA";
        }

        public bool Valido() 
        {
            
            esValido = true;
            _ToString = "";

            // IEA01 must be non-zero with at most 5 digits. IEA02 may be 0 but is capped at 9
            // digits.
            validaElemento("IEA01 - Number of Included Functional Groups", IEA01, 1, 5);
            validaElemento("IEA02 - Interchange Control Number", IEA02, 0, 9);
            
            return esValido;
        }

        public override string ToString()
        {
            if (Valido())
            {
                // IEA02 is zero-padded to nine digits like ISA13, and Edi_945_Guarda sets both
                // from the same ID so they match.
                _ToString = SegmentCode + ediStr(IEA01) + ediStr(IEA02.ToString("000000000")) + endOfLine;
            }
            return _ToString;
        }
    }

    #endregion
    #endregion
}
