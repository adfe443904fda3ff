/*
 * Reconciles one article's block records, each a pair of drawing and Revit files, with the import
 * rows for that article's code. Stored blocks are grouped by article, drawing file and Revit file,
 * and the highest-version block in each group becomes the kept one, while its duplicates are
 * cancelled. Blocks already queued and not cancelled in the current exchange then replace stored
 * ones with the same key. Each row then creates or reactivates a block, and keys no row touched
 * are cancelled. Every changed block is appended to the exchange list with the brand's next
 * version number.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
	{
        private int SyncArticoloBlocks(System.Collections.Generic.IDictionary<string, List<DataRow>> rowsByCode, Articolo articolo, Brand brand, System.Collections.Generic.IDictionary<Guid, System.Collections.Generic.List<ArticoloBlocco>> blocksByArticle, bool includeRfa, Guid? logId)
		{
			int errorCount = 0;
			int result;
			try
			{
				List<string> handledKeys = new List<string>();
				List<DataRow> rows;
				// With no rows for the code, no key is handled, so every mapped block is cancelled
				// below.
				if (!rowsByCode.TryGetValue(articolo.Codice, out rows))
				{
					rows = new List<DataRow>();
				}
				Dictionary<string, ArticoloBlocco> blocksByKey = new Dictionary<string, ArticoloBlocco>();
				List<ArticoloBlocco> existingBlocks;
				if (blocksByArticle.TryGetValue(articolo.Id, out existingBlocks))
				{
					// Null file names format as empty text, so these keys match the ones built
					// with ?? "" further down.
					foreach (IGrouping<string, ArticoloBlocco> group in from g in existingBlocks
						group g by string.Format("{0}_{1}_{2}", g.Articolo_Id, g.Filedwg, g.FileRfa))
					{
						List<ArticoloBlocco> ordered = (from b in @group
						orderby b.LastUpdateVersion descending
						select b).ToList<ArticoloBlocco>();
						// Sorting int? descending puts nulls last, so a versioned block is
						// preferred over an unversioned one.
						blocksByKey[group.Key] = ordered[0];
						for (int i = 1; i < ordered.Count; i++)
						{
							ArticoloBlocco duplicate = ordered[i];
							duplicate.Status = new Stato?(Stato.Cancellato);
							// The next version is the brand's plus one: brand version 7 gives 8,
							// and a null brand version gives 1.
							duplicate.LastUpdateVersion = new int?(brand.LastUpdateVersion.GetValueOrDefault() + 1);
							CurrentExchange.ArticoloBlocco.Lista.Add(duplicate);
						}
					}
				}
				using (IEnumerator<ArticoloBlocco> enumerator = (from bl in CurrentExchange.ArticoloBlocco.Lista
				where bl.Articolo_Id == new Guid?(articolo.Id) && bl.Status != new Stato?(Stato.Cancellato)
				select bl).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ArticoloBlocco pendingBlock = enumerator.Current;
						string key = string.Format("{0}_{1}_{2}", articolo.Id, pendingBlock.Filedwg ?? "", pendingBlock.FileRfa ?? "");
						blocksByKey[key] = pendingBlock;
					}
				}
				foreach (DataRow dataRow in rows)
				{
					string dwgFile = dataRow.Field<string>("BlockImagePath");
					// Without Revit files the key ends in an empty segment, such as "{id}_a.dwg_".
					string rfaFile = includeRfa ? dataRow.Field<string>("BlockRfa") : "";
					// Rows with neither file are skipped and do not count as handled.
					if (!string.IsNullOrWhiteSpace(dwgFile) || !string.IsNullOrWhiteSpace(rfaFile))
					{
						string blockKey = string.Format("{0}_{1}_{2}", articolo.Id, dwgFile ?? "", rfaFile ?? "");
						// The handledKeys check stops repeated rows with the same files from
						// creating the block twice.
						if (!blocksByKey.ContainsKey(blockKey) && !handledKeys.Contains(blockKey))
						{
							ArticoloBlocco newBlock = new ArticoloBlocco
							{
								Id = Guid.NewGuid(),
								Articolo = articolo,
								Articolo_Id = new Guid?(articolo.Id),
								Filedwg = dwgFile,
								FileRfa = rfaFile,
								Status = new Stato?(Stato.Attivo),
								LastUpdateVersion = new int?(brand.LastUpdateVersion.GetValueOrDefault() + 1)
							};
							handledKeys.Add(blockKey);
							CurrentExchange.ArticoloBlocco.Lista.Add(newBlock);
						}
						else if (blocksByKey.ContainsKey(blockKey))
						{
							ArticoloBlocco existingBlock = blocksByKey[blockKey];
							// A block is reactivated and queued only for the first row that
							// matches its key.
							if (!handledKeys.Contains(blockKey))
							{
								handledKeys.Add(blockKey);
								if (existingBlock != null)
								{
									existingBlock.Status = new Stato?(Stato.Attivo);
									existingBlock.LastUpdateVersion = new int?(brand.LastUpdateVersion.GetValueOrDefault() + 1);
									CurrentExchange.ArticoloBlocco.Lista.Add(existingBlock);
								}
							}
						}
					}
				}
				using (IEnumerator<string> keyEnumerator = blocksByKey.Keys.GetEnumerator())
				{
					while (keyEnumerator.MoveNext())
					{
						string staleKey = keyEnumerator.Current;
						// A key that no row matched is treated as stale.
						if (!handledKeys.Contains(staleKey))
						{
							ArticoloBlocco staleBlock = blocksByKey[staleKey];
							staleBlock.Status = new Stato?(Stato.Cancellato);
							staleBlock.LastUpdateVersion = new int?(brand.LastUpdateVersion.GetValueOrDefault() + 1);
							CurrentExchange.ArticoloBlocco.Lista.Add(staleBlock);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// When a log id is given, the error is written under that id with the article
				// code, and also to the general log.
				Guid? guid = logId;
				if (guid != null)
				{
					new DataExchangeWriteLog(guid, null, true)
					{
						ProcessName = "MigrationArticleLinkedBlock " + articolo.Codice,
						ErrorID = 5177,
						ErrorMessage = ex.Message
					}.SaveErrorLogToMongoDB();
				}
				new DataExchangeWriteLog
				{
					ProcessName = "MigrationArticleLinkedBlock",
					ErrorID = 5177,
					ErrorMessage = ex.Message
				}.SaveErrorLogToMongoDB();
				// Any exception returns 1, so the caller can add up failed articles.
				result = errorCount + 1;
				return result;
			}
			result = errorCount;
			return result;
		}
	}
}
