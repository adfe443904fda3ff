/*
 * Web API actions over stored offer rows: one reads the shelf instance linked to a row and returns
 * its elements as a single parent-child chain, and two others copy one field from posted rows onto
 * the stored rows. Each action catches any exception, writes a log entry with its own error
 * number, and returns null or false instead of throwing. The write actions share the db context
 * and commit with one SaveChanges after their loop.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [HttpGet]
        [Route("api/OffertaRiga/GetScaffaleFromOffertaRigaId/{Id}")]
        public ScaffaleIstanza GetScaffaleFromOffertaRigaId(Guid Id)
        {
            try
            {
                var riga = db.OfferteRighe.Include(op => op.RifScaffaleIstanza).FirstOrDefault(p => p.Id == Id);
                // A row with no linked shelf instance gives null rather than an empty instance.
                if (riga.RifScaffaleIstanza == null)
                {
                    return null;
                }

                // The instance is loaded again with Include so that its Elementi collection is
                // filled for the chain walk below.
                var scaffaleIstanza = db.ScaffaliIstanze.Include(p => p.Elementi).FirstOrDefault(p => p.Id == riga.RifScaffaleIstanza.Id);
                List<ScaffaleIstanzaDettaglio> scaffali = new List<ScaffaleIstanzaDettaglio>();
                var sca = scaffaleIstanza.Elementi.FirstOrDefault(p => p.IdPadre == null);
                // Starts at the root element, which has no parent, and follows the first child
                // found at each level; any element not on this one path is dropped from the
                // result.
                while (sca != null)
                {
                    scaffali.Add(sca);
                    sca = scaffaleIstanza.Elementi.FirstOrDefault(p => p.IdPadre == sca.Id);
                }
                // The list is built root first and then reversed, so root A with child B and
                // grandchild C becomes C, B, A.
                scaffali.Reverse();
                scaffaleIstanza.Elementi = scaffali;
                return scaffaleIstanza;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3137, ErrorMessage = ex.Message }.WriteEntry();
                return null;
            }
        }

        [Route("api/OffertaRiga/SaveFavoritesLocations/")]
        [HttpPost]
        public bool SaveFavoritesLocations([FromBody] List<OffertaRiga> favoritesRows)
        {
            try
            {
                if (favoritesRows != null)
                {
                    // Null or empty input skips the database and still returns true.
                    if (favoritesRows.Count > 0)
                    {
                        foreach (var row in favoritesRows)
                        {
                            var targetRow = db.OfferteRighe.FirstOrDefault(p => p.Id == row.Id);
                            // Only LocationsParse is copied from the posted row; its other fields
                            // are ignored.
                            targetRow.LocationsParse = row.LocationsParse;
                        }
                        // Saved once after the loop, so an exception on any row leaves every row
                        // unchanged.
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 4991, ErrorMessage = ex.Message }.WriteEntry();
                return false;
            }

            return true;
        }


        [HttpPost]
        [Route("api/OffertaRiga/SaveTechnics/")]
        public bool SaveTechnics([FromBody] List<OffertaRiga> updatedRows)
        {
            try
            {
                if (updatedRows != null)
                    if (updatedRows.Count > 0)
                    {
                        foreach (var row in updatedRows)
                        {
                            var targetRow = db.OfferteRighe.FirstOrDefault(p => p.Id == row.Id);
                            // Only FiletechnicsOverride is copied; the other posted fields are
                            // ignored.
                            targetRow.FiletechnicsOverride = row.FiletechnicsOverride;
                        }
                        db.SaveChanges();
                    }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 5044, ErrorMessage = ex.Message }.WriteEntry();
                return false;

            }
            return true;
        }
    }
}
