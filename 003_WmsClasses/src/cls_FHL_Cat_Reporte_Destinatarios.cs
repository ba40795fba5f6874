/*
 * Reads and writes report recipients through stored procedures in the database named by
 * BasedeDatos, which must be set before any call. Guardar inserts or updates one recipient and
 * reports errors through ErrorReporte_Destinatario. BuscaDestinatarios lists the recipients for a
 * menu id, and EnviaReporte in ClsUtilities reads their reDes_CorreoElectronico column.
 * EliminaDestinatarios removes one recipient by id. All three methods use the ds field as their
 * result target.
 */
using System;
using System.Data;

public class cls_FHL_Cat_Reporte_Destinatarios
{
    DataAccess oData = new DataAccess();
    DataSet ds = new DataSet();
    public cls_FHL_Cat_Reporte_Destinatarios() { }
    public int ID_ReporteDestinatario { get; set; }
    public int ID_Menu { get; set; }
    public int ID_PersonaRegistro { get; set; }
    public string reDes_PersonasDestinatarios { get; set; }
    public string reDes_CorreoElectronico { get; set; }
    public DateTime reDes_FechaRegistro { get; set; }
    public string ErrorReporte_Destinatario { get; set; }
    public string BasedeDatos { get; set; }
    public bool Guardar()
    {
        oData.DataBase = BasedeDatos;
        bool bOk = false;
        // Text values have single quotes doubled so they stay inside their SQL literals, e.g. d'x
        // becomes d''x; null text is sent as an empty string.
        oData.Sentencia = "exec sp_FHL_ReporteDestinatario " + ID_ReporteDestinatario.ToString()
                      + "," + ID_Menu.ToString() + "," + ID_PersonaRegistro.ToString() + ",'" +
                       (reDes_PersonasDestinatarios ?? "").Replace("'", "''") + "','" +
                      (reDes_CorreoElectronico ?? "").Replace("'", "''") + "'";
        try
        {
            oData.GetData(ref ds);
            // The procedure's first row reports the outcome: Error 0 means success, and any other
            // value puts its Descripcion into ErrorReporte_Destinatario. A missing row or a
            // non-numeric Error goes to the catch, which stores the exception message instead.
            if (int.Parse(ds.Tables[0].Rows[0]["Error"].ToString()) == 0)
            {
                // An id of 0 marks a new recipient; the id the procedure generated is read back so
                // later calls address the same row.
                if (ID_ReporteDestinatario == 0)
                {
                    ID_ReporteDestinatario = int.Parse(ds.Tables[0].Rows[0]["ID_ReporteDestinatario"].ToString());
                }
                bOk = true;
            }
            else
            {
                ErrorReporte_Destinatario = ds.Tables[0].Rows[0]["Descripcion"].ToString();
                bOk = false;
            }
        }
        catch (Exception ex)
        {
            ErrorReporte_Destinatario = ex.Message;
            bOk = false;
        }
        return bOk;
    }
    public DataSet BuscaDestinatarios()
    {
        oData.DataBase = BasedeDatos;
        // reDes_PersonasDestinatarios is passed as a second filter; EnviaReporte never sets it, so
        // an empty string is sent there.
        oData.Sentencia = "Exec sp_FHL_Reporte_DestinatariosConsulta " + ID_Menu.ToString() + ",'" + (reDes_PersonasDestinatarios ?? "").Replace("'", "''") + "'";
        oData.GetData(ref ds);
        return ds;
    }
    public bool EliminaDestinatarios()
    {
        bool bOk = false;
        oData.DataBase = BasedeDatos;
        oData.Sentencia = "Exec sp_FHL_Reporte_DestinatariosElimina " + ID_ReporteDestinatario.ToString();
        try
        {
            // Success here means only that the call did not throw; unlike Guardar, no result
            // column is checked.
            oData.GetData(ref ds);
            bOk = true;
        }
        catch (Exception ex)
        {
            bOk = false;
            ErrorReporte_Destinatario = ex.Message;
        }
        return bOk;
    }
}
