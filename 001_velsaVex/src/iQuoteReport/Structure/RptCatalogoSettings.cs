/*
 * Keeps the options for a catalogue report: layout colours and font, which sections and fields
 * appear, PDF image quality, and the PDF tag text with its position, rotation, colour and font,
 * each given a default in the constructor. WriteXmlDb turns the object into an indented XML string
 * with DataContractSerializer. ReadXmlDb parses such a string and copies every value onto the
 * current instance. Members missing from older XML deserialize as false, zero or null, so
 * ReadXmlDb searches the raw text for each newer member's name and falls back to a default when
 * the name is absent.
 */
using ArticleImport;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using static iQuoteReport.Structure.Utils;

namespace iQuoteReport.Structure
{
    /// <summary>
    /// Only members marked DataMember are written. The root element name and namespace come from
    /// the class name and its CLR namespace, so renaming either one stops existing stored XML from
    /// being read.
    /// </summary>
    [DataContract]
    public class RptCatalogoSettings
    {
        /// <summary>
        /// These are the defaults for a new instance; ReadXmlDb reproduces only some of them as
        /// fallbacks for members that are absent from older XML.
        /// </summary>
        public RptCatalogoSettings()
        {
            // default
            ColoreLineaHex = Functions.Colors.SteelBlue;
            ColoreSfondoTitoliHex = Functions.Colors.SteelBlue;
            Font = Constants.System.DEFAULT_FONT;

            HasForceDDMMYYYYDateFormat = true;
            HasCatalogueIndex = true;
            HasIntroductiveSheet = true;
            HasExistingItems = true;
            SearchPDFInDefaultLanguage = true;
            HasGroupTechnics = true;
            UseUpperCaseDesc = false;
            OfferCodeField = CodeFieldName.Codice;
            PdfImageQuality = PdfImageQuality.Medium;

            PdfTagPosition = TextAlign.Nessuno;
            PdfTagRotation = TextRotation.Degrees0;
            PdfTagColor = Functions.Colors.BlackSmoke;
            PdfTagFont = Constants.System.DEFAULT_FONT;
            PdfTagFontHeight = 10;
            PdfTagFontStyle = System.Drawing.FontStyle.Bold;
            // The tag text is looked up from a label key when the object is created, so it takes
            // the label value in effect at that moment.
            PdfTagValue = LabelLoader.LabelManager.GetLblValue("RPT_LblUser");
            // The prefix starts empty and the separator starts as a colon plus a space; ReadXmlDb
            // overwrites both, with null if the XML lacks them.
            PdfTagPrefix = "";
            PdfTagSeparator = ": ";

            HasPosizione = true;
            HasCodice = true;
            HasModello = true;
            HasDescrizBreve = true;
            HasZona = true;
        }

        #region Layout Tab

        /// <summary>
        /// Color in HEXA
        /// </summary>

        [DataMember, LocalizedDisplayName("RPT_LinesColor"), LocalizedCategory("RPT_CatLayout")]
        public string ColoreLineaHex { get; set; }

        /// <summary>
        /// Color in HEXA
        /// </summary>
        [DataMember, LocalizedDisplayName("RPT_TitlesBackColor"), LocalizedCategory("RPT_CatLayout")]
        public string ColoreSfondoTitoliHex { get; set; }

        [DataMember, LocalizedDisplayName("WIN_Font"), LocalizedCategory("RPT_CatLayout")]
        public string Font { get; set; }

        [DataMember, LocalizedDisplayName("RPT_ForceToDDMMYYYYDateFormat"), LocalizedCategory("RPT_CatLayout")]
        public bool HasForceDDMMYYYYDateFormat { get; set; }

        [DataMember, LocalizedDisplayName("RPT_HasCatalogueIndex"), LocalizedCategory("RPT_CatLayout")]
        public bool HasCatalogueIndex { get; set; }

        [DataMember, LocalizedDisplayName("RPT_HasIntroductiveSheet"), LocalizedCategory("RPT_CatLayout")]
        public bool HasIntroductiveSheet { get; set; }

        [DataMember, LocalizedDisplayName("RPT_HasExistingItems"), LocalizedCategory("RPT_CatLayout")]
        public bool HasExistingItems { get; set; }

