using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Process names the registry import writes in its log entries.</summary>
    internal static class LogDataExchange
    {
        internal const string ContactImportProcessName = "ContactImportProcessName";
    }

    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        /// <summary>
        /// The customer records of the current tenant (its own or its workgroups') that match the
        /// file record: on its Id, else its code, else its VAT number, else its tax code. The first
        /// criterion with a match gives the candidates and its name in criterioMatch.
        /// </summary>
        private List<Anagrafica> FindDuplicateCandidates(IQuoteContext context, Anagrafica anagrafica, Guid workgroupId, AmbitoImportAnagrafica ambito, out string criterioMatch)
        {
            Guid tenantId = context.CurrentTenant.Id;
            var tenant = context.Anagrafiche.Where(a => a.Tenant_Id == tenantId || a.Workgroup.Tenant.Id == tenantId);
            Guid id = anagrafica.Id;
            string codice = anagrafica.Codice, partitaiva = anagrafica.Partitaiva, codicefiscale = anagrafica.Codicefiscale;

            var criteri = new List<Tuple<string, bool, IQueryable<Anagrafica>>>
            {
                Tuple.Create(nameof(Anagrafica.Id), true, tenant.Where(a => a.Id == id)),
                Tuple.Create(nameof(Anagrafica.Codice), !string.IsNullOrEmpty(codice), tenant.Where(a => a.Codice == codice)),
                Tuple.Create(nameof(Anagrafica.Partitaiva), !string.IsNullOrEmpty(partitaiva), tenant.Where(a => a.Partitaiva == partitaiva)),
                Tuple.Create(nameof(Anagrafica.Codicefiscale), !string.IsNullOrEmpty(codicefiscale), tenant.Where(a => a.Codicefiscale == codicefiscale)),
            };
            foreach (var criterio in criteri.Where(c => c.Item2))
            {
                List<Anagrafica> candidati = criterio.Item3.ToList();
                if (candidati.Count > 0)
                {
                    criterioMatch = criterio.Item1;
                    return candidati;
                }
            }
            criterioMatch = null;
            return new List<Anagrafica>();
        }

        /// <summary>
        /// Adds the file record, with its banks, contacts and addresses, as a new customer of the
        /// import's scope (the workgroup, or the tenant); nothing is saved here.
        /// </summary>
        private void InsertAnagrafica(IQuoteContext context, Anagrafica anagrafica, List<AnagraficaBanca> banche, List<AnagraficaContatto> contatti,
            List<AnagraficaIndirizzo> indirizzi, Guid workgroupId, AmbitoImportAnagrafica ambito)
        {
            anagrafica.Workgroup = null;
            anagrafica.Tenant = null;
            anagrafica.Workgroup_Id = ambito == AmbitoImportAnagrafica.Workgroup ? workgroupId : null;
            anagrafica.Tenant_Id = ambito == AmbitoImportAnagrafica.Tenant ? context.CurrentTenant.Id : null;
            banche.ForEach(b => b.Anagrafica = anagrafica);
            contatti.ForEach(c => c.Anagrafica = anagrafica);
            indirizzi.ForEach(i => i.Anagrafica = anagrafica);
            anagrafica.Banche = banche;
            anagrafica.Contatti = contatti;
            anagrafica.Indirizzi = indirizzi;
            context.Anagrafiche.Add(anagrafica);
        }
    }
}
