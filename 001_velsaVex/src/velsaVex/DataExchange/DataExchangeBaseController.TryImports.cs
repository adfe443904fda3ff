/*
 * Gathers records from the IQuoteContext into the lists held by CurrentExchange: a brand and its
 * chain of parent brands, the shelves for a brand, every language, and the connection types with
 * their descriptions and Revit properties. Each method wraps its work in a try/catch and returns
 * false on any exception, including the ones it throws itself for missing records. Most lists are
 * appended to, so a repeated call adds the same entities again. The shelf and Revit property lists
 * are replaced instead.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Finds the brand whose Descrizione matches, then climbs its Parent links. Each brand on
        /// the way is stamped and added to CurrentExchange.Brands.Lista.
        /// </summary>
        private bool TryImportBrand(string descrizione, IQuoteContext db, int LastUpdateVersion)
        {
            try
            {
                // Both sides are upper-cased, so the match ignores case. If several brands match,
                // the first one is taken.
                var ParentIdBrand = db.Brands.Include(b => b.Parent).Where(p => p.Descrizione.ToUpper().Equals(descrizione.ToUpper())).FirstOrDefault();
                if (ParentIdBrand == null)
                {
                    throw new Exception(
                        $"ATTENZIONE!!! Non è presente un Brand con \"Descrizione\" pari a : {descrizione}"); ;
                }
                else
                {
                    // This comparison is case-sensitive. A stored "Acme" found through "ACME" is
                    // kept, but its version is not raised.
                    if (ParentIdBrand.Descrizione.Equals(descrizione))
                    {
                       
                        // The version only moves upward. With a stored 3 and an incoming 5 it
                        // becomes 5, and a stored 7 stays 7.
                        if (Convert.ToInt32(ParentIdBrand.LastUpdateVersion) < LastUpdateVersion)
                        {
                            ParentIdBrand.LastUpdateVersion = LastUpdateVersion;

                        }
                    }
                }
                // Holds the matched starting brand, not the top of the chain.
                CurrentExchange.Brand = ParentIdBrand;

                // Runs once for the matched brand and once for each ancestor. It stops at the
                // first brand with no Parent.
                do
                {
                    if (ParentIdBrand.Descrizione.Equals(descrizione))
                    {

                        if (Convert.ToInt32(ParentIdBrand.LastUpdateVersion) < LastUpdateVersion)
                        {
                            ParentIdBrand.LastUpdateVersion = LastUpdateVersion;

                        }
                    }

                    // DateTime.Today keeps the date with a midnight time.
                    ParentIdBrand.Dataupdate = DateTime.Today;
                    CurrentExchange.Brands.Lista.Add(ParentIdBrand);

                    if (ParentIdBrand.Parent != null)
                    {
                        // The parent is fetched again with Include so its own Parent is loaded for
                        // the next pass.
                        ParentIdBrand = db.Brands.Include(b => b.Parent)
                            .Where(p => p.Id.Equals(ParentIdBrand.Parent.Id)).FirstOrDefault();

                        if (ParentIdBrand == null)
                        {
                            throw new Exception(
                                $"ATTENZIONE!!! Non è presente un Brand con Id : {ParentIdBrand.Parent.Id}");
                        }


                    }
                    else
                    {
                        ParentIdBrand = null;
                    }
                } while (ParentIdBrand != null);

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        internal bool TryImportScaffale(Guid BrandId, IQuoteContext db)
        {
            
            try
            {
                // The list is replaced by the shelves of BrandId, with their referenced articles
                // and brand eager-loaded. No match gives an empty list and true.
                CurrentExchange.Scaffale.Lista = db.Scaffali.Include(s=>s.RifArticoloCrociera).Include(s=>s.RifArticoloFianco).Include(s=>s.RifArticoloGiunzione).Include(s=>s.RifArticoloMensolaBombata).Include(s=>s.RifArticoloMensolaLiscia).Include(s=>s.RifBrand)
                    .Where(s => s.RifBrand.Id == BrandId).ToList();

            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        internal bool TryImportLanguages(IQuoteContext db)
        {
           
            try
            {
                // Entries are added after whatever the list already holds.
                foreach (var language in db.Lingue.ToList())
                {
                    CurrentExchange.Lingua.Lista.Add(language);
                }
                
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each connection type is added before its descriptions and properties are imported. A
        /// false from either import becomes an exception, so the method returns false, but the
        /// entries added before it stay in the lists.
        /// </summary>
        internal bool TryImportConnectionTypes(IQuoteContext db)
        {

            try
            {
                foreach (var TipoAllacciamento in db.TipiAllacciamenti.ToList())
                {
                    CurrentExchange.TipoAllacciamento.Lista.Add(TipoAllacciamento);
                    if (!TryImportConnectionTypeDescriptions(TipoAllacciamento.Id, db))
                    {
                        throw new Exception($"Errore nel metodo GetTipoAllacciamentoDescrizione(Guid id). Il TipoAllacciamento con Id : {TipoAllacciamento.Id} non ha nessun record associato.");
                    }

                    if (!ImportProprietaTipiAllacciamento(TipoAllacciamento.Id, db)) {
                        throw new Exception($"Errore nel metodo GetProprietaTipoAllacciamento(Guid id). Il TipoAllacciamento con Id : {TipoAllacciamento.Id} non ha nessun record associato.");
                    }
                }
                // Loaded once after the loop, replacing the previous list.
                CurrentExchange.ProprietaRevit.Lista = db.ProprietaRevit.Include(p=>p.ProprietaTipoAllacciamento).ToList();

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool TryImportConnectionTypeDescriptions(Guid TAId, IQuoteContext db)
        {

            try
            {
                // Only descriptions with a type whose Id equals TAId are taken, with their
                // language loaded. Finding none still returns true.
                foreach (var prop in db.TipiAllacciamentiDescrizioni.Include(tad=>tad.RifLanguage).Include(tad=>tad.RifTipoAllacciamento).Where(t=>t.RifTipoAllacciamento!=null && t.RifTipoAllacciamento.Id==TAId).ToList())
                {
                    CurrentExchange.TipoAllacciamentoDescrizione.Lista.Add(prop);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
       

    }


}
