/*
 * Turns DataTable rows and XML fragments into import model objects: customers and their addresses,
 * per-brand price lists with discounts and surcharges, extra costs, offer status and currency.
 * FillAnagrafica and FillIndirizzo copy columns into an object the caller supplies. On any
 * exception they log through ImportValidator.AppendLog with logSource and return false. The XML
 * parsers swallow load errors, which leaves an empty XmlDocument, so bad input gives an empty
 * list, null or a placeholder instead of an exception. Numeric text mostly goes through
 * ParseDouble. Column and element names come from StringResources and are matched against
 * lowercased node names.
 */
using EmbeddedResources;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// Fills the supplied Anagrafica from one row and always sets its type to customer. Every
        /// field goes through ToNullableString. Any exception is caught, for example a column the
        /// table lacks. The log message then holds the row's value from another resource-named
        /// column plus the exception text, and false is returned so the caller can skip the row.
        /// </summary>
        private bool FillAnagrafica(Anagrafica a, DataRow r)
        {
            try
            {
                a.Type = TipoAnagrafica.Cliente;
                a.Codice = ToNullableString(r[StringResources.GetString(1323)]);
                a.Ragionesociale = ToNullableString(r[StringResources.GetString(8196)]);
                a.Codicefiscale = ToNullableString(r[StringResources.GetString(8225)]);
                a.Partitaiva = ToNullableString(r[StringResources.GetString(8252)]);
                a.Telefono = ToNullableString(r[StringResources.GetString(8273)]);
                a.Telefax = ToNullableString(r[StringResources.GetString(8290)]);
                a.Email = ToNullableString(r[StringResources.GetString(8305)]);
                a.Website = ToNullableString(r[StringResources.GetString(8316)]);
                a.Annotazioni = ToNullableString(r[StringResources.GetString(665)]);
            }
            catch (Exception ex)
            {
                string s = string.Format(StringResources.GetString(6469), r[StringResources.GetString(1295)], ex.Message);
                ImportValidator.AppendLog(logSource, s, false);
                a = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the supplied address from one row in the same way as FillAnagrafica, with the same
        /// logging and false result on any exception.
        /// </summary>
        private bool FillIndirizzo(AnagraficaIndirizzo ai, DataRow r)
        {
            try
            {
                // Only a value equal to exactly 0 gives the head-office type. A lifted comparison
                // of null with 0 is false, so an empty column gives the shipping type, as does any
                // non-zero value such as 1 or 2.
                int? i = ToNullableInt32(r[StringResources.GetString(8331)]);
                if (i == 0)
                {
                    ai.Type = TipoIndirizzo.Sede;
                }
                else
                {
                    ai.Type = TipoIndirizzo.Spedizione;
                }
                ai.Intestazione = ToNullableString(r[StringResources.GetString(8340)]);
                ai.Nominativo = ToNullableString(r[StringResources.GetString(8365)]);
                ai.Indirizzo = ToNullableString(r[StringResources.GetString(8386)]);
                ai.Cap = ToNullableString(r[StringResources.GetString(8405)]);
                ai.Localita = ToNullableString(r[StringResources.GetString(8412)]);
                ai.Sigla = ToNullableString(r[StringResources.GetString(8429)]);
                ai.Provincia = ToNullableString(r[StringResources.GetString(8440)]);
                // The country is built new with only its description set from the row; no Id is
                // assigned here.
                ai.RifCountry = new Country() { Descrizione = ToNullableString(r[StringResources.GetString(8459)]) };
                ai.Annotazioni = ToNullableString(r[StringResources.GetString(665)]);
            }
            catch (Exception ex)
            {
                string s = string.Format(StringResources.GetString(6469), r[StringResources.GetString(1295)], ex.Message);
                ImportValidator.AppendLog(logSource, s, false);
                ai = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects text with exactly two parts split on '§' and converts the first part. It returns
        /// null for empty input, for any other part count, or when conversion throws. For example,
        /// "5" has one part and gives null.
        /// </summary>
        public double? GetArrotondaDecimali(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            string[] strs = str.ToString().Split('§');
            if (strs != null)
            {
                if (strs.Count() == 2)
                {
                    try
                    {
                        // Both resource-defined separator strings are replaced with the invariant
                        // decimal separator. This call passes no format provider, unlike
                        // ParseDouble, so the current culture is used for the conversion.
                        return Convert.ToDouble(strs[0].Replace(StringResources.GetString(8474), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(StringResources.GetString(8477), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator));
                    }
                    catch
                    { }
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same '§' format and returns the second part as a byte. For example, "5§2" gives
        /// 2. "5§256" overflows a byte, and the caught exception gives null; "5§" fails to convert
        /// and also gives null.
        /// </summary>
        public byte? GetVisibilitaDecimali(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            string[] strs = str.ToString().Split('§');

            if (strs != null)
            {
                if (strs.Count() == 2)
                {
                    try
                    {
                        return Convert.ToByte(strs[1]);
                    }
                    catch
                    { }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one ListinoOfferta for each child element of s that carries a numeric id
        /// attribute and whose id maps to a non-empty brand in dr. p supplies a unit-cost list name
        /// and exchange rate that every returned entry shares. Any other element is skipped
        /// silently, so the result can be empty but is never null.
        /// </summary>
        private List<ListinoOfferta> ParseListiniOfferta(string s, string p, DataTable dr)
        {
            string nomeListinoCostoU = "";
            // If p has no rate element, the cost rate stays at 1. The per-entry sale rate starts
            // at 0 instead.
            double cambioValutaListinoCostoU = 1;
            List<ListinoOfferta> lstListini = new List<ListinoOfferta>();

            XmlDocument xdu = new XmlDocument();

            try
            {
                // A malformed p is ignored. DocumentElement stays null, the loop below is skipped,
                // and the defaults above remain.
                xdu.LoadXml(p);
            }
            catch
            {
            }

            if (xdu != null && xdu.ChildNodes != null)
            {
                if (xdu.DocumentElement != null)
                {
                    foreach (XmlElement x in xdu.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        string name = x.Name.ToLower();
                        if (name == StringResources.GetString(7656))
                        {
                            nomeListinoCostoU = x.InnerText;
                        }
                        else if (name == StringResources.GetString(8493))
                        {
                            // This conversion has no try, so a non-numeric rate in p throws out of
                            // the method.
                            cambioValutaListinoCostoU = Convert.ToDouble(x.InnerText);
                        }
                    }
                }
            }

            XmlDocument xd = new XmlDocument();

            try
            {
                // A malformed s leaves no DocumentElement, so the method returns an empty list.
                xd.LoadXml(s);
            }
            catch
            {
            }

            if (xd != null && xd.ChildNodes != null)
            {
                if (xd.DocumentElement != null)
                {
                    foreach (XmlElement x in xd.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        // These values are reset for each element, so values from one entry never
                        // carry over into the next.
                        double sconto1 = 0;
                        double sconto2 = 0;
                        double sconto3 = 0;
                        double maggiorazione1 = 0;
                        double maggiorazione2 = 0;
                        double maggiorazione3 = 0;
                        double margine = 0;
                        string nomeListino = "";
                        double cambioValutaListino = 0;

                        if (x.Attributes != null)
                        {
                            // Only the first attribute is read as the id, whatever its name.
                            if (x.Attributes != null && x.Attributes[0] != null)
                            {
                                long l = -9999;
                                bool parseFailed = false;
                                try
                                {
                                    l = Convert.ToInt64(x.Attributes[0].Value);
                                }
                                catch
                                {
                                    parseFailed = true;
                                }

                                // An id that fails to parse as a long drops the whole element
                                // without logging.
                                if (parseFailed == false)
                                {
                                    string marca = null;

                                    // Scans dr row by row and compares the id's text with a
                                    // resource-named column, ignoring case; the first match wins.
                                    // The compared text comes from the parsed long, so an
                                    // attribute "0042" becomes "42" and does not match a row that
                                    // stores "0042".
                                    foreach (DataRow bb in dr.Rows)
                                    {
                                        string dl = ToNullableString(bb[StringResources.GetString(8506)]);
                                        if (l.ToString().Equals(dl, StringComparison.OrdinalIgnoreCase))
                                        {
                                            marca = ToNullableString(bb[StringResources.GetString(7656)]);
                                            break;
                                        }
                                    }

                                    // If no row matches, or the matched brand is empty, no entry
                                    // is added for this element.
                                    if (!string.IsNullOrEmpty(marca))
                                    {
                                        foreach (XmlNode xn in x)
                                        {
                                            string nodeName = xn.Name.ToLower();
                                            if (nodeName == StringResources.GetString(8511))
                                            {
                                                // Discounts are semicolon-separated, and at most
                                                // three are read. Missing positions give 0 through
                                                // ParseDouble(null). For example, "10;5" gives 10, 5
                                                // and 0. Values after the third are ignored, and
                                                // empty text gives 0 for all three.
                                                string[] sconti = xn.InnerText.Trim().Split(';');
                                                sconto1 = ParseDouble(sconti[0]);
                                                sconto2 = ParseDouble(sconti.Length > 1 ? sconti[1] : null);
                                                sconto3 = ParseDouble(sconti.Length > 2 ? sconti[2] : null);
                                            }
                                            else if (nodeName == StringResources.GetString(8524))
                                            {
                                                // Surcharges follow the same three-slot rule as the
                                                // discounts.
                                                string[] magg = xn.InnerText.Trim().Split(';');
                                                maggiorazione1 = ParseDouble(magg[0]);
                                                maggiorazione2 = ParseDouble(magg.Length > 1 ? magg[1] : null);
                                                maggiorazione3 = ParseDouble(magg.Length > 2 ? magg[2] : null);
                                            }
                                            else if (nodeName == StringResources.GetString(8539))
                                            {
                                                margine = ParseDouble(xn.InnerText.Trim());
                                            }
                                            else if (nodeName == StringResources.GetString(8554))
                                            {
                                                // Only the first child of this element is scanned
                                                // for the sale list's name and exchange rate.
                                                if (xn.ChildNodes != null)
                                                {
                                                    if (xn.ChildNodes.Count > 0)
                                                    {
                                                        foreach (XmlNode xny in xn.ChildNodes[0])
                                                        {
                                                            if (xny.Name != null)
                                                            {
                                                                string valueName = xny.Name.ToLower();
                                                                if (valueName == StringResources.GetString(624))
                                                                {
                                                                    long xid = Convert.ToInt64(xny.InnerText.Trim());
                                                                }
                                                                else if (valueName == StringResources.GetString(8569))
                                                                {
                                                                    nomeListino = xny.InnerText.Trim();
                                                                }
                                                                else if (valueName == StringResources.GetString(8493))
                                                                {
                                                                    // Like the cost rate, this conversion is not
                                                                    // guarded, so bad text throws out of the method.
                                                                    cambioValutaListino = Convert.ToDouble(xny.InnerText);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Every entry uses the discount calculation type. The sale
                                        // list exists only when a name was found. The cost list
                                        // exists only when p gave a name, and each entry gets its
                                        // own Listino instance for it.
                                        ListinoOfferta lis;
                                        lis = new ListinoOfferta()
                                        {
                                            CalcType = CalculationType.Sconti,
                                            Sconto1 = sconto1,
                                            Sconto2 = sconto2,
                                            Sconto3 = sconto3,
                                            Maggiorazione1 = maggiorazione1,
                                            Maggiorazione2 = maggiorazione2,
                                            Maggiorazione3 = maggiorazione3,
                                            Margine = margine,
                                            Listino = string.IsNullOrEmpty(nomeListino) ? null : new Listino { Descrizione = nomeListino, TipoListino = TipoListino.Vendita },
                                            ListinoCosto = string.IsNullOrEmpty(nomeListinoCostoU) ? null : new Listino { Descrizione = nomeListinoCostoU, TipoListino = TipoListino.CostoUnitario },
                                            CambioValutaListino = cambioValutaListino,
                                            CambioValutaListinoCosto = cambioValutaListinoCostoU
                                        };

                                        // Both lists are tagged with the brand found in dr, stored
                                        // only as a description.
                                        if (lis.Listino != null)
                                        {
                                            lis.Listino.RifIdBrand = new Brand() { Descrizione = marca };
                                        }
                                        if (lis.ListinoCosto != null)
                                        {
                                            lis.ListinoCosto.RifIdBrand = new Brand() { Descrizione = marca };
                                        }

                                        lstListini.Add(lis);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return lstListini;
        }

        /// <summary>
        /// Returns null for null or empty input, and also for XML that fails to load, because the
        /// list is only created once a root element exists. Otherwise it returns one
        /// CostoAggiuntivo for each child element of the root, reading description, sale value and
        /// cost from that element's child nodes.
        /// </summary>
        private List<CostoAggiuntivo> ParseCostiAggiuntivi(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            string desc = "";
            double costo = 0;
            double venduto = 0;
            XmlDocument xd = new XmlDocument();
            List<CostoAggiuntivo> lstCa = null;

            try
            {
                xd.LoadXml(s);
            }
            catch
            {
            }

            if (xd != null && xd.ChildNodes != null)
            {
                if (xd.DocumentElement != null)
                {
                    lstCa = new List<CostoAggiuntivo>();

                    foreach (XmlElement xele in xd.DocumentElement.ChildNodes.OfType<XmlElement>())
                    {
                        foreach (XmlNode x in xele)
                        {
                            string name = x.Name.ToLower();
                            if (name == StringResources.GetString(8584))
                            {
                                desc = x.InnerText.Trim();
                            }
                            else if (name == StringResources.GetString(8593))
                            {
                                // ParseDouble is not guarded here, so non-numeric text throws to
                                // the caller.
                                venduto = ParseDouble(x.InnerText.Trim());
                            }
                            else if (name == StringResources.GetString(8604))
                            {
                                costo = ParseDouble(x.InnerText.Trim());
                            }
                        }

                        CostoAggiuntivo ca = new CostoAggiuntivo()
                        {
                            Descrizione = desc,
                            Costo = costo,
                            Vendita = venduto
                        };

                        lstCa.Add(ca);
                    }
                }
            }

            return lstCa;
        }

        /// <summary>
        /// Null or empty gives 0. Otherwise the two resource-defined separator strings are replaced
        /// with '.' and the text is parsed with the invariant culture, so "12.5" gives 12.5 on any
        /// machine. Text that is not numeric throws FormatException, and most callers in this class
        /// do not catch it.
        /// </summary>
        private double ParseDouble(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return 0;
            }

            return Convert.ToDouble(s.Replace(StringResources.GetString(8474), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(StringResources.GetString(8477), CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull give null, and other values go through Convert.ToBoolean. A value that
        /// cannot convert, such as the string "yes", gives false instead of null. So false can mean
        /// either a real false or unreadable data.
        /// </summary>
        private bool? ToNullableBool(object par1)
        {
            if (par1 == null || par1 == System.DBNull.Value)
            {
                return null;
            }
            try
            {
                return Convert.ToBoolean(par1);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// DBNull gives null. Otherwise the value is uppercased and compared with three resource
        /// codes, and any other text gives null. A null reference is not checked and would throw at
        /// ToString.
        /// </summary>
        private StatoOfferta? ToStatoOfferta(object par1)
        {
            if (par1 == System.DBNull.Value)
            {
                return null;
            }

            string stato = par1.ToString().ToUpper();
            if (stato == StringResources.GetString(8613))
            {
                return StatoOfferta.InLavorazione;
            }
            if (stato == StringResources.GetString(8616))
            {
                return StatoOfferta.Confermata;
            }
            if (stato == StringResources.GetString(8619))
            {
                return StatoOfferta.Bloccata;
            }
            return null;
        }

        /// <summary>
        /// Finds the first currency in currencyList whose Sigla matches s, ignoring case, and
        /// returns a new Valuta copied from it. If none matches, it returns null. s must not be
        /// null. Guid.Parse throws if the stored Id is not a valid GUID.
        /// </summary>
        private Valuta FindValuta(string s)
        {
            var result = currencyList.Valuta.FirstOrDefault(x => x.Sigla.ToLower() == s.ToLower());

            if (result != null)
            {
                return new Valuta()
                {
                    Descrizione = result.Descrizione,
                    Id = Guid.Parse(result.Id),
                    Sigla = result.Sigla
                };
            }
            return null;
        }

        /// <summary>
        /// Reads contact fields from an XML fragment and shortens each one to its storage width. It
        /// returns an Anagrafica with no Id when at least one field is non-empty, and a placeholder
        /// holding only a fresh Guid otherwise.
        /// </summary>
        private Anagrafica ParseAnagrafica(string p)
        {
            string codice = null;
            string ragioneSociale = null;
            string telefono = null;
            string telefax = null;
            string email = null;

            if (!string.IsNullOrEmpty(p))
            {
                XmlDocument xd = new XmlDocument();

                try
                {
                    // A load failure leaves an empty document with no child nodes, so all fields
                    // stay null and the placeholder is returned.
                    xd.LoadXml(p);
                }
                catch
                {
                }

                if (xd != null && xd.ChildNodes != null)
                {
                    if (xd.ChildNodes.Count > 0)
                    {
                        // Iterates the children of the document's first child node. That node is
                        // the root element only when no XML declaration or comment comes before
                        // it.
                        foreach (XmlNode x in xd.ChildNodes[0])
                        {
                            string name = x.Name.ToLower();
                            if (name == StringResources.GetString(8506))
                            {
                                int sr = Convert.ToInt32(x.InnerText.Trim());
                            }
                            else if (name == StringResources.GetString(1323))
                            {
                                codice = x.InnerText.Trim();
                                // Code is cut to 50 characters, so a 60-character code keeps only
                                // its first 50.
                                if (codice.Length > 50)
                                {
                                    codice = codice.Substring(0, 50);
                                }
                            }
                            else if (name == StringResources.GetString(8196))
                            {
                                ragioneSociale = x.InnerText.Trim();
                                if (ragioneSociale.Length > 50)
                                {
                                    ragioneSociale = ragioneSociale.Substring(0, 50);
                                }
                            }
                            else if (name == StringResources.GetString(8273))
                            {
                                telefono = x.InnerText.Trim();
                                // Phone and fax are cut to 20 characters, while the other fields
                                // allow 50.
                                if (telefono.Length > 20)
                                {
                                    telefono = telefono.Substring(0, 20);
                                }
                            }
                            else if (name == StringResources.GetString(8290))
                            {
                                telefax = x.InnerText.Trim();
                                if (telefax.Length > 20)
                                {
                                    telefax = telefax.Substring(0, 20);
                                }
                            }
                            else if (name == StringResources.GetString(8305))
                            {
                                email = x.InnerText.Trim();
                                if (email.Length > 50)
                                {
                                    email = email.Substring(0, 50);
                                }
                            }
                        }
                    }
                }
            }

            // A single non-empty field is enough to return a populated Anagrafica. Its Id is left
            // unset.
            if (!(string.IsNullOrEmpty(codice) && string.IsNullOrEmpty(ragioneSociale) && string.IsNullOrEmpty(telefono) && string.IsNullOrEmpty(telefax) && string.IsNullOrEmpty(email)))
            {
                return new Anagrafica()
                {
                    Codice = codice,
                    Ragionesociale = ragioneSociale,
                    Telefono = telefono,
                    Telefax = telefax,
                    Email = email
                };
            }

            // When every field is empty, the result carries only a new random Id, so each call
            // with empty input gives a distinct placeholder.
            return new Anagrafica { Id = Guid.NewGuid() };
        }
    }
}
