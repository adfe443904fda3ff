/*
 * Turns imported rows into a brand's navigation tree, and keeps an article link's property
 * instances in step with an incoming list. Every new or changed entity is queued in
 * CurrentExchange lists rather than written to the context. ImportNavigation loads or creates the
 * brand's NavigazioneTestata, groups the rows by path segment and passes the groups to
 * BuildNavigationLevels. That method walks the groups one level at a time, calling
 * FindOrCreateNavigation for each group's node, BuildNavigation on the last path level, and itself
 * for deeper segments. Errors are logged and counted through a ref counter shared down the
 * recursion instead of being rethrown.
 */
namespace ArticleImport
{
    using velsaVex.DAL;
    using velsaVex.DataExchange;
    using velsaVex.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Data.Entity;

    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        /// <summary>
        /// Compares the link's current properties (item.Proprieta) with listaProprieta by
        /// Proprieta_Id. Properties that are no longer present are marked Cancellato, those still
        /// present get their five value fields copied over, and new ones are attached to item. Each
        /// touched entity is appended to CurrentExchange. Returns whether anything was deleted,
        /// changed or seen as new, or false after an exception, which also increments ErrorCount.
        /// </summary>
        private bool SyncArticleProperties(
                 AllacciamentoArticolo item,
                 List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta,
                 ref int ErrorCount,
                 int version)
        {
            bool changedAny = true;
            List<ProprietaIstanzaAllacciamentoArticolo> proprietaDaVincolare = item.Proprieta;
            bool changed = false;

            try
            {
                const bool v1 = true;

                // cancellazione
                foreach (var proprietaVincolo in proprietaDaVincolare)
                {
                    // la proprietà è stata cancellata
                    if (!listaProprieta.Select(x => x.Proprieta_Id).Contains(proprietaVincolo.Proprieta_Id))
                    {
                        // A property missing from the incoming list is not removed: it keeps its
                        // place with status Cancellato, its LastUpdateVersion goes up by one from
                        // its current value and it is queued in the exchange list.
                        proprietaVincolo.Status = Stato.Cancellato;
                        changed |= changedAny;
                        proprietaVincolo.LastUpdateVersion += 1;
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaVincolo);
                    }
                    else
                    {
                        // ricerca la proprietà da vincolare tra quelle nuove
                        foreach (var proprietaIstanza in listaProprieta)
                        {
                            // update delle proprietà esistenti
                            if (proprietaVincolo.Proprieta_Id == proprietaIstanza.Proprieta_Id)
                            {
                                // changed is reset for each match so only this property's
                                // differences decide whether it is queued. The earlier result is
                                // kept in changedBefore and merged back afterwards, so the return
                                // value still covers every property. Example: a deletion set
                                // changed to true and this property is identical, so it is not
                                // queued but changed is true again after the merge.
                                bool changedBefore = changed;
                                changed = false;
                                changed |= proprietaVincolo.ValueType != proprietaIstanza.ValueType;
                                proprietaVincolo.ValueType = proprietaIstanza.ValueType;
                                changed |= proprietaVincolo.DblValue != proprietaIstanza.DblValue;
                                proprietaVincolo.DblValue = proprietaIstanza.DblValue;
                                changed |= proprietaVincolo.IntValue != proprietaIstanza.IntValue;
                                proprietaVincolo.IntValue = proprietaIstanza.IntValue;
                                changed |= proprietaVincolo.DateValue != proprietaIstanza.DateValue;
                                proprietaVincolo.DateValue = proprietaIstanza.DateValue;
                                changed |= proprietaVincolo.StrValue_Id != proprietaIstanza.StrValue_Id;
                                proprietaVincolo.StrValue_Id = proprietaIstanza.StrValue_Id;

                                // Only an entity with at least one differing field gets the import
                                // version and is queued; an unchanged one keeps its version and is
                                // left out of the exchange list.
                                if (changed)
                                {
                                    proprietaVincolo.LastUpdateVersion = version;
                                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaVincolo);
                                }
                                changed |= changedBefore;
                            }
                        }
                    }
                }

