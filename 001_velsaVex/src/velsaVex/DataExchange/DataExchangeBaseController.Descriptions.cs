using System;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// A new short description of the article in the given language, stamped with the exchange
        /// version.
        /// </summary>
        internal ArticoloDescrizione CreateArtDesc(Articolo art, Guid idLingua, string testo, int Versione, IQuoteContext db)
        {
            return new ArticoloDescrizione
            {
                Id = Guid.NewGuid(),
                RifArticolo_Id = art.Id,
                RifLanguage_Id = idLingua,
                DescrizBreve = testo,
                Status = art.Status,
                Dataupdate = DateTime.UtcNow,
                LastUpdateVersion = Versione
            };
        }
    }
}
