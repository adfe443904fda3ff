using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange.Jalrotro
{
    /// <summary>
    /// The steps ExportBrandFiles (DataExchangeBaseController.ExportBrandFiles) runs on the brand's LP_2_ csv
    /// (one row per article: COD_ARTICOLO, DESCA1, LARGHEZZA, ALTEZZA, LUNGHEZZA, with the
    /// SECTION/GENDER tree ImportJalrotroData reads) and on its LP_1_ price lists (code in the
    /// first column, price in the third, as SyncPrices reads them). Rows go into CurrentExchange
    /// for the brand of the exchange.
    /// </summary>
    public partial class JalrotroDataExchangeController
    {
        private void LogStep(Guid? processId, string process, int errorId, int? row, string message)
        {
            if (processId != null)
                new DataExchangeWriteLog(processId, null, true) { ProcessName = process, ErrorID = errorId, RowNumber = row, ErrorMessage = message }.WriteLogEntry();
            new DataExchangeWriteLog { ProcessName = process, ErrorID = errorId, RowNumber = row, ErrorMessage = message }.WriteLogEntry();
        }

        private Dictionary<string, Articolo> BrandArticles(Guid brandId, IQuoteContext db) =>
            db.Articoli.Where(a => a.RifBrand_Id == brandId && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList()
                .GroupBy(a => a.Codice.ToUpper()).ToDictionary(g => g.Key, g => g.First());

        /// <summary>The server setting under the key (a preference with no user and no workgroup); false, logged, when it is missing.</summary>
        internal bool GetConfiguration(string chiave, IQuoteContext db, Guid? processId)
        {
            if (db.PreferenzeUtenti.Any(p => p.Utente_Id == null && p.Workgroup_Id == null && p.Chiave == chiave))
                return true;
            LogStep(processId, "Jalrotro GetConfiguration", 5502, null, chiave);
            return false;
        }

        /// <summary>
        /// The brand's articles from the csv rows; the stored articles the csv no longer lists are
        /// deleted. Returns 0, 1 when rows failed (each logged), 2 without a brand.
        /// </summary>
        internal int ImportArticles(DataTable righe, IQuoteContext db, Guid? processId)
        {
            Brand brand = CurrentExchange.Brand;
            if (brand == null)
                return 2;
            var stored = BrandArticles(brand.Id, db);
            var codici = new HashSet<string>();
            int errori = 0, riga = 1;
            foreach (DataRow dr in righe.Rows)
            {
                riga++;
                try
                {
                    string codice = dr.Field<string>(Constants.CODARTICOLO)?.TrimEnd(' ').ToUpper();
                    if (string.IsNullOrEmpty(codice))
                        throw new Exception(Constants.CODARTICOLO + " ?");
                    codici.Add(codice);
                    if (!stored.TryGetValue(codice, out Articolo art))
                        art = new Articolo { Id = Guid.NewGuid(), Codice = codice, RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo };
                    art.Modello = dr.Field<string>("DESCA1");
                    art.Larghezza = ParseDouble(dr.Field<string>("LARGHEZZA"));
                    art.Altezza = ParseDouble(dr.Field<string>("ALTEZZA"));
                    art.Profondita = ParseDouble(dr.Field<string>("LUNGHEZZA"));
                    art.Status = Stato.Attivo;
                    art.Dataupdate = DateTime.UtcNow;
                    art.LastUpdateVersion = brand.LastUpdateVersion;
                    CachedData.Articolo.Lista.Add(art);
                }
                catch (Exception ex)
                {
                    errori++;
                    LogStep(processId, "Jalrotro ImportArticles", 5503, riga, ex.Message);
                }
            }
            foreach (var art in stored.Where(s => !codici.Contains(s.Key) && s.Value.Status != Stato.Cancellato).Select(s => s.Value))
            {
                art.Status = Stato.Cancellato;
                art.LastUpdateVersion = brand.LastUpdateVersion;
                CachedData.Articolo.Lista.Add(art);
            }
            return errori == 0 ? 0 : 1;
        }

        /// <summary>
        /// The connection properties of each article from its row (BuildLinkedPropertyInstances,
        /// SyncArticlePropertyInstances) for every connection the article has. Returns the number of
        /// connections whose properties changed.
        /// </summary>
        internal int ImportRows(DataTable righe, IQuoteContext db, Guid? processId)
        {
            if (CachedData.Brand == null)
                return 0;
            if (CachedData.Allacciamento.Lista.Count == 0)
            {
                CachedData.Allacciamento.Lista.AddRange(db.Allacciamenti.AsNoTracking());
                CachedData.ProprietaTipoAllacciamento.Lista.AddRange(db.ProprietaTipiAllacciamenti.Include(p => p.TipoAllacciamento).Include(p => p.Proprieta).AsNoTracking());
                CachedData.Proprieta.Lista.AddRange(db.Proprieta.AsNoTracking());
            }
            var articoli = BrandArticles(CachedData.Brand.Id, db);
            int modificati = 0, riga = 1;
            foreach (DataRow dr in righe.Rows)
            {
                riga++;
                try
                {
                    if (!articoli.TryGetValue(dr.Field<string>(Constants.CODARTICOLO)?.TrimEnd(' ').ToUpper() ?? "", out Articolo art))
                        continue;
                    foreach (var aa in db.AllacciamentoArticolo.Include(a => a.Allacciamento).Include(a => a.Proprieta).AsNoTracking().Where(a => a.Articolo_Id == art.Id).ToList())
                    {
                        aa.Proprieta = aa.Proprieta ?? new List<ProprietaIstanzaAllacciamentoArticolo>();
                        if (SyncArticlePropertyInstances(aa, BuildLinkedPropertyInstances(dr, aa.Allacciamento?.Codice)))
                            modificati++;
                    }
                }
                catch (Exception ex)
                {
                    LogStep(processId, "Jalrotro ImportRows", 5504, riga, ex.Message);
                }
            }
            return modificati;
        }

        /// <summary>
        /// The brand's navigation for the navigation file: the tree the article file stored
        /// (ImportJalrotroData), stamped with the brand's version. 2 when the brand has none.
        /// </summary>
        internal int GetFinalSeries(DataTable righe, Brand brand, IQuoteContext db, Guid? processId)
        {
            var radice = db.NavigazioniTestate.AsNoTracking().FirstOrDefault(n => n.Brand_Id == brand.Id);
            if (radice == null)
            {
                LogStep(processId, "Jalrotro GetFinalSeries", 5505, null, brand.Descrizione);
                return 2;
            }
            radice.LastUpdateVersion = brand.LastUpdateVersion;
            CachedData.NavigazioneTestata.Lista.Add(radice);
            foreach (var nav in db.Navigazioni.AsNoTracking().Where(n => n.RadiceNavigazione_Id == radice.Id).ToList())
                CachedData.Navigazione.Lista.Add(nav);
            return 0;
        }

        /// <summary>
        /// One price list of the LP_1_ file (its table name), or its zero price list: the prices of
        /// the brand's articles (SyncPrices) written to the brand's exchange folder; the file is
        /// added to files for the caller to load.
        /// </summary>
        private void ImportPriceList(DataTable dt, ref List<string> files, Guid? processId, ref int errori, IQuoteContext db, string nome, bool zero)
        {
            Brand brand = CurrentExchange.Brand;
            string descrizione = zero ? nome + " Zero" : nome;
            Listino listino = db.Listini.AsNoTracking().FirstOrDefault(l => l.Descrizione == descrizione && l.RifIdBrand_Id == brand.Id)
                ?? new Listino { Id = Guid.NewGuid(), Descrizione = descrizione, RifIdBrand_Id = brand.Id, Status = Stato.Attivo };
            listino.Dataupdate = DateTime.UtcNow;
            listino.LastUpdateVersion = brand.LastUpdateVersion;
            CurrentExchange.Listino.Lista.Add(listino);
            DataExchange exchange = CurrentExchange;
            bool integri = true;
            if (!SyncPrices(dt.Select(), listino, ref exchange, BrandArticles(brand.Id, db), ref integri, processId, db, zero))
            {
                errori++;
                return;
            }
            try
            {
                string path = Path.Combine(IQuoteContext.LibPath, "DataExchange", brand.LibraryFolder ?? brand.Descrizione,
                    string.Format("{0}_{1}_{2}.xml", descrizione, brand.LastUpdateVersion.GetValueOrDefault() - 1, brand.LastUpdateVersion.GetValueOrDefault()));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                exchange.WriteXml(path, false, "", "", listino.Descrizione);
                files.Add(path);
            }
            catch (Exception ex)
            {
                errori++;
                LogStep(processId, "Jalrotro ImportPriceList " + descrizione, 5506, null, ex.Message);
            }
        }

        /// <summary>The log of the import's price changes: per price list of the brand, the prices stamped with the brand's version.</summary>
        internal void WriteArticlePriceChangesLog(DataTable righe, Brand brand, Guid? processId, IQuoteContext db)
        {
            foreach (var listino in db.Listini.AsNoTracking().Where(l => l.RifIdBrand_Id == brand.Id).ToList())
            {
                int cambiati = db.PrezziListini.Count(p => p.Listino_Id == listino.Id && p.LastUpdateVersion == brand.LastUpdateVersion);
                LogStep(processId, "Jalrotro " + listino.Descrizione, 5507, cambiati, brand.LastUpdateVersion.ToString());
            }
        }
    }
}
