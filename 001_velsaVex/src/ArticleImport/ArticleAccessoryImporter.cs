/*
 * Imports one brand's articles from a DataTable of rows into the shared CachedData lists. It loads
 * the brand's existing articles into a dictionary keyed by code. Each row then resolves its
 * supplier Anagrafica, and either creates a new Articolo or updates the matching one. New and
 * changed articles are appended to CachedData.Articolo.Lista. A final pass marks every preloaded
 * article whose code no longer appears in the table as Cancellato. The method only reads from the
 * context; errors are logged through DataExchangeWriteLog, per row with its row number and
 * globally with -1.
 */
using Newtonsoft.Json;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Data.Entity;
using System.Linq.Expressions;

namespace ArticleImport
{
	internal partial class ArticleAccessoryImporter : DataExchangeBaseController
	{
		/// <summary>
		/// Expects the columns Codice_Fornitore, Cod_Articolo, Modello and the dimension, weight
		/// and power columns; a missing column makes row.Field throw, which is logged for each row.
		/// </summary>
		internal void ImportBrandArticles(DataTable dataTable, Brand brand, velsaVex.DAL.IQuoteContext iQuoteContext)
		{
			var EXECUTION_MODE = true;
			var currentBrand = brand;
			var brandName = currentBrand?.Descrizione;
			try
			{
				var cacheExistsAnagrafica = new { existsAnagrafica = (Anagrafica)null };
				// A null brand is logged as a row-less error followed by the end-of-import
				// message, and nothing is read.
				if (currentBrand == null)
				{
					new DataExchangeWriteLog()
					{
						ProcessName = ClassicResources.DataExchange_Brand_Not_Found,
						RowNumber = -1,
						ErrorMessage = string.Format(ClassicResources.DataExchangePOST_ArticoliController_Brand_column_does_not_contain_th_the_value_of_the_Brand, brandName)
					}.WriteAndExecuteRow();
					new DataExchangeWriteLog().WriteAndExecuteClassic(string.Format(ClassicResources.DataExchangePOST_ArticoliController_End_Import___0, DateTime.Now));
					return;
				}


				var anagraficaErp = "";
				cacheExistsAnagrafica = new { existsAnagrafica = (Anagrafica)null };
				// An empty schema throws on purpose, so the outer catch logs it with row -1 and no
				// row is processed.
				if (dataTable.Columns.Count == 0)
				{
					throw new Exception(ClassicResources.DataExchangePOST_ArticoliController_Missing_columns);
				}

				// rowIndex is incremented before any field is read, so it is 1-based and a failure
				// in the first row is logged as row 1. The dictionary built below is filled with
				// AsNoTracking, so edits to its entities are not tracked by the context. If two
				// articles of the brand share a Codice, ToDictionary throws and the whole import
				// ends in the outer catch.
				var rowIndex = 0;
				// cache di articoli per relativo codice
				var queryArticoli = iQuoteContext.Articoli
							   .Include(a => a.RifBrand)
							   .Where(a =>
										a.RifBrand != null &&
										a.RifBrand.Id == currentBrand.Id &&
										a.Type == TipoArticolo.Articolo)
							   .AsNoTracking()
							   .ToDictionary(a => a.Codice, a => a);
				DataRow[] infoKit = dataTable.Select("tipo_di_record = 'I'");

				foreach (DataRow row in dataTable.Rows)
				{
					try
					{
						var currenRow = new { anagraficaErp = (string)null };
						rowIndex++;
						currenRow = new { anagraficaErp = row.Field<string>("Codice_Fornitore") };
						// The supplier is looked up only when its code differs from the previous
						// row's. Consecutive rows for the same supplier reuse
						// cacheExistsAnagrafica.
						if (anagraficaErp != currenRow.anagraficaErp)
						{
							anagraficaErp = currenRow.anagraficaErp;
							// Lookup order is the in-memory list first, then the database, then a
							// new unsaved Fornitore with a fresh Guid.
							cacheExistsAnagrafica = new { existsAnagrafica = CachedData.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == currenRow.anagraficaErp).FirstOrDefault() };
							if (cacheExistsAnagrafica.existsAnagrafica == null)
							{
								// query esatta su ERP
								cacheExistsAnagrafica = new { existsAnagrafica = iQuoteContext.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == currenRow.anagraficaErp).FirstOrDefault() };
								if (cacheExistsAnagrafica.existsAnagrafica == null)
								{
									//Nel caso in cui non esista l'anagrafica la crea al volo
									cacheExistsAnagrafica = new { existsAnagrafica = new Anagrafica() { Ragionesociale = currenRow.anagraficaErp, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore } };
								}
								// Adding the resolved supplier to the cache lets later rows find
								// it in memory when its code comes back after a different one.
								if (CachedData.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == currenRow.anagraficaErp).FirstOrDefault() == null)
								{
									CachedData.Anagrafica.Lista.Add(cacheExistsAnagrafica.existsAnagrafica);
								}
							}
						}

						string CodArt = row.Field<string>("Cod_Articolo");
						bool specialUpdate = false;
						// The match is an exact, case-sensitive comparison of the untrimmed
						// Cod_Articolo against Codice.
						if (!queryArticoli.TryGetValue(CodArt, out var foundItem))
						{
							foundItem = new Articolo
							{
								Id = Guid.NewGuid(),
								RifBrand = currentBrand,
								RefRevisione = null,
								RifFornitore = null
							};

							foundItem.Codice = CodArt;
							foundItem.Modello = row.Field<string>("Modello");
							foundItem.Status = Stato.Attivo;
							foundItem.Dataupdate = DateTime.UtcNow;
							foundItem.Type = TipoArticolo.Articolo;

							foundItem.Larghezza = DoubleConvert(row.Field<string>("Larghezza"));
							foundItem.Profondita = DoubleConvert(row.Field<string>("Profondita"));
							foundItem.Altezza = DoubleConvert(row.Field<string>("Altezza"));
							foundItem.Peso = DoubleConvert(row.Field<string>("Peso"));
							foundItem.Volume = DoubleConvert(row.Field<string>("Volume"));
							foundItem.KwGas = DoubleConvert(row.Field<string>("KwGas"));
							foundItem.KwElettrico = DoubleConvert(row.Field<string>("KwEl"));

							foundItem.LarghezzaImballo = DoubleConvert(row.Field<string>("LarghezzaImballo"));
							foundItem.ProfonditaImballo = DoubleConvert(row.Field<string>("ProfonditaImballo"));
							foundItem.AltezzaImballo = DoubleConvert(row.Field<string>("AltezzaImballo"));
							foundItem.PesoImballo = DoubleConvert(row.Field<string>("PesoImballo"));
							foundItem.VolumeImballo = DoubleConvert(row.Field<string>("VolumeImballo"));

							foundItem.CodPnc = row.Field<string>("Cod_Articolo").TrimEnd();
							foundItem.Filephoto = null;
							foundItem.Filedwg = null;
							foundItem.FileRfa = null;
							foundItem.RifFornitore = cacheExistsAnagrafica.existsAnagrafica;
							// A null brand version counts as 0, so a brand at version 4 stamps new
							// articles with 5.
							foundItem.LastUpdateVersion = currentBrand.LastUpdateVersion.GetValueOrDefault() + 1;
							// Each newly created article is queued, whatever its values.
							CachedData.Articolo.Lista.Add(foundItem);
						}
						else
						{
							// specialUpdate collects whether any tracked field differs. Each
							// comparison runs before its assignment, so it still sees the old
							// value. Status, Dataupdate, Type, KwRefrigerante and FileRfa are
							// overwritten without counting as a change.
							specialUpdate = !foundItem.Codice.Equals(CodArt);
							foundItem.Codice = CodArt;

							specialUpdate = specialUpdate || !string.Equals(foundItem.Modello, row.Field<string>("Modello"));
							foundItem.Modello = row.Field<string>("Modello");
							foundItem.Status = Stato.Attivo;
							foundItem.Dataupdate = DateTime.UtcNow;
							foundItem.Type = TipoArticolo.Articolo;


							// These are nullable comparisons, so two nulls count as equal and a
							// null against a number counts as a change.
							specialUpdate = specialUpdate || !(foundItem.Larghezza == DoubleConvert(row.Field<string>("Larghezza")));
							foundItem.Larghezza = DoubleConvert(row.Field<string>("Larghezza"));
							specialUpdate = specialUpdate || !(foundItem.Profondita == DoubleConvert(row.Field<string>("Profondita")));
							foundItem.Profondita = DoubleConvert(row.Field<string>("Profondita"));
							specialUpdate = specialUpdate || !(foundItem.Altezza == DoubleConvert(row.Field<string>("Altezza")));
							foundItem.Altezza = DoubleConvert(row.Field<string>("Altezza"));
							specialUpdate = specialUpdate || !(foundItem.Peso == DoubleConvert(row.Field<string>("Peso")));
							foundItem.Peso = DoubleConvert(row.Field<string>("Peso"));
							specialUpdate = specialUpdate || !(foundItem.Volume == DoubleConvert(row.Field<string>("Volume")));
							foundItem.Volume = DoubleConvert(row.Field<string>("Volume"));
							specialUpdate = specialUpdate || !(foundItem.KwGas == DoubleConvert(row.Field<string>("KwGas")));
							foundItem.KwGas = DoubleConvert(row.Field<string>("KwGas"));
							specialUpdate = specialUpdate || !(foundItem.KwElettrico == (double?)DoubleConvert(row.Field<string>("KwEl")));
							foundItem.KwElettrico = DoubleConvert(row.Field<string>("KwEl"));


							specialUpdate = specialUpdate || !(foundItem.LarghezzaImballo == DoubleConvert(row.Field<string>("LarghezzaImballo")));
							foundItem.LarghezzaImballo = DoubleConvert(row.Field<string>("LarghezzaImballo"));
							specialUpdate = specialUpdate || !(foundItem.ProfonditaImballo == DoubleConvert(row.Field<string>("ProfonditaImballo")));
							foundItem.ProfonditaImballo = DoubleConvert(row.Field<string>("ProfonditaImballo"));
							specialUpdate = specialUpdate || !(foundItem.AltezzaImballo == DoubleConvert(row.Field<string>("AltezzaImballo")));
							foundItem.AltezzaImballo = DoubleConvert(row.Field<string>("AltezzaImballo"));
							specialUpdate = specialUpdate || !(foundItem.PesoImballo == DoubleConvert(row.Field<string>("PesoImballo")));
							foundItem.PesoImballo = DoubleConvert(row.Field<string>("PesoImballo"));
							specialUpdate = specialUpdate || !(foundItem.VolumeImballo == DoubleConvert(row.Field<string>("VolumeImballo")));
							foundItem.VolumeImballo = DoubleConvert(row.Field<string>("VolumeImballo"));

							specialUpdate = specialUpdate || !string.Equals(foundItem.CodPnc, row.Field<string>("Cod_Articolo").TrimEnd());
							foundItem.CodPnc = row.Field<string>("Cod_Articolo").TrimEnd();

							foundItem.KwRefrigerante = 0;
							foundItem.FileRfa = null;
							// A supplier change counts only when both the old and new supplier
							// exist and their Ids differ. Going from null to a supplier is
							// assigned but does not trigger an update.
							specialUpdate = specialUpdate || (foundItem.RifFornitore != null && cacheExistsAnagrafica.existsAnagrafica != null && foundItem.RifFornitore.Id != cacheExistsAnagrafica.existsAnagrafica.Id);
							foundItem.RifFornitore = cacheExistsAnagrafica.existsAnagrafica;
							if (specialUpdate)
							{
								// A null version stays null; otherwise it is bumped, for example 3
								// to 4.
								foundItem.LastUpdateVersion = foundItem.LastUpdateVersion == null ? null : foundItem.LastUpdateVersion + 1;
								// Unchanged articles are still modified in memory but not queued.
								CachedData.Articolo.Lista.Add(foundItem);
							}
						}
					}
					catch (Exception ex)
					{
						// A failing row is logged with its index, and the loop moves on to the
						// next row.
						new DataExchangeWriteLog()
						{
							ProcessName = ClassicResources.DataExchangePOST_ArticoliController_Error_while_reading_imported_products,
							RowNumber = rowIndex,
							ErrorMessage = ex.Message
						}.WriteAndExecuteRow();
					}
				}

				//Logicamente cancella i prodotti non trattati
				var toBeDeleted = false;
				// The soft-delete pass rescans the whole table for each preloaded article. A row
				// that failed above still counts as present, because only its Cod_Articolo is
				// compared here.
				foreach (var itemCode in queryArticoli)
				{
					toBeDeleted = false;
					foreach (DataRow row in dataTable.Rows)
					{
						if (itemCode.Key.Equals(row.Field<string>("Cod_Articolo")))
						{
							toBeDeleted = toBeDeleted || EXECUTION_MODE;
						}
					}
					if (!toBeDeleted)
					{
						// Only articles from the preloaded dictionary can be marked this way.
						// Articles created in this run are never candidates.
						itemCode.Value.Status = Stato.Cancellato;
						CachedData.Articolo.Lista.Add(itemCode.Value);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors outside the row loop, such as the missing-columns exception or a failing
				// preload query, are logged once with row -1.
				new DataExchangeWriteLog()
				{
					ProcessName = ClassicResources.DataExchangePOST_ArticoliController_Error_while_reading_imported_products,
					RowNumber = -1,
					ErrorMessage = ex.Message
				}.WriteAndExecuteRow();
			}
		}
	}
}
