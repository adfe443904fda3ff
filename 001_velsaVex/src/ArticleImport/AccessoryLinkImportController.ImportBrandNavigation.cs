/*
 * Builds the data for an article import: property instances for one connection code, and a brand's
 * navigation tree read from two DataTables. ImportBrandNavigation loads or creates the brand's
 * navigation header and adds it to CurrentExchange. It then loads the brand's articles into a
 * dictionary keyed by short code. ImportNavigationLevel walks the navigation rows one path level
 * at a time from the root "/". For each section it creates a node, chains the matching article
 * rows under it and recurses into child sections. Errors are counted through a shared ref counter
 * and written to the exchange log rather than thrown.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns one property instance for each property that the matched connection type keeps,
        /// filled either from a localized value or from a number taken from the row.
        /// </summary>
        private List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> BuildInstanceProperties(System.Data.DataRow row, string code, System.Collections.Generic.Dictionary<string, velsaVex.Models.ValoreLocalizzato> localizedValues, ref int errorCount, ref double numericValue)
        {
            var allacciamento = CurrentExchange.Allacciamento.Lista.Where(x => x.CodAllacciamento == code).FirstOrDefault();
            // This throw comes before the try, so a missing connection code reaches the caller and
            // is not counted in errorCount.
            if (allacciamento == null) throw new Exception("Allacciamento autoclonato non trovato per il codice " + code);
            var result = new List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                var proprietaPerAllTipo = CurrentExchange.ProprietaTipoAllacciamento.Lista
                    .Where(x => x.AllacciamentoTipo_Id == allacciamento.Id);
                // Count() runs the filter once here, and ToList() below runs it again; with no
                // matching entries the method returns an empty list.
                if (proprietaPerAllTipo != null && proprietaPerAllTipo.Count() > 0)
                {
                    foreach (var item in proprietaPerAllTipo.ToList())
                    {
                        var property = CurrentExchange.Proprieta.Lista
                            .Where(x => x.Id == item.Proprieta_Id).FirstOrDefault();
                        // Thrown inside the try, so it ends the loop and the caller gets the
                        // entries built so far, with errorCount raised by one.
                        if (property == null) throw new Exception("Non trovo la propriet‡ " + item.Proprieta_Id.ToString());
                        // Properties with an empty internal name are skipped before the
                        // upper-cased name is compared with the parameter names.
                        if (property.InternalName == "") continue;
                        double? l_db = null;
                        velsaVex.Models.ValoreLocalizzato lstr = null;
                        string internalName = property.InternalName.ToUpper();
                        if (internalName == StringTable.GetParameterName(971562))
                        {
                            // The dictionary indexer throws KeyNotFoundException when the key is
                            // absent; the catch below logs it and stops the loop.
                            lstr = localizedValues[StringTable.GetParameterName(1025963)];
                        }
                        else if (internalName == StringTable.GetParameterName(971608))
                        {
                            lstr = localizedValues[StringTable.GetParameterName(1026008)];
                        }
                        else if (internalName == StringTable.GetParameterName(971631))
                        {
                            lstr = localizedValues[StringTable.GetParameterName(1025986)];
                        }
                        else if (internalName == StringTable.GetParameterName(971881))
                        {
                            lstr = localizedValues[StringTable.GetParameterName(1026031)];
                        }
                        else if (internalName == StringTable.GetParameterName(971711))
                        {
                            // For codes "S8" and "97" this property takes a localized value; for
                            // any other code lstr stays null and the entry is still added with
                            // both values null.
                            if (code == "S8" || code == "97")
                                lstr = localizedValues[StringTable.GetParameterName(1017799)];
                        }
                        else if (internalName == StringTable.GetParameterName(971698))
                        {
                            string minValue = "";
                            if (code != "S8" && code != "97")
                            {
                                // Only codes other than "S8" and "97" read the value; the letter
                                // "L" is removed from the base description before parsing, so "L"
                                // followed by digits parses as the digits alone.
                                minValue = localizedValues[StringTable.GetParameterName(1017973)].DescrizioneBase.Replace("L", "");
                            }
                            // For "S8" and "97" minValue is still the empty string when it is
                            // passed to ParseDouble.
                            l_db = ParseDouble(minValue);
                        }
                        else if (internalName == StringTable.GetParameterName(971752))
                        {
                            // The column read depends on the code: "S8" gives ALT_INF_MIN, and a
                            // code such as "X1" gives ALT_INF_MASSIMA.
                            if (code != "S8" && code != "97")
                            {
                                l_db = ParseDouble(row.Field<string>("ALT_INF_MASSIMA"));
                            }
                            else
                            {
                                l_db = ParseDouble(row.Field<string>("ALT_INF_MIN"));
                            }
                        }
                        else if (internalName != StringTable.GetParameterName(971585)
                            && internalName != StringTable.GetParameterName(971685)
                            && internalName != StringTable.GetParameterName(971730)
                            && internalName != StringTable.GetParameterName(971741)
                            && internalName != StringTable.GetParameterName(971788)
                            && internalName != StringTable.GetParameterName(971821)
                            && internalName != StringTable.GetParameterName(971648)
                            && internalName != StringTable.GetParameterName(971763)
                            && internalName != StringTable.GetParameterName(971854)
                            && internalName != StringTable.GetParameterName(968844))
                        {
                            // Names outside this list are dropped. Names inside it fall through
                            // and are added with no numeric or localized value.
                            continue;
                        }

                        // Each entry gets a new Guid and no AllacciamentoArticolo_Id, so it is not
                        // yet tied to any connection record.
                        result.Add(new velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = property.ValueType,
                            DblValue = l_db,
                            IntValue = null,
                            DateValue = null,
                            Proprieta_Id = property.Id,
                            StrValue_Id = lstr == null ? null : lstr.Id,
                            AllacciamentoArticolo_Id = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // One failing property ends the whole loop. Entries added before it stay in the
                // returned list.
                new DataExchangeWriteLog()
                {
                    ProcessName = "IMPORT_ANAGRAFICA: ERRORE PROPRIETŔ ALLACCIAMENTI AUTOCLONATI",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                errorCount++;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 when no error was counted and 2 when one or more were; for example, three
        /// errors counted during recursion still return 2.
        /// </summary>
        internal int ImportBrandNavigation(DataTable articleTable, DataTable navigationTable, IQuoteContext context, Brand brand, Guid? importId)
        {
            int i = 0;
            try
            {
                // The parent's description is read and the result discarded.
                if (brand.Parent != null)
                    _ = brand.Parent.Descrizione;

                // The header is read without change tracking. Whether it is found or newly
                // created, it ends up only in the exchange list with the brand's current version.
                var header = context.NavigazioniTestate
                    .Where(x => x.Brand_Id == brand.Id).AsNoTracking().FirstOrDefault();
                if (header == null)
                {
                    header = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        Brand_Id = brand.Id,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                }
                header.LastUpdateVersion = brand.LastUpdateVersion;
                // The header is added to the exchange before any node is built, so the recursion
                // below works against it.
                CurrentExchange.NavigazioneTestata.Lista.Add(header);

                //Producendo alimenta il Dictionary di tutti gli Articoli del Brand che devono entrare nella navigazione
                var articles = context.Articoli
                    .Where(x => x.RifBrand_Id == brand.Id && x.Type == TipoArticolo.Articolo)
                    .Distinct().AsNoTracking().ToDictionary(x => x.ArticleCodeShort, x => x);
                // The recursion starts at the root path "/" with no parent node and no chain end.
                // Errors found inside it are added to i through the ref argument.
                ImportNavigationLevel(articleTable, navigationTable, "/", CurrentExchange, header, context, 
                    articles, null, null, ref i, importId);
            }
            catch (Exception ex)
            {
                // Failures here, such as a duplicate ArticleCodeShort thrown by ToDictionary,
                // count as one more error. The completion entries below are still written.
                i++;
                if (importId != null)
                    new DataExchangeWriteLog(importId, null, true)
                    {
                        ProcessName = "IMPORT_ANAGRAFICA: ERRORE NAVIGAZIONI",
                        ErrorID = 5383,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ProcessName = "IMPORT_ANAGRAFICA: ERRORE NAVIGAZIONI",
                    ErrorID = 5383,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            // The completion entry is written whether or not errors occurred. Like the error
            // entries, it goes to the import-specific log only when importId is set, and always to
            // the general log.
            if (importId != null)
                new DataExchangeWriteLog(importId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = "IMPORT_ANAGRAFICA: NAVIGAZIONI INIZIALIZZATE",
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();
            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "IMPORT_ANAGRAFICA: NAVIGAZIONI INIZIALIZZATE",
                ErrorMessage = StringTable.GetParameterName(968594)
            }.WriteLogEntry();
            if (i <= 0)
            {
                return i;
            }
            return 2;
        }

        /// <summary>
        /// Handles every navigation row whose FGRIDPATH equals parentPath, in the order given by
        /// the sort expression. For a row whose FORIGPATH_COMPLETO is "/A", article rows and child
        /// sections are both selected by FGRIDPATH "/A".
        /// </summary>
        private void ImportNavigationLevel(DataTable articleTable, DataTable navigationTable, 
            string parentPath, 
            DataExchange exchange, NavigazioneTestata header, IQuoteContext context, 
            IDictionary<string, Articolo> articles, Navigazione parentNode, Navigazione currentNode, ref int errorCount, 
            Guid? importId)
        {
            try
            {
                // The loop sits inside the try, so an exception skips the rest of the rows at this
                // level. An outer call's catch is not reached, because the inner call logs its own
                // errors, and the outer loop goes on with its next row.
                foreach (DataRow item in navigationTable.Select($"FGRIDPATH='{EscapeFilterValue(parentPath)}'",
                    StringTable.GetParameterName(1026122)))
                {
                    // Reset for each row, so a section with no article rows passes null as
                    // currentNode to its children.
                    velsaVex.Models.Navigazione chainEnd = null;

                    // The previous currentNode is passed in and replaced by the new section. A
                    // null result is not added, but it is still used as the parent for the chain
                    // and the children.
                    currentNode = CreateSectionNode(parentNode, currentNode, header, item, context, ref errorCount);
                    if (currentNode != null) exchange.Navigazione.Lista.Add(currentNode);
                    if (articleTable.Select($"FGRIDPATH='{EscapeFilterValue(item.Field<string>("FORIGPATH_COMPLETO"))}'").Count() > 0)
                    {
                        var list = articleTable.Select($"FGRIDPATH='{EscapeFilterValue(item.Field<string>("FORIGPATH_COMPLETO"))}'", "FSORTORDER ASC").ToList();
                        // The article rows are ordered by FSORTORDER before chaining. The last
                        // node of the chain becomes the starting currentNode for the child
                        // sections.
                        chainEnd = BuildNavigationChain(list, articles, exchange, currentNode, header, ref errorCount);
                    }
                    if (navigationTable.Select($"FGRIDPATH='{EscapeFilterValue(item.Field<string>("FORIGPATH_COMPLETO"))}'").Count() > 0)
                    {
                        // The recursion moves one level down. This section becomes the parent, and
                        // the errors it counts share the same ref counter.
                        ImportNavigationLevel(articleTable, navigationTable, item.Field<string>("FORIGPATH_COMPLETO"), exchange, header, context,
                            articles, currentNode, chainEnd, ref errorCount, importId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only one error is counted for the whole level, however many rows were left
                // unprocessed.
                errorCount++;
                if (importId != null)
                    new DataExchangeWriteLog(importId, null, true)
                    {
                        ProcessName = "IMPORT_ANAGRAFICA: ERRORE NAVIGAZIONI",
                        ErrorID = 5384,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                new DataExchangeWriteLog()
                {
                    ProcessName = "IMPORT_ANAGRAFICA: ERRORE NAVIGAZIONI",
                    ErrorID = 5384,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted DataTable.Select filter
        /// literal: "a'b" becomes "a''b". A null value stays null and is written as an empty
        /// literal.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
