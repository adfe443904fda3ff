/*
 * Turns rows of an imported table into navigation entries and per-language article descriptions,
 * and runs a price-list import against a brand. All methods share the CurrentExchange instance,
 * and each adds its records to one of its lists. CreateNavigation asks FindLastNavigation for the
 * last entry under the same parent and links the new entry to it through Next_Id. ImportPriceList
 * runs the row import twice, with a fresh CurrentExchange each time, and writes log entries before
 * and after.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.BLL;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {
		private Navigazione CreateNavigation(DataRow dr, Navigazione Prec, IDictionary<string, Articolo> dAll
					, NavigazioneTestata rootNavig, Guid? DE_Id
					, ref int conErrori)
		{
			Navigazione RetValue = null;
			String CodiceArticolo;
			Articolo a;
			try
			{
				// The sibling is looked up before anything is added, so an entry never links to
				// itself. It is also returned unchanged for rows with an empty article code, and
				// no entry is added for those rows.
				Navigazione Succ = FindLastNavigation(Prec);
				CodiceArticolo = dr.Field<string>(Constants.CODARTICOLO);
				if (CodiceArticolo == "")
				{
					//Navigazione RetValue senza CodiceArticolo
					return Succ;
				}

				// TryGetValue leaves a null when the code is missing, and the throw below sends
				// that row to the catch block.
				_ = dAll.TryGetValue(CodiceArticolo, out a);
				if (a == null)
				{
					throw new Exception(String.Format("Errore! Codice Articolo: '{0}' non presente nel listino", dr.Field<string>(Constants.CODARTICOLO)));
				}

				RetValue = new Navigazione
				{
					Id = Guid.NewGuid(),
					RadiceNavigazione_Id = rootNavig.Id,
					Articolo_Id = a.Id,
					Parent_Id = Prec?.Id,
					Next_Id = Succ?.Id
				};

				CurrentExchange.Navigazione.Lista.Add(RetValue);
			}
			catch (Exception ex)
			{
				// Any failure adds one to the caller's error counter, is logged to the exchange
				// log when DE_Id is set and always to the general log, and returns null instead of
				// an entry.
				conErrori++;
				if (DE_Id != null)
				{
					new DataExchangeWriteLog(DE_Id, null, true)
					{
						ProcessName = "UploadFile",
						ErrorID = 4345,
						ErrorMessage = String.Format("AggiungiNavigazione -> Errore:'{0}')", ex.Message)
					}.WriteLogEntry();
				}
				new DataExchangeWriteLog
				{
					ProcessName = "UploadFile",
					ErrorID = 4345,
					ErrorMessage = String.Format("AggiungiNavigazione -> Errore:'{0}')", ex.Message)
				}.WriteLogEntry();
				return null;
			}
			return RetValue;
		}

		private Navigazione FindLastNavigation(Navigazione Prec)
		{
			if (CurrentExchange.Navigazione.Lista.Count > 0)
			{
#pragma warning disable CS8604
				// When Prec is null, this matches root entries whose Parent_Id is null. For
				// example, if A and then B were added under parent P, a new entry under P gets B's
				// Id as its Next_Id.
				List<Navigazione> lu = CurrentExchange.Navigazione.Lista.Where(w => w.Parent_Id == Prec?.Id).ToList();
#pragma warning restore CS8604
#pragma warning disable CS8604
				List<Navigazione> lg = CurrentExchange.Navigazione.Lista.Where(w => w.Parent_Id == null).ToList();
#pragma warning restore CS8604
				if (lu.Count > 0)
				{
					// This is the last entry under the same parent in the list, which becomes the new entry's
					// Next_Id.
					return lu.Last();
				}
				return null;
			}
			return null;
		}

		private void CreateArticleDescriptions(DataRow dr
			, string fmt
			, Articolo a
			, IQuoteContext db
			, int Versione)
		{
			try
			{
				// Each mapping names a column suffix, formatted into a column name through fmt,
				// and the language UniqueIDs that receive the same text. This gives one
				// description per language.
				foreach (Tuple<string, List<string>> itm in columnMappings)
				{
					String cTxt = dr.Field<string>(String.Format(fmt, itm.Item1));
					foreach (var itmLang in itm.Item2)
					{
						Lingua l = CurrentExchange.Lingua.Lista.FirstOrDefault(x => x.UniqueID == itmLang);
						var ad = CreateArtDesc(a, l.Id, cTxt, Versione, db);
#pragma warning disable CS8602
						CurrentExchange.ArticoloDescrizione.Lista.Add(ad);
#pragma warning restore CS8602
					}
				}
			}
			catch (Exception ex)
			{
				// One exception ends the whole loop: descriptions added so far stay in the list,
				// the rest are skipped, and conErrori is not changed.
				new DataExchangeWriteLog
				{
					ProcessName = "UploadFile",
					ErrorID = 4346,
					ErrorMessage = ex.Message
				}.WriteLogEntry();
			}
		}

		internal List<string> ImportPriceList(DataTable dt, IQuoteContext db, Brand brand, Guid? DE_Id, ref int conErrori, bool EseguiDeleteAll = false)
        {
			if (DE_Id != null)
			{
				new DataExchangeWriteLog(DE_Id, null, true)
				{
					ProcessName = "UploadFile",
					ErrorID = 5491,
					ErrorMessage = "Prima"
				}.WriteLogEntry();
			}
			new DataExchangeWriteLog
			{
				ProcessName = "UploadFile",
				ErrorID = 5491,
				ErrorMessage = "Prima"
			}.WriteLogEntry();
			// The context created here serves both passes and is disposed after the second one.
			db = new IQuoteContext(DE_Id);
			List<string> RetValue = new List<string>();
			CurrentExchange = new DataExchange(DataExchangeType.PriceList);

			ProcessBrandExchange(DataExchangeType.PriceList, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault());
#pragma warning disable CS8602
			CurrentExchange.Brand = brand;
#pragma warning restore CS8602
			// Both passes share RetValue and conErrori, so their messages and error counts add up.
			// Each pass starts from a new CurrentExchange with the brand set again; they differ
			// only in the last flag.
			ImportPriceList(dt, ref RetValue, DE_Id, ref conErrori, db, dt.TableName, false);

			CurrentExchange = new DataExchange(DataExchangeType.PriceList);

			ProcessBrandExchange(DataExchangeType.PriceList, brand.Descrizione, brand.LastUpdateVersion.GetValueOrDefault());
#pragma warning disable CS8602
			CurrentExchange.Brand = brand;
#pragma warning restore CS8602
			ImportPriceList(dt, ref RetValue, DE_Id, ref conErrori, db, dt.TableName, true);

			db.Dispose();

			if (DE_Id != null)
			{
				new DataExchangeWriteLog(DE_Id, null, true)
				{
					ProcessName = "UploadFile",
					ErrorID = 5492,
					ErrorMessage = "Dopo"
				}.WriteLogEntry();
			}
			new DataExchangeWriteLog
			{
				ProcessName = "UploadFile",
				ErrorID = 5492,
				ErrorMessage = "Dopo"
			}.WriteLogEntry();
			return RetValue;
		}
	}
}
