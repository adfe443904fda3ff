/*
 * Merges the contents of another DataExchange into this one, either by replacing or by combining.
 * CopyFrom is private to the class. It overwrites Type, Brand, the tmpPqLingue dictionary and a
 * long fixed list of table members with tmpObj's values, and it picks between tmpObj's
 * StatisticItem and StatisticItems by which one holds entries. UnionWith leaves Type and Brand as
 * they are and rebuilds tmpPqLingue so that incoming values win on shared keys. It then passes
 * each listed table of tmpObj to the matching table's own UnionWith. The two methods share no
 * state beyond the members they write, and neither needs the other to run first.
 */
using System.Linq;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
		/// <summary>
		/// Overwrites this object's members with tmpObj's, one assignment per member, so a value
		/// held only here is gone after the call. A null tmpObj throws on the first read, before
		/// anything is assigned. A null member of tmpObj is assigned as null, since nothing here
		/// checks it.
		/// </summary>
		void CopyFrom(DataExchange tmpObj)
		{
			// Type and Brand are taken over only by this method; UnionWith never reads or writes
			// them, so a merge keeps this object's Type and Brand.
			Type 												= tmpObj.Type 												; 
			Brand 												= tmpObj.Brand 											; 
			// Replaced outright, incoming keys and values only; UnionWith instead also keeps the
			// keys held only here.
			tmpPqLingue											= tmpObj.tmpPqLingue 										;
			// From here each table member is set from the same-named member of tmpObj. No
			// assignment reads a member of this object, only of tmpObj, so the order of the lines
			// decides nothing about which values are read.
			AdminMessage        								= tmpObj.AdminMessage        								;
			Aggiornamenti       								= tmpObj.Aggiornamenti       								;
			Allacciamento         								= tmpObj.Allacciamento         							;
			AllacciamentoArticolo                 				= tmpObj.AllacciamentoArticolo                 			;
			AllacciamentoConfigurazione           				= tmpObj.AllacciamentoConfigurazione           			;
			AllacciamentoConfigurazioneDettaglio  				= tmpObj.AllacciamentoConfigurazioneDettaglio  			;
			AllacciamentoDescrizione              				= tmpObj.AllacciamentoDescrizione              			;
			AllacciamentoRigaOfferta              				= tmpObj.AllacciamentoRigaOfferta              			;
			AllacciamentoSimbolo                  				= tmpObj.AllacciamentoSimbolo                  			;
			AllacciamentoSimboloVisibility        				= tmpObj.AllacciamentoSimboloVisibility        			;
			Allegato            								= tmpObj.Allegato            								;
			Anagrafica          								= tmpObj.Anagrafica          								;
			AnagraficaBanca     								= tmpObj.AnagraficaBanca     								;
			AnagraficaContatto  								= tmpObj.AnagraficaContatto  								;
			AnagraficaIndirizzo 								= tmpObj.AnagraficaIndirizzo 								;
			Articolo            								= tmpObj.Articolo            								;
			ArticoloBlocco      								= tmpObj.ArticoloBlocco      								;
			ArticoloDescrizione 								= tmpObj.ArticoloDescrizione 								;
			ArticoloDescrizioneOverridden       				= tmpObj.ArticoloDescrizioneOverridden       				;
			ArticoloLegameAccessorio            				= tmpObj.ArticoloLegameAccessorio            				;
			ArticoloTag         								= tmpObj.ArticoloTag         								;
			Brands              								= tmpObj.Brands              								;
			BrandManagement     								= tmpObj.BrandManagement     								;
			CadHandleAllacciamento              				= tmpObj.CadHandleAllacciamento              				;
			CadHandleRigaOfferta                				= tmpObj.CadHandleRigaOfferta                				;
			Checkout            								= tmpObj.Checkout            								;
			ConfigurazioneUnitaMisura           				= tmpObj.ConfigurazioneUnitaMisura           				;
			CostoAggiuntivo     								= tmpObj.CostoAggiuntivo     								;
			Country             								= tmpObj.Country             								;
			CountryManagement   								= tmpObj.CountryManagement   								;
			EulaHistory         								= tmpObj.EulaHistory         								;
			FileHashTable       								= tmpObj.FileHashTable       								;
			Grandezza           								= tmpObj.Grandezza           								;
			Informazione        								= tmpObj.Informazione        								;
			InformazioneVisibility              				= tmpObj.InformazioneVisibility              				;
			Job                 								= tmpObj.Job                 								;
			JobParameter        								= tmpObj.JobParameter        								;
			JobType             								= tmpObj.JobType             								;
			LicenseGroup        								= tmpObj.LicenseGroup        								;
			LicenseUser         								= tmpObj.LicenseUser         								;
			Lingua              								= tmpObj.Lingua              								;
			Listino             								= tmpObj.Listino             								;
			ListinoDescrizione  								= tmpObj.ListinoDescrizione  								;
			ListinoManagement   								= tmpObj.ListinoManagement   								;
			ListinoOfferta      								= tmpObj.ListinoOfferta      								;
			Log                 								= tmpObj.Log                 								;
			LogAccesso          								= tmpObj.LogAccesso          								;
			LogBrandManagerOperation            				= tmpObj.LogBrandManagerOperation            				;
			LoginStatistic      								= tmpObj.LoginStatistic      								;
			LoginUser           								= tmpObj.LoginUser           								;
			LoginUserPreferenzeReport            				= tmpObj.LoginUserPreferenzeReport            				;
			Navigazione         								= tmpObj.Navigazione         								;
			NavigazioneTestata  								= tmpObj.NavigazioneTestata  								;
			OffertaRiga         								= tmpObj.OffertaRiga         								;
			OffertaTestata      								= tmpObj.OffertaTestata      								;
			Permesso            								= tmpObj.Permesso            								;
			PermessoRuolo       								= tmpObj.PermessoRuolo       								;
			PermessoUtente      								= tmpObj.PermessoUtente      								;
			PermessoUtenteOfferta               				= tmpObj.PermessoUtenteOfferta               				;
			PreferenzeLegendaAllacciamenti      				= tmpObj.PreferenzeLegendaAllacciamenti      				;
			PreferenzeReport    								= tmpObj.PreferenzeReport    								;
			PreferenzeUtente    								= tmpObj.PreferenzeUtente    								;
			PrezzoListino       								= tmpObj.PrezzoListino       								;
			Proprieta           								= tmpObj.Proprieta           								;
			ProprietaAllacciamento              				= tmpObj.ProprietaAllacciamento              				;
			ProprietaAnagrafica 								= tmpObj.ProprietaAnagrafica 								;
			ProprietaArticolo   								= tmpObj.ProprietaArticolo   								;
			ProprietaDescrizione                				= tmpObj.ProprietaDescrizione                				;
			ProprietaIstanzaAllacciamentoArticolo               				= tmpObj.ProprietaIstanzaAllacciamentoArticolo               				;
			ProprietaIstanzaAllacciamentoConfigurazioneDettaglio                				= tmpObj.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio                				;
			ProprietaIstanzaAllacciamentoRigaOfferta            				= tmpObj.ProprietaIstanzaAllacciamentoRigaOfferta            				;
			ProprietaIstanzaAnagrafica          				= tmpObj.ProprietaIstanzaAnagrafica          				;
			ProprietaIstanzaArticolo            				= tmpObj.ProprietaIstanzaArticolo            				;
			ProprietaIstanzaRigaOfferta         				= tmpObj.ProprietaIstanzaRigaOfferta         				;
			ProprietaIstanzaTestataOfferta      				= tmpObj.ProprietaIstanzaTestataOfferta      				;
			ProprietaRevit      								= tmpObj.ProprietaRevit      								;
			ProprietaRigaOfferta                				= tmpObj.ProprietaRigaOfferta                				;
			ProprietaTestataOfferta             				= tmpObj.ProprietaTestataOfferta             				;
			ProprietaTipoAllacciamento          				= tmpObj.ProprietaTipoAllacciamento          				;
			QuoteUser           								= tmpObj.QuoteUser           								;
			RichiestaBrand      								= tmpObj.RichiestaBrand      								;
			RigaCheckout        								= tmpObj.RigaCheckout        								;
			Ruolo               								= tmpObj.Ruolo               								;
			Scaffale            								= tmpObj.Scaffale            								;
			ScaffaleIstanza     								= tmpObj.ScaffaleIstanza     								;
			ScaffaleIstanzaDettaglio            				= tmpObj.ScaffaleIstanzaDettaglio            				;
			StatisticBrand      								= tmpObj.StatisticBrand      								;
			StatisticGeneral    								= tmpObj.StatisticGeneral    								;
			// Takes tmpObj.StatisticItem when its Lista holds at least one entry, otherwise
			// tmpObj.StatisticItems when that Lista does, otherwise tmpObj.StatisticItem even if
			// it is empty or null. A null member or null Lista makes the lifted comparison with 0
			// false, so the check moves on to the next choice. Example: StatisticItem with an
			// empty Lista and StatisticItems with 3 entries assign StatisticItems, while both
			// empty assign the empty StatisticItem. StatisticItems itself is not assigned by this
			// method.
			StatisticItem       										= tmpObj.StatisticItem     	?.Lista?.Count > 0 ? tmpObj.StatisticItem     	 : (tmpObj.StatisticItems   	?.Lista?.Count > 0 ? tmpObj.StatisticItems   	: tmpObj.StatisticItem);
			SupportTicket       								= tmpObj.SupportTicket       								;
			SupportTicketDetail 								= tmpObj.SupportTicketDetail 								;
			SweepProfile        								= tmpObj.SweepProfile        								;
			Tenant              								= tmpObj.Tenant              								;
			TenantListino       								= tmpObj.TenantListino       								;
			TenantValuta        								= tmpObj.TenantValuta        								;
			TipoAllacciamento   								= tmpObj.TipoAllacciamento   								;
			TipoAllacciamentoDescrizione        				= tmpObj.TipoAllacciamentoDescrizione        				;
			UnitaMisura         								= tmpObj.UnitaMisura         								;
			UserAnagraficaWorkgroup             				= tmpObj.UserAnagraficaWorkgroup             				;
			ValoreAmmissibileProprieta          				= tmpObj.ValoreAmmissibileProprieta          				;
			ValoreLocalizzato   								= tmpObj.ValoreLocalizzato   								;
			ValoreLocalizzatoDescrizione        				= tmpObj.ValoreLocalizzatoDescrizione        				;
			Valuta              								= tmpObj.Valuta              								;
			Workgroup           								= tmpObj.Workgroup           								;
			WorkgroupTenantListino              				= tmpObj.WorkgroupTenantListino              				;
			WorkgroupUtente     								= tmpObj.WorkgroupUtente     								;

		}
	
        /// <summary>
        /// Esegue / sostituisce i valori con quelli passati mantenendo i valori già inseriti non inclusi nel merge
        /// </summary>
        /// <param name="tmpObj"></param>
        public void UnionWith(velsaVex.DataExchange.DataExchange tmpObj)
		{
			// On a key present in both dictionaries, the incoming value replaces the one already
			// held here. Concat puts the incoming pairs first, ToLookup keeps
			// that order within each key, and First takes the earliest. Example: here {"it": A}
			// and incoming {"it": B, "en": C} give {"it": B, "en": C}. The result is a new
			// dictionary that uses the default key comparer. Concat throws if either dictionary is
			// null, and a null tmpObj throws here, so in both cases no table has been merged yet.
			tmpPqLingue = tmpObj.tmpPqLingue.Concat(tmpPqLingue).ToLookup(c => c.Key, c => c.Value).ToDictionary(c => c.Key, c => c.First());
			// Each table is merged by its own UnionWith with tmpObj's table as argument, so that
			// table's type decides how entries held on both sides are resolved, not this method.
			// The calls run one after another, and nothing is undone on failure. If one call
			// throws, tmpPqLingue and the tables above it are already merged and those below it
			// remain as they were.
			AdminMessage         							.UnionWith(tmpObj.AdminMessage         							);
            Aggiornamenti        							.UnionWith(tmpObj.Aggiornamenti        							);
            Allacciamento        							.UnionWith(tmpObj.Allacciamento        							);
            AllacciamentoArticolo							.UnionWith(tmpObj.AllacciamentoArticolo							);
            AllacciamentoConfigurazione						.UnionWith(tmpObj.AllacciamentoConfigurazione					);
            AllacciamentoConfigurazioneDettaglio			.UnionWith(tmpObj.AllacciamentoConfigurazioneDettaglio			);
            AllacciamentoDescrizione						.UnionWith(tmpObj.AllacciamentoDescrizione						);
            AllacciamentoRigaOfferta						.UnionWith(tmpObj.AllacciamentoRigaOfferta						);
            AllacciamentoSimbolo							.UnionWith(tmpObj.AllacciamentoSimbolo							);
            AllacciamentoSimboloVisibility					.UnionWith(tmpObj.AllacciamentoSimboloVisibility				);
            Allegato             							.UnionWith(tmpObj.Allegato             							);
            Anagrafica           							.UnionWith(tmpObj.Anagrafica           							);
            AnagraficaBanca      							.UnionWith(tmpObj.AnagraficaBanca      							);
            AnagraficaContatto   							.UnionWith(tmpObj.AnagraficaContatto   							);
            AnagraficaIndirizzo  							.UnionWith(tmpObj.AnagraficaIndirizzo  							);
            Articolo             							.UnionWith(tmpObj.Articolo             							);
            ArticoloBlocco       							.UnionWith(tmpObj.ArticoloBlocco       							);
            ArticoloDescrizione  							.UnionWith(tmpObj.ArticoloDescrizione  							);
            ArticoloDescrizioneOverridden					.UnionWith(tmpObj.ArticoloDescrizioneOverridden					);
            ArticoloLegameAccessorio						.UnionWith(tmpObj.ArticoloLegameAccessorio						);
            ArticoloTag          							.UnionWith(tmpObj.ArticoloTag          							);
            // Brands is merged, but there is no step for BrandManagement, which CopyFrom replaces,
            // so a merge leaves this object's BrandManagement unchanged.
            Brands               							.UnionWith(tmpObj.Brands               							);
            CadHandleAllacciamento							.UnionWith(tmpObj.CadHandleAllacciamento						);
            CadHandleRigaOfferta 							.UnionWith(tmpObj.CadHandleRigaOfferta 							);
            Checkout             							.UnionWith(tmpObj.Checkout             							);
            ConfigurazioneUnitaMisura						.UnionWith(tmpObj.ConfigurazioneUnitaMisura						);
            CostoAggiuntivo      							.UnionWith(tmpObj.CostoAggiuntivo      							);
            Country              							.UnionWith(tmpObj.Country              							);
            CountryManagement    							.UnionWith(tmpObj.CountryManagement    							);
            EulaHistory          							.UnionWith(tmpObj.EulaHistory          							);
            FileHashTable        							.UnionWith(tmpObj.FileHashTable        							);
            Grandezza            							.UnionWith(tmpObj.Grandezza            							);
            Informazione         							.UnionWith(tmpObj.Informazione         							);
            InformazioneVisibility							.UnionWith(tmpObj.InformazioneVisibility						);
            Job                  							.UnionWith(tmpObj.Job                  							);
            JobParameter         							.UnionWith(tmpObj.JobParameter         							);
            JobType              							.UnionWith(tmpObj.JobType              							);
            LicenseGroup         							.UnionWith(tmpObj.LicenseGroup         							);
            LicenseUser          							.UnionWith(tmpObj.LicenseUser          							);
            Lingua               							.UnionWith(tmpObj.Lingua               							);
            Listino              							.UnionWith(tmpObj.Listino              							);
            ListinoDescrizione   							.UnionWith(tmpObj.ListinoDescrizione   							);
            ListinoManagement    							.UnionWith(tmpObj.ListinoManagement    							);
            ListinoOfferta       							.UnionWith(tmpObj.ListinoOfferta       							);
            Log                  							.UnionWith(tmpObj.Log                  							);
            LogAccesso           							.UnionWith(tmpObj.LogAccesso           							);
            LogBrandManagerOperation						.UnionWith(tmpObj.LogBrandManagerOperation						);
            LoginStatistic       							.UnionWith(tmpObj.LoginStatistic       							);
            LoginUser            							.UnionWith(tmpObj.LoginUser            							);
            LoginUserPreferenzeReport						.UnionWith(tmpObj.LoginUserPreferenzeReport						);
            Navigazione          							.UnionWith(tmpObj.Navigazione          							);
            NavigazioneTestata   							.UnionWith(tmpObj.NavigazioneTestata   							);
            OffertaRiga          							.UnionWith(tmpObj.OffertaRiga          							);
            OffertaTestata       							.UnionWith(tmpObj.OffertaTestata       							);
            Permesso             							.UnionWith(tmpObj.Permesso             							);
            PermessoRuolo        							.UnionWith(tmpObj.PermessoRuolo        							);
            PermessoUtente       							.UnionWith(tmpObj.PermessoUtente       							);
            PermessoUtenteOfferta							.UnionWith(tmpObj.PermessoUtenteOfferta							);
            PreferenzeLegendaAllacciamenti					.UnionWith(tmpObj.PreferenzeLegendaAllacciamenti				);
            PreferenzeReport     							.UnionWith(tmpObj.PreferenzeReport     							);
            PreferenzeUtente     							.UnionWith(tmpObj.PreferenzeUtente     							);
            PrezzoListino        							.UnionWith(tmpObj.PrezzoListino        							);
            Proprieta            							.UnionWith(tmpObj.Proprieta            							);
            ProprietaAllacciamento							.UnionWith(tmpObj.ProprietaAllacciamento						);
            ProprietaAnagrafica  							.UnionWith(tmpObj.ProprietaAnagrafica  							);
            ProprietaArticolo    							.UnionWith(tmpObj.ProprietaArticolo    							);
            ProprietaDescrizione 							.UnionWith(tmpObj.ProprietaDescrizione 							);
            ProprietaIstanzaAllacciamentoArticolo			.UnionWith(tmpObj.ProprietaIstanzaAllacciamentoArticolo			);
            // Each ProprietaIstanza table is merged on its own, so entries of one table never
            // reach another here; any link between them is left to the tables themselves.
            ProprietaIstanzaAllacciamentoConfigurazioneDettaglio							.UnionWith(tmpObj.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio							);
            ProprietaIstanzaAllacciamentoRigaOfferta		.UnionWith(tmpObj.ProprietaIstanzaAllacciamentoRigaOfferta		);
            ProprietaIstanzaAnagrafica							.UnionWith(tmpObj.ProprietaIstanzaAnagrafica					);
            ProprietaIstanzaArticolo							.UnionWith(tmpObj.ProprietaIstanzaArticolo						);
            ProprietaIstanzaRigaOfferta							.UnionWith(tmpObj.ProprietaIstanzaRigaOfferta					);
            ProprietaIstanzaTestataOfferta						.UnionWith(tmpObj.ProprietaIstanzaTestataOfferta				);
            ProprietaRevit       							.UnionWith(tmpObj.ProprietaRevit       							);
            ProprietaRigaOfferta 							.UnionWith(tmpObj.ProprietaRigaOfferta 							);
            ProprietaTestataOfferta							.UnionWith(tmpObj.ProprietaTestataOfferta						);
            ProprietaTipoAllacciamento						.UnionWith(tmpObj.ProprietaTipoAllacciamento					);
            QuoteUser            							.UnionWith(tmpObj.QuoteUser            							);
            RichiestaBrand       							.UnionWith(tmpObj.RichiestaBrand       							);
            RigaCheckout         							.UnionWith(tmpObj.RigaCheckout         							);
            Ruolo                							.UnionWith(tmpObj.Ruolo                							);
            Scaffale             							.UnionWith(tmpObj.Scaffale             							);
            ScaffaleIstanza      							.UnionWith(tmpObj.ScaffaleIstanza      							);
            ScaffaleIstanzaDettaglio						.UnionWith(tmpObj.ScaffaleIstanzaDettaglio						);
            StatisticBrand       							.UnionWith(tmpObj.StatisticBrand       							);
            StatisticGeneral     							.UnionWith(tmpObj.StatisticGeneral     							);
            // Only tmpObj.StatisticItem is passed here. Unlike CopyFrom, this step never falls
            // back to tmpObj.StatisticItems, so entries that tmpObj holds only in StatisticItems
            // are not read by this method.
            StatisticItem        													.UnionWith(tmpObj.StatisticItem        							);
            SupportTicket        							.UnionWith(tmpObj.SupportTicket        							);
            SupportTicketDetail  							.UnionWith(tmpObj.SupportTicketDetail  							);
            SweepProfile         							.UnionWith(tmpObj.SweepProfile         							);
            Tenant               							.UnionWith(tmpObj.Tenant               							);
            TenantListino        							.UnionWith(tmpObj.TenantListino        							);
            TenantValuta         							.UnionWith(tmpObj.TenantValuta         							);
            TipoAllacciamento    							.UnionWith(tmpObj.TipoAllacciamento    							);
            TipoAllacciamentoDescrizione					.UnionWith(tmpObj.TipoAllacciamentoDescrizione					);
            UnitaMisura          							.UnionWith(tmpObj.UnitaMisura          							);
            // No UserAnagraficaWorkgroup step sits between UnitaMisura and
            // ValoreAmmissibileProprieta, so that member keeps this object's value here, although
            // CopyFrom replaces it.
            ValoreAmmissibileProprieta						.UnionWith(tmpObj.ValoreAmmissibileProprieta					);
            ValoreLocalizzato    							.UnionWith(tmpObj.ValoreLocalizzato    							);
            ValoreLocalizzatoDescrizione					.UnionWith(tmpObj.ValoreLocalizzatoDescrizione					);
            Valuta               							.UnionWith(tmpObj.Valuta               							);
            Workgroup            							.UnionWith(tmpObj.Workgroup            							);
            WorkgroupTenantListino							.UnionWith(tmpObj.WorkgroupTenantListino						);
            // Both this method and CopyFrom name each member explicitly and enumerate nothing, so
            // a table added to the class is neither merged nor copied until it gets a line in
            // each.
            WorkgroupUtente      							.UnionWith(tmpObj.WorkgroupUtente      							);
        }
    }
}
