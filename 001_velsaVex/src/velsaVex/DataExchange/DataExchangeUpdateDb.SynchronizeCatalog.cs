/*
 * Copies an exchange package of currencies, price lists and prices held in CurrentExchange into
 * the local database. When the server-type and cloud-transfer flags are set, it mirrors every
 * write to a second cloud database. SynchronizeCatalog runs fixed phases in order: currencies, new
 * price lists, prices, a rewrite of each price list, tenant links, then optional cleanup and tree
 * recalculation. Each write phase builds one pair of commands with GetCommand and reuses it across
 * its rows, passing each row to UpdateDatabase. A row failure stops its phase, closes both
 * connections and makes the method return 1. Progress and cancellation go through
 * ThreadManagerController only when a thread id is given and onlyTipi is false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex;
using velsaVex.Models;
using System.Configuration;
using velsaVex.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using velsaVex.DAL;

namespace velsaVex.DataExchange
{
	public partial class DataExchangeUpdateDb : DataExchangeBaseController
	{
		/// <summary>
		/// Returns 1 when the cloud check fails or when any row of the currency, price list, price
		/// or price-list rewrite phases fails, otherwise 0. The later steps do not change the
		/// return value.
		/// </summary>
		private int SynchronizeCatalog(Guid? threadId, bool onlyTipi, IQuoteContext ctx)
		{
			// row counts the items handled in each phase for the START/END log entries. errori is
			// raised at most once per phase, because each loop breaks on its first failure.
			int row = 0, errori = 0, nTipoEsecuzioni = 0;
			double progress = 0d;


			// Imposto la progress bar
			if (threadId.HasValue)
			{
				if (onlyTipi == false)
				{
					nTipoEsecuzioni += CurrentExchange.Valuta.Lista.Count;          // Craro Valute
					nTipoEsecuzioni += CurrentExchange.Listino.Lista.Count;         // Craro Listini
					nTipoEsecuzioni += CurrentExchange.PrezzoListino.Lista.Count;   // Craro Prezzi
					// progress is the share of 99 given to one item and passed to
					// CheckThreadCancelled on each row. For example, 2 currencies, 1 price list
					// and 97 prices give 100 items and a step of 0.99. It stays 0 when there is no
					// thread id or onlyTipi is true, and with no items at all the double division
					// yields positive infinity rather than throwing.
					progress = (((1 / (double)(nTipoEsecuzioni)) * 99d));
				}
			}


			SqlConnection db = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteConnectionString"].ConnectionString);
			SqlConnection dbc = null;
			// The cloud mirror is used only when both the server-type and transfer flags hold;
			// otherwise dbc stays null and every cloud write below is skipped.
			if (IQuoteContext.TipoServer == Enums.TipoServer.DranedexServer && IQuoteContext.TransferToCloud == true)
			{
				dbc = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteCloudConnectionString"].ConnectionString);
				bool abilitato = false;
				// Makes up to ten attempts. Each attempt reopens the connection if needed, logging
				// error 5765 on failure, then checks that the cloud CfgParametri table holds a
				// TD_RILASDB key; the loop ends early on the first positive count, and a failed
				// query logs 5683 and tries again.
				for (int i = 0; i < 10; i++)
				{
					if (dbc.State != System.Data.ConnectionState.Open)
					{
						try
						{
							dbc.Open();
						}
						catch (Exception ex)
						{
							new DataExchangeWriteLog { ErrorID = 5765, ErrorMessage = ex.Message }.Log();

							if (threadId != null)
								new DataExchangeWriteLog(threadId, null, true) { ErrorID = 5765, ErrorMessage = ex.Message }.Log();
						}
					}

					using (SqlCommand cmd = new SqlCommand("SELECT COUNT(Id) AS Abilitato FROM CfgParametri WHERE KeyName = 'TD_RILASDB'", dbc))
					{
						try
						{
							int ab = 0;
							SqlDataReader dreader = cmd.ExecuteReader();
							while (dreader.Read())
							{
								// The COUNT column is read as an int; with no rows, ab stays 0.
								ab = (int)dreader["Abilitato"];
							}
							abilitato = (ab > 0 ? true : false);
							if (abilitato) break; else continue;
						}
						catch (Exception ex1)
						{
							new DataExchangeWriteLog { ErrorID = 5683, ErrorMessage = ex1.Message }.Log();

							if (threadId != null)
								new DataExchangeWriteLog(threadId, null, true) { ErrorID = 5683, ErrorMessage = ex1.Message }.Log();
							continue;
						}
					}
				}
				// The probe connection is closed here and reopened together with the local one
				// further down.
				dbc.Close();

				// If the cloud never confirmed the key after ten tries, the method gives up before
				// the local connection is opened, so nothing has been written yet.
				if (!abilitato)
				{
					new DataExchangeWriteLog { ErrorID = 5683, ErrorMessage = "iQuoteCloudConnectionString NON CONNESSA. " }.Log();

					if (threadId != null)
						new DataExchangeWriteLog(threadId, null, true) { ErrorID = 5683, ErrorMessage = "iQuoteCloudConnectionString NON CONNESSA. " }.Log();
					dbc = null;
					return 1;
				}
			}
			else
				dbc = null;

			// Both connections stay open across all phases and are closed at each return.
			db.Open();
			if (dbc != null)
				dbc.Open();

			IDictionary<Guid, Guid> listiniDict;
			IDictionary<Guid, Guid> brandDict = ctx.Brands.Select(p => p.Id).ToDictionary(x => x, x => x);

			// Scrivo su Log
			new DataExchangeWriteLog { ProcessName = this.ProcessName, RowNumber = row, ErrorMessage = "START", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.Log();
			// The per-thread START/END entries are written only in onlyTipi mode; the general log
			// always receives them.
			if (onlyTipi == true) if (threadId != null) new DataExchangeWriteLog(threadId, null, true) { ProcessName = this.ProcessName, RowNumber = row, ErrorMessage = "START" }.Log();
			
			
			row = 0;



			// Aggiorno le Valute
			
			// Voglio il Dictionary solo dei tipi a cui non assegno Id perche' il mio codice imposta le ForeignKey in base a questi Id
			IDictionary<Guid, Guid> idValute_come_TipoValuta = ctx.Valute.Select(x => x.Id).ToDictionary(x => x, x => x);
			// Commands are built once from the first currency and reused for every row, with the
			// row itself passed to UpdateDatabase. The two-argument GetCommand form serves ids not
			// yet stored, and the form with false serves ids already stored.
			if (CurrentExchange.Valuta.Lista.Count > 0)
			{
				SqlCommand cmd_add = GetCommand(CurrentExchange.Valuta.Lista.ElementAt(0), db);
				SqlCommand cmd_modify = GetCommand(CurrentExchange.Valuta.Lista.ElementAt(0), db, false);
				SqlCommand cmd_dbAdd = null;
				SqlCommand cmd_dbUpd = null;

				if (dbc != null)
				{
					cmd_dbAdd = GetCommand(CurrentExchange.Valuta.Lista.ElementAt(0), dbc);
					cmd_dbUpd = GetCommand(CurrentExchange.Valuta.Lista.ElementAt(0), dbc, false);
				}

				foreach (var dr in CurrentExchange.Valuta.Lista)
				{
					try
					{
						// Only currencies whose Id is not already in the database are written, so
						// inside this branch the ternary always picks the add commands and
						// existing currencies are left as they are. Every item still counts in
						// row, whether written or skipped.
						if (!idValute_come_TipoValuta.ContainsKey(dr.Id))
						{
							// The local write comes first, and the cloud write is attempted only
							// after it succeeded; a failure in either throws to the catch below.
							if (!this.UpdateDatabase(dr, !idValute_come_TipoValuta.ContainsKey(dr.Id) ? cmd_add : cmd_modify, threadId))
								throw new Exception("Err. UpdateDatabase(Valute)");

							if (dbc != null)
							{
								if (!this.UpdateDatabase(dr, !idValute_come_TipoValuta.ContainsKey(dr.Id) ? cmd_dbAdd : cmd_dbUpd, threadId))
									throw new Exception("Err. UpdateDatabase(dbValute)");
							}
						}
						row++;

						if (!onlyTipi)
						{
							// Imposta la ProgressBar
							if (threadId != null)
								ThreadManagerController.CheckThreadCancelled(threadId, progress);
						}
					}
					catch (Exception ex)
					{
						// A failure counts the row, marks the phase failed and breaks out, so
						// later rows of the phase are not attempted. Full mode raises the
						// user-facing thread error, while onlyTipi mode writes a thread log with
						// the exception text.
						row++;
						errori++;

						if (threadId != null)
						{
							if (!onlyTipi)
							{
								// Aggiorno il messaggio di errore nel thread
								ThreadManagerController.LogThreadError(
									threadId,
									"L’importazione ha evidenziato uno o più problemi. " +
									"Chiudere la finestra e contattare l'amministratore di sistema.");
							} else
							{
								new DataExchangeWriteLog(threadId, null, true)
								{
									ProcessName = this.ProcessName,
									ErrorMessage = ex.Message
								}.Log();
							}
						}

						break;
					}
				}

				// Only the commands are disposed here; the connections stay open for the next
				// phase.
				cmd_add.Dispose();
				cmd_modify.Dispose();
				if (dbc != null)
				{
					cmd_dbAdd.Dispose();
					cmd_dbUpd.Dispose();
				}
			}
			// Scrivo su Log
			new DataExchangeWriteLog { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "END", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.Log();
			if (onlyTipi == true) if (threadId != null) new DataExchangeWriteLog(threadId, null, true) { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "END" }.Log();
			// Any currency failure ends the method before price lists are touched.
			if (errori != 0)
			{
				db.Close();
				if (dbc != null)
					dbc.Close();
				return 1;
			}

			// Scrivo su Log
			new DataExchangeWriteLog { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "START", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.Log();
			if (onlyTipi == true) if (threadId != null) new DataExchangeWriteLog(threadId, null, true) { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "START" }.Log();
			row = 0;

			// Aggiorno i Listini
			listiniDict = ctx.Listini.Where(x => x.RifIdBrand_Id == CurrentExchange.Brand.Id).Select(x => new { x.Id }).ToDictionary(x => x.Id, x => x.Id);
			{
				if (CurrentExchange.Listino.Lista.Count > 0)
				{
					SqlCommand cmd_add = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), db);
					SqlCommand cmd_modify = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), db, false);
					SqlCommand cmd_dbAdd = null;
					SqlCommand cmd_dbUpd = null;

					if (dbc != null)
					{
						cmd_dbAdd = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), dbc);
						cmd_dbUpd = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), dbc, false);
					}
					
					foreach (var dr in CurrentExchange.Listino.Lista)
					{
						try
						{
							// New price lists are inserted as a trimmed copy with
							// LastUpdateVersion reset to 0, and the full incoming object is
							// written later by the rewrite pass after the prices. Lists already
							// stored are skipped here, and row counts only the inserted ones.
							if (!listiniDict.ContainsKey(dr.Id))
							{
								Listino _listino = new Listino()
								{
									Id = dr.Id,
									Albero_Id = dr.Albero_Id,
									Valuta_Id = dr.Valuta_Id,
									RifIdBrand_Id = dr.RifIdBrand_Id,
									TipoListino = dr.TipoListino,
									Descrizione = dr.Descrizione,
									LastUpdateVersion = 0
								};

								if (!this.UpdateDatabase(_listino, cmd_add, threadId))
									throw new Exception("Err. UpdateDatabase(Listini)");

								if (dbc != null)
								{
									if (!this.UpdateDatabase(_listino, cmd_dbAdd, threadId))
										throw new Exception("Err. UpdateDatabase(dbListini)");
								}
								row++;

								if (!onlyTipi)
								{
									// Imposta la ProgressBar
									if (threadId != null)
										ThreadManagerController.CheckThreadCancelled(threadId, progress);
								}
							}
						}
						catch (Exception ex)
						{
							row++;
							errori++;

							if (threadId != null)
							{
								if (!onlyTipi)
								{
									// Aggiorno il messaggio di errore nel thread
									ThreadManagerController.LogThreadError(
										threadId,
										"L’importazione ha evidenziato uno o più problemi. " +
										"Chiudere la finestra e contattare l'amministratore di sistema.");
								} else
								{
									new DataExchangeWriteLog(threadId, null, true)
									{
										ProcessName = this.ProcessName,
										ErrorMessage = ex.Message
									}.Log();
								}
							}

							break;
						}
					}

					cmd_add.Dispose();
					cmd_modify.Dispose();
					
					if (dbc != null)
					{
						cmd_dbAdd.Dispose();
						cmd_dbUpd.Dispose();
					}
				}
				// Scrivo su Log
				new DataExchangeWriteLog { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "END", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.Log();
				if (onlyTipi == true) if (threadId != null) new DataExchangeWriteLog(threadId, null, true) { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "END" }.Log();

				if (errori != 0)
				{
					db.Close();
					if (dbc != null)
						dbc.Close();
					return 1;
				}

				// Scrivo su Log
				new DataExchangeWriteLog { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "START", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.Log();
				if (onlyTipi == true) if (threadId != null) new DataExchangeWriteLog(threadId, null, true) { ProcessName = ProcessName, RowNumber = row, ErrorMessage = "START" }.Log();
				// row restarts at 0 for the price phase and then keeps growing through the rewrite
				// pass. The final END entry therefore reports prices plus price lists, for example
				// 97 + 1 = 98.
				row = 0;
			}



			// Aggiorno i Prezzi dei Listini
			// Voglio il Dictionary solo dei tipi a cui non assegno Id perche' il mio codice imposta le ForeignKey in base a questi Id

			// N.B. Eseguo la query su IquoteContext poiche' se eseguita su PrezziListini fallisce perche' mancante di tutte le ForeignKeys ..
			// .. quindi il codice tenta di acquisire da DB senza riuscirci e squilibra il Changes Tracking (ObjectStateEntry) di EntityFramework
			IDictionary<Guid, Guid> idPrezzi_come_PrezzoListino = 
				ctx.PrezziListini.Where(x => x.Listino.RifIdBrand_Id == CurrentExchange.Brand.Id)
					.Select(x => new { x.Id }).ToDictionary(x => x.Id, x => x.Id);
			// Prices are upserts. An Id already stored under the current brand's lists goes
			// through the modify commands and any other Id through the add commands, first locally
			// and then on the cloud connection.
			if (CurrentExchange.PrezzoListino.Lista.Count > 0)
			{
				SqlCommand cmd_add = GetCommand(CurrentExchange.PrezzoListino.Lista.ElementAt(0), db);
				SqlCommand cmd_modify = GetCommand(CurrentExchange.PrezzoListino.Lista.ElementAt(0), db, false);
				SqlCommand cmd_dbAdd = null;
				SqlCommand cmd_dbUpd = null;

				if (dbc != null)
				{
					cmd_dbAdd = GetCommand(CurrentExchange.PrezzoListino.Lista.ElementAt(0), dbc);
					cmd_dbUpd = GetCommand(CurrentExchange.PrezzoListino.Lista.ElementAt(0), dbc, false);
				}

				foreach (PrezzoListino dr in CurrentExchange.PrezzoListino.Lista)
				{
					try
					{
						if (!this.UpdateDatabase(dr, !idPrezzi_come_PrezzoListino.ContainsKey(dr.Id) ? cmd_add : cmd_modify, threadId))
							throw new Exception("Err. UpdateDatabase(Prezzi)");

						if (dbc != null)
						{
							if (!this.UpdateDatabase(dr, !idPrezzi_come_PrezzoListino.ContainsKey(dr.Id) ? cmd_dbAdd : cmd_dbUpd,
								threadId))
								throw new Exception("Err. UpdateDatabase(dbPrezzi)");
						}
						row++;

						if (!onlyTipi)
						{
							// Imposta la ProgressBar
							if (threadId != null)
								ThreadManagerController.CheckThreadCancelled(threadId, progress);
						}
					}
					catch (Exception ex)
					{
						row++;
						errori++;

						if (threadId != null)
						{
							if (!onlyTipi)
							{
								// Aggiorno il messaggio di errore nel thread
								ThreadManagerController.LogThreadError(
									threadId,
									"L’importazione ha evidenziato uno o più problemi. " +
									"Chiudere la finestra e contattare l'amministratore di sistema.");
							} else
							{
								new DataExchangeWriteLog(threadId, null, true)
								{
									ProcessName = this.ProcessName,
									ErrorMessage = ex.Message
								}.Log();
							}
						}

						break;
					}
				}

				cmd_add.Dispose();
				cmd_modify.Dispose();
				if (dbc != null)
				{
					cmd_dbAdd.Dispose();
					cmd_dbUpd.Dispose();
				}
			}
			// A price failure stops the method before the price lists are rewritten.
			if (errori != 0)
			{
				db.Close();
				if (dbc != null)
					dbc.Close();
				return 1;
			}



			// Aggiorno anche il campo riepilogativo Listini.ArrayPrezziIds
			if (CurrentExchange.Listino.Lista.Count > 0)
			{
				SqlCommand cmd_add = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), db);
				SqlCommand cmd_modify = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), db, false);
				SqlCommand cmd_dbAdd = null;
				SqlCommand cmd_dbUpd = null;

				if (dbc != null)
				{
					cmd_dbAdd = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), dbc);
					cmd_dbUpd = GetCommand(CurrentExchange.Listino.Lista.ElementAt(0), dbc, false);
				}

				foreach (var dr in CurrentExchange.Listino.Lista)
				{
					try
					{
						if (!this.UpdateDatabase(dr, cmd_modify, threadId))
							throw new Exception("Err. UpdateDatabase(Listini)");

						if (dbc != null)
						{
							if (!this.UpdateDatabase(dr, cmd_dbUpd, threadId))
								throw new Exception("Err. UpdateDatabase(dbListini)");
						}
						row++;

						if (!onlyTipi)
						{
							// Imposta la ProgressBar
							if (threadId != null)
								ThreadManagerController.CheckThreadCancelled(threadId, progress);
						}
					}
					catch (Exception ex)
					{
						row++;
						errori++;

						if (threadId != null)
						{
							if (!onlyTipi)
							{
								// Aggiorno il messaggio di errore nel thread
								ThreadManagerController.LogThreadError(
									threadId,
									"L’importazione ha evidenziato uno o più problemi. " +
									"Chiudere la finestra e contattare l'amministratore di sistema.");
							} else
							{
								new DataExchangeWriteLog(threadId, null, true)
								{
									ProcessName = this.ProcessName,
									ErrorMessage = ex.Message
								}.Log();
							}
						}

						break;
					}
				}

				cmd_add.Dispose();
				cmd_modify.Dispose();
				if (dbc != null)
				{
					cmd_dbAdd.Dispose();
					cmd_dbUpd.Dispose();
				}
			}



			if (errori != 0)
			{
				db.Close();
				if (dbc != null)
					dbc.Close();
				return 1;
			}

			// Creates a TenantListino link to ctx.CurrentTenant for each imported price list that
			// has none yet. This step is outside the error counting, so it never sets errori.
			TenantListinoController tlc = new TenantListinoController();
			// Aggiorno i record TenantListini
			if (CurrentExchange.Listino.Lista.Count > 0)
			{
				foreach (var dr in CurrentExchange.Listino.Lista)
				{
					if (!ctx.TenantsListini.Any(x => x.Listino.Id == dr.Id))
					{
						TenantListino tl = new TenantListino()
						{
							Listino = dr,
							Listino_Id = dr.Id,
							Tenant = ctx.CurrentTenant,
							Tenant_Id = ctx.CurrentTenant.Id
						};

						tlc.PostTenantListino(Guid.Empty, tl);
					}
				}
			}



			// The remaining steps run only in full mode, not when onlyTipi is set.
			if (!onlyTipi)
			{
				// Cancello i Prezzi a 0 eventualmente importati
				if (CurrentExchange.PrezzoListino.Lista.Where(p => p.Prezzo == 0).ToList().Count() > 0)
				{
					DeleteElements(null, CurrentExchange.Listino.Lista[0].Id, true, db, null, null);
				}



				// Aggiorno il record WorkgroupTenantsListini del Listino importato
				WorkgroupTenantListinoController wtlc = new WorkgroupTenantListinoController(ctx?.CurrentTenant?.Descrizione);
				bool result = wtlc.UpdateWorkgroupTenantListium(null);



				// Ricalcolo gli ArrayPrezziId dei Listini
				ListinoController lc = new ListinoController(ctx);
				// The tree recalculation starts from the first imported price list's Id.
				if (CurrentExchange.Listino.Lista.Count > 0)
					result = lc.ProcessListinoTree(CurrentExchange.Listino.Lista[0].Id, true, false, null);
			}



			// After a successful import with the cloud mirror active, a stored procedure runs on
			// the cloud connection with @daPrg set to TD_RILASDB and a 600-second timeout. A
			// failure is logged as 5767, but the method still returns 0.
			if (IQuoteContext.TipoServer == Enums.TipoServer.DranedexServer && dbc != null)
			{
				// Importazioni riportate su iQuoteCLOUD
				SqlCommand dbcmd2 = new SqlCommand("Stored_Dati_ImportazioniServer_DranedexCloud", dbc);
				dbcmd2.CommandType = System.Data.CommandType.StoredProcedure;
				// dbcmd2 and dbcmd are the same object, so the using block disposes it.
				using (SqlCommand dbcmd = dbcmd2)
				{
					dbcmd.Parameters.Add("@daPrg", System.Data.SqlDbType.NVarChar).Value = "TD_RILASDB";
					dbcmd.CommandTimeout = 600;
					try
					{
						dbcmd.ExecuteNonQuery();
					}
					catch (Exception ex)
					{
						new DataExchangeWriteLog { ErrorID = 5767, ErrorMessage = ex.Message }.Log();

						if (threadId != null)
							new DataExchangeWriteLog(threadId, null, true)
							{
								ErrorID = 5767,
								ProcessName = this.ProcessName,
								ErrorMessage = ex.Message
							}.Log();
					}
				}
			}


			// Scrivo su Log
			new DataExchangeWriteLog
			{
				ProcessName = this.ProcessName,
				RowNumber = row,
				ErrorMessage = "END",
				LivelloLogMessaggio = Enums.LivelloLog.VeryHigh
			}.Log();
			if (onlyTipi == true)
				if (threadId != null)
					new DataExchangeWriteLog(threadId, null, true)
					{
						ProcessName = this.ProcessName,
						RowNumber = row,
						ErrorMessage = "END"
					}.Log();

			// Normal exit: both connections are closed and 0 is returned.
			db.Close();
			if (dbc != null)
				dbc.Close();

			return 0;
		}
	}
}