        [DataMember, LocalizedDisplayName("RPT_UseUpperCaseDesc"), LocalizedCategory("RPT_CatLayout")]
        public bool UseUpperCaseDesc { get; set; }

        [DataMember, LocalizedDisplayName("WIN_OfferCodeField"), LocalizedCategory("RPT_CatLayout")]
        public CodeFieldName OfferCodeField { get; set; }

        [DataMember, LocalizedDisplayName("WIN_PdfImageQuality"), LocalizedCategory("RPT_CatLayout")]
        public PdfImageQuality PdfImageQuality { get; set; }
        #endregion

        #region PDF Tag Tab
        [DataMember, LocalizedDisplayName("RPT_PdfTagPosition"), LocalizedCategory("RPT_CatTag")]
        public TextAlign PdfTagPosition { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagRotation"), LocalizedCategory("RPT_CatTag")]
        public TextRotation PdfTagRotation { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagColor"), LocalizedCategory("RPT_CatTag")]
        public string PdfTagColor { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagFont"), LocalizedCategory("RPT_CatTag")]
        public string PdfTagFont { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagFontHeight"), LocalizedCategory("RPT_CatTag")]
        public float PdfTagFontHeight { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagFontStyle"), LocalizedCategory("RPT_CatTag")]
        public System.Drawing.FontStyle PdfTagFontStyle { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagValue"), LocalizedCategory("RPT_CatTag")]
        public string PdfTagValue { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagPrefix"), LocalizedCategory("RPT_CatTag")]
        public string PdfTagPrefix { get; set; }

        [DataMember, LocalizedDisplayName("RPT_PdfTagSeparator"), LocalizedCategory("RPT_CatTag")]
        public string PdfTagSeparator { get; set; }

        #endregion

        #region PDF Behavior Tab

        [DataMember, LocalizedDisplayName("RPT_SearchPDFInDefaultLanguage"), LocalizedCategory("RPT_CatLayout")]
        public bool SearchPDFInDefaultLanguage { get; set; }

        [DataMember, LocalizedDisplayName("RPT_HasGroupTechnics"), LocalizedCategory("RPT_CatLayout")]
        public bool HasGroupTechnics { get; set; }
        #endregion

        #region Visibilità Campi Visualizzati
        [DataMember, LocalizedDisplayName("RPT_Position_normal"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasPosizione { get; set; }

        [DataMember, LocalizedDisplayName("RPT_Code"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasCodice { get; set; }

        [DataMember, LocalizedDisplayName("RPT_Model"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasModello { get; set; }

        [DataMember, LocalizedDisplayName("RPT_ShortDescription"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasDescrizBreve { get; set; }

        [DataMember, LocalizedDisplayName("RPT_HasZona"), LocalizedCategory("RPT_CatVisibility")]
        public bool HasZona { get; set; }
        #endregion

        #region Scrittura su DB
        public string WriteXmlDb()
        {
            try
            {
                DataContractSerializer ser = new DataContractSerializer(this.GetType());
                StringBuilder sb = new StringBuilder();

                // CheckCharacters makes the writer throw on characters that are invalid in XML,
                // such as control characters in a font name or in the tag text; the exception
                // lands in the catch, and the method returns null.
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8, CloseOutput = false, CheckCharacters = true };

                // Disposing the writer at the end of the using block flushes it, so the builder
                // holds the whole document only after the block ends; reading sb inside the block
                // could return partial XML.
                using (XmlWriter w = XmlWriter.Create(sb, settings))
                {
                    w.WriteStartDocument();
                    ser.WriteObject(w, this);
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and null is returned, so callers never
                // receive partial XML.
                new WriteLog().WriteToLog("Exception -", "", ex, 1, true);
                return null;
            }
        }

        public void ReadXmlDb(string xml)
        {
            try
            {
                // This exact literal, placeholder braces included, is swapped for fixed text
                // before parsing; only a stored value that matches it character for character is
                // affected.
                string workString = "'<string>'(https://{0})'</string>'";
                string replaceString = "'<string>'(https://iquote.evdelia.it)'</string>'";
                // A null xml throws here and is only logged, so every property stays unchanged.
                if (xml.Contains(workString))
                    xml = xml.Replace(workString, replaceString);

                using (var stringReader = new StringReader(xml))
                {
                    var reader = XmlReader.Create(stringReader);
                    DataContractSerializer ser = new DataContractSerializer(this.GetType());
                    // ReadObject builds a new object without running the constructor, so members
                    // absent from the XML come back as false, 0 or null; the lines below make up
                    // for some of them.
                    var readObj = (RptCatalogoSettings)ser.ReadObject(reader);

                    ColoreLineaHex = readObj.ColoreLineaHex;
                    ColoreSfondoTitoliHex = readObj.ColoreSfondoTitoliHex;
                    Font = readObj.Font;
                    HasForceDDMMYYYYDateFormat = readObj.HasForceDDMMYYYYDateFormat;
                    // This is a presence test on the raw text: if the member name appears nowhere,
                    // the flag defaults to true; otherwise the stored value is used. For example,
                    // XML without HasCatalogueIndex gives true, while
                    // <HasCatalogueIndex>false</HasCatalogueIndex> gives false. The test matches
                    // the name anywhere, including inside a text value.
                    HasCatalogueIndex = !xml.Contains("HasCatalogueIndex") || readObj.HasCatalogueIndex;
                    HasIntroductiveSheet = !xml.Contains("HasIntroductiveSheet") || readObj.HasIntroductiveSheet;// nuovo parametro
                    // The same check for the flags whose default is true. UseUpperCaseDesc has no
                    // presence check, so a missing member reads as false, its default.
                    HasExistingItems = !xml.Contains("HasExistingItems") || readObj.HasExistingItems;
                    UseUpperCaseDesc = readObj.UseUpperCaseDesc; // nuovo parametro
                    SearchPDFInDefaultLanguage = !xml.Contains("SearchPDFInDefaultLanguage") || readObj.SearchPDFInDefaultLanguage; //nuovo parametro
                    HasGroupTechnics = !xml.Contains("HasGroupTechnics") || readObj.HasGroupTechnics; //nuovo parametro
                    // Missing enum members fall back to the enum value 0, here and for the tag
                    // position and rotation, and that value need not equal the constructor's
                    // choices; image quality and font style fall back to named values instead.
                    OfferCodeField = xml.Contains("OfferCodeField") ? readObj.OfferCodeField : 0;//nuovo parametro - default Codice
                    PdfImageQuality = xml.Contains("PdfImageQuality") ? readObj.PdfImageQuality : PdfImageQuality.Medium; //nuovo parametro
                    PdfTagPosition = xml.Contains("PdfTagPosition") ? readObj.PdfTagPosition : 0;
                    PdfTagRotation = xml.Contains("PdfTagRotation") ? readObj.PdfTagRotation : 0;
                    // Strings without a presence check become null when the XML lacks them, and
                    // the font height becomes 0, instead of taking the constructor's values.
                    PdfTagColor = readObj.PdfTagColor;
                    PdfTagFontStyle = xml.Contains("PdfTagFontStyle") ? readObj.PdfTagFontStyle : System.Drawing.FontStyle.Bold;
                    PdfTagFont = readObj.PdfTagFont;
                    PdfTagFontHeight = readObj.PdfTagFontHeight;
                    PdfTagPrefix = readObj.PdfTagPrefix;
                    PdfTagValue = readObj.PdfTagValue;
                    PdfTagSeparator = readObj.PdfTagSeparator;
                    // The visibility flags use the same presence test, so XML written before these
                    // flags existed reads all five as true.
                    HasPosizione = !xml.Contains("HasPosizione") || readObj.HasPosizione;
                    HasCodice = !xml.Contains("HasCodice") || readObj.HasCodice;
                    HasModello = !xml.Contains("HasModello") || readObj.HasModello;
                    HasDescrizBreve = !xml.Contains("HasDescrizBreve") || readObj.HasDescrizBreve;
                    HasZona = !xml.Contains("HasZona") || readObj.HasZona;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the copying runs only after a successful
                // read, so after a failure the instance keeps its earlier values.
                new WriteLog().WriteToLog("Exception -", "", ex, 1, true);
            }
        }
        #endregion Scrittura su DB
    }
}
