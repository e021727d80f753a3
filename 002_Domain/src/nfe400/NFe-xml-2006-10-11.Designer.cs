namespace nfe400 {
    using System.Xml.Serialization;
    using System;
    

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCanaDeduc {
        
        private string xDedField;
        
        private string vDedField;
        
        public string xDed {
            get {
                return this.xDedField;
            }
            set {
                this.xDedField = value;
            }
        }
        
        public string vDed {
            get {
                return this.vDedField;
            }
            set {
                this.vDedField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeSupl {
        
        private string qrCodeField;
        
        private string urlChaveField;
        
        public string qrCode {
            get {
                return this.qrCodeField;
            }
            set {
                this.qrCodeField = value;
            }
        }
        
        public string urlChave {
            get {
                return this.urlChaveField;
            }
            set {
                this.urlChaveField = value;
            }
        }
    }
}
