/*
 * Logs a database update in the history when a brand's LastUpdateVersion is higher than every
 * DataBase version already recorded, adding one entry dated today and saving only in that case.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Linq;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        private void AddDatabaseUpdateRecord(Brand _B, IQuoteContext _Dc)
        {
            // Reloads the brand by Id so its version comes from this context.
            _B = _Dc.Brands.FirstOrDefault(b => b.Id == _B.Id);

            var StoricoAggiornamenti = _Dc.StoricoAggiornamenti
                .Where(xx => xx.TipoAggiornamento == TipoAggiornamento.DataBase)
                .Select(xx => xx.Versione)
                .ToList();
            // No database entries counts as version 0; a non-numeric Versione
            // makes int.Parse throw.
            int MaxVersioneUpdate = StoricoAggiornamenti
                .Where(v => !string.IsNullOrEmpty(v))
                .Select(v => int.Parse(v))
                .DefaultIfEmpty(0)
                .Max();

            // Example: logged versions "3" and "7" give 7; a brand version of 8 adds entry "8",
            // while 7 or null adds nothing.
            if (MaxVersioneUpdate < _B.LastUpdateVersion && _B.LastUpdateVersion.HasValue)
            {
                _Dc.StoricoAggiornamenti.Add(new Aggiornamenti
                {
                    Versione = _B.LastUpdateVersion.Value.ToString(),
                    TipoAggiornamento = TipoAggiornamento.DataBase,
                    DataAggiornamento = DateTime.Today,
                });

                _Dc.SaveChanges();
            }
        }
    }
}
