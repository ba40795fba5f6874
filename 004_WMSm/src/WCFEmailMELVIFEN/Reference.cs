namespace WMS_m.WCFEmailMELVIFEN {
    /// <summary>
    /// Identifica las configuraci&#243;n de acceso para env&#237;o de correo
    ///Se requiere llenar la informacion de las configuraciones de acceso al correo ya que de lo contrario no
    ///se puede obtener acceso, Host: Es la direccion o servidor para envios del correo
    ///MailPortEM: Es el puerto que utiliza el servido de la propiedad Host
    ///EnableSslEM: Verifica si es necesario enviar el dato de Seguridad. Por producto se enviara con SSL para poder firmar el correo electronico.  
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SettingsMail", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    [System.SerializableAttribute()]
    public partial class SettingsMail : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BodyEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool EnableSslEMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HostMailEMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MailDisplayField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int MailPortEMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordEMField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SendEmailField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubjectEmailField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string BodyEmail {
            get {
                return this.BodyEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.BodyEmailField, value) != true)) {
                    this.BodyEmailField = value;
                    this.RaisePropertyChanged("BodyEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool EnableSslEM {
            get {
                return this.EnableSslEMField;
            }
            set {
                if ((this.EnableSslEMField.Equals(value) != true)) {
                    this.EnableSslEMField = value;
                    this.RaisePropertyChanged("EnableSslEM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string HostMailEM {
            get {
                return this.HostMailEMField;
            }
            set {
                if ((object.ReferenceEquals(this.HostMailEMField, value) != true)) {
                    this.HostMailEMField = value;
                    this.RaisePropertyChanged("HostMailEM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string MailDisplay {
            get {
                return this.MailDisplayField;
            }
            set {
                if ((object.ReferenceEquals(this.MailDisplayField, value) != true)) {
                    this.MailDisplayField = value;
                    this.RaisePropertyChanged("MailDisplay");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int MailPortEM {
            get {
                return this.MailPortEMField;
            }
            set {
                if ((this.MailPortEMField.Equals(value) != true)) {
                    this.MailPortEMField = value;
                    this.RaisePropertyChanged("MailPortEM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string PasswordEM {
            get {
                return this.PasswordEMField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordEMField, value) != true)) {
                    this.PasswordEMField = value;
                    this.RaisePropertyChanged("PasswordEM");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SendEmail {
            get {
                return this.SendEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.SendEmailField, value) != true)) {
                    this.SendEmailField = value;
                    this.RaisePropertyChanged("SendEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string SubjectEmail {
            get {
                return this.SubjectEmailField;
            }
            set {
                if ((object.ReferenceEquals(this.SubjectEmailField, value) != true)) {
                    this.SubjectEmailField = value;
                    this.RaisePropertyChanged("SubjectEmail");
                }
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsSendGridField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool IsSendGrid {
            get {
                return this.IsSendGridField;
            }
            set {
                this.IsSendGridField = value;
                this.RaisePropertyChanged("IsSendGrid");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string HeaderField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Header {
            get {
                return this.HeaderField;
            }
            set {
                this.HeaderField = value;
                this.RaisePropertyChanged("Header");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WMS_m.WCFEmailMELVIFEN.eSignature SignatureField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public WMS_m.WCFEmailMELVIFEN.eSignature Signature {
            get {
                return this.SignatureField;
            }
            set {
                this.SignatureField = value;
                this.RaisePropertyChanged("Signature");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WMS_m.WCFEmailMELVIFEN.eSistema SistemaField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public WMS_m.WCFEmailMELVIFEN.eSistema Sistema {
            get {
                return this.SistemaField;
            }
            set {
                this.SistemaField = value;
                this.RaisePropertyChanged("Sistema");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ToField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string To {
            get {
                return this.ToField;
            }
            set {
                this.ToField = value;
                this.RaisePropertyChanged("To");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CopyField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Copy {
            get {
                return this.CopyField;
            }
            set {
                this.CopyField = value;
                this.RaisePropertyChanged("Copy");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubjectField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Subject {
            get {
                return this.SubjectField;
            }
            set {
                this.SubjectField = value;
                this.RaisePropertyChanged("Subject");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AliasField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Alias {
            get {
                return this.AliasField;
            }
            set {
                this.AliasField = value;
                this.RaisePropertyChanged("Alias");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WMS_m.WCFEmailMELVIFEN.ePriority PriorityField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public WMS_m.WCFEmailMELVIFEN.ePriority Priority {
            get {
                return this.PriorityField;
            }
            set {
                this.PriorityField = value;
                this.RaisePropertyChanged("Priority");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FromField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string From {
            get {
                return this.FromField;
            }
            set {
                this.FromField = value;
                this.RaisePropertyChanged("From");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WMS_m.WCFEmailMELVIFEN.Attached[] AttachmentsField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public WMS_m.WCFEmailMELVIFEN.Attached[] Attachments {
            get {
                return this.AttachmentsField;
            }
            set {
                this.AttachmentsField = value;
                this.RaisePropertyChanged("Attachments");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MessageField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
                this.RaisePropertyChanged("Message");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Retorna si el proceso se lleg&#243; a realizar con &#233;xito &#243; no, obteniendo tambi&#233;n la descripci&#243;n del mismo, seg&#250;n sea el caso de validaci&#243;n de los datos.
    ///Listado de los respectivos Error al obtener el resultado de la comunicaci&#225;n al m&#233;todo del Web Service para el env&#237;o de correo.
    ///- 0: Operaci&#243;n realizada con exito.
    ///- 1: Se ha generado una excepci&#243;n, favor de revisar el par&#225;metro de Exception.
    ///- 2: No se ha inicializado la clase Email
    ///- 3: No se ha inicializado la base de datos i.e. EmailDC
    ///- 4: El Email del usuario esta vacio, favor de validar.
    ///- 5: Login o password incorrecto, favor de validar.
    ///- 6: El esquema de seguridad del m&#233;todo es incorrecto i.e. basic, certificado.
    ///- 7: Los datos como usuario, email y mensaje son incorrectos.
    ///- 8: Se genero una excepci&#243;n, que requiere de m&#225;s validaci&#243;n, favor de revisarla.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EmailResult", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    [System.SerializableAttribute()]
    public partial class EmailResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DescriptionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ErrorField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ExceptionField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                if ((object.ReferenceEquals(this.DescriptionField, value) != true)) {
                    this.DescriptionField = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public int Error {
            get {
                return this.ErrorField;
            }
            set {
                if ((this.ErrorField.Equals(value) != true)) {
                    this.ErrorField = value;
                    this.RaisePropertyChanged("Error");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Exception {
            get {
                return this.ExceptionField;
            }
            set {
                if ((object.ReferenceEquals(this.ExceptionField, value) != true)) {
                    this.ExceptionField = value;
                    this.RaisePropertyChanged("Exception");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Attached", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    [System.SerializableAttribute()]
    public partial class Attached : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] BinaryField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public byte[] Binary {
            get {
                return this.BinaryField;
            }
            set {
                this.BinaryField = value;
                this.RaisePropertyChanged("Binary");
            }
        }
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eSignature", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    public enum eSignature : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EmpresaMELVIFEN = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="eSistema", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    public enum eSistema : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendGrid = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ePriority", Namespace="http://schemas.datacontract.org/2004/07/WS_Email.EmailMELVIFEN")]
    public enum ePriority : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        High = 0,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="WCFEmailMELVIFEN.IEmail")]
    public interface IEmail {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEmail/EnviarEmail", ReplyAction="http://tempuri.org/IEmail/EnviarEmailResponse")]
        WMS_m.WCFEmailMELVIFEN.EmailResult EnviarEmail(WMS_m.WCFEmailMELVIFEN.SettingsMail settings);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IEmailChannel : WMS_m.WCFEmailMELVIFEN.IEmail, System.ServiceModel.IClientChannel {
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EmailClient : System.ServiceModel.ClientBase<WMS_m.WCFEmailMELVIFEN.IEmail>, WMS_m.WCFEmailMELVIFEN.IEmail {
        
        public EmailClient() {
        }
        
        public EmailClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EmailClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmailClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EmailClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public WMS_m.WCFEmailMELVIFEN.EmailResult EnviarEmail(WMS_m.WCFEmailMELVIFEN.SettingsMail settings) {
            return base.Channel.EnviarEmail(settings);
        }
    }
}
