/*
 * Imports one brand's data package from CurrentExchange into the databases, then reports 0 for
 * success or 1 for failure. It picks the brand id, adds up the sizes of the package lists into a
 * step count, and opens the default, source and optional cloud connections. It then syncs each
 * entity list in a fixed order through SyncEntities, passing each time the set of ids already in
 * db. Lists scoped to a brand are trimmed in place first, so later steps that read the same
 * CurrentExchange lists see only the trimmed rows. Errors inside the main block are logged and
 * returned as 1.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class BrandDataSyncController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when every step completes and 1 when a step inside the main try block throws.
        /// The missing-brand exception and any failure while opening connections happen before that
        /// block, so they reach the caller instead. eliminaDatiEsistenti is passed to every sync
        /// call. It also decides how descriptions are filtered, whether blocks are deleted and
        /// whether the normalization thread starts.
        /// </summary>
        internal int SyncBrandData(
            Guid? guidSistemaRichiedente, bool eliminaDatiEsistenti,
            IQuoteContext db)
        {
            // A package must carry either a single Brand or a non-empty Brands list. With neither,
            // the import stops with a localized error before any connection is opened.
            if (CurrentExchange.Brand == null &&
                (CurrentExchange.Brands?.Lista == null || CurrentExchange.Brands.Lista.Count == 0))
            {
                throw new Exception(FrameworkResManager.GetFwResource("QUOTE_3D.Resources.Export.ImportFileWrongBrand"));
            }

            // The single Brand wins when present; otherwise the first entry of Brands is used.
            // Every brand filter below compares against this one id.
            var brandId = CurrentExchange.Brand?.Id ?? CurrentExchange.Brands.Lista[0].Id;

            // Calcolo il numero totale di passi
            var totalSteps = CurrentExchange.Lingua.Lista.Count +
                CurrentExchange.Anagrafica.Lista.Count +
                CurrentExchange.Articolo.Lista.Count +
                CurrentExchange.ArticoloDescrizione.Lista.Count +
                CurrentExchange.ArticoloLegameAccessorio.Lista.Count;

            // The count is built from the lists as they arrive, before any RemoveAll below trims
            // them, so it reflects the package size rather than the rows actually synced. The same
            // value is passed to every SyncEntities call.
            totalSteps +=
                CurrentExchange.TipoAllacciamento.Lista.Count +
                CurrentExchange.TipoAllacciamentoDescrizione.Lista.Count +
                CurrentExchange.Allacciamento.Lista.Count +
                CurrentExchange.AllacciamentoDescrizione.Lista.Count;

            totalSteps +=
                CurrentExchange.AllacciamentoSimbolo.Lista.Count +
                CurrentExchange.Grandezza.Lista.Count +
                CurrentExchange.UnitaMisura.Lista.Count +
                CurrentExchange.ConfigurazioneUnitaMisura.Lista.Count;

            totalSteps +=
                CurrentExchange.ValoreLocalizzato.Lista.Count +
                CurrentExchange.ValoreLocalizzatoDescrizione.Lista.Count +
                CurrentExchange.Informazione.Lista.Count;

            totalSteps +=
                CurrentExchange.ArticoloTag.Lista.Count +
                CurrentExchange.ArticoloBlocco.Lista.Count +
                CurrentExchange.Proprieta.Lista.Count +
                CurrentExchange.ProprietaDescrizione.Lista.Count +
                CurrentExchange.ValoreAmmissibileProprieta.Lista.Count;
            totalSteps +=
                CurrentExchange.ProprietaTipoAllacciamento.Lista.Count +
                CurrentExchange.ProprietaRevit.Lista.Count +
                CurrentExchange.SweepProfile.Lista.Count +
                CurrentExchange.AllacciamentoArticolo.Lista.Count;
            // Brands is the only list read with null checks here, so a missing Brands list counts
            // as 0.
            totalSteps +=
                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Count +
                CurrentExchange.Scaffale.Lista.Count +
                (CurrentExchange.Brands?.Lista?.Count ?? 0);

            // Three connections are used: the default one, the source database named by
            // iQuoteDbContext.NomeDBSorgente, and the cloud one for the requesting system. The
            // first two are disposed by their using blocks and the third by the finally below.
            using (var defaultConnection = OpenDefaultConnection())
            {
                using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings[iQuoteDbContext.NomeDBSorgente].ConnectionString))
                {
                    // The source connection must be open before the DELETE on ArticoliBlocchi,
                    // which runs on it directly.
                    connection.Open();

                    // connectionClient may be null: the stored procedure step checks for that, and
                    // the finally disposes it only when present. It is obtained outside the try,
                    // so a failure here propagates to the caller instead of returning 1.
                    var connectionClient = OpenCloudConnection(guidSistemaRichiedente);
                    try
                    {
                        //importiamo sempre le LINGUE
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Lingua.Lista,
                            new HashSet<Guid>(db.Lingue.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // Registry rows with no brand reference are removed from the package list
                        // itself, not from a copy, before syncing.
                        CurrentExchange.Anagrafica.Lista.RemoveAll(p => p.RifBrand_Id == null);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Anagrafica.Lista,
                            new HashSet<Guid>(db.Anagrafiche.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        //importiamo sempre gli ARTICOLI
                        var articoliBrandEsistenti = db.Articoli
                            .Where(p => p.RifBrand_Id == brandId && p.Type == TipoArticolo.Articolo)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        // Only the keys of the id-to-version map reach SyncEntities, so the
                        // existing set holds only this brand's Articolo-type rows. Package rows of
                        // other brands or another TipoArticolo are removed in place first.
                        var nrRemovedArticoli = CurrentExchange.Articolo.Lista.RemoveAll(
                            p => p.RifBrand_Id != brandId || p.Type != TipoArticolo.Articolo);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Articolo.Lista,
                            new HashSet<Guid>(articoliBrandEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // porto in import la descrizione degli articoli
                        var descrizioniArticoliBrandEsistenti = db.ArticoliDescrizione
                            .Where(p => p.RifArticolo.RifBrand_Id == brandId && p.RifArticolo.Type == TipoArticolo.Articolo)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);

                        // Escludo la descrizione della famiglia in quanto i DATO non devono avere una ArticoloDescrizione
                        // corrispondente alla famiglia di un BRAND
                        CurrentExchange.ArticoloDescrizione.Lista.RemoveAll(p =>
                            p.RifArticolo.RifBrand_Id != brandId || p.RifArticolo.Type != TipoArticolo.Articolo);

                        // Builds a lookup of existing descriptions of this brand's articles whose
                        // short text, full text and Filetechnics are all null or empty. It is
                        // keyed by article id and language id joined with a pipe, and maps each
                        // key to the existing description id. It is read before the description
                        // sync below, so it holds the empty rows as they were before this import.
                        // The system id and list name go to the helper along with the rows.
                        var descrizioniDaAggiornare = BuildLookupWithDuplicateCheck(
                            db.ArticoliDescrizione
                                .Where(p => string.IsNullOrEmpty(p.DescrizBreve) &&
                                            string.IsNullOrEmpty(p.DescrizCompleta) &&
                                            string.IsNullOrEmpty(p.Filetechnics) &&
                                            p.RifArticolo.Type == TipoArticolo.Articolo &&
                                            p.RifArticolo.RifBrand_Id == brandId)
                                .Select(p => new { p.Id, ArticoloId = p.RifArticolo_Id, LinguaId = p.RifLanguage_Id })
                                .ToList(),
                            p => $"{p.ArticoloId}|{p.LinguaId}",
                            p => p.Id,
                            guidSistemaRichiedente,
                            "Import/ArticoliDescrizione");

                        // Description handling, including the blob refresh, runs only when some
                        // descriptions survive the brand and type filter.
                        if (CurrentExchange.ArticoloDescrizione.Lista.Count > 0)
                        {
                            // The language filter comes from the user preference
                            // FilterDetailsAndVariants.FilterLanguages. Its key is matched
                            // case-insensitively and its value is split on semicolons; for
                            // example, IT;EN gives the two codes IT and EN.
                            var lingue = db.PreferenzeUtenti.FirstOrDefault(p =>
                                p.Chiave.Equals("FilterDetailsAndVariants.FilterLanguages", StringComparison.OrdinalIgnoreCase));
                            var lingueToUse = lingue != null ? lingue.Valore.Split(';') : new string[0];
                            // With no preference, or with a value that is empty or blank, the
                            // default language's short description becomes the only code.
                            // Splitting an empty string yields one empty entry, which this test
                            // catches. A value such as IT; still yields IT plus an empty entry and
                            // is kept as it is.
                            if (lingueToUse.Length == 0 || (lingueToUse.Length == 1 && string.IsNullOrWhiteSpace(lingueToUse[0])))
                            {
                                lingueToUse = new[] { IQuoteContext.LangDefault.DescrizioneBreve };
                            }

                            // Maps each package language id to its short description. Duplicate
                            // language ids in the package make ToDictionary throw, and the import
                            // then ends with 1.
                            var lingueDict = CurrentExchange.Lingua.Lista.ToDictionary(x => x.Id, x => x.DescrizioneBreve);

                            // Se eliminaDatiEsistenti è true allora migriamo tutte le descrizioni dell'articolo effettuando ALL MERGE
                            var descrArticoliToMigrate = eliminaDatiEsistenti
                                ? CurrentExchange.ArticoloDescrizione.Lista
                                : CurrentExchange.ArticoloDescrizione.Lista.Where(p => lingueToUse.Contains(lingueDict[p.RifLanguage_Id.Value])).ToList();

                            // When existing data is kept, a description is synced only if its
                            // language short code appears exactly in lingueToUse; string array
                            // Contains compares case-sensitively here. A description whose
                            // RifLanguage_Id is null or not among the package languages throws in
                            // the dictionary lookup and ends the import with 1. The blob loop
                            // below walks this chosen list, not the full package list.
                            SyncEntities(defaultConnection, connection, connectionClient, descrArticoliToMigrate,
                                new HashSet<Guid>(descrizioniArticoliBrandEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                            // Aziono il controller del ArticoloDescrizione
                            var controller = new velsaVex.Controllers.ArticoloDescrizioneController(db?.CurrentTenant?.Descrizione);

                            // Aggiorno i Filetechnics dei nuovi dati importati
                            foreach (var item in descrArticoliToMigrate)
                            {
                                // The key uses the same article|language format as the lookup, so
                                // a match means this imported description lands on an (article,
                                // language) pair whose existing row was empty before the sync.
                                // UpdateArticoloDescrizioneBlob then receives the existing id
                                // first and the imported id second.
                                var dictKey = $"{item.RifArticolo_Id}|{item.RifLanguage_Id}";
                                if (descrizioniDaAggiornare.TryGetValue(dictKey, out var descrId))
                                {
                                    controller.UpdateArticoloDescrizioneBlob(descrId, item.Id);
                                }
                            }
                        }

                        // importiamo sempre i LEGAMI ACCESSORI TRA ARTICOLI
                        var legamiArticoliEsistenti = db.ArticoliLegamiAccessori
                            .Where(p => p.RifArticolo.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        // A link is kept only when its owning article belongs to the brand. The
                        // brand of the accessory on the other side is not checked.
                        var nrRemovedLegami = CurrentExchange.ArticoloLegameAccessorio.Lista.RemoveAll(p => p.RifArticolo.RifBrand_Id != brandId);
                        // Legami are deduplicated on the (RifArticolo_Id, RifAccessorio_Id) pair,
                        // keeping the first occurrence. Only the deduplicated list is synced,
                        // while the package list keeps its duplicates.
                        var newLegamiArticoliEsistenti = CurrentExchange.ArticoloLegameAccessorio.Lista
                            .GroupBy(x => (x.RifArticolo_Id, x.RifAccessorio_Id))
                            .Select(x => x.First())
                            .ToList();
                        // Example: 10 links in which two pairs each appear twice leave 8
                        // deduplicated rows, and the message reports 2 duplicates.
                        if (newLegamiArticoliEsistenti.Count != CurrentExchange.ArticoloLegameAccessorio.Lista.Count)
                        { //non passo per il metodo ad hoc di warning ma lo stampo direttamente in file
                            new DataExchangeWriteLog(guidSistemaRichiedente, null, true)
                            {
                                ProcessName = "Import data",
                                ErrorMessage =
                                    string.Format("Trovati {0} duplicati nella lista Import/ArticoliLegamiAccessori",
                                        CurrentExchange.ArticoloLegameAccessorio.Lista.Count -
                                        newLegamiArticoliEsistenti.Count)
                            }.WriteStringToDataExchangeErrorFile();
                        }

                        SyncEntities(defaultConnection, connection, connectionClient, newLegamiArticoliEsistenti,
                            new HashSet<Guid>(legamiArticoliEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // From here through Informazione the tables are not scoped to a brand.
                        // Package lists are synced unfiltered, and the existing ids come from the
                        // whole table.
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.TipoAllacciamento.Lista,
                            new HashSet<Guid>(db.TipiAllacciamenti.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.TipoAllacciamentoDescrizione.Lista,
                            new HashSet<Guid>(db.TipiAllacciamentiDescrizioni.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Allacciamento.Lista,
                            new HashSet<Guid>(db.Allacciamenti.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.AllacciamentoDescrizione.Lista,
                            new HashSet<Guid>(db.AllacciamentiDescrizione.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.AllacciamentoSimbolo.Lista,
                            new HashSet<Guid>(db.AllacciamentiSimbolo.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Grandezza.Lista,
                            new HashSet<Guid>(db.Grandezze.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.UnitaMisura.Lista,
                            new HashSet<Guid>(db.UnitaMisura.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ConfigurazioneUnitaMisura.Lista,
                            new HashSet<Guid>(db.ConfigurazioniUnitaMisura.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        var ValoriLocalizzatiEsistenti = new HashSet<Guid>(db.ValoriLocalizzati.Select(p => p.Id));
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ValoreLocalizzato.Lista,
                            ValoriLocalizzatiEsistenti, guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ValoreLocalizzatoDescrizione.Lista,
                            new HashSet<Guid>(db.ValoriLocalizzatiDescrizioni.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Informazione.Lista,
                            new HashSet<Guid>(db.Informazioni.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        //importiamo sempre i ARTICOLITAG
                        var ArticoliTagEsistenti = db.ArticoliTag
                            .Where(p => p.Articolo.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        // Tags, like blocks, article connections and their property instances
                        // below, are filtered through the related article rather than through a
                        // brand id of their own.
                        var nrRemovedArticoliTag = CurrentExchange.ArticoloTag.Lista.RemoveAll(
                            p => p.Articolo.RifBrand_Id != brandId);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ArticoloTag.Lista,
                            new HashSet<Guid>(ArticoliTagEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        //importiamo sempre la tabella ARTICOLOBLOCCO
                        var articoloBloccoEsistenti = db.ArticoliBlocchi
                            .Where(p => p.Articolo.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        CurrentExchange.ArticoloBlocco.Lista.RemoveAll(
                            p => p.Articolo.RifBrand_Id != brandId);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ArticoloBlocco.Lista,
                            new HashSet<Guid>(articoloBloccoEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // cancelliamo i blocchi degli ARTICOLI importati
                        if (!eliminaDatiEsistenti)
                        {
                            // Reads the ArticoloBlocco list as trimmed above and keeps the article
                            // ids of Articolo-type entries. Repeated ids are not removed, so they
                            // repeat in the IN list.
                            var idArticoliDatoImportati = CurrentExchange.ArticoloBlocco.Lista.Where(p => p.Articolo.Type == TipoArticolo.Articolo).Select(p => p.RifArticolo_Id).ToList();
                            // An empty list is skipped, since IN () would not be valid SQL.
                            if (idArticoliDatoImportati.Count > 0)
                            {
                                // Each id is quoted and the ids are joined with commas, so two ids
                                // become 'id1','id2' inside IN (...).
                                var sqlIn = string.Join(",", idArticoliDatoImportati.Select(p => $"'{p}'"));

                                // The delete runs on the source connection after the blocks have
                                // been synced, and matches on RifArticolo_Id_Interno. The affected
                                // row count is not checked.
                                using (var sqlDelete = new SqlCommand($@"DELETE FROM dbo.ArticoliBlocchi 
WHERE RifArticolo_Id_Interno IN ({sqlIn})", connection))
                                {
                                    sqlDelete.CommandTimeout = CommandTimeoutSeconds;
                                    var rows = sqlDelete.ExecuteNonQuery();
                                }
                            }
                        }

                        // Se siamo su ApiceServer avviamo il nuovo metodo rebindArticoloTree (nuova bindatura della famiglie)
                        if (IQuoteContext.TipoServer == velsaVex.Enums.TipoServer.ApiceServer && connectionClient != null)
                        {
                            using (var cmd = new SqlCommand("SP_TreeDati_v2", connectionClient))
                            {
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.CommandTimeout = CommandTimeoutSeconds;

                                // The session id is the fixed text Migration.
                                cmd.Parameters.Add("@sessionId", SqlDbType.NVarChar).Value = "Migration";

                                // A failure of the procedure is logged with its message only and
                                // the import goes on. Failures of the sync steps, by contrast, end
                                // the import with 1.
                                try
                                {
                                    var rows = cmd.ExecuteNonQuery();
                                }
                                catch (Exception ex)
                                {
                                    new DataExchangeWriteLog(guidSistemaRichiedente, null, true)
                                    {
                                        ProcessName = "Import data",
                                        ErrorMessage = ex.Message
                                    }.WriteStringToDataExchangeErrorFile();
                                }
                            }
                        }

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Proprieta.Lista,
                            new HashSet<Guid>(db.Proprieta.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ProprietaDescrizione.Lista,
                            new HashSet<Guid>(db.ProprietaDescrizioni.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ValoreAmmissibileProprieta.Lista,
                            new HashSet<Guid>(db.ValoriAmmissibiliProprieta.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ProprietaTipoAllacciamento.Lista,
                            new HashSet<Guid>(db.ProprietaTipiAllacciamenti.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ProprietaRevit.Lista,
                            new HashSet<Guid>(db.ProprietaRevit.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.SweepProfile.Lista,
                            new HashSet<Guid>(db.SweepProfiles.Select(p => p.Id)), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        var AllacciamentoArticoloEsistenti = db.AllacciamentoArticolo
                            .Where(p => p.Articolo.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        var nrRemovedAllacciamentoArticolo = CurrentExchange.AllacciamentoArticolo.Lista.RemoveAll(
                            p => p.Articolo.RifBrand_Id != brandId);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.AllacciamentoArticolo.Lista,
                            new HashSet<Guid>(AllacciamentoArticoloEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        var proprietaIstanzeAllacciamentiArticoliEsistenti = db.ProprietaIstanzeAllacciamentiArticoli
                            .Where(p => p.AllacciamentoArticolo.Articolo.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        // Property instances are matched through their connection's article, so
                        // each package row needs both AllacciamentoArticolo and its Articolo set
                        // for the filter to evaluate.
                        var nrRemovedproprietaIstanzeAllacciamentiArticoli = CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.RemoveAll(
                            p => p.AllacciamentoArticolo.Articolo.RifBrand_Id != brandId);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista,
                            new HashSet<Guid>(proprietaIstanzeAllacciamentiArticoliEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // ora carico le table in dipendenza dal brand
                        var scaffaliEsistenti = db.Scaffali
                            .Where(p => p.RifBrand_Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);
                        // Like the articles, shelves are filtered on their own RifBrand_Id.
                        CurrentExchange.Scaffale.Lista.RemoveAll(p => p.RifBrand_Id != brandId);
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Scaffale.Lista,
                            new HashSet<Guid>(scaffaliEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // The existing brand set starts with only the importing brand, and it is
                        // empty if that brand is not yet in db.
                        var brandsEsistenti = db.Brands
                            .Where(p => p.Id == brandId)
                            .Select(p => new { p.Id, p.LastUpdateVersion })
                            .ToDictionary(p => p.Id, p => p.LastUpdateVersion ?? 0);

                        // Gives the importing brand's Parent_Id, or null when the brand is absent
                        // or has no parent.
                        var idMotherBrand =
                            db.Brands.Where(p => p.Id == brandId && p.Parent_Id != null).Select(p => p.Parent_Id).FirstOrDefault();

                        if (idMotherBrand != null)
                        {
                            var lastUpdateVersion = db.Brands.Where(p => p.Id == idMotherBrand).Select(p => p.LastUpdateVersion ?? 0).FirstOrDefault();
                            // The parent brand is added to the existing set, so a package that
                            // also carries the mother brand treats it as already present. Its
                            // version is 0 when LastUpdateVersion is null, and also when the
                            // parent row is missing, because FirstOrDefault returns the int
                            // default. The indexer assignment cannot throw on an existing key.
                            brandsEsistenti[idMotherBrand.Value] = lastUpdateVersion;
                        }

                        // Brands?.Lista is passed even when it is null. Unlike the other
                        // brand-scoped lists, it is not filtered by brand id.
                        SyncEntities(defaultConnection, connection, connectionClient, CurrentExchange.Brands?.Lista,
                            new HashSet<Guid>(brandsEsistenti.Keys), guidSistemaRichiedente, eliminaDatiEsistenti, totalSteps, null);

                        // Lanciamo la normalizzazione
                        if (!eliminaDatiEsistenti)
                        {
                            // Normalization runs only when existing data is kept and the
                            // brand-filtered connections include at least one Articolo-type
                            // article.
                            var allacciamentiArticoli = CurrentExchange.AllacciamentoArticolo.Lista.Where(p => p.Articolo.Type == TipoArticolo.Articolo).ToList();
                            if (allacciamentiArticoli.Count > 0)
                            {
                                // The normalizer receives the same db context used for the queries
                                // above.
                                var importNormalizzatore = new velsaVex.Models.Helpers.ImportNormalizzeFromBackoffice(db);

                                // Utilizziamo un thread asincrono per poter ritornare subito il controllo al chiamante
                                // ma contestualmente continuare ad eseguire il processo lungo
                                try
                                {
                                    // The thread is started but never joined, so the method can
                                    // return 0 while normalization is still running. This catch
                                    // sees only failures to start the thread, not exceptions
                                    // thrown inside it.
                                    new System.Threading.Thread(importNormalizzatore.AsyncUpdateItemsReferenceForBackoffice).Start();
                                }
                                catch (Exception ex)
                                {
                                    new DataExchangeWriteLog(guidSistemaRichiedente, null, true)
                                    {
                                        ProcessName = "Import data",
                                        ErrorMessage = ex.ToString()
                                    }.WriteStringToDataExchangeErrorFile();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the sync sequence is logged with its full text,
                        // including the stack trace, and turned into a return of 1. Steps that
                        // finished before it are not undone by this method.
                        new DataExchangeWriteLog(guidSistemaRichiedente, null, true)
                        {
                            ProcessName = "Import data",
                            ErrorMessage = ex.ToString()
                        }.WriteStringToDataExchangeErrorFile();

                        return 1;
                    }
                    finally
                    {
                        // Only the cloud connection is disposed by hand here, because it is not
                        // wrapped in a using.
                        if (connectionClient != null)
                        {
                            connectionClient.Dispose();
                        }
                    }
                }
            }

            // Reached after both using blocks have closed the default and source connections.
            return 0;
        }
    }
}
