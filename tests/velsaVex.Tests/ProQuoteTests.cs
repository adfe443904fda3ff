/*
 * Builds a ProQuote offer document and posts it to the import route of an in-memory host, then
 * reads back the saved offer header, its customer and its extra costs. A second test creates an
 * offer for mario and posts a CRM update, which must answer false and leave CrmId empty.
 * ProQuoteWebRouteTests runs the same import inside the web application's domain through
 * PageRunner and returns one summary string to compare.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The ProQuote offer import and the CRM update of an offer, over a fresh SQLite file.</summary>
    public class ProQuoteTests
    {
        /// <summary>A ProQuote offer: its TT_Testa header (every column the import reads), one TT_Voci row and a TT_Definizioni table.</summary>
        internal static string ProQuoteXml()
        {
            // Each column name becomes one element; the columns the assertions check get the
            // values set in the switch, and every other column stays empty.
            var testa = new StringBuilder();
            foreach (string colonna in ("AA_ID AA_IDAnagrafica_Cliente AA_Versione DestCountryIsoCode EP_Alimentazione EP_Arrotonda EP_Commerciale EP_CondizioniPagamento " +
                "EP_Data EP_DataLimite EP_DataModifica EP_Descrizione EP_Destinazione EP_Garanzia EP_IVA EP_Imballo EP_ImportoCosto EP_ImportoVendita EP_Installazione " +
                "EP_Maggiorazione EP_NumeroOfferta EP_OneriBancari EP_Operatore EP_Personalizzazione1 EP_Personalizzazione2 EP_Personalizzazione3 EP_Personalizzazione4 " +
                "EP_Porto EP_Resa EP_RevisioneSN EP_RiceambisticaConsumabili EP_RifDefinizioni EP_RifLingua EP_RifValuta EP_ScontoCassa EP_ScontoVendita EP_ScontoVendita2 " +
                "EP_ScontoVendita3 EP_Spedizione EP_Status EP_StatusSpec EP_Supervisione EP_TempiConsegna EP_Tipo1 EP_Tipo2 EP_TipoPrezzo EP_Validita EP_ValutaCambio " +
                "EP_Versione FreeField1 FreeField2 RealCustomerID").Split(' '))
            {
                string valore;
                switch (colonna)
                {
                    case "AA_ID": valore = "7"; break;
                    case "AA_IDAnagrafica_Cliente": valore = "501"; break;
                    case "AA_Versione": valore = "1"; break;
                    // The surrounding spaces are kept on purpose: the import must trim them, as
                    // the assertion on "PQ-7" shows.
                    case "EP_NumeroOfferta": valore = " PQ-7 "; break;
                    // This yyyyMMdd value is expected back as 15 March 2024.
                    case "EP_Data": valore = "20240315"; break;
                    // Fields written as code§text keep only the text after §, so this one is saved
                    // as "Franco"; EP_Tipo1 likewise gives "Ristorazione".
                    case "EP_Porto": valore = "2§Franco"; break;
                    // A comma-decimal rounding step and a digit count: expected back as 0.05 and
                    // 3.
                    case "EP_Arrotonda": valore = "0,05§3"; break;
                    case "EP_Status": valore = "w"; break;
                    case "EP_RifLingua": valore = "1040"; break;
                    // Lowercase on purpose; the saved currency's Sigla is expected uppercase,
                    // "EUR".
                    case "EP_RifValuta": valore = "eur"; break;
                    case "EP_Tipo1": valore = "3§Ristorazione"; break;
                    case "EP_RifDefinizioni":
                        // The costs XML is HTML-encoded so it stays text inside its element. It
                        // holds two costs, but only "Trasporto" (sale price 120.5) is expected to
                        // be saved; the zero-valued "Nessuno" is not.
                        valore = WebUtility.HtmlEncode("<costi><costo><descrizione>Trasporto</descrizione><costo>100</costo><vendita>120.5</vendita></costo>" +
                                                       "<costo><descrizione>Nessuno</descrizione><costo>0</costo><vendita>0</vendita></costo></costi>");
                        break;
                    default: valore = ""; break;
                }
                // Values are inserted unescaped, which is why EP_RifDefinizioni is encoded
                // beforehand.
                testa.Append($"<{colonna}>{valore}</{colonna}>");
            }
            // A single TT_Voci row with an empty idriferimentoRigaComplessa, that is, a row under
            // no other row.
            return $"<ProQuote><TT_Testa>{testa}</TT_Testa><TT_Voci><codice>11</codice><idriferimentoRigaComplessa /><posizione_riga>1</posizione_riga></TT_Voci>" +
                   "<TT_Definizioni><AA_ID>1</AA_ID></TT_Definizioni></ProQuote>";
        }

        [Fact]
        public void ImportProQuoteSavesTheHeaderItsCustomerAndCostsBeforeTheRows()
        {
            // Besides mario, this sets up the default language with LCID 1040, which is the one
            // the header's EP_RifLingua refers to.
            TestDatabase.FreshWithUserMario();
            using (var client = TestDatabase.Host())
            {
                // The first TT_Voci row is made as an OffertaRiga, whose constructor parses hidden
                // string 929834 as a GUID (REST.md): the import stops there, after the header.
                var xml = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(ProQuoteXml()), Encoding.UTF8, "application/json");
                // The exception type appears in the body because Host sets
                // IncludeErrorDetailPolicy to Always.
                Assert.Contains("System.FormatException", client.PostAsync("api/proquote/ImportProQuoteXml", xml).Result.Content.ReadAsStringAsync().Result);
            }
            using (var db = new IQuoteContext())
            {
                // Single() proves the import saved exactly one header even though it then failed.
                OffertaTestata offerta = db.OfferteTestata.Include(o => o.AnaCliente.Indirizzi).Include(o => o.Valuta).Include(o => o.RifLanguage)
                    .Include(o => o.CostiAggiuntivi).Single();
                Assert.Equal("PQ-7", offerta.Codice);
                Assert.Equal(Stato.TopOfferta, offerta.Status);
                Assert.Equal(new DateTime(2024, 3, 15), offerta.DataCreazione);
                Assert.Equal("Franco", offerta.DefPorto);
                Assert.Equal(0.05, offerta.ArrotondaDecimali);
                Assert.Equal((byte)3, offerta.VisibilitaDecimali);
                Assert.Equal(StatoOfferta.ChiusaPositiva, offerta.StatoOfferta);
                Assert.Equal(1040, offerta.RifLanguage.Lcid);
                Assert.Equal("EUR", offerta.Valuta.Sigla);
                Assert.Equal("501", offerta.AnaCliente.Codice);
                // The customer is created with code 501 and a single address, and the offer points
                // at that address.
                Assert.Equal(offerta.AnaClienteIndirizzo_Id, offerta.AnaCliente.Indirizzi.Single().Id);
                Assert.Equal("Ristorazione", offerta.DefTipoCliente1);
                CostoAggiuntivo costo = offerta.CostiAggiuntivi.Single();
                Assert.Equal("Trasporto", costo.Descrizione);
                Assert.Equal(120.5, costo.Vendita);
            }
        }

        [Fact]
        public void EditOpportunityNetSuiteAnswersFalseWhenTheCrmDoesNotAnswer()
        {
            // The Basic credential below names workgroup W1 and user mario, both made by
            // FreshWithUserMario.
            Guid userId = TestDatabase.FreshWithUserMario();
            using (var client = TestDatabase.Host("W1|mario|x"))
            {
                HttpResponseMessage get = client.GetAsync($"api/OffertaTestata/CreaNuovaOfferta/{userId}/PR/null/true/false/null").Result;
                // The new offer's Id is read from the JSON the creation route returns.
                Guid id = (Guid)JObject.Parse(get.Content.ReadAsStringAsync().Result)["Id"];

                // The search key travels URL-encoded with a leading and a trailing space, and the
                // request has no body.
                HttpResponseMessage post = client.PostAsync($"api/OffertaTestata?offerId={id}&searchKey=%20006A1%20", null).Result;
                Assert.Equal(HttpStatusCode.OK, post.StatusCode);
                // The route still answers 200, with the body false, and the offer keeps no CrmId.
                Assert.Equal("false", post.Content.ReadAsStringAsync().Result);
            }
            using (var db = new IQuoteContext())
                Assert.Null(db.OfferteTestata.Single().CrmId);
        }
    }

    /// <summary>The ProQuote import's answer, in the web application's domain (PageDomain), where its routes are.</summary>
    public class ProQuoteWebRouteTests : IClassFixture<PageDomain>
    {
        /// <summary>
        /// This is the runner of the shared PageDomain fixture, so every test in the class calls
        /// into the same web domain.
        /// </summary>
        readonly PageRunner web;

        public ProQuoteWebRouteTests(PageDomain domain)
        {
            web = domain.Runner;
        }

        /// <summary>
        /// Posts the offer through the routes the web application registers, in its own domain: CreatedAtRoute("")
        /// builds its link from any route there, as ASP.NET's route table does (the in-memory host knows no empty name).
        /// </summary>
        static string ImportThroughTheWebRoutes()
        {
            // The application's routes are registered on GlobalConfiguration, as the running web
            // application does, rather than on a private configuration.
            GlobalConfiguration.Configure(Global.Register);
            // Its only TT_Voci row hangs under another row, so no offer row is made and the import answers.
            string xml = ProQuoteTests.ProQuoteXml().Replace("<idriferimentoRigaComplessa />", "<idriferimentoRigaComplessa>5</idriferimentoRigaComplessa>");
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/api/proquote/ImportProQuoteXml")
            {
                Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(xml), Encoding.UTF8, "application/json")
            };
            // MS_HttpContext is the request property from which Web API reads the HttpContextBase,
            // so code that asks for the request's HttpContext finds one here.
            request.Properties["MS_HttpContext"] = new HttpContextWrapper(new HttpContext(new SimpleWorkerRequest("api/proquote/ImportProQuoteXml", "", TextWriter.Null)));
            // Sending through GlobalConfiguration.DefaultServer runs the full pipeline with the
            // routes registered above.
            HttpResponseMessage answer = new HttpMessageInvoker(GlobalConfiguration.DefaultServer).SendAsync(request, CancellationToken.None).Result;
            JObject imported = JObject.Parse(answer.Content.ReadAsStringAsync().Result);
            // The answer is reduced to one string so that it can cross back from the web domain.
            // Null-conditional reads leave a piece empty when the field is missing, for example
            // "201 /api/proquote/ImportProQuoteXml PQ-7 TT_Testa".
            return $"{(int)answer.StatusCode} {answer.Headers.Location?.AbsolutePath} {imported["Offerta"]?["Codice"]} {imported["Maps"]?[0]?["Table"]}";
        }

        [Fact]
        public void ImportProQuoteAnswersCreatedWithTheOfferAndItsMaps()
        {
            // 201 Created, with the Location path pointing back at the import route, the trimmed
            // offer code and TT_Testa as the first map's table.
            Assert.Equal("201 /api/proquote/ImportProQuoteXml PQ-7 TT_Testa", web.Call(ImportThroughTheWebRoutes));
        }
    }
}
