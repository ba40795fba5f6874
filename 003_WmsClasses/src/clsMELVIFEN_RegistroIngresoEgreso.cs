/*
 * Sends option 1 and the ticket to sp_MELVIFEN_FacturacionEnvioCuentas on the configured database;
 * BasedeDatos and Ticket must be set before the call.
 */
using System;

/// <summary>
/// Totals the charges for one ticket through sp_MELVIFEN_FacturacionEnvioCuentas.
/// </summary>
public class clsMELVIFEN_RegistroIngresoEgreso
{

	string lSt_DataBase;
    string lSt_Ticket;

    DataAccess loData = new DataAccess();

    System.Data.DataSet ldsEstatus = new System.Data.DataSet();

    public clsMELVIFEN_RegistroIngresoEgreso()
	{
       
	}

    public System.Data.DataSet CalculoRegistroCobros()
    {

        loData.DataBase = BasedeDatos;
        // Ticket must be non-null. It is trimmed and its single quotes doubled, so " T'1 " is sent
        // as 'T''1'.
        loData.Sentencia = "Exec sp_MELVIFEN_FacturacionEnvioCuentas 1,'" + Ticket.ToString().Trim().Replace("'", "''") + "' ";
        loData.GetData(ref ldsEstatus);
        return ldsEstatus;
    }



    public string BasedeDatos
    {
        get { return lSt_DataBase; }
        set { lSt_DataBase = value; }
    }//--

    public string Ticket
    {
        get { return lSt_Ticket; }
        set { lSt_Ticket = value; }
    }//--



}
