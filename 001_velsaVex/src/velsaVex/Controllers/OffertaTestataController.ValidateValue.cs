/*
 * Checks whether a stored quote header still matches the Salesforce data loaded for its CrmId. It
 * reads the quote with its customer, address, price lists, currency and workgroup, then loads the
 * CRM data through the data-exchange controller. It looks up the sales-manager information entry
 * and keeps it only if it is visible to the current tenant and the quote's workgroup. It then
 * compares dates, description, manager, customer, address, country and currency, and returns true
 * only when none of them differ.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;
using System.Data.Entity;
using System.Linq.Expressions;
using velsaVex.DataExchange;
using System.Threading.Tasks;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns false when a field differs from the CRM data, and also on any exception,
        /// including a missing quote or missing CRM data, after logging it as 5422.
        /// </summary>
        protected async Task<Boolean> ValidateValue(Guid OffertaTestataId)
        {
            // Any exception raised in this block ends in the catch below, including one thrown
            // while the comparisons are being evaluated.
            try
            {
                // AsNoTracking reads a snapshot that the context does not track, and the Includes
                // load every navigation property that the comparisons below read.
                IQueryable<OffertaTestata> query = db.OfferteTestata.Include(m => m.DefCommerciale_Informazione).Include(m => m.AnaCliente.Indirizzi).Include(m => m.AnaClienteIndirizzo).Include(m => m.Listini.Select(l => l.Listino.Valuta)).Include(m => m.Listini.Select(l => l.ListinoCosto.Valuta)).Include(m => m.Valuta).Include(m => m.Workgroup).AsNoTracking().Where(m => m.Id == OffertaTestataId);
                // An unknown Id throws here and ends in the catch, so the method returns false.
                if (query.Count() == 0)
                    throw new Exception("Offerta non trovata");
                OffertaTestata offertaTestata = query.FirstOrDefault();

                SalesForceDataExchangeController salesForceDataExchangeController = new SalesForceDataExchangeController();
                // The CRM data is loaded with the quote's CrmId and the same database context.
                SalesForceData data = await salesForceDataExchangeController.LoadQuoteData(offertaTestata.CrmId, db);

                if (data == null)
                    throw new Exception("Dati Quote assenti");

                // When the opportunity has no sales manager, or it is blank, no lookup is done and
                // the entry stays null.
                Informazione InfoDefCommerciale = null;
                if (!String.IsNullOrWhiteSpace(data.opportunity.SOLDENIX_Sales_Manager__c))
                {
                    // Visibility rows are loaded with their workgroup and tenant so that
                    // CheckVisibility can evaluate them.
                    InfoDefCommerciale = db.Informazioni
                    .Include(m => m.Descrizione)
                    .Include(m => m.InformazioniVisibility.Select(v => v.Workgroup))
                    .Include(m => m.InformazioniVisibility.Select(v => v.Tenant))
                    .Where(m => m.Type == TipoInformazione.RespCommerciale && m.Descrizione.DescrizioneBase == data.opportunity.SOLDENIX_Sales_Manager__c)
                    .FirstOrDefault();
                }

                // carico informazione visibile
                if (db.CurrentTenant != null)
                    InfoDefCommerciale?.CheckVisibility(db.CurrentTenant.Id, offertaTestata.Workgroup?.Id);
                // non visibile => non assegno
                if (InfoDefCommerciale == null || InfoDefCommerciale.Visible != true)
                    InfoDefCommerciale = null;

                // Description is compared with QuoteName, or with Name when QuoteName is blank;
                // for example, QuoteName " " and Name "A" expect "A". If no visible manager entry
                // was found, the quote must have no linked entry, and any free-text DefCommerciale
                // must equal the CRM manager string. If both entries exist, their Ids must match.
                // A found entry with none linked on the quote is not a difference. Country is
                // compared only when both sides have one. Currency is matched by ISO code,
                // ignoring case.
                if(
                    (offertaTestata.DataLimite != data.opportunity.CloseDate) ||
                    (offertaTestata.Descrizione != (String.IsNullOrWhiteSpace(data.opportunity.QuoteName)? data.opportunity.Name : data.opportunity.QuoteName)) ||
                    (InfoDefCommerciale == null && offertaTestata.DefCommerciale_Informazione != null) ||
                    (InfoDefCommerciale == null && offertaTestata.DefCommerciale_Informazione == null && offertaTestata.DefCommerciale != null && !offertaTestata.DefCommerciale.Equals(data.opportunity.SOLDENIX_Sales_Manager__c)) ||
                    (InfoDefCommerciale != null && offertaTestata.DefCommerciale_Informazione != null && InfoDefCommerciale.Id != offertaTestata.DefCommerciale_Informazione.Id) ||
                    (offertaTestata.AnaCliente.KeyAccountCode != data.anagrafica.KeyAccountCode) ||
                    (offertaTestata.AnaCliente.Ragionesociale != data.anagrafica.Ragionesociale) ||
                    (offertaTestata.AnaCliente.Website != data.anagrafica.Website) ||
                    (offertaTestata.AnaCliente.Telefono != data.anagrafica.Telefono) ||
                    (offertaTestata.AnaClienteIndirizzo.Indirizzo != data.anagraficaIndirizzo.Indirizzo) ||
                    (offertaTestata.AnaClienteIndirizzo.Localita != data.anagraficaIndirizzo.Localita) ||
                    (offertaTestata.AnaClienteIndirizzo.Sigla != data.anagraficaIndirizzo.Sigla) ||
                    (offertaTestata.AnaClienteIndirizzo.Cap != data.anagraficaIndirizzo.Cap) ||
                    (offertaTestata.AnaClienteIndirizzo.Provincia != data.anagraficaIndirizzo.Provincia) ||
                    (offertaTestata.AnaClienteIndirizzo.RifCountry != null && data.anagraficaIndirizzo.RifCountry != null && offertaTestata.AnaClienteIndirizzo.RifCountry.Id != data.anagraficaIndirizzo.RifCountry.Id) ||
                    (offertaTestata.Valuta.Id !=  db.Valute.Where(m => m.Sigla.Equals(data.opportunity.CurrencyIsoCode, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Id)
                )
                {
                    // Evaluation stops at the first difference, and no log entry is written for a
                    // plain mismatch.
                    return false;
                }
            }
            catch (Exception ex) {
                // The exception message is logged with error code 5422, and the quote is
                // reported as not valid.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog() { ProcessName = "OFFERTA NON CONFORME A SALESFORCE", ErrorID = 5422, ErrorMessage = ex.Message };
                writeLog.WriteLogEntry();
                return false;
            }

            // Reached only when every comparison above matched.
            return true;
        }
    }
}
