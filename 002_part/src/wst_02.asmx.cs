/*
 * An ASMX SOAP service with four web methods. Each method creates its processor object from
 * clsXML_Functions, gives it the database name from the "db" app setting, calls one processing
 * method, logs around the call and returns that method's string result unchanged. FHL_Wst_02 and
 * FHL_Wst_03 also set the application root as the outgoing JSON folder, but only FHL_Wst_02
 * follows processing with a save step. FHL_Wst_43 and FHL_Wst_44 are logged as inventory updates.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Configuration;

[WebService(Namespace = "http://tempuri.org/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[ToolboxItem(false)]
public class Wst_02 : System.Web.Services.WebService
{
    [WebMethod]
    public string FHL_Wst_02(string UUID, string JsonWst_02)
    {
        clsFHL_Log.Log("INICIA CONSUMO FHL_Wst_02");
        clsXML_Functions.clsMELVIFEN_Wst_02 Objeto01Wst_02 = new clsXML_Functions.clsMELVIFEN_Wst_02();
        // The setting is read on every call; if "db" is absent, AppSettings.Get returns null and
        // that null is assigned as is.
        Objeto01Wst_02.BaseDeDatos = ConfigurationManager.AppSettings.Get("db");
        // MapPath("~") resolves the physical folder of the web application root, used as the
        // output location.
        Objeto01Wst_02.Json_Ruta_Saliente = Server.MapPath("~");
        clsFHL_Log.Log("INICIA PROCESA FHL_Wst_02");
        string text = Objeto01Wst_02.Procesa(UUID, JsonWst_02);
        clsFHL_Log.Log("TERMINA PROCESA FHL_Wst_02");
        clsFHL_Log.Log("INICIA GUARDA JSON SALIDA FHL_Wst_02");
        // The save runs after Procesa, and its outcome does not change the returned text.
        Objeto01Wst_02.Json_Saliente_Guarda_Wst_02();
        clsFHL_Log.Log("TERMINA GUARDA JSON SALIDA FHL_Wst_02");
        clsFHL_Log.Log("TERMINA CONSUMO FHL_Wst_02");
        return text;
    }
    [WebMethod]
    public string FHL_Wst_43(string tipo, string ID_Incidencia)
    {
        clsFHL_Log.Log("INICIO ACTUALIZACIÓN DE INVENTARIO POR TICKET");
        clsXML_Functions.clsMELVIFEN_Wst_43 objetoWst_43 = new clsXML_Functions.clsMELVIFEN_Wst_43();
        objetoWst_43.BasedeDatos = ConfigurationManager.AppSettings.Get("db");
        clsFHL_Log.Log("INICIA PROCESA ACTUALIZACIÓN DE INVENTARIO POR TICKET");
        // Both arguments are passed through unchecked.
        string text = objetoWst_43.ProcesaActualizaStock(tipo, ID_Incidencia);
        clsFHL_Log.Log("TERMINA PROCESA ACTUALIZACIÓN DE INVENTARIO POR TICKET");
        return text;
    }
    [WebMethod]
    public string FHL_Wst_03(string UUID, string referencia)
    {
        clsFHL_Log.Log("INICIA CONSUMO FHL_Wst_03");
        clsXML_Functions.clsMELVIFEN_Wst_03 Objeto01Wst_03 = new clsXML_Functions.clsMELVIFEN_Wst_03();
        Objeto01Wst_03.BaseDeDatos = ConfigurationManager.AppSettings.Get("db");
        // The output path is set here as in FHL_Wst_02, though no save call follows in this
        // method.
        Objeto01Wst_03.Json_Ruta_Saliente = Server.MapPath("~");
        clsFHL_Log.Log("INICIA PROCESA FHL_Wst_03");
        string text = Objeto01Wst_03.Procesa(UUID, referencia);
        clsFHL_Log.Log("TERMINA CONSUMO FHL_Wst_03");
        return text;
    }

    [WebMethod]
    public string FHL_Wst_44()
    {
        clsFHL_Log.Log("INICIO ACTUALIZACIÓN DE INVENTARIO ");
        clsXML_Functions.clsMELVIFEN_Wst_44 objetoWst_44 = new clsXML_Functions.clsMELVIFEN_Wst_44();
        objetoWst_44.BasedeDatos = ConfigurationManager.AppSettings.Get("db");
        clsFHL_Log.Log("INICIA PROCESA ACTUALIZACIÓN DE INVENTARIO");
        // This method takes no input, so the processor works only from its configured database.
        string text = objetoWst_44.ProcesaActualizaStock();
        clsFHL_Log.Log("TERMINA PROCESA ACTUALIZACIÓN DE INVENTARIO");
        return text;
    }
}
