/*
 * Two settings classes, proxy settings and row-type additions, each turn themselves into XML text
 * and back with XmlSerializer. SerializeToXml writes the object into a memory stream, rewinds it
 * and reads it back as a string. DeserializeXml goes the other way: it writes the given text into
 * a memory stream, rewinds, parses a new instance and copies its values onto the current object,
 * so code already holding this instance sees the loaded values.
 */
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    public class ServerProxy
    {
        public bool UseProxy { get; set; }

        public string ProxyServer { get; set; }

        public string ProxyServerPort { get; set; }

        public bool RequiresAuthentication { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool GetInfoFromIE { get; set; }

        public string SerializeToXml()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ServerProxy));
                xmlSerializer.Serialize(memoryStream, this);
                memoryStream.Flush();
                // The rewind is needed because Serialize leaves the position at the end of the
                // stream, and ReadToEnd would otherwise return an empty string.
                memoryStream.Position = 0L;
                using (StreamReader streamReader = new StreamReader(memoryStream))
                    return streamReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Replaces every property of this instance with the values parsed from xml. If the text is
        /// not valid XML for this type, Deserialize throws before any property is copied, so the
        /// instance is left unchanged.
        /// </summary>
        public void DeserializeXml(string xml)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ServerProxy));
                StreamWriter streamWriter = new StreamWriter(memoryStream);
                streamWriter.Write(xml);
                streamWriter.Flush();
                // Writing leaves the position after the text, so it has to go back to zero for
                // Deserialize to read from the start.
                memoryStream.Position = 0L;
                ServerProxy deserialized = (ServerProxy)xmlSerializer.Deserialize(memoryStream);
                this.UseProxy = deserialized.UseProxy;
                this.ProxyServer = deserialized.ProxyServer;
                this.ProxyServerPort = deserialized.ProxyServerPort;
                this.RequiresAuthentication = deserialized.RequiresAuthentication;
                this.Username = deserialized.Username;
                this.Password = deserialized.Password;
                this.GetInfoFromIE = deserialized.GetInfoFromIE;
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }
    }

    public class AggiunteTipoRiga
    {
        public bool Attivo { get; set; }

        public List<SimboloTipoRiga> TipiRighe { get; set; }

        public string SerializeToXml()
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AggiunteTipoRiga));
                xmlSerializer.Serialize(memoryStream, this);
                memoryStream.Flush();
                memoryStream.Position = 0L;
                using (StreamReader streamReader = new StreamReader(memoryStream))
                    return streamReader.ReadToEnd();
            }
        }

        public void DeserializeXml(string xml)
        {
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(AggiunteTipoRiga));
                StreamWriter streamWriter = new StreamWriter(memoryStream);
                streamWriter.Write(xml);
                streamWriter.Flush();
                memoryStream.Position = 0L;
                AggiunteTipoRiga deserialized = (AggiunteTipoRiga)xmlSerializer.Deserialize(memoryStream);
                this.Attivo = deserialized.Attivo;
                // TipiRighe always gets a new list, even if the XML had no entries. After the call
                // it is never null, and the entries it held before are dropped rather than merged.
                this.TipiRighe = new List<SimboloTipoRiga>();
                if (deserialized.TipiRighe != null)
                    this.TipiRighe.AddRange(deserialized.TipiRighe);
            }
            finally
            {
                if (memoryStream != null)
                    memoryStream.Dispose();
            }
        }
    }

}
