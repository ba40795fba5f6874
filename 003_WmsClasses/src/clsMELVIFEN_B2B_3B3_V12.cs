/*
 * Stores and reads shipment status records of a 3B3 business-to-business exchange and writes the
 * matching XML document to disk. Each query method sets Sentencia to a stored procedure name and
 * then calls ParamAdd with parameter names that match properties of this class. The statement then
 * runs through ExecConResultadoStd for a success flag or GeneraSet for a DataSet; both helpers
 * come from clsFHL_ClaseBase. The caller fills the properties first, and for EscribeXML also the
 * XML text and a folder template in DirectorioSalida.
 */
using System;
using System.Web;
using System.IO;
using System.Xml.Schema;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Descripción breve de clsMELVIFEN_B2B_3B3_V12
/// </summary>
public class clsMELVIFEN_B2B_3B3_V12 : clsFHL_ClaseBase
{
    public clsMELVIFEN_B2B_3B3_V12()
    {
    }

    #region "Miembro"

    /// <summary>
    /// Sends the shipment status with its carrier, customs, route, measures and ETA data to
    /// sp_B2B_3B3_V12; every parameter name below has a property of the same name on this class.
    /// </summary>
    public Boolean Guarda()
    {
        Sentencia = "EXEC sp_B2B_3B3_V12 ";

        ParamAdd("@ID_PersonaUsuario");
        ParamAdd("@ID_Incidencia");

        ParamAdd("@ID_B2B_ProcessRoleIdentifier");
        ParamAdd("@ID_B2B_PortType");
        ParamAdd("@ID_B2B_ShipmentMode");
        ParamAdd("@ID_B2B_ShipmentStatus");
        ParamAdd("@ID_B2B_MeasureType_Volume");
        ParamAdd("@ID_B2B_MeasureType_Weight");
        ParamAdd("@ID_B2B_MeasureUOM_Volume");
        ParamAdd("@ID_B2B_MeasureUOM_Weight");
        ParamAdd("@ID_Carrier");

        // The _DT values are DateTime properties; a value that was never set (DateTime.MinValue)
        // reaches the procedure as NULL.
        ParamAdd("@B3B3_StatusEvent_DateTime_DT");
        ParamAdd("@B3B3_ShipInfo_ProcessRoleIdentifier");
        ParamAdd("@B3B3_Customs_Country");
        ParamAdd("@B3B3_Customs_CustomsType");
        ParamAdd("@B3B3_Customs_EntryNumber");
        ParamAdd("@B3B3_Customs_Identifier");
        ParamAdd("@B3B3_Customs_PortType");
        ParamAdd("@B3B3_POD_Contact");
        ParamAdd("@B3B3_ShipInfo_SCAC");
        ParamAdd("@B3B3_StatusEvent_Description");
        ParamAdd("@B3B3_StatusEvent_ShipmentStatus");
        ParamAdd("@ID_Estado");
        ParamAdd("@B3B3_ShipVia_CityName");
        ParamAdd("@B3B3_ShipVia_Country");
        ParamAdd("@B3B3_ShipVia_StateName");
        ParamAdd("@B3B3_SpecialHandlingInstruction_Text");
        ParamAdd("@B3B3_TransportInformation_Description");
        ParamAdd("@B3B3_TransportInformation_ShipmentMode");
        ParamAdd("@B3B3_Volume_Unit");
        ParamAdd("@B3B3_Volume_Value");
        ParamAdd("@B3B3_Volume_Type");
        ParamAdd("@B3B3_Weight_Unit");
        ParamAdd("@B3B3_Weight_Value");
        ParamAdd("@B3B3_Weight_Type");
        ParamAdd("@B3B3_TrackingReference_ShipmentTrackingIdentifier");
        ParamAdd("@B3B3_Customs_PortInfo_Identifier");
        ParamAdd("@B3B3_ShipInfo_Authority");
        ParamAdd("@B3B3_ShipInfo_Identifier_Location");
        ParamAdd("@B3B3_RequestingDocumentReference_ID");
        ParamAdd("@B3B3_RETA_Begin_DT");
        ParamAdd("@B3B3_RETA_End_DT");
        ParamAdd("@B3B3_ETA_Begin_DT");
        ParamAdd("@B3B3_ETA_End_DT");
        ParamAdd("@B3B3_DocInf_Creation_DT");

        return (ExecConResultadoStd());
    }

