/*
 * Reconciles article-to-tag links for one brand from the imported table's tag column against a tag
 * lookup read from a separator-delimited file on disk. Articles are found first among those
 * pending in CurrentExchange and then in the database, and stored links are loaded once per call
 * into no-tracking caches. Each row's tags can create new links, reactivate cancelled ones, or
 * cancel stored links the row no longer names. Every change is queued in
 * CurrentExchange.ArticoloTag.Lista, and start and end are logged around the work.
 */
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when the tag column is absent, the lookup file is missing, or the run finishes
        /// without exception, and 2 when an exception was caught; idLog may be null.
        /// </summary>
        internal int ImportArticleTags(System.Data.DataTable tabella, IQuoteContext context, Brand brand, Guid? idLog)
        {
           #region Stats
           var strBrand = brand.Descrizione;
           #endregion
           // A table without the tag column is skipped before any log entry is written.
           if (!tabella.Columns.Contains(DataExchangeTag.ART_TAG))
                 {
                    return 0;
                }
            #region Stats
            int errors = 0;


            new DataExchangeWriteLog(idLog)
                     {
                       ProcessName = StringTable.GetParameterName(1036964),
                       ErrorMessage = DataExchangeTag.ELAB_START,
                       parameters = strBrand,
                     }.Save();
            #endregion
            // The lookup file path is built by plain concatenation of the disk root and the
            // configured file name.
            var fileCsv = IQuoteContext.Disk + DataExchangeTag.FILE_TO_USE;
            if (!System.IO.File.Exists(fileCsv))
            {
                var strEr = "Download Failed from " +  fileCsv + StringTable.GetParameterName(1037085);
                // A missing file is logged under idLog only when one is given, and always once
                // more without it, with the same error id and message.
                if(idLog != null)
                {
                    new DataExchangeWriteLog(idLog, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1037176)
                        ,ErrorID = 5157
                        ,ErrorMessage = strEr
                    }.Save();
                }
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1037176)
                            , ErrorID = 5157
                            , ErrorMessage = strEr
                        }.Save();
                 
                return 0;
            }


             
                try
                {
                    // Each line becomes a key of fields 5 and 3, trimmed and lowercased and joined
                    // by a dash, plus "-" and field 12 unless ForceZeroCode is set, mapped to the
                    // Guid in field 0. A duplicate key, a short line or a bad Guid throws and ends
                    // the whole import in the catch below.
                    var azzeraLista = System.IO.File.ReadAllLines(fileCsv).Select(x => x.Split(DataExchangeTag.SEPARATOR)).ToDictionary(x => $"{x[5].Trim().ToLower()}-{x[3].Trim().ToLower()}{(DataExchangeTag.ForceZeroCode ? "" : ("-" + x[12].Trim().ToLower()))}", x => Guid.Parse(x[0].Trim().ToLower()));
                //METTO TUTTI I DATI IN CACHE ED ELABORO LA LISTA
                IDictionary<string, Articolo> articoloDict = context.Articoli.Where(x => x.RifBrand_Id == brand.Id && x.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(x => x.IdJoin, x => x);
                        // Stored links for the brand, including cancelled ones, are grouped per
                        // article id; the article dictionary above also throws if two articles
                        // share an IdJoin.
                        IDictionary<Guid, List<ArticoloTag>> articoloTagak = context.ArticoliTag.Include(x => x.Articolo).Where(x => x.Articolo.RifBrand_Id == brand.Id).AsNoTracking().ToList().GroupBy(x => x.Articolo_Id.Value).ToDictionary(x => x.Key, x => x.ToList());

                foreach (DataRow itm in tabella.Rows)
                {
                 
                    // The Articolo value is cut to its first 50 characters before lookup, so
                    // longer codes match on that prefix.
                    var IdJoin = (itm.Field<string>("Articolo")).Length > 50 ? (itm.Field<string>("Articolo")).Substring(0, 50) : (itm.Field<string>("Articolo"));

                    if (IdJoin != "")
                    {
                                if (!string.IsNullOrEmpty(itm.Field<string>(DataExchangeTag.ART_TAG)))
                                {
                                    // An article already pending in this exchange wins over the
                                    // database copy with the same IdJoin.
                                    var articolo = CurrentExchange.Articolo.Lista.FirstOrDefault(x => x.IdJoin == IdJoin);
                                            if (articolo == null)
                                            {
                                                articoloDict.TryGetValue(IdJoin, out articolo);
                                            }
                                            if (articolo != null)
                                            {
                                                // Tags are split on ';' and emptied entries dropped,
                                                // but not trimmed or lowercased, so a tag matches
                                                // only if it is already written in the key form
                                                // built above.
                                                var tagsStringSplit = (itm.Field<string>(DataExchangeTag.ART_TAG)).Split(';').ToList();
                                                tagsStringSplit.RemoveAll(x => string.Empty == x);
                                                var tagDistinct = tagsStringSplit.Distinct().ToList();
                                                // If the same article appears in several rows, each
                                                // row works on the same cached link list, so a later
                                                // row sees status changes made by an earlier one.
                                                if (!articoloTagak.TryGetValue(articolo.Id, out List<ArticoloTag> Lol))
                                                {
                                                    Lol = new List<ArticoloTag>();
                                                }

                                              
                                                List<string> checkTag = new List<string>();
                                                foreach (var tg in tagDistinct)
                                                {
                                                    // Tags with no entry in the lookup are ignored
                                                    // without a log entry.
                                                    if (azzeraLista.ContainsKey(tg))
                                                    {
                                                        var joinTag = CurrentExchange.Informazione.Lista.FirstOrDefault(x => x.Id == azzeraLista[tg]);
                                                        var at = Lol.FirstOrDefault(x => x.InformazioneTag_Id == azzeraLista[tg]);
                                                        // A new link is created only when the tag's
                                                        // Informazione is pending in this exchange; an
                                                        // existing active link is left as is and only
                                                        // recorded in checkTag.
                                                        if (at == null && joinTag != null)
                                                        {

                                                            // New links carry the brand's next version,
                                                            // LastUpdateVersion + 1, like every other change in
                                                            // this method.
                                                            at = new ArticoloTag()
                                                            {
                                                                Articolo_Id = articolo.Id,
                                                                InformazioneTag_Id = joinTag.Id,
                                                                Status = Stato.Attivo,
                                                                LastUpdateVersion = brand.LastUpdateVersion + 1,
                                                                Id = Guid.NewGuid(),
                                                            };
                                                            CurrentExchange.ArticoloTag.Lista.Add(at);

                                                        }
                                                        else if (at != null && at.Status == Stato.Cancellato)
                                                        {
                                                            // A stored link whose tag is listed again is made
                                                            // active with the next version.
                                                            at.Status = Stato.Attivo;
                                                            at.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                                            CurrentExchange.ArticoloTag.Lista.Add(at);
                                                        }
                                                        // checkTag holds the tags this row links, new or
                                                        // stored; the deletion pass below reads it.
                                                        if (at != null)
                                                            checkTag.Add(tg);
                                                    }

                                       
                                                }

                                           // Example: an article has stored links to tags A and B,
                                           // and the row lists only the key mapped to A. A's key
                                           // is in checkTag, B's key is not, so B is set to
                                           // Cancellato with the next version.
                                           foreach (var idTag in Lol)
                                            {
                                                // The first lookup entry whose Guid equals the
                                                // link's tag id is used, so when several keys share
                                                // a Guid only that first key is checked against
                                                // checkTag.
                                                var fnTag = azzeraLista.FirstOrDefault(x => x.Value == idTag.InformazioneTag_Id);
                                                // Links whose tag id has no entry in the lookup are
                                                // left untouched.
                                                if (!fnTag.Equals(default(KeyValuePair<string, Guid>)) )
                                                {
                                                if (!checkTag.Contains(fnTag.Key))
                                                {
                                                    // Already cancelled links are cancelled again and
                                                    // queued again with the new version.
                                                    idTag.Status = Stato.Cancellato;
                                                    idTag.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                                    CurrentExchange.ArticoloTag.Lista.Add(idTag);

                                                }
                                                }

                                            }

                                            }

                                }
                            }
                    }
                }


                catch (Exception errore)
                {
                    #region Stats
                    // Any exception stops processing of the remaining rows, while changes already
                    // queued in CurrentExchange stay queued.
                    new DataExchangeWriteLog(idLog)
                    {
                        ProcessName = StringTable.GetParameterName(1036964),
                        ErrorMessage = errore.Message,
                    }.Save();
                    if (idLog != null)
                    {
                        new DataExchangeWriteLog(idLog, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1037176),
                            ErrorID = 5157,
                            ErrorMessage = errore.Message,
                        }.Save();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(1037176),
                        ErrorID = 5157,
                        ErrorMessage = errore.Message,
                    }.Save();
                    // errors can only reach 1, since a single catch ends the loop.
                    errors++;
                    #endregion
                }              

                #region Stats
                // The end entry is written whether or not an exception was caught.
                new DataExchangeWriteLog(idLog)
                {
                    ProcessName = StringTable.GetParameterName(1036964),
                    ErrorMessage = DataExchangeTag.ELAB_END,
                    parameters = strBrand,
                }.Save();
                if (errors <= 0)
                {
                    return errors;
                }

                // Any caught error is reported as 2 rather than as the error count.
                return 2;
                #endregion
        }
        
    }
}
