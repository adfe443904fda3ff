/*
 * Holds the article-table report options (line and title colours as hex text, code visibility,
 * long-text handling, font, autoscale) and converts them to and from an XML string with
 * DataContractSerializer. WriteXmlDb builds the string. ReadXmlDb parses a string and copies each
 * member into the current instance, so callers keep their existing reference. Both methods log
 * failures instead of throwing.
 */
using static iQuoteReport.Structure.Utils;
using iQuoteSQLiteManager;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
namespace iQuoteReport.Structure
{
    /// <summary>
    /// Only DataMember fields are written. Deserialization does not run the constructor or these
    /// initializers, so an element missing from the XML comes back as false, 0 or null, not as the
    /// defaults shown here.
    /// </summary>
    [DataContract]
    public class RptArticoloSettings
    {
        [DataMember]
        public string ColoreLineaHex = "#000000";
        [DataMember]
        public string ColoreSfondoTitoliHex = "#000000";
        [DataMember]
        public bool HasCodice = true;
        [DataMember]
        public byte GestioneTestiLunghi;
        [DataMember]
        public string Font = "";
        [DataMember]
        public bool AutoscaleEnabled = true;
        public RptArticoloSettings() { }

        public string WriteXmlDb()
        {
            try
            {
                DataContractSerializer xmlSerializer = new DataContractSerializer(this.GetType());
                StringBuilder sb = new StringBuilder();
                XmlWriterSettings xmldSerializerSettings = new XmlWriterSettings();
                xmldSerializerSettings.Indent = true;
                xmldSerializerSettings.Encoding = System.Text.Encoding.UTF8;
                xmldSerializerSettings.CloseOutput = false;
                // With CheckCharacters on, a character that XML does not allow inside Font or a
                // colour string makes the write throw, and the method then returns null.
                xmldSerializerSettings.CheckCharacters = true;

                XmlWriter writer = XmlWriter.Create(sb, xmldSerializerSettings);

                // Disposing the writer flushes its buffered output into sb, so sb must only be
                // read after this block ends.
                using (writer)
                {
                    writer.WriteStartDocument();
                    xmlSerializer.WriteObject(writer, this);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Errore ArticoloSettings WriteXmlDb ", "", ex);
                return null;
            }
        }
        public void ReadXmlDb(string xml)
        {
            try
            {
                string xmlEncoding = "encoding=\"utf-8\"";
                string xmlEncodingNEW = "encoding=\"utf-8\"";

                if (xml.Contains(xmlEncoding))
                    xml = xml.Replace(xmlEncoding, xmlEncodingNEW);

                using (StringReader stringReader = new StringReader(xml))
                {
                    XmlReader reader = XmlReader.Create(stringReader);
                    var deserializer = new DataContractSerializer(this.GetType());
                    // Fields are copied only after ReadObject succeeds. A parse failure, or null
                    // xml failing at Contains, leaves every current value unchanged.
                    var NEW = (RptArticoloSettings)deserializer.ReadObject(reader);
                    this.ColoreLineaHex = NEW.ColoreLineaHex;
                    this.ColoreSfondoTitoliHex = NEW.ColoreSfondoTitoliHex;
                    this.HasCodice = NEW.HasCodice;
                    this.GestioneTestiLunghi = NEW.GestioneTestiLunghi;
                    this.Font = NEW.Font;
                    this.AutoscaleEnabled = NEW.AutoscaleEnabled;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Errore ArticoloSettings ReadXmlDb", "", ex);
            }
        }
    }
}
