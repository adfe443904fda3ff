using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The price-list imports the routes ImportListinoIQL (here) and BrandController.ImportaListino
    /// start in their threads: a list read from a file is stored in the brand's Listini with its
    /// prices in PrezziListini, and given to the workgroup that asked for it.
    /// </summary>
    public partial class ListinoController : ControllerBase<Listino>
    {
        /// <summary>
        /// Thread of ImportListinoIQL: the file, under the library folder, is a price-list exchange
        /// file (.iql, the zip DataExchange.WriteXml writes for the brands' lists). Every list it
        /// holds is imported with its prices, existing prices taking the file's values. The thread
        /// ends with true, or false after a failure logged as 5781.
        /// </summary>
        internal void InternalImportaListinoIQL(Guid? ThreadId, Guid BrandId, string Filename, Guid workgroup)
        {
            try
            {
                var exchange = new DataExchange.DataExchange();
                exchange.ReadXml(Path.Combine(IQuoteContext.LibPath, Filename), false, "", ThreadId);
                foreach (Listino letto in exchange.Listino.Lista)
                {
                    // A price names its article by the article it carries, or else by its id.
                    var prezzi = exchange.PrezzoListino.Lista.Where(p => (p.Listino_Id ?? p.Listino?.Id) == letto.Id)
                        .Select(p => new KeyValuePair<string, double?>(p.Articolo?.Codice ?? db.Articoli.Where(a => a.Id == p.Articolo_Id).Select(a => a.Codice).FirstOrDefault(), p.Prezzo));
                    ImportaListinoLetto(BrandId, letto, letto.Valuta?.Sigla, prezzi, true, workgroup);
                }
                ThreadManagerController.CompleteThread(ThreadId, true);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5781, ErrorMessage = ex.Message }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
            }
        }

        /// <summary>
        /// Stores one list read from a file in the brand: an existing list of that description is
        /// found again (it keeps its type), else a new one hangs under the brand's tree. Prices go by article code
        /// within the brand (a code the brand lacks is logged and skipped); an existing list and
        /// its prices take the file's values only when aggiornaEsistenti. The list is then given to
        /// the workgroup's tenant and to the workgroup. An unknown brand throws.
        /// </summary>
        internal Listino ImportaListinoLetto(Guid brandId, Listino letto, string valuta, IEnumerable<KeyValuePair<string, double?>> prezzi, bool aggiornaEsistenti, Guid workgroupId)
        {
            Brand brand = db.Brands.FirstOrDefault(b => b.Id == brandId) ?? throw new ArgumentException(brandId.ToString());
            Listino listino = db.Listini.FirstOrDefault(l => l.RifIdBrand_Id == brand.Id && l.Descrizione == letto.Descrizione);
            bool nuovo = listino == null;
            if (nuovo)
            {
                listino = new Listino { Descrizione = letto.Descrizione, RifIdBrand_Id = brand.Id, Status = Stato.Attivo, TipoListino = letto.TipoListino,
                    Albero_Id = db.NavigazioniTestate.Where(n => n.Brand_Id == brand.Id).Select(n => (Guid?)n.Id).FirstOrDefault() };
                db.Listini.Add(listino);
            }
            if (nuovo || aggiornaEsistenti)
            {
                listino.DataValidita = letto.DataValidita;
                listino.Class = letto.Class;
                listino.Valuta_Id = db.Valute.Where(v => v.Sigla == valuta).Select(v => (Guid?)v.Id).FirstOrDefault() ?? listino.Valuta_Id;
                listino.Dataupdate = DateTime.UtcNow;
            }

            List<Articolo> articoli = db.Articoli.Where(a => a.RifBrand_Id == brand.Id && a.Codice != null).ToList();
            List<PrezzoListino> esistenti = nuovo ? new List<PrezzoListino>() : db.PrezziListini.Where(p => p.Listino_Id == listino.Id).ToList();
            foreach (var riga in prezzi)
            {
                Articolo articolo = articoli.FirstOrDefault(a => a.Codice.Equals(riga.Key?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (articolo == null)
                {
                    new DataExchangeWriteLog() { ErrorID = 5781, ProcessName = listino.Descrizione, ErrorMessage = riga.Key }.WriteLogEntry();
                    continue;
                }
                PrezzoListino prezzo = esistenti.FirstOrDefault(p => p.Articolo_Id == articolo.Id);
                if (prezzo == null)
                {
                    prezzo = new PrezzoListino { Listino = listino, Articolo_Id = articolo.Id, Prezzo = riga.Value, Status = Stato.Attivo };
                    db.PrezziListini.Add(prezzo);
                    esistenti.Add(prezzo);
                }
                else if (aggiornaEsistenti)
                {
                    prezzo.Prezzo = riga.Value;
                    prezzo.Status = Stato.Attivo;
                }
            }

            Workgroup workgroup = db.Workgroups.FirstOrDefault(w => w.Id == workgroupId);
            if (workgroup != null)
            {
                TenantListino tenantListino = nuovo ? null : db.TenantsListini.FirstOrDefault(t => t.Tenant_Id == workgroup.Tenant_Id && t.Listino_Id == listino.Id);
                if (tenantListino == null)
                    db.TenantsListini.Add(tenantListino = new TenantListino { Listino = listino, Tenant_Id = workgroup.Tenant_Id });
                if (nuovo || !db.WorkgroupsTenantListini.Any(w => w.Workgroup_Id == workgroup.Id && w.TenantListino.Listino_Id == listino.Id))
                    db.WorkgroupsTenantListini.Add(new WorkgroupTenantListino { TenantListino = tenantListino, Workgroup_Id = workgroup.Id });
            }
            db.SaveChanges();
            return listino;
        }
    }
}
