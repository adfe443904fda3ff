/*
 * Reads a list of language entries from an XML file with XmlSerializer: the root element has no
 * namespace, and each repeated Lingua child becomes one array item. FromXmlAuto looks for
 * LingueList.xml in the folder of the executing assembly and passes that path to FromXml.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace iQuoteLibraryImport
{
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LingueList
    {
        private LingueListLingua[] linguaField;

        [System.Xml.Serialization.XmlElementAttribute("Lingua")]
        public LingueListLingua[] Lingua
        {
            get
            {
                return this.linguaField;
            }
            set
            {
                this.linguaField = value;
            }
        }

        public static LingueList FromXmlAuto()
            => FromXml(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LingueList.xml"));

        public static LingueList FromXml(string xmlFileName)
        {
            var serializer= new XmlSerializer(typeof(LingueList));
            var streamReader = new StreamReader(xmlFileName);
            // Malformed XML, or a root element other than LingueList, makes Deserialize throw
            // InvalidOperationException.
            var result =  (LingueList)serializer.Deserialize(streamReader);
            streamReader.Close();
            return result;
        }
    }
}
