/*
 * Loads the currency list from an XML file whose root holds repeated Valuta elements, each mapped
 * to a ValuteListValuta. FromXmlAuto joins the folder of the executing assembly with a file name
 * taken from StringResources, and FromXml deserializes that file with XmlSerializer and then
 * closes the reader.
 */
namespace iQuoteLibraryImport {
    using System.IO;
    using System.Reflection;
    using System.Xml.Serialization;
    using EmbeddedResources;
    
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ValuteList {
        
        private ValuteListValuta[] valutaField;
        
        /// <summary>
        /// Valuta elements are read straight under the root, so their order in the file is the
        /// array order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Valuta")]
        public ValuteListValuta[] Valuta {
            get {
                return this.valutaField;
            }
            set {
                this.valutaField = value;
            }
        }

        public static ValuteList FromXmlAuto() {
            return FromXml(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringResources.GetString(22639)));
        }
        public static ValuteList FromXml (string xmlFileName)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ValuteList));
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            // The cast cannot fail here, because a serializer built for ValuteList returns that
            // type or throws.
            ValuteList result = (ValuteList) serializer.Deserialize(reader);
            reader.Close();
            return result;
        }
    }
}
