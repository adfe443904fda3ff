/*
 * Imports one brand's article links from DataTables. Each article row is matched to a known
 * article, and each link column on it, or on its matching row in a separate links table, is handed
 * to ImportArticleLink. Any stored link of that article that was not re-imported is marked deleted
 * and queued in CurrentExchange. Lookups are loaded once per call without change tracking, so the
 * row loop reads only in-memory maps. A failing row is logged and counted while the loop goes on,
 * but a failure while loading ends the import; either way the closing log entries are written.
 */
#nullable disable

using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;

namespace ArticleImport
{
  internal partial class ArticleImportController4 : DataExchangeBaseController
  {
    /// <summary>
    /// Returns 2 when brand or context is null or when any failure was counted, and otherwise
    /// returns errorCount, which is 0 unless ImportArticleLink lowered it through its ref argument.
    /// </summary>
    public int ImportBrandArticles(
      DataTable articlesTable,
      DataTable linksTable,
      IQuoteContext context,
      Brand brand,
      Guid? exchangeId)
    {
      // The brand sits in a capture object so the query lambdas and the loop all read the same
      // reference.
      ArticleImportController4.BrandCapture brandCapture = new ArticleImportController4.BrandCapture();
      brandCapture.brand = brand;
      // Nothing is loaded or changed on this path: only log entries are written before returning
      // 2.
      if (brandCapture.brand == null || context == null)
      {
        // Each of the three entries is written twice, first with exchangeId and then with the
        // parameterless constructor.
        DataExchangeWriteLog logEntry = new DataExchangeWriteLog(exchangeId, null, true);
        logEntry.ErrorID = 2000;
        logEntry.ProcessName = StringTable.GetParameterName(971373);
        logEntry.ErrorMessage = StringTable.GetParameterName(968555);
        // Falls back to a fixed string when the brand, or its description, is null.
        logEntry.parameters = brandCapture.brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brandCapture.brand.Descrizione;
        logEntry.Write();
        // The message embeds which input was missing, e.g. "True" for brand and "False" for
        // context when only the brand is null.
        new DataExchangeWriteLog(exchangeId, null, true)
        {
          ProcessName = StringTable.GetParameterName(971373),
          ErrorID = 4308,
          ErrorMessage = StringTable.GetParameterName(1016905) + (brandCapture.brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
        }.Write();
        new DataExchangeWriteLog(exchangeId, null, true)
        {
          ErrorID = 20000,
          ProcessName = StringTable.GetParameterName(971373),
          ErrorMessage = StringTable.GetParameterName(968594)
        }.Write();
        logEntry = new DataExchangeWriteLog();
        logEntry.ErrorID = 2000;
        logEntry.ProcessName = StringTable.GetParameterName(971373);
        logEntry.ErrorMessage = StringTable.GetParameterName(968555);
        logEntry.parameters = brandCapture.brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brandCapture.brand.Descrizione;
        logEntry.Write();
        new DataExchangeWriteLog()
        {
          ProcessName = StringTable.GetParameterName(971373),
          ErrorID = 4308,
          ErrorMessage = StringTable.GetParameterName(1016905) + (brandCapture.brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
        }.Write();
        new DataExchangeWriteLog()
        {
          ErrorID = 20000,
          ProcessName = StringTable.GetParameterName(971373),
          ErrorMessage = StringTable.GetParameterName(968594)
        }.Write();
        return 2;
      }
      // Counts per-row and whole-import failures, and is also passed by ref into
      // ImportArticleLink, which may add its own.
      int errorCount = 0;
      try
      {
        new DataExchangeWriteLog(exchangeId, null, false)
        {
          ProcessName = StringTable.GetParameterName(1030040),
          ErrorMessage = StringTable.GetParameterName(968555),
          parameters = brandCapture.brand.Descrizione
        }.Write();
        bool flag = this.GetImportFlag(context);
        bool matriceLibreria = this.IsMatriceLibreria(context);
        // Holds only this brand's items of type Articolo. ToDictionary throws on a duplicate key,
        // and that aborts the whole import through the outer catch.
        IDictionary<string, Articolo> articoliMap = context.Articoli
          .Where(a => a.RifBrand_Id == brandCapture.brand.Id && a.Type == TipoArticolo.Articolo)
          .AsNoTracking()
          .ToDictionary(
            DelegateCache.articoloKeySelector ?? (DelegateCache.articoloKeySelector = new Func<Articolo, string>(DelegateCache.Selectors.GetArticoloKey)),
            DelegateCache.articoloSelector ?? (DelegateCache.articoloSelector = new Func<Articolo, Articolo>(DelegateCache.Selectors.SelectArticolo)));
        // Holds every Allacciamento, not just this brand's. ImportArticleLink resolves link
        // columns against it.
        IDictionary<string, Allacciamento> allacciamentiMap = context.Allacciamenti
          .AsNoTracking()
          .ToDictionary(
            DelegateCache.linkKeySelector ?? (DelegateCache.linkKeySelector = new Func<Allacciamento, string>(DelegateCache.Selectors.LinkKeyOf)),
            DelegateCache.linkSelector ?? (DelegateCache.linkSelector = new Func<Allacciamento, Allacciamento>(DelegateCache.Selectors.LinkOf)));
        // The brand filter runs in the database, and IsBrandLink runs only after ToList
        // materializes the rows, so it is evaluated in memory.
        List<AllacciamentoArticolo> brandLinks = context.AllacciamentoArticolo
          .Include(x => x.Articolo)
          .Include(x => x.Allacciamento)
          .Include(x => x.Proprieta.Select(p => p.Proprieta.StrValue))
          .Include(x => x.Proprieta.Select(p => p.StrValue))
          .Where(x => x.Articolo.RifBrand_Id == brandCapture.brand.Id)
          .AsNoTracking()
          .ToList()
          .Where(DelegateCache.brandLinkFilter ?? (DelegateCache.brandLinkFilter = new Func<AllacciamentoArticolo, bool>(DelegateCache.Selectors.IsBrandLink)))
          .ToList();
        // Groups this brand's links by article id; used after each row to find that article's
        // previously stored links.
        Dictionary<Guid, List<AllacciamentoArticolo>> linksByArticle = brandLinks
          .GroupBy(DelegateCache.linkIdSelector ?? (DelegateCache.linkIdSelector = new Func<AllacciamentoArticolo, Guid>(DelegateCache.Selectors.LinkArticleIdOf)))
          .ToDictionary(
            DelegateCache.linkGroupKeySelector ?? (DelegateCache.linkGroupKeySelector = new Func<IGrouping<Guid, AllacciamentoArticolo>, Guid>(DelegateCache.Selectors.LinkGroupKeyOf)),
            DelegateCache.linkGroupSelector ?? (DelegateCache.linkGroupSelector = new Func<IGrouping<Guid, AllacciamentoArticolo>, List<AllacciamentoArticolo>>(DelegateCache.Selectors.LinkGroupToList)));
        // When several links share a pair key, only the first is kept; the map is passed to
        // ImportArticleLink.
        Dictionary<Tuple<Guid, Guid>, AllacciamentoArticolo> linkPairs = brandLinks
          .GroupBy(DelegateCache.linkPairKeySelector ?? (DelegateCache.linkPairKeySelector = new Func<AllacciamentoArticolo, Tuple<Guid, Guid>>(DelegateCache.Selectors.LinkPairKeyOf)))
          .ToDictionary(
            DelegateCache.linkPairGroupKeySelector ?? (DelegateCache.linkPairGroupKeySelector = new Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, Tuple<Guid, Guid>>(DelegateCache.Selectors.LinkPairGroupKeyOf)),
            DelegateCache.firstLinkSelector ?? (DelegateCache.firstLinkSelector = new Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, AllacciamentoArticolo>(DelegateCache.Selectors.FirstLinkOf)));
        List<string> linkColumns = new List<string>();
        IDictionary<string, DataRow> linkRows = null;
        // With a separate links table, link columns are those whose names end with a fixed suffix.
        // Without one, they are the article table's columns whose names contain a fixed text.
        if (linksTable != null)
        {
          foreach (DataColumn column in linksTable.Columns)
          {
            if (column.ColumnName.EndsWith(StringTable.GetParameterName(1037514)))
              linkColumns.Add(column.ColumnName);
          }
          linkColumns = linkColumns.Distinct().ToList();
          // Links rows are indexed by row code, and for repeated codes only the first row is kept.
          linkRows = linksTable.AsEnumerable()
            .GroupBy(DelegateCache.rowCodeSelector ?? (DelegateCache.rowCodeSelector = new Func<DataRow, string>(DelegateCache.Selectors.RowCodeOf)))
            .ToDictionary(
              DelegateCache.rowGroupKeySelector ?? (DelegateCache.rowGroupKeySelector = new Func<IGrouping<string, DataRow>, string>(DelegateCache.Selectors.RowGroupKeyOf)),
              DelegateCache.firstRowSelector ?? (DelegateCache.firstRowSelector = new Func<IGrouping<string, DataRow>, DataRow>(DelegateCache.Selectors.FirstRowOf)));
        }
        else
        {
          foreach (DataColumn column in articlesTable.Columns)
          {
            if (column.ColumnName.Contains(StringTable.GetParameterName(1037448)))
            {
              linkColumns.Add(column.ColumnName);
              linkColumns = linkColumns.Distinct().ToList();
            }
          }
        }
        foreach (DataRow row in articlesTable.Rows)
        {
          try
          {
            // Carries the row code into the predicate used against the exchange's pending
            // articles.
            ArticleImportController4.RowCodeFilter rowCodeFilter = new ArticleImportController4.RowCodeFilter();
            List<string> report = new List<string>();
            // The report starts with a header line, so it is written to disk only when something
            // was appended after it.
            report.Add(StringTable.GetParameterName(1025767));
            // Codes are cut to 50 characters, so a 60-character code matches by its first 50. A
            // null code makes Length throw, which the per-row catch logs and counts.
            rowCodeFilter.rowCode = row.Field<string>(StringTable.GetParameterName(6454)).Length > 50 ? row.Field<string>(StringTable.GetParameterName(6454)).Substring(0, 50) : row.Field<string>(StringTable.GetParameterName(6454));
            // Articles already pending in the current exchange take precedence over those loaded
            // from the database. A code found in neither throws and fails only this row.
            Articolo articolo = CurrentExchange.Articolo.Lista.Where(new Func<Articolo, bool>(rowCodeFilter.MatchesArticleCode)).FirstOrDefault();
            if (articolo == null)
            {
              articoliMap.TryGetValue(rowCodeFilter.rowCode, out articolo);
              if (articolo == null)
                throw new Exception(string.Format(StringTable.GetParameterName(970657), rowCodeFilter.rowCode, brandCapture.brand.Id));
            }
            // With no links table the article row itself supplies link values. With one, a code
            // missing from it leaves linkRow null, so no links are imported and every stored link
            // of the article is then marked deleted.
            DataRow linkRow = row;
            if (linkRows != null)
              linkRows.TryGetValue(rowCodeFilter.rowCode, out linkRow);
            List<AllacciamentoArticolo> importedLinks = new List<AllacciamentoArticolo>();
            if (linkRow != null)
            {
              foreach (string column in linkColumns)
              {
                // Links-table columns are processed even when empty, while columns on the article
                // row are skipped when null or empty.
                if (linkRows != null || !string.IsNullOrEmpty(linkRow.Field<string>(column)))
                {
                  AllacciamentoArticolo link = null;
                  // errorCount is passed by reference so ImportArticleLink can add its own failures to
                  // the count.
                  string message = this.ImportArticleLink(linkRow, row, column, allacciamentiMap, articolo, brandCapture.brand, linkPairs, ref errorCount, ref link);
                  if (link != null)
                    importedLinks.Add(link);
                  if (!string.IsNullOrEmpty(message))
                    report.Add(message);
                }
              }
            }
            if (report.Count > 1)
            {
              // CreateDirectory does nothing if the folder already exists. The report file is
              // named after the article's drawing file without extension, plus a fixed suffix.
              Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), brandCapture.brand.LibraryFolder));
              File.WriteAllLines(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), brandCapture.brand.LibraryFolder, Path.GetFileNameWithoutExtension(articolo.Filedwg) + StringTable.GetParameterName(1017389)), report);
            }
            List<AllacciamentoArticolo> existingLinks;
            // Articles with no stored links get an empty list, so nothing is deleted for them.
            foreach (AllacciamentoArticolo existingLink in linksByArticle.TryGetValue(articolo.Id, out existingLinks) ? existingLinks : new List<AllacciamentoArticolo>())
            {
              ArticleImportController4.PendingLink pendingLink = new ArticleImportController4.PendingLink();
              pendingLink.link = existingLink;
              // A stored link that IsAlreadyAdded matches against none of the imported links is
              // treated as removed from the source.
              if (!importedLinks.Any(new Func<AllacciamentoArticolo, bool>(pendingLink.IsAlreadyAdded)))
              {
                // The deleted link is stamped one version past the brand's, e.g. 7 becomes 8, and
                // is only queued in the exchange list here, not saved.
                pendingLink.link.LastUpdateVersion = brandCapture.brand.LastUpdateVersion + 1;
                pendingLink.link.Stato = Stato.Cancellato;
                CurrentExchange.AllacciamentoArticolo.Lista.Add(pendingLink.link);
              }
            }
          }
          catch (Exception ex)
          {
            // A row failure is logged and counted, and the loop moves on to the next row.
            new DataExchangeWriteLog(exchangeId, null, false)
            {
              ProcessName = StringTable.GetParameterName(1030040),
              ErrorMessage = ex.ToString()
            }.Write();
            // The second entry is written only when an exchange id exists, while the unscoped copy
            // below is always written.
            if (exchangeId.HasValue)
              new DataExchangeWriteLog(exchangeId, null, true)
              {
                ProcessName = StringTable.GetParameterName(1025851),
                ErrorID = 5163,
                ErrorMessage = ex.ToString()
              }.Write();
            new DataExchangeWriteLog()
            {
              ProcessName = StringTable.GetParameterName(1025851),
              ErrorID = 5163,
              ErrorMessage = ex.ToString()
            }.Write();
            ++errorCount;
          }
        }
      }
      catch (Exception ex)
      {
        // Reached when loading the maps or the columns fails. No further rows are processed after
        // that.
        new DataExchangeWriteLog(exchangeId, null, false)
        {
          ProcessName = StringTable.GetParameterName(1030040),
          ErrorMessage = ex.ToString()
        }.Write();
        if (exchangeId.HasValue)
          new DataExchangeWriteLog(exchangeId, null, true)
          {
            ProcessName = StringTable.GetParameterName(1025851),
            ErrorID = 5180,
            ErrorMessage = ex.ToString()
          }.Write();
        new DataExchangeWriteLog()
        {
          ProcessName = StringTable.GetParameterName(1025851),
          ErrorID = 5180,
          ErrorMessage = ex.ToString()
        }.Write();
        ++errorCount;
      }
      // The closing entries are written on every path past the guard, including after an outer
      // failure.
      new DataExchangeWriteLog(exchangeId, null, false)
      {
        ProcessName = StringTable.GetParameterName(1030040),
        ErrorMessage = StringTable.GetParameterName(968594),
        parameters = brandCapture.brand.Descrizione
      }.Write();
      if (exchangeId.HasValue)
        new DataExchangeWriteLog(exchangeId, null, true)
        {
          ErrorID = 20000,
          ProcessName = StringTable.GetParameterName(971373),
          ErrorMessage = StringTable.GetParameterName(968594)
        }.Write();
      new DataExchangeWriteLog()
      {
        ErrorID = 20000,
        ProcessName = StringTable.GetParameterName(971373),
        ErrorMessage = StringTable.GetParameterName(968594)
      }.Write();
      // Any positive count collapses to 2; for example, three failed rows return 2, the same code
      // as missing inputs.
      if (errorCount <= 0)
        return errorCount;
      return 2;
    }
  }
}
