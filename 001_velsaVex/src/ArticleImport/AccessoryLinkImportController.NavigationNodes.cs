/*
 * Creates the navigation records that place articles in a brand's navigation tree, and runs a
 * brand price-list export. CreateSectionNode builds a new section article, gives it per-language
 * descriptions through AddArticleDescriptions, and makes a node that points at the given parent
 * and next nodes. It does nothing if CurrentExchange already holds a node with that same pair.
 * BuildNavigationChain turns matching data rows into chained nodes in the supplied exchange.
 * ExportBrandPriceList loads the brand's navigation header and articles, exports price-list files,
 * and then writes the brand listino through a fresh exchange.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lapis;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns null both for an existing node with the same Parent_Id/Next_Id pair and on an
        /// exception, so a caller can tell them apart only by numErr. When both arguments are null,
        /// a node with no parent and no next counts as the match.
        /// </summary>
        private Navigazione CreateSectionNode(Navigazione livelloPrecedenteAttuale,
            Navigazione livelloSuccessivoAttuale, NavigazioneTestata navigazioneTestata, DataRow row,
            IQuoteContext context, ref int numErr)
        {
            try
            {
                var articolo = CurrentExchange.Navigazione.Lista.FirstOrDefault(a =>
                    a.Parent_Id == livelloPrecedenteAttuale?.Id &&
                    a.Next_Id == livelloSuccessivoAttuale?.Id);

                if (articolo != null)
                {
                    return null;
                }

                var navigazione = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione_Id = navigazioneTestata.Id
                };

                // The section article takes the header's LastUpdateVersion, which its descriptions
                // later copy.
                var articoloNav = new Articolo
                {
                    Id = Guid.NewGuid(),
                    Type = TipoArticolo.Sezione,
                    LastUpdateVersion = navigazioneTestata.LastUpdateVersion,
                    RifBrand_Id = CurrentExchange.Brand.Id
                };

                // The article is in the list before its descriptions are built, so it stays there
                // even if building the descriptions fails; that failure is counted inside
                // AddArticleDescriptions.
                CurrentExchange.Articolo.Lista.Add(articoloNav);
                AddArticleDescriptions(row, articoloNav, ref numErr);
                navigazione.Articolo_Id = articoloNav.Id;
                navigazione.Parent_Id = livelloPrecedenteAttuale?.Id;
                navigazione.Next_Id = livelloSuccessivoAttuale?.Id;

                // The node is returned but not added to CurrentExchange.Navigazione.Lista here;
                // the caller must add it.
                return navigazione;
            }
            catch (Exception ex)
            {
                numErr++;
                new DataExchangeWriteLog
                    {
                        ProcessName = StringTable.GetParameterName(975309),
                        ErrorMessage = string.Format(StringTable.GetParameterName(948774), row.Field<string>(StringTable.GetParameterName(1026139)), ex.Message),
                        ErrorID = 5385
                    }
                    .WriteLogEntry();
            }

            return null;
        }

        /// <summary>
        /// Makes one description per pair of column key and language code mapped to that key, so
        /// one column's texts are repeated for each of its languages. Any exception stops all
        /// remaining pairs and adds one to numErr.
        /// </summary>
        private void AddArticleDescriptions(DataRow row, Articolo to, ref int numErr)
        {
            try
            {
                foreach (var keyValuePair in descriptionColumns)
                {
                    foreach (var lgcod in keyValuePair.Value)
                    {
                        // An unknown code leaves langua null, so reading its Id throws and the
                        // catch below ends the whole loop.
                        var langua = CurrentExchange.Lingua.Lista.FirstOrDefault(a => a.Lgcod.Equals(lgcod));
                        // These reads depend only on the column key, not on lgcod.
                        var descrizBreve = GetDescriptionField(TipoDescrizione.Navigazione, row, keyValuePair.Key);
                        var descrizCompleta = GetDescriptionField(TipoDescrizione.DescrizioneLunga, row, keyValuePair.Key);

                        var articoloDescrizione = new ArticoloDescrizione
                        {
                            DescrizBreve = descrizBreve,
                            DescrizCompleta = descrizCompleta,
                            Status = to.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage_Id = langua.Id,
                            RifArticolo_Id = to.Id,
                            Id = Guid.NewGuid()
                        }; 
                        articoloDescrizione.LastUpdateVersion = to.LastUpdateVersion;

                        // Only an exactly empty short text is dropped; text made only of
                        // whitespace is kept.
                        if (!articoloDescrizione.DescrizBreve.Equals(string.Empty))
                        {
                            CurrentExchange.ArticoloDescrizione.Lista.Add(articoloDescrizione);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                    {
                        ProcessName = StringTable.GetParameterName(1026173),
                        ErrorMessage = ex.Message,
                        ErrorID = 5386
                    }
                    .WriteLogEntry();
                numErr++;
            }
        }


        /// <summary>
        /// Links matching rows into a chain under one parent. Each new node's Next_Id points at the
        /// node made for the previous matching row. For example, codes "A", "" and "B " give node
        /// N1 for A with a null Next_Id. The empty code is skipped. "B" gives node N2 with Next_Id
        /// set to N1.Id, and N2 is returned.
        /// </summary>
        private Navigazione BuildNavigationChain(List<DataRow> rows, IDictionary<string, Articolo> articoliDatabase,
            velsaVex.DataExchange.DataExchange de, Navigazione livelloPrecedenteAttuale, NavigazioneTestata navigazioneTestata,
            ref int numErr)
        {
            Navigazione livelloSuccessivoAttuale = null;

            try
            {
                foreach (var row in rows)
                {
                    var cod = row.Field<string>(StringTable.GetParameterName(1025095));
                    if (string.IsNullOrWhiteSpace(cod))
                    {
                        continue;
                    }

                    // Only trailing spaces are removed; leading spaces stay part of the dictionary
                    // key.
                    cod = cod.TrimEnd(' ');
                    Articolo artSezione;
                    if (!articoliDatabase.TryGetValue(cod, out artSezione))
                    {
                        continue;
                    }

                    var navigazione = new Navigazione
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = navigazioneTestata.Id,
                        Articolo_Id = artSezione.Id
                    };
                    navigazione.Parent_Id = livelloPrecedenteAttuale?.Id;
                    navigazione.Next_Id = livelloSuccessivoAttuale?.Id;

                    livelloSuccessivoAttuale = navigazione;
                    de.Navigazione.Lista.Add(livelloSuccessivoAttuale);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                    {
                        ProcessName = StringTable.GetParameterName(1026220),
                        RowNumber = -1,
                        ErrorMessage = ex.Message,
                        ErrorID = 5387
                    }
                    .WriteLogEntry();
                numErr++;
            }

            // This is null when no row matched. After an exception it is the last node added
            // before the failure, and the earlier nodes stay in de.
            return livelloSuccessivoAttuale;
        }


        /// <summary>
        /// Exceptions are logged but not counted or rethrown, so the caller learns the outcome only
        /// through warningMessages.
        /// </summary>
        internal void ExportBrandPriceList(
            DataTable CatalogoBrand,
            IQuoteContext context,
            velsaVex.Models.Brand Brand,
            Guid? rifDatiInput,
            ref List<string> warningMessages)
        {
            try
            {
                if (Brand.Parent != null)
                {
                    var tmp = Brand.Parent.Descrizione;
                }

                if (Brand == null)
                {
                    new DataExchangeWriteLog
                        {
                            ProcessName = StringTable.GetParameterName(20627),
                            RowNumber = -1,
                            ErrorMessage = string.Format(StringTable.GetParameterName(970006), Brand.Descrizione),
                        }
                        .WriteLogEntry();

                    new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }

                // Takes the first header for the brand without tracking. If there is none, a log
                // entry is written but the export goes on and passes null to ExportPriceListFile.
                var navigazioneTestateActive = context.NavigazioniTestate.Where(n => n.Brand.Id == Brand.Id)
                    .AsNoTracking().FirstOrDefault();

                if (navigazioneTestateActive == null)
                {
                    new DataExchangeWriteLog
                        {
                            ProcessName = StringTable.GetParameterName(975582),
                            RowNumber = -1,
                            ErrorMessage = string.Format(StringTable.GetParameterName(1026269), Brand.Id),
                        }
                        .WriteLogEntry();

                    new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }

                var articoliTableName = new List<string>
                {
                    StringTable.GetParameterName(1026344)
                };

                // Only articles of the default TipoArticolo value are loaded, keyed by Codice. A
                // duplicate code makes ToDictionary throw, and the outer catch ends the export.
                var articoliDatabase =
                    context.Articoli
                        .Where(a => a.RifBrand_Id == Brand.Id && a.Type == default(TipoArticolo)).AsNoTracking()
                        .ToDictionary(a => a.Codice, a => a);
                // The list holds one name, so each export below runs once, first with false and
                // then with true.
                foreach (var tableName in articoliTableName)
                {
                    ExportPriceListFile(CatalogoBrand, articoliDatabase, Brand, ref warningMessages, false, tableName,
                        navigazioneTestateActive, context);
                    ExportPriceListFile(CatalogoBrand, articoliDatabase, Brand, ref warningMessages, true, tableName,
                        navigazioneTestateActive, context);
                }

                // The writer receives this newly built price-list exchange, not the exchange in
                // use before this point.
                CurrentExchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.PriceList);
                var writer = new ExchangeFileWriter();
                var finalFolderPath = writer.CreateBrandListino(Brand, false, CurrentExchange, context, null);
                // The output folder path is added to warningMessages, so the list carries the
                // output location along with any warnings.
                warningMessages.Add(finalFolderPath);
                new DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                    {
                        ProcessName = StringTable.GetParameterName(1025851),
                        ErrorID = 5390,
                        ErrorMessage = ex.Message
                    }
                    .WriteLogEntry();
            }
        }

        /// <summary>
        /// Maps a provider string to a label by exact, case-sensitive comparison with string table
        /// entries. Two provider values share the first label, and any unmatched provider, null
        /// included, falls back to that same label.
        /// </summary>
        private string ResolveCodeLabel(string provider)
        {
            if (provider == StringTable.GetParameterName(1026351) ||
                provider == StringTable.GetParameterName(1026354))
            {
                return StringTable.GetParameterName(366955);
            }

            if (provider == StringTable.GetParameterName(928542))
            {
                return StringTable.GetParameterName(378139);
            }

            if (provider == StringTable.GetParameterName(1026363))
            {
                return StringTable.GetParameterName(367292);
            }

            if (provider == StringTable.GetParameterName(1026366))
            {
                return StringTable.GetParameterName(362416);
            }

            return StringTable.GetParameterName(366955);
        }
    }
}
