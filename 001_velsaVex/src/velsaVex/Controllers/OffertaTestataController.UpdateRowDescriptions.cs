/*
 * Refreshes the short description, full description and technical-file value of offer rows from
 * their article's description entries, preferring the requested language. For each row with an
 * article, it loads the article's entries through ArticoloDescrizioneController using the
 * controller's db, picks texts by a three-step fallback and writes only values that differ from
 * the row's current ones. Changes are made on the row objects in memory, and the method itself
 * does not save them.
 */
using Azure;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using System.Web;
using System.Net.NetworkInformation;
using DevExpress.Xpo;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        internal void UpdateRowDescriptions(List<OffertaRiga> listInput, Guid idLingua)
        {
            try
            {

                if (listInput == null)
                    return;

                if (listInput != null && listInput.Count == 0)
                    return;

                // Without a target language no row is touched.
                if (idLingua == Guid.Empty)
                    return;

                foreach (OffertaRiga itm in listInput)
                {

                    // Rows without an article have no source entries and keep their current texts.
                    if (itm.RifArticolo == null)
                        continue;

                    var descrizioni = ArticoloDescrizioneController.GetByArticoloAndLanguage(itm.RifArticolo.Id, idLingua, true, db, false);

                    if (descrizioni == null)
                        continue;



                    // Each text is chosen in three steps: an entry in the requested language, then
                    // one whose language Id is Guid.Empty, then any entry, each step needing
                    // non-blank text. The language of the chosen entry is kept alongside it.
                    string descBreve = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == idLingua && !string.IsNullOrWhiteSpace(o.DescrizBreve))?.DescrizBreve;
                    Lingua lingua_descBreve = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == idLingua && !string.IsNullOrWhiteSpace(o.DescrizBreve))?.RifLanguage;

                    // Filetechnics has no fallback and comes only from the exact-language entry
                    // with a non-blank short description. If there is none it is null and clears
                    // the row's value below.
                    string filetechnics = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == idLingua && !string.IsNullOrWhiteSpace(o.DescrizBreve))?.Filetechnics;


                    if (string.IsNullOrWhiteSpace(descBreve))
                    {
                        descBreve = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == Guid.Empty && !string.IsNullOrWhiteSpace(o.DescrizBreve))?.DescrizBreve;
                        lingua_descBreve = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == Guid.Empty && !string.IsNullOrWhiteSpace(o.DescrizBreve))?.RifLanguage;
                    }
                    if (string.IsNullOrWhiteSpace(descBreve))
                    {
                        descBreve = descrizioni.FirstOrDefault(o => !string.IsNullOrWhiteSpace(o.DescrizBreve))?.DescrizBreve;
                        lingua_descBreve = descrizioni.FirstOrDefault(o => !string.IsNullOrWhiteSpace(o.DescrizBreve))?.RifLanguage;
                    }


                    // Example: for requested language X, entry A (X, blank short, full text
                    // "full") and entry B (Y, short text "short") give descBreve "short" in
                    // language Y, descCompl "full" in language X, and filetechnics null because
                    // A's short text is blank.
                    string descCompl = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == idLingua && !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.DescrizCompleta;
                    Lingua lingua_descCompl = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == idLingua && !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.RifLanguage;

                    if (string.IsNullOrWhiteSpace(descCompl))
                    {
                        descCompl = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == Guid.Empty && !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.DescrizCompleta;
                        lingua_descCompl = descrizioni.FirstOrDefault(o => o.RifLanguage != null && o.RifLanguage.Id == Guid.Empty && !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.RifLanguage;
                    }

                    if (string.IsNullOrWhiteSpace(descCompl))
                    {
                        descCompl = descrizioni.FirstOrDefault(o => !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.DescrizCompleta;
                        lingua_descCompl = descrizioni.FirstOrDefault(o => !string.IsNullOrWhiteSpace(o.DescrizCompleta))?.RifLanguage;
                    }
                    // The language reference and its Id are updated only when the text changes, so
                    // an equal text coming from another language keeps the old reference.
                    if (itm.DescrizBreve != descBreve)
                    {
                        itm.DescrizBreve = descBreve;
                        itm.RifLinguaDescrizioneBreve = lingua_descBreve;
                        itm.RifLinguaDescrizioneBreve_Id = itm.RifLinguaDescrizioneBreve?.Id;
                    }
                    if (itm.DescrizCompleta != descCompl)
                    {
                        itm.DescrizCompleta = descCompl;
                        itm.RifLinguaDescrizioneCompleta = lingua_descCompl;
                        itm.RifLinguaDescrizioneCompleta_Id = itm.RifLinguaDescrizioneCompleta?.Id;
                    }
                    if (itm.Filetechnics != filetechnics)
                    {
                        itm.Filetechnics = filetechnics;
                    }


                }


            }
            catch (Exception ex)
            {


                // Any exception ends processing and is logged under code 3909 instead of being
                // thrown. Rows updated before the failure keep their changes.
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 3909,
                    ErrorMessage = ex.Message,
                }
                .Create();




            }
        }
    }
}
