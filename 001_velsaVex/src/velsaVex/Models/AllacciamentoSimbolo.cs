/*
 * Entity for a symbol attached to an allacciamento, optionally scoped to a workgroup or tenant,
 * with a batch loader and a computed visibility. LoadGroupedByRifId fetches the symbols for a set
 * of owner ids, attaches their visibility entries and groups the symbols by owner. CheckVisibility
 * must then be called on each symbol with the user's tenant and workgroup; until then both hidden
 * flags are null, so Visible returns null. Level reports the narrowest scope set on the symbol.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Models
{
    public class AllacciamentoSimbolo : TabellaBase
    {
        //*********************************************************************************************************************
        // COSTRUTTORE
        //*********************************************************************************************************************
        public AllacciamentoSimbolo()
        {
        }


        #region Proprietà
        /// <summary>
        /// Chiave Esterna: Identificativo dell'allacciamento proprietario del simbolo
        /// </summary>
        [ForeignKey("RifId")]
        public Guid? RifId_Id { get; set; }
        /// <summary>
        /// Chiave Esterna: Riferimento all'allacciamento proprietario del simbolo
        /// </summary>
        public virtual Models.Allacciamento RifId { get; set; }


        /// <summary>
        /// Simbolo associato a un allacciamento
        /// </summary>
        public string Simbolo { get; set; }


        /// <summary>
        /// Chiave Esterna: Identificativo del workgroup associato al simbolo
        /// </summary>
        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id { get; set; }
        /// <summary>
        /// Chiave Esterna: Riferimento al workgroup associato al simbolo
        /// </summary>
        public virtual Models.Workgroup Workgroup { get; set; }


        /// <summary>
        /// Chiave Esterna: Identificativo del tenant associato al simbolo
        /// </summary>
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }
        /// <summary>
        /// Chiave Esterna: Riferimento al tenant associato al simbolo
        /// </summary>
        public virtual Models.Tenant Tenant { get; set; }


        /// <summary>
        /// visibilità calcolata dalla verifica incrociata di HiddenForWorkgroup e HiddenForTenant
        /// </summary>
        [NotMapped]
        public bool? Visible
        {
            get
            {
                // Null means CheckVisibility has not run yet; after it runs, the symbol is visible
                // only when neither flag hides it.
                if (HiddenForTenant == null || HiddenForWorkGroup == null)
                    return null;
                else
                    return HiddenForWorkGroup == false && HiddenForTenant == false;
            }
        }


        /// <summary>
        /// Visibilità: check simboli associati al workgroup dell'utente
        /// </summary>
        [NotMapped]
        public bool? HiddenForWorkGroup { get; private set; }


        /// <summary>
        /// Visibilità: check simboli associati al Tenant dell'utente (workgroup == null)
        /// </summary>
        [NotMapped]
        public bool? HiddenForTenant { get; private set; }
        
        /// <summary>
        /// Recomputes both hidden flags for one user. Scope checks read the Workgroup and Tenant
        /// navigation properties, which LoadGroupedByRifId includes only when the matching
        /// LoadOptions flag is set.
        /// </summary>
        public void CheckVisibility(Guid tenantId, Guid? workgroupId)
        {
            // Resetting first keeps repeated calls for different users independent of earlier
            // results.
            HiddenForWorkGroup = false;
            HiddenForTenant = false;

            if (Workgroup != null)
            {
                // A workgroup-scoped symbol is hidden from users with no workgroup and from users
                // in a different workgroup.
                if (Workgroup != null && (!workgroupId.HasValue || Workgroup.Id != workgroupId))
                    HiddenForWorkGroup = true;

            }

            if (Tenant != null)
            {
                // A tenant-scoped symbol is hidden from users of any other tenant.
                if (Tenant == null || Tenant.Id != tenantId)
                    HiddenForTenant = true;
            }

            // Visibility entries, when present, refine the scope checks above.
            if (AllacciamentoSimboliVisibility != null && AllacciamentoSimboliVisibility.Count > 0)
            {
                if (workgroupId.HasValue)
                {
                    // This replaces the earlier workgroup result: the symbol is hidden exactly
                    // when an entry names the user's workgroup, even if the scope check above had
                    // hidden it.
                    HiddenForWorkGroup = AllacciamentoSimboliVisibility.Any(i => i.Workgroup != null && i.Workgroup.Id == workgroupId);
                }

                // The tenant entries are consulted only while both flags are false, so a symbol
                // already hidden keeps its earlier tenant result.
                if (Visible == true)
                {
                    // Only tenant-wide entries count here, those with no workgroup, matching the
                    // user's tenant.
                    HiddenForTenant = AllacciamentoSimboliVisibility.Any(i => i.Tenant != null && i.Tenant.Id == tenantId && i.Workgroup == null);
                }
            }
        }

        /// <summary>
        ///  Attributi di visibilità
        /// </summary>
        [InverseProperty("AllacciamentoSimbolo")]
        public List<AllacciamentoSimboloVisibility> AllacciamentoSimboliVisibility { get; set; }

        #endregion

        #region Metodi
        /// <summary>
        /// The id list is matched against RifId_Id, the owning allacciamento, not against the
        /// symbols' own ids.
        /// </summary>
        internal static IEnumerable<IGrouping<Guid?, AllacciamentoSimbolo>> LoadGroupedByRifId(List<Guid> allacciamentiSimboloIds, LoadOptions loadOptions, IQuoteContext context, bool asNoTracking = true)
        {
            var query = context.AllacciamentiSimbolo.AsQueryable();
            if (asNoTracking)
                query = query.AsNoTracking();

            // Bitwise test, so combined LoadOptions flags each add their Include.
            if((loadOptions & LoadOptions.Tenant) == LoadOptions.Tenant)
                query = query.Include(i => i.Tenant);

            if((loadOptions & LoadOptions.Workgroup) == LoadOptions.Workgroup)
                query = query.Include(i => i.Workgroup);

            // Symbols with no owner are excluded, so no group key in the result is null.
            var res = query.Where(i => i.RifId_Id != null && allacciamentiSimboloIds.Contains((Guid)i.RifId_Id)).ToList();

            // Visibility entries are fetched in one separate query for all loaded symbols and
            // grouped by symbol id.
            var visibilities = AllacciamentoSimboloVisibility.GroupByAllacciamentoSimbolo(res.Select(i => i.Id).ToList(), context, asNoTracking);

            foreach (var allacciamento in res)
            {
                if (visibilities != null && visibilities.Count() > 0)
                {
                    // Symbols without a matching group keep their list as loaded, possibly null.
                    if (visibilities.FirstOrDefault(i => i.Key == allacciamento.Id) != null)
                    {
                        allacciamento.AllacciamentoSimboliVisibility = visibilities.FirstOrDefault(i => i.Key == allacciamento.Id).ToList();
                    }
                }

                if(allacciamento.AllacciamentoSimboliVisibility != null)
                {
                    // The back reference is set by hand because the entries come from a separate
                    // query.
                    allacciamento.AllacciamentoSimboliVisibility.ForEach(i => i.AllacciamentoSimbolo = allacciamento);
                }
            }

            // Each group holds all symbols of one owning allacciamento, keyed by its id.
            return res.GroupBy(i => i.RifId_Id);
        }
        #endregion

        [NotMapped]
        public TipoLivello Level
        {
            get
            {
                // Workgroup takes precedence: a symbol with both a workgroup and a tenant reports
                // Workgroup, and one with neither reports System.
                if (Workgroup != null)
                    return TipoLivello.Workgroup;
                else if (Tenant != null)
                    return TipoLivello.Tenant;
                else
                    return TipoLivello.System;
            }
        }
    }
}
