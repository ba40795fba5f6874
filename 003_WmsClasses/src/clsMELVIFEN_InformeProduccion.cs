/*
 * Turns a report name plus a set of optional production filters into the values a report viewer
 * needs. The caller sets Reporte and any filter properties, then calls Informes, which picks a
 * builder by Reporte. The builder stores an EXECUTE statement, or a parameter name and value, in
 * Parametros, and a report name in ValorParametros and ReporteCrystal; Informes then copies those
 * three into its ref arguments. generaListaDeParametros builds the named argument list from only
 * the filters that hold a value. InformesExcel separately opens an Excel file named after Reporte.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class clsMELVIFEN_InformeProduccion
{
    DataAccess oData = new DataAccess();
    public clsMELVIFEN_InformeProduccion()
	{
	}

    /// <summary>
    /// Stores the trimmed _sBase in sBase, then runs the three-argument overload. A null _sBase
    /// throws at Trim before any report is chosen.
    /// </summary>
    public void Informes(ref string Params, ref string ValParams, ref string _ReporteCrystal, string _sBase)
    {
        sBase = _sBase.Trim();
        Informes(ref Params, ref ValParams, ref _ReporteCrystal);
    }
    public void Informes(ref string Params, ref string ValParams, ref string _ReporteCrystal)
    {
        // Reporte is matched exactly and case-sensitively. A name not listed runs no builder, so
        // the values copied out below are whatever Parametros, ValorParametros and ReporteCrystal
        // already held, which is null on a fresh object.
        switch (Reporte)
        {
            case "OrdenProduccionDesempeno":
                OrdenProduccionDesempeno();
                break;
            case "DetalleComponentesTarima":
                DetalleComponentesTarima();
                break;
            case "DevolucionInconformidadEnLinea":
                DevolucionInconformidadEnLinea();
                break;
            case "RegistroInconformidadEnLinea":
                RegistroInconformidadEnLinea();
                break;
            case "RetrabajoLoteRechazado":
                RetrabajoLoteRechazado();
                break;
            case "DespejeDeLinea":
                DespejeDeLinea();
                break;
            case "ProduccionPorEstacion":
                ProduccionPorEstacion();
                break;
            case "ProductoTerminadoEmbarcado":
                ProductoTerminadoEmbarcado();
                break;
            case "PortadaCoPacking":
                PortadaCoPacking();
                break;
            case "FacturacionProduccion":
                FacturacionProduccion();
                break;
            case "OrdenProduccionEjecucion":
                OrdenProduccionEjecucion();
                break;
        }
        // The ref arguments are overwritten only here, after the chosen builder has run.
        Params = Parametros;
        ValParams = ValorParametros;
        _ReporteCrystal = ReporteCrystal;
    }

    /// <summary>
    /// Like every other statement builder here, this puts the procedure call plus the filter list
    /// into Parametros, uses one report name for both ValorParametros and ReporteCrystal, and sets
    /// Excel to "2". With no filters set, the statement ends right after the procedure name.
    /// </summary>
    private void OrdenProduccionDesempeno()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionDesempeno " + generaListaDeParametros();
        ValorParametros = "OrdenProduccionDesempeno";
        ReporteCrystal = "OrdenProduccionDesempeno";
        Excel = "2";
    }
    private void OrdenProduccionEjecucion()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionEjecucion " + generaListaDeParametros();
        ValorParametros = "OrdenProduccionEjecucion";
        ReporteCrystal = "OrdenProduccionEjecucion";
        Excel = "2";
    }
    private void FacturacionProduccion()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_OrdenProduccionFacturacion " + generaListaDeParametros();
        ValorParametros = "FacturacionProduccion";
        ReporteCrystal = "FacturacionProduccion";
        Excel = "2";
    }
    /// <summary>
    /// Unlike the other builders, Parametros holds a single parameter name, and ValorParametros
    /// holds ID_IncidenciaOrdenProduccion as is, neither trimmed nor escaped. ReporteCrystal names
    /// a .rpt file, and Excel is left unchanged.
    /// </summary>
    private void PortadaCoPacking()
    {
        Parametros = "@ID_Incidencia";
        ValorParametros = ID_IncidenciaOrdenProduccion;
        ReporteCrystal = "PortadaCoPacking.rpt";
    }
    private void ProductoTerminadoEmbarcado()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_ProductoTerminadoEmbarcado " + generaListaDeParametros();
        ValorParametros = "ProductoTerminadoEmbarcado";
        ReporteCrystal = "ProductoTerminadoEmbarcado";
        Excel = "2";
    }
    private void ProduccionPorEstacion()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_ProduccionPorEstacion " + generaListaDeParametros();
        ValorParametros = "ProduccionPorEstacion";
        ReporteCrystal = "ProduccionPorEstacion";
        Excel = "2";
    }
    private void DespejeDeLinea()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_DespejeDeLinea " + generaListaDeParametros();
        ValorParametros = "DespejeDeLinea";
        ReporteCrystal = "DespejeDeLinea";
        Excel = "2";
    }
    private void RetrabajoLoteRechazado()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_RetrabajoLoteRechazado " + generaListaDeParametros();
        ValorParametros = "RetrabajoLoteRechazado";
        ReporteCrystal = "RetrabajoLoteRechazado";
        Excel = "2";
    }
    private void RegistroInconformidadEnLinea()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_RegistroInconformidadEnLinea " + generaListaDeParametros();
        ValorParametros = "RegistroInconformidadEnLinea";
        ReporteCrystal = "RegistroInconformidadEnLinea";
        Excel = "2";
    }
    private void DevolucionInconformidadEnLinea()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_DevolucionInconformidadEnLinea " + generaListaDeParametros();
        ValorParametros = "DevolucionInconformidadEnLinea";
        ReporteCrystal = "DevolucionInconformidadEnLinea";
        Excel = "2";
    }
    private void DetalleComponentesTarima()
    {
        Parametros = "EXECUTE sp_MELVIFEN_RPT_DetalleComponentesTarima " + generaListaDeParametros();
        ValorParametros = "DetalleComponentesTarima";
        ReporteCrystal = "DetalleComponentesTarima";
        Excel = "2";
    }

    /// <summary>
    /// A filter is added only when it holds a value. Strings must be non-blank and are trimmed,
    /// quote-escaped and quoted; integers must be above zero; dates must differ from
    /// DateTime.MinValue and are written as yyyyMMdd HH:mm:ss. Every included piece ends in a comma
    /// so the pieces can be concatenated in any combination.
    /// </summary>
    private string generaListaDeParametros()
    {
        string ListaParametros =
            (ID_IncidenciaOrdenProduccion == null || ID_IncidenciaOrdenProduccion.Trim().Length == 0 ? "" : "@ID_IncidenciaOrdenProduccion = '" + EscapaTexto(ID_IncidenciaOrdenProduccion.Trim()) + "',") +
            (Referencia == null || Referencia.Trim().Length == 0 ? "" : "@Referencia = '" + EscapaTexto(Referencia.Trim()) + "',") +
            (NumeroTarimaProduccionInicio <= 0 ? "" : "@NumeroTarimaProduccionInicio = " + NumeroTarimaProduccionInicio.ToString() + ",") +
            (NumeroTarimaProduccionTermino <= 0 ? "" : "@NumeroTarimaProduccionTermino = " + NumeroTarimaProduccionTermino.ToString() + ",") +
            (FechaProduccionInicio == DateTime.MinValue ? "" : "@FechaProduccionInicio = '" + FechaProduccionInicio.ToString("yyyyMMdd HH:mm:ss") + "'," ) +
            (FechaProduccionTermino == DateTime.MinValue ? "" : "@FechaProduccionTermino = '" + FechaProduccionTermino.ToString("yyyyMMdd HH:mm:ss") + "'," ) +
            (ID_ProductoTerminado <= 0 ? "" : "@ID_ProductoTerminado = " + ID_ProductoTerminado.ToString() + ",") + 
            (ID_LineaProduccion <= 0 ? "" : "@ID_LineaProduccion = " + ID_LineaProduccion.ToString() + ",") +
            (ID_EstacionProduccion <= 0 ? "" : "@ID_EstacionProduccion = " + ID_EstacionProduccion.ToString() + ",") +
            (LoteComponente == null || LoteComponente.Trim().Length == 0 ? "" : "@LoteComponente = '" + EscapaTexto(LoteComponente.Trim()) + "',") +
            (LoteDeProduccion == null || LoteDeProduccion.Trim().Length == 0 ? "" : "@LoteDeProduccion = '" + EscapaTexto(LoteDeProduccion.Trim()) + "',") +
            (ID_Inconformidad <= 0 ? "" : "@ID_Inconformidad = " + ID_Inconformidad.ToString() + ",");
        // Example: Referencia = "R1" and ID_LineaProduccion = 3, with everything else unset, build
        // "@Referencia = 'R1',@ID_LineaProduccion = 3," and the trailing comma is cut off. With
        // nothing set the result is "", and Substring is skipped, since a length of -1 would throw
        // ArgumentOutOfRangeException.
        return (ListaParametros.Length == 0 ? "" : ListaParametros.Substring(0, ListaParametros.Length - 1));
    }

    /// <summary>
    /// Doubles each single quote so that text such as O'Neil stays inside its quoted literal as
    /// O''Neil; null is returned as null.
    /// </summary>
    private static string EscapaTexto(string valor)
    {
        return valor == null ? null : valor.Replace("'", "''");
    }

    /// <summary>
    /// Opens the workbook at path + "\" + the trimmed Reporte + ".xls" with FlexCel's XlsFile. A
    /// null Reporte throws before any file is touched.
    /// </summary>
    public void InformesExcel(string BaseDeDatos, string path)
    {
        DataSet myDataSet = new DataSet();
        string NomArchivoExcel = (Reporte.ToString().Trim() + ".xls");
        FlexCel.XlsAdapter.XlsFile Arch = new FlexCel.XlsAdapter.XlsFile(true);
        Arch.Open(path + "\\" + NomArchivoExcel);
    }
    public string Archivo { get; set; }
    public string Referencia { get; set; }
    public string Cuenta { get; set; }
    public string CuentaReporte { get; set; }
    public string producto { get; set; }
    /// <summary>
    /// Selects the builder in Informes and also names the workbook in InformesExcel.
    /// </summary>
    public string Reporte { get; set; }
    public string ReporteCrystal { get; set; }
    public string Excel { get; set; }
    public string tablaPlantilla { get; set; }
    public string Parametros { get; set; }
    public string ValorParametros { get; set; }
    public String sBase { get; set; }


    public String ID_IncidenciaOrdenProduccion { get; set; }
    public int NumeroTarimaProduccionInicio { get; set; }
    public int NumeroTarimaProduccionTermino { get; set; }
    /// <summary>
    /// DateTime.MinValue, the value an unset property holds, means this date filter is left out.
    /// </summary>
    public DateTime FechaProduccionInicio { get; set; }
    public DateTime FechaProduccionTermino { get; set; }
    public string LoteDeProduccion { get; set; }
    public int ID_ProductoTerminado { get; set; }
    public int ID_ProductoComponente { get; set; }
    public int ID_Inconformidad { get; set; }
    public int ID_EstacionProduccion { get; set; }
    public int ID_LineaProduccion { get; set; }
    public string LoteComponente { get; set; }
}
