namespace Wms_Classes.timbrado {
    using System.Diagnostics;
    using System.ComponentModel;
    using System;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://test.timbrado.com.mx/cfdi/", ConfigurationName="timbrado.ServicioTimbradoPruebasSoap")]
    public interface ServicioTimbradoPruebasSoap {
        [System.ServiceModel.OperationContractAttribute(Action="https://test.timbrado.com.mx/cfdi/GeneraTimbre", ReplyAction="*")]
        // Mono's XmlSerializer formatter never reads a reply's SOAP headers (the Error header came back null); the
        // DataContract formatter does, and writes the same message (headers and base64 body) for this contract.
        [System.ServiceModel.DataContractFormatAttribute()]
        GeneraTimbreResponse GeneraTimbre(GeneraTimbreRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ServicioTimbradoPruebasSoapClient : System.ServiceModel.ClientBase<ServicioTimbradoPruebasSoap>, ServicioTimbradoPruebasSoap {
        
        public ServicioTimbradoPruebasSoapClient() {
        }
        
        public ServicioTimbradoPruebasSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ServicioTimbradoPruebasSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicioTimbradoPruebasSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ServicioTimbradoPruebasSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GeneraTimbreResponse ServicioTimbradoPruebasSoap.GeneraTimbre(GeneraTimbreRequest request) {
            return base.Channel.GeneraTimbre(request);
        }
        
        public Error GeneraTimbre(AuthenticationHeader AuthenticationHeader, byte[] xmlBytes, out string GeneraTimbreResult) {
            GeneraTimbreRequest inValue = new GeneraTimbreRequest();
            inValue.AuthenticationHeader = AuthenticationHeader;
            inValue.xmlBytes = xmlBytes;
            GeneraTimbreResponse retVal = ((ServicioTimbradoPruebasSoap)(this)).GeneraTimbre(inValue);
            GeneraTimbreResult = retVal.GeneraTimbreResult;
            return retVal.Error;
        }
    }
}
