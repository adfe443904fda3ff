/*
 * Serves one branch of a navigation tree over HTTP. It loads the child nodes of one parent under
 * one root, together with each node's article and the article's brand chain, and attaches a short,
 * ordered list of descriptions to each article. The nodes are read once into memory without change
 * tracking. Two more queries then read all descriptions for those articles and all description
 * overrides for the current tenant. Choosing the descriptions and merging the overrides happen in
 * memory for each article, and the results are kept in a dictionary keyed by article id that a
 * final pass assigns to the nodes. The start and end are logged, and any exception is logged and
 * yields null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller per la gestione del Listino
    /// </summary>
    public partial class ListinoController : ControllerBase<Listino>
    {
        #region Metodi Http

        /// <summary>
        /// Restituisce un ramo del listino.
        /// Include Brand.Parent evitando N+1, preconsuma le navigazioni in memoria e recupera le descrizioni lingua in bulk.
        /// </summary>
        [HttpGet]
        [Route("api/Listino/GetRamoListino/{RadiceNavigazioneId}/{NavigazioneId}/{LanguageId}/{UserId}/{WithLanguage}")]
        public IQueryable<Navigazione> GetRamoListino(Guid? RadiceNavigazioneId, Guid? NavigazioneId, Guid? LanguageId, Guid? UserId, bool WithLanguage)
        {
            // Every failure inside this block, database errors included, is caught below, so the
            // caller receives null rather than an error response.
            try
            {
                DataExchangeWriteLog wlog = new DataExchangeWriteLog()
                {
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1138854), // "GetRamoListino"
                    ErrorMessage = String.Format(ResourceStrings.StringTable.GetParameterName(1138903), RadiceNavigazioneId, NavigazioneId) // "dati letti con SQL: RadiceNavigazioneId = {0} NavigazioneId = {1}"
                };
                wlog.CoreWriteLog();

                // Carica i figli del nodo sotto la root, includendo Brand e Brand.Parent a monte per limitare query N+1.
                var navigazioni = db.Navigazioni
                    .Include(n => n.Articolo.RifBrand.Parent)
                    .Where(n => n.RadiceNavigazione.Id == RadiceNavigazioneId && n.Parent.Id == NavigazioneId && n.Articolo.Status != Stato.Cancellato)
                    .AsNoTracking()
                    .ToList(); // Preconsuma in memoria: evita query ripetute durante la visita

                // Nodes without an article are skipped. Distinct keeps one entry per article even
                // when the article sits under several nodes, so its descriptions are selected and
                // merged only once.
                var idAllArticle = navigazioni.Where(n => n.Articolo != null).Select(n => n.Articolo.Id).Distinct().ToList();

                // Descrizioni in bulk: niente query dentro il loop
                var dictDescrizioni = new ConcurrentDictionary<Guid, List<ArticoloDescrizione>>();

                // With no articles, both description queries are skipped and the dictionary stays
                // empty, but the nodes are still returned.
                if (idAllArticle.Count > 0)
                {
                    var allDescr = db.ArticoliDescrizione
                        .AsNoTracking()
                        .Where(d => idAllArticle.Contains(d.RifArticolo.Id))
                        .ToList();

                    // Overrides are read for the whole current tenant, not only for the loaded
                    // articles. They are matched to the selected descriptions in memory further
                    // down.
                    var allDescrOverride = db.ArticoliDescrizioneOverridden
                        .AsNoTracking()
                        .Include(x => x.RifArticoloDescrizione)
                        .Where(d => d.Tenant.Id == this.db.CurrentTenant.Id)
                        .ToList();

                    foreach (var idArt in idAllArticle)
                    {
                        // These are all of the article's descriptions, in the order the query
                        // returned them. Every FirstOrDefault below depends on that order.
                        var lstCurrDescr = allDescr.Where(d => d.RifArticolo.Id == idArt).ToList();

                        List<ArticoloDescrizione> lstDescrToCheck = new List<ArticoloDescrizione>();
                        if (!WithLanguage)
                        {
                            ArticoloDescrizione objFirstLanguage = null;
                            if (LanguageId.HasValue)
                            {
                                objFirstLanguage = lstCurrDescr.FirstOrDefault(x => x.RifLanguage.Id == LanguageId.Value);
                            }

                            // Example: the article has an IT description with no text and an EN
                            // description with a brief text, and LanguageId is IT. IT matches but
                            // is empty, so EN is found as the first description with text and is
                            // appended. IT is then inserted in front, giving [IT, EN]. With
                            // LanguageId FR and no FR description, EN becomes the primary and the
                            // list is [EN].
                            if (objFirstLanguage == null || (!objFirstLanguage.HasDescrizBreve && !objFirstLanguage.HasDescrizCompleta))
                            {
                                var tmpDescrType = lstCurrDescr.FirstOrDefault(x => x.HasDescrizBreve || x.HasDescrizCompleta);
                                if (tmpDescrType != null)
                                {
                                    if (objFirstLanguage == null)
                                    {
                                        objFirstLanguage = tmpDescrType;
                                    }
                                    else
                                    {
                                        lstDescrToCheck.Add(tmpDescrType);
                                    }
                                }
                            }

                            if (objFirstLanguage == null)
                            {
                                // If no description has any text and none matches the language,
                                // the first description of any kind is used. An article with no
                                // descriptions ends up with an empty list.
                                objFirstLanguage = lstCurrDescr.FirstOrDefault();
                            }

                            // The Contains check stops the primary from appearing twice, and
                            // inserting at index 0 puts it ahead of any fallback added above.
                            if (objFirstLanguage != null && !lstDescrToCheck.Contains(objFirstLanguage))
                            {
                                lstDescrToCheck.Insert(0, objFirstLanguage);
                            }
                        }
                        else
                        {
                            // This branch selects the descriptions by the same steps as the branch
                            // above.
                            ArticoloDescrizione objFirstLanguage = null;
                            if (LanguageId.HasValue)
                            {
                                objFirstLanguage = lstCurrDescr.FirstOrDefault(x => x.RifLanguage.Id == LanguageId.Value);
                            }

                            if (objFirstLanguage == null || (!objFirstLanguage.HasDescrizBreve && !objFirstLanguage.HasDescrizCompleta))
                            {
                                var tmpDescrType = lstCurrDescr.FirstOrDefault(x => x.HasDescrizBreve || x.HasDescrizCompleta);
                                if (tmpDescrType != null)
                                {
                                    if (objFirstLanguage == null)
                                    {
                                        objFirstLanguage = tmpDescrType;
                                    }
                                    else
                                    {
                                        lstDescrToCheck.Add(tmpDescrType);
                                    }
                                }
                            }

                            if (objFirstLanguage == null)
                            {
                                objFirstLanguage = lstCurrDescr.FirstOrDefault();
                            }

                            if (objFirstLanguage != null)
                            {
                                if (!lstDescrToCheck.Contains(objFirstLanguage))
                                {
                                    lstDescrToCheck.Insert(0, objFirstLanguage);
                                }
                            }
                        }

                        // An empty list skips the override lookup but is still stored for the
                        // article.
                        if (lstDescrToCheck.Count > 0)
                        {
                            List<Guid> ids = lstDescrToCheck.Select(x => x.Id).ToList();
                            // These are the overrides whose referenced description is one of the
                            // descriptions selected for this article.
                            var lstDescrValide = allDescrOverride
                                .Where(x => ids.Contains(x.RifArticoloDescrizione.Id))
                                .ToList();

                            if (lstDescrValide.Count > 0)
                            {
                                lstDescrToCheck.ForEach(x =>
                                {
                                    // If several overrides point to the same description, only the
                                    // first one found is applied.
                                    var findDescrmodified = lstDescrValide.Where(z => z.RifArticoloDescrizione.Id == x.Id).FirstOrDefault();
                                    if (findDescrmodified != null)
                                    {
                                        // The override's language, texts and notes replace the
                                        // description's values in memory only. Because the
                                        // descriptions were read with AsNoTracking, the context
                                        // does not save these changes.
                                        x.RifLanguage = findDescrmodified.RifLanguage; 
                                        x.DescrizBreve = findDescrmodified.DescrizBreve;
                                        x.DescrizCompleta = findDescrmodified.DescrizCompleta;
                                        x.Note = findDescrmodified.Note;
                                        x.TextExtra1 = findDescrmodified.TextExtra1;
                                        x.TextExtra2 = findDescrmodified.TextExtra2;
                                        x.TextExtra3 = findDescrmodified.TextExtra3;
                                    }
                                });
                            }
                        }

                        // Article ids are distinct, so each article is written to the dictionary
                        // exactly once.
                        dictDescrizioni[idArt] = lstDescrToCheck;
                    }
                }

                foreach (var nav in navigazioni)
                {
                    if (nav == null) continue;
                    if (nav.Articolo != null)
                    {
                        // Nodes whose articles share an id all receive the same list instance from
                        // the dictionary.
                        if (dictDescrizioni.TryGetValue(nav.Articolo.Id, out var current))
                        {
                            nav.Articolo.Descrizioni = current;
                        }
                        else
                        {
                            // This is a fallback for an article that has no dictionary entry, so a
                            // returned article always has a non-null description list.
                            nav.Articolo.Descrizioni = new List<ArticoloDescrizione>(); // Evita null
                        }
                    }

                    // The nodes were read without tracking, so clearing this link changes only the
                    // response and writes nothing back.
                    nav.Next = null; // Rimuove anelli per ridurre payload
                }

                wlog = new DataExchangeWriteLog()
                {
                    LivelloLogMessaggio = LivelloLog.VeryHigh,
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1138996), // "fine GetRamoListino"
                    ErrorMessage = String.Format(ResourceStrings.StringTable.GetParameterName(1138903), RadiceNavigazioneId, NavigazioneId) // "dati letti con SQL: RadiceNavigazioneId = {0} NavigazioneId = {1}"
                };
                wlog.CoreWriteLog();
                // The loaded list is wrapped as an in-memory queryable. Any query operators the
                // caller applies run over the loaded nodes, not against the database.
                return navigazioni.AsQueryable();
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog wlog = new DataExchangeWriteLog()
                {
                    ErrorID = 3251, // Eccezione generica non gestita
                    ErrorMessage = exc.Message
                };
                wlog.CoreWriteLog();
                // Returning null after logging means callers cannot tell a failure apart from a
                // missing result except by checking for null.
                return null;
            }
        }
        #endregion
    }
}
