/*
 * Helpers for the exchange controller. Records are collapsed into a dictionary by key, with
 * duplicate keys logged. A Base64 SHA-256 signature is built from method, path and API key.
 * Article descriptions whose language is not supported are cancelled and queued in the current
 * exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
public partial class SytavioDataExchangeController : DataExchangeBaseController
{
  /// <summary>
  /// Each key maps to the first record of its group, so later duplicates are dropped instead of
  /// making ToDictionary throw.
  /// </summary>
  private static Dictionary<RecordKey, ExchangeRecord> GroupToDictionaryWithLog<ExchangeRecord, RecordKey>(
    IEnumerable<ExchangeRecord> source,
    Func<ExchangeRecord, RecordKey> keySelector,
    Guid? recordId,
    string processName)
  {
    List<IGrouping<RecordKey, ExchangeRecord>> groups = source.GroupBy<ExchangeRecord, RecordKey>(keySelector).ToList<IGrouping<RecordKey, ExchangeRecord>>();
    List<IGrouping<RecordKey, ExchangeRecord>> duplicates = groups.Where<IGrouping<RecordKey, ExchangeRecord>>(g => g.Count<ExchangeRecord>() > 1).ToList<IGrouping<RecordKey, ExchangeRecord>>();
    if (duplicates.Count > 0)
    {
      // One log entry per call, no matter how many keys repeat; the message shows at most 10 of
      // them.
      new DataExchangeWriteLog(recordId, null, true)
      {
        ProcessName = processName,
        ErrorMessage = $"È stata rilevata una duplicazione del valore per {duplicates.Count} elementi. Esempio valori duplicati: {string.Join<RecordKey>(", ", duplicates.Select<IGrouping<RecordKey, ExchangeRecord>, RecordKey>(g => keySelector(g.First<ExchangeRecord>())).Take<RecordKey>(10))}"
      }.Write();
    }
    return groups.ToDictionary<IGrouping<RecordKey, ExchangeRecord>, RecordKey, ExchangeRecord>(g => keySelector(g.First<ExchangeRecord>()), g => g.First<ExchangeRecord>());
  }

  private static string ComputeSha256Signature(
    string method,
    string resourcePath,
    string apiKey)
  {
    using (SHA256 sha256 = SHA256.Create())
    {
      // Null parts become empty, so ("GET", null, "k") hashes the text "GET||k".
      byte[] bytes = Encoding.UTF8.GetBytes((method ?? string.Empty) + "|" + (resourcePath ?? string.Empty) + "|" + (apiKey ?? string.Empty));
      return Convert.ToBase64String(sha256.ComputeHash(bytes));
    }
  }

  private void CancelUnmatchedArticleLanguages(
    ILookup<Guid, ArticoloDescrizione> oldDeDict,
    Guid rifArticoloId,
    List<Guid> supportedLanguages,
    Brand brand,
    HashSet<string> updated,
    Func<ArticoloDescrizione, bool> condition)
  {
    // The ILookup indexer gives an empty sequence for an unknown article id, so the loop simply
    // does nothing.
    using (IEnumerator<ArticoloDescrizione> enumerator = oldDeDict[rifArticoloId].Where<ArticoloDescrizione>(condition).GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        ArticoloDescrizione current = enumerator.Current;
        Guid? languageId = current.RifLanguage_Id;
        // Descriptions without a language are left unchanged, and so are those in a supported
        // language.
        if (languageId.HasValue)
        {
          if (supportedLanguages.Contains(languageId.Value))
            continue;
          current.Status = Stato.Cancellato;
          current.LastUpdateVersion = brand.LastUpdateVersion;
          this.CurrentExchange.ArticoloDescrizione.Lista.Add(current);
          // The key is stored in updated to record this description as handled.
          updated.Add(this.BuildDescriptionKey(current.RifArticolo_Id, current.RifLanguage_Id));
        }
      }
    }
  }
}
}
