/*
 * Pushes an offer row's offer, modifying user and timestamp down its tree of child rows, calling
 * SyncListinoReferences and retranslating descriptions whose language differs from the offer's,
 * and deletes a row via DeleteRowCascade before saving; errors are logged and swallowed.
 */
using DevExpress.Xpo;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace velsaVex.Controllers {
	public partial class OffertaRigaController : ControllerBase<OffertaRiga> {
		private void UpdateChildRows(OffertaRiga riga) {
			try {
				// Only direct children of riga are loaded; deeper levels are reached by the
				// recursive call at the end of the loop.
				var query = db.OfferteRighe.Include(x => x.RifLinguaDescrizioneBreve).Include(x => x.RifLinguaDescrizioneBreve).Include(x => x.RifArticolo)
					.Where(x => x.Parent != null && x.Parent.Id == riga.Id);
				var righe = new List<OffertaRiga>();
				if(query != null)
					righe = query.ToList();
				foreach(OffertaRiga item in righe) {
					item.RifIdOfferta = riga.RifIdOfferta;
					item.RifIdOfferta_Id = item.RifIdOfferta?.Id;
					item.DataModifica = DateTime.Now;
					item.RifUtenteModifica = riga.RifUtenteModifica;
					item.RifUtenteModifica_Id = item.RifUtenteModifica?.Id;
					item.Parent = riga;
					item.Parent_Id = item.Parent?.Id;
					SyncListinoReferences(item);
					// A mismatch in either the short or the full description language retranslates
					// just this row into the offer's language.
					if(item.RifLinguaDescrizioneBreve?.Id != item.RifIdOfferta.RifLanguage.Id ||
						item.RifLinguaDescrizioneCompleta?.Id != item.RifIdOfferta.RifLanguage.Id) {
						//Traduco la riga dell'offerta
						SyncDescriptions(new List<OffertaRiga>() { item }, item.RifIdOfferta.RifLanguage.Id, false);
					}
					UpdateChildRows(item);
				}
			} catch (Exception ex) {
				// A failure stops the remaining rows and is only logged; nothing is saved here.
				var log = new DataExchangeWriteLog() {
					ErrorID = 3109,
					ErrorMessage = ex.Message
				};
				log.AddToLogFile();
			}
		}

		private bool TrySaveRowById(Guid idOfferta, bool salvaModifiche) {
			try {
				// With no matching row offerta is null, so the catch logs 3110 and returns false.
				var offerta = db.OfferteRighe.Include(x => x.RifIdOfferta).Where(x => x.Id == idOfferta).FirstOrDefault();
				if(DeleteRowCascade(offerta.Id) == false)
					return false;
				db.SaveChanges();
				return true;

			} catch (Exception ex) {
				var log = new DataExchangeWriteLog() {
					ErrorID = 3110,
					ErrorMessage = ex.Message
				};
				log.AddToLogFile();
				return false;
			}
		}
	}
}
