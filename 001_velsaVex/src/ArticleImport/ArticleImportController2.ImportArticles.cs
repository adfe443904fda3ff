/*
 * Imports one brand's articles from a source DataTable into the shared exchange lists by comparing
 * each row against the brand's stored articles. The method first resolves the supplier record for
 * the brand and loads the stored articles keyed by code. It then walks the rows: an unseen code
 * becomes a new article, and a known code is refreshed and queued only when a compared field
 * changed. A second table supplies photo and drawing file names per code. Stored codes missing
 * from every row are queued as deleted, and each failure is logged and counted rather than thrown.
 */
using System;
using System.Data;
using System.Linq;

using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

using Properties = velsaVex.Properties;

namespace ArticleImport
{
    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        /// <summary>
        /// Queues new, changed and deleted articles of the brand in CurrentExchange.Articolo.Lista,
        /// and the brand's supplier in CurrentExchange.Anagrafica.Lista. Returns 0 when no step
        /// failed and 2 when any row, the deletion pass or the setup raised an exception; each
        /// failure is written to the log first.
        /// </summary>
        internal int ImportArticles(DataTable dB_IQUOTE_s_Equal, DataTable macro_Families, IQuoteContext db, Brand brand, Guid? idThread)
        {
            // Counts caught exceptions: one per failing row, plus one each for the deletion pass
            // and the outer setup. Only whether the count is above zero reaches the caller.
            int error = 0;

            try
            {
                // The starting message is logged before any lookup, so it appears even when the
                // supplier or article query throws.
                ThreadManagerController.LogThreadError(idThread, string.Concat(StringTable.GetParameterName(1017744), brand.Descrizione, StringTable.GetParameterName(944260)));

                ThreadManagerController.SetThreadProgress(idThread, 0d);

                if (idThread != null)
                {
                    // Each log entry is written twice: to the thread-bound log only when a thread
                    // id is given, and always to the default log built by the parameterless
                    // constructor. The same pairing recurs for every message below.
                    new DataExchangeWriteLog(idThread, null, true)
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025060),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = brand.Descrizione
                    }.WriteData();
                }

                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = brand.Descrizione
                }.WriteData();

                string brandName = brand.Descrizione;

                // The supplier is matched by exact name and supplier type, searching first among
                // records already queued in this exchange, so a repeated import of the same name
                // reuses the queued record.
                var businessPartner = CurrentExchange.Anagrafica.Lista.FirstOrDefault(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == brandName);

                if (businessPartner == null)
                {
                    // Falls back to the stored suppliers and, failing that, creates one with a
                    // fresh Id. Whichever is found is queued once, so every article can point at
                    // its Id.
                    businessPartner = db.Anagrafiche.FirstOrDefault(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == brandName);

                    if (businessPartner == null)
                    {
                        businessPartner = new Anagrafica()
                        {
                            Ragionesociale = brandName,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore,
                        };
                    }

                    if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(x => x.Ragionesociale == brandName && x.Type == TipoAnagrafica.Fornitore) == null)
                    {
                        CurrentExchange.Anagrafica.Lista.Add(businessPartner);
                    }
                }

                // Loads the brand's stored articles of article type without change tracking, keyed
                // by code. ToDictionary throws on two articles with the same code or on a null
                // code; that lands in the outer catch, skips all rows and yields 2.
                var dic = db.Articoli.AsNoTracking().Where(x => x.RifBrand_Id != null && x.RifBrand_Id == brand.Id && x.Type == TipoArticolo.Articolo).ToDictionary(x => x.Codice, y => y);

                int rowNumber = 0;


                // Errors are caught per row, so a bad row is logged with its number and the loop
                // moves on to the next one.
                foreach (DataRow row in dB_IQUOTE_s_Equal.Rows)
                {
                    try
                    {
                        // Counted before any skip, so the logged row number is the 1-based
                        // position in the table including blank rows: a failure on the third row
                        // is logged as 3 even if the first row was blank.
                        rowNumber++;

                        bool getData = false;

                        var articleCode = row.Field<string>(EnumCache.Col(Backoffice.ITM_CODE));

                        // Rows without a code are ignored, and they never match a stored code in
                        // the deletion pass.
                        if (string.IsNullOrEmpty(articleCode))
                        {
                            continue;
                        }

                        // Only trailing spaces are removed, so "AB12  " matches the stored code
                        // "AB12" while " AB12" does not.
                        articleCode = articleCode.TrimEnd(' ');

                        // A code already queued in this exchange, for instance by a repeated row,
                        // is skipped, so the first row with that code wins.
                        if (CurrentExchange.Articolo.Lista.Any(x => x.Codice == articleCode))
                        {
                            continue;
                        }
                        else if (dic.TryGetValue(articleCode, out var item) == false || item == null)
                        {
                            // New article: the code doubles as the model, the record is active,
                            // and its supplier and brand links point at the records resolved
                            // above.
                            item = new Articolo()
                            {
                                Id = Guid.NewGuid(),
                                RefRevisione = null,
                                RifFornitore = null,
                                RifBrand_Id = brand.Id
                            };

                            item.Codice = articleCode;
                            item.Modello = articleCode;
                            item.Status = Stato.Attivo;
                            item.Dataupdate = DateTime.UtcNow;
                            item.Type = TipoArticolo.Articolo;

                            // The text cells pass through ConvertToDouble_Local and
                            // Convert_Gramms, whose parsing rules decide what blank or malformed
                            // cells become.
                            item.Larghezza = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Width)));
                            item.Profondita = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Depth)));
                            item.Altezza = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Height)));

                            item.LarghezzaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckWidth)));
                            item.ProfonditaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckDepth)));
                            item.AltezzaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckHeight)));

                            item.Peso = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.ItemWG)));
                            item.PesoImballo = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.PckWG))); ;

                            item.KwElettrico = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.Elek_rating)));
                            item.KwGas = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.GasKW)));
                            item.KwVapore = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.SteamKW)));

                            // Apostrophes in the code are doubled so the DataTable.Select filter
                            // literal stays valid: O'NEIL becomes 'O''NEIL'. Rows with F2 '2'
                            // supply Filephoto and rows with F2 '10' supply Filedwg. With several
                            // matches the first is used; with none the field is null.
                            var rowA = macro_Families.Select($"{EnumCache.Col(Backoffice.ITM_CODE)} = '{articleCode.Replace("'", "''")}' AND {EnumCache.Col(Backoffice.F2)} = '2'").FirstOrDefault();
                            item.Filephoto = rowA != null ? rowA.Field<string>(EnumCache.Col(Backoffice.Filename)) : null;

                            var rowB = macro_Families.Select($"{EnumCache.Col(Backoffice.ITM_CODE)} = '{articleCode.Replace("'", "''")}' AND {EnumCache.Col(Backoffice.F2)} = '10'").FirstOrDefault();
                            item.Filedwg = rowB != null ? rowB.Field<string>(EnumCache.Col(Backoffice.Filename)) : null;

                            item.FileRfa = null;

                            item.RifFornitore_Id = businessPartner.Id;

                            item.TipoAccessorio = null;

                            // New and refreshed articles take the brand's version plus one; for
                            // example, a brand at 7 stamps 8.
                            item.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            CurrentExchange.Articolo.Lista.Add(item);
                        }
                        else
                        {
                            // Existing article: getData turns true when any compared value differs
                            // from the row before it is overwritten. A stored article whose status
                            // is not active counts as changed, so an article marked deleted
                            // earlier is revived and queued.
                            getData |= item.Status != Stato.Attivo; item.Status = Stato.Attivo;
                            item.Modello = articleCode;
                            item.Dataupdate = DateTime.UtcNow;
                            item.Type = TipoArticolo.Articolo;

                            // Each converter is called twice, once to compare and once to assign,
                            // so the comparison and the stored value come from the same cell.
                            // Doubles are compared exactly: 120 against 120.0 is equal, but any
                            // rounding difference counts as a change.
                            getData |= item.Larghezza != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Width))); ; item.Larghezza = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Width)));
                            getData |= item.Profondita != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Depth))); ; item.Profondita = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Depth)));
                            getData |= item.Altezza != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Height))); ; item.Altezza = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.Height)));

                            getData |= item.LarghezzaImballo != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckWidth))); ; item.LarghezzaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckWidth)));
                            getData |= item.ProfonditaImballo != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckDepth))); ; item.ProfonditaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckDepth)));
                            getData |= item.AltezzaImballo != ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckHeight))); ; item.AltezzaImballo = ConvertToDouble_Local(row.Field<string>(EnumCache.Col(Backoffice.PckHeight)));

                            getData |= item.Peso != Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.ItemWG))); ; item.Peso = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.ItemWG)));
                            getData |= item.PesoImballo != Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.PckWG))); ; item.PesoImballo = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.PckWG)));


                            getData |= item.KwElettrico != Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.Elek_rating))); ; item.KwElettrico = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.Elek_rating)));
                            getData |= item.KwGas != Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.GasKW))); ; item.KwGas = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.GasKW)));
                            getData |= item.KwVapore != Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.SteamKW))); ; item.KwVapore = Convert_Gramms(row.Field<string>(EnumCache.Col(Backoffice.SteamKW)));

                            // A missing file row clears the stored name, and counts as a change
                            // only when a name was stored.
                            DataRow rowA = macro_Families.Select($"{EnumCache.Col(Backoffice.ITM_CODE)} = '{articleCode.Replace("'", "''")}' AND {EnumCache.Col(Backoffice.F2)} = '2'").FirstOrDefault();
                            if(rowA != null)
                            {
                                getData |= item.Filephoto != rowA.Field<string>(EnumCache.Col(Backoffice.Filename));
                                item.Filephoto = rowA.Field<string>(EnumCache.Col(Backoffice.Filename));
                            }
                            else
                            {
                                getData |= item.Filephoto != null;
                                item.Filephoto = null;
                            }

                            DataRow rowB = macro_Families.Select($"{EnumCache.Col(Backoffice.ITM_CODE)} = '{articleCode.Replace("'", "''")}' AND {EnumCache.Col(Backoffice.F2)} = '10'").FirstOrDefault();
                            if(rowB != null)
                            {
                                getData |= item.Filedwg != rowB.Field<string>(EnumCache.Col(Backoffice.Filename));
                                item.Filedwg = rowB.Field<string>(EnumCache.Col(Backoffice.Filename));
                            }
                            else
                            {
                                getData |= item.Filedwg != null;
                                item.Filedwg = null;
                            }

                            // Modello, Dataupdate, Type, the supplier link and the version are
                            // always overwritten but never compared, so a difference in these
                            // alone does not queue the article.
                            item.RifFornitore_Id = businessPartner.Id;

                            item.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            // Unchanged articles stay out of the exchange list, so only codes
                            // whose compared fields differ are passed on.
                            if (getData)
                            {
                                CurrentExchange.Articolo.Lista.Add(item);
                            }
                        }
                    }
                    catch (Exception exr)
                    {
                        // Logs the row number and message and counts the failure. Work on that row
                        // stops where it threw; for example, a new article that fails during
                        // creation is never queued.
                        if (idThread != null)
                        {
                            new DataExchangeWriteLog(idThread, null, true)
                            {
                                ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                                ErrorID = 5953,
                                RowNumber = rowNumber,
                                ErrorMessage = exr.Message
                            }.WriteData();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                            ErrorID = 5953,
                            RowNumber = rowNumber,
                            ErrorMessage = exr.Message
                        }.WriteData();

                        error++;
                    }


                }

                //get deleted
                try
                {

                    // Marks as deleted every stored article whose code appears in no import row.
                    // The comparison uses the cell with trailing spaces removed, as the import
                    // loop above does; the
                    // scan is rows times articles, e.g. 2,000 articles against 2,000 rows is
                    // 4,000,000 comparisons.
                    foreach (var x in dic)
                    {
                        bool found = false;

                        foreach (DataRow item in dB_IQUOTE_s_Equal.Rows)
                        {
                            var articleCode = item.Field<string>(EnumCache.Col(Backoffice.ITM_CODE))?.TrimEnd(' ');

                            // The stored key is never null here, and Equals against a null code
                            // returns false, so blank rows keep no article alive. A code skipped
                            // above because it was already queued still counts as found.
                            if (x.Key.Equals(articleCode))
                            {
                                found = true;
                            }
                        }

                        if (found == false)
                        {
                            // The dictionary entity is changed in place and queued with status
                            // Cancellato. It takes its own version plus one, not the brand's, so 5
                            // becomes 6.
                            x.Value.Status = Stato.Cancellato;

                            x.Value.LastUpdateVersion = x.Value.LastUpdateVersion + 1;

                            CurrentExchange.Articolo.Lista.Add(x.Value);
                        }
                    }
                }
                catch (Exception exr)
                {
                    // A failure here stops the pass at that article; articles queued before it
                    // stay queued.
                    if (idThread != null)
                    {
                        new DataExchangeWriteLog(idThread, null, true)
                        {
                            ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                            ErrorID = 5954,
                            ErrorMessage = exr.Message
                        }.WriteData();
                    }

                    new DataExchangeWriteLog()
                    {
                        ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                        ErrorID = 5954,
                        ErrorMessage = exr.Message
                    }.WriteData();

                    error++;
                }

            }
            catch (Exception ex)
            {
                // Catches failures outside the two inner handlers, such as in the supplier lookup
                // or the article query; after such a setup failure no row is processed.
                if (idThread != null)
                {
                    new DataExchangeWriteLog(idThread, null, true)
                    {
                        ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                        ErrorID = 5955,
                        ErrorMessage = ex.Message
                    }.WriteData();
                }

                new DataExchangeWriteLog()
                {
                    ProcessName = Properties.iQuote.BACKOFFICE_GC_AM_Name,
                    ErrorID = 5955,
                    ErrorMessage = ex.Message
                }.WriteData();
                error++;
            }

            // The completion message is logged on every path, including after failures.
            if (idThread != null)
            {
                new DataExchangeWriteLog(idThread, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = Properties.iQuote.BACKOFFICE_GC_IMPORT_COMPLETED
                }.WriteData();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1025060),
                ErrorMessage = Properties.iQuote.BACKOFFICE_GC_IMPORT_COMPLETED
            }.WriteData();

            // Maps any positive count to 2 and zero to 0, so the caller learns whether something
            // failed but not how many rows failed.
            return error > 0 ? 2 : error;
        }
    }
}
