namespace Wms_Classes.timbrado {
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GeneraTimbre", WrapperNamespace="https://test.timbrado.com.mx/cfdi/", IsWrapped=true)]
    public class GeneraTimbreRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://test.timbrado.com.mx/cfdi/")]
        public Wms_Classes.timbrado.AuthenticationHeader AuthenticationHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://test.timbrado.com.mx/cfdi/", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] xmlBytes;
        
        public GeneraTimbreRequest() {
        }
        
        public GeneraTimbreRequest(Wms_Classes.timbrado.AuthenticationHeader AuthenticationHeader, byte[] xmlBytes) {
            this.AuthenticationHeader = AuthenticationHeader;
            this.xmlBytes = xmlBytes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GeneraTimbreResponse", WrapperNamespace="https://test.timbrado.com.mx/cfdi/", IsWrapped=true)]
    public class GeneraTimbreResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://test.timbrado.com.mx/cfdi/")]
        public Wms_Classes.timbrado.Error Error;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://test.timbrado.com.mx/cfdi/", Order=0)]
        public string GeneraTimbreResult;
        
        public GeneraTimbreResponse() {
        }
        
        public GeneraTimbreResponse(Wms_Classes.timbrado.Error Error, string GeneraTimbreResult) {
            this.Error = Error;
            this.GeneraTimbreResult = GeneraTimbreResult;
        }
    }
}
