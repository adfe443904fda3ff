/*
 * Windows Forms dialog that loads reference lists from XML when it is built, then turns raw
 * database cell values and an XML payload into typed values and ExportRow objects. The constructor
 * loads the language, currency and connection-related lists first. It then passes them, along with
 * four new empty public lists, to ImportValidator.MapImportedEntities, so the lists must be loaded
 * before that call. The static converters share one rule: DBNull and conversion failures become
 * null, or 0 for GetSemicolonField, and never raise an error. ParseExportRows reads each child of
 * the XML root into one ExportRow and uses fallback values when a numeric field fails to convert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DocumentFormat.OpenXml;
using EmbeddedResources;
using velsaVex.Models;
using SpreadsheetDocument = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument;
using Table = DocumentFormat.OpenXml.Spreadsheet.Table;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        private AxSql axSql;
        /// <summary>
        /// Loaded once in the constructor; FindLingua searches this list by Lcid.
        /// </summary>
        private LingueList linguaList;
        private ValuteList currencyList;
        private AllacciamentoList allacciamentoList;
     
        private TipiAllacciamentoList tipiAllacciamentoList;
        private ProprietaList proprietaList;
        private ProprietaTipoAllacciamentoList proprietaTipoAllacciamentoList;
        /// <summary>
        /// Public target lists; they start empty and are passed to
        /// ImportValidator.MapImportedEntities together with the loaded XML lists.
        /// </summary>
        public List<TipoAllacciamento> ListTipoAllacciamento;
        public List<ProprietaTipoAllacciamento> ListProprietaTipoAllacciamento;
        public List<Allacciamento> ListAllacciamento;
        public List<Proprieta> ListProprieta;
        private string logSource;
        private IContainer components;
        private TextBox QuoteCodeTextBox;
        private Label folderPathLabel;
        private ProgressBar exportProgressBar;
        private Button exportButton;
        private Label labelFolder;
        private TextBox ClientNameTextBox;
        private Label labelCode;
        private TextBox OfferNameTextBox;
        private TextBox passwordTextBox;
        private Label labelName;
        private TextBox textBoxDescription;
        private Label labelDescription;
        private CheckBox SelectAllCheckBox;
        private CheckBox IncludeOptionsCheckBox;
        private Button browseButton;
        private Button browseAlternateFolderButton;
        private TextBox alternateFolderTextBox;
        private Label alternateFolderLabel;

        public frmProQuoteOfferExport()
        {
            InitializeComponent();
            // A fixed border plus no maximize button keeps the dialog at its designed size.
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            linguaList = LingueList.FromXmlAuto();
            currencyList = ValuteList.FromXmlAuto();
            allacciamentoList = AllacciamentoList.FromXmlAuto();
          
            tipiAllacciamentoList = TipiAllacciamentoList.FromXmlAuto();
            proprietaList = ProprietaList.FromXmlAuto();
            proprietaTipoAllacciamentoList = ProprietaTipoAllacciamentoList.FromXmlAuto();
            // The four lists are created here, before the mapping call, because they are handed to
            // it as arguments and must not be null.
            ListTipoAllacciamento = new List<TipoAllacciamento>();
            ListProprieta = new List<Proprieta>();
            ListAllacciamento = new List<Allacciamento>();
            ListProprietaTipoAllacciamento = new List<ProprietaTipoAllacciamento>();
            ImportValidator.MapImportedEntities(ListTipoAllacciamento, ListProprieta, ListAllacciamento,
                ListProprietaTipoAllacciamento, allacciamentoList, tipiAllacciamentoList, 
                proprietaList, proprietaTipoAllacciamentoList);

            axSql = new AxSql(null);

        }

        private void OnFormLoad()
        {


        }

        /// <summary>
        /// Maps a status code to a Stato by comparing its string form after ToUpper, so "g" and "G"
        /// both match. Both "7" and "G" give Stato.Annullata. DBNull and any code not listed, such
        /// as "A" or "10", give null.
        /// </summary>
        private Stato? ParseStato(object val)
        {
            if (val == DBNull.Value)
                return null;

            switch (val.ToString().ToUpper())
            {
                case "0":
                    return Stato.Confermato;
                case "1":
                    return Stato.TopOfferta;
                case "2":
                    return Stato.Sospesa;
                case "3":
                    return Stato.Ordinata;
                case "4":
                    return Stato.RioffertaAccettata;
                case "5":
                    return Stato.RiofferarConferma;
                case "6":
                    return Stato.Lavorazione;
                case "7":
                    return Stato.Annullata;
                case "8":
                    return Stato.DaOrdinare;
                case "9":
                    return Stato.DaSpedire;
                case "G":
                    return Stato.Annullata;
                case "H":
                    return Stato.FontePerduta;
                case "I":
                    return Stato.Persa;
            }


            return null;
        }

        /// <summary>
        /// Converts through the string form, so Convert.ToBoolean accepts only "True" or "False" in
        /// any letter case. A value such as "1" or "yes" throws, the catch turns that into null,
        /// and DBNull or null also give null.
        /// </summary>
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static bool? ToNullableBoolean(object p)
        {
            bool? esito;
            try
            {
                if (p == DBNull.Value || p == null) esito = null; else esito = Convert.ToBoolean(p.ToString());
            }

            catch (Exception) { esito = null; }
            return esito;
        }
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static string ToNullableString(object p)
        {
            try
            {
                if (p == DBNull.Value || p == null) return null;
                return p.ToString();
            }

            catch (Exception) { return null; }
        }
        /// <summary>
        /// Splits on '§' and requires exactly two parts: "A§B" gives "B", "A§" gives an empty
        /// string, and both "A" and "A§B§C" give null.
        /// </summary>
        private static string ExtractSecondPart(string p)
        {
            if (string.IsNullOrEmpty(p)) return null;

            var vs = p.ToString().Split('§');
            return vs.Count() == 2 ? vs[1] : null;
        }
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static byte? ToNullableByte(object p)
        {
            try
            {
                if (p == DBNull.Value) return null;
                return Convert.ToByte(p);
            }
            
            catch (Exception) { return null; }
        }
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static double? ToNullableDouble(object p)
        {
            try
            {
                if (p == DBNull.Value) return null;
                return Convert.ToDouble(p);
            }

            catch (Exception) { return null; }
        }

        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static int? ToNullableInt32(object p)
        {
            try
            {
                if (p == DBNull.Value) return null;
                return Convert.ToInt32(p);
            }

            catch (Exception) { return null; }
        }
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static long? ToNullableInt64(object p)
        {
            try
            {
                if (p == DBNull.Value) return null;
                return Convert.ToInt64(p);
            }
            
            catch (Exception) { return null; }
        }

        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static DateTime? ParseNullableDate(object p)
        {
            try
            {
                if (p == DBNull.Value || p == null) return null;

                return new DateTime(Convert.ToInt32(p.ToString().Substring(0, 4)), Convert.ToInt32(p.ToString().Substring(4, 2)), Convert.ToInt32(p.ToString().Substring(6, 2)));
            }

            catch (Exception) { return null; }
        }

        /// <summary>
        /// Returns the zero-based field v of a ';'-separated value as an int. For "5;12;7" with v =
        /// 1 it gives 12. DBNull, an index past the end, or a non-numeric field all give 0, so a
        /// failure looks the same as a real 0.
        /// </summary>
        private static int GetSemicolonField(object p, int v)
        {
            try
            {
                if (p == DBNull.Value) return 0;

                return Convert.ToInt32(p.ToString().Split(';')[v]);
            }
            catch (Exception) { return 0; }
        }

        /// <summary>
        /// The long is cast to int before the Lcid comparison. The matched entry is copied into a
        /// new Lingua, where any nonzero ValoreDefault becomes true. With no match the method
        /// returns null.
        /// </summary>
        private Lingua FindLingua(long valore)
        {
            var lingua = linguaList.Lingua.FirstOrDefault(l => l.Lcid == (int)valore);

            if (lingua != null)
                return new Lingua
                {
                    Descrizione = lingua.Descrizione,
                    DescrizioneBreve = lingua.DescrizioneBreve,
                    Id = new Guid(lingua.Id),
                    Lcid = lingua.Lcid,
                    ValoreDefault = lingua.ValoreDefault != 0
                };

            return null;
        }


        /// <summary>
        /// Null or empty input returns an empty list without parsing. Malformed XML makes LoadXml
        /// throw, and that exception is not caught here.
        /// </summary>
        private List<ExportRow> ParseExportRows(string xmlCaricoLavoro)
        {
            var listaProprietà = new List<ExportRow>();
            if (string.IsNullOrEmpty(xmlCaricoLavoro)) return listaProprietà;

            var xml = new XmlDocument();
            xml.LoadXml(xmlCaricoLavoro);

            // Only the children of the root element are read, one ExportRow for each child
            // element. A root element with no child elements yields an empty list.
            foreach (XmlElement elemento in xml.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                var prop = new ExportRow();
                // Walks every child node of the element; a node whose name matches none of the
                // resource strings is skipped. If the same name appears twice, the later value
                // overwrites the earlier one.
                foreach (var contenuto in elemento)
                {
                    // Names are lowercased before they are compared with the resource strings, so
                    // the element name's letter case does not matter.
                    var nome = ((XmlNode)contenuto).Name.ToLower();
                    if (nome == StringResources.GetString(617))
                    {
                        try
                        {
                            // A value that is not an integer marks the id as -1 instead of failing
                            // the whole row.
                            prop.QuoteId = Convert.ToInt64(((XmlNode)contenuto).InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            prop.QuoteId = -1;
                        }
                    }
                    else if (nome == StringResources.GetString(624))
                    {
                        try
                        {
                            prop.OfferId = Convert.ToInt64(((XmlNode)contenuto).InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            prop.OfferId = -1;
                        }
                    }
                    else if (nome == StringResources.GetString(635))
                    {
                        try
                        {
                            // Parsed with the invariant culture, so "12.50" always gives 12.5
                            // whatever the machine locale; unparseable text gives 0.
                            prop.Amount = Convert.ToDouble(((XmlNode)contenuto).InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            prop.Amount = 0;
                        }
                    }
                    else if (nome == StringResources.GetString(665))
                    {
                        // Text fields are stored trimmed; an empty element gives an empty string,
                        // not null.
                        prop.CustomerName = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(757))
                    {
                        prop.CustomerCode = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(774))
                    {
                        prop.Description = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(808))
                    {
                        prop.Currency = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(650))
                    {
                        try
                        {
                            // Follows the same invariant-culture rule as Amount, with 0 as the
                            // fallback.
                            prop.Discount = Convert.ToDouble(((XmlNode)contenuto).InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            prop.Discount = 0;
                        }
                    }
                    else if (nome == StringResources.GetString(846))
                    {
                        prop.Notes = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(827))
                    {
                        prop.Status = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(688))
                    {
                        prop.Reference = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(867))
                    {
                        prop.Salesperson = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(711))
                    {
                        prop.Territory = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(791))
                    {
                        prop.Channel = ((XmlNode)contenuto).InnerText.Trim();
                    }
                    else if (nome == StringResources.GetString(734))
                    {
                        try
                        {
                            // Same fallback as the ids: non-integer text becomes -1.
                            prop.ExpiryTicks = Convert.ToInt64(((XmlNode)contenuto).InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            prop.ExpiryTicks = -1;
                        }
                    }
                }
                // The row is added even when none of its children matched, so such rows keep the
                // default values of ExportRow.
                listaProprietà.Add(prop);
            }

            return listaProprietà;
        }
    }
}
