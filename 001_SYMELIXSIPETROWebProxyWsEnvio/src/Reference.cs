namespace SYMELIX.SIPETRO.Web.Proxy.WsEnvio {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.symelix.es.gov.br/")]
    public class RetornoConsulta : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string protocoloField;
        
        private string tipoDocumentoField;
        
        private System.DateTime dataEnvioField;
        
        private string codigoField;
        
        private string mensagemField;
        
        private string xmlField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Protocolo {
            get {
                return this.protocoloField;
            }
            set {
                this.protocoloField = value;
                this.RaisePropertyChanged("Protocolo");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string TipoDocumento {
            get {
                return this.tipoDocumentoField;
            }
            set {
                this.tipoDocumentoField = value;
                this.RaisePropertyChanged("TipoDocumento");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime DataEnvio {
            get {
                return this.dataEnvioField;
            }
            set {
                this.dataEnvioField = value;
                this.RaisePropertyChanged("DataEnvio");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string Codigo {
            get {
                return this.codigoField;
            }
            set {
                this.codigoField = value;
                this.RaisePropertyChanged("Codigo");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Mensagem {
            get {
                return this.mensagemField;
            }
            set {
                this.mensagemField = value;
                this.RaisePropertyChanged("Mensagem");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string Xml {
            get {
                return this.xmlField;
            }
            set {
                this.xmlField = value;
                this.RaisePropertyChanged("Xml");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.symelix.es.gov.br/")]
    public class RetornoEnvio : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string codigoField;
        
        private string mensagemField;
        
        private string protocoloField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Codigo {
            get {
                return this.codigoField;
            }
            set {
                this.codigoField = value;
                this.RaisePropertyChanged("Codigo");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Mensagem {
            get {
                return this.mensagemField;
            }
            set {
                this.mensagemField = value;
                this.RaisePropertyChanged("Mensagem");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Protocolo {
            get {
                return this.protocoloField;
            }
            set {
                this.protocoloField = value;
                this.RaisePropertyChanged("Protocolo");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.symelix.es.gov.br/", ConfigurationName="WsEnvio.EnvioDocumentoSoap")]
    public interface EnvioDocumentoSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/ConsultarProtocolo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoConsulta ConsultarProtocolo(string numero);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/ConsultarProtocolo", ReplyAction="*")]
        System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoConsulta> ConsultarProtocoloAsync(string numero);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarDape", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarDape(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarDape", ReplyAction="*")]
        System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarDapeAsync(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmp(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmp", ReplyAction="*")]
        System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpAsync(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmpCampoNovo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmpCampoNovo(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmpCampoNovo", ReplyAction="*")]
        System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpCampoNovoAsync(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmpUEP", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmpUEP(string xml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.symelix.es.gov.br/EnviarBmpUEP", ReplyAction="*")]
        System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpUEPAsync(string xml);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class EnvioDocumentoSoapClient : System.ServiceModel.ClientBase<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.EnvioDocumentoSoap>, SYMELIX.SIPETRO.Web.Proxy.WsEnvio.EnvioDocumentoSoap {
        
        public EnvioDocumentoSoapClient() {
        }
        
        public EnvioDocumentoSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EnvioDocumentoSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EnvioDocumentoSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EnvioDocumentoSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoConsulta ConsultarProtocolo(string numero) {
            return base.Channel.ConsultarProtocolo(numero);
        }
        
        public System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoConsulta> ConsultarProtocoloAsync(string numero) {
            return base.Channel.ConsultarProtocoloAsync(numero);
        }
        
        public SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarDape(string xml) {
            return base.Channel.EnviarDape(xml);
        }
        
        public System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarDapeAsync(string xml) {
            return base.Channel.EnviarDapeAsync(xml);
        }
        
        public SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmp(string xml) {
            return base.Channel.EnviarBmp(xml);
        }
        
        public System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpAsync(string xml) {
            return base.Channel.EnviarBmpAsync(xml);
        }
        
        public SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmpCampoNovo(string xml) {
            return base.Channel.EnviarBmpCampoNovo(xml);
        }
        
        public System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpCampoNovoAsync(string xml) {
            return base.Channel.EnviarBmpCampoNovoAsync(xml);
        }
        
        public SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio EnviarBmpUEP(string xml) {
            return base.Channel.EnviarBmpUEP(xml);
        }
        
        public System.Threading.Tasks.Task<SYMELIX.SIPETRO.Web.Proxy.WsEnvio.RetornoEnvio> EnviarBmpUEPAsync(string xml) {
            return base.Channel.EnviarBmpUEPAsync(xml);
        }
    }
}
