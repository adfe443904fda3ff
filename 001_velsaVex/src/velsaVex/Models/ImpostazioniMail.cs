/*
 * Mail settings (sender, credentials, SMTP host and port, SSL and default flags) that round-trip
 * through an XML string: GetSerializedData writes an instance with XmlSerializer and
 * DeserializeData parses that XML back into a new instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    [Serializable]
    public class ImpostazioniMail
    {
        public ImpostazioniMail()
        {
        }
        public string CustomMail { get; set; }
        public string Utente { get; set; }
        public string Password { get; set; }
        public string SMTP { get; set; }
        /// <summary>
        /// Nullable, so an unset port stays null rather than 0.
        /// </summary>
        public int? Port { get; set; }
        public bool UseSSL { get; set; }

        public bool UseDefaultMail { get; set; }
        public bool UseCredenzialiDiDefault { get; set; }
        public static string GetSerializedData(ImpostazioniMail ImpMail)
        {
            MemoryStream mem = null;
            try
            {
                mem = new MemoryStream();
                XmlSerializer ser = new XmlSerializer(typeof(ImpostazioniMail));
                ser.Serialize(mem, ImpMail);

                mem.Flush();
                // Rewinds so the reader starts at the first serialized byte.
                mem.Position = 0;

                using (StreamReader sr = new StreamReader(mem))
                {
                    // The reader now owns the stream and disposes it; clearing mem keeps the
                    // finally block from disposing it a second time.
                    mem = null;
                    return sr.ReadToEnd();
                }
            }
            finally
            {
                if (mem != null)
                {
                    mem.Dispose();
                }
            }
        }

        public static ImpostazioniMail DeserializeData(string Valore)
        {
            // Null or empty input returns null instead of reaching the serializer.
            if (!string.IsNullOrEmpty(Valore))
            {
                XmlSerializer ser = new XmlSerializer(typeof(ImpostazioniMail));
                using (MemoryStream mem = new MemoryStream())
                {
                    StreamWriter sw = new StreamWriter(mem);
                    sw.Write(Valore);
                    // Flushing pushes the buffered text into the stream, and rewinding lets
                    // Deserialize read it from the start.
                    sw.Flush(); mem.Position = 0;
                    ImpostazioniMail newNode = new ImpostazioniMail();
                    newNode = (ImpostazioniMail)ser.Deserialize(mem);

                    return newNode;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
