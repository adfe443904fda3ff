/*
 * Loads one offer header by id, fills its Righe with rows and returns it as an HTTP result,
 * picking one of three query paths from the flags passed in. When rows, a parent row or an
 * external reference is asked for, the header is read with its status, language, unit and currency
 * relations. A ParentId without withRows returns that row and its descendants at once. Otherwise
 * the header and all non-cancelled rows are read, optionally untracked. Paths that go on call
 * LoadChildrens and rebuild Righe by walking Quote.Childrens with ScorriRigaConFigli.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
		internal IHttpActionResult GetOffertaTestataWithRighe(Guid id, Guid? idEsterno, bool withRows, Guid? ParentId, string riferimentoEsterno, bool tuttiStati, bool tracking, Guid? idLocal)
		{			
			try
			{
				// Standard dell'oggetto
				OffertaTestata Quote = null;
				// A null riferimentoEsterno also differs from "" and so takes this branch.
				if (withRows || ParentId.HasValue || riferimentoEsterno != "")
				{
					Quote = db.OfferteTestata
						.Include(t => t.StatoOffertaDescr_Informazione)
						.Include(t => t.RifLanguage)
						.Include(t => t.RifConfigurazioneUnitaMisura)
						.Include(t => t.Valuta)					
						.Where(t => t.Id == id)
						.FirstOrDefault();
					if (Quote == null) { return NotFound(); }

					if (withRows)
					{
						IQueryable<OffertaRiga> QAree = db.OfferteRighe.Include(t => t.DescrizBreve_Informazione.Descrizione);
						// With idLocal only Area rows whose parent is that row are kept; without
						// it, every non-cancelled Area row of the offer.
						if (!idLocal.HasValue)
							QAree = QAree.Where(r => r.Status != Models.Stato.Cancellato &&
														r.RifIdOfferta.Id == id && 
														r.Tipo == RowType.Area);
						else
							QAree = QAree.Where(r => r.Status != Models.Stato.Cancellato &&
														r.RifIdOfferta.Id == id && 
														r.Tipo == RowType.Area &&
														r.Parent != null && r.Parent.Id == idLocal);

						// When no Area row matches, Righe is left as it was.
						if (QAree.Count() > 0)
							Quote.Righe = QAree.ToList();
					}
					else
					{
						// Se non chiedo le righe, le metto nelle "childrens"
						if (ParentId.HasValue)
                        {
							List<OffertaRiga> Childrens = new List<OffertaRiga>();
							// Walks down from the parent row and collects its descendants into
							// Childrens, passed by ref so the helper can fill the list.
							LoadChildRows(ParentId.Value,ref Childrens);

							var _Parent = db.OfferteRighe.Include(t => t.DescrizBreve_Informazione.Descrizione)
								.Where(r => r.Id == ParentId)
								.FirstOrDefault();

							if (_Parent != null)
                            {
								// The parent is put first, but the sort below orders the whole
								// list by Guid, so it need not stay first.
								Childrens.Insert(0, _Parent);
							}
								
							Quote.Righe = Childrens;

							if (Quote.Righe != null)
							{
								Quote.Righe.Sort(delegate (OffertaRiga r1, OffertaRiga r2)
								{
									return r1.Id.CompareTo(r2.Id);
								});
							}
							// Returning here skips LoadChildrens and the tree reordering at the
							// end of the method.
							return Ok(Quote);
						}
					}
				}				
				else
				{
					IQueryable<OffertaTestata> QTestata = db.OfferteTestata
						.Include(t => t.Valuta)
						.Include(t => t.RifLanguage)
						.Include(t => t.RifConfigurazioneUnitaMisura);
					// With tracking false, both header and rows are read with AsNoTracking, so the
					// context does not track them.
					if (!tracking)
						QTestata = QTestata.AsNoTracking();
					Quote = QTestata
						.Where(t => t.Id == id)
						.FirstOrDefault();
					if (Quote == null) { return NotFound(); }

					// This path also loads article accessories, the brand's parent, the parent
					// row's description and the supplier, which the first path leaves out.
					IQueryable<OffertaRiga> QRighe = db.OfferteRighe.Include(t => t.RifArticolo.Accessori.Select(a => a.RifAccessorio))
												.Include(t => t.RifArticolo.RifBrand.Parent)
												.Include(t => t.DescrizBreve_Informazione.Descrizione)
												.Include(t => t.Parent.DescrizBreve_Informazione.Descrizione)
												.Include(t => t.RifFornitore);

					if (!idLocal.HasValue)
						QRighe = QRighe.Where(r => r.RifIdOfferta != null && r.RifIdOfferta.Id == Quote.Id && 
												r.Status != Models.Stato.Cancellato);
					else
						QRighe = QRighe.Where(r => r.RifIdOfferta != null && r.RifIdOfferta.Id == Quote.Id && 
												r.Status != Models.Stato.Cancellato &&
												r.Parent != null && r.Parent.Id == idLocal);

					if (!tracking)					
						QRighe = QRighe.AsNoTracking();
					
					Quote.Righe = QRighe.ToList();
				}

				Quote.LoadChildrens();

				// Eseguo un ordinamento dalla radice fino ai nodi, in modo che sia tutto ordinato.
				List<OffertaRiga> Out = new List<OffertaRiga>();
				if (Quote.Childrens != null)
				{
					if (Quote.Childrens.Count > 0)
					{
						foreach (var Riga in Quote.Childrens)
						{
							ScorriRigaConFigli(Out, Riga);
						}
					}
				}
				// Righe now holds only rows reached from Quote.Childrens, in the order
				// ScorriRigaConFigli adds them; with no Childrens it becomes an empty list.
				Quote.Righe = Out;

				return Ok(Quote);
			}
			catch (Exception Ex)
            {
				int ErrorCode = 3201;
				DataExchangeWriteLog Writer = new DataExchangeWriteLog {ErrorID = ErrorCode, ErrorMessage = Ex.Message};
				Writer.WriteToLog();
				// The response body carries only the code 3201; the exception message goes to the
				// log.
				return Content(HttpStatusCode.InternalServerError, ErrorCode);
			}			
		}
    }
}
