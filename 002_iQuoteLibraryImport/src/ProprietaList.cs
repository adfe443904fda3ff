/*
 * Loads a list of Proprieta records from an XML file whose root element holds repeated Proprieta
 * children, each mapped to a ProprietaListProprieta. FromXmlAuto builds the file path beside the
 * running assembly from a name stored in StringResources, then passes it to FromXml, which
 * deserializes the whole file in one call.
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
    public class ProprietaList {
        
        private ProprietaListProprieta[] proprietaField;
        
        /// <summary>
        /// Proprieta elements sit directly under the root, with no wrapping collection element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Proprieta")]
        public ProprietaListProprieta[] Proprieta {
            get {
                return this.proprietaField;
            }
            set {
                this.proprietaField = value;
            }
        }

        public static ProprietaList FromXmlAuto() {
            // Path.Combine returns the resource string unchanged if that string is itself a rooted
            // path.
            return FromXml(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringResources.GetString(22551)));
        }
        public static ProprietaList FromXml (string xmlFileName)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProprietaList));
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            // A file whose root or content does not match this type makes Deserialize throw
            // InvalidOperationException.
            ProprietaList result = (ProprietaList) serializer.Deserialize(reader);
            reader.Close();
            return result;
        }
    }
}
