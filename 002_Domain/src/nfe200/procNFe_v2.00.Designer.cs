// NF-e layout 2.00 (procNFe_v2.00.xsd), in the shape xsd.exe generates, cut down to the types and
// members the domain reads. XmlSerializer skips every other element of the document.
namespace nfe200 {
    using System.Xml.Serialization;
    using System;
    

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    [System.Xml.Serialization.XmlRootAttribute("nfeProc", Namespace="http://www.portalfiscal.inf.br/nfe", IsNullable=false)]
    public class TNfeProc {
        
        private TNFe nFeField;
        
        public TNFe NFe {
            get {
                return this.nFeField;
            }
            set {
                this.nFeField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFe {
        
        private TNFeInfNFe infNFeField;
        
        public TNFeInfNFe infNFe {
            get {
                return this.infNFeField;
            }
            set {
                this.infNFeField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFe {
        
        private TNFeInfNFeIde ideField;
        
        private TNFeInfNFeEmit emitField;
        
        private TNFeInfNFeDest destField;
        
        private TNFeInfNFeDet[] detField;
        
        private TNFeInfNFeTotal totalField;
        
        private TNFeInfNFeTransp transpField;
        
        private TNFeInfNFeCobr cobrField;
        
        private string idField;
        
        public TNFeInfNFeIde ide {
            get {
                return this.ideField;
            }
            set {
                this.ideField = value;
            }
        }
        
        public TNFeInfNFeEmit emit {
            get {
                return this.emitField;
            }
            set {
                this.emitField = value;
            }
        }
        
        public TNFeInfNFeDest dest {
            get {
                return this.destField;
            }
            set {
                this.destField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("det")]
        public TNFeInfNFeDet[] det {
            get {
                return this.detField;
            }
            set {
                this.detField = value;
            }
        }
        
        public TNFeInfNFeTotal total {
            get {
                return this.totalField;
            }
            set {
                this.totalField = value;
            }
        }
        
        public TNFeInfNFeTransp transp {
            get {
                return this.transpField;
            }
            set {
                this.transpField = value;
            }
        }
        
        public TNFeInfNFeCobr cobr {
            get {
                return this.cobrField;
            }
            set {
                this.cobrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeIde {
        
        private string natOpField;
        
        private string serieField;
        
        private string nNFField;
        
        private string dEmiField;
        
        private string dSaiEntField;
        
        private TNFeInfNFeIdeTpNF tpNFField;
        
        private TAmb tpAmbField;
        
        public string natOp {
            get {
                return this.natOpField;
            }
            set {
                this.natOpField = value;
            }
        }
        
        public string serie {
            get {
                return this.serieField;
            }
            set {
                this.serieField = value;
            }
        }
        
        public string nNF {
            get {
                return this.nNFField;
            }
            set {
                this.nNFField = value;
            }
        }
        
        public string dEmi {
            get {
                return this.dEmiField;
            }
            set {
                this.dEmiField = value;
            }
        }
        
        public string dSaiEnt {
            get {
                return this.dSaiEntField;
            }
            set {
                this.dSaiEntField = value;
            }
        }
        
        public TNFeInfNFeIdeTpNF tpNF {
            get {
                return this.tpNFField;
            }
            set {
                this.tpNFField = value;
            }
        }
        
        public TAmb tpAmb {
            get {
                return this.tpAmbField;
            }
            set {
                this.tpAmbField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeEmit {
        
        private string itemField;
        
        private ItemChoiceType2 itemElementNameField;
        
        private string xNomeField;
        
        private string xFantField;
        
        private TEnderEmi enderEmitField;
        
        private string iEField;
        
        private string iMField;
        
        [System.Xml.Serialization.XmlElementAttribute("CNPJ", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("CPF", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string xNome {
            get {
                return this.xNomeField;
            }
            set {
                this.xNomeField = value;
            }
        }
        
        public string xFant {
            get {
                return this.xFantField;
            }
            set {
                this.xFantField = value;
            }
        }
        
        public TEnderEmi enderEmit {
            get {
                return this.enderEmitField;
            }
            set {
                this.enderEmitField = value;
            }
        }
        
        public string IE {
            get {
                return this.iEField;
            }
            set {
                this.iEField = value;
            }
        }
        
        public string IM {
            get {
                return this.iMField;
            }
            set {
                this.iMField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TEnderEmi {
        
        private string xLgrField;
        
        private string nroField;
        
        private string xCplField;
        
        private string xBairroField;
        
        private string cMunField;
        
        private string xMunField;
        
        private TUfEmi uFField;
        
        private string cEPField;
        
        private string foneField;
        
        public string xLgr {
            get {
                return this.xLgrField;
            }
            set {
                this.xLgrField = value;
            }
        }
        
        public string nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }
        
        public string xCpl {
            get {
                return this.xCplField;
            }
            set {
                this.xCplField = value;
            }
        }
        
        public string xBairro {
            get {
                return this.xBairroField;
            }
            set {
                this.xBairroField = value;
            }
        }
        
        public string cMun {
            get {
                return this.cMunField;
            }
            set {
                this.cMunField = value;
            }
        }
        
        public string xMun {
            get {
                return this.xMunField;
            }
            set {
                this.xMunField = value;
            }
        }
        
        public TUfEmi UF {
            get {
                return this.uFField;
            }
            set {
                this.uFField = value;
            }
        }
        
        public string CEP {
            get {
                return this.cEPField;
            }
            set {
                this.cEPField = value;
            }
        }
        
        public string fone {
            get {
                return this.foneField;
            }
            set {
                this.foneField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDest {
        
        private string itemField;
        
        private ItemChoiceType3 itemElementNameField;
        
        private string xNomeField;
        
        private TEndereco enderDestField;
        
        private string iEField;
        
        [System.Xml.Serialization.XmlElementAttribute("CNPJ", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("CPF", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType3 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string xNome {
            get {
                return this.xNomeField;
            }
            set {
                this.xNomeField = value;
            }
        }
        
        public TEndereco enderDest {
            get {
                return this.enderDestField;
            }
            set {
                this.enderDestField = value;
            }
        }
        
        public string IE {
            get {
                return this.iEField;
            }
            set {
                this.iEField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TEndereco {
        
        private string xLgrField;
        
        private string nroField;
        
        private string xCplField;
        
        private string xBairroField;
        
        private string cMunField;
        
        private string xMunField;
        
        private TUf uFField;
        
        private string cEPField;
        
        private string foneField;
        
        public string xLgr {
            get {
                return this.xLgrField;
            }
            set {
                this.xLgrField = value;
            }
        }
        
        public string nro {
            get {
                return this.nroField;
            }
            set {
                this.nroField = value;
            }
        }
        
        public string xCpl {
            get {
                return this.xCplField;
            }
            set {
                this.xCplField = value;
            }
        }
        
        public string xBairro {
            get {
                return this.xBairroField;
            }
            set {
                this.xBairroField = value;
            }
        }
        
        public string cMun {
            get {
                return this.cMunField;
            }
            set {
                this.cMunField = value;
            }
        }
        
        public string xMun {
            get {
                return this.xMunField;
            }
            set {
                this.xMunField = value;
            }
        }
        
        public TUf UF {
            get {
                return this.uFField;
            }
            set {
                this.uFField = value;
            }
        }
        
        public string CEP {
            get {
                return this.cEPField;
            }
            set {
                this.cEPField = value;
            }
        }
        
        public string fone {
            get {
                return this.foneField;
            }
            set {
                this.foneField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDet {
        
        private TNFeInfNFeDetProd prodField;
        
        private TNFeInfNFeDetImposto impostoField;
        
        public TNFeInfNFeDetProd prod {
            get {
                return this.prodField;
            }
            set {
                this.prodField = value;
            }
        }
        
        public TNFeInfNFeDetImposto imposto {
            get {
                return this.impostoField;
            }
            set {
                this.impostoField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetProd {
        
        private string cProdField;
        
        private string cEANField;
        
        private string xProdField;
        
        private TCfop cFOPField;
        
        private string uComField;
        
        private string qComField;
        
        private string vUnComField;
        
        private string vProdField;
        
        private string vFreteField;
        
        private string vSegField;
        
        private string vDescField;
        
        private string vOutroField;
        
        public string cProd {
            get {
                return this.cProdField;
            }
            set {
                this.cProdField = value;
            }
        }
        
        public string cEAN {
            get {
                return this.cEANField;
            }
            set {
                this.cEANField = value;
            }
        }
        
        public string xProd {
            get {
                return this.xProdField;
            }
            set {
                this.xProdField = value;
            }
        }
        
        public TCfop CFOP {
            get {
                return this.cFOPField;
            }
            set {
                this.cFOPField = value;
            }
        }
        
        public string uCom {
            get {
                return this.uComField;
            }
            set {
                this.uComField = value;
            }
        }
        
        public string qCom {
            get {
                return this.qComField;
            }
            set {
                this.qComField = value;
            }
        }
        
        public string vUnCom {
            get {
                return this.vUnComField;
            }
            set {
                this.vUnComField = value;
            }
        }
        
        public string vProd {
            get {
                return this.vProdField;
            }
            set {
                this.vProdField = value;
            }
        }
        
        public string vFrete {
            get {
                return this.vFreteField;
            }
            set {
                this.vFreteField = value;
            }
        }
        
        public string vSeg {
            get {
                return this.vSegField;
            }
            set {
                this.vSegField = value;
            }
        }
        
        public string vDesc {
            get {
                return this.vDescField;
            }
            set {
                this.vDescField = value;
            }
        }
        
        public string vOutro {
            get {
                return this.vOutroField;
            }
            set {
                this.vOutroField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImposto {
        
        private object[] itemsField;
        
        private TNFeInfNFeDetImpostoPIS pISField;
        
        private TNFeInfNFeDetImpostoPISST pISSTField;
        
        private TNFeInfNFeDetImpostoCOFINS cOFINSField;
        
        private TNFeInfNFeDetImpostoCOFINSST cOFINSSTField;
        
        [System.Xml.Serialization.XmlElementAttribute("ICMS", typeof(TNFeInfNFeDetImpostoICMS))]
        [System.Xml.Serialization.XmlElementAttribute("IPI", typeof(TNFeInfNFeDetImpostoIPI))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        public TNFeInfNFeDetImpostoPIS PIS {
            get {
                return this.pISField;
            }
            set {
                this.pISField = value;
            }
        }
        
        public TNFeInfNFeDetImpostoPISST PISST {
            get {
                return this.pISSTField;
            }
            set {
                this.pISSTField = value;
            }
        }
        
        public TNFeInfNFeDetImpostoCOFINS COFINS {
            get {
                return this.cOFINSField;
            }
            set {
                this.cOFINSField = value;
            }
        }
        
        public TNFeInfNFeDetImpostoCOFINSST COFINSST {
            get {
                return this.cOFINSSTField;
            }
            set {
                this.cOFINSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMS {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("ICMS00", typeof(TNFeInfNFeDetImpostoICMSICMS00))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS10", typeof(TNFeInfNFeDetImpostoICMSICMS10))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS20", typeof(TNFeInfNFeDetImpostoICMSICMS20))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS30", typeof(TNFeInfNFeDetImpostoICMSICMS30))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS40", typeof(TNFeInfNFeDetImpostoICMSICMS40))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS51", typeof(TNFeInfNFeDetImpostoICMSICMS51))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS60", typeof(TNFeInfNFeDetImpostoICMSICMS60))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS70", typeof(TNFeInfNFeDetImpostoICMSICMS70))]
        [System.Xml.Serialization.XmlElementAttribute("ICMS90", typeof(TNFeInfNFeDetImpostoICMSICMS90))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSPart", typeof(TNFeInfNFeDetImpostoICMSICMSPart))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN101", typeof(TNFeInfNFeDetImpostoICMSICMSSN101))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN102", typeof(TNFeInfNFeDetImpostoICMSICMSSN102))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN201", typeof(TNFeInfNFeDetImpostoICMSICMSSN201))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN202", typeof(TNFeInfNFeDetImpostoICMSICMSSN202))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN500", typeof(TNFeInfNFeDetImpostoICMSICMSSN500))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSSN900", typeof(TNFeInfNFeDetImpostoICMSICMSSN900))]
        [System.Xml.Serialization.XmlElementAttribute("ICMSST", typeof(TNFeInfNFeDetImpostoICMSICMSST))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS00 {
        
        private string vICMSField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS10 {
        
        private string vICMSField;
        
        private string vICMSSTField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS20 {
        
        private string vICMSField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS30 {
        
        private string vICMSSTField;
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS40 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS51 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS60 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS70 {
        
        private string vICMSField;
        
        private string vICMSSTField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMS90 {
        
        private string vICMSField;
        
        private string vICMSSTField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSPart {
        
        private string vICMSField;
        
        private string vICMSSTField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN101 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN102 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN201 {
        
        private string vICMSSTField;
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN202 {
        
        private string vICMSSTField;
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN500 {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSSN900 {
        
        private string vICMSField;
        
        private string vICMSSTField;
        
        public string vICMS {
            get {
                return this.vICMSField;
            }
            set {
                this.vICMSField = value;
            }
        }
        
        public string vICMSST {
            get {
                return this.vICMSSTField;
            }
            set {
                this.vICMSSTField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoICMSICMSST {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoIPI {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("IPINT", typeof(TNFeInfNFeDetImpostoIPIIPINT))]
        [System.Xml.Serialization.XmlElementAttribute("IPITrib", typeof(TNFeInfNFeDetImpostoIPIIPITrib))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoIPIIPINT {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoIPIIPITrib {
        
        private string vIPIField;
        
        public string vIPI {
            get {
                return this.vIPIField;
            }
            set {
                this.vIPIField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPIS {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("PISAliq", typeof(TNFeInfNFeDetImpostoPISPISAliq))]
        [System.Xml.Serialization.XmlElementAttribute("PISNT", typeof(TNFeInfNFeDetImpostoPISPISNT))]
        [System.Xml.Serialization.XmlElementAttribute("PISOutr", typeof(TNFeInfNFeDetImpostoPISPISOutr))]
        [System.Xml.Serialization.XmlElementAttribute("PISQtde", typeof(TNFeInfNFeDetImpostoPISPISQtde))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISPISAliq {
        
        private string vPISField;
        
        public string vPIS {
            get {
                return this.vPISField;
            }
            set {
                this.vPISField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISPISNT {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISPISOutr {
        
        private string vPISField;
        
        public string vPIS {
            get {
                return this.vPISField;
            }
            set {
                this.vPISField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISPISQtde {
        
        private string vPISField;
        
        public string vPIS {
            get {
                return this.vPISField;
            }
            set {
                this.vPISField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoPISST {
        
        private string vPISField;
        
        public string vPIS {
            get {
                return this.vPISField;
            }
            set {
                this.vPISField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINS {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("COFINSAliq", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSAliq))]
        [System.Xml.Serialization.XmlElementAttribute("COFINSNT", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSNT))]
        [System.Xml.Serialization.XmlElementAttribute("COFINSOutr", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSOutr))]
        [System.Xml.Serialization.XmlElementAttribute("COFINSQtde", typeof(TNFeInfNFeDetImpostoCOFINSCOFINSQtde))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSAliq {
        
        private string vCOFINSField;
        
        public string vCOFINS {
            get {
                return this.vCOFINSField;
            }
            set {
                this.vCOFINSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSNT {
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSOutr {
        
        private string vCOFINSField;
        
        public string vCOFINS {
            get {
                return this.vCOFINSField;
            }
            set {
                this.vCOFINSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSCOFINSQtde {
        
        private string vCOFINSField;
        
        public string vCOFINS {
            get {
                return this.vCOFINSField;
            }
            set {
                this.vCOFINSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeDetImpostoCOFINSST {
        
        private string vCOFINSField;
        
        public string vCOFINS {
            get {
                return this.vCOFINSField;
            }
            set {
                this.vCOFINSField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotal {
        
        private TNFeInfNFeTotalRetTrib retTribField;
        
        public TNFeInfNFeTotalRetTrib retTrib {
            get {
                return this.retTribField;
            }
            set {
                this.retTribField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTotalRetTrib {
        
        private string vRetPISField;
        
        private string vRetCOFINSField;
        
        private string vRetCSLLField;
        
        private string vIRRFField;
        
        private string vRetPrevField;
        
        public string vRetPIS {
            get {
                return this.vRetPISField;
            }
            set {
                this.vRetPISField = value;
            }
        }
        
        public string vRetCOFINS {
            get {
                return this.vRetCOFINSField;
            }
            set {
                this.vRetCOFINSField = value;
            }
        }
        
        public string vRetCSLL {
            get {
                return this.vRetCSLLField;
            }
            set {
                this.vRetCSLLField = value;
            }
        }
        
        public string vIRRF {
            get {
                return this.vIRRFField;
            }
            set {
                this.vIRRFField = value;
            }
        }
        
        public string vRetPrev {
            get {
                return this.vRetPrevField;
            }
            set {
                this.vRetPrevField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTransp {
        
        private TNFeInfNFeTranspVol[] volField;
        
        [System.Xml.Serialization.XmlElementAttribute("vol")]
        public TNFeInfNFeTranspVol[] vol {
            get {
                return this.volField;
            }
            set {
                this.volField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeTranspVol {
        
        private string qVolField;
        
        private string espField;
        
        private string pesoLField;
        
        private string pesoBField;
        
        public string qVol {
            get {
                return this.qVolField;
            }
            set {
                this.qVolField = value;
            }
        }
        
        public string esp {
            get {
                return this.espField;
            }
            set {
                this.espField = value;
            }
        }
        
        public string pesoL {
            get {
                return this.pesoLField;
            }
            set {
                this.pesoLField = value;
            }
        }
        
        public string pesoB {
            get {
                return this.pesoBField;
            }
            set {
                this.pesoBField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobr {
        
        private TNFeInfNFeCobrDup[] dupField;
        
        [System.Xml.Serialization.XmlElementAttribute("dup")]
        public TNFeInfNFeCobrDup[] dup {
            get {
                return this.dupField;
            }
            set {
                this.dupField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public class TNFeInfNFeCobrDup {
        
        private string nDupField;
        
        private string dVencField;
        
        private string vDupField;
        
        public string nDup {
            get {
                return this.nDupField;
            }
            set {
                this.nDupField = value;
            }
        }
        
        public string dVenc {
            get {
                return this.dVencField;
            }
            set {
                this.dVencField = value;
            }
        }
        
        public string vDup {
            get {
                return this.vDupField;
            }
            set {
                this.vDupField = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public enum TAmb {
        
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
        
        [System.Xml.Serialization.XmlEnumAttribute("2")]
        Item2,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.portalfiscal.inf.br/nfe")]
    public enum TNFeInfNFeIdeTpNF {
        
        [System.Xml.Serialization.XmlEnumAttribute("0")]
        Item0,
        
        [System.Xml.Serialization.XmlEnumAttribute("1")]
        Item1,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe", IncludeInSchema=false)]
    public enum ItemChoiceType2 {
        
        CNPJ,
        
        CPF,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe", IncludeInSchema=false)]
    public enum ItemChoiceType3 {
        
        CNPJ,
        
        CPF,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public enum TUfEmi {
        
        AC,
        
        AL,
        
        AM,
        
        AP,
        
        BA,
        
        CE,
        
        DF,
        
        ES,
        
        GO,
        
        MA,
        
        MG,
        
        MS,
        
        MT,
        
        PA,
        
        PB,
        
        PE,
        
        PI,
        
        PR,
        
        RJ,
        
        RN,
        
        RO,
        
        RR,
        
        RS,
        
        SC,
        
        SE,
        
        SP,
        
        TO,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public enum TUf {
        
        AC,
        
        AL,
        
        AM,
        
        AP,
        
        BA,
        
        CE,
        
        DF,
        
        ES,
        
        GO,
        
        MA,
        
        MG,
        
        MS,
        
        MT,
        
        PA,
        
        PB,
        
        PE,
        
        PI,
        
        PR,
        
        RJ,
        
        RN,
        
        RO,
        
        RR,
        
        RS,
        
        SC,
        
        SE,
        
        SP,
        
        TO,
        
        EX,
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.portalfiscal.inf.br/nfe")]
    public enum TCfop {
        
        [System.Xml.Serialization.XmlEnumAttribute("1101")]
        Item1101,
        
        [System.Xml.Serialization.XmlEnumAttribute("1102")]
        Item1102,
        
        [System.Xml.Serialization.XmlEnumAttribute("1111")]
        Item1111,
        
        [System.Xml.Serialization.XmlEnumAttribute("1113")]
        Item1113,
        
        [System.Xml.Serialization.XmlEnumAttribute("1116")]
        Item1116,
        
        [System.Xml.Serialization.XmlEnumAttribute("1117")]
        Item1117,
        
        [System.Xml.Serialization.XmlEnumAttribute("1118")]
        Item1118,
        
        [System.Xml.Serialization.XmlEnumAttribute("1120")]
        Item1120,
        
        [System.Xml.Serialization.XmlEnumAttribute("1121")]
        Item1121,
        
        [System.Xml.Serialization.XmlEnumAttribute("1122")]
        Item1122,
        
        [System.Xml.Serialization.XmlEnumAttribute("1124")]
        Item1124,
        
        [System.Xml.Serialization.XmlEnumAttribute("1125")]
        Item1125,
        
        [System.Xml.Serialization.XmlEnumAttribute("1126")]
        Item1126,
        
        [System.Xml.Serialization.XmlEnumAttribute("1128")]
        Item1128,
        
        [System.Xml.Serialization.XmlEnumAttribute("1151")]
        Item1151,
        
        [System.Xml.Serialization.XmlEnumAttribute("1152")]
        Item1152,
        
        [System.Xml.Serialization.XmlEnumAttribute("1153")]
        Item1153,
        
        [System.Xml.Serialization.XmlEnumAttribute("1154")]
        Item1154,
        
        [System.Xml.Serialization.XmlEnumAttribute("1201")]
        Item1201,
        
        [System.Xml.Serialization.XmlEnumAttribute("1202")]
        Item1202,
        
        [System.Xml.Serialization.XmlEnumAttribute("1203")]
        Item1203,
        
        [System.Xml.Serialization.XmlEnumAttribute("1204")]
        Item1204,
        
        [System.Xml.Serialization.XmlEnumAttribute("1205")]
        Item1205,
        
        [System.Xml.Serialization.XmlEnumAttribute("1206")]
        Item1206,
        
        [System.Xml.Serialization.XmlEnumAttribute("1207")]
        Item1207,
        
        [System.Xml.Serialization.XmlEnumAttribute("1208")]
        Item1208,
        
        [System.Xml.Serialization.XmlEnumAttribute("1209")]
        Item1209,
        
        [System.Xml.Serialization.XmlEnumAttribute("1251")]
        Item1251,
        
        [System.Xml.Serialization.XmlEnumAttribute("1252")]
        Item1252,
        
        [System.Xml.Serialization.XmlEnumAttribute("1253")]
        Item1253,
        
        [System.Xml.Serialization.XmlEnumAttribute("1254")]
        Item1254,
        
        [System.Xml.Serialization.XmlEnumAttribute("1255")]
        Item1255,
        
        [System.Xml.Serialization.XmlEnumAttribute("1256")]
        Item1256,
        
        [System.Xml.Serialization.XmlEnumAttribute("1257")]
        Item1257,
        
        [System.Xml.Serialization.XmlEnumAttribute("1301")]
        Item1301,
        
        [System.Xml.Serialization.XmlEnumAttribute("1302")]
        Item1302,
        
        [System.Xml.Serialization.XmlEnumAttribute("1303")]
        Item1303,
        
        [System.Xml.Serialization.XmlEnumAttribute("1304")]
        Item1304,
        
        [System.Xml.Serialization.XmlEnumAttribute("1305")]
        Item1305,
        
        [System.Xml.Serialization.XmlEnumAttribute("1306")]
        Item1306,
        
        [System.Xml.Serialization.XmlEnumAttribute("1351")]
        Item1351,
        
        [System.Xml.Serialization.XmlEnumAttribute("1352")]
        Item1352,
        
        [System.Xml.Serialization.XmlEnumAttribute("1353")]
        Item1353,
        
        [System.Xml.Serialization.XmlEnumAttribute("1354")]
        Item1354,
        
        [System.Xml.Serialization.XmlEnumAttribute("1355")]
        Item1355,
        
        [System.Xml.Serialization.XmlEnumAttribute("1356")]
        Item1356,
        
        [System.Xml.Serialization.XmlEnumAttribute("1360")]
        Item1360,
        
        [System.Xml.Serialization.XmlEnumAttribute("1401")]
        Item1401,
        
        [System.Xml.Serialization.XmlEnumAttribute("1403")]
        Item1403,
        
        [System.Xml.Serialization.XmlEnumAttribute("1406")]
        Item1406,
        
        [System.Xml.Serialization.XmlEnumAttribute("1407")]
        Item1407,
        
        [System.Xml.Serialization.XmlEnumAttribute("1408")]
        Item1408,
        
        [System.Xml.Serialization.XmlEnumAttribute("1409")]
        Item1409,
        
        [System.Xml.Serialization.XmlEnumAttribute("1410")]
        Item1410,
        
        [System.Xml.Serialization.XmlEnumAttribute("1411")]
        Item1411,
        
        [System.Xml.Serialization.XmlEnumAttribute("1414")]
        Item1414,
        
        [System.Xml.Serialization.XmlEnumAttribute("1415")]
        Item1415,
        
        [System.Xml.Serialization.XmlEnumAttribute("1451")]
        Item1451,
        
        [System.Xml.Serialization.XmlEnumAttribute("1452")]
        Item1452,
        
        [System.Xml.Serialization.XmlEnumAttribute("1501")]
        Item1501,
        
        [System.Xml.Serialization.XmlEnumAttribute("1503")]
        Item1503,
        
        [System.Xml.Serialization.XmlEnumAttribute("1504")]
        Item1504,
        
        [System.Xml.Serialization.XmlEnumAttribute("1505")]
        Item1505,
        
        [System.Xml.Serialization.XmlEnumAttribute("1506")]
        Item1506,
        
        [System.Xml.Serialization.XmlEnumAttribute("1551")]
        Item1551,
        
        [System.Xml.Serialization.XmlEnumAttribute("1552")]
        Item1552,
        
        [System.Xml.Serialization.XmlEnumAttribute("1553")]
        Item1553,
        
        [System.Xml.Serialization.XmlEnumAttribute("1554")]
        Item1554,
        
        [System.Xml.Serialization.XmlEnumAttribute("1555")]
        Item1555,
        
        [System.Xml.Serialization.XmlEnumAttribute("1556")]
        Item1556,
        
        [System.Xml.Serialization.XmlEnumAttribute("1557")]
        Item1557,
        
        [System.Xml.Serialization.XmlEnumAttribute("1601")]
        Item1601,
        
        [System.Xml.Serialization.XmlEnumAttribute("1602")]
        Item1602,
        
        [System.Xml.Serialization.XmlEnumAttribute("1603")]
        Item1603,
        
        [System.Xml.Serialization.XmlEnumAttribute("1604")]
        Item1604,
        
        [System.Xml.Serialization.XmlEnumAttribute("1605")]
        Item1605,
        
        [System.Xml.Serialization.XmlEnumAttribute("1651")]
        Item1651,
        
        [System.Xml.Serialization.XmlEnumAttribute("1652")]
        Item1652,
        
        [System.Xml.Serialization.XmlEnumAttribute("1653")]
        Item1653,
        
        [System.Xml.Serialization.XmlEnumAttribute("1658")]
        Item1658,
        
        [System.Xml.Serialization.XmlEnumAttribute("1659")]
        Item1659,
        
        [System.Xml.Serialization.XmlEnumAttribute("1660")]
        Item1660,
        
        [System.Xml.Serialization.XmlEnumAttribute("1661")]
        Item1661,
        
        [System.Xml.Serialization.XmlEnumAttribute("1662")]
        Item1662,
        
        [System.Xml.Serialization.XmlEnumAttribute("1663")]
        Item1663,
        
        [System.Xml.Serialization.XmlEnumAttribute("1664")]
        Item1664,
        
        [System.Xml.Serialization.XmlEnumAttribute("1901")]
        Item1901,
        
        [System.Xml.Serialization.XmlEnumAttribute("1902")]
        Item1902,
        
        [System.Xml.Serialization.XmlEnumAttribute("1903")]
        Item1903,
        
        [System.Xml.Serialization.XmlEnumAttribute("1904")]
        Item1904,
        
        [System.Xml.Serialization.XmlEnumAttribute("1905")]
        Item1905,
        
        [System.Xml.Serialization.XmlEnumAttribute("1906")]
        Item1906,
        
        [System.Xml.Serialization.XmlEnumAttribute("1907")]
        Item1907,
        
        [System.Xml.Serialization.XmlEnumAttribute("1908")]
        Item1908,
        
        [System.Xml.Serialization.XmlEnumAttribute("1909")]
        Item1909,
        
        [System.Xml.Serialization.XmlEnumAttribute("1910")]
        Item1910,
        
        [System.Xml.Serialization.XmlEnumAttribute("1911")]
        Item1911,
        
        [System.Xml.Serialization.XmlEnumAttribute("1912")]
        Item1912,
        
        [System.Xml.Serialization.XmlEnumAttribute("1913")]
        Item1913,
        
        [System.Xml.Serialization.XmlEnumAttribute("1914")]
        Item1914,
        
        [System.Xml.Serialization.XmlEnumAttribute("1915")]
        Item1915,
        
        [System.Xml.Serialization.XmlEnumAttribute("1916")]
        Item1916,
        
        [System.Xml.Serialization.XmlEnumAttribute("1917")]
        Item1917,
        
        [System.Xml.Serialization.XmlEnumAttribute("1918")]
        Item1918,
        
        [System.Xml.Serialization.XmlEnumAttribute("1919")]
        Item1919,
        
        [System.Xml.Serialization.XmlEnumAttribute("1920")]
        Item1920,
        
        [System.Xml.Serialization.XmlEnumAttribute("1921")]
        Item1921,
        
        [System.Xml.Serialization.XmlEnumAttribute("1922")]
        Item1922,
        
        [System.Xml.Serialization.XmlEnumAttribute("1923")]
        Item1923,
        
        [System.Xml.Serialization.XmlEnumAttribute("1924")]
        Item1924,
        
        [System.Xml.Serialization.XmlEnumAttribute("1925")]
        Item1925,
        
        [System.Xml.Serialization.XmlEnumAttribute("1926")]
        Item1926,
        
        [System.Xml.Serialization.XmlEnumAttribute("1931")]
        Item1931,
        
        [System.Xml.Serialization.XmlEnumAttribute("1932")]
        Item1932,
        
        [System.Xml.Serialization.XmlEnumAttribute("1933")]
        Item1933,
        
        [System.Xml.Serialization.XmlEnumAttribute("1934")]
        Item1934,
        
        [System.Xml.Serialization.XmlEnumAttribute("1949")]
        Item1949,
        
        [System.Xml.Serialization.XmlEnumAttribute("2101")]
        Item2101,
        
        [System.Xml.Serialization.XmlEnumAttribute("2102")]
        Item2102,
        
        [System.Xml.Serialization.XmlEnumAttribute("2111")]
        Item2111,
        
        [System.Xml.Serialization.XmlEnumAttribute("2113")]
        Item2113,
        
        [System.Xml.Serialization.XmlEnumAttribute("2116")]
        Item2116,
        
        [System.Xml.Serialization.XmlEnumAttribute("2117")]
        Item2117,
        
        [System.Xml.Serialization.XmlEnumAttribute("2118")]
        Item2118,
        
        [System.Xml.Serialization.XmlEnumAttribute("2120")]
        Item2120,
        
        [System.Xml.Serialization.XmlEnumAttribute("2121")]
        Item2121,
        
        [System.Xml.Serialization.XmlEnumAttribute("2122")]
        Item2122,
        
        [System.Xml.Serialization.XmlEnumAttribute("2124")]
        Item2124,
        
        [System.Xml.Serialization.XmlEnumAttribute("2125")]
        Item2125,
        
        [System.Xml.Serialization.XmlEnumAttribute("2126")]
        Item2126,
        
        [System.Xml.Serialization.XmlEnumAttribute("2128")]
        Item2128,
        
        [System.Xml.Serialization.XmlEnumAttribute("2151")]
        Item2151,
        
        [System.Xml.Serialization.XmlEnumAttribute("2152")]
        Item2152,
        
        [System.Xml.Serialization.XmlEnumAttribute("2153")]
        Item2153,
        
        [System.Xml.Serialization.XmlEnumAttribute("2154")]
        Item2154,
        
        [System.Xml.Serialization.XmlEnumAttribute("2201")]
        Item2201,
        
        [System.Xml.Serialization.XmlEnumAttribute("2202")]
        Item2202,
        
        [System.Xml.Serialization.XmlEnumAttribute("2203")]
        Item2203,
        
        [System.Xml.Serialization.XmlEnumAttribute("2204")]
        Item2204,
        
        [System.Xml.Serialization.XmlEnumAttribute("2205")]
        Item2205,
        
        [System.Xml.Serialization.XmlEnumAttribute("2206")]
        Item2206,
        
        [System.Xml.Serialization.XmlEnumAttribute("2207")]
        Item2207,
        
        [System.Xml.Serialization.XmlEnumAttribute("2208")]
        Item2208,
        
        [System.Xml.Serialization.XmlEnumAttribute("2209")]
        Item2209,
        
        [System.Xml.Serialization.XmlEnumAttribute("2251")]
        Item2251,
        
        [System.Xml.Serialization.XmlEnumAttribute("2252")]
        Item2252,
        
        [System.Xml.Serialization.XmlEnumAttribute("2253")]
        Item2253,
        
        [System.Xml.Serialization.XmlEnumAttribute("2254")]
        Item2254,
        
        [System.Xml.Serialization.XmlEnumAttribute("2255")]
        Item2255,
        
        [System.Xml.Serialization.XmlEnumAttribute("2256")]
        Item2256,
        
        [System.Xml.Serialization.XmlEnumAttribute("2257")]
        Item2257,
        
        [System.Xml.Serialization.XmlEnumAttribute("2301")]
        Item2301,
        
        [System.Xml.Serialization.XmlEnumAttribute("2302")]
        Item2302,
        
        [System.Xml.Serialization.XmlEnumAttribute("2303")]
        Item2303,
        
        [System.Xml.Serialization.XmlEnumAttribute("2304")]
        Item2304,
        
        [System.Xml.Serialization.XmlEnumAttribute("2305")]
        Item2305,
        
        [System.Xml.Serialization.XmlEnumAttribute("2306")]
        Item2306,
        
        [System.Xml.Serialization.XmlEnumAttribute("2351")]
        Item2351,
        
        [System.Xml.Serialization.XmlEnumAttribute("2352")]
        Item2352,
        
        [System.Xml.Serialization.XmlEnumAttribute("2353")]
        Item2353,
        
        [System.Xml.Serialization.XmlEnumAttribute("2354")]
        Item2354,
        
        [System.Xml.Serialization.XmlEnumAttribute("2355")]
        Item2355,
        
        [System.Xml.Serialization.XmlEnumAttribute("2356")]
        Item2356,
        
        [System.Xml.Serialization.XmlEnumAttribute("2401")]
        Item2401,
        
        [System.Xml.Serialization.XmlEnumAttribute("2403")]
        Item2403,
        
        [System.Xml.Serialization.XmlEnumAttribute("2406")]
        Item2406,
        
        [System.Xml.Serialization.XmlEnumAttribute("2407")]
        Item2407,
        
        [System.Xml.Serialization.XmlEnumAttribute("2408")]
        Item2408,
        
        [System.Xml.Serialization.XmlEnumAttribute("2409")]
        Item2409,
        
        [System.Xml.Serialization.XmlEnumAttribute("2410")]
        Item2410,
        
        [System.Xml.Serialization.XmlEnumAttribute("2411")]
        Item2411,
        
        [System.Xml.Serialization.XmlEnumAttribute("2414")]
        Item2414,
        
        [System.Xml.Serialization.XmlEnumAttribute("2415")]
        Item2415,
        
        [System.Xml.Serialization.XmlEnumAttribute("2501")]
        Item2501,
        
        [System.Xml.Serialization.XmlEnumAttribute("2503")]
        Item2503,
        
        [System.Xml.Serialization.XmlEnumAttribute("2504")]
        Item2504,
        
        [System.Xml.Serialization.XmlEnumAttribute("2505")]
        Item2505,
        
        [System.Xml.Serialization.XmlEnumAttribute("2506")]
        Item2506,
        
        [System.Xml.Serialization.XmlEnumAttribute("2551")]
        Item2551,
        
        [System.Xml.Serialization.XmlEnumAttribute("2552")]
        Item2552,
        
        [System.Xml.Serialization.XmlEnumAttribute("2553")]
        Item2553,
        
        [System.Xml.Serialization.XmlEnumAttribute("2554")]
        Item2554,
        
        [System.Xml.Serialization.XmlEnumAttribute("2555")]
        Item2555,
        
        [System.Xml.Serialization.XmlEnumAttribute("2556")]
        Item2556,
        
        [System.Xml.Serialization.XmlEnumAttribute("2557")]
        Item2557,
        
        [System.Xml.Serialization.XmlEnumAttribute("2603")]
        Item2603,
        
        [System.Xml.Serialization.XmlEnumAttribute("2651")]
        Item2651,
        
        [System.Xml.Serialization.XmlEnumAttribute("2652")]
        Item2652,
        
        [System.Xml.Serialization.XmlEnumAttribute("2653")]
        Item2653,
        
        [System.Xml.Serialization.XmlEnumAttribute("2658")]
        Item2658,
        
        [System.Xml.Serialization.XmlEnumAttribute("2659")]
        Item2659,
        
        [System.Xml.Serialization.XmlEnumAttribute("2660")]
        Item2660,
        
        [System.Xml.Serialization.XmlEnumAttribute("2661")]
        Item2661,
        
        [System.Xml.Serialization.XmlEnumAttribute("2662")]
        Item2662,
        
        [System.Xml.Serialization.XmlEnumAttribute("2663")]
        Item2663,
        
        [System.Xml.Serialization.XmlEnumAttribute("2664")]
        Item2664,
        
        [System.Xml.Serialization.XmlEnumAttribute("2901")]
        Item2901,
        
        [System.Xml.Serialization.XmlEnumAttribute("2902")]
        Item2902,
        
        [System.Xml.Serialization.XmlEnumAttribute("2903")]
        Item2903,
        
        [System.Xml.Serialization.XmlEnumAttribute("2904")]
        Item2904,
        
        [System.Xml.Serialization.XmlEnumAttribute("2905")]
        Item2905,
        
        [System.Xml.Serialization.XmlEnumAttribute("2906")]
        Item2906,
        
        [System.Xml.Serialization.XmlEnumAttribute("2907")]
        Item2907,
        
        [System.Xml.Serialization.XmlEnumAttribute("2908")]
        Item2908,
        
        [System.Xml.Serialization.XmlEnumAttribute("2909")]
        Item2909,
        
        [System.Xml.Serialization.XmlEnumAttribute("2910")]
        Item2910,
        
        [System.Xml.Serialization.XmlEnumAttribute("2911")]
        Item2911,
        
        [System.Xml.Serialization.XmlEnumAttribute("2912")]
        Item2912,
        
        [System.Xml.Serialization.XmlEnumAttribute("2913")]
        Item2913,
        
        [System.Xml.Serialization.XmlEnumAttribute("2914")]
        Item2914,
        
        [System.Xml.Serialization.XmlEnumAttribute("2915")]
        Item2915,
        
        [System.Xml.Serialization.XmlEnumAttribute("2916")]
        Item2916,
        
        [System.Xml.Serialization.XmlEnumAttribute("2917")]
        Item2917,
        
        [System.Xml.Serialization.XmlEnumAttribute("2918")]
        Item2918,
        
        [System.Xml.Serialization.XmlEnumAttribute("2919")]
        Item2919,
        
        [System.Xml.Serialization.XmlEnumAttribute("2920")]
        Item2920,
        
        [System.Xml.Serialization.XmlEnumAttribute("2921")]
        Item2921,
        
        [System.Xml.Serialization.XmlEnumAttribute("2922")]
        Item2922,
        
        [System.Xml.Serialization.XmlEnumAttribute("2923")]
        Item2923,
        
        [System.Xml.Serialization.XmlEnumAttribute("2924")]
        Item2924,
        
        [System.Xml.Serialization.XmlEnumAttribute("2925")]
        Item2925,
        
        [System.Xml.Serialization.XmlEnumAttribute("2931")]
        Item2931,
        
        [System.Xml.Serialization.XmlEnumAttribute("2932")]
        Item2932,
        
        [System.Xml.Serialization.XmlEnumAttribute("2933")]
        Item2933,
        
        [System.Xml.Serialization.XmlEnumAttribute("2934")]
        Item2934,
        
        [System.Xml.Serialization.XmlEnumAttribute("2949")]
        Item2949,
        
        [System.Xml.Serialization.XmlEnumAttribute("3101")]
        Item3101,
        
        [System.Xml.Serialization.XmlEnumAttribute("3102")]
        Item3102,
        
        [System.Xml.Serialization.XmlEnumAttribute("3126")]
        Item3126,
        
        [System.Xml.Serialization.XmlEnumAttribute("3127")]
        Item3127,
        
        [System.Xml.Serialization.XmlEnumAttribute("3128")]
        Item3128,
        
        [System.Xml.Serialization.XmlEnumAttribute("3201")]
        Item3201,
        
        [System.Xml.Serialization.XmlEnumAttribute("3202")]
        Item3202,
        
        [System.Xml.Serialization.XmlEnumAttribute("3205")]
        Item3205,
        
        [System.Xml.Serialization.XmlEnumAttribute("3206")]
        Item3206,
        
        [System.Xml.Serialization.XmlEnumAttribute("3207")]
        Item3207,
        
        [System.Xml.Serialization.XmlEnumAttribute("3211")]
        Item3211,
        
        [System.Xml.Serialization.XmlEnumAttribute("3251")]
        Item3251,
        
        [System.Xml.Serialization.XmlEnumAttribute("3301")]
        Item3301,
        
        [System.Xml.Serialization.XmlEnumAttribute("3351")]
        Item3351,
        
        [System.Xml.Serialization.XmlEnumAttribute("3352")]
        Item3352,
        
        [System.Xml.Serialization.XmlEnumAttribute("3353")]
        Item3353,
        
        [System.Xml.Serialization.XmlEnumAttribute("3354")]
        Item3354,
        
        [System.Xml.Serialization.XmlEnumAttribute("3355")]
        Item3355,
        
        [System.Xml.Serialization.XmlEnumAttribute("3356")]
        Item3356,
        
        [System.Xml.Serialization.XmlEnumAttribute("3503")]
        Item3503,
        
        [System.Xml.Serialization.XmlEnumAttribute("3551")]
        Item3551,
        
        [System.Xml.Serialization.XmlEnumAttribute("3553")]
        Item3553,
        
        [System.Xml.Serialization.XmlEnumAttribute("3556")]
        Item3556,
        
        [System.Xml.Serialization.XmlEnumAttribute("3651")]
        Item3651,
        
        [System.Xml.Serialization.XmlEnumAttribute("3652")]
        Item3652,
        
        [System.Xml.Serialization.XmlEnumAttribute("3653")]
        Item3653,
        
        [System.Xml.Serialization.XmlEnumAttribute("3930")]
        Item3930,
        
        [System.Xml.Serialization.XmlEnumAttribute("3949")]
        Item3949,
        
        [System.Xml.Serialization.XmlEnumAttribute("5101")]
        Item5101,
        
        [System.Xml.Serialization.XmlEnumAttribute("5102")]
        Item5102,
        
        [System.Xml.Serialization.XmlEnumAttribute("5103")]
        Item5103,
        
        [System.Xml.Serialization.XmlEnumAttribute("5104")]
        Item5104,
        
        [System.Xml.Serialization.XmlEnumAttribute("5105")]
        Item5105,
        
        [System.Xml.Serialization.XmlEnumAttribute("5106")]
        Item5106,
        
        [System.Xml.Serialization.XmlEnumAttribute("5109")]
        Item5109,
        
        [System.Xml.Serialization.XmlEnumAttribute("5110")]
        Item5110,
        
        [System.Xml.Serialization.XmlEnumAttribute("5111")]
        Item5111,
        
        [System.Xml.Serialization.XmlEnumAttribute("5112")]
        Item5112,
        
        [System.Xml.Serialization.XmlEnumAttribute("5113")]
        Item5113,
        
        [System.Xml.Serialization.XmlEnumAttribute("5114")]
        Item5114,
        
        [System.Xml.Serialization.XmlEnumAttribute("5115")]
        Item5115,
        
        [System.Xml.Serialization.XmlEnumAttribute("5116")]
        Item5116,
        
        [System.Xml.Serialization.XmlEnumAttribute("5117")]
        Item5117,
        
        [System.Xml.Serialization.XmlEnumAttribute("5118")]
        Item5118,
        
        [System.Xml.Serialization.XmlEnumAttribute("5119")]
        Item5119,
        
        [System.Xml.Serialization.XmlEnumAttribute("5120")]
        Item5120,
        
        [System.Xml.Serialization.XmlEnumAttribute("5122")]
        Item5122,
        
        [System.Xml.Serialization.XmlEnumAttribute("5123")]
        Item5123,
        
        [System.Xml.Serialization.XmlEnumAttribute("5124")]
        Item5124,
        
        [System.Xml.Serialization.XmlEnumAttribute("5125")]
        Item5125,
        
        [System.Xml.Serialization.XmlEnumAttribute("5151")]
        Item5151,
        
        [System.Xml.Serialization.XmlEnumAttribute("5152")]
        Item5152,
        
        [System.Xml.Serialization.XmlEnumAttribute("5153")]
        Item5153,
        
        [System.Xml.Serialization.XmlEnumAttribute("5155")]
        Item5155,
        
        [System.Xml.Serialization.XmlEnumAttribute("5156")]
        Item5156,
        
        [System.Xml.Serialization.XmlEnumAttribute("5201")]
        Item5201,
        
        [System.Xml.Serialization.XmlEnumAttribute("5202")]
        Item5202,
        
        [System.Xml.Serialization.XmlEnumAttribute("5205")]
        Item5205,
        
        [System.Xml.Serialization.XmlEnumAttribute("5206")]
        Item5206,
        
        [System.Xml.Serialization.XmlEnumAttribute("5207")]
        Item5207,
        
        [System.Xml.Serialization.XmlEnumAttribute("5208")]
        Item5208,
        
        [System.Xml.Serialization.XmlEnumAttribute("5209")]
        Item5209,
        
        [System.Xml.Serialization.XmlEnumAttribute("5210")]
        Item5210,
        
        [System.Xml.Serialization.XmlEnumAttribute("5251")]
        Item5251,
        
        [System.Xml.Serialization.XmlEnumAttribute("5252")]
        Item5252,
        
        [System.Xml.Serialization.XmlEnumAttribute("5253")]
        Item5253,
        
        [System.Xml.Serialization.XmlEnumAttribute("5254")]
        Item5254,
        
        [System.Xml.Serialization.XmlEnumAttribute("5255")]
        Item5255,
        
        [System.Xml.Serialization.XmlEnumAttribute("5256")]
        Item5256,
        
        [System.Xml.Serialization.XmlEnumAttribute("5257")]
        Item5257,
        
        [System.Xml.Serialization.XmlEnumAttribute("5258")]
        Item5258,
        
        [System.Xml.Serialization.XmlEnumAttribute("5401")]
        Item5401,
        
        [System.Xml.Serialization.XmlEnumAttribute("5402")]
        Item5402,
        
        [System.Xml.Serialization.XmlEnumAttribute("5403")]
        Item5403,
        
        [System.Xml.Serialization.XmlEnumAttribute("5405")]
        Item5405,
        
        [System.Xml.Serialization.XmlEnumAttribute("5408")]
        Item5408,
        
        [System.Xml.Serialization.XmlEnumAttribute("5409")]
        Item5409,
        
        [System.Xml.Serialization.XmlEnumAttribute("5410")]
        Item5410,
        
        [System.Xml.Serialization.XmlEnumAttribute("5411")]
        Item5411,
        
        [System.Xml.Serialization.XmlEnumAttribute("5412")]
        Item5412,
        
        [System.Xml.Serialization.XmlEnumAttribute("5413")]
        Item5413,
        
        [System.Xml.Serialization.XmlEnumAttribute("5414")]
        Item5414,
        
        [System.Xml.Serialization.XmlEnumAttribute("5415")]
        Item5415,
        
        [System.Xml.Serialization.XmlEnumAttribute("5451")]
        Item5451,
        
        [System.Xml.Serialization.XmlEnumAttribute("5501")]
        Item5501,
        
        [System.Xml.Serialization.XmlEnumAttribute("5502")]
        Item5502,
        
        [System.Xml.Serialization.XmlEnumAttribute("5503")]
        Item5503,
        
        [System.Xml.Serialization.XmlEnumAttribute("5504")]
        Item5504,
        
        [System.Xml.Serialization.XmlEnumAttribute("5505")]
        Item5505,
        
        [System.Xml.Serialization.XmlEnumAttribute("5551")]
        Item5551,
        
        [System.Xml.Serialization.XmlEnumAttribute("5552")]
        Item5552,
        
        [System.Xml.Serialization.XmlEnumAttribute("5553")]
        Item5553,
        
        [System.Xml.Serialization.XmlEnumAttribute("5554")]
        Item5554,
        
        [System.Xml.Serialization.XmlEnumAttribute("5555")]
        Item5555,
        
        [System.Xml.Serialization.XmlEnumAttribute("5556")]
        Item5556,
        
        [System.Xml.Serialization.XmlEnumAttribute("5557")]
        Item5557,
        
        [System.Xml.Serialization.XmlEnumAttribute("5601")]
        Item5601,
        
        [System.Xml.Serialization.XmlEnumAttribute("5602")]
        Item5602,
        
        [System.Xml.Serialization.XmlEnumAttribute("5603")]
        Item5603,
        
        [System.Xml.Serialization.XmlEnumAttribute("5605")]
        Item5605,
        
        [System.Xml.Serialization.XmlEnumAttribute("5606")]
        Item5606,
        
        [System.Xml.Serialization.XmlEnumAttribute("5651")]
        Item5651,
        
        [System.Xml.Serialization.XmlEnumAttribute("5652")]
        Item5652,
        
        [System.Xml.Serialization.XmlEnumAttribute("5653")]
        Item5653,
        
        [System.Xml.Serialization.XmlEnumAttribute("5654")]
        Item5654,
        
        [System.Xml.Serialization.XmlEnumAttribute("5655")]
        Item5655,
        
        [System.Xml.Serialization.XmlEnumAttribute("5656")]
        Item5656,
        
        [System.Xml.Serialization.XmlEnumAttribute("5657")]
        Item5657,
        
        [System.Xml.Serialization.XmlEnumAttribute("5658")]
        Item5658,
        
        [System.Xml.Serialization.XmlEnumAttribute("5659")]
        Item5659,
        
        [System.Xml.Serialization.XmlEnumAttribute("5660")]
        Item5660,
        
        [System.Xml.Serialization.XmlEnumAttribute("5661")]
        Item5661,
        
        [System.Xml.Serialization.XmlEnumAttribute("5662")]
        Item5662,
        
        [System.Xml.Serialization.XmlEnumAttribute("5663")]
        Item5663,
        
        [System.Xml.Serialization.XmlEnumAttribute("5664")]
        Item5664,
        
        [System.Xml.Serialization.XmlEnumAttribute("5665")]
        Item5665,
        
        [System.Xml.Serialization.XmlEnumAttribute("5666")]
        Item5666,
        
        [System.Xml.Serialization.XmlEnumAttribute("5667")]
        Item5667,
        
        [System.Xml.Serialization.XmlEnumAttribute("5901")]
        Item5901,
        
        [System.Xml.Serialization.XmlEnumAttribute("5902")]
        Item5902,
        
        [System.Xml.Serialization.XmlEnumAttribute("5903")]
        Item5903,
        
        [System.Xml.Serialization.XmlEnumAttribute("5904")]
        Item5904,
        
        [System.Xml.Serialization.XmlEnumAttribute("5905")]
        Item5905,
        
        [System.Xml.Serialization.XmlEnumAttribute("5906")]
        Item5906,
        
        [System.Xml.Serialization.XmlEnumAttribute("5907")]
        Item5907,
        
        [System.Xml.Serialization.XmlEnumAttribute("5908")]
        Item5908,
        
        [System.Xml.Serialization.XmlEnumAttribute("5909")]
        Item5909,
        
        [System.Xml.Serialization.XmlEnumAttribute("5910")]
        Item5910,
        
        [System.Xml.Serialization.XmlEnumAttribute("5911")]
        Item5911,
        
        [System.Xml.Serialization.XmlEnumAttribute("5912")]
        Item5912,
        
        [System.Xml.Serialization.XmlEnumAttribute("5913")]
        Item5913,
        
        [System.Xml.Serialization.XmlEnumAttribute("5914")]
        Item5914,
        
        [System.Xml.Serialization.XmlEnumAttribute("5915")]
        Item5915,
        
        [System.Xml.Serialization.XmlEnumAttribute("5916")]
        Item5916,
        
        [System.Xml.Serialization.XmlEnumAttribute("5917")]
        Item5917,
        
        [System.Xml.Serialization.XmlEnumAttribute("5918")]
        Item5918,
        
        [System.Xml.Serialization.XmlEnumAttribute("5919")]
        Item5919,
        
        [System.Xml.Serialization.XmlEnumAttribute("5920")]
        Item5920,
        
        [System.Xml.Serialization.XmlEnumAttribute("5921")]
        Item5921,
        
        [System.Xml.Serialization.XmlEnumAttribute("5922")]
        Item5922,
        
        [System.Xml.Serialization.XmlEnumAttribute("5923")]
        Item5923,
        
        [System.Xml.Serialization.XmlEnumAttribute("5924")]
        Item5924,
        
        [System.Xml.Serialization.XmlEnumAttribute("5925")]
        Item5925,
        
        [System.Xml.Serialization.XmlEnumAttribute("5926")]
        Item5926,
        
        [System.Xml.Serialization.XmlEnumAttribute("5927")]
        Item5927,
        
        [System.Xml.Serialization.XmlEnumAttribute("5928")]
        Item5928,
        
        [System.Xml.Serialization.XmlEnumAttribute("5929")]
        Item5929,
        
        [System.Xml.Serialization.XmlEnumAttribute("5931")]
        Item5931,
        
        [System.Xml.Serialization.XmlEnumAttribute("5932")]
        Item5932,
        
        [System.Xml.Serialization.XmlEnumAttribute("5933")]
        Item5933,
        
        [System.Xml.Serialization.XmlEnumAttribute("5934")]
        Item5934,
        
        [System.Xml.Serialization.XmlEnumAttribute("5949")]
        Item5949,
        
        [System.Xml.Serialization.XmlEnumAttribute("6101")]
        Item6101,
        
        [System.Xml.Serialization.XmlEnumAttribute("6102")]
        Item6102,
        
        [System.Xml.Serialization.XmlEnumAttribute("6103")]
        Item6103,
        
        [System.Xml.Serialization.XmlEnumAttribute("6104")]
        Item6104,
        
        [System.Xml.Serialization.XmlEnumAttribute("6105")]
        Item6105,
        
        [System.Xml.Serialization.XmlEnumAttribute("6106")]
        Item6106,
        
        [System.Xml.Serialization.XmlEnumAttribute("6107")]
        Item6107,
        
        [System.Xml.Serialization.XmlEnumAttribute("6108")]
        Item6108,
        
        [System.Xml.Serialization.XmlEnumAttribute("6109")]
        Item6109,
        
        [System.Xml.Serialization.XmlEnumAttribute("6110")]
        Item6110,
        
        [System.Xml.Serialization.XmlEnumAttribute("6111")]
        Item6111,
        
        [System.Xml.Serialization.XmlEnumAttribute("6112")]
        Item6112,
        
        [System.Xml.Serialization.XmlEnumAttribute("6113")]
        Item6113,
        
        [System.Xml.Serialization.XmlEnumAttribute("6114")]
        Item6114,
        
        [System.Xml.Serialization.XmlEnumAttribute("6115")]
        Item6115,
        
        [System.Xml.Serialization.XmlEnumAttribute("6116")]
        Item6116,
        
        [System.Xml.Serialization.XmlEnumAttribute("6117")]
        Item6117,
        
        [System.Xml.Serialization.XmlEnumAttribute("6118")]
        Item6118,
        
        [System.Xml.Serialization.XmlEnumAttribute("6119")]
        Item6119,
        
        [System.Xml.Serialization.XmlEnumAttribute("6120")]
        Item6120,
        
        [System.Xml.Serialization.XmlEnumAttribute("6122")]
        Item6122,
        
        [System.Xml.Serialization.XmlEnumAttribute("6123")]
        Item6123,
        
        [System.Xml.Serialization.XmlEnumAttribute("6124")]
        Item6124,
        
        [System.Xml.Serialization.XmlEnumAttribute("6125")]
        Item6125,
        
        [System.Xml.Serialization.XmlEnumAttribute("6151")]
        Item6151,
        
        [System.Xml.Serialization.XmlEnumAttribute("6152")]
        Item6152,
        
        [System.Xml.Serialization.XmlEnumAttribute("6153")]
        Item6153,
        
        [System.Xml.Serialization.XmlEnumAttribute("6155")]
        Item6155,
        
        [System.Xml.Serialization.XmlEnumAttribute("6156")]
        Item6156,
        
        [System.Xml.Serialization.XmlEnumAttribute("6201")]
        Item6201,
        
        [System.Xml.Serialization.XmlEnumAttribute("6202")]
        Item6202,
        
        [System.Xml.Serialization.XmlEnumAttribute("6205")]
        Item6205,
        
        [System.Xml.Serialization.XmlEnumAttribute("6206")]
        Item6206,
        
        [System.Xml.Serialization.XmlEnumAttribute("6207")]
        Item6207,
        
        [System.Xml.Serialization.XmlEnumAttribute("6208")]
        Item6208,
        
        [System.Xml.Serialization.XmlEnumAttribute("6209")]
        Item6209,
        
        [System.Xml.Serialization.XmlEnumAttribute("6210")]
        Item6210,
        
        [System.Xml.Serialization.XmlEnumAttribute("6251")]
        Item6251,
        
        [System.Xml.Serialization.XmlEnumAttribute("6252")]
        Item6252,
        
        [System.Xml.Serialization.XmlEnumAttribute("6253")]
        Item6253,
        
        [System.Xml.Serialization.XmlEnumAttribute("6254")]
        Item6254,
        
        [System.Xml.Serialization.XmlEnumAttribute("6255")]
        Item6255,
        
        [System.Xml.Serialization.XmlEnumAttribute("6256")]
        Item6256,
        
        [System.Xml.Serialization.XmlEnumAttribute("6257")]
        Item6257,
        
        [System.Xml.Serialization.XmlEnumAttribute("6258")]
        Item6258,
        
        [System.Xml.Serialization.XmlEnumAttribute("6401")]
        Item6401,
        
        [System.Xml.Serialization.XmlEnumAttribute("6402")]
        Item6402,
        
        [System.Xml.Serialization.XmlEnumAttribute("6403")]
        Item6403,
        
        [System.Xml.Serialization.XmlEnumAttribute("6404")]
        Item6404,
        
        [System.Xml.Serialization.XmlEnumAttribute("6408")]
        Item6408,
        
        [System.Xml.Serialization.XmlEnumAttribute("6409")]
        Item6409,
        
        [System.Xml.Serialization.XmlEnumAttribute("6410")]
        Item6410,
        
        [System.Xml.Serialization.XmlEnumAttribute("6411")]
        Item6411,
        
        [System.Xml.Serialization.XmlEnumAttribute("6412")]
        Item6412,
        
        [System.Xml.Serialization.XmlEnumAttribute("6413")]
        Item6413,
        
        [System.Xml.Serialization.XmlEnumAttribute("6414")]
        Item6414,
        
        [System.Xml.Serialization.XmlEnumAttribute("6415")]
        Item6415,
        
        [System.Xml.Serialization.XmlEnumAttribute("6501")]
        Item6501,
        
        [System.Xml.Serialization.XmlEnumAttribute("6502")]
        Item6502,
        
        [System.Xml.Serialization.XmlEnumAttribute("6503")]
        Item6503,
        
        [System.Xml.Serialization.XmlEnumAttribute("6504")]
        Item6504,
        
        [System.Xml.Serialization.XmlEnumAttribute("6505")]
        Item6505,
        
        [System.Xml.Serialization.XmlEnumAttribute("6551")]
        Item6551,
        
        [System.Xml.Serialization.XmlEnumAttribute("6552")]
        Item6552,
        
        [System.Xml.Serialization.XmlEnumAttribute("6553")]
        Item6553,
        
        [System.Xml.Serialization.XmlEnumAttribute("6554")]
        Item6554,
        
        [System.Xml.Serialization.XmlEnumAttribute("6555")]
        Item6555,
        
        [System.Xml.Serialization.XmlEnumAttribute("6556")]
        Item6556,
        
        [System.Xml.Serialization.XmlEnumAttribute("6557")]
        Item6557,
        
        [System.Xml.Serialization.XmlEnumAttribute("6603")]
        Item6603,
        
        [System.Xml.Serialization.XmlEnumAttribute("6651")]
        Item6651,
        
        [System.Xml.Serialization.XmlEnumAttribute("6652")]
        Item6652,
        
        [System.Xml.Serialization.XmlEnumAttribute("6653")]
        Item6653,
        
        [System.Xml.Serialization.XmlEnumAttribute("6654")]
        Item6654,
        
        [System.Xml.Serialization.XmlEnumAttribute("6655")]
        Item6655,
        
        [System.Xml.Serialization.XmlEnumAttribute("6656")]
        Item6656,
        
        [System.Xml.Serialization.XmlEnumAttribute("6657")]
        Item6657,
        
        [System.Xml.Serialization.XmlEnumAttribute("6658")]
        Item6658,
        
        [System.Xml.Serialization.XmlEnumAttribute("6659")]
        Item6659,
        
        [System.Xml.Serialization.XmlEnumAttribute("6660")]
        Item6660,
        
        [System.Xml.Serialization.XmlEnumAttribute("6661")]
        Item6661,
        
        [System.Xml.Serialization.XmlEnumAttribute("6662")]
        Item6662,
        
        [System.Xml.Serialization.XmlEnumAttribute("6663")]
        Item6663,
        
        [System.Xml.Serialization.XmlEnumAttribute("6664")]
        Item6664,
        
        [System.Xml.Serialization.XmlEnumAttribute("6665")]
        Item6665,
        
        [System.Xml.Serialization.XmlEnumAttribute("6666")]
        Item6666,
        
        [System.Xml.Serialization.XmlEnumAttribute("6667")]
        Item6667,
        
        [System.Xml.Serialization.XmlEnumAttribute("6901")]
        Item6901,
        
        [System.Xml.Serialization.XmlEnumAttribute("6902")]
        Item6902,
        
        [System.Xml.Serialization.XmlEnumAttribute("6903")]
        Item6903,
        
        [System.Xml.Serialization.XmlEnumAttribute("6904")]
        Item6904,
        
        [System.Xml.Serialization.XmlEnumAttribute("6905")]
        Item6905,
        
        [System.Xml.Serialization.XmlEnumAttribute("6906")]
        Item6906,
        
        [System.Xml.Serialization.XmlEnumAttribute("6907")]
        Item6907,
        
        [System.Xml.Serialization.XmlEnumAttribute("6908")]
        Item6908,
        
        [System.Xml.Serialization.XmlEnumAttribute("6909")]
        Item6909,
        
        [System.Xml.Serialization.XmlEnumAttribute("6910")]
        Item6910,
        
        [System.Xml.Serialization.XmlEnumAttribute("6911")]
        Item6911,
        
        [System.Xml.Serialization.XmlEnumAttribute("6912")]
        Item6912,
        
        [System.Xml.Serialization.XmlEnumAttribute("6913")]
        Item6913,
        
        [System.Xml.Serialization.XmlEnumAttribute("6914")]
        Item6914,
        
        [System.Xml.Serialization.XmlEnumAttribute("6915")]
        Item6915,
        
        [System.Xml.Serialization.XmlEnumAttribute("6916")]
        Item6916,
        
        [System.Xml.Serialization.XmlEnumAttribute("6917")]
        Item6917,
        
        [System.Xml.Serialization.XmlEnumAttribute("6918")]
        Item6918,
        
        [System.Xml.Serialization.XmlEnumAttribute("6919")]
        Item6919,
        
        [System.Xml.Serialization.XmlEnumAttribute("6920")]
        Item6920,
        
        [System.Xml.Serialization.XmlEnumAttribute("6921")]
        Item6921,
        
        [System.Xml.Serialization.XmlEnumAttribute("6922")]
        Item6922,
        
        [System.Xml.Serialization.XmlEnumAttribute("6923")]
        Item6923,
        
        [System.Xml.Serialization.XmlEnumAttribute("6924")]
        Item6924,
        
        [System.Xml.Serialization.XmlEnumAttribute("6925")]
        Item6925,
        
        [System.Xml.Serialization.XmlEnumAttribute("6929")]
        Item6929,
        
        [System.Xml.Serialization.XmlEnumAttribute("6931")]
        Item6931,
        
        [System.Xml.Serialization.XmlEnumAttribute("6932")]
        Item6932,
        
        [System.Xml.Serialization.XmlEnumAttribute("6933")]
        Item6933,
        
        [System.Xml.Serialization.XmlEnumAttribute("6934")]
        Item6934,
        
        [System.Xml.Serialization.XmlEnumAttribute("6949")]
        Item6949,
        
        [System.Xml.Serialization.XmlEnumAttribute("7101")]
        Item7101,
        
        [System.Xml.Serialization.XmlEnumAttribute("7102")]
        Item7102,
        
        [System.Xml.Serialization.XmlEnumAttribute("7105")]
        Item7105,
        
        [System.Xml.Serialization.XmlEnumAttribute("7106")]
        Item7106,
        
        [System.Xml.Serialization.XmlEnumAttribute("7127")]
        Item7127,
        
        [System.Xml.Serialization.XmlEnumAttribute("7201")]
        Item7201,
        
        [System.Xml.Serialization.XmlEnumAttribute("7202")]
        Item7202,
        
        [System.Xml.Serialization.XmlEnumAttribute("7205")]
        Item7205,
        
        [System.Xml.Serialization.XmlEnumAttribute("7206")]
        Item7206,
        
        [System.Xml.Serialization.XmlEnumAttribute("7207")]
        Item7207,
        
        [System.Xml.Serialization.XmlEnumAttribute("7210")]
        Item7210,
        
        [System.Xml.Serialization.XmlEnumAttribute("7211")]
        Item7211,
        
        [System.Xml.Serialization.XmlEnumAttribute("7251")]
        Item7251,
        
        [System.Xml.Serialization.XmlEnumAttribute("7501")]
        Item7501,
        
        [System.Xml.Serialization.XmlEnumAttribute("7551")]
        Item7551,
        
        [System.Xml.Serialization.XmlEnumAttribute("7553")]
        Item7553,
        
        [System.Xml.Serialization.XmlEnumAttribute("7556")]
        Item7556,
        
        [System.Xml.Serialization.XmlEnumAttribute("7651")]
        Item7651,
        
        [System.Xml.Serialization.XmlEnumAttribute("7654")]
        Item7654,
        
        [System.Xml.Serialization.XmlEnumAttribute("7667")]
        Item7667,
        
        [System.Xml.Serialization.XmlEnumAttribute("7930")]
        Item7930,
        
        [System.Xml.Serialization.XmlEnumAttribute("7949")]
        Item7949,
    }
}
