/*
 * Defines the shapes XmlSerializer reads and writes for a provisioning request. authinfo and
 * entitydata are root elements in no namespace. entitydata holds repeated datafield elements, each
 * with a name element and a value element whose text goes into a string array. The nested types
 * carry no XmlRoot, so they appear only inside entitydata.
 */
namespace request {
    using System.Xml.Serialization;
    using System;

    // XmlSerializer classes of a provisioning request (xsd.exe style): the credentials of the
    // caller and the entity data, a list of name/value fields.

    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class authinfo {
        
        /// <summary>
        /// Backing field of username; XmlSerializer maps the public property to a child element of
        /// the same name.
        /// </summary>
        private string usernameField;
        
        private string passwordField;
        
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
    }

    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class entitydata {
        
        /// <summary>
        /// A null or empty array writes no datafield elements; on read, each datafield child
        /// element becomes one entry.
        /// </summary>
        private entitydataDatafield[] datafieldField;
        
        /// <summary>
        /// Without a wrapper attribute, the datafield elements sit directly under entitydata rather
        /// than inside a container element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("datafield")]
        public entitydataDatafield[] datafield {
            get {
                return this.datafieldField;
            }
            set {
                this.datafieldField = value;
            }
        }
    }

    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class entitydataDatafield {
        
        private entitydataDatafieldName nameField;
        
        private entitydataDatafieldValue valueField;
        
        public entitydataDatafieldName name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public entitydataDatafieldValue value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class entitydataDatafieldName {
        
        private string[] textField;
        
        /// <summary>
        /// XmlText maps the element's text content into this array instead of into a child element.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }

    [Serializable]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class entitydataDatafieldValue {
        
        private string[] textField;
        
        /// <summary>
        /// The value element uses the same text mapping as the name, read into this array.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
}
