/*
 * Answers a GET request saying whether an article with the given code exists under the brand of
 * the given navigation header.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<velsaVex.Models.Articolo>
    {
        [Route("api/Articolo/CheckItemExistance/{Navigazione}/{Codice}")]
        [HttpGet()]
        public bool CheckItemExistance(Guid Navigazione, string Codice)
        {
            // Codice is read through the null token before the lookup, so the comparison below uses that
            // value.
            Codice = TranslateNullTokens(Codice, true);
            bool FTrov = false;
            // Only the header's brand id is used below, and the header is loaded with no change
            // tracking.
            NavigazioneTestata testata = db.NavigazioniTestate.Include(T => T.Brand).AsNoTracking().FirstOrDefault(T => T.Id == Navigazione);
            // An unknown header or one without a brand returns false and skips the article query.
            if (testata != null && testata.Brand != null)
                FTrov = db.Articoli.Include(T => T.RifBrand).Any(T => T.RifBrand != null && T.RifBrand.Id == testata.Brand.Id && T.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase));
            return FTrov;
        }
    }
}
