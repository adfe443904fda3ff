using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {
        private void UpdateAllacciamentiArticoli(IQuoteContext db, List<AllacciamentoArticolo> list)
        {
            // Any exception is passed on to the caller, since a failure here can leave
            // configurations created without default mappings.
            try
            {
                var configurazioneController = new AllacciamentoConfigurazioneController(db?.CurrentTenant?.Descrizione);
                configurazioneController.Create(list, null, null);

                var controller = new AllacciamentoArticoloController(db?.CurrentTenant?.Descrizione);

                // Runs after the configurations are saved, so each mapping is initialized against
                // an existing connection configuration.
                foreach (var item in list)
                    controller.InitializeMappingAreaRepDefault(item.Id);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
