using System;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController
    {
        /// <summary>
        /// Creates and saves the brand's price list named after the file, with its expiry, currency
        /// and type (the AddListino route then gives it to the tenant and the workgroup). Returns its id.
        /// </summary>
        internal Guid AddListino(string fileListino, DateTime expiringDate, Guid idValuta, Guid idBrand, TipoListino tipo, IQuoteContext context)
        {
            var listino = new Listino
            {
                Id = Guid.NewGuid(),
                Descrizione = fileListino,
                DataValidita = expiringDate,
                Valuta_Id = idValuta,
                RifIdBrand_Id = idBrand,
                TipoListino = tipo,
                Status = Stato.Attivo,
                Dataupdate = DateTime.UtcNow,
            };
            context.Listini.Add(listino);
            context.SaveChanges();
            return listino.Id;
        }
    }
}
