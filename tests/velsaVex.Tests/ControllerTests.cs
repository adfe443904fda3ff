/*
 * Runs the Web API controllers against a database that TestDatabase rebuilds at the start of each
 * test. Each test either calls controller actions directly or sends HTTP requests through the
 * client that TestDatabase.Host returns. Tests seed data on one IQuoteContext and dispose it, act
 * on a new controller or host, and then check results on another new context. This way each
 * assertion reads what reached the database rather than what a change tracker still holds. Members
 * that are not public are called by name through Internal, and one nested subclass exposes an
 * inherited check of the offer controller.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web.Http.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>Web API controllers on IQuoteContext over a fresh SQLite file.</summary>
    public class ControllerTests
    {
        /// <summary>
        /// Builds a JSON request body for the hosted routes with Json.NET, UTF-8 and the
        /// application/json media type. Json(null) yields the literal body null, which the section
        /// inserts of the favourite-navigation test send.
        /// </summary>
        static StringContent Json(object value)
        {
            return new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Takes one Lingua through create, list, read, update and delete. Each phase uses a new
        /// controller and IQuoteContext, so every step sees only what the previous one saved.
        /// </summary>
        [Fact]
        public void LinguaCreateListGetUpdateDeleteThroughTheController()
        {
            TestDatabase.Fresh(true);
            Guid id;
            using (var controller = new LinguaController(new IQuoteContext()))
            {
                // Guid.Empty as the route id with no Id in the body: the controller must assign a
                // new, non-empty key and answer CreatedAtRoute on the DefaultApi route, with that
                // key as its id route value.
                var created = Assert.IsType<CreatedAtRouteNegotiatedContentResult<Lingua>>(
                    controller.PostLingua(Guid.Empty, new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040 }));
                Assert.Equal("DefaultApi", created.RouteName);
                id = created.Content.Id;
                Assert.NotEqual(Guid.Empty, id);
                Assert.Equal(id, (Guid)created.RouteValues["id"]);
            }
            using (var controller = new LinguaController(new IQuoteContext()))
            {
                // Single with a predicate fails unless exactly one listed record has the new id.
                Assert.Single(controller.GetRecords().ToList(), l => l.Id == id);
                var letta = Assert.IsType<OkNegotiatedContentResult<Lingua>>(controller.GetRecord(id)).Content;
                Assert.Equal("Italiano", letta.Descrizione);

                // The update body repeats the route id in Id. PutLingua must answer Ok with the
                // updated entity, whose description is checked before it is read back.
                var modifica = new Lingua { Id = id, Descrizione = "Italiano (IT)", DescrizioneBreve = "IT", Lcid = 1040 };
                var aggiornata = Assert.IsType<OkNegotiatedContentResult<Lingua>>(controller.PutLingua(id, modifica)).Content;
                Assert.Equal("Italiano (IT)", aggiornata.Descrizione);
            }
            // Reads on a fresh context, so the changed description is confirmed from the database
            // and not from the controller's tracked entity.
            using (var db = new IQuoteContext())
            {
                Assert.Equal("Italiano (IT)", db.Lingue.Single(l => l.Id == id).Descrizione);
            }
            using (var controller = new LinguaController(new IQuoteContext()))
            {
                // DeleteRecord must answer Ok carrying a Lingua, and the next context must then
                // find no row with that key.
                Assert.IsType<OkNegotiatedContentResult<Lingua>>(controller.DeleteRecord(id));
            }
            using (var db = new IQuoteContext())
            {
                Assert.False(db.Lingue.Any(l => l.Id == id));
            }
        }

        /// <summary>
        /// A random Guid matches no stored row, so read, delete and update must each answer
        /// NotFound. The Put body carries the same id as the route.
        /// </summary>
        [Fact]
        public void LinguaWithAWrongIdIsNotFound()
        {
            TestDatabase.Fresh(true);
            Guid missing = Guid.NewGuid();
            using (var controller = new LinguaController(new IQuoteContext()))
            {
                Assert.IsType<NotFoundResult>(controller.GetRecord(missing));
                Assert.IsType<NotFoundResult>(controller.DeleteRecord(missing));
                Assert.IsType<NotFoundResult>(controller.PutLingua(missing, new Lingua { Id = missing, Descrizione = "x" }));
            }
        }

        /// <summary>
        /// Repeats the Lingua lifecycle over HTTP, so routing and content negotiation are part of
        /// the test: 201 on post, 200 on list, read, update and delete, and 404 for unknown ids.
        /// </summary>
        [Fact]
        public void LinguaOverTheRoutes()
        {
            TestDatabase.Fresh(true);
            using (HttpClient client = TestDatabase.Host())
            {
                HttpResponseMessage post = client.PostAsync("api/Lingua/" + Guid.Empty, Json(new Lingua { Descrizione = "English", DescrizioneBreve = "EN", Lcid = 1033 })).Result;
                Assert.Equal(HttpStatusCode.Created, post.StatusCode);
                // The new key is taken from the last segment of the Location header's path. For
                // example, a path ending in api/Lingua/ followed by a Guid gives that Guid text,
                // which Guid.Parse then requires to be well formed.
                string idText = post.Headers.Location.AbsolutePath.Split('/').Last();
                Guid id = Guid.Parse(idText);

                HttpResponseMessage list = client.GetAsync("api/Lingua").Result;
                Assert.Equal(HttpStatusCode.OK, list.StatusCode);
                // Body checks here are substring matches on the serialized JSON, not deserialized
                // objects.
                Assert.Contains("English", list.Content.ReadAsStringAsync().Result);

                HttpResponseMessage get = client.GetAsync("api/Lingua/" + id).Result;
                Assert.Equal(HttpStatusCode.OK, get.StatusCode);

                HttpResponseMessage put = client.PutAsync("api/Lingua/" + id, Json(new Lingua { Id = id, Descrizione = "English (US)", DescrizioneBreve = "EN", Lcid = 1033 })).Result;
                Assert.Equal(HttpStatusCode.OK, put.StatusCode);
                Assert.Contains("English (US)", put.Content.ReadAsStringAsync().Result);

                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("api/Lingua/" + Guid.NewGuid()).Result.StatusCode);

                Assert.Equal(HttpStatusCode.OK, client.DeleteAsync("api/Lingua/" + id).Result.StatusCode);
                // After the delete, the same id must read as 404, so the row is really gone.
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("api/Lingua/" + id).Result.StatusCode);
            }
        }

        /// <summary>
        /// Stores a customer with one bank, then updates it with a body that has no Banche. The
        /// update must answer 204 NoContent, save the new name and leave the bank row linked to the
        /// customer.
        /// </summary>
        [Fact]
        public void AnagraficaPutWithoutItsBanksIsSavedAndKeepsThem()
        {
            TestDatabase.FreshWithUserMario();
            Guid id;
            using (var db = new IQuoteContext())
            {
                // The bank is saved together with the customer through the Banche collection in
                // the same SaveChanges. Tenant_Id comes from CurrentTenant of the seeding context.
                var anagrafica = new Anagrafica { Codice = "C1", Ragionesociale = "Rossi", Tenant_Id = db.CurrentTenant.Id, Banche = new List<AnagraficaBanca> { new AnagraficaBanca { Iban = "IT60X0542811101000000123456" } } };
                db.Anagrafiche.Add(anagrafica);
                db.SaveChanges();
                id = anagrafica.Id;
            }
            using (var controller = new AnagraficaController(new IQuoteContext()))
            {
                var result = Assert.IsType<StatusCodeResult>(controller.PutAnagrafica(id, new Anagrafica { Id = id, Codice = "C1", Ragionesociale = "Rossi Srl" }));
                Assert.Equal(HttpStatusCode.NoContent, result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Assert.Equal("Rossi Srl", db.Anagrafiche.Single(a => a.Id == id).Ragionesociale);
                // Single on Anagrafica_Id fails if the update removed the bank or added a second
                // one.
                Assert.Equal("IT60X0542811101000000123456", db.AnagraficheBanche.Single(b => b.Anagrafica_Id == id).Iban);
            }
        }

        /// <summary>
        /// Posts an SQL text with a {0} placeholder, plus its parameter list, to the ByLcid route.
        /// With parms holding 1040, the answer must be a JSON array with exactly one of the two
        /// seeded languages, Italiano.
        /// </summary>
        [Fact]
        public void QueryByFunctionReturnsTheRecordsTheSqlSelects()
        {
            TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                db.Lingue.Add(new Lingua { Descrizione = "English", DescrizioneBreve = "EN", Lcid = 1033 });
                db.Lingue.Add(new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040 });
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The anonymous object's property names, queryString and parms, are serialized as
                // written, so they must match the names the action binds.
                var query = new { queryString = "SELECT * FROM Lingue WHERE Lcid = {0}", parms = new object[] { 1040 } };
                HttpResponseMessage post = client.PostAsync("api/Lingua/ByLcid", Json(query)).Result;
                Assert.Equal(HttpStatusCode.OK, post.StatusCode);
                Lingua[] found = JsonConvert.DeserializeObject<Lingua[]>(post.Content.ReadAsStringAsync().Result);
                Assert.Equal("Italiano", Assert.Single(found).Descrizione);
            }
        }

        /// <summary>
        /// Posting an offer that carries only a code and a description must answer 201. The stored
        /// row is then checked for its code and for DataModifica, which the body never set, so the
        /// post path fills it in.
        /// </summary>
        [Fact]
        public void OffertaTestataPostedThroughItsControllerIsCreated()
        {
            TestDatabase.Fresh(true);
            using (HttpClient client = TestDatabase.Host())
            {
                HttpResponseMessage post = client.PostAsync("api/OffertaTestata/" + Guid.Empty, Json(new OffertaTestata { Codice = "Q-1", Descrizione = "Offerta" })).Result;
                Assert.Equal(HttpStatusCode.Created, post.StatusCode);
                Guid id = Guid.Parse(post.Headers.Location.AbsolutePath.Split('/').Last());
                using (var db = new IQuoteContext())
                {
                    OffertaTestata offerta = db.OfferteTestata.Single(o => o.Id == id);
                    Assert.Equal("Q-1", offerta.Codice);
                    Assert.NotNull(offerta.DataModifica);
                }
            }
        }

        /// <summary>
        /// The post runs with a tenant named TENANTIQUOTENAME already stored. Guid.Empty as the
        /// route id asks for creation, and exactly one configuration named Standard must exist
        /// afterwards.
        /// </summary>
        [Fact]
        public void AllacciamentoConfigurazioneNotYetStoredIsCreatedByItsPost()
        {
            TestDatabase.Fresh(true);
            using (var db = new IQuoteContext()) { db.Tenants.Add(new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME }); db.SaveChanges(); }
            using (var controller = new AllacciamentoConfigurazioneController(new IQuoteContext()))
                Assert.IsType<CreatedAtRouteNegotiatedContentResult<AllacciamentoConfigurazione>>(
                    controller.PostAllacciamentoConfigurazione(Guid.Empty, new AllacciamentoConfigurazione { Nome = "Standard" }));
            using (var db = new IQuoteContext())
                Assert.Single(db.AllacciamentoConfigurazioni.ToList(), c => c.Nome == "Standard");
        }

        /// <summary>
        /// The body links the preference to its user through a nested LoginUser object that carries
        /// only Id. The stored row's LoginUser_Id must equal that user's key.
        /// </summary>
        [Fact]
        public void LoginUserPreferenzeReportPostedForAUserIsCreated()
        {
            TestDatabase.Fresh(true);
            var user = new LoginUser { LogName = "mario" };
            using (var db = new IQuoteContext()) { db.LoginUsers.Add(user); db.SaveChanges(); }
            using (HttpClient client = TestDatabase.Host())
            {
                HttpResponseMessage post = client.PostAsync("api/LoginUserPreferenzeReport/" + user.Id, Json(new { LoginUser = new { user.Id } })).Result;
                Assert.Equal(HttpStatusCode.Created, post.StatusCode);
                Guid id = Guid.Parse(post.Headers.Location.AbsolutePath.Split('/').Last());
                using (var db = new IQuoteContext())
                    Assert.Equal(user.Id, db.LoginUserPreferenzeReport.Single(p => p.Id == id).LoginUser_Id);
            }
        }

        /// <summary>
        /// Stores a country, then posts a CountryManagement that refers to manager and country only
        /// by foreign-key ids. The Guid returned by FreshWithUserMario serves as the manager key.
        /// </summary>
        [Fact]
        public void CountryManagementPostedThroughItsControllerIsCreated()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid countryId;
            using (var db = new IQuoteContext())
            {
                var country = new Country { Descrizione = "Italia" };
                db.Countries.Add(country);
                db.SaveChanges();
                countryId = country.Id;
            }
            using (var controller = new CountryManagementController(new IQuoteContext()))
            {
                Assert.IsType<CreatedAtRouteNegotiatedContentResult<CountryManagement>>(
                    controller.PostCountryManagement(Guid.Empty, new CountryManagement { RifManager_Id = userId, RifCountry_Id = countryId }));
            }
            using (var db = new IQuoteContext())
            {
                // Reads the row through the generic Set and finds it by manager key; the stored
                // country key must be the one posted.
                Assert.Equal(countryId, db.Set<CountryManagement>().Single(c => c.RifManager_Id == userId).RifCountry_Id);
            }
        }

        /// <summary>
        /// A PUT to an id that was never stored must answer 404 over HTTP.
        /// </summary>
        [Fact]
        public void LoginUserPreferenzeReportPutForAMissingIdIsNotFound()
        {
            TestDatabase.Fresh(true);
            Guid id = Guid.NewGuid();
            using (HttpClient client = TestDatabase.Host())
                Assert.Equal(HttpStatusCode.NotFound, client.PutAsync("api/LoginUserPreferenzeReport/" + id, Json(new { Id = id })).Result.StatusCode);
        }

        /// <summary>
        /// Seeds a default language, a user and an offer coded PR1, then asks the CreaNuovaOfferta
        /// route for a new offer with prefix PR. The number after the prefix follows the stored
        /// one, so PR1 leads to PR2. The new offer must be checked out by that user, with a
        /// checkout key equal to the offer's own id.
        /// </summary>
        [Fact]
        public void CreaNuovaOffertaNumbersTheCodeAfterThePrefixAndChecksItOut()
        {
            TestDatabase.Fresh(true);
            Guid userId;
            using (var db = new IQuoteContext())
            {
                db.Lingue.Add(new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true });
                var user = new LoginUser { LogName = "mario" };
                db.LoginUsers.Add(user);
                db.OfferteTestata.Add(new OffertaTestata { Codice = "PR1", DataCreazione = DateTime.Now });
                db.SaveChanges();
                userId = user.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The route segments after the user id are sent exactly as written, including the
                // literal text null in two places.
                HttpResponseMessage get = client.GetAsync($"api/OffertaTestata/CreaNuovaOfferta/{userId}/PR/null/true/false/null").Result;
                Assert.Equal(HttpStatusCode.OK, get.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                // The Include loads the checkout, its CheckoutId and that user in one query. The
                // new offer is the only one whose code is not PR1, which Single relies on.
                OffertaTestata nuova = db.OfferteTestata.Include(o => o.CurrentCheckout.CheckoutId.Utente).Single(o => o.Codice != "PR1");
                Assert.Equal("PR2", nuova.Codice);
                Assert.Equal(userId, nuova.CurrentCheckout.CheckoutId.Utente.Id);
                Assert.Equal(nuova.Id, nuova.CurrentCheckout.Chiave);
            }
        }

        /// <summary>
        /// Needs no database: CalcolaCostiAggiuntivi works out the cost formulas from the offer's
        /// own totals. Trasporto gets 600 * 2 / 100 = 12 as cost and 1000 * 3 / 100 = 30 as sale.
        /// Montaggio has no formulas and keeps its set 80 and 120. The offer's Importo stays 1000,
        /// so the calculation does not add the costs into it.
        /// </summary>
        [Fact]
        public void AdditionalCostsWithAFormulaAreWorkedOutFromTheOfferTotals()
        {
            var offerta = new OffertaTestata { Importo = 1000, ImportoCosto = 600 };
            var trasporto = new CostoAggiuntivo { Descrizione = "Trasporto", FormulaCosto = "@Offerta.ImportoCosto * 2 / 100", FormulaVendita = "@Offerta.Importo * 3 / 100" };
            var montaggio = new CostoAggiuntivo { Descrizione = "Montaggio", Costo = 80, Vendita = 120 };
            offerta.CostiAggiuntivi = new System.Collections.Generic.List<CostoAggiuntivo> { trasporto, montaggio };

            offerta.CalcolaCostiAggiuntivi();

            Assert.Equal(12, trasporto.Costo);
            Assert.Equal(30, trasporto.Vendita);
            Assert.Equal(80, montaggio.Costo);
            Assert.Equal(120, montaggio.Vendita);
            Assert.Equal(1000, offerta.Importo);
        }

        /// <summary>
        /// Updates a navigation node over HTTP with a supplier code, a sequence number and a next
        /// node. The body sets both Next_Id and a Next stub holding only that same id. The answer
        /// must be 204 and the row must carry all three values, while a PUT for an unknown id
        /// answers 404.
        /// </summary>
        [Fact]
        public void PutNavigazioneOverTheRoutesRelinksTheNode()
        {
            TestDatabase.Fresh(true);
            var primo = new Navigazione();
            var secondo = new Navigazione();
            using (var db = new IQuoteContext())
            {
                db.Navigazioni.Add(primo);
                db.Navigazioni.Add(secondo);
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
            {
                var modifica = new Navigazione { Id = primo.Id, IdSupplier = "S-9", NumeroSequenza = 5, Next_Id = secondo.Id, Next = new Navigazione { Id = secondo.Id } };
                Assert.Equal(HttpStatusCode.NoContent, client.PutAsync("api/Navigazione/" + primo.Id, Json(modifica)).Result.StatusCode);
                Guid missing = Guid.NewGuid();
                Assert.Equal(HttpStatusCode.NotFound, client.PutAsync("api/Navigazione/" + missing, Json(new Navigazione { Id = missing })).Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Navigazione letto = db.Navigazioni.Single(n => n.Id == primo.Id);
                Assert.Equal("S-9", letto.IdSupplier);
                Assert.Equal(5, letto.NumeroSequenza);
                Assert.Equal(secondo.Id, letto.Next_Id);
            }
        }

        /// <summary>
        /// Seeds a root, a language, a user and a sales price list, then posts three inserts to the
        /// same root: sections SEZ1 and SEZ2, then a favourite named Pref1. Each insert is appended
        /// after the last node of the root, so the chain must read SEZ1, SEZ2, then the favourite,
        /// which has no next node.
        /// </summary>
        [Fact]
        public void InsertNewNavigazioneForPreferitiAddsSectionsAndFavouriteOffersInTheChainOfTheRoot()
        {
            TestDatabase.Fresh(true);
            var radice = new NavigazioneTestata();
            var lingua = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040 };
            var utente = new LoginUser { LogName = "carla" };
            var listino = new Listino { Descrizione = "L1", TipoListino = TipoListino.Vendita };
            using (var db = new IQuoteContext())
            {
                db.NavigazioniTestate.Add(radice);
                db.Lingue.Add(lingua);
                db.LoginUsers.Add(utente);
                db.Listini.Add(listino);
                db.SaveChanges();
            }
            Guid offerta;
            using (HttpClient client = TestDatabase.Host())
            {
                // The shared route prefix carries the root id, Guid.Empty and 0. Then comes the
                // code text, followed by false with two empty Guids for a section, or by true with
                // the user and language ids for the favourite.
                string route = $"api/Navigazione/InsertNewNavigazioneForPreferiti/{radice.Id}/{Guid.Empty}/0/";
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(route + $"SEZ1/false/{Guid.Empty}/{Guid.Empty}", Json(null)).Result.StatusCode);
                Assert.Equal(HttpStatusCode.OK, client.PostAsync(route + $"SEZ2/false/{Guid.Empty}/{Guid.Empty}", Json(null)).Result.StatusCode);
                // A favourite: the offer is made on the route's own context, with the price list of the body.
                string preferito = client.PostAsync(route + $"Pref1/true/{utente.Id}/{lingua.Id}", Json(new[] { new[] { listino.Id } })).Result.Content.ReadAsStringAsync().Result;
                // The favourite's answer is a JSON object whose OffertaTestata.Id holds the new
                // offer's key, which is used below to find the favourite's node.
                offerta = (Guid)JObject.Parse(preferito)["OffertaTestata"]["Id"];
            }
            using (var db = new IQuoteContext())
            {
                // Reads only the nodes of this root. The count of 3 fails if any insert created
                // extra nodes.
                var nodi = db.Navigazioni.Include(n => n.Articolo).Where(n => n.RadiceNavigazione_Id == radice.Id).ToList();
                Assert.Equal(3, nodi.Count);
                Navigazione primo = nodi.Single(n => n.Articolo?.Codice == "SEZ1");
                Navigazione secondo = nodi.Single(n => n.Articolo?.Codice == "SEZ2");
                Navigazione terzo = nodi.Single(n => n.OffertaTestata_Id == offerta);
                // Sections are stored as articles of type Sezione, coded as posted.
                Assert.Equal(TipoArticolo.Sezione, primo.Articolo.Type);
                Assert.Equal(secondo.Id, primo.Next_Id);
                Assert.Equal(terzo.Id, secondo.Next_Id);
                Assert.Null(terzo.Next_Id);
                // The favourite offer must have status Preferito, the posted name as its
                // description, and exactly one price list link, pointing to the listino sent in
                // the body's nested array.
                OffertaTestata preferita = db.OfferteTestata.Include(o => o.Listini).Single(o => o.Id == offerta);
                Assert.Equal(Stato.Preferito, preferita.Status);
                Assert.Equal("Pref1", preferita.Descrizione);
                Assert.Equal(listino.Id, Assert.Single(preferita.Listini).Listino_Id);
            }
        }

        /// <summary>
        /// Builds a chain of primo then secondo under one root. Moving secondo before primo with
        /// mode 0 must answer the text true, leave secondo pointing at primo, and leave primo last
        /// with no next node.
        /// </summary>
        [Fact]
        public void MoveRowPreferitiPutsTheItemBeforeTheReferenceAndAnswersTrue()
        {
            TestDatabase.Fresh(true);
            var radice = new NavigazioneTestata();
            // Adding primo also saves secondo and the root through its navigation properties, so
            // one Add is enough.
            var secondo = new Navigazione { RadiceNavigazione = radice };
            var primo = new Navigazione { RadiceNavigazione = radice, Next = secondo };
            using (var db = new IQuoteContext())
            {
                db.Navigazioni.Add(primo);
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
            {
                HttpResponseMessage get = client.GetAsync($"api/Navigazione/MoveRowPreferiti/{secondo.Id}/{primo.Id}/0/{radice.Id}").Result;
                Assert.Equal("true", get.Content.ReadAsStringAsync().Result);
            }
            using (var db = new IQuoteContext())
            {
                Assert.Equal(primo.Id, db.Navigazioni.Single(n => n.Id == secondo.Id).Next_Id);
                Assert.Null(db.Navigazioni.Single(n => n.Id == primo.Id).Next_Id);
            }
        }

        /// <summary>
        /// Moves a child with mode 2 onto its own parent. Being the only child, it must end with no
        /// next node, and the call must answer 200.
        /// </summary>
        [Fact]
        public void MoveRowPreferitiOfTheLastChildUnderItsOwnParentLeavesItWithoutNext()
        {
            TestDatabase.Fresh(true);
            var radice = new NavigazioneTestata();
            var padre = new Navigazione { RadiceNavigazione = radice };
            var figlio = new Navigazione { RadiceNavigazione = radice, Parent = padre };
            using (var db = new IQuoteContext())
            {
                // Adding figlio also stores padre and radice through Parent and RadiceNavigazione.
                db.Navigazioni.Add(figlio);
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
                Assert.Equal(HttpStatusCode.OK, client.GetAsync($"api/Navigazione/MoveRowPreferiti/{figlio.Id}/{padre.Id}/2/{radice.Id}").Result.StatusCode);
            using (var db = new IQuoteContext())
                Assert.Null(db.Navigazioni.Single(n => n.Id == figlio.Id).Next_Id);
        }

        /// <summary>
        /// Stores two articles in different brands, with the root tied to the first brand. The
        /// check must answer true only for a code of that brand, and false for a code of another
        /// brand, for the literal text null, and for a root id that is not stored.
        /// </summary>
        [Fact]
        public void CheckItemExistanceLooksForTheCodeInTheBrandOfTheNavigation()
        {
            TestDatabase.Fresh(true);
            var brand = new Brand { Descrizione = "B1" };
            var altro = new Brand { Descrizione = "B2" };
            var radice = new NavigazioneTestata { Brand = brand };
            using (var db = new IQuoteContext())
            {
                db.NavigazioniTestate.Add(radice);
                // Brands are saved through the articles' RifBrand and the root's Brand, not added
                // on their own.
                db.Articoli.Add(new Articolo { Codice = "ABC-1", RifBrand = brand });
                db.Articoli.Add(new Articolo { Codice = "XYZ-2", RifBrand = altro });
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
            {
                Func<string, string> esiste = codice => client.GetAsync($"api/Articolo/CheckItemExistance/{radice.Id}/{codice}").Result.Content.ReadAsStringAsync().Result;
                Assert.Equal("true", esiste("ABC-1"));
                Assert.Equal("false", esiste("XYZ-2"));
                Assert.Equal("false", esiste("null"));
                Assert.Equal("false", client.GetAsync($"api/Articolo/CheckItemExistance/{Guid.NewGuid()}/ABC-1").Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Both price lists belong to the workgroup's tenant, but only Concesso is also granted to
        /// the workgroup through WorkgroupTenantListino. The records returned for that workgroup
        /// must include the root and name Concesso but never Escluso.
        /// </summary>
        [Fact]
        public void NavigazioneTestataRecordsOfAWorkgroupCarryOnlyItsPriceLists()
        {
            TestDatabase.Fresh(true);
            var tenant = new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME };
            var workgroup = new Workgroup { Descrizione = "W1", Tenant = tenant };
            var brand = new Brand { Descrizione = "B1" };
            var concesso = new Listino { Descrizione = "Concesso", RifIdBrand = brand };
            var escluso = new Listino { Descrizione = "Escluso", RifIdBrand = brand };
            var radice = new NavigazioneTestata { Brand = brand };
            using (var db = new IQuoteContext())
            {
                db.Workgroups.Add(workgroup);
                db.Listini.Add(concesso);
                db.Listini.Add(escluso);
                db.NavigazioniTestate.Add(radice);
                var tenantConcesso = new TenantListino { Tenant = tenant, Listino = concesso };
                db.TenantsListini.Add(tenantConcesso);
                db.TenantsListini.Add(new TenantListino { Tenant = tenant, Listino = escluso });
                db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { Workgroup = workgroup, TenantListino = tenantConcesso });
                db.SaveChanges();
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The path is lowercase here; Web API route matching ignores case, so it reaches
                // the NavigazioneTestata controller.
                HttpResponseMessage get = client.GetAsync("api/navigazionetestata/GetRecords/" + workgroup.Id).Result;
                Assert.Equal(HttpStatusCode.OK, get.StatusCode);
                string body = get.Content.ReadAsStringAsync().Result;
                Assert.Contains(radice.Id.ToString(), body);
                Assert.Contains("Concesso", body);
                Assert.DoesNotContain("Escluso", body);
            }
        }

        /// <summary>Calls an internal member of a controller, as the pages of the application do.</summary>
        static T Internal<T>(object target, string name, params object[] args)
        {
            // Looks the method up by name among instance members of any visibility and invokes it.
            // GetMethod throws if the name is overloaded and returns null if no such instance
            // method exists, which makes Invoke fail. Exceptions thrown inside the member arrive
            // wrapped in TargetInvocationException. For value types such as int, the cast to T
            // must match the returned type exactly.
            return (T)target.GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>
        /// Stores three requests from the same customer for one brand: an unanswered one and a
        /// refused one addressed to manager, and an unanswered one addressed to other. For manager
        /// the counts are 1 unanswered, 1 refused and 0 accepted. For the BrandManagerApice type
        /// the unanswered count is 2 even with an unknown user id, since it counts both managers'
        /// requests.
        /// </summary>
        [Fact]
        public void BrandRequestsAreCountedForTheirManagerAndForTheCentralBrandManager()
        {
            TestDatabase.Fresh(true);
            var manager = new LoginUser { LogName = "manager", Tipo = velsaVex.Enums.TipoUser.BrandManager };
            var other = new LoginUser { LogName = "other", Tipo = velsaVex.Enums.TipoUser.BrandManager };
            var customer = new LoginUser { LogName = "customer", Tipo = velsaVex.Enums.TipoUser.Customer };
            var brand = new Brand { Descrizione = "B1" };
            using (var db = new IQuoteContext())
            {
                db.LoginUsers.Add(manager);
                db.LoginUsers.Add(other);
                db.LoginUsers.Add(customer);
                db.Brands.Add(brand);
                db.SaveChanges();
            }
            using (var controller = new RichiestaBrandController(new IQuoteContext()))
            {
                // The page hands over users and brand read elsewhere; the request links them by key.
                controller.PostRichiestaBrand(Guid.Empty, new RichiestaBrand { RifUser = customer, RifBrand = brand, RifManager = manager, Data_Richiesta = DateTime.UtcNow });
                // Only this request sets Stato, to Rifiutato. The other two leave Stato null,
                // which the checks below treat as waiting.
                controller.PostRichiestaBrand(Guid.Empty, new RichiestaBrand { RifUser = customer, RifBrand = brand, RifManager = manager, Stato = velsaVex.Enums.StatoRichiesta.Rifiutato });
                controller.PostRichiestaBrand(Guid.Empty, new RichiestaBrand { RifUser = customer, RifBrand = brand, RifManager = other });
            }
            using (var controller = new RichiestaBrandController(new IQuoteContext()))
            {
                Assert.Equal(1, Internal<int>(controller, "CountUnansweredRequests", manager.Id, manager.Tipo));
                Assert.Equal(1, Internal<int>(controller, "CountRefusedRequests", manager.Id, manager.Tipo));
                Assert.Equal(0, Internal<int>(controller, "CountAcceptedRequests", manager.Id, manager.Tipo));
                Assert.Equal(2, Internal<int>(controller, "CountUnansweredRequests", Guid.NewGuid(), velsaVex.Enums.TipoUser.BrandManagerApice));
                // With true, only the two requests whose Stato is null come back; with false, all
                // three come back.
                var waiting = Internal<System.Collections.Generic.List<RichiestaBrand>>(controller, "GetRequestsByBrandAndUser", brand.Id, customer.Id, true);
                Assert.Equal(2, waiting.Count);
                Assert.All(waiting, r => Assert.Null(r.Stato));
                Assert.Equal(3, Internal<System.Collections.Generic.List<RichiestaBrand>>(controller, "GetRequestsByBrandAndUser", brand.Id, customer.Id, false).Count);
            }
        }

        /// <summary>
        /// Stores one preference without a workgroup and one tied to a workgroup. Lookup by key
        /// finds only the first, so the key of the workgroup one yields null. The orphan list holds
        /// just the first and the workgroup list holds just the second.
        /// </summary>
        [Fact]
        public void ServerPreferenceIsFoundByItsKeyAndWorkgroupOnesAreNot()
        {
            TestDatabase.Fresh(true);
            var workgroup = new Workgroup { Descrizione = "W1" };
            using (var db = new IQuoteContext())
            {
                db.Workgroups.Add(workgroup);
                db.SaveChanges();
            }
            using (var controller = new PreferenzeUtenteController(new IQuoteContext()))
            {
                controller.PostPreferenzeUtente(Guid.Empty, new PreferenzeUtente { Chiave = "QRMCOMSRV", Valore = "server;dir" });
                // The workgroup is passed as a stub holding only the stored Id. The later lookup
                // by workgroup.Id shows the preference is linked to that stored workgroup.
                controller.PostPreferenzeUtente(Guid.Empty, new PreferenzeUtente { Chiave = "DISABLEPICTURE", Valore = "True", Workgroup = new Workgroup { Id = workgroup.Id } });
            }
            using (var controller = new PreferenzeUtenteController(new IQuoteContext()))
            {
                Assert.Equal("server;dir", Internal<PreferenzeUtente>(controller, "GetPreferenzaByChiave", "QRMCOMSRV").Valore);
                Assert.Null(Internal<PreferenzeUtente>(controller, "GetPreferenzaByChiave", "DISABLEPICTURE"));
                Assert.Single(Internal<System.Collections.Generic.List<PreferenzeUtente>>(controller, "GetOrphanPreferenze"));
                Assert.Equal("DISABLEPICTURE", Assert.Single(Internal<System.Collections.Generic.List<PreferenzeUtente>>(controller, "GetPreferenzeByWorkgroupId", workgroup.Id)).Chiave);
            }
        }

        /// <summary>
        /// Creates a quantity first, then a unit that refers to it through a stub Grandezza holding
        /// only Id. GetById must return the unit with its symbol and with Grandezza_Id set to the
        /// quantity's key.
        /// </summary>
        [Fact]
        public void UnitOfMeasureIsSavedWithItsQuantityAndFoundById()
        {
            TestDatabase.Fresh(true);
            Guid grandezzaId;
            using (var controller = new GrandezzaController(new IQuoteContext()))
            {
                grandezzaId = Assert.IsType<CreatedAtRouteNegotiatedContentResult<Grandezza>>(
                    controller.PostGrandezza(Guid.Empty, new Grandezza { Descrizione = "Lunghezza" })).Content.Id;
            }
            Guid umId;
            using (var controller = new UnitaMisuraController(new IQuoteContext()))
            {
                umId = Assert.IsType<CreatedAtRouteNegotiatedContentResult<UnitaMisura>>(controller.PostUnitaMisura(Guid.Empty,
                    new UnitaMisura { Sigla = "mm", Descrizione = "Millimetri", RapportoUnita = 0.001, Grandezza = new Grandezza { Id = grandezzaId } })).Content.Id;
            }
            using (var controller = new UnitaMisuraController(new IQuoteContext()))
            {
                var um = Internal<UnitaMisura>(controller, "GetById", umId);
                Assert.Equal("mm", um.Sigla);
                Assert.Equal(grandezzaId, um.Grandezza_Id);
            }
        }

        /// <summary>
        /// Seeds a string property with one localized description, a second article and a second
        /// language, then sends back an edited copy of the property. The update must save every
        /// edit.
        /// </summary>
        [Fact]
        public void ProprietaIstanzaArticoloPutSavesItsValuesArticleAndDescriptions()
        {
            TestDatabase.Fresh(true);
            Guid id, altro, inglese, rosso;
            using (var db = new IQuoteContext())
            {
                var italiano = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true };
                var descrizione = new ValoreLocalizzatoDescrizione { Descrizione = "rosso", Lingua = italiano };
                var proprieta = new ProprietaIstanzaArticolo { Articolo = new Articolo { Codice = "A1" }, ValueType = ValueTypes.TypeString,
                    StrValue = new ValoreLocalizzato { DescrizioneBase = "rosso", Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrizione } } };
                var articolo = db.Articoli.Add(new Articolo { Codice = "A2" });
                var lingua = db.Lingue.Add(new Lingua { Descrizione = "English", DescrizioneBreve = "EN", Lcid = 1033 });
                db.ProprietaIstanzeArticoli.Add(proprieta);
                db.SaveChanges();
                id = proprieta.Id; altro = articolo.Id; inglese = lingua.Id; rosso = descrizione.Id;
            }
            // The record as a client sends it back: the stored one with its changes.
            ProprietaIstanzaArticolo record;
            // Reads the record without tracking, serializes it with reference loops ignored and
            // deserializes it again. The controller therefore gets a detached graph, as a client
            // would send, with no link to any context.
            using (var db = new IQuoteContext())
                record = JsonConvert.DeserializeObject<ProprietaIstanzaArticolo>(JsonConvert.SerializeObject(
                    db.ProprietaIstanzeArticoli.Include(p => p.StrValue.Descrizioni).AsNoTracking().Single(p => p.Id == id),
                    new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));
            // The edits replace the article with a stub of the second article, set IntValue,
            // change the base text and the existing description, and add a new description for the
            // second language through a language stub; the new description has no Id of its own.
            record.Articolo = new Articolo { Id = altro };
            record.IntValue = 7;
            record.StrValue.DescrizioneBase = "verde";
            record.StrValue.Descrizioni.Single().Descrizione = "verde";
            record.StrValue.Descrizioni.Add(new ValoreLocalizzatoDescrizione { Descrizione = "green", Lingua = new Lingua { Id = inglese } });
            using (var controller = new ProprietaIstanzaArticoloController(new IQuoteContext()))
                Assert.Equal(HttpStatusCode.NoContent, Assert.IsType<StatusCodeResult>(controller.PutProprietaIstanzaArticolo(id, record)).StatusCode);
            using (var db = new IQuoteContext())
            {
                // The existing description must keep its key with the new text, and the one other
                // description must be the added one, linked to the second language.
                var stored = db.ProprietaIstanzeArticoli.Include(p => p.StrValue.Descrizioni).Single(p => p.Id == id);
                Assert.Equal(altro, stored.Articolo_Id);
                Assert.Equal(7, stored.IntValue);
                Assert.Equal("verde", stored.StrValue.DescrizioneBase);
                Assert.Equal("verde", stored.StrValue.Descrizioni.Single(d => d.Id == rosso).Descrizione);
                Assert.Equal(inglese, stored.StrValue.Descrizioni.Single(d => d.Id != rosso).Lingua_Id);
            }
        }

        /// <summary>
        /// Each listed controller gets a PUT for an id that was never stored and must answer 404.
        /// The controller name is the assertion message, so a failure names the route that broke.
        /// </summary>
        [Fact]
        public void PropertyRoleAndWorkgroupPutsForAMissingIdAreNotFound()
        {
            TestDatabase.Fresh(true);
            Guid id = Guid.NewGuid();
            using (HttpClient client = TestDatabase.Host())
                foreach (string controller in new[] { "Proprieta", "ProprietaAnagrafica", "ProprietaArticolo", "ProprietaRevit", "ProprietaTestataOfferta", "RigaCheckout", "Ruolo", "ScaffaleIstanza", "Workgroup" })
                    Assert.True(HttpStatusCode.NotFound == client.PutAsync("api/" + controller + "/" + id, Json(new { Id = id })).Result.StatusCode, controller);
        }

        /// <summary>
        /// ExportTenant starts a background job and returns its key. The test polls the job every
        /// 100 ms, up to 600 times (about 60 seconds), until it is Finito, then expects its result
        /// to be the key followed by .zip.
        /// </summary>
        [Fact]
        public void TenantExportArchivesTheTenantsDataInTheJobsArchive()
        {
            TestDatabase.FreshWithUserMario();
            using (var controller = new TenantController(new IQuoteContext()))
            {
                Guid thread = controller.ExportTenant("ValoreNullo");
                Assert.NotEqual(Guid.Empty, thread);
                for (int i = 0; i < 600 && !ThreadManagerController.FindThread(thread).Finito; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal(thread + ".zip", ThreadManagerController.FindThread(thread).Result);
            }
            // Single requires exactly one zip in the Backup folder under LibPath, and that archive
            // must hold at least one entry.
            string archive = System.IO.Directory.GetFiles(System.IO.Path.Combine(IQuoteContext.LibPath, "Backup"), "*.zip").Single();
            using (var zip = System.IO.Compression.ZipFile.OpenRead(archive))
                Assert.NotEmpty(zip.Entries);
        }

        /// <summary>Reaches the CRM check of OffertaTestataController.</summary>
        class OffertaTestataCrmCheck : OffertaTestataController
        {
            public OffertaTestataCrmCheck(IQuoteContext db) : base(db) { }
            /// <summary>
            /// Blocks on the task of ValidateValue so the test can assert on its bool.
            /// </summary>
            public bool Validate(Guid id) => ValidateValue(id).Result;
        }

        /// <summary>
        /// An offer id that is not stored must make the check answer false.
        /// </summary>
        [Fact]
        public void AnOfferThatIsNotFoundIsNotReportedAsMatchingTheCrm()
        {
            TestDatabase.FreshWithUserMario();
            using (var controller = new OffertaTestataCrmCheck(new IQuoteContext()))
                Assert.False(controller.Validate(Guid.NewGuid()));
        }

        /// <summary>
        /// Posts an article connection whose only property refers to a Proprieta id that is not
        /// stored. The post must answer 500 instead of 201.
        /// </summary>
        [Fact]
        public void AllacciamentoArticoloWhosePropertyIsNotSavedIsNotAnsweredCreated()
        {
            TestDatabase.FreshWithUserMario();
            using (HttpClient client = TestDatabase.Host())
            {
                HttpResponseMessage post = client.PostAsync("api/AllacciamentoArticolo/" + Guid.Empty, Json(new { Proprieta = new[] { new { Proprieta = new { Id = Guid.NewGuid() }, DblValue = 1.5 } } })).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, post.StatusCode);
            }
        }

        [Fact]
        public void ScaffaleIstanzaPutWhoseElementCannotBeSavedAnswersTheError()
        {
            TestDatabase.FreshWithUserMario();
            // Stores a shelf with one element coded S1, saved through the Elementi collection.
            var elemento = new ScaffaleIstanzaDettaglio { CodiceScaffale = "S1" };
            var scaffale = new ScaffaleIstanza { Elementi = new List<ScaffaleIstanzaDettaglio> { elemento } };
            using (var db = new IQuoteContext()) { db.ScaffaliIstanze.Add(scaffale); db.SaveChanges(); }
            using (var controller = new ScaffaleIstanzaController(new IQuoteContext()))
            {
                // The shelf code is longer than its 50-character column, so the elements' save fails.
                var modifica = new ScaffaleIstanza { Id = scaffale.Id, GraphicId = scaffale.GraphicId, Elementi = new List<ScaffaleIstanzaDettaglio> { new ScaffaleIstanzaDettaglio { Id = elemento.Id, CodiceScaffale = new string('S', 60), RifScaffaleIstanza = new ScaffaleIstanza { Id = scaffale.Id } } } };
                // The failure comes back as a negotiated 500 result carrying an int, not as a
                // thrown exception.
                var errore = Assert.IsType<NegotiatedContentResult<int>>(controller.PutScaffaleIstanza(scaffale.Id, modifica));
                Assert.Equal(HttpStatusCode.InternalServerError, errore.StatusCode);
            }
            // Reads on a fresh context: the stored element must still be coded S1, so the failed
            // update left it unchanged.
            using (var db = new IQuoteContext())
                Assert.Equal("S1", db.ScaffaliIstanzeDettagli.Single(e => e.Id == elemento.Id).CodiceScaffale);
        }
    }
}
