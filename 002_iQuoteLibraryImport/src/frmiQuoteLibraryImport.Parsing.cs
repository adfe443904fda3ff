/*
 * Turns raw values read from the database into typed values for the library import, and handles
 * three of the form's button and checkbox events. The ToNullable helpers and ParseSemicolonField
 * map DBNull and any conversion failure to null or 0 rather than throwing. FindLingua and
 * FindValuta look up rows in the form's Languages and Currencies tables and copy them into new
 * model objects. ParseXmlRecords turns an XML string into one ConnectionRow per child element,
 * using -1 or 0 when a number can't be read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EmbeddedResources;
using velsaVex.Models;
using iQuoteLibraryImport;
using System.Xml;
using System.Data.SqlClient;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : Form
    {
        #region Metodi di Utility
        
        private Stato? ParseStato(object o)
        {
            // DBNull, meaning a database NULL, gives no state; any code not listed below also
            // gives null.
            if (o == DBNull.Value)
                return null;

            // ToUpper lets lowercase "g", "h" and "i" match too. Both "7" and "G" map to
            // Convenzione.
            switch (o.ToString().ToUpper())
            {
                case "0":
                    return Stato.Sviluppo;

                case "1":
                    return Stato.Rilasciato;

                case "2":
                    return Stato.Nascosto;

                case "3":
                    return Stato.Eliminato;

                case "4":
                    return Stato.DaApprovare;

                case "5":
                    return Stato.Obsoleto;

                case "6":
                    return Stato.DaChiudere;

                case "7":
                    return Stato.Convenzione;

                case "8":
                    return Stato.Bloccato;

                case "9":
                    return Stato.Archiviato;

                case "G":
                    return Stato.Convenzione;

                case "H":
                    return Stato.Proposto;

                case "I":
                    return Stato.Accettato;

                default:
                    return null;
            }
        }

        private static string ToStringOrNull(object o){
			try{
				if (o == DBNull.Value)
					return null;
				
				// On any other object this returns its ToString text, for example an int 5 gives
				// "5".
				return (o == null ? null : o.ToString());
			}catch(Exception){ return null; }
		}
		
		private static byte? ToNullableByte(object o){
			try{
				if (o == DBNull.Value)
					return null;
				
				// A value outside 0..255, such as 300, makes Convert.ToByte throw, and the catch
				// turns that into null.
				return Convert.ToByte(o);
			}catch(Exception){ return null; }
		}
		
		private static double? ToNullableDouble(object o){
			try{
				if (o == DBNull.Value)
					return null;
				
				return Convert.ToDouble(o);
			}catch(Exception){ return null; }
		}
		
		private static long? ToNullableLong(object o){
			try{
				if (o == DBNull.Value)
					return null;
				
				return Convert.ToInt64(o);
			}catch(Exception){ return null; }
		}
		
		private static DateTime? ToNullableDateTime(object o){
			try{
				if (o == DBNull.Value)
					return null;
				
				// Reads the text as packed digits: characters 0-3 are the year, 4-5 the month and
				// 6-7 the day, and anything after them is ignored. Text shorter than 8 characters,
				// non-digits or an impossible day all throw, and the catch returns null.
				return new DateTime(Convert.ToInt32(o.ToString().Substring(0, 4)), Convert.ToInt32(o.ToString().Substring(4, 2)), Convert.ToInt32(o.ToString().Substring(6, 2)));
			}catch(Exception){ return null; }
		}

        private static int ParseSemicolonField(object o, int position)
        {
            try
            {
                if (o == DBNull.Value)
                    return 0;

                // Example: "10;20;30" with position 1 gives 20. A position past the last field or
                // a non-numeric field throws and gives 0, so 0 can't be told apart from a stored
                // 0.
                return Convert.ToInt32(o.ToString().Split(';')[position]);
            }
            catch (Exception) { return 0; }
        }
        #endregion

        #region Metodi di Ricerca Valori
        
        /// <summary>
        /// The numeric id is ProQuote's language id (IdLinguaPq); Id is the language's Guid as
        /// text. The stored Id must be a valid Guid, or Guid.Parse throws, because that call is
        /// outside any catch.
        /// </summary>
        private Lingua FindLingua(long IdLingua)
        {
            // If several rows share the same IdLinguaPq, the first one wins. The stored
            // ValoreDefault number becomes true when it is not zero.
            var lingua = this.Languages.Lingua.FirstOrDefault(i => i.IdLinguaPq == IdLingua);
            if (lingua != null)
                return new Lingua()
                {
                    Descrizione = lingua.Descrizione,
                    DescrizioneBreve = lingua.DescrizioneBreve,
                    Id = Guid.Parse(lingua.Id),
                    Lcid = lingua.Lcid,
                    ValoreDefault = (lingua.ValoreDefault != 0)
                };
            // Null means no language row has this id, and callers must handle it.
            return null;
        }

        private Valuta FindValuta(string valuta)
        {
            // The Sigla match uses ==, so it is exact and case-sensitive. An unknown code returns
            // null, and a row whose Id is not a valid Guid makes Guid.Parse throw.
            var valutaR = this.Currencies.Valuta.FirstOrDefault(i => i.Sigla == valuta);
            if (valutaR != null)
                return new velsaVex.Models.Valuta()
                {
                    Descrizione = valutaR.Descrizione,
                    Id = Guid.Parse(valutaR.Id),
                    Sigla = valutaR.Sigla
                };
            return null;
        }

        private List<ConnectionRow> ParseXmlRecords(string valori)
        {
            List<ConnectionRow> caratteristicheInterno = new List<ConnectionRow>();
            // Null or empty input gives an empty list, never null.
            if (string.IsNullOrEmpty(valori))
                return caratteristicheInterno;

            XmlDocument xDocument = new XmlDocument();
            // With no resolver, the parser won't fetch external DTDs or entities that the text
            // points to. Malformed XML still makes LoadXml throw out of this method.
            xDocument.XmlResolver = null;
            xDocument.LoadXml(valori);

            // Only the child elements of the root element are read. Each becomes exactly
            // one row, even if none of its parts match a known name.
            foreach (XmlElement node in xDocument.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                ConnectionRow nodePart = new ConnectionRow();
                foreach (XmlNode part in node)
                {
                    // Element names are lowercased before the comparisons, so a match only happens
                    // with resource strings that are lowercase.
                    string name = part.Name.ToLower();

                    if (name == StringResources.GetString(617))
                    {
                        try
                        {
                            // A missing or non-numeric value sets -1, so callers can tell
                            // "unreadable" apart from 0. The double fields below fall back to 0
                            // instead.
                            nodePart.LongValueOne = Convert.ToInt64(part.InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            nodePart.LongValueOne = -1;
                        }
                    }
                    else if (name == StringResources.GetString(624))
                    {
                        try
                        {
                            nodePart.LongValueTwo = Convert.ToInt64(part.InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            nodePart.LongValueTwo = -1;
                        }
                    }
                    else if (name == StringResources.GetString(635))
                    {
                        try
                        {
                            // Invariant culture means "1.5" reads as 1.5 whatever the machine's
                            // locale, where a comma-decimal locale would read it differently.
                            nodePart.DoubleValueOne = Convert.ToDouble(part.InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            nodePart.DoubleValueOne = 0;
                        }
                    }
                    else if (name == StringResources.GetString(650))
                    {
                        try
                        {
                            nodePart.DoubleValueTwo = Convert.ToDouble(part.InnerText.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            nodePart.DoubleValueTwo = 0;
                        }
                    }
                    else if (name == StringResources.GetString(665))
                    {
                        // Text fields are stored trimmed. If an element name repeats within a
                        // node, the last one overwrites the earlier value.
                        nodePart.TextValueOne = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(688))
                    {
                        nodePart.TextValueSeven = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(711))
                    {
                        nodePart.TextValueNine = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(734))
                    {
                        try
                        {
                            nodePart.LongValueThree = Convert.ToInt64(part.InnerText.Trim());
                        }
                        catch (Exception)
                        {
                            nodePart.LongValueThree = -1;
                        }
                    }
                    else if (name == StringResources.GetString(757))
                    {
                        nodePart.TextValueTwo = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(774))
                    {
                        nodePart.TextValueThree = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(791))
                    {
                        nodePart.TextValueTen = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(808))
                    {
                        nodePart.TextValueFour = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(827))
                    {
                        nodePart.TextValueSix = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(846))
                    {
                        nodePart.TextValueFive = part.InnerText.Trim();
                    }
                    else if (name == StringResources.GetString(867))
                    {
                        nodePart.TextValueEight = part.InnerText.Trim();
                    }
                }
                // A row is added even when none of its parts matched, leaving all its fields at
                // their defaults.
                caratteristicheInterno.Add(nodePart);
            }
            return caratteristicheInterno;
        }
        #endregion

        private void OnImportClick(object sender, EventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(this.ImportLibrary);
            // ImportLibrary is called directly on the UI thread, so the form doesn't respond until
            // the import returns.
            this.ImportLibrary();
        }

        private void OnDisableFieldsCheckedChanged(object sender, EventArgs e)
        {
            // Ticking the overwrite box disables the server and password inputs and their labels,
            // and unticking it enables them again.
            ServerTextBox.Enabled = !OverwriteCheckBox.Checked;
            PasswordTextBox.Enabled = !OverwriteCheckBox.Checked;
            ServerLabel.Enabled = !OverwriteCheckBox.Checked;
            PasswordLabel.Enabled = !OverwriteCheckBox.Checked;
        }

        private void OnOpenExcelExportClick(object sender, EventArgs e)
        {
            frmExcelLibraryExport frm = new frmExcelLibraryExport();
            // ShowDialog opens the export form modally and blocks this handler until that form is
            // closed.
            DialogResult dr = frm.ShowDialog();
        }
    }
}