    /// <summary>
    /// Expands the date tokens in DirectorioSalida, creates that folder if needed and writes XML to
    /// a new timestamped file inside it, leaving the full path in RutaSalida for the caller.
    /// </summary>
    public void EscribeXML()
    {
        //Reemplazamos los tokens de fecha
        DirectorioSalida = DirectorioSalida.Replace("dd", System.DateTime.Now.ToString("dd"));
        // With a template of C:\Salida\yyyy\MM\dd on 5 March 2024, the three replacements give
        // C:\Salida\2024\03\05. Replace is case-sensitive and also hits these letter pairs
        // anywhere in the path. The result is written back into DirectorioSalida, so a second call
        // on the same instance finds no tokens left and keeps the first date.
        DirectorioSalida = DirectorioSalida.Replace("MM", System.DateTime.Now.ToString("MM"));
        DirectorioSalida = DirectorioSalida.Replace("yyyy", System.DateTime.Now.ToString("yyyy"));

        // CreateDirectory also builds any missing parent folders, so a new year or month folder
        // appears on first use.
        if (!Directory.Exists(DirectorioSalida))
        {
            Directory.CreateDirectory(DirectorioSalida);
        }

        // The file lands inside the dated folder. The name carries milliseconds,
        // for example MELVIFEN_3B320240305_142501123.XML.
        RutaSalida = Path.Combine(DirectorioSalida, "MELVIFEN_3B3" + System.DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".XML");

        // StreamWriter opens in append mode. Because the name changes every millisecond this
        // normally creates a new file, but two writes within one millisecond land in the same
        // file. Any I/O error is rethrown unchanged to the caller, with RutaSalida already set.
        try
        {
            using (StreamWriter outfile = new StreamWriter(RutaSalida, true))
            {
                outfile.Write(XML);
                outfile.Close();
            }
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Runs sp_B2B_ShipmentStatus_ID_XML_Tipo with only ID_B2B_ShipmentStatus and returns the flag
    /// from ExecConResultadoStd.
    /// </summary>
    public Boolean B2B_ShipmentStatus_ID_XML_Tipo()
    {
        Sentencia = "EXEC sp_B2B_ShipmentStatus_ID_XML_Tipo ";
        ParamAdd("@ID_B2B_ShipmentStatus");

        return (ExecConResultadoStd());
    }

    /// <summary>
    /// Returns the tracking rows kept for ID_Incidencia as a DataSet from GeneraSet.
    /// </summary>
    public DataSet ConsultaSeguimiento()
    {
        Sentencia = "EXEC sp_B2B_3B3_V12_Consulta_Seguimiento ";
        ParamAdd("@ID_Incidencia");

        return (GeneraSet());
    }

    /// <summary>
    /// Sends the confirmed guide text in C3b18_GUIAConfirmada for the 3B18 header ID_B2B_3B18_Cab.
    /// </summary>
    public Boolean B2B_3b18CAB_ActulizaGuia()
    {
        Sentencia = "EXEC sp_B2B_3b18CAB_ActulizaGuia ";
        ParamAdd("@ID_B2B_3B18_Cab");
        ParamAdd("@C3b18_GUIAConfirmada");

        return (ExecConResultadoStd());
    }

    #endregion

    #region "Propiedades"

    public int ID_B2B_3B3_V12 { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_XML_Saliente { get; set; }
    public int ID_Incidencia { get; set; }
    

    public int ID_B2B_ProcessRoleIdentifier { get; set; }
    public int ID_B2B_PortIdentifierAuthorityCode { get; set; }
    public int ID_B2B_PortType { get; set; }
    public int ID_B2B_TrackingReferenceType { get; set; }
    public int ID_B2B_ShipmentMode { get; set; }
    public int ID_B2B_ShipmentStatus { get; set; }
    public int ID_B2B_MeasureType_Volume { get; set; }
    public int ID_B2B_MeasureType_Weight { get; set; }
    public int ID_B2B_MeasureUOM_Volume { get; set; }
    public int ID_B2B_MeasureUOM_Weight { get; set; }

    public String B3B3_DocInf_Creation { get; set; }
    public String B3B3_DocInf_Identifier { get; set; }
    public String B3B3_DocInf_Version { get; set; }
    public String B3B3_Rec_Contact { get; set; }
    public String B3B3_Rec_Phone { get; set; }
    public String B3B3_Rec_PartnerName { get; set; }
    public String B3B3_Rec_DUNS { get; set; }
    public String B3B3_Sen_Contact { get; set; }
    public String B3B3_Sen_Phone { get; set; }
    public String B3B3_Sen_PartnerName { get; set; }
    public String B3B3_Sen_DUNS { get; set; }
    public String B3B3_ShipInfo_DateTime { get; set; }
    public String B3B3_ShipInfo_Identifier { get; set; }
    public String B3B3_ShipInfo_Authority { get; set; }
    public String B3B3_ShipInfo_Identifier_Location { get; set; }
    public String B3B3_ShipInfo_ProcessRoleIdentifier { get; set; }
    public String B3B3_Customs_Country { get; set; }
    public String B3B3_Customs_CustomsType { get; set; }
    public String B3B3_Customs_EntryNumber { get; set; }
    public String B3B3_Customs_Identifier { get; set; }
    public String B3B3_Customs_PortIdentifierAuthorityCode { get; set; }
    public String B3B3_Customs_PortType { get; set; }
    public String B3B3_POD_Contact { get; set; }
    public String B3B3_ShipInfo_SCAC { get; set; }
    public DateTime B3B3_StatusEvent_DateTime_DT { get; set; }
    public String B3B3_StatusEvent_Description { get; set; }
    public String B3B3_StatusEvent_ShipmentStatus { get; set; }

    public string B3B3_StatusEvent_ShipmentStatusReportingLevel { get; set; }
    public DateTime B3B3_RETA_Begin_DT { get; set; }
    public DateTime B3B3_RETA_End_DT { get; set; }
    public DateTime B3B3_ETA_Begin_DT { get; set; }
    public DateTime B3B3_ETA_End_DT { get; set; }
    public String B3B3_RETA_TransportEvent { get; set; }
    public String B3B3_ETA_Begin { get; set; }
    public String B3B3_ETA_End { get; set; }
    public String B3B3_ETA_TransportEvent { get; set; }
    public String B3B3_ShipVia_RouteLocation { get; set; }
    public String B3B3_ShipVia_CityName { get; set; }
    public String B3B3_ShipVia_Country { get; set; }
    public String B3B3_ShipVia_StateName { get; set; }
    public String B3B3_SpecialHandlingInstruction_Text { get; set; }
    public String B3B3_TransportInformation_Description { get; set; }
    public String B3B3_TransportInformation_Identifier { get; set; }
    public String B3B3_TransportInformation_ShipmentMode { get; set; }
    public String B3B3_LineItem_LineNumber { get; set; }
    public String B3B3_Volume_Unit { get; set; }
    public String B3B3_Volume_Value { get; set; }
    public String B3B3_Volume_Type { get; set; }
    public String B3B3_Weight_Unit { get; set; }
    public String B3B3_Weight_Value { get; set; }
    public String B3B3_Weight_Type { get; set; }
    public String B3B3_TrackingReference_ShipmentTrackingIdentifier { get; set; }
    public String B3B3_TrackingReference_TrackingReferenceType { get; set; }

    /// <summary>
    /// Folder template read by EscribeXML; it may hold the dd, MM and yyyy tokens and is
    /// overwritten with the expanded path.
    /// </summary>
    public String DirectorioSalida { get; set; }
    /// <summary>
    /// Set by EscribeXML to the full path of the file it writes.
    /// </summary>
    public String RutaSalida { get; set; }

    /// <summary>
    /// Document text that EscribeXML writes as is; nothing in this class builds it.
    /// </summary>
    public String XML { get; set; }
    public String B3B3_Customs_PortInfo_Identifier { get; set; }
    public String B3B3_RequestingDocumentReference_ID { get; set; }
    public DateTime B3B3_DocInf_Creation_DT { get; set; }

    public int ID_XML_Tipo { get; set; }
    public int ID_Estado { get; set; }
    public int ID_Carrier { get; set; }

    public int ID_B2B_3B18_Cab { get; set; }
    public string C3b18_GUIAConfirmada { get; set; }

    #endregion
}
