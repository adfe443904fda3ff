using System;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;

namespace velsaVex.Models.Helpers
{
    /// <summary>
    /// After a brand import: keeps the connections of offer rows in step with the article
    /// connections they were made from (AllacciamentoRigaOfferta.IdAllacciamentoArticoloIstanza),
    /// so a connection type changed by the import reaches the offers.
    /// </summary>
    public class ImportNormalizzeFromBackoffice
    {
        private readonly IQuoteContext db;

        public ImportNormalizzeFromBackoffice(IQuoteContext db)
        {
            this.db = db;
        }

        /// <summary>Thread body: errors are logged, nothing is returned to the importer.</summary>
        public void AsyncUpdateItemsReferenceForBackoffice()
        {
            try
            {
                var tipi = db.AllacciamentoArticolo.Where(a => a.Allacciamento_Id != null)
                    .Select(a => new { a.Id, a.Allacciamento_Id }).ToDictionary(a => a.Id, a => a.Allacciamento_Id);
                foreach (var riga in db.AllacciamentiRigheOfferte.Where(r => r.IdAllacciamentoArticoloIstanza != null).ToList())
                {
                    if (tipi.TryGetValue(riga.IdAllacciamentoArticoloIstanza.Value, out Guid? tipo) && riga.Allacciamento_Id != tipo)
                        riga.Allacciamento_Id = tipo;
                }
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = nameof(AsyncUpdateItemsReferenceForBackoffice), ErrorMessage = ex.ToString() }.WriteLogEntry();
            }
        }
    }
}
