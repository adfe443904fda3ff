/*
 * Holds one Proprieta record as XmlSerializer fills it. The public properties carry no XML
 * attributes, so each one maps to a child element of the same name. The byte properties are parsed
 * as unsigned numbers, so text that is not an integer from 0 to 255 makes the whole load fail.
 * Vincolo is typed object, so the serializer does not convert it to a fixed type and its runtime
 * type follows the XML content. Id and Um_Id stay plain strings, and nothing here checks them
 * against other lists.
 */
namespace iQuoteLibraryImport {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ProprietaListProprieta {
        
        private string idField;
        
        /// <summary>
        /// Typed object, so callers must test the runtime type before casting it.
        /// </summary>
        private object vincoloField;
        
        private string internalNameField;
        
        /// <summary>
        /// This byte and the next two accept only 0 to 255; a value such as 256 or -1 in the XML
        /// fails deserialization.
        /// </summary>
        private byte usoValoriAmmissibiliField;
        
        private byte obbligatorioField;
        
        private byte valueTypeField;
        
        /// <summary>
        /// Kept as raw text, with no lookup of the record it names.
        /// </summary>
        private string um_IdField;
        
        private byte systemField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public object Vincolo {
            get {
                return this.vincoloField;
            }
            set {
                this.vincoloField = value;
            }
        }
        
        public string InternalName {
            get {
                return this.internalNameField;
            }
            set {
                this.internalNameField = value;
            }
        }
        
        public byte UsoValoriAmmissibili {
            get {
                return this.usoValoriAmmissibiliField;
            }
            set {
                this.usoValoriAmmissibiliField = value;
            }
        }
        
        public byte Obbligatorio {
            get {
                return this.obbligatorioField;
            }
            set {
                this.obbligatorioField = value;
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
        
        public string Um_Id {
            get {
                return this.um_IdField;
            }
            set {
                this.um_IdField = value;
            }
        }
        
        /// <summary>
        /// Inside this class body the simple name System binds to this property, so any use of the
        /// System namespace inside the class needs the global:: prefix.
        /// </summary>
        public byte System {
            get {
                return this.systemField;
            }
            set {
                this.systemField = value;
            }
        }
    }
}
