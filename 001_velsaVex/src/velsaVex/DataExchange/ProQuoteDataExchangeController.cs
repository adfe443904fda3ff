/*
 * Receives a ProQuote offer as an XML string over HTTP POST and stores it as an offer header with
 * its lines through the controller's data context. ImportProQuote loads the XML into a DataSet,
 * checks its shape, then passes the first TT_Testa row to ImportOfferta and the TT_Voci table to
 * ImportOfferLines. Both share one list of IdMap entries, passed by ref, which pairs each ProQuote
 * AA_ID with the new Id and table name, and is returned to the caller. The header is saved before
 * the line, type and cost imports run, so those steps work on an offer that is already stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Web.Http;
using System.Xml;
using Newtonsoft.Json.Linq;
using velsaVex.Models;
using System.Data;
using System.Data.Entity;
using System.Net.Http.Headers;
using System.Data.SqlClient;

namespace velsaVex.DataExchange
{
    [RoutePrefix("api/proquote")]
    public partial class ProQuoteDataExchangeController : ApiController
    {
        #region inizializzazioni
        /// <summary>
        /// One context per controller instance; because Web API builds a controller per request,
        /// every import step in a request shares it and its pending changes.
        /// </summary>
        protected DAL.IQuoteContext db = new DAL.IQuoteContext();
        #endregion

        #region ImportOfferta
        /// <summary>
        ///     Importa un'offerta ProQuote in formato XML tramite il metodo /api/proquote/ImportProQuoteXml (HTTP Post)
        /// </summary>
        [ActionName("ImportProQuoteXml")]
        public IHttpActionResult ImportProQuote([FromBody] string xmlData)
        {

            // A null body makes the StringReader constructor throw, so an empty POST never reaches
            // the shape check.
            var stringReader = new StringReader(xmlData);
            var ds = new DataSet();
            // DTD processing is prohibited and the resolver is null, so a document with a DOCTYPE
            // makes the reader throw and no external resources are fetched.
            var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            // ReadXml infers the schema, creating one table per repeating element name, which is
            // why the check below can find tables such as TT_Testa by name.
            var result = ds.ReadXml(xmlReader);

            // Maps starts as an empty list, so a rejected document still returns an empty list
            // rather than null, with Offerta null.
            var r = new ReturnValue { Maps = new List<ReturnValue.IdMap>(), Offerta = null };
            // The document must give exactly three tables, one of them TT_Testa with at least one
            // row; for example, a file with only TT_Testa and TT_Voci has two tables and is
            // rejected.
            if ((ds.Tables.Count != 3) || ((ds.Tables.IndexOf("TT_Testa") == -1) || ((ds.Tables["TT_Testa"].Rows.Count == 0))))
            {
                return CreatedAtRoute("", null, r);
            }

            // This list goes by ref through the header and line imports, and each adds its own
            // ProQuote-to-Id pairs.
            List<ReturnValue.IdMap> Maps = new List<ReturnValue.IdMap>();
            // Only the first TT_Testa row is imported; any further header rows are ignored.
            r.Offerta = ImportOfferta(ds.Tables["TT_Testa"].Rows[0], ref Maps);

            if (r.Offerta != null)
            {
                // Line numbering starts at 1 and is passed by ref so the line importer can advance
                // it as it adds rows.
                long NumeroRiga = 1;
                // TT_Voci is looked up by name, and the call passes three nulls and -1 as shown.
                bool ret = ImportOfferLines(r.Offerta, ds.Tables["TT_Voci"], ref NumeroRiga, null, null, null, -1, ref Maps);
            }

            // Maps is assigned after both imports, so it holds the header entry followed by any
            // entries the line import added.
            r.Maps = Maps;
            
            return CreatedAtRoute("", null, r);
        }

        [NonAction]
        public OffertaTestata ImportOfferta(DataRow dr, ref List<ReturnValue.IdMap> Maps)
        {
            // The customer is resolved from the ProQuote customer id and the real customer id
            // before the header is built, because the header needs both the customer and its first
            // address.
            Anagrafica Cliente = FindOrCreateAnagrafica(dr["AA_IDAnagrafica_Cliente"].ToString(), dr["RealCustomerID"].ToString());

            // Every column named here must exist in the TT_Testa row, or the DataRow indexer
            // throws; the Def fields take part 1 of their column, and the custom-field labels take
            // part 2 of the same column. EP_Arrotonda gives two values: part 0 is the rounding
            // step and part 1 the visible decimals; if the column gives neither, they fall back to
            // 0.01 and 2.
            OffertaTestata OffertaTestata = new OffertaTestata
            {
                Status = ParseStato(ToStringOrDefault(dr["AA_Versione"], null)),
                RevSequenza = ToNullableByte(dr["EP_RevisioneSN"], null),
                Codice = ToStringOrDefault(dr["EP_NumeroOfferta"], "").Trim(),
                DataCreazione = ParseDate(dr["EP_Data"]),
                DataModifica = ParseDate(dr["EP_DataModifica"]),
                Destinazione = ToStringOrDefault(dr["EP_Destinazione"], null),
                DefPorto = GetPart(dr["EP_Porto"], 1),
                DefPorto_Informazione = null,
                DefTrasporto = GetPart(dr["EP_Spedizione"], 1),
                DefTrasporto_Informazione = null,
                DefImballo = GetPart(dr["EP_Imballo"], 1),
                DefImballo_Informazione = null,
                DefPagamento = GetPart(dr["EP_CondizioniPagamento"], 1),
                DefPagamento_Informazione = null,
                DefResa = GetPart(dr["EP_Resa"], 1),
                DefResa_Informazione = null,
                DefConsegna = GetPart(dr["EP_TempiConsegna"], 1),
                DefConsegna_Informazione = null,
                DefGaranzia = GetPart(dr["EP_Garanzia"], 1),
                DefGaranzia_Informazione = null,
                DefInstallazione = GetPart(dr["EP_Installazione"], 1),
                DefInstallazione_Informazione = null,
                DefPersonalizz1 = GetPart(dr["EP_Personalizzazione1"], 1),
                DefPersonalizz1_Informazione = null,
                DefPersonalizz1_Etichetta = GetPart(dr["EP_Personalizzazione1"], 2),
                DefPersonalizz1_InfoEtichetta = null,
                DefPersonalizz2 = GetPart(dr["EP_Personalizzazione2"], 1),
                DefPersonalizz2_Informazione = null,
                DefPersonalizz2_Etichetta = GetPart(dr["EP_Personalizzazione2"], 2),
                DefPersonalizz2_InfoEtichetta = null,
                DefPersonalizz3 = GetPart(dr["EP_Personalizzazione3"], 1),
                DefPersonalizz3_Informazione = null,
                DefPersonalizz3_Etichetta = GetPart(dr["EP_Personalizzazione3"], 2),
                DefPersonalizz3_InfoEtichetta = null,
                DefPersonalizz4 = GetPart(dr["EP_Personalizzazione4"], 1),
                DefPersonalizz4_Informazione = null,
                DefPersonalizz4_Etichetta = GetPart(dr["EP_Personalizzazione4"], 2),
                DefPersonalizz4_InfoEtichetta = null,
                DefOneriBancari = GetPart(dr["EP_OneriBancari"], 1),
                DefOneriBancari_Informazione = null,
                DefSupervisione = GetPart(dr["EP_Supervisione"], 1),
                DefSupervisione_Informazione = null,
                DefRicambistica = GetPart(dr["EP_RiceambisticaConsumabili"], 1),
                DefRicambistica_Informazione = null,
                DefAlimentazione = GetPart(dr["EP_Alimentazione"], 1),
                DefAlimentazione_Informazione = null,
                Defvalidita = GetPart(dr["EP_Validita"], 1),
                Defvalidita_Informazione = null,
                DefTipoPrezzo = GetPart(dr["EP_TipoPrezzo"], 1),
                DefTipoPrezzo_Informazione = null,
                ValutaCambio = ToNullableDouble(dr["EP_ValutaCambio"], null),
                AliquotaIva = ToNullableDouble(dr["EP_IVA"], null),
                Descrizione = ToStringOrDefault(dr["EP_Descrizione"], null),
                Scontovendita1 = ToNullableDouble(dr["EP_ScontoVendita"], null),
                Scontovendita2 = ToNullableDouble(dr["EP_ScontoVendita2"], null),
                Scontovendita3 = ToNullableDouble(dr["EP_ScontoVendita3"], null),
                Maggiorazione = ToNullableDouble(dr["EP_Maggiorazione"], null),
                Importo = ToNullableDouble(dr["EP_ImportoVendita"], null),
                ScontoCassa = ToNullableDouble(dr["EP_ScontoCassa"], null),
                CadTypeOperation = ToNullableByte(dr["EP_Versione"], null),
                ArrotondaDecimali = GetPartAsNullableDouble(dr["EP_Arrotonda"], 0) ?? 0.01,
                VisibilitaDecimali = ToNullableByte(GetPartAsNullableDouble(dr["EP_Arrotonda"], 1), null) ?? 2,
                StatoOfferta = ParseStatoOfferta(dr["EP_Status"]),
                StatoOffertaDescr = ToStringOrDefault(dr["EP_StatusSpec"], null),
                StatoOffertaDescr_Informazione = null,
                ImportoCosto = ToNullableDouble(dr["EP_ImportoCosto"], null),
                DefOperatore = ToStringOrDefault(dr["EP_Operatore"], null),
                DefCommerciale = ToStringOrDefault(dr["EP_Commerciale"], null),
                DefLavoroRichiesto = ToStringOrDefault(dr["FreeField1"], null),
                DefLavoroRichiesto_Informazione = null,
                DataLimite = ParseDate(dr["EP_DataLimite"]),
                DefTipoCliente1_Informazione = null,
                DefTipoCliente2_Informazione = null,
                Annotazioni = ToStringOrDefault(dr["FreeField2"], null),
                DestCountryIsoCode = ToStringOrDefault(dr["DestCountryIsoCode"], null),
                AnaCliente = Cliente,
                ArchivedCheckout = null,
                CurrentCheckout = null,
                RifLanguage = FindLingua(ToLong(dr["EP_RifLingua"], -1)),
                Valuta = FindOrAddCurrency(dr["EP_RifValuta"].ToString()),
                Workgroup = null,
                Righe = new List<OffertaRiga>(),
                Listini = new List<ListinoOfferta>(),
                CostiAggiuntivi = new List<CostoAggiuntivo>(),
                Proprieta = null,
                PermessiUtente = null,
                VersionNumber = 0,
                AnaClienteIndirizzo = Cliente.Indirizzi[0] // Indirizzo di default
            };

           
            // The header is saved here, before the map entry and the type and cost imports that
            // follow.
            db.OfferteTestata.Add(OffertaTestata);
            int returnvalue = db.SaveChanges();
            
            // The header's entry uses table "TT_Testa"; ToLong gets -1 as its fallback when it
            // turns AA_ID into a number.
            Maps.Add(new ReturnValue.IdMap
            {
                IQuote_Guid = OffertaTestata.Id,
                Pq_Id = ToLong(dr["AA_ID"], -1),
                Table = "TT_Testa",
            });

            // EP_Tipo1 and EP_Tipo2 are handed over as strings, together with the offer that was
            // just saved.
            string GroupId = ImportOfferXml(OffertaTestata, dr["EP_Tipo1"].ToString(), dr["EP_Tipo2"].ToString());

            // Additional costs are imported using the EP_RifDefinizioni value, after the header
            // exists.
            var x = ImportAdditionalCosts(OffertaTestata, dr["EP_RifDefinizioni"].ToString());
            
            return OffertaTestata;
        }
        #endregion
    }
}
