/*
 * Holds the sales report options: colours, which item fields appear, description case, long-text
 * style, font, date format, supplier summary, offer code field, PDF image quality, totals and cost
 * margin. Each option is exposed as a property that carries localized display name and category
 * keys. The constructor sets the defaults. WriteXmlDb serializes the DataMember properties to an
 * XML string, and ReadXmlDb parses such a string and copies each value back into this instance.
 * Errors in either method are logged rather than thrown, leaving a null result or the previous
 * values.
 */
using static iQuoteReport.Structure.Utils;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text;
using System.Xml;
namespace iQuoteReport.Structure
{
    /// <summary>
    /// Serialization goes through the DataMember properties, not the private fields. A new option
    /// therefore needs a backing field, a DataMember property, and a copy line in ReadXmlDb to
    /// survive a round trip.
    /// </summary>
    [DataContract]
    public class RptVenditaSettings
    {
        private string _ColoreLineaHex;
        private string _ColoreSfondoTitoliHex;
        private bool _HasModello;
        private bool _HasCodice;
        private bool _HasPnc;
        private bool _UseUpperCaseDesc;
        private LongTextStyle _GestioneTestiLunghi;
        private string _Font;
        private bool _HasForceDDMMYYYYDateFormat;
        private bool _HasSupplierSummary;
        private CodeFieldName _OfferCodeField;
        private PdfImageQuality _PdfImageQuality;
        private bool _HasTotalPosition;
        private bool _HasCostMargin;

        /// <summary>
        /// These defaults apply only to objects built with new. DataContractSerializer creates its
        /// instance without calling this constructor, so ReadXmlDb sees false, 0 or null for any
        /// element the XML lacks.
        /// </summary>
        public RptVenditaSettings() {
            try
            {
                this.ColoreLineaHex = "#000000";
                this.ColoreSfondoTitoliHex = "#000000";
                // Of the boolean options, only UseUpperCaseDesc, HasTotalPosition and
                // HasCostMargin start false. The others start true.
                this._HasModello = true;
                this._HasCodice = true;
                this._HasPnc = true;
                this._GestioneTestiLunghi = LongTextStyle.Multirow;
                this._Font = "";
                this._HasForceDDMMYYYYDateFormat = true;
                this._HasSupplierSummary = true;
                this._UseUpperCaseDesc = false;
                // Codice and Medium match the fallbacks ReadXmlDb applies when the stored XML has
                // no OfferCodeField or PdfImageQuality element.
                this._OfferCodeField = CodeFieldName.Codice;
                this._PdfImageQuality = PdfImageQuality.Medium;
                this._HasTotalPosition = false;
                this._HasCostMargin = false;
            } catch (Exception ex)
            {
                new WriteLog().WriteToLog("Errore RptVenditaSettings ", "", ex);
            }
        }

