/*
 * Brand-level settings that round-trip through an XML string with DataContractSerializer.
 * WriteXmlDb serialises the instance, and ReadXmlDb parses such a string and copies both data
 * members onto the existing instance. Both methods swallow every exception, so a failure shows
 * only as a null result or as fields left unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace velsaVex.Models
{
    [DataContract]
    public class BrandSettings
    {
        public BrandSettings()
        {
        }

        [DataMember]
        public List<string> LibraryNotes { get; set; }

        [DataMember]
        public string CustomRptArticoloSettings { get; set; }

        #region converti in stringa xml
        public string WriteXmlDb()
        {
            try
            {
                // Xml serializer
                DataContractSerializer ser = new DataContractSerializer(this.GetType());

                // Setting to instantiate an XmlWriter object
                StringBuilder destString = new StringBuilder();
                // CheckCharacters makes the writer throw on characters that are invalid in XML,
                // and the catch below turns that into a null return.
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
                {
                    Indent = true,
                    Encoding = System.Text.Encoding.UTF8,
                    CloseOutput = false,
                    CheckCharacters = true
                };
                using (var writer = XmlWriter.Create(destString, xmlWriterSettings))
                {
                    writer.WriteStartDocument();

                    ser.WriteObject(writer, this);
                }
                // destString is read only after the using block, because disposing the writer
                // flushes its remaining output into it.
                return destString.ToString();
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void ReadXmlDb(string xml)
        {
            try
            {
                // String to extract the content
                using (StringReader reader = new StringReader(xml))
                {
                    // The reader to read data
                    XmlReader xmlReader = XmlReader.Create(reader);

                    // The deserializer
                    DataContractSerializer deser = new DataContractSerializer(this.GetType());

                    // read data from xml
                    BrandSettings data = (BrandSettings)deser.ReadObject(xmlReader);
                    // The fields are copied one by one because the deserializer builds a new
                    // object rather than filling this one. Any new data member needs its own line
                    // here too.
                    LibraryNotes = data.LibraryNotes;
                    CustomRptArticoloSettings = data.CustomRptArticoloSettings;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
