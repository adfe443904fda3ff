/*
 * Re-checks the sale and cost price lists attached to one offer row and re-points them when
 * needed. The row is first read untracked. A manually set list is dropped if it no longer holds a
 * live price entry for the row's article. A missing list is filled from the offer's list for the
 * article's brand, provided that list still prices the article. Only when at least one such change
 * happens is the row reloaded with tracking, given the resolved lists with their currency, and
 * saved. The caller gets a slim row holding just the Id and both lists, or null when nothing
 * changed, the row is skipped, or an error occurs.
 */
using System;
using System.Linq;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Offerta testata
    /// </summary>
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
    /// <summary>
    /// riga_guid identifies the row, and guid identifies the offer whose ListiniOfferte supply the
    /// fallback lists.
    /// </summary>
    private OffertaRiga LoadRiga(Guid riga_guid, Guid guid) {
      try
      {
        // Because of AsNoTracking, edits on riga are never saved directly; they only decide what
        // is later written to riga_full. If no row matches, riga is null, so the next line throws
        // and the method ends in the catch with a null result.
        OffertaRiga riga = db.OfferteRighe.Include(i => i.RifArticolo.RifBrand).Include(i => i.RifIdListino)
          .Include(i => i.RifIdListinoCosto).AsNoTracking().FirstOrDefault(x => x.Id == riga_guid);

        if (riga.IsZonaOrConfigurazione)
          return null;

        if (riga.RifArticolo == null)
          return null;

        // This stays true only when neither list check below changes anything; despite the name,
        // true leads to returning null at the end without saving.
        bool NeedUpdate = true;

        // caso di articolo con listino manuale
        if (riga.RifIdListino != null)
        {
          // A list counts as valid when it holds at least one non-cancelled price entry for this
          // article.
          bool listinoValido = db.PrezziListini.AsNoTracking()
            .FirstOrDefault(i => 
              ((i.Status != Stato.Cancellato) && (i.Listino != null) && (i.Listino.Id == riga.RifIdListino.Id) && (i.Articolo != null) && (i.Articolo.Id == riga.RifArticolo.Id))
            ) != null;

          if (!listinoValido)
          {
            riga.RifIdListino = null;
            riga.RifIdListino_Id = null;
            NeedUpdate = false;
          }
        }
        // caso di articolo con listino in offerta
        else
        {
          // This takes the first offer-level list whose brand matches the article's brand; if
          // several match, the one picked depends on query order.
          ListinoOfferta ListinoOfferta =
            db.ListiniOfferte.AsNoTracking()
              .Include(i => i.Listino)
              .FirstOrDefault(
                i =>
                  (i.Offerta.Id == guid && i.Listino != null && (i.Listino.RifIdBrand.Id == riga.RifArticolo.RifBrand.Id)));
                  
          if (ListinoOfferta != null)
          {
            // A cancelled or missing list is ignored, leaving the row without a sale list and
            // NeedUpdate unchanged.
            if (ListinoOfferta.Listino != null && !(ListinoOfferta.Listino.Status == Stato.Cancellato))
            {
              // check se esiste ancora nell'anagrafica il listino
              PrezzoListino pLst =
                db.PrezziListini.AsNoTracking()
                  .FirstOrDefault(
                    i =>
                      ((i.Status != Stato.Cancellato) && (i.Listino != null) &&
                       (i.Listino.Id == ListinoOfferta.Listino.Id) && (i.Articolo != null) &&
                          (i.Articolo.Id == riga.RifArticolo.Id)));

              if (pLst != null)
              {
                riga.RifIdListino = ListinoOfferta.Listino;
                riga.RifIdListino_Id = riga.RifIdListino?.Id;
                NeedUpdate = false;
              }
            }
          }
        }

        // LISTINO COSTO
        // caso di articolo con listino manuale
        if (riga.RifIdListinoCosto != null)
        {
          // This applies the same validity test as the sale list, this time to the cost list.
          bool listinoValido = db.PrezziListini.AsNoTracking()
            .FirstOrDefault(i => 
              ((i.Status != Stato.Cancellato) && (i.Listino != null) && (i.Listino.Id == riga.RifIdListinoCosto.Id) && (i.Articolo != null) && (i.Articolo.Id == riga.RifArticolo.Id))
            ) != null;

          if (!listinoValido)
          {
            riga.RifIdListinoCosto = null;
            riga.RifIdListinoCosto_Id = null;
            NeedUpdate = false;
          }
        }
        // caso di articolo con listino in offerta
        else
        {
          ListinoOfferta ListinoOfferta =
            db.ListiniOfferte.AsNoTracking()
              .Include(i => i.ListinoCosto)
              .FirstOrDefault(
                i =>
                  (i.Offerta.Id == guid && i.ListinoCosto != null && (i.ListinoCosto.RifIdBrand.Id == riga.RifArticolo.RifBrand.Id)));

          if (ListinoOfferta != null)
          {
            if (ListinoOfferta.ListinoCosto != null && !(ListinoOfferta.ListinoCosto.Status == Stato.Cancellato))
            {
              // check se esiste ancora nell'anagrafica il listino
              PrezzoListino pLst =
                db.PrezziListini.AsNoTracking()
                  .FirstOrDefault(
                    i =>
                      ((i.Status != Stato.Cancellato) && (i.Listino != null) &&
                       (i.Listino.Id == ListinoOfferta.ListinoCosto.Id) && (i.Articolo != null) &&
                          (i.Articolo.Id == riga.RifArticolo.Id)));

              if (pLst != null)
              {
                riga.RifIdListinoCosto = ListinoOfferta.ListinoCosto;
                riga.RifIdListinoCosto_Id = riga.RifIdListinoCosto?.Id;
                NeedUpdate = false;
              }
            }
          }
        }
        // For example, a valid manual sale list plus no matching cost list for the brand leaves
        // NeedUpdate true, so the method returns null and the database is untouched.
        if (NeedUpdate)
          return null;

        // The row is reloaded with tracking so that the assignments below are written by
        // SaveChanges.
        OffertaRiga riga_full = db.OfferteRighe
          .Include(i => i.RifArticolo)
          .Include(i => i.RifFornitore)
          .Include(i => i.RifIdListino)
          .Include(i => i.RifIdListinoCosto)
          .Include(i => i.RifIdOfferta)
          .Include(i => i.RifLinguaDescrizioneBreve)
          .Include(i => i.RifLinguaDescrizioneCompleta)
          .Include(i => i.RifScaffaleIstanza)
          .Include(i => i.RifUtenteCreazione)
          .Include(i => i.RifUtenteModifica)
          .Include(i => i.Next)
          .Include(i => i.Parent)
          .Include(i => i.ArchivedCheckout)
          .Include(i => i.CurrentCheckout)
          .FirstOrDefault(x => x.Id == riga_guid);

        // The list is fetched again through the tracked context with Valuta included, so the
        // returned row carries its currency; a cleared list becomes null.
        riga_full.RifIdListino = riga.RifIdListino != null
          ? db.Listini.Include(i => i.Valuta).FirstOrDefault(x => x.Id == riga.RifIdListino.Id)
          : null;
        riga.RifIdListino_Id = riga.RifIdListino?.Id;

        riga_full.RifIdListinoCosto = riga.RifIdListinoCosto != null
          ? db.Listini.Include(i => i.Valuta).FirstOrDefault(x => x.Id == riga.RifIdListinoCosto.Id)
          : null;
        riga.RifIdListinoCosto_Id = riga.RifIdListinoCosto?.Id;

        db.SaveChanges();

        // Only Id and the two lists are filled in; every other property keeps its default value.
        return new OffertaRiga
        {
          Id = riga_full.Id,
          RifIdListino = riga_full.RifIdListino,
          RifIdListinoCosto = riga_full.RifIdListinoCosto,
        };
      }
      catch (Exception ex)
      {
        // Any exception, including the one thrown for a missing row, is logged with code 4189 and
        // swallowed.
        new DataExchangeWriteLog()
        {
          ErrorID = 4189,
          ErrorMessage = ex.Message
        }.WriteErrorMessage();

        return null;
      }
    }
   }
}
