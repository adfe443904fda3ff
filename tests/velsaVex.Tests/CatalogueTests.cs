/*
 * Runs the catalogue, tenant, price-list and phone-call routes end to end on a SQLite file rebuilt
 * by TestDatabase.Fresh. Each test seeds rows through IQuoteContext and disposes that context. It
 * then calls routes over the in-process host from TestDatabase.Host, or starts an import thread
 * through ThreadManagerController, and opens a new context to check what was stored. Catalogue and
 * Nodo build a brand, its navigation tree and linked nodes. Get requires a 200 answer and
 * deserializes its JSON body. RunImport polls a background thread until it reports Finito.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>Catalogue, tenant and phone routes on IQuoteContext over a fresh SQLite file.</summary>
    public class CatalogueTests
    {
        /// <summary>
        /// Blocks on the async calls with .Result. Any status other than 200 fails the test before
        /// the body is read, so callers only ever deserialize successful answers; T is the JSON
        /// shape of the route's answer, such as bool, Guid, string or a list of entities.
        /// </summary>
        static T Get<T>(HttpClient client, string url)
        {
            HttpResponseMessage response = client.GetAsync(url).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The tenant the requests run in (the default tenant name), a brand and its catalogue tree.</summary>
        static (Guid brand, Guid albero) Catalogue(IQuoteContext db, string brand)
        {
            // Only the first call on a fresh database adds the tenant named TENANTIQUOTENAME.
            // Tests that call Catalogue twice, for a supplier and a library, still have exactly
            // one tenant, which later db.Tenants.Single() calls rely on.
            if (!db.Tenants.Any())
                db.Tenants.Add(new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME });
            // The brand is never added to db.Brands directly: it reaches the context through the
            // tree's Brand navigation, and the single SaveChanges stores both. Their Ids are read
            // only after that save.
            var b = new Brand { Descrizione = brand, Label = brand, Tipo = TipoBrand.Custom };
            var albero = new NavigazioneTestata { Brand = b };
            db.NavigazioniTestate.Add(albero);
            db.SaveChanges();
            return (b.Id, albero.Id);
        }

        /// <summary>
        /// Saves each node at once so it can be passed as Next or Parent of a later node. Chains
        /// are therefore built from the tail backwards: c first, then b pointing to c, then a
        /// pointing to b. The article may be null for nodes that only test linking.
        /// </summary>
        static Navigazione Nodo(IQuoteContext db, Guid albero, Articolo articolo, Navigazione next = null, Navigazione parent = null)
        {
            var nodo = new Navigazione { RadiceNavigazione_Id = albero, Articolo = articolo, Next = next, Parent = parent };
            db.Navigazioni.Add(nodo);
            db.SaveChanges();
            return nodo;
        }

        [Fact]
        public void BrandPriceListsOfAWorkgroupAreListedWithTheirBrand()
        {
            TestDatabase.Fresh(true);
            Guid workgroup;
            using (var db = new IQuoteContext())
            {
                var (brand, albero) = Catalogue(db, "B1");
                var w = new Workgroup { Descrizione = "W1", Tenant = db.Tenants.Single() };
                var listino = new Listino { Descrizione = "L1", RifIdBrand_Id = brand, Albero_Id = albero };
                // The price list reaches the workgroup only through WorkgroupTenantListino, then
                // TenantListino, then Listino. Saving the link row stores the whole graph,
                // including the new workgroup, tenant link and list.
                db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { Workgroup = w, TenantListino = new TenantListino { Tenant = w.Tenant, Listino = listino } });
                db.SaveChanges();
                workgroup = w.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The assertion below walks from each returned row down to the list's RifIdBrand,
                // so the route's answer has to carry that whole path with the brand loaded, not
                // just foreign key ids.
                var elenco = Get<List<WorkgroupTenantListino>>(client, "api/workgrouptenantlistino/DatiBrandAssociatiEVersione/" + workgroup);
                Assert.Equal("B1", Assert.Single(elenco).TenantListino.Listino.RifIdBrand.Descrizione);
            }
        }

        [Fact(Skip = "SQLite: the article graph CopyItemOnLibrary loads (Include chains over collections) makes EF6 build APPLY joins, which the SQLite provider refuses; the route logs 2971 and answers Guid.Empty")]
        public void ArticleCopiedIntoALibraryIsReadBackByItsCode()
        {
            TestDatabase.Fresh(true);
            Guid articolo, libreria;
            using (var db = new IQuoteContext())
            {
                // Two trees of separate brands: the supplier brand owns the article, and the
                // library tree is the copy target. Catalogue adds the tenant only on the first
                // call.
                var fornitore = Catalogue(db, "Fornitore");
                libreria = Catalogue(db, "Libreria").albero;
                var a = new Articolo { Codice = "AB-1", Modello = "Forno", RifBrand_Id = fornitore.brand };
                db.Articoli.Add(a);
                db.SaveChanges();
                articolo = a.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The code is free before the copy. The later check with ab-1 expects true, so the
                // lookup ignores case.
                Assert.False(Get<bool>(client, $"api/Articolo/CheckItemExistance/{libreria}/AB-1"));
                Guid copia = Get<Guid>(client, $"api/Articolo/CopyItemOnLibrary/{articolo}/{libreria}/false/AB-1");
                Assert.NotEqual(Guid.Empty, copia);
                Assert.True(Get<bool>(client, $"api/Articolo/CheckItemExistance/{libreria}/ab-1"));
                // The code is taken in the library now, and a wrong library id copies nothing.
                Assert.Equal(Guid.Empty, Get<Guid>(client, $"api/Articolo/CopyItemOnLibrary/{articolo}/{libreria}/false/AB-1"));
                Assert.Equal(Guid.Empty, Get<Guid>(client, $"api/Articolo/CopyItemOnLibrary/{articolo}/{Guid.NewGuid()}/false/AB-2"));
            }
            using (var db = new IQuoteContext())
            {
                // Single requires the copy to have made exactly one node in the library tree,
                // whose article repeats the source's code and model.
                Navigazione nodo = db.Navigazioni.Include(n => n.Articolo).Single(n => n.RadiceNavigazione_Id == libreria);
                Assert.Equal("AB-1", nodo.Articolo.Codice);
                Assert.Equal("Forno", nodo.Articolo.Modello);
            }
        }

        [Fact]
        public void PriceListBranchGivesTheNodesUnderANodeWithTheirDescriptions()
        {
            TestDatabase.Fresh(true);
            Guid albero, sezione, lingua;
            using (var db = new IQuoteContext())
            {
                var c = Catalogue(db, "Fornitore");
                albero = c.albero;
                var it = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true };
                var forno = new Articolo { Codice = "F-1", RifBrand_Id = c.brand };
                // The description refers to the article and to a new language. Adding the article
                // stores all three with one SaveChanges, after which it.Id is known.
                forno.Descrizioni = new List<ArticoloDescrizione> { new ArticoloDescrizione { RifArticolo = forno, RifLanguage = it, DescrizBreve = "Forno" } };
                db.Articoli.Add(forno);
                db.SaveChanges();
                lingua = it.Id;
                // The section node has no parent and no next. The oven node is created as its
                // child, so the branch asked for below has the section as its root.
                Navigazione s = Nodo(db, albero, new Articolo { Codice = "S", Type = TipoArticolo.Sezione, RifBrand_Id = c.brand });
                Nodo(db, albero, forno, null, s);
                sezione = s.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // Only the section's child comes back, not the section itself, and its article
                // carries the Italian short description. Guid.Empty and false are passed as they
                // stand.
                var ramo = Get<List<Navigazione>>(client, $"api/Listino/GetRamoListino/{albero}/{sezione}/{lingua}/{Guid.Empty}/false");
                Navigazione nodo = Assert.Single(ramo);
                Assert.Equal("F-1", nodo.Articolo.Codice);
                Assert.Equal("Forno", Assert.Single(nodo.Articolo.Descrizioni).DescrizBreve);
            }
        }

        [Fact]
        public void ArticlePostedAgainWithItsStoredDescriptionUpdatesIt()
        {
            TestDatabase.Fresh(true);
            Guid brand, articolo, descrizione, lingua;
            using (var db = new IQuoteContext())
            {
                brand = Catalogue(db, "Fornitore").brand;
                var it = new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", Lcid = 1040, ValoreDefault = true };
                var forno = new Articolo { Codice = "F-1", RifBrand_Id = brand };
                forno.Descrizioni = new List<ArticoloDescrizione> { new ArticoloDescrizione { RifArticolo = forno, RifLanguage = it, DescrizBreve = "Forno" } };
                db.Articoli.Add(forno);
                db.SaveChanges();
                (articolo, descrizione, lingua) = (forno.Id, forno.Descrizioni[0].Id, it.Id);
            }
            // The record is built outside any context and reuses the stored ids of both the
            // article and its description. Related rows are named by foreign key ids only, so the
            // POST has to match them to the existing rows.
            var record = new Articolo { Id = articolo, Codice = "F-1", Modello = "Gas", RifBrand_Id = brand,
                Descrizioni = new List<ArticoloDescrizione> { new ArticoloDescrizione { Id = descrizione, RifArticolo_Id = articolo, RifLanguage_Id = lingua, DescrizBreve = "Forno a gas" } } };
            using (HttpClient client = TestDatabase.Host())
                Assert.Equal(HttpStatusCode.Created, client.PostAsync("api/Articolo/" + articolo, new StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json")).Result.StatusCode);
            using (var db = new IQuoteContext())
            {
                Assert.Equal("Gas", db.Articoli.Single(a => a.Id == articolo).Modello);
                // Single fails if the POST added a second description row, so this also checks
                // that the existing row was overwritten in place.
                Assert.Equal("Forno a gas", db.ArticoliDescrizione.Single(d => d.RifArticolo_Id == articolo).DescrizBreve);
            }
        }

        [Fact]
        public void CorrectingANavigationRelinksItsNodesIntoOneChain()
        {
            TestDatabase.Fresh(true);
            Guid albero;
            using (var db = new IQuoteContext())
            {
                albero = Catalogue(db, "Fornitore").albero;
                // Nodes without articles; the chain is a to b to c. The fourth node stands alone,
                // so before the call the tree has two heads and two tails.
                Navigazione c = Nodo(db, albero, null);
                Navigazione b = Nodo(db, albero, null, c);
                Nodo(db, albero, null, b);
                Nodo(db, albero, null); // a second tail that nothing points at
            }
            using (HttpClient client = TestDatabase.Host())
            {
                Assert.True(Get<bool>(client, $"api/Navigazione/CorreggiNavigazione/{albero}"));
            }
            using (var db = new IQuoteContext())
            {
                // After correction the four nodes form one chain: exactly one tail with no Next,
                // exactly one head that nothing points at, and three links between them.
                var nodi = db.Navigazioni.Where(n => n.RadiceNavigazione_Id == albero).ToList();
                Assert.Single(nodi, n => n.Next_Id == null);
                Assert.Single(nodi, n => !nodi.Any(p => p.Next_Id == n.Id));
                Assert.Equal(3, nodi.Count(n => n.Next_Id != null));
            }
        }

        [Fact]
        public void ResettingALibraryRemovesItsAdvancedArticleNodes()
        {
            TestDatabase.Fresh(true);
            Guid brand, albero, primo, ultimo;
            using (var db = new IQuoteContext())
            {
                var c = Catalogue(db, "Libreria");
                brand = c.brand;
                albero = c.albero;
                // The chain is P to A to U, built from U backwards.
                Navigazione u = Nodo(db, albero, new Articolo { Codice = "U", RifBrand_Id = brand });
                Navigazione avanzato = Nodo(db, albero, new Articolo { Codice = "A", RifBrand_Id = brand }, u);
                // Context is set after A was saved. The context still tracks A, so the SaveChanges
                // inside the next Nodo call, the one creating P, also stores A as Advanced.
                avanzato.Context = NavigazioneContext.Advanced;
                Navigazione p = Nodo(db, albero, new Articolo { Codice = "P", RifBrand_Id = brand }, avanzato);
                primo = p.Id;
                ultimo = u.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // An unknown brand id answers "ok", while the seeded brand answers some other
                // string. The checks that follow show its tree is reset all the same.
                Assert.Equal("ok", Get<string>(client, $"api/Brand/ResetLibreriaBrand/{Guid.NewGuid()}"));
                Assert.NotEqual("ok", Get<string>(client, $"api/Brand/ResetLibreriaBrand/{brand}"));
            }
            using (var db = new IQuoteContext())
            {
                var nodi = db.Navigazioni.Where(n => n.RadiceNavigazione_Id == albero).ToList();
                // Of the three nodes only A was Advanced. Two remain, and P's Next skips the
                // removed node and goes straight to U.
                Assert.Equal(2, nodi.Count);
                Assert.Equal(ultimo, nodi.Single(n => n.Id == primo).Next_Id);
            }
        }

        [Fact]
        public void DeletingACatalogueTreeRemovesItsNodesPriceListsAndBrand()
        {
            TestDatabase.Fresh(true);
            Guid brand, albero, listino;
            using (var db = new IQuoteContext())
            {
                var c = Catalogue(db, "Fornitore");
                brand = c.brand;
                albero = c.albero;
                Navigazione s = Nodo(db, albero, new Articolo { Codice = "S", Type = TipoArticolo.Sezione, RifBrand_Id = brand });
                Nodo(db, albero, new Articolo { Codice = "F-1", RifBrand_Id = brand }, null, s);
                var l = new Listino { Descrizione = "Listino 2024", RifIdBrand_Id = brand, Albero_Id = albero };
                db.Listini.Add(l);
                db.SaveChanges();
                listino = l.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // A fresh tree has no offers linked to it, so the delete that follows goes
                // through.
                Assert.False(Get<bool>(client, $"api/NavigazioneTestata/IsLinkedToOffer/{albero}"));
                Assert.True(Get<bool>(client, $"api/NavigazioneTestata/DeleteNavigazioneTestata/{albero}"));
                // DeleteListino on an id that matches no list answers 404 rather than an error
                // status.
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync($"api/Listino/DeleteListino/{Guid.NewGuid()}").Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Assert.False(db.Navigazioni.Any(n => n.RadiceNavigazione_Id == albero));
                // The tree's nodes are gone, but the price list row stays and is only marked
                // Cancellato.
                Assert.Equal(Stato.Cancellato, db.Listini.Single(l => l.Id == listino).Status);
            }
        }

        [Fact]
        public void DeletingATreeWithoutBrandRemovesItsNodes()
        {
            TestDatabase.Fresh(true);
            Guid albero;
            using (var db = new IQuoteContext())
            {
                // The tenant is added by hand because Catalogue would also attach a brand, and
                // this tree must have none.
                db.Tenants.Add(new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME });
                var testata = new NavigazioneTestata();
                db.NavigazioniTestate.Add(testata);
                db.SaveChanges();
                albero = testata.Id;
                Nodo(db, albero, null);
            }
            using (HttpClient client = TestDatabase.Host())
                Assert.True(Get<bool>(client, $"api/NavigazioneTestata/DeleteNavigazioneTestata/{albero}"));
            using (var db = new IQuoteContext())
                Assert.False(db.Navigazioni.Any(n => n.RadiceNavigazione_Id == albero));
        }

        [Fact]
        public void BrandStatesAreSetAndAMissingBrandIsAddedFromTheClientsBackup()
        {
            TestDatabase.Fresh(true);
            Guid noto;
            using (var db = new IQuoteContext())
            {
                noto = Catalogue(db, "Noto").brand;
            }
            var madre = new Brand { Id = Guid.NewGuid(), Descrizione = "Madre" };
            // The child names its parent only by Parent_Id. It is sent before that parent in the
            // body, yet afterwards both exist and the link resolves, so the brands the route adds
            // do not depend on body order.
            var figlio = new Brand { Id = Guid.NewGuid(), Descrizione = "Figlio", Parent_Id = madre.Id, StatoBrand = 2 };
            using (HttpClient client = TestDatabase.Host())
            {
                // The known brand is sent with only its Id and StatoBrand; only its state is
                // checked afterwards.
                var body = new StringContent(JsonConvert.SerializeObject(new[] { new Brand { Id = noto, StatoBrand = 1 }, figlio, madre }), Encoding.UTF8, "application/json");
                Assert.Equal(HttpStatusCode.OK, client.PostAsync("api/brand/UpdateBrandStato", body).Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Assert.Equal(1, db.Brands.Single(b => b.Id == noto).StatoBrand);
                Brand aggiunto = db.Brands.Include(b => b.Parent).Single(b => b.Descrizione == "Figlio");
                Assert.Equal(2, aggiunto.StatoBrand);
                Assert.Equal("Madre", aggiunto.Parent.Descrizione);
            }
        }

        [Fact]
        public void ConnectionLegendPreferencePostedIsCreatedAndListedForItsWorkgroup()
        {
            TestDatabase.Fresh(true);
            Guid workgroup;
            using (var db = new IQuoteContext())
            {
                // The tenant is created through the workgroup's navigation rather than by
                // Catalogue, since no brand is needed here.
                var w = new Workgroup { Descrizione = "Vendite", Tenant = new Tenant { Descrizione = IQuoteContext.TENANTIQUOTENAME } };
                db.Workgroups.Add(w);
                db.SaveChanges();
                workgroup = w.Id;
            }
            using (HttpClient client = TestDatabase.Host())
            {
                // The workgroup carries only its Id, and the post goes to Guid.Empty as the record
                // id. The route must attach the existing workgroup, because the list call below
                // finds the record under that workgroup.
                var record = new PreferenzeLegendaAllacciamenti { XmlParse = "<legenda/>", Workgroup = new Workgroup { Id = workgroup } };
                HttpResponseMessage post = client.PostAsync("api/PreferenzeLegendaAllacciamenti/" + Guid.Empty,
                    new StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json")).Result;
                Assert.Equal(HttpStatusCode.Created, post.StatusCode);
                var lista = Get<List<PreferenzeLegendaAllacciamenti>>(client, $"api/PreferenzeLegendaAllacciamenti/RetrievePreferenzeLegendaAllacciamentiForWorkgroupAndUser/{Guid.Empty}/{workgroup}");
                Assert.Equal("<legenda/>", Assert.Single(lista).XmlParse);
            }
        }

        [Fact]
        public void CallSummaryReportsThePhoneSystemUnreachableAndStoresNoCall()
        {
            TestDatabase.Fresh(true);
            using (HttpClient client = TestDatabase.Host())
            {
                // An empty callId answers 400. A valid one answers 200 even though the phone
                // system cannot be reached from the test host, and no SupportTicketDetails row is
                // written.
                Assert.Equal(HttpStatusCode.BadRequest, client.PostAsync("api/yeastar/callsummary?callId=&ticket=1&caller=2", null).Result.StatusCode);
                Assert.Equal(HttpStatusCode.OK, client.PostAsync("api/yeastar/callsummary?callId=42&ticket=1&caller=2", null).Result.StatusCode);
            }
            using (var db = new IQuoteContext())
            {
                Assert.False(db.SupportTicketDetails.Any());
            }
        }

        [Fact]
        public void TenantImportRunsInItsThreadAndReportsAMissingArchive()
        {
            TestDatabase.Fresh(true);
            using (HttpClient client = TestDatabase.Host())
            {
                // The route returns the thread id at once while the import runs in the background.
                // The literal archive name has no file behind it.
                Guid thread = Get<Guid>(client, "api/Tenant/ImportTenant/IQUOTE/archivio/null");
                Assert.NotEqual(Guid.Empty, thread);
                // Polls at most 600 times at 100 ms, about 60 seconds, before asserting Finito.
                // The thread ends with a null Result rather than throwing.
                for (int i = 0; i < 600 && !ThreadManagerController.FindThread(thread).Finito; i++)
                    System.Threading.Thread.Sleep(100);
                ThreadManagerController.ThreadInfo info = ThreadManagerController.FindThread(thread);
                Assert.True(info.Finito);
                Assert.Null(info.Result);
            }
        }

        [Fact]
        public void StatisticItemsAreFilteredByCurrencyBrandAndDateWithTheirCodes()
        {
            TestDatabase.Fresh(true);
            Guid euro, brand;
            using (var db = new IQuoteContext())
            {
                var valuta = new Valuta { Sigla = "EUR", Descrizione = "Euro" };
                var b = new Brand { Descrizione = "Fornitore" };
                // The brand is stored through the article's RifBrand navigation, so both Ids are
                // known after the first save.
                var articolo = new Articolo { Codice = "F-1", RifBrand = b };
                db.Valute.Add(valuta);
                db.Articoli.Add(articolo);
                db.SaveChanges();
                euro = valuta.Id;
                brand = b.Id;
                // Three items in all: the 1st and 20th of the month in EUR, and the 5th in another
                // currency. Quantity is set to the day number so the surviving row can be
                // identified.
                foreach (var giorno in new[] { 1, 20 })
                    db.StatisticItems.Add(new StatisticItem { CurrencyId = euro, BrandId = brand, ItemId = articolo.Id, RowModDate = new DateTime(2025, 3, giorno), Quantity = giorno });
                db.StatisticItems.Add(new StatisticItem { CurrencyId = Guid.NewGuid(), BrandId = brand, ItemId = articolo.Id, RowModDate = new DateTime(2025, 3, 5) });
                db.SaveChanges();
            }
            // Called directly on StatisticsBLL, without the host. The date range from the 10th to
            // the 31st drops the 1st, and the currency filter drops the 5th, leaving only the item
            // with quantity 20, whose code, brand name and currency code are filled in from the
            // related rows.
            var items = Assert.IsType<List<StatisticItem>>(new StatisticsBLL().GetStatitsticItems(Guid.Empty, euro, "IT", brand, null, new DateTime(2025, 3, 10), new DateTime(2025, 3, 31)));
            StatisticItem item = Assert.Single(items);
            Assert.Equal(20, item.Quantity);
            Assert.Equal("F-1", item.ItemCode);
            Assert.Equal("Fornitore", item.BrandName);
            Assert.Equal("EUR", item.CurrencyCode);
        }
            /// <summary>
        /// Starts a price-list import thread by its name, as its route does once it has the workgroup of the
        /// request's header (read from HttpContext, which this in-process host has not), and waits for it.
        /// </summary>
        static ThreadManagerController.ThreadInfo RunImport(object controller, ThreadManagerController.ThreadInfo.ThreadMethods method, params object[] args)
        {
            // Passes the tenant name, the method name as a string, the controller instance that
            // runs it and its arguments in order. The same 600 by 100 ms poll as above follows,
            // and the ThreadInfo is returned even if the thread never finished, so callers assert
            // on its Result.
            Guid thread = new ThreadManagerController().StartBackgroundMethod(IQuoteContext.TENANTIQUOTENAME, method.ToString(), controller, args);
            Assert.NotEqual(Guid.Empty, thread);
            for (int i = 0; i < 600 && !ThreadManagerController.FindThread(thread).Finito; i++)
                System.Threading.Thread.Sleep(100);
            return ThreadManagerController.FindThread(thread);
        }

        /// <summary>A brand with its tree, article F-1 (and F-2 priced 50 in list "Vendita" when given), workgroup W1 of the tenant, currency EUR.</summary>
        static (Guid brand, Guid workgroup) PriceListBrand(bool conListino = false)
        {
            using (var db = new IQuoteContext())
            {
                Guid brand = Catalogue(db, "Fornitore").brand;
                // Tenants.Single relies on Catalogue having added the only tenant.
                var w1 = new Workgroup { Descrizione = "W1", Tenant_Id = db.Tenants.Single().Id };
                db.Workgroups.Add(w1);
                db.Valute.Add(new Valuta { Sigla = "EUR", Descrizione = "Euro" });
                db.Articoli.Add(new Articolo { Codice = "F-1", RifBrand_Id = brand });
                // With conListino, the price, its list "Vendita" and article F-2 are all stored
                // through the PrezzoListino navigations.
                if (conListino)
                    db.PrezziListini.Add(new PrezzoListino { Prezzo = 50, Listino = new Listino { Descrizione = "Vendita", RifIdBrand_Id = brand },
                        Articolo = new Articolo { Codice = "F-2", RifBrand_Id = brand } });
                db.SaveChanges();
                return (brand, w1.Id);
            }
        }

        [Fact]
        public void IqlPriceListFileIsImportedIntoTheBrandAndGivenToTheWorkgroup()
        {
            TestDatabase.Fresh(true);
            var (brand, w1) = PriceListBrand();
            var exchange = new velsaVex.DataExchange.DataExchange(velsaVex.DataExchange.DataExchangeType.PriceList);
            // The list read from the file names its currency only by code and is typed Costo. The
            // import must keep that type and resolve EUR to the stored currency.
            var letto = new Listino { Id = Guid.NewGuid(), Descrizione = "Vendita", TipoListino = TipoListino.Costo, Valuta = new Valuta { Sigla = "EUR" } };
            exchange.Listino.Lista.Add(letto);
            // Lower-case f-1 must match the stored F-1 to keep its price of 120. X-9 matches no
            // article, and the Single on the list's prices below shows it leaves no price row.
            exchange.PrezzoListino.Lista.Add(new PrezzoListino { Listino = letto, Listino_Id = letto.Id, Articolo = new Articolo { Codice = "f-1" }, Prezzo = 120 });
            exchange.PrezzoListino.Lista.Add(new PrezzoListino { Listino = letto, Listino_Id = letto.Id, Articolo = new Articolo { Codice = "X-9" }, Prezzo = 7 });
            // The file goes into LibPath, and the thread gets only its bare name, so the import
            // resolves it against that folder.
            exchange.WriteXml(Path.Combine(IQuoteContext.LibPath, "listino.iql"));

            var metodo = ThreadManagerController.ThreadInfo.ThreadMethods.InternalImportaListinoIQL;
            var info = RunImport(new ListinoController(), metodo, brand, "listino.iql", w1);
            // Compared as object because Result is whatever the method returned, here a bool.
            Assert.Equal(true, info.Result);
            using (var db = new IQuoteContext())
            {
                Listino listino = db.Listini.Include(l => l.Valuta).Single(l => l.RifIdBrand_Id == brand);
                Assert.Equal(TipoListino.Costo, listino.TipoListino);
                Assert.Equal("EUR", listino.Valuta.Sigla);
                PrezzoListino prezzo = db.PrezziListini.Include(p => p.Articolo).Single(p => p.Listino_Id == listino.Id);
                Assert.Equal(("F-1", 120.0), (prezzo.Articolo.Codice, prezzo.Prezzo.Value));
                Assert.True(db.WorkgroupsTenantListini.Any(w => w.Workgroup.Descrizione == "W1" && w.TenantListino.Listino_Id == listino.Id));
            }
            // A file that is not there ends the thread with false and stores nothing more; the route
            // without the workgroup header starts nothing.
            Assert.Equal(false, RunImport(new ListinoController(), metodo, brand, "manca.iql", w1).Result);
            using (HttpClient client = TestDatabase.Host())
                Assert.Equal(Guid.Empty, Get<Guid>(client, $"api/Listino/ImportListinoIQL/{brand}/listino.iql"));
            using (var db = new IQuoteContext())
                Assert.Single(db.Listini);
        }

        [Fact]
        public void BrandWorkbookPriceListAddsNewPricesAndKeepsTheExistingOnes()
        {
            TestDatabase.Fresh(true);
            var (brand, w1) = PriceListBrand(true);
            string file = Path.Combine(IQuoteContext.LibPath, "listini.xlsx");
            // Builds a real workbook with two sheets, Listini and PrezziListini. The first row of
            // each is the header the import reads columns by.
            using (var doc = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var wb = doc.AddWorkbookPart();
                wb.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
                var sheets = wb.Workbook.AppendChild(new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                uint n = 1;
                foreach (var (nome, righe) in new[] {
                    ("Listini", new[] { new[] { "Descrizione", "TipoListino", "DataValidita", "Valuta", "Class" }, new[] { "Vendita", "Ufficiale", "", "EUR", "A" } }),
                    ("PrezziListini", new[] { new[] { "ListinoDescrizione", "Articolo", "Prezzo" }, new[] { "Vendita", "F-1", "80" }, new[] { "Vendita", "F-2", "90" } }) })
                {
                    var data = new DocumentFormat.OpenXml.Spreadsheet.SheetData();
                    foreach (string[] valori in righe)
                        data.Append(new DocumentFormat.OpenXml.Spreadsheet.Row(valori.Select(v => new DocumentFormat.OpenXml.Spreadsheet.Cell { DataType = DocumentFormat.OpenXml.Spreadsheet.CellValues.InlineString,
                            InlineString = new DocumentFormat.OpenXml.Spreadsheet.InlineString(new DocumentFormat.OpenXml.Spreadsheet.Text(v)) })));
                    var part = wb.AddNewPart<DocumentFormat.OpenXml.Packaging.WorksheetPart>();
                    part.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet(data);
                    // Each sheet points to its own worksheet part through the workbook's
                    // relationship id. SheetId counts up from 1.
                    sheets.Append(new DocumentFormat.OpenXml.Spreadsheet.Sheet { Id = wb.GetIdOfPart(part), SheetId = n++, Name = nome });
                }
                wb.Workbook.Save();
            }

            // Arguments are false, the brand, the file name inside LibPath and the workgroup.
            Assert.Equal(true, RunImport(new BrandController(), ThreadManagerController.ThreadInfo.ThreadMethods.InternalImportaListino, false, brand, "listini.xlsx", w1).Result);
            using (var db = new IQuoteContext())
            {
                // ToDictionary throws on a repeated code, so this also requires one price per
                // article. F-1 had none and takes 80 from the sheet, while F-2 keeps its stored 50
                // instead of the sheet's 90. The sheet's "Vendita" merges into the existing list,
                // leaving a single list.
                var prezzi = db.PrezziListini.Include(p => p.Articolo).ToDictionary(p => p.Articolo.Codice, p => p.Prezzo);
                Assert.Equal(80.0, prezzi["F-1"]);
                Assert.Equal(50.0, prezzi["F-2"]);
                Assert.Single(db.Listini);
            }
        }
    }
}
