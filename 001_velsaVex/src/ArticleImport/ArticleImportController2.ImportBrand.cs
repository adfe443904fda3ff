/*
 * Turns rows of an imported DataTable into article descriptions and navigation entries for one
 * brand, collecting them in exchange lists rather than writing them straight to the database.
 * ImportDescriptions reads each language's description column, takes one backslash-separated
 * segment and adds a non-empty ArticoloDescrizione to CurrentExchange for every mapped language
 * code. BuildNavigation links rows that match a known article code into a chain of Navigazione
 * entries under a header. ImportBrand loads the brand's navigation header and articles without
 * tracking, hands row groups to ImportPriceList, then replaces CurrentExchange with a price-list
 * exchange and has ExchangeFileWriter build the brand's price list. Failures are logged with an
 * error ID and counted through errorCount rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Data.Entity;
using System.Linq.Expressions;

namespace ArticleImport
{
    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        /// <summary>
        /// Reads CurrentExchange and languageColumns, so both must be set before the call.
        /// segmentIndex picks which backslash-separated part of the cell is used. One exception
        /// stops all remaining languages, is logged as 5968 and increments errorCount once.
        /// </summary>
        private void ImportDescriptions(DataRow row, Articolo article, ref int errorCount, int segmentIndex)
        {
            try
            {
                foreach (KeyValuePair<string, List<string>> language in languageColumns)
                {
                    var columnName = "Descrizione";

                    // Only the keys IT, EN, FR and DE map to a suffixed column; any other key
                    // reads the plain Descrizione column.
                    switch (language.Key)
                    {
                        case "IT":
                            columnName = "DescrizioneIT";
                            break;
                        case "EN":
                            columnName = "DescrizioneEN";
                            break;
                        case "FR":
                            columnName = "DescrizioneFR";
                            break;
                        case "DE":
                            columnName = "DescrizioneDE";
                            break;
                        default:
                            columnName = "Descrizione";
                            break;
                    }

                    // One language key can list several language codes, and each code gets its own
                    // description row with the same text.
                    foreach (string languageCode in language.Value)
                    {
                        var lingua = CurrentExchange.Lingua.Lista.FirstOrDefault(l => l.Language == languageCode);
                        var description = row.Field<string>(columnName);
                        // A null cell becomes an empty string. Example: "Red chair \ Sedia rossa"
                        // with segmentIndex 1 yields "Sedia rossa" after trimming spaces, while
                        // segmentIndex 2 yields an empty string because only two segments exist.
                        var segments = (description ?? "").Split('\\');
                        description = segmentIndex < segments.Length ? segments[segmentIndex].Trim(' ') : "";

                        var articleDescription = new ArticoloDescrizione
                        {
                            DescrizBreve = description,
                            Status = article.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage_Id = lingua.Id,
                            RifArticolo_Id = article.Id,
                            Id = Guid.NewGuid()
                        };

                        articleDescription.LastUpdateVersion = article.LastUpdateVersion;

                        // Empty segments, including indexes past the last segment, add nothing to
                        // the list.
                        if (!articleDescription.DescrizBreve.Equals(""))
                        {
                            CurrentExchange.ArticoloDescrizione.Lista.Add(articleDescription);
                        }

                    }


                }
            }
            catch(Exception ex)
            {
                var log = new DataExchangeWriteLog
                {
                    ProcessName = "ArticoloDescrizione",
                    ErrorMessage = ex.Message,
                    ErrorID = 5968
                };
                log.WriteLogEntry();
                errorCount++;
            }
            
        }

        /// <summary>
        /// Walks rows in order and adds one Navigazione per row whose trimmed Codice is a key in
        /// articles; blank and unknown codes are skipped. Each entry's Next_Id points to the entry
        /// created just before it, so the chain runs from the last matched row back to the first.
        /// The returned entry is the last one created, or null if none was. An exception stops the
        /// loop and is logged as 5970, and entries already added stay in exchange.
        /// </summary>
        private Navigazione BuildNavigation(List<DataRow> rows, IDictionary<string, Articolo> articles, DataExchange exchange, Navigazione parent, NavigazioneTestata header, ref int errorCount)
        {

            Navigazione previous = null;

            try
            {

                foreach (DataRow row in rows)
                {

                    var code = row.Field<string>("Codice");

                    if (!string.IsNullOrWhiteSpace(code))
                    {
                        // Only trailing spaces are removed, so a code with leading spaces must
                        // match a dictionary key exactly as written.
                        code = code.TrimEnd(' ');

                        Articolo article;
                        var found = articles.TryGetValue(code, out article);

                        if (article != null)
                        {

                            Navigazione navigation = new Navigazione()
                            {
                                Id = Guid.NewGuid()
                            };

                            navigation.LastUpdateVersion = header.LastUpdateVersion;
                            navigation.RadiceNavigazione_Id = header.Id;
                            // A null parent leaves Parent_Id null, so the entries sit at the top
                            // level under the header.
                            navigation.Parent_Id = parent?.Id;
                            navigation.Articolo_Id = article.Id;
                            navigation.Next_Id = previous?.Id;

                            previous = navigation;

                            exchange.Navigazione.Lista.Add(previous);

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog
                {
                    ProcessName = "Navigazione",
                    ErrorMessage = ex.Message,
                    RowNumber = -1,
                    ErrorID = 5970
                };
                log.WriteLogEntry();
                errorCount++;
            }

            return previous;
        }

        /// <summary>
        /// messages collects the text returned by the price-list writer. errorCount is local here,
        /// so failures are visible only through the log.
        /// </summary>
        internal void ImportBrand(DataTable table, IQuoteContext context, Brand brand, Guid? referenceId, ref List<string> messages)
        {
            int errorCount = 0;

            try
            {

                if (brand.Parent != null)
                {
                    var parentDescription = brand.Parent.Descrizione;
                }

                if (brand == null)
                {
                    var log = new DataExchangeWriteLog
                    {
                        ProcessName = "Strutture",
                        RowNumber = -1,
                        ErrorMessage = string.Format("BrandId = {0} non trovato", brand.Descrizione)
                    };
                    log.WriteLogEntry();

                    var progressLog = new DataExchangeWriteLog();
                    progressLog.WriteMessage(string.Format("{0:dd/MM/yyyy HH:mm:ss} Parziale importazione", DateTime.UtcNow));
                }

                var headers = context.NavigazioniTestate;

                var header = headers.Where(h => h.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault<NavigazioneTestata>();

                // A missing header is logged but the import goes on, and header is then passed to
                // ImportPriceList as null.
                if (header == null)
                {
                    var log = new DataExchangeWriteLog
                    {
                        ProcessName = "Navigazioni (BRAND)",
                        RowNumber = -1,
                        ErrorMessage = string.Format("Navigazioni estesa con BrandId = {0} non trovata", brand.Id)
                    };
                    log.WriteLogEntry();

                    var progressLog = new DataExchangeWriteLog();
                    progressLog.WriteMessage(string.Format("{0:dd/MM/yyyy HH:mm:ss} Parziale importazione", DateTime.UtcNow));
                }

                // Groups all rows by the string form of Codice, so rows sharing a code are handled
                // together.
                var groups = table.Select().GroupBy(r => r["Codice"].ToString());

                var descriptionColumns = new List<string>();
                descriptionColumns = new List<string>()
                {
                    "DescrizioneIT",
                    "DescrizioneEN",
                    "DescrizioneFR",
                    "DescrizioneDE"
                };

                // Loads only type 0 articles of this brand, keyed by CodiceArticolo. ToDictionary
                // throws on a duplicate code, which lands in the outer catch and skips the rest of
                // the import.
                var articles = context.Articoli.Include(i => i.RifBrand).Where<Articolo>(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == 0).AsNoTracking().ToDictionary<Articolo, string, Articolo>(a => a.CodiceArticolo, a => a);

                foreach (var group in groups)
                {
                    // A group is processed only when its Codice value equals one of the four
                    // description column names.
                    if (descriptionColumns.Contains(group.Key))
                    {
                        ImportPriceList(articles, brand, ref messages, group, header, context);
                    }
                }

                // A new price-list exchange replaces CurrentExchange after the groups are
                // processed, and this new exchange is what the writer receives.
                CurrentExchange = new DataExchange(DataExchangeType.PriceList);
                CurrentExchange.Brand = brand;

                var writer = new ExchangeFileWriter();
                // The upper-cased brand name followed by " - " is passed as a prefix, and a
                // non-empty result string is added to messages.
                string result = writer.CreateBrandListino(brand, false, CurrentExchange, context, CurrentExchange.Brand.Descrizione.ToUpper() + " - ");

                if (!string.IsNullOrEmpty(result))
                {
                    messages.Add(result);
                }

                var finalLog = new DataExchangeWriteLog();
                finalLog.WriteMessage(string.Format("{0:dd/MM/yyyy HH:mm:ss} Parziale importazione", DateTime.UtcNow));

            }
            catch (Exception ex)
            {
                // Any exception in the import is logged as 5971; nothing is rethrown, so callers
                // see no failure.
                var log = new DataExchangeWriteLog
                {
                    ProcessName = "Strutture / prezzi",
                    ErrorID = 5971,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                errorCount++;
            }
        }
    }
}
