/*
 * Holds one link between a Proprieta and a TipoAllacciamento, with its own Id and a ValueType
 * byte. Both foreign keys are plain strings copied from the XML, and nothing here resolves them to
 * the matching ProprietaListProprieta or TipiAllacciamentoListTipoAllacciamento objects.
 */
namespace iQuoteLibraryImport {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProprietaTipoAllacciamentoListProprietaTipoAllacciamento {
        
        private string idField;
        
        /// <summary>
        /// Parsed as 0 to 255; any other value makes deserialization fail.
        /// </summary>
        private byte valueTypeField;
        
        /// <summary>
        /// Meant to match a ProprietaListProprieta Id, but it is compared by the caller, if at all.
        /// </summary>
        private string proprieta_IdField;
        
        private string tipoAllacciamento_IdField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public byte ValueType {
            get {
                return this.valueTypeField;
            }
            set {
                this.valueTypeField = value;
            }
        }
        
        public string Proprieta_Id {
            get {
                return this.proprieta_IdField;
            }
            set {
                this.proprieta_IdField = value;
            }
        }
        
        public string TipoAllacciamento_Id {
            get {
                return this.tipoAllacciamento_IdField;
            }
            set {
                this.tipoAllacciamento_IdField = value;
            }
        }
    }
}
