/*
 * Tests IQuoteContext on a fresh database and OffertaTestata's computing methods. Persistence
 * tests save through one context and read through a second, so the values checked come back from
 * the database rather than from tracked objects. The computing tests never touch the database:
 * they build a header and rows in memory through RigaSenzaCostruttore and wire Parent, Next,
 * Next_Id and RifIdOfferta by hand before calling LoadChildrens, the total and discount getters,
 * OrdinaRighePerNumeroRiga or SpostaRiga.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>IQuoteContext on a fresh SQLite file and the offer header's computing methods.</summary>
    public class CoreTests
    {
        /// <summary>
        /// Goes through OffertaRiga's constructor, so only the skipped test uses it.
        /// </summary>
        static OffertaRiga Riga(RowType tipo, double importoTotale, long numero)
        {
            return new OffertaRiga { Id = Guid.NewGuid(), Tipo = tipo, ImportoTotale = importoTotale, NumeroRiga = numero, DataCreazione = DateTime.Now };
        }

        /// <summary>
        /// A row built without OffertaRiga's constructor, which parses a hidden GUID
        /// (StringTable 929834) and throws here; the header's rules under test do not use it.
        /// </summary>
        static OffertaRiga RigaSenzaCostruttore(RowType tipo, double importoTotale, long numero)
        {
            // GetUninitializedObject runs no constructor and no field initializer, so any property
            // those would set stays at its default and must be assigned here when a test needs it.
            var riga = (OffertaRiga)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(OffertaRiga));
            riga.Id = Guid.NewGuid();
            riga.Tipo = tipo;
            riga.ImportoTotale = importoTotale;
            riga.NumeroRiga = numero;
            return riga;
        }

        [Fact(Skip = "Blocked: OffertaRiga() builds its base unit id from a hidden string (StringTable 929834), whose neutral token is not a GUID, so no row can be created here.")]
        public void OfferSavedWithTwoRowsGivesItsTotalBack()
        {
            TestDatabase.Fresh(false);
            Guid id;
            using (var db = new IQuoteContext())
            {
                var offerta = new OffertaTestata { Codice = "Q1", DataCreazione = DateTime.Now, Righe = new List<OffertaRiga>() };
                offerta.Righe.Add(Riga(RowType.Item, 120.5, 1));
                offerta.Righe.Add(Riga(RowType.Item, 79.5, 2));
                db.OfferteTestata.Add(offerta);
                db.SaveChanges();
                id = offerta.Id;
            }
            using (var db = new IQuoteContext())
            {
                OffertaTestata letta = db.OfferteTestata.Include(o => o.Righe).Single(o => o.Id == id);
                Assert.Equal(2, letta.Righe.Count);
                // 120.5 + 79.5 = 200, compared to six decimal places.
                Assert.Equal(200.0, letta.GetTotaleImportoVendita(), 6);
            }
        }

        [Fact]
        public void SchemaIsAppliedOnlyToANewDatabase()
        {
            TestDatabase.Fresh(false);
            using (var db = new IQuoteContext())
            {
                db.Lingue.Add(new Lingua { Descrizione = "Italiano", DescrizioneBreve = "IT", ValoreDefault = true });
                db.SaveChanges();
            }
            // Run on a database that already holds a language row; the count of 1 afterwards shows
            // the script neither recreated nor emptied the table.
            IQuoteContext.CreateSchemaIfNew(TestDatabase.SchemaScript());
            using (var db = new IQuoteContext())
            {
                Assert.Equal(1, db.Lingue.Count());
            }
        }

        [Fact]
        public void LiveUpdateColumnsAndUpdatePermissionAreStored()
        {
            TestDatabase.Fresh(false);
            Guid userId;
            using (var db = new IQuoteContext())
            {
                var user = new LoginUser { LogName = "u1" };
                var blocca = new Permesso { Codice = "LU", DisabilitaAggiornamenti = true };
                // A permission that disables updates, granted with AccessoConsentito false, which
                // is the pair the lookup below searches for.
                db.PermessiUtenti.Add(new PermessoUtente { Permesso = blocca, Utente = user, AccessoConsentito = false });
                db.FileHashTable.Add(new FileHashTable { FileName = "a.dll", FileHash = "H", LiveUpdateRelativePath = "bin/a.dll", FileType = "CAD", FileExtension = 2 });
                db.SaveChanges();
                userId = user.Id;
            }
            using (var db = new IQuoteContext())
            {
                // The Include over Permessi.Select loads each PermessoUtente together with its
                // Permesso, so the check below can read DisabilitaAggiornamenti.
                var utente = db.LoginUsers.Include(a => a.Permessi.Select(p => p.Permesso)).Single(a => a.Id == userId);
                Assert.NotNull(utente.Permessi.Where(a => !a.AccessoConsentito).FirstOrDefault(a => a.Permesso.DisabilitaAggiornamenti));
                FileHashTable file = db.FileHashTable.Single(f => f.LiveUpdateRelativePath == "bin/a.dll");
                Assert.Equal("CAD", file.FileType);
                Assert.Equal(2, file.FileExtension);
            }
        }

        [Fact]
        public void OfferWithoutRevisionKeepsImportFieldsInTheDatabase()
        {
            TestDatabase.Fresh(false);
            Guid id;
            using (var db = new IQuoteContext())
            {
                // RevSequenza is null and the import-related fields are set so that each one is
                // checked after reading back.
                var offerta = new OffertaTestata { Codice = "PQ1", DataCreazione = DateTime.Now, RevSequenza = null, FromPQ = true, Maggiorazione = 3.5, StatoOfferta = StatoOfferta.ChiusaPositiva, DestCountryIsoCode = "IT" };
                db.OfferteTestata.Add(offerta);
                db.SaveChanges();
                id = offerta.Id;
            }
            using (var db = new IQuoteContext())
            {
                OffertaTestata letta = db.OfferteTestata.Single(o => o.Id == id);
                Assert.Null(letta.RevSequenza);
                Assert.True(letta.FromPQ);
                Assert.Equal(3.5, letta.Maggiorazione);
                Assert.Equal(StatoOfferta.ChiusaPositiva, letta.StatoOfferta);
                Assert.Equal("IT", letta.DestCountryIsoCode);
            }
        }

        [Fact]
        public void SaleTotalLeavesOutOptionalRowsAndCountsChildrenOnce()
        {
            var offerta = new OffertaTestata { Righe = new List<OffertaRiga>() };
            var articolo = RigaSenzaCostruttore(RowType.Item, 100, 1);
            var opzionale = RigaSenzaCostruttore(RowType.Item_Optional, 50, 2);
            var accessorio = RigaSenzaCostruttore(RowType.Accessory, 10, 3);
            accessorio.Parent = articolo;
            accessorio.Parent_Id = articolo.Id;
            foreach (var r in new[] { articolo, opzionale, accessorio })
            {
                r.RifIdOfferta = offerta;
                offerta.Righe.Add(r);
            }
            // Called only after every row is in Righe and the accessory's Parent is set.
            offerta.LoadChildrens();

            // The item's 100 plus its accessory's 10 gives 110; the optional row's 50 is left out,
            // and the accessory is not counted a second time through its parent.
            Assert.Equal(110.0, offerta.GetTotaleImportoVendita(), 6);
        }

        [Fact]
        public void HeaderDiscountsCascade()
        {
            var offerta = new OffertaTestata { Scontovendita1 = 10, Scontovendita2 = 5 };
            // Discounts apply one after the other: 1 − 0.90 × 0.95 = 0.145, so 14.5 percent.
            Assert.Equal(14.5, offerta.GetScontoTotale(), 6);

            offerta.Righe = new List<OffertaRiga> { RigaSenzaCostruttore(RowType.Item, 2000, 1) };
            offerta.ScontoCassa = 10;
            offerta.AliquotaIva = 22;
            // 2000 × 0.855 = 1710; taking off ScontoCassa gives 1700, so it is applied as an
            // amount of 10, and 22 percent VAT on 1700 is 374.
            Assert.Equal(1710.0, offerta.GetTotaleScontato(), 6);
            Assert.Equal(1700.0, offerta.GetTotaleSenzaIva(), 6);
            Assert.Equal(374.0, offerta.GetIva(true), 6);
        }

        [Fact]
        public void RenumberingFollowsTheNextChainAndNumbersArticlesPerZone()
        {
            var offerta = new OffertaTestata { Righe = new List<OffertaRiga>(), AutoNum = AutoNum.PerZona, AutoNumZone = AutoNum.Totale, AutoNumStartFrom = 1, AutoNumZonaStartFrom = 1 };
            var zona1 = RigaSenzaCostruttore(RowType.Area, 0, 0);
            var zona2 = RigaSenzaCostruttore(RowType.Area, 0, 0);
            // A row's Next names the row placed before it, so zona1 comes before zona2, and below
            // b.Next = a puts a before b.
            zona2.Next = zona1;
            var a = RigaSenzaCostruttore(RowType.Item, 1, 0);
            var b = RigaSenzaCostruttore(RowType.Item, 1, 0);
            var c = RigaSenzaCostruttore(RowType.Item, 1, 0);
            a.Parent = zona1; b.Parent = zona1; b.Next = a;
            c.Parent = zona2;
            // Added in scrambled order, so the expected result can only come from the Parent and
            // Next links.
            offerta.Righe.AddRange(new[] { c, b, zona2, a, zona1 });

            offerta.OrdinaRighePerNumeroRiga(null);

            Assert.Equal(new[] { zona1, a, b, zona2, c }, offerta.Righe);
            Assert.Equal(new long?[] { 1, 2, 3, 4, 5 }, offerta.Righe.Select(r => r.NumeroRiga));
            // Zones are numbered across the whole offer (Totale): zona1 "1", zona2 "2". Articles
            // restart in each zone (PerZona): a "1", b "2", c "1".
            Assert.Equal(new[] { "1", "1", "2", "2", "1" }, offerta.Righe.Select(r => r.PosizioneValore));
        }

        [Fact]
        public void MovingARowAfterAnotherKeepsTheChainWhole()
        {
            var offerta = new OffertaTestata { Righe = new List<OffertaRiga>() };
            var a = RigaSenzaCostruttore(RowType.Item, 0, 1);
            var b = RigaSenzaCostruttore(RowType.Item, 0, 2);
            var c = RigaSenzaCostruttore(RowType.Item, 0, 3);
            // Both the navigation property and its id are set, because the last assert requires
            // them to agree after the move.
            b.Next = a; b.Next_Id = a.Id;
            c.Next = b; c.Next_Id = b.Id;
            foreach (var r in new[] { a, b, c })
            {
                r.RifIdOfferta = offerta;
                offerta.Righe.Add(r);
            }

            a.SpostaRiga(c.Id, 1, false);

            // After the move, only one row has no Next and the other two point at different rows,
            // so the chain has one start and no branch.
            Assert.Single(offerta.Righe, r => r.Next == null);
            Assert.Equal(2, offerta.Righe.Where(r => r.Next != null).Select(r => r.Next).Distinct().Count());
            Assert.All(offerta.Righe, r => Assert.Equal(r.Next?.Id, r.Next_Id));
        }
    }
}
