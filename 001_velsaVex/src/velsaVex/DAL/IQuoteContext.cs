/*
 * Defines the Entity Framework context of the back office: one DbSet per entity, an explicit table
 * for each in OnModelCreating, and a few provider and relationship adjustments. The constructors
 * set lazy loading, the command timeout, the tenant name that CurrentTenant later resolves and an
 * optional thread id. All of them pass the name IQuoteContext to DbContext for the connection.
 * OnModelCreating runs when EF first builds the model for this type, not at every construction,
 * and checks the provider of that first connection to switch XML properties to text on SQLite.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.DAL
{
    /// <summary>
    /// Contesto Entity Framework del back office. Le tabelle hanno il nome del DbSet (dbo.OfferteTestata,
    /// dbo.Listini...), le chiavi esterne seguono la forma Navigazione_Id.
    /// </summary>
    public partial class IQuoteContext : DbContext
    {
        /// <summary>
        /// DbContext assigns each public DbSet property when the context is built. A query through
        /// a set runs only when enumerated, and Add or Remove reach the database only at
        /// SaveChanges, which is why SyncWorkgroupListini adds all missing links and then saves
        /// once.
        /// </summary>
        public DbSet<Articolo> Articoli { get; set; }
        public DbSet<OffertaRiga> OfferteRighe { get; set; }
        public DbSet<OffertaTestata> OfferteTestata { get; set; }
        public DbSet<Brand> Brands { get; set; }
        /// <summary>
        /// LangDefault reads from here the first language marked ValoreDefault. The description
        /// lookups of ValoreLocalizzatoDescrizioneController fall back to such a language through
        /// each description's Lingua.
        /// </summary>
        public DbSet<Lingua> Lingue { get; set; }
        public DbSet<LoginUser> LoginUsers { get; set; }
        public DbSet<NavigazioneTestata> NavigazioniTestate { get; set; }
        public DbSet<PrezzoListino> PrezziListini { get; set; }
        public DbSet<Listino> Listini { get; set; }
        public DbSet<Anagrafica> Anagrafiche { get; set; }
        public DbSet<Informazione> Informazioni { get; set; }
        public DbSet<Proprieta> Proprieta { get; set; }
        /// <summary>
        /// SyncWorkgroupListini selects the workgroup ids of a tenant from here by Tenant_Id.
        /// WorkgroupUtenteController reaches a workgroup's Tenant only by navigating from
        /// WorkgroupsUtenti.
        /// </summary>
        public DbSet<Workgroup> Workgroups { get; set; }
        public DbSet<Navigazione> Navigazioni { get; set; }
        public DbSet<ValoreLocalizzato> ValoriLocalizzati { get; set; }
        public DbSet<Valuta> Valute { get; set; }
        public DbSet<Allacciamento> Allacciamenti { get; set; }
        /// <summary>
        /// Holds preferences at several levels. Rows with both Utente_Id and Workgroup_Id null are
        /// the server preferences read by ReadPreferenzeServer. Rows with a Tenant_Id and no user
        /// hold tenant preferences such as ForcePositionLabelInReport.
        /// </summary>
        public DbSet<PreferenzeUtente> PreferenzeUtenti { get; set; }
        public DbSet<ArticoloDescrizione> ArticoliDescrizione { get; set; }
        public DbSet<AllacciamentoArticolo> AllacciamentoArticolo { get; set; }
        /// <summary>
        /// CurrentTenant and TENANTIQUOTE match a tenant by Descrizione rather than by id. With two
        /// tenants of the same Descrizione, they take whichever row the database returns first.
        /// </summary>
        public DbSet<Tenant> Tenants { get; set; }
        public DbSet<TenantValuta> TenantsValute { get; set; }
        public DbSet<Permesso> Permessi { get; set; }
        public DbSet<ListinoOfferta> ListiniOfferte { get; set; }
        public DbSet<BrandManagement> BrandManagements { get; set; }
        public DbSet<ArticoloLegameAccessorio> ArticoliLegamiAccessori { get; set; }
        public DbSet<CadHandleRigaOfferta> CadHandlesRigaOfferta { get; set; }
        public DbSet<CadHandleAllacciamento> CadHandlesAllacciamento { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<PermessoRuolo> PermessiRuoli { get; set; }
        public DbSet<ArticoloBlocco> ArticoliBlocchi { get; set; }
        public DbSet<AllacciamentoRigaOfferta> AllacciamentiRigheOfferte { get; set; }
        public DbSet<UnitaMisura> UnitaMisura { get; set; }
        public DbSet<AnagraficaIndirizzo> AnagraficheIndirizzi { get; set; }
        /// <summary>
        /// Pairs a workgroup with a tenant price list through Workgroup_Id and TenantListino_Id.
        /// SyncWorkgroupListini adds only pairs not already here, so a second run with no new
        /// workgroups or price lists adds nothing.
        /// </summary>
        public DbSet<WorkgroupTenantListino> WorkgroupsTenantListini { get; set; }
        public DbSet<ScaffaleIstanza> ScaffaliIstanze { get; set; }
        public DbSet<Ruolo> Ruoli { get; set; }
        public DbSet<ConfigurazioneUnitaMisura> ConfigurazioniUnitaMisura { get; set; }
        /// <summary>
        /// FindDescrizione loads every description of a value from here, with its Lingua, and
        /// chooses the language in memory. All translations of the value are therefore read on each
        /// call.
        /// </summary>
        public DbSet<ValoreLocalizzatoDescrizione> ValoriLocalizzatiDescrizioni { get; set; }
        public DbSet<AllacciamentoConfigurazione> AllacciamentoConfigurazioni { get; set; }
        /// <summary>
        /// GetTenantsByLogName starts from here: it follows LoginUser to match the login name and
        /// Workgroup.Tenant to collect each tenant once.
        /// </summary>
        public DbSet<WorkgroupUtente> WorkgroupsUtenti { get; set; }
        public DbSet<ProprietaIstanzaAllacciamentoArticolo> ProprietaIstanzeAllacciamentiArticoli { get; set; }
        public DbSet<ProprietaRigaOfferta> ProprietaRigheOfferte { get; set; }
        public DbSet<ProprietaDescrizione> ProprietaDescrizioni { get; set; }
        public DbSet<LicenseGroup> LicensesGroups { get; set; }
        public DbSet<UserAnagraficaWorkgroup> UsersAnagraficaWorkgroup { get; set; }
        public DbSet<TipoAllacciamento> TipiAllacciamenti { get; set; }
        /// <summary>
        /// SyncWorkgroupListini takes every row of a tenant from here by Tenant_Id and links each
        /// one to every workgroup of that tenant.
        /// </summary>
        public DbSet<TenantListino> TenantsListini { get; set; }
        public DbSet<RigaCheckout> RigheCheckout { get; set; }
        public DbSet<ProprietaArticolo> ProprietaArticoli { get; set; }
        public DbSet<PreferenzeLegendaAllacciamenti> PreferenzeLegendeAllacciamenti { get; set; }
        public DbSet<Checkout> Checkouts { get; set; }
        public DbSet<AllacciamentoSimbolo> AllacciamentiSimbolo { get; set; }
        public DbSet<AdminMessage> AdminMessages { get; set; }
        /// <summary>
        /// The entity type is Aggiornamenti, while the set and its table are StoricoAggiornamenti;
        /// queries go through this property name.
        /// </summary>
        public DbSet<Aggiornamenti> StoricoAggiornamenti { get; set; }
        public DbSet<Scaffale> Scaffali { get; set; }
        public DbSet<ProprietaTipoAllacciamento> ProprietaTipiAllacciamenti { get; set; }
        public DbSet<ProprietaTestataOfferta> ProprietaTestateOfferte { get; set; }
        public DbSet<ProprietaRevit> ProprietaRevit { get; set; }
        public DbSet<ProprietaAnagrafica> ProprietaAnagrafiche { get; set; }
        public DbSet<PermessoUtente> PermessiUtenti { get; set; }
        public DbSet<LogAccesso> LogAccessi { get; set; }
        public DbSet<LoginStatistic> LoginStatistics { get; set; }
        public DbSet<StatisticItem> StatisticItems { get; set; }
        public DbSet<LicenseUser> LicensesUsers { get; set; }
        public DbSet<Job> Jobs { get; set; }
        public DbSet<AnagraficaContatto> AnagraficheContatti { get; set; }
        public DbSet<AnagraficaBanca> AnagraficheBanche { get; set; }
        public DbSet<Allegato> Allegati { get; set; }
        public DbSet<AllacciamentoDescrizione> AllacciamentiDescrizione { get; set; }
        public DbSet<ValoreAmmissibileProprieta> ValoriAmmissibiliProprieta { get; set; }
        public DbSet<TipoAllacciamentoDescrizione> TipiAllacciamentiDescrizioni { get; set; }
        public DbSet<ProprietaIstanzaRigaOfferta> ProprietaIstanzeRigheOfferte { get; set; }
        public DbSet<ProprietaIstanzaArticolo> ProprietaIstanzeArticoli { get; set; }
        public DbSet<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio> ProprietaIstanzeAllacciamentiConfigurazioniDettaglio { get; set; }
        public DbSet<PreferenzeReport> PreferenzeReports { get; set; }
        public DbSet<LoginUserPreferenzeReport> LoginUserPreferenzeReport { get; set; }
        public DbSet<Grandezza> Grandezze { get; set; }
        public DbSet<CadCustomShape> CadCustomShapes { get; set; }
        public DbSet<ArticoloTag> ArticoliTag { get; set; }
        public DbSet<AllacciamentoConfigurazioneDettaglio> AllacciamentoConfigurazioneDettagli { get; set; }
        public DbSet<SweepProfile> SweepProfiles { get; set; }
        public DbSet<ProprietaIstanzaTestataOfferta> ProprietaIstanzeTestateOfferte { get; set; }
        public DbSet<ProprietaIstanzaAllacciamentoRigaOfferta> ProprietaIstanzeAllacciamentiRigheOfferta { get; set; }
        public DbSet<PermessoUtenteOfferta> PermessiUtentiOfferte { get; set; }
        public DbSet<ListinoManagement> ListiniManagements { get; set; }
        public DbSet<CostoAggiuntivo> CostiAggiuntivi { get; set; }
        public DbSet<ScaffaleIstanzaDettaglio> ScaffaliIstanzeDettagli { get; set; }
        public DbSet<FileHashTable> FileHashTable { get; set; }
        public DbSet<CountryManagement> CountriesManagements { get; set; }
        public DbSet<ArticoloDescrizioneOverridden> ArticoliDescrizioneOverridden { get; set; }
        public DbSet<AllacciamentoSimboloVisibility> AllacciamentiSimboliVisibility { get; set; }
        public DbSet<RichiestaBrand> RichiesteBrand { get; set; }
        /// <summary>
        /// The LogValue property of Log is one of the six properties mapped to nvarchar below when
        /// the model is built on SQLite.
        /// </summary>
        public DbSet<Log> Logs { get; set; }
        public DbSet<LogBrandManagerOperation> LogBrandManagerOperations { get; set; }
        public DbSet<JobParameter> JobParameters { get; set; }
        public DbSet<InformazioneVisibility> InformazioniVisibility { get; set; }

        /// <summary>
        /// Il bool abilita il lazy loading; tenantName sceglie il tenant corrente (se null quello di
        /// TENANTIQUOTENAME); threadId lega il contesto al thread in background che lo usa.
        /// </summary>
        public IQuoteContext(bool lazyLoading = true, int commandTimeout = 0, string tenantName = null, Guid? threadId = null)
            : base("IQuoteContext")
        {
            // With lazyLoading false, navigations are filled only by Include or explicit loading.
            // TENANTIQUOTE and LangDefault pass false and return entities whose navigations stay
            // unloaded.
            Configuration.LazyLoadingEnabled = lazyLoading;
            // Zero or a negative value keeps the provider's default timeout. A positive value is
            // in seconds, so 600 gives each command ten minutes.
            if (commandTimeout > 0)
            {
                Database.CommandTimeout = commandTimeout;
            }
            // Set only here; the private setter keeps it fixed for the context's lifetime.
            ThreadId = threadId;
            // Only the name is stored, and CurrentTenant looks it up on first use. A null
            // tenantName takes TENANTIQUOTENAME as it is at this moment, so a later change to that
            // static field does not affect this context.
            TenantName = tenantName ?? TENANTIQUOTENAME;
        }

        /// <summary>
        /// Passes threadId with every other parameter at its default: lazy loading on, provider
        /// timeout, and the tenant of TENANTIQUOTENAME. A call with a bool still binds to the main
        /// constructor, since bool does not convert to Guid?.
        /// </summary>
        public IQuoteContext(Guid? threadId) : this(true, 0, null, threadId)
        {
        }

        /// <summary>
        /// EF6 builds the model once per context type in an AppDomain and caches it, so this runs
        /// only for the first context. The SQLite test below follows the connection of that first
        /// context, and later contexts on another provider reuse the same model.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Naming each table explicitly stops EF from applying its pluralizing convention to
            // the type names. For example, Proprieta stays Proprieta and Aggiornamenti maps to
            // StoricoAggiornamenti.
            modelBuilder.Entity<Articolo>().ToTable("Articoli");
            modelBuilder.Entity<OffertaRiga>().ToTable("OfferteRighe");
            modelBuilder.Entity<OffertaTestata>().ToTable("OfferteTestata");
            modelBuilder.Entity<Brand>().ToTable("Brands");
            modelBuilder.Entity<Lingua>().ToTable("Lingue");
            modelBuilder.Entity<LoginUser>().ToTable("LoginUsers");
            modelBuilder.Entity<NavigazioneTestata>().ToTable("NavigazioniTestate");
            modelBuilder.Entity<PrezzoListino>().ToTable("PrezziListini");
            modelBuilder.Entity<Listino>().ToTable("Listini");
            modelBuilder.Entity<Anagrafica>().ToTable("Anagrafiche");
            modelBuilder.Entity<Informazione>().ToTable("Informazioni");
            modelBuilder.Entity<Proprieta>().ToTable("Proprieta");
            modelBuilder.Entity<Workgroup>().ToTable("Workgroups");
            modelBuilder.Entity<Navigazione>().ToTable("Navigazioni");
            modelBuilder.Entity<ValoreLocalizzato>().ToTable("ValoriLocalizzati");
            modelBuilder.Entity<Valuta>().ToTable("Valute");
            modelBuilder.Entity<Allacciamento>().ToTable("Allacciamenti");
            modelBuilder.Entity<PreferenzeUtente>().ToTable("PreferenzeUtenti");
            modelBuilder.Entity<ArticoloDescrizione>().ToTable("ArticoliDescrizione");
            modelBuilder.Entity<AllacciamentoArticolo>().ToTable("AllacciamentoArticolo");
            modelBuilder.Entity<Tenant>().ToTable("Tenants");
            modelBuilder.Entity<TenantValuta>().ToTable("TenantsValute");
            modelBuilder.Entity<Permesso>().ToTable("Permessi");
            modelBuilder.Entity<ListinoOfferta>().ToTable("ListiniOfferte");
            modelBuilder.Entity<BrandManagement>().ToTable("BrandManagements");
            modelBuilder.Entity<ArticoloLegameAccessorio>().ToTable("ArticoliLegamiAccessori");
            modelBuilder.Entity<CadHandleRigaOfferta>().ToTable("CadHandlesRigaOfferta");
            modelBuilder.Entity<CadHandleAllacciamento>().ToTable("CadHandlesAllacciamento");
            modelBuilder.Entity<Country>().ToTable("Countries");
            modelBuilder.Entity<PermessoRuolo>().ToTable("PermessiRuoli");
            modelBuilder.Entity<ArticoloBlocco>().ToTable("ArticoliBlocchi");
            modelBuilder.Entity<AllacciamentoRigaOfferta>().ToTable("AllacciamentiRigheOfferte");
            modelBuilder.Entity<UnitaMisura>().ToTable("UnitaMisura");
            modelBuilder.Entity<AnagraficaIndirizzo>().ToTable("AnagraficheIndirizzi");
            modelBuilder.Entity<WorkgroupTenantListino>().ToTable("WorkgroupsTenantListini");
            modelBuilder.Entity<ScaffaleIstanza>().ToTable("ScaffaliIstanze");
            modelBuilder.Entity<Ruolo>().ToTable("Ruoli");
            modelBuilder.Entity<ConfigurazioneUnitaMisura>().ToTable("ConfigurazioniUnitaMisura");
            modelBuilder.Entity<ValoreLocalizzatoDescrizione>().ToTable("ValoriLocalizzatiDescrizioni");
            modelBuilder.Entity<AllacciamentoConfigurazione>().ToTable("AllacciamentoConfigurazioni");
            modelBuilder.Entity<WorkgroupUtente>().ToTable("WorkgroupsUtenti");
            modelBuilder.Entity<ProprietaIstanzaAllacciamentoArticolo>().ToTable("ProprietaIstanzeAllacciamentiArticoli");
            modelBuilder.Entity<ProprietaRigaOfferta>().ToTable("ProprietaRigheOfferte");
            modelBuilder.Entity<ProprietaDescrizione>().ToTable("ProprietaDescrizioni");
            modelBuilder.Entity<LicenseGroup>().ToTable("LicensesGroups");
            modelBuilder.Entity<UserAnagraficaWorkgroup>().ToTable("UsersAnagraficaWorkgroup");
            modelBuilder.Entity<TipoAllacciamento>().ToTable("TipiAllacciamenti");
            modelBuilder.Entity<TenantListino>().ToTable("TenantsListini");
            modelBuilder.Entity<RigaCheckout>().ToTable("RigheCheckout");
            modelBuilder.Entity<ProprietaArticolo>().ToTable("ProprietaArticoli");
            modelBuilder.Entity<PreferenzeLegendaAllacciamenti>().ToTable("PreferenzeLegendeAllacciamenti");
            modelBuilder.Entity<Checkout>().ToTable("Checkouts");
            modelBuilder.Entity<AllacciamentoSimbolo>().ToTable("AllacciamentiSimbolo");
            modelBuilder.Entity<AdminMessage>().ToTable("AdminMessages");
            modelBuilder.Entity<Aggiornamenti>().ToTable("StoricoAggiornamenti");
            modelBuilder.Entity<Scaffale>().ToTable("Scaffali");
            modelBuilder.Entity<ProprietaTipoAllacciamento>().ToTable("ProprietaTipiAllacciamenti");
            modelBuilder.Entity<ProprietaTestataOfferta>().ToTable("ProprietaTestateOfferte");
            modelBuilder.Entity<ProprietaRevit>().ToTable("ProprietaRevit");
            modelBuilder.Entity<ProprietaAnagrafica>().ToTable("ProprietaAnagrafiche");
            modelBuilder.Entity<PermessoUtente>().ToTable("PermessiUtenti");
            modelBuilder.Entity<LogAccesso>().ToTable("LogAccessi");
            modelBuilder.Entity<LoginStatistic>().ToTable("LoginStatistics");
            modelBuilder.Entity<StatisticItem>().ToTable("StatisticItems");
            modelBuilder.Entity<LicenseUser>().ToTable("LicensesUsers");
            modelBuilder.Entity<Job>().ToTable("Jobs");
            modelBuilder.Entity<AnagraficaContatto>().ToTable("AnagraficheContatti");
            modelBuilder.Entity<AnagraficaBanca>().ToTable("AnagraficheBanche");
            modelBuilder.Entity<Allegato>().ToTable("Allegati");
            modelBuilder.Entity<AllacciamentoDescrizione>().ToTable("AllacciamentiDescrizione");
            modelBuilder.Entity<ValoreAmmissibileProprieta>().ToTable("ValoriAmmissibiliProprieta");
            modelBuilder.Entity<TipoAllacciamentoDescrizione>().ToTable("TipiAllacciamentiDescrizioni");
            modelBuilder.Entity<ProprietaIstanzaRigaOfferta>().ToTable("ProprietaIstanzeRigheOfferte");
            modelBuilder.Entity<ProprietaIstanzaArticolo>().ToTable("ProprietaIstanzeArticoli");
            modelBuilder.Entity<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>().ToTable("ProprietaIstanzeAllacciamentiConfigurazioniDettaglio");
            modelBuilder.Entity<PreferenzeReport>().ToTable("PreferenzeReports");
            modelBuilder.Entity<LoginUserPreferenzeReport>().ToTable("LoginUserPreferenzeReport");
            modelBuilder.Entity<Grandezza>().ToTable("Grandezze");
            modelBuilder.Entity<CadCustomShape>().ToTable("CadCustomShapes");
            modelBuilder.Entity<ArticoloTag>().ToTable("ArticoliTag");
            modelBuilder.Entity<AllacciamentoConfigurazioneDettaglio>().ToTable("AllacciamentoConfigurazioneDettagli");
            modelBuilder.Entity<SweepProfile>().ToTable("SweepProfiles");
            modelBuilder.Entity<ProprietaIstanzaTestataOfferta>().ToTable("ProprietaIstanzeTestateOfferte");
            modelBuilder.Entity<ProprietaIstanzaAllacciamentoRigaOfferta>().ToTable("ProprietaIstanzeAllacciamentiRigheOfferta");
            modelBuilder.Entity<PermessoUtenteOfferta>().ToTable("PermessiUtentiOfferte");
            modelBuilder.Entity<ListinoManagement>().ToTable("ListiniManagements");
            modelBuilder.Entity<CostoAggiuntivo>().ToTable("CostiAggiuntivi");
            modelBuilder.Entity<ScaffaleIstanzaDettaglio>().ToTable("ScaffaliIstanzeDettagli");
            modelBuilder.Entity<FileHashTable>().ToTable("FileHashTable");
            modelBuilder.Entity<CountryManagement>().ToTable("CountriesManagements");
            modelBuilder.Entity<ArticoloDescrizioneOverridden>().ToTable("ArticoliDescrizioneOverridden");
            modelBuilder.Entity<AllacciamentoSimboloVisibility>().ToTable("AllacciamentiSimboliVisibility");
            modelBuilder.Entity<RichiestaBrand>().ToTable("RichiesteBrand");
            modelBuilder.Entity<Log>().ToTable("Logs");
            modelBuilder.Entity<LogBrandManagerOperation>().ToTable("LogBrandManagerOperations");
            modelBuilder.Entity<JobParameter>().ToTable("JobParameters");
            // An entity added to the model without its own ToTable line would take EF's
            // conventional name. A new set therefore needs a line here as well to follow the
            // naming used by the rest.
            modelBuilder.Entity<InformazioneVisibility>().ToTable("InformazioniVisibility");

            // SQLite non conosce il tipo xml di SQL Server: quelle colonne sono testo.
            if (Database.Connection is System.Data.SQLite.SQLiteConnection)
            {
                // Applied only when the model is built on a SQLite connection. For that model,
                // HasColumnType replaces any column type set for these six properties elsewhere.
                modelBuilder.Entity<Brand>().Property(x => x.XmlParse).HasColumnType("nvarchar");
                modelBuilder.Entity<ConfigurazioneUnitaMisura>().Property(x => x.Valore).HasColumnType("nvarchar");
                modelBuilder.Entity<Log>().Property(x => x.LogValue).HasColumnType("nvarchar");
                modelBuilder.Entity<OffertaRiga>().Property(x => x.LocationsParse).HasColumnType("nvarchar");
                modelBuilder.Entity<PreferenzeLegendaAllacciamenti>().Property(x => x.XmlParse).HasColumnType("nvarchar");
                modelBuilder.Entity<PreferenzeReport>().Property(x => x.XmlParse).HasColumnType("nvarchar");
            }

            // Navigazioni singole tra due tipi che EF accoppierebbe come uno-a-uno: sono relazioni
            // distinte, ciascuna molti-a-uno.
            modelBuilder.Entity<OffertaTestata>().HasOptional(x => x.AnaCliente).WithMany().HasForeignKey(x => x.AnaCliente_Id);
            // HasOptional makes the key nullable, so an Anagrafica with no template keeps
            // OffertaTestataTemplate_Id null. WithMany() with no argument gives OffertaTestata no
            // collection back to the Anagrafica rows that use it as a template.
            modelBuilder.Entity<Anagrafica>().HasOptional(x => x.OffertaTestataTemplate).WithMany().HasForeignKey(x => x.OffertaTestataTemplate_Id);
            // Runs after the explicit mappings; DbContext's own implementation adds no
            // configuration.
            base.OnModelCreating(modelBuilder);
        }
    }
}
