/*
 * Holds one language entry read by XmlSerializer. The serializer builds the object with the
 * implicit parameterless constructor and sets each public property from the element of the same
 * name, since no attribute renames them. AnonymousType=true marks the type as declared inline in
 * the schema rather than as a named type.
 */
namespace iQuoteLibraryImport {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// One language entry of LingueList.xml; string members stay null when their elements are
    /// absent.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class LingueListLingua {
        
        private string idField;
        
        private string descrizioneField;
        
        private string descrizioneBreveField;
        
        /// <summary>
        /// A ushort, so an absent Lcid element leaves 0, and text that is not a number from 0 to
        /// 65535 makes deserialization fail.
        /// </summary>
        private ushort lcidField;
        
        /// <summary>
        /// A byte, not a bool: the element is read as a number from 0 to 255, so text such as true
        /// fails to deserialize, and an absent element gives 0.
        /// </summary>
        private byte valoreDefaultField;
        
        /// <summary>
        /// Also a ushort: it defaults to 0 when absent, so 0 cannot be told apart from a missing
        /// id.
        /// </summary>
        private ushort idLinguaPqField;
        
        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Descrizione {
            get {
                return this.descrizioneField;
            }
            set {
                this.descrizioneField = value;
            }
        }
        
        public string DescrizioneBreve {
            get {
                return this.descrizioneBreveField;
            }
            set {
                this.descrizioneBreveField = value;
            }
        }
        
        public ushort Lcid {
            get {
                return this.lcidField;
            }
            set {
                this.lcidField = value;
            }
        }
        
        public byte ValoreDefault {
            get {
                return this.valoreDefaultField;
            }
            set {
                this.valoreDefaultField = value;
            }
        }
        
        public ushort IdLinguaPq {
            get {
                return this.idLinguaPqField;
            }
            set {
                this.idLinguaPqField = value;
            }
        }
    }
}
