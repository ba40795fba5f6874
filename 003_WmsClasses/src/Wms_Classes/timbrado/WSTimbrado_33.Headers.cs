// The two SOAP header types of the stamping proxy (WSTimbrado_33.cs, clsFHL_Prc_OrdenSalida_Mobil_TalraNo_timbradoCopy.cs)
// that the generated code names but does not hold: the caller's credentials and the service's error. Their members are
// in the service namespace for both serializers (Mono writes message headers with the DataContractSerializer).
namespace Wms_Classes.timbrado {
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Namespace="https://test.timbrado.com.mx/cfdi/")]
    [XmlTypeAttribute(Namespace="https://test.timbrado.com.mx/cfdi/")]
    public partial class AuthenticationHeader {
        [DataMember(Order=0)] public string Usuario { get; set; }
        [DataMember(Order=1)] public string Contrasena { get; set; }
    }

    [DataContract(Namespace="https://test.timbrado.com.mx/cfdi/")]
    [XmlTypeAttribute(Namespace="https://test.timbrado.com.mx/cfdi/")]
    public partial class Error {
        [DataMember(Order=0)] public int Codigo { get; set; }
        [DataMember(Order=1)] public string Descripcion { get; set; }
    }
}
