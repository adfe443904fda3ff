/*
 * Renames an offer template's code through a GET endpoint and returns 0 when the template is
 * missing or any step fails, 1 when another record already holds the new code, and 2 on success.
 * It first moves cancelled records off the requested code by giving them a free "#n" suffixed
 * code, then gathers every record sharing the template's current code. After a conflict check it
 * applies the navigation scope to each of them and assigns the new code in one save.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {

        [HttpGet]
        [Route("api/OffertaTestata/OnRenameOfferTemplate/{OffertaTestataId}/{NuovoCodice}/{scope}")]
        public int OnRenameOfferTemplate(Guid OffertaTestataId, string NuovoCodice, AccessScope scope)
        {

            try
            {
                Dictionary<string, string> requestValues = ReadAuthHeaders();
                // A missing header value throws here and the outer catch turns it into 0.
                string userReceiving = requestValues[ResourceStrings.StringTable.GetParameterName(26334)];
                string userCreating = requestValues[ResourceStrings.StringTable.GetParameterName(25028)];

                OffertaTestata modello = db.OfferteTestata.Where(x => x.Id == OffertaTestataId).FirstOrDefault();
                if (modello == null) return 0;


                //------- trovo un codice non usato da modelli
                IQueryable<OffertaTestata> exist = db.OfferteTestata.Where(x => !string.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == NuovoCodice.ToUpper() && x.Status == Stato.Cancellato);
                // The query is never null; Count() is what runs it against the database.
                if (exist != null && exist.Count() > 0)
                {
                    OffertaTestata found = exist.First();
                    int index = 1;
                    // The suffix is tried upward from 1: for cancelled code "ABC", "ABC#1" is
                    // checked, and if a record already has it, "ABC#2" is tried, stopping at the
                    // first code no record uses, matched case-insensitively.
                    string tmpNewCode = string.Format("{0}#{1}", exist.First().Codice, index);
                    while (found != null)
                    {
                        found = db.OfferteTestata.FirstOrDefault(x => !string.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == tmpNewCode.ToUpper());
                        index++;
                        if (found != null)
                            tmpNewCode = string.Format("{0}#{1}", exist.First().Codice, index);
                    }


                    // rinomino i modelli cancellati che hanno il codice nuovo, mettendoci il codice libero
                    foreach (OffertaTestata item in exist)
                        item.Codice = tmpNewCode;
                    // Saving here keeps the cancelled records from counting as holders of the new
                    // code in the conflict check below.
                    db.SaveChanges();
                }



                //----- cerco i modelli con il codice del modello da rinominare
                List<OffertaTestata> templatesToRename = db.OfferteTestata.Include(t => t.RifUtenteCreazione).Where(x => !string.IsNullOrEmpty(x.Codice) && x.Codice.ToUpper() == modello.Codice.ToUpper()).ToList();
                // Matching ignores case, so the template itself and every other record with the
                // same code are renamed together.
                if (templatesToRename == null || (templatesToRename != null && templatesToRename.Count == 0)) return 0;



                #region salvo i pv

                // These ids are left out of the conflict check, so a change that only alters the
                // letter case of the current code is not reported as a clash.
                List<Guid> ListagiaUsatiDaIModelli = templatesToRename.Select(a => a.Id).ToList();

                if (db.OfferteTestata.Where(x => !string.IsNullOrEmpty(x.Codice)
                         && x.Codice.ToUpper() == NuovoCodice.ToUpper()
                         && !ListagiaUsatiDaIModelli.Where(m1 => m1 == x.Id).Any()).Any())
                    return 1;

                if (templatesToRename != null)
                {
                    // A workgroup or user that is not found makes the scope call below throw,
                    // which ends in the outer catch and returns 0.
                    var foundWG = db.Workgroups.Where(a => a.Descrizione.Equals(userReceiving, StringComparison.OrdinalIgnoreCase) && a.Tenant_Id == db.CurrentTenant.Id).FirstOrDefault();
                    var tenant = db.CurrentTenant;
                    var foundUser = db.LoginUsers.Where(a => a.LogName.Equals(userCreating, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();



                    // salvo di nuovo ogni modello trovato e gli assegno il codice nuovo
                    foreach (OffertaTestata template in templatesToRename)
                    {
                        ApplyNavigationScope(template.Id, tenant.Id, foundWG.Id, foundUser.Id, scope, null);
                        template.Codice = NuovoCodice;
                    }
                    //salva le modifiche
                    try
                    {
                        // All renamed records are saved at once, and a failed save returns 0
                        // without writing to the log.
                        db.SaveChanges();
                    }
                    catch 
                    {
                        return 0;
                    }

                    return 2;
                }

                #endregion

                return 0;

            }
            catch (Exception ex)
            {
                // Unexpected errors are logged under a fixed error id with the exception message
                // before returning 0.
                DataExchangeWriteLog DWRiteLog = new DataExchangeWriteLog();
                DWRiteLog.ErrorID = 3649;
                DWRiteLog.ErrorMessage = ex.Message;
                DWRiteLog.DataExchangeWriteErrorLog();

                return 0;

            }
        }
    }
}
