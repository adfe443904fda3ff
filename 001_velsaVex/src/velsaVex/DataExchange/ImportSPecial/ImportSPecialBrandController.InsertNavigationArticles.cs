using System.Collections.Generic;
using System.Data;
using System;
using velsaVex.Models;
using System.Data.Entity.Core.Objects;
using System.Data.Entity;
using DocumentFormat.OpenXml.Spreadsheet;

namespace velsaVex.DataExchange.ImportSPecial
{
    partial class ImportSPecialBrandController : DataExchangeBaseController
    {
		/// <summary>
		/// Inserimento articoli nella tabella Navigazione
		/// </summary>
		/// <param name="Articoli">Lista degli articoli da inserire</param>
		/// <param name="artsDB">Dictionary degli articoli a DB</param>
		/// <param name="de">Dataexchange</param>
		/// <param name="Parent">Il nodo sopra gli articoli inseriti</param>
		/// <param name="Versione">Versione del catalogo</param>
		/// <param name="nt">Testata del pannello di navigazione</param>
		/// <param name="warnings">Warnings aggiornati</param>
		private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, int Versione, NavigazioneTestata nt, ref int warnings)
		{
			Navigazione nav = null;
			try
			{
				foreach (DataRow r in Articoli)
				{
					// Codes longer than 50 characters are cut to their first 50 before the lookup,
					// so a 60-character code is matched on its first 50 characters only.
					string CatNave = r.Field<string>("Code").Length > 50 ? r.Field<string>("Code").Substring(0, 50) : r.Field<string>("Code");
					Articolo arnave = null;
                    if (!artsDB.TryGetValue(CatNave, out arnave) || arnave == null)
                    {
                        warnings++;
                        continue;
                    }
					// Each entry's Next points to the entry added just before it, so the chain
					// runs from the last entry back to the first, whose Next is null.
					Navigazione nvg = new Navigazione
					{
						Id = Guid.NewGuid(),
						RadiceNavigazione = nt,
						RadiceNavigazione_Id  = nt.Id,
						Articolo = arnave,
						Articolo_Id = arnave.Id,
						Parent = Parent,
						Parent_Id = Parent?.Id,
						Next = nav,
						Next_Id = nav?.Id,
					};
					de.Navigazione.Lista.Add(nvg);
					nav = nvg;
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the whole loop; entries already added stay in the list.
				DataExchangeWriteLog log = new DataExchangeWriteLog
				{
					ProcessName = "InsertNavigationArticles",
					RowNumber = -1,
					ErrorMessage = ex.Message,
					ErrorID = 5168
				};
				log.WriteToLog();
				warnings++;
			}
			// Null when the list is empty or the first row fails; otherwise the last entry added.
			return nav;
		}
	}
}
