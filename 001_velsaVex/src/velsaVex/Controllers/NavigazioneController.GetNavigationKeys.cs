/*
 * Gathers offer header ids from up to three navigation headers of a tenant: the tenant-wide one,
 * the one for a workgroup, and the one for a single user in that workgroup. Each header that is
 * found adds one tuple to the shared result for every one of its navigation rows that carries an
 * offer header id. The lookups run in that order, so results come grouped by level, and an id set
 * at several levels appears once per level.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    using Models;

    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>
        /// Only the first item of each tuple holds data; the others are always Guid.Empty, null and
        /// null. Any exception throws away the rows already gathered and returns an empty list, so
        /// callers cannot tell a failure from a tenant with no navigation.
        /// </summary>
        internal List<Tuple<Guid, Guid, Guid?, Guid?>> GetNavigationKeys(Guid tenantId, Guid workgroupId, Guid loginUserId)
        {
            try
            {
                List<Tuple<Guid, Guid, Guid?, Guid?>> risultato = new List<Tuple<Guid, Guid, Guid?, Guid?>>();

                // Tenant-level header: both the workgroup and user ids must be null. If several
                // rows match, FirstOrDefault picks one with no defined order.
                NavigazioneTestata navigazioneTestataRadice = db.NavigazioniTestate
                    .AsNoTracking()
                    .FirstOrDefault(x =>
                        x.Tenant_Id != null && (x.Tenant_Id == tenantId) &&
                        x.Workgroup_Id == null &&
                        x.LoginUser_Id == null);

                if (navigazioneTestataRadice != null)
                {
                    // The ids are loaded into memory before the tuples are built, because Entity
                    // Framework cannot translate a constructor with parameters into SQL.
                    List<Tuple<Guid, Guid, Guid?, Guid?>> nodiRadice = db.Navigazioni
                        .AsNoTracking()
                        .Where(x =>
                            x.RadiceNavigazione_Id == navigazioneTestataRadice.Id &&
                            x.OffertaTestata_Id != null)
                        .Select(x => x.OffertaTestata_Id.Value)
                        .ToList()
                        .Select(x => new Tuple<Guid, Guid, Guid?, Guid?>(x, Guid.Empty, null, null))
                        .ToList();

                    risultato.AddRange(nodiRadice);
                }

                // Workgroup-level header: the user id must be null, so a user-level header for the
                // same workgroup is not picked here.
                NavigazioneTestata navigazioneTestataFoglia = this.db.NavigazioniTestate
                    .AsNoTracking()
                    .FirstOrDefault(x =>
                        x.Tenant_Id != null && (x.Tenant_Id == tenantId) &&
                        x.Workgroup_Id != null && (x.Workgroup_Id == workgroupId) &&
                        x.LoginUser_Id == null);

                if (navigazioneTestataFoglia != null)
                {
                    List<Tuple<Guid, Guid, Guid?, Guid?>> nodiFoglia = db.Navigazioni
                        .AsNoTracking()
                        .Where(x =>
                            x.RadiceNavigazione_Id == navigazioneTestataFoglia.Id &&
                            x.OffertaTestata_Id != null)
                        .Select(x => x.OffertaTestata_Id.Value)
                        .ToList()
                        .Select(x => new Tuple<Guid, Guid, Guid?, Guid?>(x, Guid.Empty, null, null))
                        .ToList();

                    risultato.AddRange(nodiFoglia);
                }

                // User-level header: the tenant, workgroup and user ids must all match.
                NavigazioneTestata navigazioneTestata = this.db.NavigazioniTestate
                    .AsNoTracking()
                    .FirstOrDefault(x => 
                        x.Tenant_Id != null && (x.Tenant_Id == tenantId) &&
                        x.Workgroup_Id != null && (x.Workgroup_Id == workgroupId) &&
                        x.LoginUser_Id != null && (x.LoginUser_Id == loginUserId));

                if (navigazioneTestata != null)
                {
                    List<Tuple<Guid, Guid, Guid?, Guid?>> nodi = this.db.Navigazioni
                        .AsNoTracking()
                        .Where(x => 
                            x.RadiceNavigazione_Id == navigazioneTestata.Id && 
                            x.OffertaTestata_Id != null)
                        .Select(x => x.OffertaTestata_Id.Value)
                        .ToList().Select(x => new Tuple<Guid, Guid, Guid?, Guid?>(x, Guid.Empty, null, null))
                        .ToList();

                    risultato.AddRange(nodi);
                }

                return risultato;
            }
            catch (Exception)
            {
                return new List<Tuple<Guid, Guid, Guid?, Guid?>>();
            }
        }
    }
}
