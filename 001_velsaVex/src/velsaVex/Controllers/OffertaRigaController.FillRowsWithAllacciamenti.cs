/*
 * For a posted list of offer row ids, loads the connection links attached to those rows and fills
 * each one with its CAD handles, its described connection and its property instances with
 * localized descriptions. Each of these is fetched with one untracked bulk query keyed on the link
 * ids collected first, then grouped and assigned in memory to the matching link. After assignment,
 * child-to-parent references are cleared. Any exception is logged and the method returns null
 * instead of a list.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        #region Allacciamenti
        [HttpPost]
        [Route("api/OffertaRiga/FillRowsWithAllacciamenti/")]
        public List<AllacciamentoRigaOfferta> FillRowsWithAllacciamenti([FromBody] List<Guid> righeId)
        {
            try
            {
                List<Guid> righeFilteredIds;
                // Untracked load of every link whose offer row id is in the posted list; a
                // duplicate id in the list does not duplicate links.
                List<AllacciamentoRigaOfferta> safeAllacciamentiRigaOfferta = db.AllacciamentiRigheOfferte
                    .AsNoTracking()
                    .Include(a => a.Allacciamento.Type)
                    .Include(a => a.Allacciamento.Simboli)
                    .Include(a => a.RigaOfferta)
                    .Where(a => righeId.Contains(a.RigaOfferta.Id))
                    .ToList();

                // Holds the link ids, not the row ids, because the handle and property queries
                // below key on AllacciamentoRigaOfferta_Id.
                righeFilteredIds = safeAllacciamentiRigaOfferta.Select(a => a.Id).ToList();

                #region cad handles injection
                //inject cad handles
                var cadHandles = db.CadHandlesAllacciamento.AsNoTracking().Where(_ => _.Status != Stato.Cancellato && _.AllacciamentoRigaOfferta_Id != default && righeFilteredIds.Contains((Guid)_.AllacciamentoRigaOfferta_Id)).ToList();
                var cadHandlesGroup = cadHandles.GroupBy(_ => _.AllacciamentoRigaOfferta_Id);

                foreach (var handleGroup in cadHandlesGroup)
                {
                    // Each group key came from righeFilteredIds, so a matching loaded link exists.
                    var aro = safeAllacciamentiRigaOfferta.FirstOrDefault(_ => _.Id == handleGroup.Key);
                    aro.CadHandles = handleGroup.ToList();
                    // Clearing the handle's back-reference keeps the returned graph from pointing
                    // from child to parent.
                    aro.CadHandles?.ForEach(handle => handle.AllacciamentoRigaOfferta = null);
                } 
                #endregion

                // Descriptions of the connections are loaded in bulk and attached to them.
                List<Allacciamento> allacciamentiList = Allacciamento.AttachDescrizioni(safeAllacciamentiRigaOfferta.Select(a => a.Allacciamento).ToList(), LoadOptions.Full, db); 

                foreach (AllacciamentoRigaOfferta aro in safeAllacciamentiRigaOfferta)
                {
                    // Swaps in the described instance with the same Id; if AttachDescrizioni
                    // returns no match, the link's Allacciamento becomes null.
                    aro.Allacciamento = allacciamentiList.FirstOrDefault(_ => _.Id == aro.Allacciamento.Id);
                }

                #region proprieta instance injection

                var proprietaInstances = db.ProprietaIstanzeAllacciamentiRigheOfferta.AsNoTracking()
                    .Include(_ => _.Proprieta.StrValue)
                    .Include(_ => _.Proprieta.Um.Grandezza)
                    .Include(_ => _.StrValue)
                    .Where(_ => _.AllacciamentoRigaOfferta_Id != null && righeFilteredIds.Contains((Guid)_.AllacciamentoRigaOfferta_Id))
                    .ToList();

                var proprietaInstancesGroups = proprietaInstances.GroupBy(_ => _.AllacciamentoRigaOfferta_Id);


                // Property ids from all groups are gathered so that their descriptions load in one
                // query rather than one per property.
                var propIds = proprietaInstancesGroups.SelectMany(_ => _.Select(p => p.Proprieta_Id)).ToList();
                var proprietaDescrizioni = db.ProprietaDescrizioni.AsNoTracking()
                    .Include(_ => _.Lingua)
                    .Where(_ => _.Proprieta_Id != default && propIds.Contains(_.Proprieta_Id))
                    .ToList()
                    .GroupBy(_ => _.Proprieta_Id);

                // Value ids are gathered the same way; a property instance with no value adds its
                // StrValue_Id to the list.
                var valIds = proprietaInstancesGroups.SelectMany(_ => _.Select(p => p.StrValue_Id)).ToList();

                var valoriDescrizioni = db.ValoriLocalizzatiDescrizioni.AsNoTracking()
                    .Include(_ => _.Lingua)
                    .Where(_ => _.Valore_Id != default && valIds.Contains(_.Valore_Id))
                    .ToList()
                    .GroupBy(_ => _.Valore_Id);


                foreach (var item in proprietaInstancesGroups)
                {
                    var aro = safeAllacciamentiRigaOfferta.FirstOrDefault(_ => _.Id == item.Key);
                    aro.Proprieta = item.ToList();
                    aro.Proprieta?.ForEach(_ =>
                    {
                        // A property with no descriptions gets null here, and the ForEach below is
                        // then skipped.
                        _.Proprieta.Descrizioni = proprietaDescrizioni.FirstOrDefault(pi => pi.Key == _.Proprieta_Id)?.ToList();
                        _.Proprieta.Descrizioni?.ForEach(pd => pd.Proprieta = null);

                        // Only instances that loaded a value get value descriptions.
                        if (_.StrValue != default)
                        {
                            _.StrValue.Descrizioni = valoriDescrizioni.FirstOrDefault(pi => pi.Key == _.StrValue_Id)?.ToList();
                            _.StrValue.Descrizioni?.ForEach(pd => pd.Valore = null);
                        }
                    });
                }
                #endregion

                // Returns a new list holding the same filled links.
                return safeAllacciamentiRigaOfferta.ToList();

            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog() { ErrorID = 5279, ErrorMessage = ex.Message };
                // The write is started but not awaited, so the null is returned without waiting
                // for the log.
                log.WriteAsync();
                return null;
            }

        }
        #endregion
    }
}
