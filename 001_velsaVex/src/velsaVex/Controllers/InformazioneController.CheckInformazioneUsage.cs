/*
 * Finds out whether an Informazione record is referenced by offer data in the current tenant or in
 * one workgroup, and can also rewrite the language of the referencing offers. It first reads the
 * record's type, then picks the entity that stores that kind of information: additional costs,
 * offer rows, or one of many navigation properties on the offer header. With Save false it only
 * asks the database whether a matching record exists. With Save true it loads the matching records
 * with their offer and the information's description, sets each offer's language to that
 * description's current language, and saves once. Any exception is logged and the method returns
 * true.
 */
using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        #region [ ####################### SETTA LINGUA NULLA -> ALL ################# ]
        /// <summary>
        /// Returns true when the information is in use, and in every Save run, and on any error.
        /// guidOfferta is compared with Informazione ids and with the information navigation
        /// properties, not with offer ids. When workgroup is null the search covers the context's
        /// current tenant. Save chooses between a read-only existence check and a language update
        /// of the referencing offers.
        /// </summary>
        internal bool CheckInformazioneUsage(Guid guidOfferta, Guid? workgroup = null, bool Save = false)
        {
            // Stays null when no Informazione has the given id, and then no case of either switch
            // matches.
            TipoInformazione? RifTipoInfo;
            try
            {
                // The record is only read to get its Type, so it is not tracked. The
                // null-conditional operator turns a missing record into a null type instead of an
                // exception.
                RifTipoInfo = db.Informazioni.AsNoTracking().FirstOrDefault(x => x.Id == guidOfferta)?.Type;
                // This switch handles the types that return without using the offer header query.
                // These are the four that need no query, costs, and layout zones. Every other
                // type, and a null type, falls through to the header query below.
                switch (RifTipoInfo)
                {
                    // These four types are reported as in use without querying anything, and in
                    // Save mode nothing is updated for them.
                    case TipoInformazione.nonDefinita:
                    case TipoInformazione.TipoCliente1:
                    case TipoInformazione.TipoCliente2:
                    case TipoInformazione.Tag:
                        return true;

                    case TipoInformazione.CostiAggiuntivi:
                        IQueryable<CostoAggiuntivo> OffertaCosti = db.CostiAggiuntivi;

                        // Tracking is turned off only for the check. In Save mode the loaded
                        // entities must be tracked, or the RifLanguage changes would not be
                        // written by SaveChanges.
                        if (!Save)
                            OffertaCosti = OffertaCosti.AsNoTracking();

                        // Scope rule shared by all three queries in this method. With no
                        // workgroup, every workgroup of the current tenant is searched. With a
                        // workgroup, only that workgroup is searched and the tenant is not
                        // compared.
                        if (!workgroup.HasValue)
                            OffertaCosti = OffertaCosti.Where(x => x.Offerta.Workgroup.Tenant.Id == db.CurrentTenant.Id);
                        else
                            OffertaCosti = OffertaCosti.Where(x => x.Offerta.Workgroup.Id == workgroup);

                        // Keeps only the costs whose description information is the one being
                        // checked.
                        OffertaCosti = OffertaCosti.Where(x => x.Descrizione_Informazione.Id == guidOfferta);

                        // Any runs as an existence query, so no cost entity is loaded in check
                        // mode.
                        if (!Save)
                            return OffertaCosti.Any();

                        // The Includes bring the offer's language and the information's
                        // description in the same query. The assignment below reads both for every
                        // cost.
                        var Costi = OffertaCosti.Include(x => x.Offerta.RifLanguage).Include(x => x.Descrizione_Informazione.Descrizione).ToList();

                        // Each cost's offer gets the description's current language. For example,
                        // if an offer has three costs that use this information, that offer is
                        // assigned the same language three times, and an offer with no such cost
                        // is left as it is.
                        Costi.ForEach(x => x.Offerta.RifLanguage = x.Descrizione_Informazione.Descrizione.LinguaCorrente);

                        // One SaveChanges writes all changed offers. The method returns true even
                        // when the list was empty and nothing changed.
                        db.SaveChanges();
                        return true;

                    // Same pattern as costs, applied to offer rows. The rows are matched through
                    // DescrizBreve_Informazione and their offer is reached through RifIdOfferta.
                    case TipoInformazione.ZoneLayout:

                        IQueryable<OffertaRiga> OffertaRighe = db.OfferteRighe;

                        if (!Save)
                            OffertaRighe = OffertaRighe.AsNoTracking();

                        if (!workgroup.HasValue)
                            OffertaRighe = OffertaRighe.Where(x => x.RifIdOfferta.Workgroup.Tenant.Id == db.CurrentTenant.Id);
                        else
                            OffertaRighe = OffertaRighe.Where(x => x.RifIdOfferta.Workgroup.Id == workgroup);

                        OffertaRighe = OffertaRighe.Where(x => x.DescrizBreve_Informazione.Id == guidOfferta);

                        if (!Save)
                            return OffertaRighe.Any();

                        // Loads the matching rows with the offer language and the description
                        // needed by the assignment below.
                        var Righe = OffertaRighe.Include(x => x.RifIdOfferta.RifLanguage).Include(x => x.DescrizBreve_Informazione.Descrizione).ToList();

                        // Each row's offer gets the description's current language, so an offer
                        // with several matching rows is set several times to the same value.
                        Righe.ForEach(x => x.RifIdOfferta.RifLanguage = x.DescrizBreve_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        return true;
                }


                // The header query is built and scoped before the second switch, so each case only
                // adds the filter for its own navigation property. In check mode the filtered
                // query is then evaluated once at the end.
                IQueryable<OffertaTestata> Offerte = db.OfferteTestata;

                // Same reason as for costs: Save mode needs tracked headers so that the language
                // change is saved.
                if (!Save)
                    Offerte = Offerte.AsNoTracking();

                // Same tenant or workgroup scope as the cost and row queries.
                if (!workgroup.HasValue)
                    Offerte = Offerte.Where(x => x.Workgroup.Tenant.Id == db.CurrentTenant.Id);
                else
                    Offerte = Offerte.Where(x => x.Workgroup.Id == workgroup);

                // Each case maps one information type to the header property that holds it. In
                // check mode a case only narrows the query and breaks. In Save mode it loads the
                // matching headers, updates their language and saves.
                switch (RifTipoInfo)
                {
                    // For example, an Alimentazione record is searched in
                    // DefAlimentazione_Informazione. With Save false the case stops after adding
                    // the filter, and the Any at the end decides the result.
                    case TipoInformazione.Alimentazione:
                        Offerte = Offerte.Where(x => x.DefAlimentazione_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        // The description Include is needed because the assignment reads
                        // Descrizione.LinguaCorrente through the same property used in the filter.
                        var OffertaT0 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefAlimentazione_Informazione.Descrizione);
                        var RifOfferta00 = OffertaT0.ToList();

                        // Each matching header takes the current language of the information's
                        // description.
                        RifOfferta00.ForEach(x => x.RifLanguage = x.DefAlimentazione_Informazione.Descrizione.LinguaCorrente);

                        // Saves the language changes for this case only; the later return true
                        // does not depend on how many headers matched.
                        db.SaveChanges();

                        break;

                    case TipoInformazione.Consegna:
                        Offerte = Offerte.Where(x => x.DefConsegna_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT1 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefConsegna_Informazione.Descrizione);
                        var RifOfferta1 = OffertaT1.ToList();

                        RifOfferta1.ForEach(x => x.RifLanguage = x.DefConsegna_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();

                        break;
                    // From here on every case repeats the Alimentazione steps and differs only in
                    // the header property used in both the filter and the Include.
                    case TipoInformazione.Consulente:
                        Offerte = Offerte.Where(x => x.DefConsulente_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT2 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefConsulente_Informazione.Descrizione);
                        var RifOfferta2 = OffertaT2.ToList();

                        RifOfferta2.ForEach(x => x.RifLanguage = x.DefConsulente_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();

                        break;
                    case TipoInformazione.DescrStatoOfferta:
                        Offerte = Offerte.Where(x => x.StatoOffertaDescr_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT3 = Offerte.Include(x => x.RifLanguage).Include(x => x.StatoOffertaDescr_Informazione.Descrizione);
                        var RifOfferta3 = OffertaT3.ToList();

                        RifOfferta3.ForEach(x => x.RifLanguage = x.StatoOffertaDescr_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();

                        break;
                    case TipoInformazione.Garanzia:
                        Offerte = Offerte.Where(x => x.DefGaranzia_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT4 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefGaranzia_Informazione.Descrizione);
                        var RifOfferta4 = OffertaT4.ToList();

                        RifOfferta4.ForEach(x => x.RifLanguage = x.DefGaranzia_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Imballaggio:
                        Offerte = Offerte.Where(x => x.DefImballo_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT5 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefImballo_Informazione.Descrizione);
                        var RifOfferta5 = OffertaT5.ToList();

                        RifOfferta5.ForEach(x => x.RifLanguage = x.DefImballo_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Installazione:
                        Offerte = Offerte.Where(x => x.DefInstallazione_Informazione.Id == guidOfferta);

                        if (!Save) break;
                        var OffertaT6 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefInstallazione_Informazione.Descrizione);
                        var RifOfferta6 = OffertaT6.ToList();

                        RifOfferta6.ForEach(x => x.RifLanguage = x.DefInstallazione_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.OneriBancari:
                        Offerte = Offerte.Where(x => x.DefOneriBancari_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT7 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefOneriBancari_Informazione.Descrizione);
                        var RifOfferta7 = OffertaT7.ToList();

                        RifOfferta7.ForEach(x => x.RifLanguage = x.DefOneriBancari_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.OperatoreAssegnato:
                        Offerte = Offerte.Where(x => x.DefOperatore_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT8 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefOperatore_Informazione.Descrizione);
                        var RifOfferta8 = OffertaT8.ToList();

                        RifOfferta8.ForEach(x => x.RifLanguage = x.DefOperatore_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Pagamento:
                        Offerte = Offerte.Where(x => x.DefPagamento_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT9 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPagamento_Informazione.Descrizione);
                        var RifOfferta9 = OffertaT9.ToList();

                        RifOfferta9.ForEach(x => x.RifLanguage = x.DefPagamento_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();

                        break;
                    // The four Personalizz cases each use their own DefPersonalizzN_Informazione
                    // property, so a record of one of these types is never searched in the
                    // properties of the others.
                    case TipoInformazione.Personalizz1:
                        Offerte = Offerte.Where(x => x.DefPersonalizz1_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT10 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz1_Informazione.Descrizione);
                        var RifOfferta10 = OffertaT10.ToList();

                        RifOfferta10.ForEach(x => x.RifLanguage = x.DefPersonalizz1_Informazione.Descrizione.LinguaCorrente);
                        db.SaveChanges();
                        break;

                    case TipoInformazione.Personalizz2:
                        Offerte = Offerte.Where(x => x.DefPersonalizz2_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT11 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz2_Informazione.Descrizione);
                        var RifOfferta11 = OffertaT11.ToList();

                        RifOfferta11.ForEach(x => x.RifLanguage = x.DefPersonalizz2_Informazione.Descrizione.LinguaCorrente);
                        db.SaveChanges();
                        break;
                    case TipoInformazione.Personalizz3:
                        Offerte = Offerte.Where(x => x.DefPersonalizz3_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT12 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz3_Informazione.Descrizione);
                        var RifOfferta12 = OffertaT12.ToList();

                        RifOfferta12.ForEach(x => x.RifLanguage = x.DefPersonalizz3_Informazione.Descrizione.LinguaCorrente);
                        db.SaveChanges();
                        break;
                    case TipoInformazione.Personalizz4:

                        Offerte = Offerte.Where(x => x.DefPersonalizz4_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT13 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz4_Informazione.Descrizione);
                        var RifOfferta13 = OffertaT13.ToList();

                        RifOfferta13.ForEach(x => x.RifLanguage = x.DefPersonalizz4_Informazione.Descrizione.LinguaCorrente);
                        db.SaveChanges();
                        break;
                    // The Etichetta types use the separate DefPersonalizzN_InfoEtichetta
                    // properties rather than the DefPersonalizzN_Informazione ones.
                    case TipoInformazione.Personalizz1_Etichetta:
                        Offerte = Offerte.Where(x => x.DefPersonalizz1_InfoEtichetta.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT14 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz1_InfoEtichetta.Descrizione);
                        var RifOfferta14 = OffertaT14.ToList();

                        RifOfferta14.ForEach(x => x.RifLanguage = x.DefPersonalizz1_InfoEtichetta.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Personalizz2_Etichetta:
                        Offerte = Offerte.Where(x => x.DefPersonalizz2_InfoEtichetta.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT15 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz2_InfoEtichetta.Descrizione);
                        var RifOfferta15 = OffertaT15.ToList();

                        RifOfferta15.ForEach(x => x.RifLanguage = x.DefPersonalizz2_InfoEtichetta.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Personalizz3_Etichetta:
                        Offerte = Offerte.Where(x => x.DefPersonalizz3_InfoEtichetta.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT16 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz3_InfoEtichetta.Descrizione);
                        var RifOfferta16 = OffertaT16.ToList();

                        RifOfferta16.ForEach(x => x.RifLanguage = x.DefPersonalizz3_InfoEtichetta.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Personalizz4_Etichetta:
                        Offerte = Offerte.Where(x => x.DefPersonalizz4_InfoEtichetta.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT17 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPersonalizz4_InfoEtichetta.Descrizione);
                        var RifOfferta17 = OffertaT17.ToList();

                        RifOfferta17.ForEach(x => x.RifLanguage = x.DefPersonalizz4_InfoEtichetta.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Porto:
                        Offerte = Offerte.Where(x => x.DefPorto_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT18 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefPorto_Informazione.Descrizione);
                        var RifOfferta18 = OffertaT18.ToList();

                        RifOfferta18.ForEach(x => x.RifLanguage = x.DefPorto_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Resa:
                        Offerte = Offerte.Where(x => x.DefResa_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT19 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefResa_Informazione.Descrizione);
                        var RifOfferta19 = OffertaT19.ToList();

                        RifOfferta19.ForEach(x => x.RifLanguage = x.DefResa_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.RespCommerciale:
                        Offerte = Offerte.Where(x => x.DefCommerciale_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT20 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefCommerciale_Informazione.Descrizione);
                        var RifOfferta20 = OffertaT20.ToList();

                        RifOfferta20.ForEach(x => x.RifLanguage = x.DefCommerciale_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Ricambistica:
                        Offerte = Offerte.Where(x => x.DefRicambistica_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT21 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefRicambistica_Informazione.Descrizione);
                        var RifOfferta21 = OffertaT21.ToList();

                        RifOfferta21.ForEach(x => x.RifLanguage = x.DefRicambistica_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Supervisione:
                        Offerte = Offerte.Where(x => x.DefSupervisione_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT22 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefSupervisione_Informazione.Descrizione);
                        var RifOfferta22 = OffertaT22.ToList();

                        RifOfferta22.ForEach(x => x.RifLanguage = x.DefSupervisione_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    // TipologiaLavoro is stored in DefLavoroRichiesto_Informazione, so the filter,
                    // the Include and the assignment must all use that property.
                    case TipoInformazione.TipologiaLavoro:
                        Offerte = Offerte.Where(x => x.DefLavoroRichiesto_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT23 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefLavoroRichiesto_Informazione.Descrizione);
                        var RifOfferta23 = OffertaT23.ToList();

                        RifOfferta23.ForEach(x => x.RifLanguage = x.DefLavoroRichiesto_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    // TipoPrezzo filters and updates through DefTipoPrezzo_Informazione in the
                    // same way.
                    case TipoInformazione.TipoPrezzo:
                        Offerte = Offerte.Where(x => x.DefTipoPrezzo_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT24 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefTipoPrezzo_Informazione.Descrizione);
                        var RifOfferta24 = OffertaT24.ToList();

                        RifOfferta24.ForEach(x => x.RifLanguage = x.DefTipoPrezzo_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    case TipoInformazione.Trasporto:
                        Offerte = Offerte.Where(x => x.DefTrasporto_Informazione.Id == guidOfferta);
                        if (!Save) break;

                        var OffertaT25 = Offerte.Include(x => x.RifLanguage).Include(x => x.DefTrasporto_Informazione.Descrizione);
                        var RifOfferta25 = OffertaT25.ToList();

                        RifOfferta25.ForEach(x => x.RifLanguage = x.DefTrasporto_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;
                    // ValiditaOfferta uses the Defvalidita_Informazione property in the filter,
                    // the Include and the assignment.
                    case TipoInformazione.ValiditaOfferta:

                        Offerte = Offerte.Where(x => x.Defvalidita_Informazione.Id == guidOfferta);

                        if (!Save) break;

                        var OffertaT26 = Offerte.Include(x => x.RifLanguage).Include(x => x.Defvalidita_Informazione.Descrizione);
                        var RifOfferta26 = OffertaT26.ToList();

                        RifOfferta26.ForEach(x => x.RifLanguage = x.Defvalidita_Informazione.Descrizione.LinguaCorrente);

                        db.SaveChanges();
                        break;

                }


                // Save mode reports success without counting matches. That also covers a null type
                // or a type with no case here, where no query ran and nothing was saved.
                if (Save)
                    return true;

                // Check mode evaluates the filtered header query. If no case matched, only the
                // scope filter is applied. For example, a missing id gives a null type, so the
                // result is true whenever any offer header exists in the tenant or workgroup.
                return Offerte.Any();
            }
            catch (Exception ex)
            {
                // Failures in the lookup, in any query or in SaveChanges end up here. Only the
                // exception message is kept, together with the fixed ErrorID 5662.
                DataExchangeWriteLog w = new DataExchangeWriteLog()
                {
                    ErrorID = 5662,
                    ErrorMessage = ex.Message
                };

                // The log call is the only handling; the exception is not rethrown.
                w.WriteLogErrore();
            }

            // Reached only after a logged exception. It returns true, so an error in check mode
            // reads the same as information that is in use.
            return true;

        }
        #endregion
    }
}
