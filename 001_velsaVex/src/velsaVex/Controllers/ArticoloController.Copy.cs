using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The steps the library copies (CopyItemOnLibrary, CopiaArticoloInLibreria) and the quote-line
    /// copy (AddOffertaRigaAsArticoloInLibreria) run once the new article is saved. Articolo.Clone
    /// builds the copy's own rows; the "Copy...FromOutside" steps add to the saved copy whatever
    /// of the source's rows it still lacks, matched by what each row stands for, so they never
    /// double a row Clone made. Failures are thrown to the caller's catch, as its comment says.
    /// </summary>
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>Adds to target a copy of each item of source whose key target lacks.</summary>
        private static List<T> AddMissing<T, K>(List<T> source, List<T> target, Func<T, K> key, Func<T, T> copy)
        {
            target = target ?? new List<T>();
            if (source != null)
                foreach (T item in source.Where(s => !target.Any(t => Equals(key(t), key(s)))).ToList())
                    target.Add(copy(item));
            return target;
        }

        /// <summary>The article's make-up: its connection points, property values and interface blocks.</summary>
        private void CopyStructureFromOutside(Articolo nuovo, Articolo origine)
        {
            nuovo.Proprieta = AddMissing(origine.Proprieta, nuovo.Proprieta, p => p.Proprieta_Id,
                p => { var c = p.Clone(); c.Articolo = nuovo; c.Articolo_Id = nuovo.Id; return c; });
            nuovo.Blocchi = AddMissing(origine.Blocchi, nuovo.Blocchi, b => b.Filedwg + "|" + b.FileRfa,
                b => { var c = b.Clone(); c.Articolo = nuovo; c.Articolo_Id = nuovo.Id; return c; });
            CopyEndpoints(nuovo, origine);
        }

        /// <summary>The tags, one per tag information.</summary>
        private void CopyTagFromOutside(Articolo nuovo, Articolo origine)
        {
            nuovo.Tags = AddMissing(origine.Tags, nuovo.Tags, t => t.InformazioneTag_Id,
                t => { var c = t.Clone(); c.Articolo = nuovo; c.Articolo_Id = nuovo.Id; return c; });
            db.SaveChanges();
        }

        // No version of the model holds scenarios for an article: there is nothing to copy.
        private void CopyScenariFromOutside(Articolo nuovo, Articolo origine) { }

        /// <summary>The connection configurations, one per name.</summary>
        private void CopyConfigurazioniFromOutside(Articolo nuovo, Articolo origine)
        {
            nuovo.ConfigurazioniAllacciamento = AddMissing(origine.ConfigurazioniAllacciamento, nuovo.ConfigurazioniAllacciamento, c => c.Nome,
                c => { var k = c.Clone(); k.Articolo = nuovo; k.Articolo_Id = nuovo.Id; return k; });
            db.SaveChanges();
        }

        /// <summary>
        /// The source's prices, given to the copy in the same list, or, when the copy is in another
        /// brand, in that brand's list of the same type and description. A list where the copy
        /// already has a price keeps it.
        /// </summary>
        private void CopyReplicaPrezzi(Articolo nuovo, Articolo origine)
        {
            List<Listino> listini = db.Listini.Where(l => l.RifIdBrand_Id == nuovo.RifBrand_Id).ToList();
            foreach (PrezzoListino prezzo in db.PrezziListini.Include(p => p.Listino).Where(p => p.Articolo_Id == origine.Id && p.Status != Stato.Cancellato).ToList())
            {
                Listino listino = listini.FirstOrDefault(l => l.Id == prezzo.Listino_Id)
                    ?? listini.FirstOrDefault(l => l.TipoListino == prezzo.Listino.TipoListino && l.Descrizione == prezzo.Listino.Descrizione);
                if (listino != null && !db.PrezziListini.Any(p => p.Articolo_Id == nuovo.Id && p.Listino_Id == listino.Id))
                    db.PrezziListini.Add(new PrezzoListino { Articolo_Id = nuovo.Id, Listino_Id = listino.Id, Prezzo = prezzo.Prezzo, Status = prezzo.Status });
            }
            db.SaveChanges();
        }

        // The model holds no article options; the revision link (RefRevisione) came over with Clone.
        private void CopyOptioneRevisioni(Articolo nuovo, Articolo origine) { }

        // The model holds no extranet settings for an article: there is nothing to copy.
        private void CopyExtranetSettings(Articolo nuovo, Articolo origine) { }

        /// <summary>The connection points (with their positions and properties), one per connection; deleted ones stay behind, as in Clone.</summary>
        private void CopyEndpoints(Articolo nuovo, Articolo origine)
        {
            nuovo.Allacciamenti = AddMissing(origine.Allacciamenti?.Where(a => a.Stato.GetValueOrDefault() != Stato.Cancellato).ToList(), nuovo.Allacciamenti,
                a => a.Allacciamento_Id, a => { var c = a.Clone(); c.Articolo = nuovo; c.Articolo_Id = nuovo.Id; return c; });
            db.SaveChanges();
        }

        /// <summary>The quote line now points at the library article made from it.</summary>
        private void AddArticoloPerLibreria(OffertaRiga rigaOfferta, Articolo articolo)
        {
            rigaOfferta.RifArticolo = articolo;
            rigaOfferta.RifArticolo_Id = articolo.Id;
            db.SaveChanges();
        }

        /// <summary>
        /// In the quote line's own sale list, the article's price is the line's list amount (the
        /// brand's cost lists already took the purchase amount, the others a zero price).
        /// </summary>
        private void GestioneArticoliListiniPerArticoloInOfferta(OffertaRiga rigaOfferta, Articolo articolo)
        {
            Guid? listinoId = rigaOfferta.RifIdListino_Id;
            PrezzoListino prezzo = listinoId == null ? null : db.PrezziListini.FirstOrDefault(p => p.Articolo_Id == articolo.Id && p.Listino_Id == listinoId);
            if (prezzo == null) return;
            prezzo.Prezzo = rigaOfferta.ImportoListino;
            db.SaveChanges();
        }

        // No version of the model holds bills of materials (distinte): there is no link to update.
        private void GestioneArticoliDistinte(OffertaRiga rigaOfferta, Articolo articolo) { }

        // No version of the model holds kits: there is no link to update.
        private void GestioneArticoliKit(OffertaRiga rigaOfferta, Articolo articolo) { }
    }
}
