/*
 * Imports one brand's articles from a table of rows into the pending data exchange, creating,
 * updating or cancelling Articolo records against those already stored for that brand.
 * ImportArticles checks its inputs, resolves one supplier, and loads the brand's stored articles
 * into a dictionary keyed by code. Each row then either creates an article or updates the matching
 * one. A second pass cancels stored articles whose code appears in no row. All resulting records
 * are queued on CurrentExchange lists rather than saved through the context, and each stage is
 * reported with DataExchangeWriteLog entries.
 */
namespace ArticleImport
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using velsaVex.Controllers;
    using velsaVex.DAL;
    using velsaVex.DataExchange;
    using velsaVex.Models;
    
    internal partial class ArticleConnectionController: DataExchangeBaseController {
        /// <summary>
        /// Returns 2 when brand or context is null, 1 when at least one row threw while being
        /// processed, and 0 otherwise; rows that fail are logged and skipped, so a return of 1
        /// still leaves the other rows' changes queued.
        /// </summary>
        internal int ImportArticles(DataTable table, Brand brand, IQuoteContext context, Nullable<Guid> processId) {
            bool isMatch = true;
            if ((brand == null) || (context == null)) {
                // Each of the three guard messages is written twice, once through the
                // processId-bound constructor and once through the parameterless one, matching the
                // paired writes used later in the method.
                new DataExchangeWriteLog(processId, null, true) {ErrorID = 2000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968555), parameters = ((brand?.Descrizione == null) ? StringTable.GetParameterName(932553) : brand.Descrizione) + StringTable.GetParameterName(1050028)}.Write();
                new DataExchangeWriteLog(processId, null, true) {ProcessName = StringTable.GetParameterName(1044531), ErrorID = 6025, ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()}.Write();
                new DataExchangeWriteLog(processId, null, true) {ErrorID = 20000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968594)}.Write();
                new DataExchangeWriteLog() {ErrorID = 2000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968555), parameters = ((brand?.Descrizione == null) ? StringTable.GetParameterName(932553) : brand.Descrizione) + StringTable.GetParameterName(1050028)}.Write();
                new DataExchangeWriteLog() {ProcessName = StringTable.GetParameterName(1044531), ErrorID = 6025, ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()}.Write();
                new DataExchangeWriteLog() {ErrorID = 20000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968594)}.Write();
                return 2;
            }
            // Progress is reset to 0 before any rows are read; this method never advances it.
            ThreadManagerController.LogThreadError(processId, StringTable.GetParameterName(1017744) + brand.Descrizione + StringTable.GetParameterName(944260));
            ThreadManagerController.SetThreadProgress(processId, 0d);
            if (processId != null) {
                new DataExchangeWriteLog(processId, null, true) {ErrorID = 2000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand.Descrizione}.Write();
            }
            new DataExchangeWriteLog() {ErrorID = 2000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand.Descrizione}.Write();
            // The supplier is looked up in the exchange's pending Anagrafica list first, then in
            // the database, and is only created as a new record when neither has it, so repeated
            // imports in one exchange share a single supplier record.
            string supplierName = StringTable.GetParameterName(1054726);
            Anagrafica supplier = CurrentExchange.Anagrafica.Lista.FirstOrDefault(t => (t.Type == TipoAnagrafica.Fornitore) && (t.Ragionesociale == supplierName));
            if (supplier == null) {
                supplier = context.Anagrafiche.FirstOrDefault(t => (t.Type == TipoAnagrafica.Fornitore) && (t.Ragionesociale == supplierName));
                if (supplier == null) {
                    supplier = new Anagrafica() {Ragionesociale = StringTable.GetParameterName(1054726), Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore};
                }
                // The check by Id keeps a supplier that came from the database or was just created
                // from being queued twice; after this block supplier is never null.
                if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(t => t.Id == supplier.Id) == null) {
                    CurrentExchange.Anagrafica.Lista.Add(supplier);
                }
            }
            int errorCount = 0;
            // AsNoTracking means the context does not track these entities, so edits to them only
            // take effect through the CurrentExchange lists they are added to. ToDictionary throws
            // if two stored articles share a code, and that happens outside the row try block, so
            // the exception leaves the method.
            Dictionary<string, Articolo> existingArticles = context.Articoli.Where(t => (t.RifBrand_Id == brand.Id) && (t.Type == TipoArticolo.Articolo)).AsNoTracking().ToDictionary(t => t.Codice, t => t);
            int rowNumber = 0;
            foreach (DataRow row in table.Rows) {
                try {
                    // The counter is incremented before anything can throw, so it is 1-based; an
                    // exception on the third data row is logged with RowNumber 3.
                    rowNumber += 1;
                    bool changed = false;
                    // A row whose code cell is null makes TryGetValue throw, and that row is
                    // counted as an error by the catch below.
                    existingArticles.TryGetValue(row.Field<string>(StringTable.GetParameterName(6454)), out Articolo article);
                    if (article == null) {
                        // New articles take both Codice and Modello from the same code column, and
                        // KwVapore, KwRefrigerante and CodPnc get fixed values instead of row
                        // data.
                        article = new Articolo() {Id = Guid.NewGuid(), RifBrand_Id = new Nullable<Guid>(brand.Id), RefRevisione = null, RifFornitore_Id = new Nullable<Guid>()};
                        article.Codice = row.Field<string>(StringTable.GetParameterName(6454));
                        article.Modello = row.Field<string>(StringTable.GetParameterName(6454));
                        article.Status = new Nullable<velsaVex.Models.Stato>(velsaVex.Models.Stato.Attivo);
                        article.Dataupdate = new Nullable<DateTime>(DateTime.UtcNow);
                        article.Type = velsaVex.Models.TipoArticolo.Articolo;
                        article.Larghezza = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054775))));
                        article.Profondita = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054796))));
                        article.Altezza = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054817))));
                        article.Peso = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054840))));
                        article.Volume = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054863))));
                        article.KwGas = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054886))));
                        article.KwElettrico = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054911))));
                        article.KwVapore = 0;
                        article.LarghezzaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054946))));
                        article.ProfonditaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054981))));
                        article.AltezzaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055016))));
                        article.PesoImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055053))));
                        article.VolumeImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055090))));
                        article.CodPnc = "";
                        article.KwRefrigerante = new Nullable<double>(0);
                        article.Filephoto = FileNames.GetFileName(row.Field<string>(StringTable.GetParameterName(1055127)));
                        article.Filedwg = row.Field<string>(StringTable.GetParameterName(1055154));
                        article.FileRfa = row.Field<string>(StringTable.GetParameterName(1055171));
                        article.RifFornitore_Id = new Nullable<Guid>(supplier.Id);
                        // An article created in this import is stamped one version above the
                        // brand's current version, for example 8 when brand.LastUpdateVersion is
                        // 7.
                        article.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        CurrentExchange.Articolo.Lista.Add(article);
                        // Adding the new article to the dictionary makes a later row with the same
                        // code take the update branch on this same object instead of creating a
                        // duplicate. It also lets the cancellation pass below see the code as
                        // present.
                        existingArticles[article.Codice] = article;
                    }
                    else {
                        // changed is only ever OR-ed, so once any field differs it stays true for
                        // the rest of the row.
                        changed |= !article.Codice.Equals(row.Field<string>(StringTable.GetParameterName(6454)));
                        article.Codice = row.Field<string>(StringTable.GetParameterName(6454));
                        changed |= !article.Modello.Equals(row.Field<string>(StringTable.GetParameterName(6454)));
                        article.Modello = row.Field<string>(StringTable.GetParameterName(6454));
                        // A stored article that is not Attivo, including one with a null Status,
                        // counts as changed and is reactivated.
                        changed |= article.Status.GetValueOrDefault() != velsaVex.Models.Stato.Attivo;
                        article.Status = new Nullable<velsaVex.Models.Stato>(velsaVex.Models.Stato.Attivo);
                        // Dataupdate and Type are overwritten without touching changed, so on
                        // their own they never cause the article to be queued.
                        article.Dataupdate = new Nullable<DateTime>(DateTime.UtcNow);
                        article.Type = velsaVex.Models.TipoArticolo.Articolo;
                        // Comparing a nullable double with a double is true when the stored value
                        // is null, so a missing stored width counts as a change. A stored 60
                        // against a parsed 60 does not.
                        changed |= article.Larghezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054775)));
                        article.Larghezza = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054775))));
                        changed |= article.Profondita != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054796)));
                        article.Profondita = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054796))));
                        changed |= article.Altezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054817)));
                        article.Altezza = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054817))));
                        changed |= article.Peso != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054840)));
                        article.Peso = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054840))));
                        changed |= article.Volume != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054863)));
                        article.Volume = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054863))));
                        changed |= article.KwGas != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054886)));
                        article.KwGas = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054886))));
                        changed |= article.KwElettrico != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054911)));
                        article.KwElettrico = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054911))));
                        changed |= article.LarghezzaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054946)));
                        article.LarghezzaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054946))));
                        changed |= article.ProfonditaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1054981)));
                        article.ProfonditaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054981))));
                        changed |= article.AltezzaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1055016)));
                        article.AltezzaImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055016))));
                        changed |= article.PesoImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1055053)));
                        article.PesoImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055053))));
                        changed |= article.VolumeImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1055090)));
                        article.VolumeImballo = new Nullable<double>(ParseDouble(row.Field<string>(StringTable.GetParameterName(1055090))));
                        article.CodPnc = "";
                        article.KwRefrigerante = new Nullable<double>(0);
                        // The file fields count as changed only when the stored value is non-null
                        // and differs. Filling in a stored null, such as a null Filedwg becoming
                        // "a.dwg", leaves changed false, though the new value is still assigned.
                        changed |= (article.Filephoto != null) && !article.Filephoto.Equals(FileNames.GetFileName(row.Field<string>(StringTable.GetParameterName(1055127))));
                        article.Filephoto = FileNames.GetFileName(row.Field<string>(StringTable.GetParameterName(1055127)));
                        changed |= (article.Filedwg != null) && !article.Filedwg.Equals(row.Field<string>(StringTable.GetParameterName(1055154)));
                        article.Filedwg = row.Field<string>(StringTable.GetParameterName(1055154));
                        changed |= (article.FileRfa != null) && !article.FileRfa.Equals(row.Field<string>(StringTable.GetParameterName(1055171)));
                        article.FileRfa = row.Field<string>(StringTable.GetParameterName(1055171));
                        // A supplier change is counted only when the article already had a
                        // supplier different from the resolved one; an article with no supplier
                        // gets one without being marked changed.
                        changed |= (article.RifFornitore_Id != null) && (supplier != null) && (article.RifFornitore_Id != supplier.Id);
                        article.RifFornitore_Id = new Nullable<Guid>(supplier.Id);
                        // An unchanged article is still modified in memory but is not queued.
                        // Contains stops a code repeated in later rows from adding the same object
                        // twice.
                        if (changed) {
                            article.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            if (!CurrentExchange.Articolo.Lista.Contains(article)) {
                                CurrentExchange.Articolo.Lista.Add(article);
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    // The processId-bound log entry is only written when an id is given, while the
                    // parameterless entry is always written; the loop then continues with the next
                    // row.
                    if (processId != null) {
                        new DataExchangeWriteLog(processId, null, true) {ProcessName = StringTable.GetParameterName(1025227), ErrorID = 6026, RowNumber = new Nullable<int>(rowNumber), ErrorMessage = ex.Message}.Write();
                    }
                    new DataExchangeWriteLog() {ProcessName = StringTable.GetParameterName(1025227), ErrorID = 6026, RowNumber = new Nullable<int>(rowNumber), ErrorMessage = ex.Message}.Write();
                    errorCount += 1;
                }
            }
            // Every stored or newly created article is checked against every row, so this pass
            // costs dictionary size times row count. A row that failed above still counts as
            // present if its code cell can be read, so its article is not cancelled.
            foreach (KeyValuePair<string, Articolo> entry in existingArticles) {
                bool found = false;
                foreach (DataRow importedRow in table.Rows) {
                    if (entry.Key.Equals(importedRow.Field<string>(StringTable.GetParameterName(6454)))) {
                        found |= isMatch;
                    }
                }
                if (!found) {
                    // Cancelled articles are queued without a Contains check. Only entries whose
                    // code appears in no row reach this point, and the first loop only queues
                    // articles whose code it read from a row.
                    entry.Value.Status = new Nullable<velsaVex.Models.Stato>(velsaVex.Models.Stato.Cancellato);
                    // Deleted articles get brand.LastUpdateVersion + 1 as created or changed ones
                    // do.
                    entry.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;
                    CurrentExchange.Articolo.Lista.Add(entry.Value);
                }
            }
            if (processId != null) {
                new DataExchangeWriteLog(processId, null, true) {ErrorID = 2000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968594)}.Write();
            }
            new DataExchangeWriteLog() {ErrorID = 20000, ProcessName = StringTable.GetParameterName(1044531), ErrorMessage = StringTable.GetParameterName(968594)}.Write();
            // Any failed row collapses to 1; otherwise errorCount is 0 and is returned as the
            // success code.
            if (errorCount != 0) {
                return 1;
            }
            return errorCount;
        }
    }
}
