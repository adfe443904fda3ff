/*
 * Copies a set of quote rows to a chosen position in a quote and returns the new rows. The source
 * rows and their connection records are loaded with their related data, and each row is inserted
 * through InsertRiga. The rows of the last header that InsertRiga reports as modified are then
 * renumbered. Everything is saved in one call, after which the quotes of the target header are
 * synchronized. Any exception turns into a bare HTTP 500.
 */
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// The ids of the rows to copy come from the request body. Every other argument comes from
        /// a route segment.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaRiga/CopiaRighe/{UserId}/{RifOffertaRigaId}/{RifOffertaTestataId}/{BeforeAfterChild}/{FromPreferiti}/{CurrentDwgFile}/{UpdateInfo}")]
        [ResponseType(typeof(List<OffertaRiga>))]
        public IHttpActionResult CopiaRighe(Guid UserId, [FromBody] List<Guid> OfferteRigheId, Guid? RifOffertaRigaId, Guid? RifOffertaTestataId, int BeforeAfterChild, bool FromPreferiti, string currentDwgFile, bool UpdateInfo)
        {
            try
            {                
                // The drawing file name goes through TranslateNullTokens before it reaches
                // InsertRiga.
                currentDwgFile = TranslateNullTokens(currentDwgFile, true);
                List<OffertaRiga> ret = new List<OffertaRiga>();
                OffertaTestata offertaTestata = new OffertaTestata();
                // This starts as an empty header, so the renumbering after the loop still runs
                // when no InsertRiga call returns a header.
                OffertaTestata lastModifiedHeader = new OffertaTestata();
                // A single query eager-loads the source rows with their properties, article,
                // brand, price lists and shelf elements. Ids in the body that match no row are
                // simply absent from the list.
                List<OffertaRiga> offerteRighe = db.OfferteRighe.Include(t => t.Proprieta.Select(p => p.Proprieta))
                    .Include(t => t.Proprieta.Select(p => p.StrValue.Descrizioni))
                    .Include(t => t.RifArticolo.RifBrand.Parent)
                    .Include(t => t.RifFornitore)
                    .Include(t => t.RifIdListino)
                    .Include(t => t.RifUtenteCreazione)
                    .Include(t => t.RifUtenteModifica)
                    .Include(t => t.RifIdOfferta)
                    .Include(t => t.RifIdListino)
                    .Include(t => t.RifIdListinoCosto)
                    .Include(t => t.DescrizBreve_Informazione)
                    .Include(t => t.Parent)
                    .Include(t => t.Next)
                    .Include(t => t.RifScaffaleIstanza.RifBrand)
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.Next))
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.RifArticoloCrociera))
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.RifArticoloGiunzione))
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.RifArticoloFianco))
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.RifArticoloMensola))
                    .Include(t => t.RifScaffaleIstanza.Elementi.Select(e => e.RifScaffaleIstanza))
                    .Include(t => t.RifLinguaDescrizioneBreve)
                    .Include(t => t.RifLinguaDescrizioneCompleta)
                    .Where(t => OfferteRigheId.Contains(t.Id)).ToList();

                // The connection records of the same rows are fetched first, and only then grouped
                // in memory by the id of their row.
                var all = db.AllacciamentiRigheOfferte.Include(t => t.Proprieta.Select(p => p.Proprieta))
                    .Include(t => t.Proprieta.Select(p => p.StrValue.Descrizioni))
                    .Include(t => t.Allacciamento.Type)
                    .Include(t => t.Allacciamento)
                    .Where(t => OfferteRigheId.Contains(t.RigaOfferta.Id))
                    .ToList()
                    .GroupBy(t => t.RigaOfferta.Id);

                // For each loaded row, Clone is called on every property string value of its
                // connection records and on each record with false.
                offerteRighe.ForEach(r =>
                {
                    all.Where(g => g.Key == r.Id).SelectMany(g => g).ToList().ForEach(a =>
                    {
                        a.Proprieta.ForEach(p => 
                        {
                            p.StrValue.Clone();
                        });
                        a.Clone(false);
                    });
                });

                // When there is no current tenant, InsertRiga receives an empty currency list
                // instead of a query result.
                List<TenantValuta> tenantValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(t => t.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList();

                foreach (OffertaRiga offertaRigaOriginale in offerteRighe)
                {                    
                    // InsertRiga appends the copies to ret by reference. Only the last non-null
                    // header is kept, so only that header is renumbered.
                    OffertaTestata lastModifiedOffertaTestata = InsertRiga(UserId, offertaRigaOriginale, RifOffertaRigaId, RifOffertaTestataId, BeforeAfterChild, FromPreferiti, currentDwgFile, tenantValute, ref ret, UpdateInfo);
                    if (lastModifiedOffertaTestata != null)
                        lastModifiedHeader = lastModifiedOffertaTestata; 
                }

                int autoNumStartFrom = 0;
                // Each counter starts one below the header's start value, or at zero when it is
                // unset. For example, AutoNumStartFrom 10 gives 9, and null gives 0.
                int autoNumStartFromZoned = lastModifiedHeader.AutoNumStartFrom.GetValueOrDefault(1) - 1;
                int autoNumZonaStartFrom = lastModifiedHeader.AutoNumZonaStartFrom.GetValueOrDefault(1) - 1;
                lastModifiedHeader.OrdinaNumeroRiga(ref autoNumStartFrom, ref autoNumStartFromZoned, ref autoNumZonaStartFrom, null, autoNumZonaStartFrom);

                // The inserts and the renumbering are all saved together here.
                db.SaveChanges();
                OffertaTestataController offCtrl = new OffertaTestataController(db.CurrentTenant?.Descrizione);
                // Quotes are synchronized for the target header id, which may be null.
                offCtrl.SyncOfferte(RifOffertaTestataId, false, true);
                return Ok(ret);                
            }
            catch (Exception)
            {
                // The exception is dropped, and the client gets only the status code.
                return InternalServerError();
            }
        }
    }
}
