/*
 * Builds an offer header for catalogue output from a posted offer, using only its Id and the Ids
 * of its rows. The header is loaded untracked with its price lists and language, then its rows are
 * rebuilt one at a time through OffertaRigaController. Each row gets its language descriptions,
 * sale and cost price lists, the article's compatible accessories, descriptions and connections,
 * and the row's own connections. The method returns null when no header matches or when any step
 * throws.
 */
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [HttpPost]
        [Route("api/OffertaTestata/GetOffertaPerCatalogo")]
        public OffertaTestata GetOffertaPerCatalogo([FromBody] OffertaTestata ot)
        {
            try
            {
                // Without AsNoTracking, the returned graph would stay attached to the context. If
                // no header has the posted Id, the result is null.
                var o_ = db.OfferteTestata.Include(t => t.Listini.Select(o => o.Listino)).Include(t => t.Listini.Select(o => o.ListinoCosto)).AsNoTracking()
                    .Include(t => t.RifLanguage)
                    .FirstOrDefault(t => t.Id == ot.Id);

                if (o_ is not null)
                {
                    // The rows stored with the header are discarded, so the result holds only the
                    // rows the caller listed, in the order they were posted.
                    o_.Righe = new();

                    // Each helper controller gets the current tenant's description, or null when
                    // there is no tenant.
                    OffertaRigaController oRCTL = new(db.CurrentTenant?.Descrizione);
                    ArticoloDescrizioneController arDCTL = new(db.CurrentTenant?.Descrizione);
                    AllacciamentoArticoloController aaCTL = new(db.CurrentTenant?.Descrizione);

                    foreach (var orT_id in ot.Righe)
                    {
                        var or = oRCTL.GetRiga(orT_id.Id, false);

                        // The sale and cost price lists come from two separate queries. Each is
                        // null if the row or its list is missing.
                        Listino id_ = db.OfferteRighe.Include(r => r.RifIdListino).AsNoTracking().FirstOrDefault(r => r.Id == orT_id.Id)?.RifIdListino;
                        Listino id_Costo_ = db.OfferteRighe.Include(r => r.RifIdListinoCosto).AsNoTracking().FirstOrDefault(r => r.Id == orT_id.Id)?.RifIdListinoCosto;

                        // A row that GetRiga does not return is skipped without any error.
                        if (or != null)
                        {
                            or.RifLinguaDescrizioneBreve = db.OfferteRighe.Include(r => r.RifLinguaDescrizioneBreve).FirstOrDefault(r => r.Id == orT_id.Id)?.RifLinguaDescrizioneBreve;
                            or.RifLinguaDescrizioneBreve_Id = or.RifLinguaDescrizioneBreve?.Id;
                            or.RifLinguaDescrizioneCompleta = db.OfferteRighe.Include(r => r.RifLinguaDescrizioneCompleta).FirstOrDefault(r => r.Id == orT_id.Id)?.RifLinguaDescrizioneCompleta;
                            or.RifLinguaDescrizioneCompleta_Id = or.RifLinguaDescrizioneCompleta?.Id;
                            or.RifIdListino = id_;
                            or.RifIdListino_Id = or.RifIdListino?.Id;
                            or.RifIdListinoCosto = id_Costo_;
                            or.RifIdListinoCosto_Id = or.RifIdListinoCosto?.Id;
                            if (or.RifArticolo != null)
                            {
                                // This reads o_.RifLanguage.Id, so a header without a language
                                // throws, and the whole call then returns null.
                                or.RifArticolo.Accessori = oRCTL.FillRowWithAccessoriCompatibili(or.RifArticolo.Id, o_.RifLanguage.Id, or.RifIdListinoCosto?.Id, or.RifIdListino?.Id)?.ToList();
                                or.RifArticolo.Descrizioni = ArticoloDescrizioneController.GetByArticoloAndLanguage(or.RifArticolo.Id, o_.RifLanguage.Id, false, db, true);
                                or.RifArticolo.Allacciamenti = aaCTL.GetByArticolo(or.RifArticolo?.Id);

                                if (or.RifArticolo.Allacciamenti != null)
                                {
                                    if (or.RifArticolo.Allacciamenti.Count > 0)
                                    {
                                        // Connections marked Nascosto are dropped. Entries with no
                                        // linked connection are kept.
                                        or.RifArticolo.Allacciamenti.RemoveAll(o => o.RifIdAllacciamentoNavigation is not null && o.RifIdAllacciamentoNavigation.Nascosto);
                                    }
                                }
                            }
                            or.Allacciamenti = oRCTL.FillRowWithAllacciamenti(or.Id);
                            o_.Righe.Add(or);
                        }
                    }
                    return o_;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, under the fixed code 5654. The caller cannot tell a
                // failure apart from a missing header.
                new DataExchange.DataExchangeWriteLog { ErrorID = 5654, ErrorMessage = ex.Message }.SaveToDB();
                return null;
            }
        }
    }
}
