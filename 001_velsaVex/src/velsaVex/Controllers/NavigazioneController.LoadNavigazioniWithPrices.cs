/*
 * Builds filtered, priced navigation lists and deletes navigation subtrees for the navigation
 * controller. LoadNavigazioniWithPrices copies the input and keeps only entries of the requested
 * article type. It can also keep only articles carrying every requested tag. It then fills the
 * current price and cost from the offer's lists and attaches localized descriptions and the
 * offer's brand. DeleteNavigazioneTree walks a hierarchy held in an in-memory list, deleting
 * children before each node and then moving along the Next chain. Errors in both are written to
 * the data-exchange log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Data.Entity;
using System.Net.Http;
using System.Web;
using System.Data.Entity.SqlServer;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers {
    public partial class NavigazioneController : ControllerBase<Navigazione> {

        #region Private Methods

		/// <summary>
		/// Returns null when Items is null or any step fails; otherwise a new list holding the same
		/// Navigazione instances, which are modified in place.
		/// </summary>
		private List<Navigazione> LoadNavigazioniWithPrices(IEnumerable<Navigazione> Items, ListinoOfferta Offerta, Guid idLingua, TipoArticolo TipoNavigazione, Boolean bFiltraPerTipo = false, List<Guid> lTags = null, Boolean bFiltraPerTag = false)
        {
			List<Navigazione> lista = null;

			try
			{
				if (Items != null) {
					try { 
					    lista = Items.ToList();
					    // The brand comes from the sale list, or from the cost list if there is
					    // none; it also serves as the tag brand filter and is assigned to every
					    // returned article.
					    Brand BrandArticolo = Offerta?.Listino?.RifIdBrand ?? Offerta?.ListinoCosto?.RifIdBrand;
                        // A duplicate article id in a price list makes ToDictionary throw, and the
                        // catch below then turns the result into null.
                        var prezzi = Offerta?.Listino?.Prezzi
                            ?.Where(x => x.RifArticoloId != Guid.Empty)
                            .ToDictionary(x => x.RifArticoloId, x => x.Price);
                        var costi = Offerta?.ListinoCosto?.Prezzi
                            ?.Where(x => x.RifArticoloId != Guid.Empty)
                            .ToDictionary(x => x.RifArticoloId, x => x.Price);

						lista.RemoveAll(x => x.Articolo.Type != TipoNavigazione);
                        List<Guid> articoliTag = null;
                        if (bFiltraPerTipo && lTags != null && lTags.Count > 0) { 
                            var filterArticoliTag = db.ArticoliTag.Include(x=> x.Articolo).AsNoTracking();
							if (bFiltraPerTag)
								filterArticoliTag = filterArticoliTag.Where(x=> x.Articolo.RifBrand.Id == BrandArticolo.Id);
							// Keeps articles that have all requested tags: with lTags {A,B}, an
							// article tagged A, B and C stays, and one tagged only A is dropped.
							articoliTag = filterArticoliTag.GroupBy(x => x.Articolo).Where(x => lTags.All(t => x.Select(y => y.InformazioneTag.Id).Contains(t))).Select(x => x.Key.Id).ToList();
                            lista.RemoveAll(x => !articoliTag.Contains(x.Articolo.Id));
                        }
                        foreach (var articolo in lista) {
							// An article missing from a list gets a null price or cost, not zero.
							double? prezzo = null;
							if (prezzi!= null)
								prezzi.TryGetValue(articolo.Articolo.Id, out prezzo);
							articolo.PrezzoCorrente = prezzo;

							double? costo = null;
                            costi?.TryGetValue(articolo.Articolo.Id, out costo);
                            articolo.CostoCorrente = costo;
                        }
                        if (lista.Count() > 0) { 
							db.Lingue
												.Where(x => x.ValoreDefault).FirstOrDefault();
						
							foreach (Navigazione nav in lista)
							{
								// Descriptions are looked up per entry for idLingua through this
								// controller's db context.
								nav.Articolo.Descrizioni = ArticoloDescrizioneController.GetByArticoloAndLanguage(nav.Articolo.Id, idLingua, true, db, false);
								nav.Articolo.RifBrand = BrandArticolo;
							} // foreach
						}
                    } catch (Exception ex)
                    {
                        new DataExchangeWriteLog() { ErrorID = 4927, ErrorMessage = ex.Message }.WriteLogEntry();
                        // The inner catch logs its own code and discards any partial list.
                        lista = null;
                    }
				}
				return lista;
			} catch (Exception ex)
			{
				new DataExchangeWriteLog() { ErrorID = 3306, ErrorMessage = ex.Message }.WriteLogEntry();
				return null;
			} // try
		} //LoadNavigazioniWithPrices

        internal void DeleteNavigazioneTree(List<Navigazione> lNavigazioni, Guid? idPadre, Navigazione navigazione)
		{
			try
			{
				if (navigazione != null)
				{
					// Scorro la gerarchia di navigazioni e sottonavigazioni andando a cancellare i record
					navigazione = lNavigazioni.Where(x => x.Id == navigazione.Id).FirstOrDefault();

                    // Children are found by RifNavigazionePadre within lNavigazioni, not in the
                    // database.
                    var filterList = lNavigazioni.Where(x => x.RifNavigazionePadre == navigazione.Id).ToList();

                    if (filterList != null) {
						if (filterList.Count > 0) { 
                            // Children are deleted before this node's own record.
                            DeleteNavigazioneTree(lNavigazioni, navigazione.Id, FindMatch(filterList, navigazione.Id));
                        }
						
					}

					DeleteRecord(navigazione.Id);

					if (navigazione.Articolo != null) {
						// For a section, the linked article is deleted along with the navigation
						// record.
						if (navigazione.Articolo.Type == TipoArticolo.Sezione)
						{
							// E' una sezione, quindi devo cancellare anche l'articolo...
							ArticoloController ctl = new ArticoloController(db.CurrentTenant?.Descrizione);
							ctl.CancellaArticolo(navigazione.Articolo.Id);
						}
					} // if != null

					// Moves on to the next sibling under the same parent; the recursion stops when
					// Next is null.
					DeleteNavigazioneTree(lNavigazioni, idPadre, navigazione.Next);
				}
			} catch (Exception ex)
			{
				// The exception is swallowed, so nodes not yet reached stay undeleted.
				new DataExchangeWriteLog() { ErrorID = 3310, ErrorMessage = ex.Message }.WriteLogEntry();
			}
		} //DeleteNavigazioneTree

        #endregion
    }

} // namespace
