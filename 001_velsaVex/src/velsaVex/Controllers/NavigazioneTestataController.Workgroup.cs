using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class NavigazioneTestataController : ControllerBase<NavigazioneTestata>
    {
        /// <summary>
        /// The price lists of the header's brand that the workgroup is given among the current
        /// tenant's price lists, with their currency.
        /// </summary>
        internal List<Listino> ListiniGetFromWorkgroup(Guid navigazioneTestataId, Guid idWorkgroup)
        {
            Guid? brandId = db.NavigazioniTestate.Where(n => n.Id == navigazioneTestataId).Select(n => n.Brand_Id).FirstOrDefault();
            Guid? tenantId = db.CurrentTenant?.Id;
            List<Guid> ids = db.WorkgroupsTenantListini
                .Where(w => w.Workgroup.Id == idWorkgroup && w.TenantListino.Tenant.Id == tenantId && w.TenantListino.Listino.RifIdBrand.Id == brandId)
                .Select(w => w.TenantListino.Listino.Id)
                .ToList();
            return db.Listini.AsNoTracking().Include(l => l.Valuta).Where(l => ids.Contains(l.Id)).ToList();
        }

        /// <summary>
        /// Logs the renaming of a catalogue header's brand from descrizione to nome, when the name
        /// changed.
        /// </summary>
        internal void NavigazioniTestate_ManageLogAndNotify(string descrizione, string nome)
        {
            if (nome != null && nome != descrizione)
            {
                new DataExchangeWriteLog { ProcessName = nameof(NavigazioneTestataController), ErrorMessage = string.Format("{0} -> {1}", descrizione, nome) }.WriteLogEntry();
            }
        }
    }
}
