/*
 * Groups the rows of one offer for a background job. It picks the offer's non-cancelled rows that
 * are the given zone row or lie beneath it, or all of them when the zone id is the empty Guid, and
 * then loads those rows with their related data. For each picked row that has a Next link, it
 * collects the ids of that row's picked children in Sequenza order, keeping only groups of two or
 * more. The list of groups is passed to ThreadManagerController.SetResult under the caller's
 * thread id. Any exception is logged with code 3206 and reported as a null result.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
	public partial class OffertaTestataController : ControllerBase<OffertaTestata>
	{
		internal void RetrieveSimilarRowsInOfferInternal(Guid? IdThread, string OffertaTestataId, string Zona)
		{
			try
			{
				// Both ids must parse as Guids; a malformed string throws FormatException, which
				// ends in the catch block below.
				Guid IdOfferta = Guid.Parse(OffertaTestataId);
				Guid IdZona = Guid.Parse(Zona);

				// Only Id and ParentId are projected, so the ancestor walk below runs in memory
				// over this list.
				var OfferteRighe = db.OfferteRighe.Where(p => p.RifIdOfferta != null && p.RifIdOfferta.Id == IdOfferta && (p.Status != Stato.Cancellato)).Include(p => p.Parent).Select(
					p => new
					{
						Id = p.Id,
						ParentId = p.Parent != null ? p.Parent.Id : (Guid?)null,
					}
				).ToList();

				List<Guid> SimilarRows = new List<Guid>();
				if (IdZona == Guid.Empty)
				{
					SimilarRows = OfferteRighe.Select(p => p.Id).ToList();
				}
				else
				{
					foreach (var RowOffer in OfferteRighe)
					{
						if (RowOffer.Id == IdZona)
						{
							SimilarRows.Add(RowOffer.Id);
							continue;
						}

						// Climbs the parent chain until it meets the zone or a row without a
						// parent. For the chain C, then B, then A with zone A, row C is added once
						// B's parent A matches.
						Guid? row_parent = RowOffer.ParentId;

						while (row_parent != null)
						{
							if (row_parent == IdZona)
							{
								SimilarRows.Add(RowOffer.Id);
								// Clearing the cursor stops the climb, so each row is added at
								// most once.
								row_parent = null;
								continue;
							}
							else
							{
								row_parent = OfferteRighe.FirstOrDefault(p => p.Id == row_parent).ParentId;
							}
						}
					}
				}

				// Reloads the selected rows as full entities, together with the properties,
				// connections and references read later.
				var lista = db.OfferteRighe.Where(p => SimilarRows.Contains(p.Id))
																				  .Include(p => p.Allacciamenti.Select(h => h.Proprieta.Select(l => l.StrValue.Descrizioni.Select(d => d.Lingua))))
																				  .Include(p => p.Allacciamenti.Select(h => h.Proprieta.Select(l => l.Proprieta.StrValue.Descrizioni.Select(d => d.Lingua))))
																				  .Include(p => p.Allacciamenti.Select(h => h.Allacciamento.Type))
																				  .Include(p => p.Proprieta.Select(l => l.Proprieta))
																				  .Include(p => p.Proprieta.Select(h => h.StrValue).Select(h => h.Descrizioni))
																				  .Include(p => p.RifArticolo)
																				  .Include(p => p.RifFornitore)
																				  .Include(p => p.RifIdListino)
																				  .Include(p => p.RifUtenteCreazione)
																				  .Include(p => p.RifUtenteModifica)
																				  .Include(p => p.RifIdListino)
																				  .Include(p => p.RifIdListinoCosto)
																				  .Include(p => p.DescrizBreve_Informazione)
																				  .Include(p => p.Parent)
																				  .Include(p => p.Next)
																				  .ToList();

				if (lista == null || (lista != null && lista.Count == 0))
				{
					ThreadManagerController.SetResult(IdThread, null);
				}

				foreach (var RowOffer in lista)
				{
					if (!RowOffer.IsArticolo && !RowOffer.IsZonaOrConfigurazione)
						continue;

					// Childrens is filled only for articles and zones or configurations, and only
					// from the selected rows.
					RowOffer.Childrens = lista.Where(p =>
													 p.Parent != null &&
													 p.Parent.Id == RowOffer.Id
											 ).ToList();
				}

				List<List<Guid>> FinalResult = new List<List<Guid>>();

				List<OffertaRiga> listaNext = new List<OffertaRiga>();

				var listaNextTemp = lista.Where(p => p.Next != null).ToList();
				
				foreach(OffertaRiga RowOfferta in listaNextTemp)
				{
					List<OffertaRiga> childrensRow = lista.Where(p => p.Parent != null && p.Parent.Id == RowOfferta.Id).ToList();

					if (childrensRow != null && childrensRow.Count() > 0) 
					{
						listaNext.AddRange(childrensRow);
						// For example, children with Sequenza 3 and 1 give the group [id of 1, id
						// of 3]; a single child gives no group.
						childrensRow = childrensRow.OrderBy(p => p.Sequenza).ToList();
						if (childrensRow.Count() > 1)
						{
							FinalResult.Add(childrensRow.Select(p => p.Id).ToList());
						}
					}
				}

				ThreadManagerController.SetResult(IdThread, FinalResult);
			}
			catch (Exception _e)
			{
				new DataExchangeWriteLog()
				{
					ErrorID = 3206,
					ErrorMessage = _e.Message,
				}.Write();

				if (_e.InnerException != null)
				{
					new DataExchangeWriteLog()
					{
						ErrorID = 3206,
						ErrorMessage = _e.InnerException.Message,
					}.Write();
				}

				ThreadManagerController.SetResult(IdThread, null);
			}
		}		
	}
}