        /// <summary>Gets or sets the _ColoreLineaHex.</summary>
        /// <returns>Returns the _ColoreLineaHex.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_LinesColor")]
        [LocalizedCategory("RPT_CatLayout")]
        public string ColoreLineaHex
        {
            // Kept exactly as assigned, in the same "#RRGGBB" text form as the default. The setter
            // does no parsing.
            get { return this._ColoreLineaHex; }
            set { this._ColoreLineaHex = value; }
        }
        /// <summary>Gets or sets the _ColoreSfondoTitoliHex.</summary>
        /// <returns>Returns the _ColoreSfondoTitoliHex.</returns>
        [DataMember]
        [LocalizedCategory("RPT_CatLayout")]
        [LocalizedDisplayName("RPT_TitlesBackColor")]
        public string ColoreSfondoTitoliHex
        {
            get { return this._ColoreSfondoTitoliHex; }
            set { this._ColoreSfondoTitoliHex = value; }
        }
        /// <summary>Gets or sets the _HasModello.</summary>
        /// <returns>Returns the _HasModello.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_Model")]
        [LocalizedCategory("RPT_CatItemProperties")]
        public bool HasModello
        {
            get { return this._HasModello; }
            set { this._HasModello = value; }
        }
        /// <summary>Gets or sets the _HasCodice.</summary>
        /// <returns>Returns the _HasCodice.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_Code")]
        [LocalizedCategory("RPT_CatItemProperties")]
        public bool HasCodice
        {
            get { return this._HasCodice; }
            set { this._HasCodice = value; }
        }
        /// <summary>Gets or sets the _HasPnc.</summary>
        /// <returns>Returns the _HasPnc.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_PncAlias")]
        [LocalizedCategory("RPT_CatItemProperties")]
        public bool HasPnc
        {
            get { return this._HasPnc; }
            set { this._HasPnc = value; }
        }
        /// <summary>Gets or sets the _UseUpperCaseDesc.</summary>
        /// <returns>Returns the _UseUpperCaseDesc.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_UpperCaseDesc")]
        [LocalizedCategory("RPT_CatLayout")]
        public bool UseUpperCaseDesc
        {
            get { return this._UseUpperCaseDesc; }
            set { this._UseUpperCaseDesc = value; }
        }
        /// <summary>Gets or sets the _GestioneTestiLunghi.</summary>
        /// <returns>Returns the _GestioneTestiLunghi.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_ManageLongTexts")]
        [LocalizedCategory("RPT_CatLayout")]
        public LongTextStyle GestioneTestiLunghi
        {
            // An enum value is written by member name. An XML value that matches no member makes
            // ReadObject fail, and ReadXmlDb then keeps all current values.
            get { return this._GestioneTestiLunghi; }
            set { this._GestioneTestiLunghi = value; }
        }
        /// <summary>Gets or sets the _Font.</summary>
        /// <returns>Returns the _Font.</returns>
        [DataMember]
        [LocalizedDisplayName("WIN_Font")]
        [LocalizedCategory("RPT_CatLayout")]
        public string Font
        {
            get { return this._Font; }
            set { this._Font = value; }
        }
        /// <summary>Gets or sets the _HasForceDDMMYYYYDateFormat.</summary>
        /// <returns>Returns the _HasForceDDMMYYYYDateFormat.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_ForceToDDMMYYYYDateFormat")]
        [LocalizedCategory("RPT_CatLayout")]
        public bool HasForceDDMMYYYYDateFormat
        {
            get { return this._HasForceDDMMYYYYDateFormat; }
            set { this._HasForceDDMMYYYYDateFormat = value; }
        }
        /// <summary>Gets or sets the _HasSupplierSummary.</summary>
        /// <returns>Returns the _HasSupplierSummary.</returns>
        [DataMember]
        [LocalizedDisplayName("STAT_SupplierSummary")]
        [LocalizedCategory("RPT_CatLayout")]
        public bool HasSupplierSummary
        {
            get { return this._HasSupplierSummary; }
            set { this._HasSupplierSummary = value; }
        }
        /// <summary>Gets or sets the _OfferCodeField.</summary>
        /// <returns>Returns the _OfferCodeField.</returns>
        [DataMember]
        [LocalizedDisplayName("WIN_OfferCodeField")]
        [LocalizedCategory("RPT_CatLayout")]
        public CodeFieldName OfferCodeField
        {
            // When this element is missing from stored XML, ReadXmlDb falls back to Codice rather
            // than the enum's zero value.
            get { return this._OfferCodeField; }
            set { this._OfferCodeField = value; }
        }
        /// <summary>Gets or sets the _PdfImageQuality.</summary>
        /// <returns>Returns the _PdfImageQuality.</returns>
        [DataMember]
        [LocalizedDisplayName("WIN_PdfImageQuality")]
        [LocalizedCategory("RPT_CatLayout")]
        public PdfImageQuality PdfImageQuality
        {
            get { return this._PdfImageQuality; }
            set { this._PdfImageQuality = value; }
        }
        /// <summary>Gets or sets the _HasTotalPosition.</summary>
        /// <returns>Returns the _HasTotalPosition.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_PositionTotal")]
        [LocalizedCategory("RPT_CatLayout")]
        public bool HasTotalPosition
        {
            get { return this._HasTotalPosition; }
            set { this._HasTotalPosition = value; }
        }
        /// <summary>Gets or sets the _HasCostMargin.</summary>
        /// <returns>Returns the _HasCostMargin.</returns>
        [DataMember]
        [LocalizedDisplayName("RPT_CostMargin")]
        [LocalizedCategory("RPT_CatLayout")]
        public bool HasCostMargin
        {
            get { return this._HasCostMargin; }
            set { this._HasCostMargin = value; }
        }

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
                // With CheckCharacters on, a character that XML does not allow in Font or a colour
                // string makes WriteObject throw. The catch below then logs it and returns null.
                xmldSerializerSettings.CheckCharacters = true;

                XmlWriter writer = XmlWriter.Create(sb, xmldSerializerSettings);

                // Disposing the writer flushes its buffer into sb, so ToString must come after
                // this block. Reading sb inside it could return truncated text.
                using (writer)
                {
                    writer.WriteStartDocument();
                    xmlSerializer.WriteObject(writer, this);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("Errore RptVenditaSettings WriteXmlDb ", "", ex);
                // Callers must handle null, which marks a failed write. It is distinct from any
                // valid XML string.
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
                    // Every property below is assigned only after ReadObject returns. A parse
                    // failure, or null xml throwing at Contains, therefore leaves the whole object
                    // unchanged rather than half updated.
                    var NEW = (RptVenditaSettings)deserializer.ReadObject(reader);
                    // Values are copied into this instead of returning NEW, so any form or report
                    // already holding this instance sees the loaded settings.
                    this.ColoreLineaHex = NEW.ColoreLineaHex;
                    this.ColoreSfondoTitoliHex = NEW.ColoreSfondoTitoliHex;
                    // A boolean element absent from the XML reads as false here, even where the
                    // constructor default is true.
                    this.HasModello = NEW.HasModello;
                    this.HasCodice = NEW.HasCodice;
                    this.HasPnc = NEW.HasPnc;
                    this.UseUpperCaseDesc = NEW.UseUpperCaseDesc;
                    this.HasSupplierSummary = NEW.HasSupplierSummary;
                    this.GestioneTestiLunghi = NEW.GestioneTestiLunghi;
                    this.Font = NEW.Font;
                    this.HasForceDDMMYYYYDateFormat = NEW.HasForceDDMMYYYYDateFormat;
                    // This is a plain substring search over the whole string. When the element is
                    // absent, NEW holds the enum's zero value, so the constructor default Codice
                    // is used instead. Any other occurrence of the text, for example inside the
                    // Font value, also counts as present.
                    this.OfferCodeField = xml.Contains("OfferCodeField") ? NEW.OfferCodeField : CodeFieldName.Codice;
                    // Same presence test as the line above. Without a PdfImageQuality element, the
                    // quality stays at Medium instead of the enum's zero value.
                    this.PdfImageQuality = xml.Contains("PdfImageQuality") ? NEW.PdfImageQuality : PdfImageQuality.Medium;
                    // A missing element for this option or HasCostMargin reads as false, which
                    // equals their constructor defaults, so they need no presence check.
                    this.HasTotalPosition = NEW.HasTotalPosition;
                    this.HasCostMargin = NEW.HasCostMargin;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. The instance keeps the values it had before the call.
                new WriteLog().WriteToLog("Errore RptVenditaSettings ReadXmlDb", "", ex);
            }
        }
    }
}
