/*
 * Holds one currency record with Id, Sigla, Descrizione and RapportoUnita, each filled from the
 * child element of the same name.
 */
namespace iQuoteLibraryImport {
    using System.Xml.Serialization;
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ValuteListValuta {
        
        private string idField;
        
        private string siglaField;
        
        private string descrizioneField;
        
        /// <summary>
        /// A signed byte holds -128 to 127, so RapportoUnita values such as 128 or 1000 in the XML
        /// make the load throw instead of wrapping.
        /// </summary>
        private sbyte rapportoUnitaField;

        public string Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Sigla {
            get {
                return this.siglaField;
            }
            set {
                this.siglaField = value;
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
        
        /// <summary>
        /// Negative values are accepted as they stand, and nothing in this class gives their
        /// meaning or checks them.
        /// </summary>
        public sbyte RapportoUnita {
            get {
                return this.rapportoUnitaField;
            }
            set {
                this.rapportoUnitaField = value;
            }
        }
    }
}
