using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Xml;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    // ProQuote: the steps of ImportProQuote that read the TT_Testa and TT_Voci records.
    public partial class ProQuoteDataExchangeController
    {
        /// <summary>DBNull (or null) gives Default, anything else its text.</summary>
        private static string ToStringOrDefault(object Value, string Default)
        {
            return (Value == null || Value == DBNull.Value) ? Default : Value.ToString();
        }

        /// <summary>An empty or unreadable number gives Default; '.' and ',' both read as the decimal separator (ParseDecimal).</summary>
        private double? ToNullableDouble(object Value, double? Default)
        {
            string text = ToStringOrDefault(Value, "").Trim();
            if (text == "") return Default;
            try { return ParseDecimal(text); }
            catch (FormatException) { return Default; }
        }

        private byte? ToNullableByte(object Value, byte? Default)
        {
            double? number = ToNullableDouble(Value, null);
            if (number == null || number < byte.MinValue || number > byte.MaxValue) return Default;
            return Convert.ToByte(number);
        }

        private long ToLong(object Value, long Default)
        {
            long number;
            return long.TryParse(ToStringOrDefault(Value, "").Trim(), out number) ? number : Default;
        }

        /// <summary>
        /// ProQuote dates are laid out as yyyyMMdd (further characters ignored), as the library
        /// tool reads them; a missing or unreadable date gives the moment of import, as there.
        /// </summary>
        private static DateTime ParseDate(object Value)
        {
            string text = ToStringOrDefault(Value, "").Trim();
            DateTime date;
            if (text.Length >= 8 && DateTime.TryParseExact(text.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            return DateTime.Now;
        }

        /// <summary>ProQuote state codes, as the library tool maps them; any other code gives null.</summary>
        private static Stato? ParseStato(string Codice)
        {
            switch ((Codice ?? "").ToUpper())
            {
                case "0": return Stato.Confermato;
                case "1": return Stato.TopOfferta;
                case "2": return Stato.Sospesa;
                case "3": return Stato.Ordinata;
                case "4": return Stato.RioffertaAccettata;
                case "5": return Stato.RiofferarConferma;
                case "6": return Stato.Lavorazione;
                case "7": return Stato.Annullata;
                case "8": return Stato.DaOrdinare;
                case "9": return Stato.DaSpedire;
                case "G": return Stato.Annullata;
                case "H": return Stato.FontePerduta;
                case "I": return Stato.Persa;
                default: return null;
            }
        }

        /// <summary>The language with that LCID; null when there is none.</summary>
        private Lingua FindLingua(long Lcid)
        {
            return db.Lingue.FirstOrDefault(l => l.Lcid == (int)Lcid);
        }

        /// <summary>The currency with that code (case ignored); a new one is added when there is none.</summary>
        private Valuta FindOrAddCurrency(string Sigla)
        {
            string sigla = Sigla.Trim().ToUpper();
            Valuta valuta = db.Valute.FirstOrDefault(v => v.Sigla.ToUpper() == sigla);
            if (valuta == null)
                valuta = db.Valute.Add(new Valuta { Sigla = sigla, Descrizione = sigla });
            return valuta;
        }

        /// <summary>
        /// The customer whose account code is RealCustomerID (or, without one, whose code is the
        /// ProQuote customer id); a new customer with one main address when there is none.
        /// </summary>
        private Anagrafica FindOrCreateAnagrafica(string IdAnagrafica, string RealCustomerID)
        {
            IQueryable<Anagrafica> clienti = db.Anagrafiche.Include(a => a.Indirizzi);
            Anagrafica cliente = String.IsNullOrWhiteSpace(RealCustomerID)
                ? clienti.FirstOrDefault(a => a.Codice == IdAnagrafica)
                : clienti.FirstOrDefault(a => a.KeyAccountCode == RealCustomerID);
            if (cliente != null) return cliente;

            cliente = new Anagrafica
            {
                Type = TipoAnagrafica.Cliente,
                Codice = IdAnagrafica,
                KeyAccountCode = String.IsNullOrWhiteSpace(RealCustomerID) ? null : RealCustomerID,
                Indirizzi = new List<AnagraficaIndirizzo>()
            };
            cliente.Indirizzi.Add(new AnagraficaIndirizzo { Type = TipoIndirizzo.Principale, Anagrafica = cliente });
            return db.Anagrafiche.Add(cliente);
        }

        /// <summary>
        /// Customer types 1 and 2 of the saved offer, from EP_Tipo1 and EP_Tipo2 (code§text, as
        /// the other EP_ fields); gives back type 1, the customer's group.
        /// </summary>
        private string ImportOfferXml(OffertaTestata Offerta, string Tipo1, string Tipo2)
        {
            Offerta.DefTipoCliente1 = GetPart(Tipo1, 1);
            Offerta.DefTipoCliente2 = GetPart(Tipo2, 1);
            db.SaveChanges();
            return Offerta.DefTipoCliente1;
        }

        /// <summary>
        /// The offer's additional costs from EP_RifDefinizioni: XML entries (ProQuote's fields hold
        /// their lists as XML, as the library tool's ParseExportRows reads them) with descrizione, costo and vendita. An entry with
        /// no cost and no sale price is left out, as the special offer import does. Gives the
        /// number of costs added.
        /// </summary>
        private int ImportAdditionalCosts(OffertaTestata Offerta, string Definizioni)
        {
            if (String.IsNullOrWhiteSpace(Definizioni)) return 0;
            XmlDocument xml = new XmlDocument { XmlResolver = null };
            xml.LoadXml(Definizioni);
            int aggiunti = 0;
            foreach (XmlElement voce in xml.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                CostoAggiuntivo costo = new CostoAggiuntivo
                {
                    Offerta = Offerta,
                    Descrizione = voce["descrizione"]?.InnerText.Trim(),
                    Costo = ToNullableDouble(voce["costo"]?.InnerText, 0),
                    Vendita = ToNullableDouble(voce["vendita"]?.InnerText, 0)
                };
                if (costo.Costo == 0 && costo.Vendita == 0) continue;
                Offerta.CostiAggiuntivi.Add(costo);
                aggiunti++;
            }
            db.SaveChanges();
            return aggiunti;
        }

        /// <summary>
        /// The TT_Voci rows below Parent as rows of the offer, depth first, as the library tool's
        /// GetRigheRec reads ProQuote's rows (same column names): the first level (no layout, no
        /// group) is the rows with no complex-line reference; below a row, the rows whose
        /// reference is its codice. Each row takes the next NumeroRiga and its pairing in Maps.
        /// </summary>
        private bool ImportOfferLines(OffertaTestata Offerta, DataTable Voci, ref long NumeroRiga, OffertaRiga Parent, string LayoutId, string LayoutGruppo, long RifRootAccessorio, ref List<ReturnValue.IdMap> Maps)
        {
            if (Voci == null) return false;
            bool primoLivello = LayoutId == null && LayoutGruppo == null;
            List<DataRow> voci = Voci.AsEnumerable()
                .Where(v => primoLivello ? ToLong(v["idriferimentoRigaComplessa"], -1) == -1 : ToLong(v["idriferimentoRigaComplessa"], -1) == RifRootAccessorio)
                .OrderBy(v => ToLong(v["posizione_riga"], 0)).ToList();

            foreach (DataRow voce in voci)
            {
                OffertaRiga riga = new OffertaRiga
                {
                    RifIdOfferta = Offerta,
                    Parent = Parent,
                    NumeroRiga = NumeroRiga++,
                    Status = ParseStato(ToStringOrDefault(voce["stato"], null)),
                    DataCreazione = ParseDate(voce["data_riga"]),
                    Codice = ToStringOrDefault(voce["prdcle"], null),
                    Modello = ToStringOrDefault(voce["prdtyp"], null),
                    DescrizBreve = ToStringOrDefault(voce["testo_en"], null),
                    Quantita = (int?)ToNullableDouble(voce["quantity"], null),
                    ImportoUnitario = ToNullableDouble(voce["unitnetsalepri"], null)
                };
                Offerta.Righe.Add(riga);
                db.SaveChanges();

                long codice = ToLong(voce["codice"], -1);
                Maps.Add(new ReturnValue.IdMap { IQuote_Guid = riga.Id, Pq_Id = codice, Table = "TT_Voci" });
                ImportOfferLines(Offerta, Voci, ref NumeroRiga, riga, ToStringOrDefault(voce["desrccLayout"], ""), ToStringOrDefault(voce["desrccGruppo"], ""), codice, ref Maps);
            }
            return true;
        }
    }
}
