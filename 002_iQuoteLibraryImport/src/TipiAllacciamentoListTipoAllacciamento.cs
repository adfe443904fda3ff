/*
 * Holds one TipoAllacciamento entry as read from XML, pairing an Id with a Codice. Each property
 * maps to a child element of the same name, and both values stay raw strings.
 */
namespace iQuoteLibraryImport {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TipiAllacciamentoListTipoAllacciamento {
        
        private string idField;
        
        private string codiceField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Codice {
            get {
                return this.codiceField;
            }
            set {
                this.codiceField = value;
            }
        }
    }
}
