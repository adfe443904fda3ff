/*
 * Refreshes each row of an offer so that its short description, full description, their language
 * references and its technical-sheet file follow the article's descriptions in a requested
 * language. The rows are loaded with their article and language references. For each row with an
 * article, the article's descriptions are fetched, text is picked by falling back from the
 * requested language, and the row's text is overwritten only if it still matches the stored entry
 * in the row's current language. All changes are saved with one SaveChanges call after the loop.
 * Any exception is written to the data-exchange log and not rethrown.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Selects rows by idOfferta and uses idLingua as the target language. Rows whose article
        /// reference is null, or whose article has no descriptions, are left exactly as they were,
        /// technical sheet included.
        /// </summary>
        private void RefreshOfferDescriptions(Guid idOfferta, Guid idLingua)
        {
            try
            {
                // Include eager-loads the article and both language references, so the loop reads
                // their Ids from the loaded rows.
                var righe = db.OfferteRighe
                            .Include(x => x.RifArticolo)
                            .Include(x => x.RifLinguaDescrizioneBreve)
                            .Include(x => x.RifLinguaDescrizioneCompleta)
                            .Where(x => x.RifIdOfferta.Id == idOfferta)
                            .AsQueryable();

                if (righe != null)
                {
                    // Count() and the later ToList() each send their own query to the database;
                    // the second one materializes the rows that the loop edits.
                    if (righe.Count() > 0)
                    {
                        var offRigCont = new OffertaRigaController(db.CurrentTenant?.Descrizione);

                        var righeOfferta = righe.ToList();
                        righe = null;

                        // Aggiorno le descrizioni articoli-------------------------------------------------------------------
                        int indRiga = 0;
                        foreach (var rigaOfferta in righeOfferta)
                        {
                            // aggiornamento descrizioni in lingua
                            if (rigaOfferta.RifArticolo != null)
                            {
                                // Three lookups are made per row: the target language, and the
                                // row's current short-text and full-text languages. The second and
                                // third calls pass a null id when the row has no language
                                // reference yet.
                                var descrizioniArticoloD = ArticoloDescrizioneController.GetByArticoloAndLanguage(rigaOfferta.RifArticolo.Id, idLingua, true, db, false);
                                var descrizioniBreveCorrenti = ArticoloDescrizioneController.GetByArticoloAndLanguage(rigaOfferta.RifArticolo.Id, rigaOfferta.RifLinguaDescrizioneBreve?.Id, true, db, false);
                                var descrizioniCompletaCorrenti = ArticoloDescrizioneController.GetByArticoloAndLanguage(rigaOfferta.RifArticolo.Id, rigaOfferta.RifLinguaDescrizioneCompleta?.Id, true, db, false);

                                if (descrizioniArticoloD != null)
                                {
                                    // An empty result skips the row completely, so neither its
                                    // texts nor its technical sheet are touched.
                                    if (descrizioniArticoloD.Count > 0)
                                    {
                                        // verifico Lingua Descr Breve
                                        var nuovaDescrBreve = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == idLingua);

                                        // nuovaDescrBreve keeps the chosen entry, not only its
                                        // text, because its RifLanguage becomes the row's language
                                        // reference when the text is applied.
                                        var descrBreveNew = nuovaDescrBreve?.DescrizBreve;
                                        string filetechnicsNew = null;

                                        ArticoloDescrizione articoloDescrizione = null;
                                        using (ArticoloDescrizioneController artDsCont = new ArticoloDescrizioneController(db))
                                        {
                                            // The technical sheet is read for the requested
                                            // language only, with no fallback. If no entry is
                                            // found, filetechnicsNew stays null and the row's sheet
                                            // is cleared below.
                                            articoloDescrizione = artDsCont.Get_DescrizioniArticolo(rigaOfferta.RifArticolo.Id, idLingua, db);
                                            if (articoloDescrizione != null)
                                            {
                                                filetechnicsNew = articoloDescrizione.Filetechnics;
                                            }
                                        }

                                        // verifico DS standard
                                        if (String.IsNullOrWhiteSpace(descrBreveNew))
                                        {
                                            // Fallback order is requested language, then the
                                            // default language, then English.
                                            // Text and entry are both taken from the same
                                            // language, so the row never pairs one language's text
                                            // with another's id.
                                            descrBreveNew = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageDefault)?.DescrizBreve;
                                            nuovaDescrBreve = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageDefault);
                                        }

                                        if (String.IsNullOrWhiteSpace(descrBreveNew))
                                        {
                                            descrBreveNew = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageEN)?.DescrizBreve;
                                            nuovaDescrBreve = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageEN);
                                        }

                                        // verifico differenze Descrizione Breve
                                        if (rigaOfferta.DescrizBreve != descrBreveNew)
                                        {
                                            ArticoloDescrizione currDsOffRigRemoved = null;
                                            if (rigaOfferta.RifLinguaDescrizioneBreve != null)
                                            {
                                                // The entry in the row's current language is looked
                                                // up; a row text that differs from that entry's text
                                                // is treated as hand-edited below.
                                                currDsOffRigRemoved = descrizioniBreveCorrenti?.FirstOrDefault(x => x.RifLanguage?.Id == rigaOfferta.RifLinguaDescrizioneBreve.Id);
                                            }
                                            // Worked case: the row holds "Vite M6", and its
                                            // current-language entry also says "Vite M6", so the
                                            // row is overwritten with the new text and language.
                                            // If the row was edited to "Vite M6 inox", the texts
                                            // differ, and both the row text and its language are
                                            // kept. A row with no matching entry is always
                                            // overwritten.
                                            if ((currDsOffRigRemoved == null) || (rigaOfferta.DescrizBreve == currDsOffRigRemoved?.DescrizBreve))
                                            {
                                                rigaOfferta.DescrizBreve = descrBreveNew;
                                                rigaOfferta.RifLinguaDescrizioneBreve = nuovaDescrBreve?.RifLanguage;
                                            }
                                        }
                                        // aggiorno Lingue Descrizioni
                                        else if (rigaOfferta.RifLinguaDescrizioneBreve?.Id != nuovaDescrBreve?.RifLanguage?.Id)
                                        {
                                            // Reached when the text already equals the chosen text
                                            // but came from another language, for example
                                            // identical Italian and default-language strings. Only
                                            // the language reference is moved, and it becomes null
                                            // if no entry was found.
                                            rigaOfferta.RifLinguaDescrizioneBreve = nuovaDescrBreve?.RifLanguage;
                                        }
                                        // The scalar foreign key is copied from the navigation so
                                        // that both agree when the row is saved; it is null when
                                        // no language was chosen.
                                        rigaOfferta.RifLinguaDescrizioneBreve_Id = rigaOfferta.RifLinguaDescrizioneBreve?.Id;

                                        // valorizzo nuove descrizioni
                                        var descrCompletaNew = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == idLingua)?.DescrizCompleta;
                                        // The full description uses its own fallback through the
                                        // same three languages, so a row can end up with short and
                                        // full texts in different languages.
                                        var nuovaDescrCompleta = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == idLingua);
                                        // Whitespace-only text counts as missing, the same as
                                        // null, so an entry holding only spaces moves the search
                                        // to the next language.
                                        if (String.IsNullOrWhiteSpace(descrCompletaNew))
                                        {
                                            descrCompletaNew = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageDefault)?.DescrizCompleta;
                                            nuovaDescrCompleta = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageDefault);
                                        }
                                        if (String.IsNullOrWhiteSpace(descrCompletaNew))
                                        {
                                            descrCompletaNew = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageEN)?.DescrizCompleta;
                                            nuovaDescrCompleta = descrizioniArticoloD.FirstOrDefault(x => x.RifLanguage?.Id == RifLanguageEN);
                                        }
                                        // verifico differenze Descrizione Completa
                                        if (rigaOfferta.DescrizCompleta != descrCompletaNew)
                                        {
                                            ArticoloDescrizione currDsOffRigRemoved = null;
                                            if (rigaOfferta.RifLinguaDescrizioneCompleta != null)
                                            {
                                                // As for the short text, the entry in the row's
                                                // full-description language is looked up.
                                                currDsOffRigRemoved = descrizioniCompletaCorrenti?.FirstOrDefault(x => x.RifLanguage?.Id == rigaOfferta.RifLinguaDescrizioneCompleta.Id);
                                            }
                                            // Same rule as for the short text: a full description
                                            // that differs from the entry in its recorded language
                                            // is treated as hand-edited and is kept.
                                            if ((currDsOffRigRemoved == null) || (rigaOfferta.DescrizCompleta == currDsOffRigRemoved?.DescrizCompleta))
                                            {
                                                rigaOfferta.DescrizCompleta = descrCompletaNew;
                                                rigaOfferta.RifLinguaDescrizioneCompleta = nuovaDescrCompleta?.RifLanguage;
                                            }
                                        }
                                        // aggiorno Lingue Descrizioni
                                        else if (rigaOfferta.RifLinguaDescrizioneCompleta?.Id != nuovaDescrCompleta?.RifLanguage?.Id)
                                        {
                                            rigaOfferta.RifLinguaDescrizioneCompleta = nuovaDescrCompleta?.RifLanguage;
                                        }
                                        // The full-description foreign key is synced the same way,
                                        // after either branch above or none has run.
                                        rigaOfferta.RifLinguaDescrizioneCompleta_Id = rigaOfferta.RifLinguaDescrizioneCompleta?.Id;

                                        // verifico Filetechnics
                                        if (rigaOfferta.Filetechnics != filetechnicsNew)
                                        {
                                            // Unlike the texts, the technical sheet has no
                                            // hand-edit check: it always follows the
                                            // requested-language entry, and it becomes null when
                                            // that entry is missing.
                                            rigaOfferta.Filetechnics = filetechnicsNew;
                                        }
                                    }
                                }
                                indRiga++;
                            }
                        }
                        // One SaveChanges call after the loop writes every modified row together;
                        // if it throws, the catch below only logs, and no row changes reach the
                        // database.
                        db.SaveChanges();
                    } // righe.Count() > 0
                }
            }
            catch (Exception ex)
            {
                // Failures from the queries, the description lookups or the save all end here;
                // only the exception message is logged, under a fixed error id, and the caller
                // continues as if the refresh had run.
                DataExchangeWriteLog newLog = new DataExchangeWriteLog();
                newLog.ErrorID = 3195;
                newLog.ErrorMessage = ex.Message;
                newLog.WriteToLog();
            }
        }
    }
}
