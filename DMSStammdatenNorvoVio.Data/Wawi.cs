using System;
using System.Xml.Serialization;


namespace DMSStammdatenNorvoVio.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XsdGenerator", "1.1.0.0")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://xml.torderel.de/Wawi/v01", TypeName="Torderel.Cust.PlugIn.Sdd.Data.Wawi")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "http://xml.torderel.de/Wawi/v01", IsNullable = false)]
    [System.Xml.Serialization.XmlSerializerAssemblyAttribute()]
    public class Wawi {
        
        private WawiArtikel[] artikelDatenField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Artikel", IsNullable=false)]
        public WawiArtikel[] ArtikelDaten {
            get {
                return this.artikelDatenField;
            }
            set {
                this.artikelDatenField = value;
            }
        }
        
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("XsdGenerator", "1.1.0.0")]
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://xml.torderel.de/Wawi/v01", TypeName="Torderel.Cust.PlugIn.Sdd.Data.WawiArtikel")]
    public class WawiArtikel {
        
        private string idField;
        
        private string artikelnrField;
        
        private string bezeichnungField;
        
        private string sddIdField;
        
        private System.DateTime alterationDateField;
        
        private int delVersionField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Artikelnr {
            get {
                return this.artikelnrField;
            }
            set {
                this.artikelnrField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Bezeichnung {
            get {
                return this.bezeichnungField;
            }
            set {
                this.bezeichnungField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SddId {
            get {
                return this.sddIdField;
            }
            set {
                this.sddIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime AlterationDate {
            get {
                return this.alterationDateField;
            }
            set {
                this.alterationDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DelVersion {
            get {
                return this.delVersionField;
            }
            set {
                this.delVersionField = value;
            }
        }
    }
}
