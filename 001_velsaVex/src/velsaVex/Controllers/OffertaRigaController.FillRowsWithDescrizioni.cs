/*
 * Takes offer row ids from the request body, loads those rows with their article and offer
 * language, and returns the article descriptions in each row's offer language, merged into one
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Newtonsoft.Json;
using System.Web;
using velsaVex.DataExchange;
using iQuoteResources;
using velsaVex.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Data.Entity;

using System.Data.Entity.Infrastructure;
using System.Security.Policy;
using System.Data;
using System.ComponentModel.DataAnnotations;

using System.Runtime.Serialization.Json;

namespace velsaVex.Controllers
{
	public partial class OffertaRigaController : ControllerBase<OffertaRiga>
	{
		[HttpPost]
		[Route("api/OffertaRiga/FillRowsWithDescrizioni/")]
		public List<ArticoloDescrizione> FillRowsWithDescrizioni([FromBody] List<Guid> righeId)
		{
			try
			{
				// Rows are only read here, so they are not tracked; ids with no matching row are
				// skipped, and a repeated id still matches its row once.
				var offerteRighe = db.OfferteRighe.AsNoTracking()
					.Include(m1 => m1.RifArticolo.Descrizioni.Select(m2 => m2.RifLanguage))
					.Include(m1 => m1.RifIdOfferta.RifLanguage)
					.Where(m1 => righeId.Contains(m1.Id))
					.ToList();

				var result = new List<ArticoloDescrizione>();

				foreach (var riga in offerteRighe)
				{

					var fillRiga = ArticoloDescrizioneController.GetByArticoloAndLanguage(riga.RifArticolo.Id, riga.RifIdOfferta.RifLanguage.Id, false, db, true);
					// A null result adds nothing.
					if (fillRiga != null )
					{
						result.AddRange(fillRiga);
					}
				}

				return result;



			}
			catch (Exception ex)
			{
				// On any exception the error is logged and the caller gets null rather than an
				// empty list.
				new DataExchangeWriteLog() { ErrorID = 5279, ErrorMessage = ex.Message }.Write();
				return null;
			}
		}
	}
}
