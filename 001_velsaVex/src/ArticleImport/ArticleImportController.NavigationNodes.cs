/*
 * Builds navigation entries for an article import: section articles, their per-language short
 * descriptions, and navigation nodes tied to a navigation header, a parent and a sibling.
 * CreateArticleNavigation reuses a node already in the current exchange's navigation list when the
 * NavigationLink predicate matches. Otherwise it adds a section article, calls
 * AddArticleDescriptions to fill descriptions from the data set's language tables, and adds a
 * node. ImportNavigationRows turns a row list into a chain of nodes, looking articles up by ID.
 * Failures increment the shared errorCount reference and are logged twice, once with the process
 * id and once without.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ArticleImport
{
  internal partial class ArticleImportController : DataExchangeBaseController
  {
    private Navigazione CreateArticleNavigation(
      Navigazione parent,
      Navigazione next,
      NavigazioneTestata navigationHeader,
      DataRow row,
      int version,
      IQuoteContext context,
      int level,
      ref int errorCount,
      DataSet dataSet,
      Guid? processId)
    {
      // The parent and next nodes are stored on a NavigationLink so that its IsChildOf predicate
      // can test existing nodes against them.
      ArticleImportController.NavigationLink locals = new ArticleImportController.NavigationLink();
      locals.Parent = parent;
      locals.Next = next;
      Navigazione childNavigazione = null;
      try
      {
        // A matching node is returned as it is, and no article or description is created for it.
        Navigazione navigazione = CurrentExchange.Navigazione.Lista.Where<Navigazione>(locals.IsChildOf).FirstOrDefault<Navigazione>();
        if (navigazione == null)
        {
          Articolo articolo = new Articolo()
          {
            Id = Guid.NewGuid(),
            Type = TipoArticolo.Sezione,
            RifBrand_Id = new Guid?(this.CurrentExchange.Brand.Id),
            LastUpdateVersion = new int?(version)
          };
          // The article is added before its descriptions and node are built, so if a later step
          // throws it stays in the list even though the method returns null.
          this.CurrentExchange.Articolo.Lista.Add(articolo);
          // Level picks the supplier code column: 2 uses Liv2, any level above 2 uses Liv3, and 1
          // or lower, including 0, falls back to Liv1.
          string columnName = "COD_SUPPLIER_Liv1";
          if (level == 2)
            columnName = "COD_SUPPLIER_Liv2";
          else if (level > 2)
            columnName = "COD_SUPPLIER_Liv3";
          string str = row.Field<string>(columnName);
          this.AddArticleDescriptions(row, articolo, version, level, ref errorCount, dataSet, processId);
          childNavigazione = new Navigazione()
          {
            Id = Guid.NewGuid(),
            RadiceNavigazione_Id = new Guid?(navigationHeader.Id),
            Articolo_Id = new Guid?(articolo.Id),
            Parent_Id = locals.Parent?.Id,
            Next_Id = locals.Next?.Id,
            IdSupplier = str
          };
          this.CurrentExchange.Navigazione.Lista.Add(childNavigazione);
        }
        else
          childNavigazione = navigazione;
      }
      catch (Exception ex)
      {
        ++errorCount;
        new DataExchangeWriteLog(processId)
        {
          ProcessName = "GetNavigazioneRecursive",
          ErrorMessage = string.Format("Table {0} :, Error [{1}], Codice [{2}] - Descrizione [{3}]. Errore: {4}", row.Field<string>("RifCatalogo"), row.Field<string>("Error"), row.Field<string>("Cod"), row.Field<string>("TradDesc"), ex.Message)
        }.WriteLogEntry();
        new DataExchangeWriteLog()
        {
          ProcessName = "GetNavigazioneRecursive",
          ErrorMessage = string.Format("Table {0} :, Error [{1}], Codice [{2}] - Descrizione [{3}]. Errore: {4}", row.Field<string>("RifCatalogo"), row.Field<string>("Error"), row.Field<string>("Cod"), row.Field<string>("TradDesc"), ex.Message)
        }.WriteLogEntry();
        // A null return means no node was produced for this row; the error has already been
        // counted.
        return null;
      }
      return childNavigazione;
    }

    private void AddArticleDescriptions(
      DataRow row,
      Articolo articolo,
      int version,
      int level,
      ref int errorCount,
      DataSet dataSet,
      Guid? processId)
    {
      try
      {
        // Each table in the data set is a possible description source, and the column names are
        // recomputed per table because the language branches below overwrite them.
        for (int index = 0; index < dataSet.Tables.Count; ++index)
        {
          ArticleImportController.DescriptionColumnMap locals = new ArticleImportController.DescriptionColumnMap();
          string codeColumn = "COD_SUPPLIER_Liv1";
          if (level == 2)
            codeColumn = "COD_SUPPLIER_Liv2";
          else if (level > 2)
            codeColumn = "COD_SUPPLIER_Liv3";
          string descriptionColumn = "TRAD_DESCRIPTION_Liv1";
          if (level == 2)
            descriptionColumn = "TRAD_DESCRIPTION_Liv2";
          else if (level > 2)
            descriptionColumn = "TRAD_DESCRIPTION_Liv3";
          // The supplier code is read before the English or Spanish branch changes the code
          // column. At level 1 it therefore comes from COD_SUPPLIER_Liv1 even when that table is
          // searched on COD_SUPPLIER.
          string idSupplier = row.Field<string>(codeColumn);
          DataTable table = dataSet.Tables[index];
          // Tables whose upper-cased name contains SOURCE or BRAND are skipped.
          if (!table.TableName.ToUpper().Contains("SOURCE") && !table.TableName.ToUpper().Contains("BRAND"))
          {
            // Names matching none of the language words default to "ita". The checks run in order,
            // so a name containing both ENGLISH and FRENCH counts as English.
            locals.Description = "ita";
            if (table.TableName.ToUpper().Contains("ENGLISH"))
            {
              locals.Description = "eng";
              // For English and Spanish tables only level 1 changes. For example, a table named
              // "Catalog_English" at level 1 is searched on COD_SUPPLIER and read from
              // Lingua_TRAD_DESCRIPTION, while levels 2 and 3 keep the suffixed names.
              codeColumn = "COD_SUPPLIER";
              if (level == 2)
                codeColumn = "COD_SUPPLIER_Liv2";
              else if (level > 2)
                codeColumn = "COD_SUPPLIER_Liv3";
              descriptionColumn = "TRAD_DESCRIPTION";
              if (level == 2)
                descriptionColumn = "TRAD_DESCRIPTION_Liv2";
              else if (level > 2)
                descriptionColumn = "TRAD_DESCRIPTION_Liv3";
            }
            else if (table.TableName.ToUpper().Contains("SPANISH"))
            {
              locals.Description = "spa";
              codeColumn = "COD_SUPPLIER";
              if (level == 2)
                codeColumn = "COD_SUPPLIER_Liv2";
              else if (level > 2)
                codeColumn = "COD_SUPPLIER_Liv3";
              descriptionColumn = "TRAD_DESCRIPTION";
              if (level == 2)
                descriptionColumn = "TRAD_DESCRIPTION_Liv2";
              else if (level > 2)
                descriptionColumn = "TRAD_DESCRIPTION_Liv3";
            }
            else if (table.TableName.ToUpper().Contains("FRENCH"))
            {
              locals.Description = "fre";
            }
            else if (table.TableName.ToUpper().Contains("GERMAN"))
            {
              locals.Description = "ger";
            }
            else if (table.TableName.ToUpper().Contains("RUSSIAN"))
            {
              locals.Description = "rus";
            }
            else if (table.TableName.ToUpper().Contains("DUTCH"))
            {
              locals.Description = "dut";
            }
            else if (table.TableName.ToUpper().Contains("PORTUGUE"))
            {
              locals.Description = "por";
            }
            // With no language matched by MatchesLanguage, the table adds nothing.
            Lingua lingua = CurrentExchange.Lingua.Lista.Where<Lingua>(locals.MatchesLanguage).FirstOrDefault<Lingua>();
            if (lingua != null)
            {
              // Description columns in the language tables carry a "Lingua_" prefix, e.g.
              // Lingua_TRAD_DESCRIPTION_Liv2 at level 2.
              string languageDescriptionColumn = string.Format("Lingua_{0}", descriptionColumn);
              DataRow dataRow = null;
              // Single quotes are doubled so the code stays inside the filter literal. A null code
              // formats as an empty string, so the filter then matches rows whose code is empty.
              DataRow[] dataRowArray = table.Select(string.Format("{0} = '{1}'", codeColumn, idSupplier?.Replace("'", "''")));
              if (dataRowArray != null && dataRowArray.Count<DataRow>() > 0)
              {
                // Only the first matching row is used.
                dataRow = dataRowArray.First<DataRow>();
                ArticoloDescrizione articoloDescrizione = new ArticoloDescrizione()
                {
                  DescrizBreve = dataRow.Field<string>(languageDescriptionColumn),
                  Status = articolo.Status,
                  Dataupdate = new DateTime?(DateTime.UtcNow),
                  RifLanguage_Id = new Guid?(lingua.Id),
                  RifArticolo_Id = new Guid?(articolo.Id),
                  Id = Guid.NewGuid()
                };
                // The description takes the article's version so both carry the same import
                // version.
                articoloDescrizione.LastUpdateVersion = articolo.LastUpdateVersion;
                // Null or empty descriptions are dropped, so a language may end up without a
                // description.
                if (!string.IsNullOrEmpty(articoloDescrizione.DescrizBreve))
                  this.CurrentExchange.ArticoloDescrizione.Lista.Add(articoloDescrizione);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // One exception ends the loop, so tables after the failing one are not read; the error is
        // logged with id 6036 and counted once.
        new DataExchangeWriteLog(processId)
        {
          ProcessName = "MakeDescrizioni",
          ErrorMessage = ex.Message,
          ErrorID = 6036
        }.WriteLogEntry();
        new DataExchangeWriteLog()
        {
          ProcessName = "MakeDescrizioni",
          ErrorMessage = ex.Message,
          ErrorID = 6036
        }.WriteLogEntry();
        ++errorCount;
      }
    }

    private Navigazione ImportNavigationRows(
      List<DataRow> rows,
      IDictionary<string, Articolo> articlesByCode,
      DataExchange exchange,
      Navigazione parent,
      int version,
      NavigazioneTestata navigationHeader,
      ref int errorCount,
      Guid? processId)
    {
      // Holds the node from the previous iteration, which becomes the next node's Next_Id, and
      // finally the return value.
      Navigazione childNavigazione = null;
      try
      {
        using (List<DataRow>.Enumerator enumerator = rows.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            DataRow current = enumerator.Current;
            string key;
            // IDs are cut to their first 50 characters to form the lookup key; a null ID throws
            // here and is handled by the catch below.
            if (current.Field<string>("ID").Length <= 50)
            {
              key = current.Field<string>("ID");
            }
            else
            {
              int code = 50;
              key = current.Field<string>("ID").Substring(0, code);
            }
            Articolo articolo;
            // A missing article is not an error: the node is still created, with a null
            // Articolo_Id.
            if (!articlesByCode.TryGetValue(key, out articolo))
              articolo = null;
            // Each node's Next_Id points at the node created just before it, all under the same
            // parent and header, so rows A, B, C give A (Next null), B (Next A), C (Next B).
            childNavigazione = new Navigazione()
            {
              Id = Guid.NewGuid(),
              RadiceNavigazione_Id = new Guid?(navigationHeader.Id),
              Articolo_Id = (articolo == null ? new Guid?() : new Guid?(articolo.Id)),
              Parent_Id = parent?.Id,
              Next_Id = childNavigazione?.Id
            };
            // Nodes go into the exchange passed in, not into CurrentExchange.
            exchange.Navigazione.Lista.Add(childNavigazione);
          }
        }
      }
      catch (Exception ex)
      {
        // On failure, nodes already added stay in the list and the method returns the last one
        // added before the error. An empty row list returns null.
        new DataExchangeWriteLog(processId)
        {
          ProcessName = "GetNavigazione",
          RowNumber = new int?(-1),
          ErrorMessage = ex.Message,
          ErrorID = 6037
        }.WriteLogEntry();
        new DataExchangeWriteLog()
        {
          ProcessName = "GetNavigazione",
          RowNumber = new int?(-1),
          ErrorMessage = ex.Message,
          ErrorID = 6037
        }.WriteLogEntry();
        ++errorCount;
      }
      return childNavigazione;
    }
  }
}
