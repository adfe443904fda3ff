/*
 * Turns one imported record's article code into a leaf navigation node under a parent and adds it
 * to the current exchange's navigation list. Any failure is counted and logged as a warning
 * instead of stopping the import.
 */
using System;
using System.Collections.Generic;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;

namespace ArticleImport
{
	internal partial class LanlaliaProductImport : DataExchangeBaseController
	{

		#region DEFINIZIONI

		private Navigazione AddFoglia(
			dynamic obj,
			Navigazione padre,
			IDictionary<string, Articolo> artsDb,
			NavigazioneTestata nt,
			Guid? ThreadID,
			ref int warnings)
		{

			Navigazione n = null;

			try
			{
				Navigazione np = FindLastNavigazione(padre);
				// The code is trimmed and cut to at most 50 characters before lookup, so a
				// 60-character code is matched on its first 50 only.
				string artCod = Trim(obj.ARTCOD.Value).Length > 50
					? Trim(obj.ARTCOD.Value).Substring(0, 50)
					: Trim(obj.ARTCOD.Value);

				// An empty code adds nothing and returns np rather than null.
				if (artCod == "")
					return np;

				artsDb.TryGetValue(artCod, out Articolo art);
				if (art == null)
					throw new Exception(String.Format(StringTable.GetParameterName(975365), Trim(obj.ARTCOD.Value)));

				// Next_Id takes np's Id, and Parent_Id stays null when padre is null.
				n = new Navigazione
				{
					Id = Guid.NewGuid(),
					RadiceNavigazione_Id = nt.Id,
					Articolo_Id = art.Id,
					Parent_Id = padre?.Id,
					Next_Id = np?.Id
				};

				CurrentExchange.Navigazione.Lista.Add(n);
			}
			catch (Exception e)
			{
				// Any failure, including an unknown article code, raises the caller's warning
				// count through the ref parameter and makes the method return null. With a
				// ThreadID the entry is written twice: once to the thread log and once to the
				// general log.
				warnings++;

				if (ThreadID.HasValue)
					new DataExchangeWriteLog(ThreadID, null, true)
					{
						ProcessName = StringTable.GetParameterName(975442),
						ErrorID = 4345,
						ErrorMessage = String.Format(StringTable.GetParameterName(927100), e.Message)
					}.WriteLogEntry();

				new DataExchangeWriteLog
				{
					ProcessName = StringTable.GetParameterName(975442),
					ErrorID = 4345,
					ErrorMessage = String.Format(StringTable.GetParameterName(927100), e.Message)
				}.WriteLogEntry();

				return null;
			}
			return n;
		}
		#endregion
	}
}
