using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>Attachment filter of HasNoMatchingAttachments, stored on first use.</summary>
            public static Func<Allegato, bool> AllegatoFilter;
        }

        /// <summary>Texts of the back office by key, from the velsaVex resources; the key itself when there is none.</summary>
        private static class BackOfficeResManager
        {
            internal static string GetString(string chiave)
            {
                return global::Resources.velsaVexResource.ResourceManager.GetString(chiave) ?? chiave;
            }
        }

        /// <summary>
        /// Makes the informations of the offer (its Informazione properties, as loaded) give
        /// their description in the offer's language: DescrizioneLocalizzata of each one's
        /// Descrizione then picks that language. With caricaDescrizioni the descriptions of a
        /// value not loaded yet are read with their languages first.
        /// </summary>
        internal void LoadDescrizioniLocalizzate(OffertaTestata offerta, bool caricaDescrizioni)
        {
            if (offerta == null)
            {
                return;
            }
            Lingua lingua = offerta.RifLanguage ?? (offerta.RifLanguage_Id == null ? null : db.Lingue.FirstOrDefault(l => l.Id == offerta.RifLanguage_Id));
            foreach (System.Reflection.PropertyInfo proprieta in typeof(OffertaTestata).GetProperties().Where(p => p.PropertyType == typeof(Informazione)))
            {
                ValoreLocalizzato valore = (proprieta.GetValue(offerta) as Informazione)?.Descrizione;
                if (valore == null)
                {
                    continue;
                }
                if (caricaDescrizioni && valore.Descrizioni == null)
                {
                    valore.Descrizioni = db.ValoriLocalizzatiDescrizioni.Include(d => d.Lingua).Where(d => d.Valore_Id == valore.Id).ToList();
                }
                valore.LinguaCorrente = lingua;
            }
        }

        /// <summary>
        /// The offers the filter asks for, written into filter.OutOffers with their count in
        /// OutTotalResults: the live (not archived, not cancelled) offers of the workgroups of
        /// filter.UserId (else of the login named in authInfo); templates only with
        /// ShowTemplates, hidden ones only with ShowHiddenOffers, only closed ones with
        /// ShowOnlyClosed, and those changed since LastUpdateDate when given. They are sorted by
        /// the property named in Sort (DataModifica, newest first, when none), and without
        /// GetAllResults the first Skip are left out. FieldList, Filter, FilterQuery and
        /// CustomPropertyIds, whose form no caller shows, are not applied; nor is ShowCurrentCheckouts, as
        /// a checkout keeps no earlier copy to show instead.
        /// </summary>
        internal OfferFilter GetOfferteConDettagli(OfferFilter filter, Dictionary<string, string> authInfo)
        {
            string login;
            authInfo.TryGetValue(ResourceStrings.StringTable.GetParameterName(25028), out login);
            LoginUser utente = db.LoginUsers.Include(u => u.Workroups).FirstOrDefault(u => u.Id == filter.UserId)
                ?? db.LoginUsers.Include(u => u.Workroups).FirstOrDefault(u => u.LogName == login);
            List<Guid?> workgroups = utente?.Workroups?.Select(w => w.Workgroup_Id).ToList() ?? new List<Guid?>();

            IQueryable<OffertaTestata> query = db.OfferteTestata.Include(o => o.RifLanguage).Include(o => o.CurrentCheckout.CheckoutId.Utente)
                .Where(o => o.ArchivedCheckout == null && o.Status != Stato.Cancellato && workgroups.Contains(o.Workgroup_Id));
            if (!filter.ShowTemplates)
                query = query.Where(o => o.Status != Stato.Template);
            if (!filter.ShowHiddenOffers)
                query = query.Where(o => o.Status != Stato.Nascosto);
            if (filter.ShowOnlyClosed)
                query = query.Where(o => o.StatoOfferta == StatoOfferta.ChiusaPositiva || o.StatoOfferta == StatoOfferta.ChiusaNegativa);
            if (filter.LastUpdateDate != null)
                query = query.Where(o => o.DataModifica >= filter.LastUpdateDate);

            List<OffertaTestata> offerte = query.ToList();
            System.Reflection.PropertyInfo ordine = string.IsNullOrEmpty(filter.Sort) ? null : typeof(OffertaTestata).GetProperty(filter.Sort);
            offerte = ordine == null ? offerte.OrderByDescending(o => o.DataModifica).ToList()
                : filter.SortAscending ? offerte.OrderBy(o => ordine.GetValue(o)).ToList() : offerte.OrderByDescending(o => ordine.GetValue(o)).ToList();
            filter.OutTotalResults = offerte.Count;
            filter.OutOffers = filter.GetAllResults ? offerte : offerte.Skip(filter.Skip).ToList();
            return filter;
        }

        /// <summary>
        /// The value without its percent signs when rimuovi (as every caller asks), else as it is.
        /// </summary>
        private static string RemovePercentage(string valore, bool rimuovi)
        {
            return rimuovi ? valore?.Replace("%", "") : valore;
        }

        /// <summary>
        /// The property instances of offer idOfferta with their property (allowed values,
        /// descriptions, value) and their value's descriptions, tracked. They take a query of
        /// their own: on SQLite the offer's query cannot also join two collections below its
        /// Proprieta collection (the EF6 provider has no APPLY join).
        /// </summary>
        private List<ProprietaIstanzaTestataOfferta> CaricaProprietaTestata(Guid idOfferta)
        {
            return db.ProprietaIstanzeTestateOfferte
                .Include(p => p.Proprieta.ValoriAmmissibiliProprieta)
                .Include(p => p.Proprieta.Descrizioni)
                .Include(p => p.Proprieta.StrValue)
                .Include(p => p.StrValue.Descrizioni)
                .Where(p => p.TestataOfferta.Id == idOfferta).ToList();
        }

        /// <summary>
        /// Ratio of two currency units; 0 when the divisor is 0, which callers treat as no
        /// conversion.
        /// </summary>
        private static double Dividi(double dividendo, double divisore)
        {
            return divisore == 0 ? 0 : dividendo / divisore;
        }

        /// <summary>
        /// Id of the English language (LCID 1033), the fallback for descriptions missing in the
        /// offer's language; null when there is none.
        /// </summary>
        private Guid? RifLanguageEN
        {
            get { return db.Lingue.Where(l => l.Lcid == 1033).Select(l => (Guid?)l.Id).FirstOrDefault(); }
        }

        /// <summary>
        /// Appends the row and then, depth first, its loaded Childrens to Out.
        /// </summary>
        private void ScorriRigaConFigli(List<OffertaRiga> Out, OffertaRiga Riga)
        {
            Out.Add(Riga);
            foreach (OffertaRiga figlio in Riga.Childrens ?? new List<OffertaRiga>())
            {
                ScorriRigaConFigli(Out, figlio);
            }
        }
    }
}
