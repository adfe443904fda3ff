/*
 * Builds a brand's navigation tree from a price table by grouping rows by SECTION and then by
 * GENDER, making a section node for each group and handing each row to CreateNavigation with that
 * node. ImportJalrotroData drives the walk. FindOrCreateNavigation reuses a cached section node
 * whose article catalogue number matches the row's key, or has CreateNavigation build a new
 * article and node. The root, articles and nodes go into the shared CachedData lists, not into the
 * database context. Failures are counted in a ref counter shared by all calls, and the import
 * returns 1 if any occurred, otherwise 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using velsaVex.Models;
using System.Data.Entity;
using velsaVex.DAL;
using velsaVex.Controllers;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Reports progress and logs start and end to the process log when a process ID is given,
        /// and always to the general log. Rows without a SECTION value are handled first, then
        /// named sections. Inside a named section, rows without GENDER hang directly off the
        /// section node, while each named gender gets its own child node. Items are visited in
        /// descending DESCA1 order.
        /// </summary>
        internal int ImportJalrotroData(DataTable priceTable, Brand brand, IQuoteContext db, Guid? processID)
        {

            ThreadManagerController.SetStatus(processID, ResourceStrings.StringTable.GetParameterName(1016979));

            ThreadManagerController.UpdateMainProgress(processID, 0d);

            if (processID != null)
                new DataExchangeWriteLog(processID, null, true) { ErrorID = 2000, ProcessName = Constants.ProcessType.Generale, ErrorMessage = "Avvio importazione navigazione testate...", parameters = brand.Descrizione }.WriteLogEntry();

            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = Constants.ProcessType.Generale, ErrorMessage = "Avvio importazione navigazione testate...", parameters = brand.Descrizione }.WriteLogEntry();

            // Reuses the brand's stored root, read without tracking, or makes a new one. Either
            // way it is cached with the brand's current update version.
            var radice = db.NavigazioniTestate.Where(p => p.Brand_Id == brand.Id).AsNoTracking().FirstOrDefault();
            if (radice == null)
                radice = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand_Id = brand.Id, LastUpdateVersion = brand.LastUpdateVersion };
            radice.LastUpdateVersion = brand.LastUpdateVersion;
            CachedData.NavigazioneTestata.Lista.Add(radice);

            var errori = 0;

            // The brand's existing section articles, keyed by catalogue number, are handed to each
            // item-level CreateNavigation call.
            var sezioni = db.Articoli.Where(p => p.RifBrand_Id != null && p.RifBrand_Id == brand.Id && p.Type == TipoArticolo.Sezione).Distinct().AsNoTracking().ToDictionary(p => p.NumeroCatalogo, p => p);

            // This query is deferred, so each loop below regroups the current rows of priceTable,
            // ordered by section key descending.
            var sections = from row in priceTable.Select() group row by row.Field<string>("SECTION") into g orderby g.Key descending select g;
            foreach (var section in sections.Where(p => string.IsNullOrEmpty(p.Key)))
            {
                // Writes fixed values onto the group's first row. The second write targets the
                // column that FindOrCreateNavigation reads as its key with the "{0}" format, so
                // all rows without a section share one node keyed by that value.
                section.FirstOrDefault().SetField<string>(string.Format("{0}", ResourceStrings.StringTable.GetParameterName(1053603)), ResourceStrings.StringTable.GetParameterName(1044580));
                section.FirstOrDefault().SetField<string>(string.Format("{0}", ResourceStrings.StringTable.GetParameterName(1053796)), ResourceStrings.StringTable.GetParameterName(1053805));

                var navigation = FindOrCreateNavigation(section.FirstOrDefault(), "{0}", null, radice, brand, db, ref errori, processID);

                foreach (var item in section.Select(p => p).ToList().OrderByDescending(p => p.Field<string>("DESCA1")))
                {
                    CreateNavigation(item, navigation, sezioni, radice, processID, ref errori);
                }
            }

            foreach (var section in sections.Where(p => !string.IsNullOrEmpty(p.Key)))
            {
                var navigation = FindOrCreateNavigation(section.FirstOrDefault(), "{0}", null, radice, brand, db, ref errori, processID);

                var genders = from row in section.AsEnumerable() group row by row.Field<string>("GENDER") into g orderby g.Key descending select g;
                foreach (var gender in genders.Where(p => string.IsNullOrEmpty(p.Key)))
                {
                    foreach (var item in gender.Select(p => p).ToList().OrderByDescending(p => p.Field<string>("DESCA1")))
                    {
                        CreateNavigation(item, navigation, sezioni, radice, processID, ref errori);
                    }
                }

                foreach (var gender in genders.Where(p => !string.IsNullOrEmpty(p.Key)))
                {
                    // The resource string is the column-name format for the gender key, and the
                    // section node becomes the parent if a new node has to be created.
                    var navigation2 = FindOrCreateNavigation(gender.FirstOrDefault(), ResourceStrings.StringTable.GetParameterName(1053836), navigation, radice, brand, db, ref errori, processID);

                    foreach (var item in gender.Select(p => p).ToList().OrderByDescending(p => p.Field<string>("DESCA1")))
                    {
                        CreateNavigation(item, navigation2, sezioni, radice, processID, ref errori);
                    }
                }
            }

            if (processID != null)
                new DataExchangeWriteLog(processID, null, true) { ErrorID = 20000, ProcessName = Constants.ProcessType.Generale, ErrorMessage = "Fine importazione navigazione..." }.WriteLogEntry();

            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = Constants.ProcessType.Generale, ErrorMessage = "Fine importazione navigazione..." }.WriteLogEntry();

            // For example, two failed items out of fifty still yield 1, because the count itself
            // is not returned.
            return errori == 0 ? 0 : 1;
        }

        /// <summary>
        /// The key column name comes from formatting insertValue with a resource string. The cache
        /// is matched by section catalogue number alone, so parent matters only when a new node is
        /// built. If that build fails, the result is null.
        /// </summary>
        private Navigazione FindOrCreateNavigation(DataRow row, string insertValue, Navigazione parent, NavigazioneTestata NavigazioneTestata, Brand brand, IQuoteContext db, ref int errori, Guid? processID)
        {
            Navigazione navig = null;
            var key = row.Field<string>(string.Format(insertValue, ResourceStrings.StringTable.GetParameterName(1053796)));
            var navigazione = CachedData.Navigazione.Lista.FirstOrDefault(p => p.Articolo != null && (p.Articolo.Type == TipoArticolo.Sezione && p.Articolo.NumeroCatalogo == key));
            if (navigazione == null)
            {
                navig = CreateNavigation(row, insertValue, parent, NavigazioneTestata, brand, db, ref errori, processID);
            }
            else
            {
                navig = navigazione;
            }

            return navig;
        }

        /// <summary>
        /// Builds a new section article and its navigation node from the row. On any exception it
        /// increments errori, logs the message and returns null instead of rethrowing.
        /// </summary>
        private Navigazione CreateNavigation(DataRow row, string colonnaKey, Navigazione p_navigazioneDet, NavigazioneTestata p_navigazioneTestata, Brand brand, IQuoteContext db, ref int errori, Guid? processID)
        {
            Navigazione navigazione = null;

            try
            {
                // Despite its name, this result only feeds the new node's Next_Id, linking it to
                // the node FindLastNavigation returns for the given parent. Next_Id is null when
                // that call returns null.
                var parent = FindLastNavigation(p_navigazioneDet);
                    var Articolo = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand_Id = brand.Id,
                        LastUpdateVersion = brand.LastUpdateVersion,
                    };

                    // The article is cached before its descriptions are built, so an exception
                    // from CreateArticleDescriptions leaves it cached with no node.
                    CachedData.Articolo.Lista.Add(Articolo);

                    // The texts come from the row columns chosen by colonnaKey. A null update
                    // version becomes the type's default value.
                    CreateArticleDescriptions(row, colonnaKey, Articolo, db, brand.LastUpdateVersion.GetValueOrDefault());

                    // Parent_Id is null for top-level sections, which are tied to the tree only
                    // through RadiceNavigazione_Id.
                    var navigazioneParent = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione_Id = p_navigazioneTestata.Id,
                        Articolo_Id = Articolo.Id,
                        Parent_Id = p_navigazioneDet == null ? null : p_navigazioneDet.Id,
                        Next_Id = parent?.Id,
                    };

                    navigazione = navigazioneParent;

                    CachedData.Navigazione.Lista.Add(navigazione);
            }
            catch (Exception err)
            {
                errori++;

                if (processID != null)
                    new DataExchangeWriteLog(processID, null, true) { ProcessName = ResourceStrings.StringTable.GetParameterName(975309), ErrorID = 4344, ErrorMessage = string.Format("Errore in ImportSezione: [{0}]", err.Message) }.WriteLogEntry();

                new DataExchangeWriteLog() { ProcessName = ResourceStrings.StringTable.GetParameterName(975309), ErrorID = 4344, ErrorMessage = string.Format("Errore in ImportSezione: [{0}]", err.Message) }.WriteLogEntry();

                return null;
            }

            return navigazione;
        }
    }
}
