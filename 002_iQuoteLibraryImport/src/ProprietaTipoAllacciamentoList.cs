/*
 * Loads the Proprieta-to-TipoAllacciamento link records from an XML file whose root holds repeated
 * ProprietaTipoAllacciamento elements. FromXmlAuto resolves the file name from StringResources
 * against the folder of the executing assembly and delegates to FromXml. FromXml builds an
 * XmlSerializer for this root type, reads the file through a StreamReader, closes it, and returns
 * the filled object.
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
    public class ProprietaTipoAllacciamentoList {
        
        private ProprietaTipoAllacciamentoListProprietaTipoAllacciamento[] proprietaTipoAllacciamentoField;
        
        /// <summary>
        /// Each ProprietaTipoAllacciamento element directly under the root becomes one array entry,
        /// in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ProprietaTipoAllacciamento")]
        public ProprietaTipoAllacciamentoListProprietaTipoAllacciamento[] ProprietaTipoAllacciamento {
            get {
                return this.proprietaTipoAllacciamentoField;
            }
            set {
                this.proprietaTipoAllacciamentoField = value;
            }
        }

        public static ProprietaTipoAllacciamentoList FromXmlAuto() {
            // The file name depends only on the resource key, so moving the XML away from the
            // assembly folder makes this call fail with a file-not-found error.
            return FromXml(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringResources.GetString(22578)));
        }

        public static ProprietaTipoAllacciamentoList FromXml(string xmlFileName)
        {
            // The serializer is built anew on each call, so repeated loads pay its setup cost
            // again.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ProprietaTipoAllacciamentoList));
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            ProprietaTipoAllacciamentoList result = (ProprietaTipoAllacciamentoList)serializer.Deserialize(reader);
            reader.Close();
            return result;
        }
    }
}
