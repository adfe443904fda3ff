/*
 * Loads the list of TipoAllacciamento entries from XML in the same way AllacciamentoList loads its
 * records. FromXmlAuto builds the path to tipoAllacciamento.xml in the executing assembly's folder
 * and passes it to FromXml. FromXml deserializes the whole file with XmlSerializer and closes the
 * reader afterwards. The root element must be TipiAllacciamentoList with no namespace.
 */
namespace iQuoteLibraryImport
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class TipiAllacciamentoList
    {
        private TipiAllacciamentoListTipoAllacciamento[] tipoAllacciamentoField;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the root object.
        /// </summary>
        public TipiAllacciamentoList()
        {
        }

        public static TipiAllacciamentoList FromXmlAuto()
        {
            return FromXml(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "tipoAllacciamento.xml"));
        }

        public static TipiAllacciamentoList FromXml(string xmlFileName)
        {
            // Create an instance of the XmlSerializer specifying the type.
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TipiAllacciamentoList));

            // A StreamReader is needed to read the XML document.
            System.IO.StreamReader reader = new System.IO.StreamReader(xmlFileName);
            TipiAllacciamentoList result = (TipiAllacciamentoList)serializer.Deserialize(reader);
            reader.Close();

            return result;
        }

        /// <summary>
        /// Repeated TipoAllacciamento elements sit directly under the root with no wrapper, and
        /// they become the array entries in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TipoAllacciamento")]
        public TipiAllacciamentoListTipoAllacciamento[] TipoAllacciamento
        {
            get
            {
                return this.tipoAllacciamentoField;
            }
            set
            {
                this.tipoAllacciamentoField = value;
            }
        }
    }
}
