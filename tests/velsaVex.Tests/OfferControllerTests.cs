/*
 * Drives the offer header and row controllers over a freshly created database, partly through an
 * in-memory HTTP host with the application's routes and partly by calling controller methods
 * directly. Most tests reset the database, create an offer through the same CreaNuovaOfferta route
 * the client calls, act on it through further routes, and then read the rows back with a new
 * IQuoteContext. Rows for the row controller are built with RigaSenzaCostruttore so that
 * OffertaRiga's constructor never runs. Private controller methods are reached by reflection.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>The offer header routes that need no offer row, over a fresh SQLite file.</summary>
    public class OfferControllerTests
    {
        /// <summary>An in-memory host with the application's routes, signed in as W1|mario.</summary>
        static HttpClient Host() => TestDatabase.Host("W1|mario|x");

        /// <summary>A new offer of the user, made as the client makes it, checked out to the user.</summary>
        static Guid NuovaOfferta(HttpClient client, Guid userId)
        {
            // The route carries the user id, the code prefix "PR" and four literal segments; the
            // first new offer comes back with code "PR1". A non-OK status fails here, before the
            // JSON is parsed.
            HttpResponseMessage get = client.GetAsync($"api/OffertaTestata/CreaNuovaOfferta/{userId}/PR/null/true/false/null").Result;
            Assert.Equal(HttpStatusCode.OK, get.StatusCode);
            // Only the Id of the returned offer is read; the tests work on it through further
            // routes.
            return (Guid)JObject.Parse(get.Content.ReadAsStringAsync().Result)["Id"];
        }

        [Fact]
        public void GetOfferWithDetailsLoadsTheNewOffer()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            using (HttpClient client = Host())
            {
                Guid id = NuovaOfferta(client, userId);
                // The body sets only OfferId; every other option keeps its default.
                var opzioni = new StringContent(JsonConvert.SerializeObject(new { OfferId = id }), Encoding.UTF8, "application/json");
                HttpResponseMessage post = client.PostAsync($"api/OffertaTestata/GetOfferWithDetails/{userId}", opzioni).Result;
                Assert.Equal(HttpStatusCode.OK, post.StatusCode);
                JObject offerta = JObject.Parse(post.Content.ReadAsStringAsync().Result);
                Assert.Equal("PR1", (string)offerta["Codice"]);
                // A new offer has no rows, and the serialized offer carries them as an empty
                // array.
                Assert.Empty(offerta["Righe"]);
            }
        }

        [Fact]
        public void CheckinAsRevisionKeepsTheOldVersionChainedBehindTheOffer()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid id;
            using (HttpClient client = Host())
            {
                id = NuovaOfferta(client, userId);
                // Checking in with state Revisionato makes the revision traced by the assertions
                // below.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync($"api/OffertaTestata/Checkin/{id}/{userId}/{Stato.Revisionato}").Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                OffertaTestata offerta = db.OfferteTestata.Single(o => o.Id == id);
                // The row whose id is not the offer's is the archived version. Its
                // ArchivedCheckout and that checkout's CheckoutId are loaded eagerly for the
                // assertions.
                OffertaTestata revisione = db.OfferteTestata.Include(o => o.ArchivedCheckout.CheckoutId).Single(o => o.Id != id);
                // After the check-in the live offer is no longer checked out, and its version and
                // revision sequence have both moved from 0 to 1.
                Assert.Null(offerta.CurrentCheckout_Id);
                Assert.Equal(1, offerta.VersionNumber);
                Assert.Equal(1, offerta.RevSequenza);
                Assert.Equal("PR1", revisione.Codice);
                Assert.Equal(0, revisione.VersionNumber);
                // The archived copy keeps the code at version 0. Its checkout's Chiave points at
                // the live offer, and FindCheckedOutOffer follows that link back from the archived
                // id.
                Assert.Equal(id, revisione.ArchivedCheckout.Chiave);
                Assert.Equal(Stato.Revisionato, revisione.ArchivedCheckout.CheckoutId.Stato);
                Assert.Equal(id, new OffertaTestataController(db).FindCheckedOutOffer(revisione.Id).Id);
            }
        }

        [Fact]
        public void CheckinIsRefusedToAUserWhoHasNotGotTheOfferCheckedOut()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid altro;
            using (var db = new IQuoteContext())
            {
                // The second user belongs to no workgroup and has never checked the offer out.
                var user = db.LoginUsers.Add(new LoginUser { LogName = "luigi" });
                db.SaveChanges();
                altro = user.Id;
            }
            using (HttpClient client = Host())
            {
                Guid id = NuovaOfferta(client, userId);
                // A user without the checkout gets the JSON literal null as the body, for both
                // check-in and cancelling, instead of an error status.
                Assert.Equal("null", client.GetAsync($"api/OffertaTestata/Checkin/{id}/{altro}/{Stato.Revisionato}").Result.Content.ReadAsStringAsync().Result);
                Assert.Equal("null", client.GetAsync($"api/OffertaTestata/AnnullaCheckout/{id}/{altro}").Result.Content.ReadAsStringAsync().Result);
                // The owner can cancel the checkout. Afterwards the offer has no current checkout
                // and no checkout rows are left.
                Assert.Equal(HttpStatusCode.OK, client.GetAsync($"api/OffertaTestata/AnnullaCheckout/{id}/{userId}").Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Assert.Null(db.OfferteTestata.Single().CurrentCheckout_Id);
                Assert.Equal(0, db.RigheCheckout.Count());
            }
        }

        [Fact]
        public void DeletingARevisedOfferCancelsItsVersionsToo()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            using (HttpClient client = Host())
            {
                Guid id = NuovaOfferta(client, userId);
                // Wait discards the response; only the revision the check-in leaves behind matters
                // here.
                client.GetAsync($"api/OffertaTestata/Checkin/{id}/{userId}/{Stato.Revisionato}").Wait();
                Assert.Equal(HttpStatusCode.OK, client.DeleteAsync($"api/OffertaTestata/{id}").Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                // Deleting keeps both rows, the live offer and its archived version, and marks
                // both Cancellato.
                Assert.Equal(2, db.OfferteTestata.Count());
                Assert.All(db.OfferteTestata.ToList(), o => Assert.Equal(Stato.Cancellato, o.Status));
            }
        }

        [Fact]
        public void GetOfferteConDettagliListsTheLiveOffersOfTheUsersWorkgroups()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            using (var db = new IQuoteContext())
            {
                // This offer belongs to a workgroup the user is not in, so it must not be listed.
                db.OfferteTestata.Add(new OffertaTestata { Codice = "ALTRO", Status = Stato.Attivo, DataCreazione = DateTime.Now, Workgroup = new Workgroup { Descrizione = "W2" } });
                db.SaveChanges();
            }
            using (HttpClient client = Host())
            {
                Guid id = NuovaOfferta(client, userId);
                client.GetAsync($"api/OffertaTestata/Checkin/{id}/{userId}/{Stato.Revisionato}").Wait();
                var filtro = new StringContent(JsonConvert.SerializeObject(new OfferFilter { UserId = userId, GetAllResults = true }), Encoding.UTF8, "application/json");
                JObject risposta = JObject.Parse(client.PostAsync("api/OffertaTestata/GetOfferteConDettagli", filtro).Result.Content.ReadAsStringAsync().Result);
                // The database holds three offers: the live one, its archived revision and the
                // foreign one. Only the live offer of the user's workgroup is counted and
                // returned.
                Assert.Equal(1, (int)risposta["OutTotalResults"]);
                Assert.Equal(id, (Guid)risposta["OutOffers"][0]["Id"]);
            }
        }

        [Fact]
        public void AnOfferIdThatDoesNotExistIsAnsweredAsMissing()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid missing = Guid.NewGuid();
            using (HttpClient client = Host())
            {
                // An unknown id is answered 404 on delete. GetOfferWithDetails answers 500 with
                // the body "5855", and check-in answers null.
                Assert.Equal(HttpStatusCode.NotFound, client.DeleteAsync($"api/OffertaTestata/{missing}").Result.StatusCode);
                var opzioni = new StringContent(JsonConvert.SerializeObject(new { OfferId = missing }), Encoding.UTF8, "application/json");
                HttpResponseMessage post = client.PostAsync($"api/OffertaTestata/GetOfferWithDetails/{userId}", opzioni).Result;
                Assert.Equal(HttpStatusCode.InternalServerError, post.StatusCode);
                Assert.Equal("5855", post.Content.ReadAsStringAsync().Result);
                Assert.Equal("null", client.GetAsync($"api/OffertaTestata/Checkin/{missing}/{userId}/{Stato.Attivo}").Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// A row built without OffertaRiga's constructor, which parses a hidden GUID
        /// (StringTable 929834) and throws here.
        /// </summary>
        static OffertaRiga RigaSenzaCostruttore(params CadHandleRigaOfferta[] handles)
        {
            // GetUninitializedObject runs no constructor, so every field starts at its default.
            // Only Id and CadHandles are filled, since those are what the methods under test read.
            var riga = (OffertaRiga)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OffertaRiga));
            riga.Id = Guid.NewGuid();
            riga.CadHandles = handles.ToList();
            return riga;
        }

        [Fact]
        public void RowsMadeFromDrawingEventsTakeOnlyTheHandlesTheSourceRowHolds()
        {
            TestDatabase.Fresh(true);
            var a = new CadHandleRigaOfferta { Handle = "A" };
            OffertaRiga origine = RigaSenzaCostruttore(a, new CadHandleRigaOfferta { Handle = "B" });
            OffertaRiga prima = RigaSenzaCostruttore(), seconda = RigaSenzaCostruttore();
            // One event names handle A, which the source row holds; the other names Z, which it
            // does not.
            var eventi = new System.Collections.Generic.List<EventDetail> { new EventDetail { Ent = new EntityDetail { Handle = "A" } }, new EventDetail { Ent = new EntityDetail { Handle = "Z" } } };
            // The private method gets the new rows, the source row, the events and a quantity of
            // 1.
            using (var controller = new OffertaRigaController(new IQuoteContext()))
                typeof(OffertaRigaController).GetMethod("ApplyEventDetailsAndQuantity", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(controller, new object[] { new System.Collections.Generic.List<OffertaRiga> { prima, seconda }, origine, eventi, 1 });
            // A moves to the first new row as the same object and leaves the source, which keeps
            // B. Z reaches no row, and the second row gets nothing.
            Assert.Equal(new[] { a }, prima.CadHandles);
            Assert.Empty(seconda.CadHandles);
            Assert.Equal(new[] { "B" }, origine.CadHandles.Select(h => h.Handle));
        }

        [Fact]
        public void GetOffertaPerCatalogoLeavesOutALineThatIsNotFound()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid id;
            using (HttpClient client = Host())
                id = NuovaOfferta(client, userId);
            using (var controller = new OffertaTestataController(new IQuoteContext()))
            {
                // The only row asked for has an id not in the database. The offer still comes
                // back, with that row left out.
                OffertaTestata offerta = controller.GetOffertaPerCatalogo(new OffertaTestata { Id = id, Righe = new System.Collections.Generic.List<OffertaRiga> { RigaSenzaCostruttore() } });
                Assert.Equal(id, offerta?.Id);
                Assert.Empty(offerta.Righe);
            }
        }

        [Fact]
        public void AShelfInstanceWhoseElementsAreNotChainedKeepsThemAll()
        {
            TestDatabase.FreshWithUserMario();
            // The two elements are saved with nothing chaining one to the other; the route must
            // still return both.
            var scaffale = new ScaffaleIstanza { Elementi = new System.Collections.Generic.List<ScaffaleIstanzaDettaglio> { new ScaffaleIstanzaDettaglio { CodiceScaffale = "S1" }, new ScaffaleIstanzaDettaglio { CodiceScaffale = "S2" } } };
            using (var db = new IQuoteContext())
            {
                db.ScaffaliIstanze.Add(scaffale);
                db.SaveChanges();
            }
            using (HttpClient client = Host())
            {
                JObject letto = JObject.Parse(client.GetAsync($"api/ScaffaleIstanza/RetrieveScaffaleIstanzaById/{scaffale.Id}").Result.Content.ReadAsStringAsync().Result);
                // Order is not asserted, so the codes are sorted before comparing.
                Assert.Equal(new[] { "S1", "S2" }, letto["Elementi"].Select(e => (string)e["CodiceScaffale"]).OrderBy(c => c));
            }
        }

        [Fact]
        public void CopyingTheArticleDataAgainReplacesTheRowsConnections()
        {
            TestDatabase.Fresh(true);
            // The article has a single connection, and the row takes an inner and an outer entry
            // from it.
            var articolo = new Articolo { Codice = "F100", Type = TipoArticolo.Articolo, Allacciamenti = new System.Collections.Generic.List<AllacciamentoArticolo> { new AllacciamentoArticolo { Allacciamento = new Allacciamento { Codice = "GAS" } } } };
            using (var db = new IQuoteContext())
            {
                db.Articoli.Add(articolo);
                db.SaveChanges();
            }
            OffertaRiga riga = RigaSenzaCostruttore();
            // The row must be an Item that points at the article for the copy to have anything to
            // read.
            riga.Tipo = RowType.Item;
            riga.RifArticolo = articolo;
            using (var controller = new OffertaRigaController(new IQuoteContext()))
            {
                controller.CopyArticleDataToOfferRow(riga);
                // The second call must replace the first call's connections. Appending would give
                // four entries instead of the two asserted.
                controller.CopyArticleDataToOfferRow(riga);
            }
            Assert.Equal(new[] { "Interno", "Esterno" }, riga.Allacciamenti.Select(a => a.InternoEsterno.ToString()));
        }

        [Fact]
        public void ConnectionHandlesAreCopiedPastASourceConnectionWithoutHandles()
        {
            TestDatabase.Fresh(true);
            OffertaRiga origine = RigaSenzaCostruttore(), copia = RigaSenzaCostruttore();
            // The first source connection, the inner one, has no handles; only the outer one has
            // handle "H".
            origine.Allacciamenti = new System.Collections.Generic.List<AllacciamentoRigaOfferta> { new AllacciamentoRigaOfferta { InternoEsterno = InternoEsterno.Interno },
                new AllacciamentoRigaOfferta { InternoEsterno = InternoEsterno.Esterno, CadHandles = new System.Collections.Generic.List<CadHandleAllacciamento> { new CadHandleAllacciamento { Handle = "H" } } } };
            copia.Allacciamenti = new System.Collections.Generic.List<AllacciamentoRigaOfferta> { new AllacciamentoRigaOfferta { InternoEsterno = InternoEsterno.Interno }, new AllacciamentoRigaOfferta { InternoEsterno = InternoEsterno.Esterno } };
            using (var controller = new OffertaRigaController(new IQuoteContext()))
                controller.CopyCadHandlesAndConnections(copia, origine);
            Assert.Equal(new[] { "H" }, copia.Allacciamenti.Single(a => a.InternoEsterno == InternoEsterno.Esterno).CadHandles.Select(h => h.Handle));
        }

        [Fact]
        public void GetLastModifiedDatesAnswersEveryIdAskedFor()
        {
            Guid userId = TestDatabase.FreshWithUserMario();
            Guid missing = Guid.NewGuid();
            using (HttpClient client = Host())
            {
                Guid id = NuovaOfferta(client, userId);
                // The id asked twice and an unknown id still give an answer, an object keyed by id
                // string. The unknown id maps to null and the existing one to a date.
                var ids = new StringContent(JsonConvert.SerializeObject(new[] { id, missing, id }), Encoding.UTF8, "application/json");
                JObject date = JObject.Parse(client.PostAsync("api/OffertaTestata/GetLastModifiedDates", ids).Result.Content.ReadAsStringAsync().Result);
                Assert.Equal(JTokenType.Null, date[missing.ToString()].Type);
                Assert.NotEqual(JTokenType.Null, date[id.ToString()].Type);
            }
        }
    }
}