                // aggiunta
                foreach (var proprietaIstanza in listaProprieta)
                    if (!proprietaDaVincolare.Select(x => x.Proprieta_Id).Contains(proprietaIstanza.Proprieta_Id))
                    {
                        // changed is set before the value check, so any new Proprieta_Id makes the
                        // method return true, even when that property is then skipped for having
                        // no value.
                        changed = v1;

                        // vengono aggiunte solo le proprietà valorizzate per il loro tipo
                        bool hasValue =
                            (proprietaIstanza.ValueType == ValueTypes.TypeInt && proprietaIstanza.IntValue.HasValue) ||
                            (proprietaIstanza.ValueType == ValueTypes.TypeDouble && proprietaIstanza.DblValue.HasValue) ||
                            (proprietaIstanza.ValueType == ValueTypes.TypeDate && proprietaIstanza.DateValue.HasValue) ||
                            (proprietaIstanza.ValueType == ValueTypes.TypeString && proprietaIstanza.StrValue_Id.HasValue);
                        // A value only counts in the field that matches its ValueType. Example:
                        // ValueType TypeInt with IntValue null and DblValue 3.5 fails the check
                        // and the property is skipped.
                        if (!hasValue)
                            continue;

                        // The incoming instance itself is linked to item by Id, given the import
                        // version and queued.
                        proprietaIstanza.AllacciamentoArticolo_Id = item.Id;
                        proprietaIstanza.LastUpdateVersion = version;
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaIstanza);
                    }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                    { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5963, ErrorMessage = ex.Message }.WriteLogEntry();

                // After a failure the result is forced to false even if earlier properties were
                // already modified and queued; the caller sees the error only through ErrorCount.
                changed = false;
                ErrorCount++;
            }

            return changed;
        }
        /// <summary>
        /// Metodo che gestisce la creazione della navigazione
        /// </summary>
        /// <param name="dataTable">DataTable contenente la Navigazione da salvare</param>
        /// <param name="dorbeRaContext">Contesto Dorbera</param>
        /// <param name="brand">Brand Attuale</param>
        /// <param name="appHomeId">Eventuale id dell'exchange per il log</param>
        /// <returns>2 in caso di errori, altrimenti 0</returns>

        internal int ImportNavigation(
           DataTable dataTable,
           IQuoteContext dorbeRaContext,
           Brand brand,
           Guid? appHomeId)
        {
            // c counts errors and is passed by ref into BuildNavigationLevels, so failures
            // anywhere in the tree raise it and turn the result into 2.
            int c = 0;
            try
            {
                var state = new ImportState();

                // CREO NAVIGAZIONE TESTATA
                var z2 = dorbeRaContext.NavigazioniTestate;
                // The header is loaded with AsNoTracking, detached from the context. Whether found
                // or newly made, its version is then aligned to the brand's and it is queued in
                // the exchange.
                var navigazioneTestata = z2.Where(n => n.Brand_Id == brand.Id)
                    .AsNoTracking().FirstOrDefault();

                if (navigazioneTestata == null)
                    navigazioneTestata = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        LastUpdateVersion = brand.LastUpdateVersion,
                        Brand_Id = brand.Id
                    };

                navigazioneTestata.LastUpdateVersion = brand.LastUpdateVersion;

                CurrentExchange.NavigazioneTestata.Lista.Add(navigazioneTestata);

                // Both the grouping below and the first BuildNavigationLevels call start at
                // segment index 2. GroupBy is deferred, so the rows are only grouped when
                // BuildNavigationLevels enumerates them.
                state.SegmentIndex = 2;

                // GESTIONE FIGLI       
                // GESTIONE non necessario sort by PATH e sort by POS prima del grouping
                var NavigazioniGroup = dataTable.Select()
                    .GroupBy(state.SelectPathSegment);

                // These are the brand's existing section articles, keyed by Combinazione.
                // ToDictionary throws on a duplicate or null key; the catch below then counts it
                // as one error and no tree is built.
                var articoli = dorbeRaContext.Articoli
                    .Where(t =>
                        t.RifBrand_Id != null && t.RifBrand_Id == brand.Id &&
                        t.Type == TipoArticolo.Sezione)
                    .Distinct()
                    .AsNoTracking()
                    .ToDictionary(t => t.Combinazione, t => t);

                //create the albero
                BuildNavigationLevels(
                    NavigazioniGroup,
                    state.SegmentIndex,
                    CurrentExchange,
                    navigazioneTestata,
                    articoli,
                    null,
                    null,
                    ref c,
                    appHomeId);
            }
            catch (Exception ex)
            {
                c++;
                // When appHomeId is set, the error is written twice: once tied to that exchange
                // and once to the general log.
                if (appHomeId != null)
                    new DataExchangeWriteLog(appHomeId, null, true)
                        {ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5964, ErrorMessage = ex.Message}.WriteLogEntry();

                new DataExchangeWriteLog
                    { ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5964, ErrorMessage = ex.Message }.WriteLogEntry();
            }

            // The closing entry (ErrorID 20000) is written whether or not the import failed, again
            // to both logs when appHomeId is given.
            if (appHomeId != null)
                new DataExchangeWriteLog(appHomeId, null, true)
                {
                    ErrorID = 20000, ProcessName = StringTable.GetParameterName(1016833), ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();

            new DataExchangeWriteLog
            {
                ErrorID = 20000, ProcessName = StringTable.GetParameterName(1016833), ErrorMessage = StringTable.GetParameterName(968594)
            }.WriteLogEntry();

            // Example: two groups failing inside BuildNavigationLevels leave c at 2 and the method
            // returns 2; with no errors it returns 0.
            return c > 0 ? 2 : 0;
        }

        /// <summary>
        /// Creates one Navigazione per group at this level. If this level is the path's last
        /// segment, it hands the group's rows to BuildNavigation; otherwise it regroups them by the
        /// next segment and recurses with the new node as parent.
        /// </summary>
        private void BuildNavigationLevels(
            IEnumerable<IGrouping<string, DataRow>> navigationGroups,
            int level,
            DataExchange exchange,
            NavigazioneTestata navigazioneTestata,
            IDictionary<string, Articolo> articoli,
            Navigazione parent,
            Navigazione next,
            ref int errorCount,
            Guid? appHomeId)
        {
            var levelContext = new NavigationLevelContext();
            levelContext.SegmentIndex = level;
            try
            {
                // Groups are walked in reverse so each new node becomes the Next of the node made
                // for the group before it. Example with groups A, B, C: C is made with the
                // incoming next, then B with Next C, then A with Next B.
                foreach (var navigazioniRows in navigationGroups.Reverse())
                    {
                        Navigazione leaf = null;

                        // per ogni nodo ritorno la nuova testata generata.
                        next = FindOrCreateNavigation(
                            parent, //previous Navigazione
                            next, //next
                            navigazioneTestata, // TESTATA 
                            navigazioniRows.FirstOrDefault(), //righe del gruppo
                            ref errorCount, levelContext.SegmentIndex);

                        // FindOrCreateNavigation returns null when a matching node is already in
                        // the list or on failure. In that case nothing is added, and the group
                        // processed next gets a null Next.
                        if (next != null)
                            exchange.Navigazione.Lista.Add(next);

                        // gestione foglia // value last level
                        if (levelContext.SegmentIndex == navigazioniRows.FirstOrDefault().Field<string>(StringTable.GetParameterName(1056306)).Split('\\').Length - 1)
                        {
                            // This branch runs when the level equals the last index of the first
                            // row's backslash-split path. Example: "A\B\C" splits into three parts
                            // with last index 2, so at the starting level 2 its rows are handled
                            // as leaves here.
                            var rows = navigazioniRows.ToList();

                                //creazione entity
                                leaf = BuildNavigation(rows, articoli, exchange, next, navigazioneTestata, ref errorCount);
                        }

                        // Only paths with more segments than the current level recurse. A path
                        // with fewer segments than the level gets a node but enters neither
                        // branch. The two conditions exclude each other, so leaf is still null
                        // here and the deeper level starts with no Next.
                        if (levelContext.SegmentIndex < navigazioniRows.FirstOrDefault().Field<string>(StringTable.GetParameterName(1056306)).Split('\\').Length - 1)
                        {
                            var NavigazioniGroup = navigazioniRows.ToList().GroupBy(levelContext.SelectNextPathSegment);

                            BuildNavigationLevels(NavigazioniGroup, levelContext.SegmentIndex + 1,
                                exchange, navigazioneTestata, articoli, next, leaf, ref errorCount,
                                appHomeId);
                        }
                    }
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so the remaining groups of this level and their
                // subtrees are skipped, while the caller's own loop carries on.
                errorCount++;
                if (appHomeId != null)
                    new DataExchangeWriteLog(appHomeId, null, true)
                    { ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5965, ErrorMessage = ex.Message }.WriteLogEntry();

                new DataExchangeWriteLog
                    {ProcessName = StringTable.GetParameterName(1026048), ErrorID = 5965, ErrorMessage = ex.Message}
                    .WriteLogEntry();
            }
        }

        /// <summary>
        /// Looks in CurrentExchange.Navigazione.Lista for a node matching the given parent and next
        /// through MatchesSibling. Only when none is found does it create a section Articolo and a
        /// Navigazione pointing to it. BuildNavigationLevels adds nodes to the exchange it was
        /// given, which from ImportNavigation is CurrentExchange, so nodes added earlier are
        /// visible to this lookup.
        /// </summary>
        private Navigazione FindOrCreateNavigation(
            Navigazione parent,
            Navigazione next,
            NavigazioneTestata navigazioneTestata,
            DataRow row,
            ref int errorCount,
            int level)
        {
            var siblingScope = new NavigazioneSiblingScope();
            siblingScope.Parent = parent;
            siblingScope.Next = next;

            // se esiste già controllare ancora i precedenti aggiornamenti
            Navigazione res = null;
                try
                {
                    var navigazioneEsistente = CurrentExchange.Navigazione.Lista.FirstOrDefault(siblingScope.MatchesSibling);

                    if (navigazioneEsistente == null)
                    {
                        var articolo = new Articolo()
                        {
                            Id = Guid.NewGuid(),
                            Type = TipoArticolo.Sezione,
                            RifBrand = CurrentExchange.Brand,
                            RifBrand_Id = CurrentExchange.Brand?.Id,
                            LastUpdateVersion = navigazioneTestata.LastUpdateVersion,
                        };

                        // The article is queued before ImportDescriptions runs, so if that call
                        // throws the article stays in the list while the method returns null.
                        CurrentExchange.Articolo.Lista.Add(articolo);

                        //aggiornamento properietà articoli di testa(come brand, padre) dove vige la proprietà di break sul atteibuto
                        ImportDescriptions(row, articolo, ref errorCount, level);

                        // The node links by Id to the header, the new article, and the given
                        // parent and next; a null parent or next leaves that link null, as at the
                        // top level.
                        res = new Navigazione()
                        {
                            Id = Guid.NewGuid(),
                            RadiceNavigazione_Id = navigazioneTestata.Id,
                            Articolo_Id = articolo.Id,
                            Parent_Id = siblingScope.Parent?.Id,
                            Next_Id = siblingScope.Next?.Id
                        };
                    }
                }
                catch (Exception ex)
                {
                    errorCount++;

                    new DataExchangeWriteLog
                        {ProcessName = StringTable.GetParameterName(975309), ErrorMessage = ex.Message, ErrorID = 5966}
                        .WriteLogEntry();

                    // Only a failure increments errorCount; a null returned because a match
                    // already exists is not counted, and this log entry has no appHomeId variant.
                    return null;
                }

            return res;
        }
    }
}
