/*
 * Aligns each quotation row's short and complete descriptions with an article's stored
 * descriptions in the quotation's language. For each row with an article, it first fetches the
 * article description in the row's current languages to tell whether the row text was edited. It
 * then fetches the description in the offer language and overwrites only the unedited texts,
 * unless forced. The language references are then reloaded from db.Lingue, and any exception is
 * logged instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Web.Http.Results;
using System.Web.UI;


namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {

        #region Gestione Dati Riga Offerta
        /// <summary>
        /// Changes the rows in place and returns nothing; forceDecrizione overwrites both texts
        /// even when they were edited.
        /// </summary>
        internal void SyncDescriptions(List<OffertaRiga> datiRighe, Guid linguaOfferta, Boolean forceDecrizione = false)
        {
            try
            {
                // A null or empty list, or an empty language Guid, leaves every row untouched.
                if (datiRighe == null || datiRighe.Count == 0)
                    return;
                if (linguaOfferta == Guid.Empty)
                    return;

                // The description controller is built on this controller's db and is disposed when
                // the loop ends.
                using (ArticoloDescrizioneController descrizioneController = new ArticoloDescrizioneController(db))
                {
                    foreach (var riga in datiRighe)
                    {
                        // Rows without an article are skipped and keep their texts, languages and
                        // Filetechnics.
                        if (riga.RifArticolo != null)
                        {
                            Boolean nuovaLinguaBreve = false;
                            Boolean nuovaLinguaCompleta = false;

                            // Baseline in the row's short-description language, used to detect
                            // whether the row text differs from the article text.
                            var descrizioneRigaLinguaPresente = descrizioneController.GetDescrizioneProdottoDACodiceOGuid(riga.RifArticolo.Id, riga.RifLinguaDescrizioneBreve?.Id, true, this.db, false);

                            // Nuove righe possono arrivare con lingue diverse, si deve prendere la descrizione articolo nella linga indicata
                            if (riga.RifLinguaDescrizioneBreve?.Id != riga.RifLinguaDescrizioneCompleta?.Id)
                            {
                                // When the two languages differ, the complete text must be
                                // compared with the article's complete description in its own
                                // language, so that field of the baseline is replaced.
                                var descrizioneRigaLinguaPresenteCompleta = descrizioneController.GetDescrizioneProdottoDACodiceOGuid(riga.RifArticolo.Id, riga.RifLinguaDescrizioneCompleta?.Id, true, this.db, false);
                                descrizioneRigaLinguaPresente.DescrizioneCompleta = descrizioneRigaLinguaPresenteCompleta.DescrizioneCompleta;
                                descrizioneRigaLinguaPresente.DescrizioneCompleta_Lingua = descrizioneRigaLinguaPresenteCompleta.DescrizioneCompleta_Lingua;
                            }

                            // Example: a row short text "X" in language A, while the article's
                            // text in A is "Y", sets nuovaLinguaBreve to true, so the row keeps
                            // "X" unless forced; a null text leaves the flag false and gets
                            // overwritten.
                            if (riga.DescrizBreve != null)        //Se stringa diversa la metto come quella scelta e con la sua lingua
                            {
                                if (!riga.DescrizBreve.Equals(descrizioneRigaLinguaPresente.DescrizioneBreve))
                                {
                                    nuovaLinguaBreve = true;
                                }
                            }
                            if (riga.DescrizCompleta != null)
                            {
                                if (!riga.DescrizCompleta.Equals(descrizioneRigaLinguaPresente.DescrizioneCompleta))
                                {
                                    nuovaLinguaCompleta = true;
                                }
                            }
                            // Source of the replacement texts, taken in the offer language.
                            var descrizioneLinguaOfferta = descrizioneController.GetDescrizioneProdottoDACodiceOGuid(riga.RifArticolo.Id, linguaOfferta, true, this.db, false);

                            if (!nuovaLinguaBreve || forceDecrizione)
                            {
                                riga.DescrizBreve = descrizioneLinguaOfferta.DescrizioneBreve;
                                riga.RifLinguaDescrizioneBreve = descrizioneLinguaOfferta.DescrizioneBreve_Lingua;
                                riga.RifLinguaDescrizioneBreve_Id = riga.RifLinguaDescrizioneBreve?.Id;
                            }

                            if (!nuovaLinguaCompleta || forceDecrizione)
                            {
                                riga.DescrizCompleta = descrizioneLinguaOfferta.DescrizioneCompleta;
                                riga.RifLinguaDescrizioneCompleta = descrizioneLinguaOfferta.DescrizioneCompleta_Lingua;
                                riga.RifLinguaDescrizioneCompleta_Id = riga.RifLinguaDescrizioneCompleta?.Id;
                            }

                            // Filetechnics is replaced regardless of the flags.
                            riga.Filetechnics = descrizioneLinguaOfferta.Technics;

                            if (riga.RifLinguaDescrizioneBreve != null)
                            {
                                // Replaces the reference with the Lingue row of the same Id read
                                // through db, and resyncs the key; if none matches, both become
                                // null.
                                riga.RifLinguaDescrizioneBreve = db.Lingue.Where(x => x.Id == riga.RifLinguaDescrizioneBreve.Id).FirstOrDefault();
                                riga.RifLinguaDescrizioneBreve_Id = riga.RifLinguaDescrizioneBreve?.Id;
                            }

                            if (riga.RifLinguaDescrizioneCompleta != null)
                            {
                                riga.RifLinguaDescrizioneCompleta = db.Lingue.Where(x => x.Id == riga.RifLinguaDescrizioneCompleta.Id).FirstOrDefault();
                                riga.RifLinguaDescrizioneCompleta_Id = riga.RifLinguaDescrizioneCompleta?.Id;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is swallowed and logged with id 3907; rows already handled keep
                // their changes and the caller is not told.
                DataExchangeWriteLog logError = new DataExchangeWriteLog { ErrorID = 3907, ErrorMessage = ex.Message };
                logError.WriteLog();
            }            
        }
        #endregion Gestione Dati Riga Offerta
    }
}
