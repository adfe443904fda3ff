CREATE TABLE [AdminMessages] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Title] nvarchar,
    [DetailMessage] nvarchar,
    [DateTimeFrom] datetime NOT NULL,
    [DateTimeTo] datetime NOT NULL,
    [Status] int,
    [IsSystem] bit NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Allacciamenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Type_Id] uniqueidentifier,
    [Codice] nvarchar,
    [Filelegenda] nvarchar,
    [Filemarcatura] nvarchar,
    [Layer] nvarchar,
    [Bitmap] nvarchar,
    [GroupType] int,
    [OnLine] bit,
    [Nascosto] bit NOT NULL DEFAULT 0,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentiDescrizione] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifId_Id] uniqueidentifier,
    [RifLanguage_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentiRigheOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Allacciamento_Id] uniqueidentifier,
    [RigaOfferta_Id] uniqueidentifier,
    [InternoEsterno] int NOT NULL,
    [Status] int,
    [IdGruppo] uniqueidentifier NOT NULL,
    [Simbolo] nvarchar,
    [CurrentCheckout_Id] uniqueidentifier,
    [ArchivedCheckout_Id] uniqueidentifier,
    [IdAllacciamentoArticoloIstanza] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentiSimboliVisibility] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [AllacciamentoSimbolo_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentiSimbolo] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifId_Id] uniqueidentifier,
    [Simbolo] nvarchar,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentoArticolo] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Allacciamento_Id] uniqueidentifier,
    [Articolo_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [Stato] int,
    [DeltaX] float,
    [DeltaY] float,
    [visibile] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentoConfigurazioneDettagli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [DeltaX] float,
    [DeltaY] float,
    [DeltaZ] float,
    [Simbolo] nvarchar,
    [AllacciamentoConfigurazione_Id] uniqueidentifier,
    [Allacciamento_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AllacciamentoConfigurazioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Nome] nvarchar,
    [Articolo_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [LoginUser_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [IsDefault] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Allegati] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Offerta_Id] uniqueidentifier,
    [Filename] nvarchar,
    [FileSize] integer,
    [UtenteCreazione_Id] uniqueidentifier,
    [UtenteModifica_Id] uniqueidentifier,
    [DataCreazione] datetime,
    [DataModifica] datetime,
    [DataModificaFile] datetime,
    [OffertaAllegatoFolder_Id] uniqueidentifier,
    [Hash] nvarchar,
    [TipoAllegato] int NOT NULL,
    [Stato] int NOT NULL,
    [Nota] nvarchar,
    [Parent_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Anagrafiche] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Type] int NOT NULL,
    [Status] int,
    [Codice] nvarchar,
    [Ragionesociale] nvarchar,
    [Partitaiva] nvarchar,
    [Codicefiscale] nvarchar,
    [Telefono] nvarchar,
    [Telefax] nvarchar,
    [Email] nvarchar,
    [Pec] nvarchar,
    [Sdi] nvarchar,
    [Mobile] nvarchar,
    [Website] nvarchar,
    [Annotazioni] nvarchar,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [OffertaTestataTemplate_Id] uniqueidentifier,
    [KeyAccountCode] nvarchar,
    [RifBrand_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AnagraficheBanche] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Anagrafica_Id] uniqueidentifier,
    [Intestazione] nvarchar,
    [Filiale] nvarchar,
    [Indirizzo] nvarchar,
    [Cap] nvarchar,
    [Localita] nvarchar,
    [Sigla] nvarchar,
    [Provincia] nvarchar,
    [Abi] nvarchar,
    [Cab] nvarchar,
    [Cin] nvarchar,
    [Conto] nvarchar,
    [Iban] nvarchar,
    [Swift] nvarchar,
    [Annotazioni] nvarchar,
    [RifCountry_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AnagraficheContatti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Anagrafica_Id] uniqueidentifier,
    [Nominativo] nvarchar,
    [Telefono] nvarchar,
    [Telefax] nvarchar,
    [Cellulare] nvarchar,
    [Email] nvarchar,
    [Annotazioni] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [AnagraficheIndirizzi] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Anagrafica_Id] uniqueidentifier,
    [Type] int NOT NULL,
    [Intestazione] nvarchar,
    [Nominativo] nvarchar,
    [Indirizzo] nvarchar,
    [Cap] nvarchar,
    [Localita] nvarchar,
    [Sigla] nvarchar,
    [Provincia] nvarchar,
    [RifCountry_Id] uniqueidentifier,
    [Annotazioni] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Articoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Codice] nvarchar,
    [Modello] nvarchar,
    [RifBrand_Id] uniqueidentifier,
    [Status] int,
    [Dataupdate] datetime,
    [CodPnc] nvarchar,
    [Type] int NOT NULL,
    [SubType] int NOT NULL,
    [RifFornitore_Id] uniqueidentifier,
    [Peso] float,
    [Volume] float,
    [Larghezza] float,
    [Altezza] float,
    [Profondita] float,
    [KwGas] float,
    [KwElettrico] float,
    [KwVapore] float,
    [KwRefrigerante] float,
    [Filephoto] nvarchar,
    [Filedwg] nvarchar,
    [FileRfa] nvarchar,
    [FileRfaConfiguration] nvarchar,
    [PesoImballo] float,
    [VolumeImballo] float,
    [LarghezzaImballo] float,
    [AltezzaImballo] float,
    [ProfonditaImballo] float,
    [CaloreLatente] float,
    [CaloreSensibile] float,
    [CountryOri] nvarchar,
    [CountryOriType] nvarchar,
    [TipoAccessorio] int,
    [RefRevisione_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [Replacement_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ArticoliBlocchi] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Articolo_Id] uniqueidentifier,
    [Filedwg] nvarchar,
    [FileRfa] nvarchar,
    [Status] int,
    [LastUpdateVersion] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ArticoliDescrizione] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifArticolo_Id] uniqueidentifier,
    [RifLanguage_Id] uniqueidentifier,
    [DescrizBreve] nvarchar,
    [DescrizCompleta] nvarchar,
    [Filetechnics] nvarchar,
    [Status] int,
    [Dataupdate] datetime,
    [LastUpdateVersion] int,
    [Note] nvarchar,
    [TextExtra1] nvarchar,
    [TextExtra2] nvarchar,
    [TextExtra3] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ArticoliDescrizioneOverridden] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [OverriddenDescrizBreve] nvarchar,
    [OverriddenDescrizCompleta] nvarchar,
    [RifArticoloDescrizione_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [Note] nvarchar,
    [TextExtra1] nvarchar,
    [TextExtra2] nvarchar,
    [TextExtra3] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ArticoliLegamiAccessori] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifArticolo_Id] uniqueidentifier,
    [RifAccessorio_Id] uniqueidentifier,
    [Quantita] tinyint,
    [Status] int,
    [Dataupdate] datetime,
    [LastUpdateVersion] int,
    [AllowAddQty] bit,
    [DeltaX] float,
    [DeltaY] float,
    [DeltaZ] float,
    [Rotazione] float,
    [Base] bit,
    [Ordine] int,
    [TipoAccessorio] int,
    [FileRfaConfiguration] nvarchar,
    [abilitato] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ArticoliTag] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Articolo_Id] uniqueidentifier,
    [InformazioneTag_Id] uniqueidentifier,
    [Status] int,
    [LastUpdateVersion] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [BrandManagements] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifManager_Id] uniqueidentifier,
    [RifBrand_Id] uniqueidentifier,
    [IsDefault] bit NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Brands] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Parent_Id] uniqueidentifier,
    [FileLogo] nvarchar,
    [Dataupdate] datetime,
    [Tipo] int,
    [LastUpdateVersion] int,
    [Label] nvarchar,
    [Tenant_Id] uniqueidentifier,
    [XmlParse] nvarchar,
    [Languages] nvarchar,
    [FileTypes] nvarchar,
    [Tipo_Condivisione] int NOT NULL,
    [FiltroLingua] bit NOT NULL,
    [DisattivaFiltri] bit NOT NULL,
    [StatoBrand] int,
    [Localizzato] bit,
    [IsIqi] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CadCustomShapes] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Tenant_Id] uniqueidentifier NOT NULL,
    [Nome] nvarchar NOT NULL,
    [Punti] nvarchar NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CadHandlesAllacciamento] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [AllacciamentoRigaOfferta_Id] uniqueidentifier,
    [Handle] nvarchar,
    [HandleArticolo] nvarchar,
    [HandleAlt] nvarchar,
    [HandleArticoloAlt] nvarchar,
    [Status] int,
    [HandleType] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CadHandlesRigaOfferta] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RigaOfferta_Id] uniqueidentifier,
    [Handle] nvarchar,
    [HandleArticolo] nvarchar,
    [HandleAlt] nvarchar,
    [HandleArticoloAlt] nvarchar,
    [Status] int,
    [HandleType] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Checkouts] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Data] datetime NOT NULL,
    [Descrizione] nvarchar,
    [Operazione] nvarchar,
    [Utente_Id] uniqueidentifier,
    [Stato] int,
    [HistoryStatistics] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ConfigurazioniUnitaMisura] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Valore] nvarchar,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CostiAggiuntivi] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Offerta_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    [Descrizione_Informazione_Id] uniqueidentifier,
    [Costo] float,
    [Vendita] float,
    [FormulaCosto] nvarchar,
    [FormulaVendita] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Countries] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [ISO3166] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [CountriesManagements] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifManager_Id] uniqueidentifier,
    [RifCountry_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [FileHashTable] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [FileName] nvarchar,
    [FileHash] nvarchar,
    [CommonFilesRequired] nvarchar,
    [LiveUpdateRelativePath] nvarchar,
    [FileType] nvarchar,
    [FileExtension] int NOT NULL DEFAULT 0,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Grandezze] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Informazioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Type] int,
    [Dataupdate] datetime,
    [Status] int,
    [Descrizione_Id] uniqueidentifier,
    [Parent_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [LinguaId] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [InformazioniVisibility] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Informazione_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [JobParameters] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Job_Id] uniqueidentifier,
    [Order] int,
    [InternalName] nvarchar,
    [ValueType] int NOT NULL,
    [StrValue] nvarchar,
    [DblValue] float,
    [IntValue] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Jobs] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [JobType_Id] uniqueidentifier,
    [DataCreazione] datetime NOT NULL,
    [RifUtenteCreazione_Id] uniqueidentifier,
    [Priority] int,
    [ExecutionDate] datetime,
    [ReturnCode] int,
    [JobStatus] int,
    [Requeued] bit,
    [Parent_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [JobTypes] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [JobName] nvarchar,
    [Hidden] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LicensesGroups] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifUser_Id] uniqueidentifier,
    [TipoLicenza] int,
    [Stato] int,
    [DataScadenza] datetime,
    [NumGracePeriod] int,
    [HelpDeskAttivo] bit,
    [ScadenzaHelpDesk] datetime,
    [VersioneCAD] int NOT NULL,
    [VersioneRevit] int NOT NULL,
    [AddIn] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LicensesUsers] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [SerialNumber] nvarchar,
    [TipoApplicazione] int,
    [Stato] int,
    [DataScadenza] datetime,
    [TemporarySN] nvarchar,
    [ScadenzaTemporarySN] datetime,
    [GroupMembership_Id] uniqueidentifier,
    [Note] nvarchar,
    [IDMacchina] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Lingue] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [DescrizioneBreve] nvarchar,
    [ValoreDefault] bit NOT NULL,
    [Lcid] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Listini] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Dataupdate] datetime,
    [Status] int,
    [PathLibrary] nvarchar,
    [RifIdBrand_Id] uniqueidentifier,
    [Parent_Id] uniqueidentifier,
    [Formula] nvarchar,
    [Etichetta] nvarchar,
    [TipoListino] int NOT NULL,
    [SourceType] int NOT NULL,
    [Albero_Id] uniqueidentifier,
    [Valuta_Id] uniqueidentifier,
    [Class] nvarchar,
    [DataValidita] datetime,
    [LastUpdateVersion] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ListiniManagements] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifManager_Id] uniqueidentifier,
    [RifListino_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ListiniOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Listino_Id] uniqueidentifier,
    [CambioValutaListino] float,
    [ListinoCosto_Id] uniqueidentifier,
    [CambioValutaListinoCosto] float,
    [CambioValutaDefault] float,
    [Offerta_Id] uniqueidentifier,
    [Sconto1] float,
    [Sconto2] float,
    [Sconto3] float,
    [Maggiorazione1] float,
    [Maggiorazione2] float,
    [Maggiorazione3] float,
    [Margine] float,
    [Sort] int,
    [CalcType] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ListinoDescriziones] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Listino_Id] uniqueidentifier,
    [Lingua_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    [LastUpdateVersion] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LoginStatistics] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifUser_Id] uniqueidentifier,
    [RifWorkgroup_Id] uniqueidentifier,
    [DataAccesso] datetime NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [StatisticItems] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [OfferCreateDate] datetime NOT NULL,
    [OfferModDate] datetime NOT NULL,
    [RowCreateDate] datetime NOT NULL,
    [RowModDate] datetime NOT NULL,
    [ServerId] uniqueidentifier NOT NULL,
    [OfferMasterId] uniqueidentifier NOT NULL,
    [BrandId] uniqueidentifier NOT NULL,
    [ItemId] uniqueidentifier NOT NULL,
    [CurrencyId] uniqueidentifier NOT NULL,
    [CountryId] uniqueidentifier,
    [ListPrice] float NOT NULL,
    [UnitPrice] float NOT NULL,
    [Quantity] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LogAccessi] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifLicenseUser_Id] uniqueidentifier,
    [DataAccesso] datetime,
    [InGracePeriod] bit NOT NULL,
    [IdUserLocalTemp] nvarchar,
    [IPChiamante] nvarchar,
    [NomeUtente] nvarchar,
    [NomeMacchina] nvarchar,
    [Utente_iQuote] nvarchar,
    [VersioneServer] nvarchar,
    [VersioneClient] nvarchar,
    [TipoApplicazione] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LogBrandManagerOperations] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Listino_Id] uniqueidentifier,
    [BrandManager_Id] uniqueidentifier,
    [Request_Id] uniqueidentifier,
    [Customer_Id] uniqueidentifier,
    [OperationDate] datetime NOT NULL,
    [OperationType] int NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LoginUserPreferenzeReport] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [LoginUser_Id] uniqueidentifier,
    [PreferenzeReport_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [LoginUsers] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [LogName] nvarchar,
    [Password] nvarchar,
    [Nome] nvarchar,
    [Cognome] nvarchar,
    [CambioPassword] bit,
    [Status] int,
    [LastOperationDate] datetime,
    [Email] nvarchar,
    [DataCreazione] datetime,
    [Token] nvarchar,
    [CloudTenant_Id] uniqueidentifier,
    [Parent_Id] uniqueidentifier,
    [Tipo] int,
    [SendEmail] bit NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Logs] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Utente_Id] uniqueidentifier,
    [DataLog] datetime NOT NULL,
    [LogType] int NOT NULL,
    [LogValue] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Navigazioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RadiceNavigazione_Id] uniqueidentifier,
    [Parent_Id] uniqueidentifier,
    [Next_Id] uniqueidentifier,
    [Articolo_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [OffertaTestata_Id] uniqueidentifier,
    [NumeroSequenza] int,
    [IdSupplier] nvarchar,
    [Context] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [NavigazioniTestate] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Brand_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [LoginUser_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [OfferteRighe] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [OrdineInserimento] int NOT NULL DEFAULT 0,
    [Sconto3] float,
    [Maggiorazione1] float,
    [Maggiorazione2] float,
    [Maggiorazione3] float,
    [ImportoUnitario] float,
    [Quantita] int,
    [QuantitaAggiuntivaAccessori] int,
    [BaseQuantity] float,
    [BaseUnit_Id] uniqueidentifier,
    [ImportoTotale] float,
    [Peso] float,
    [Volume] float,
    [Larghezza] float,
    [Altezza] float,
    [Profondita] float,
    [KwGas] float,
    [KwElettrico] float,
    [KwVapore] float,
    [KwRefrigerante] float,
    [CaloreLatente] float,
    [CaloreSensibile] float,
    [Filephoto] nvarchar,
    [Filedwg] nvarchar,
    [FileRfa] nvarchar,
    [FileRfaConfiguration] nvarchar,
    [OverridenCadBlock] nvarchar,
    [OverridenRevitBlock] nvarchar,
    [FileDwgProgetto] nvarchar,
    [FileRvtProgetto] nvarchar,
    [Filetechnics] nvarchar,
    [FiletechnicsOverride] nvarchar,
    [Annotazioni] nvarchar,
    [CodiceRichiestaSpeciale] nvarchar,
    [Missingdata] bit,
    [Infoimporto] nvarchar,
    [RifIdListino_Id] uniqueidentifier,
    [RifIdListinoCosto_Id] uniqueidentifier,
    [RifScaffaleIstanza_Id] uniqueidentifier,
    [MaggiorazioneArticoloSpeciale] float,
    [PesoImballo] float,
    [VolumeImballo] float,
    [LarghezzaImballo] float,
    [AltezzaImballo] float,
    [ProfonditaImballo] float,
    [Hide] bit,
    [LocationsParse] nvarchar,
    [CodPnc] nvarchar,
    [Arrotondamento] float,
    [ExpandDiscounts] bit,
    [Parent_Id] uniqueidentifier,
    [Next_Id] uniqueidentifier,
    [Status] int,
    [RifIdOfferta_Id] uniqueidentifier,
    [RifIdRootAccessorio_Id] uniqueidentifier,
    [DataCreazione] datetime NOT NULL,
    [RifUtenteCreazione_Id] uniqueidentifier,
    [DataModifica] datetime,
    [RifUtenteModifica_Id] uniqueidentifier,
    [Tipo] int,
    [PosizionePrefisso] nvarchar,
    [PosizioneValore] nvarchar,
    [PosizioneSuffisso] nvarchar,
    [NumeroRiga] integer,
    [Codice] nvarchar,
    [Modello] nvarchar,
    [RifArticolo_Id] uniqueidentifier,
    [RifFornitore_Id] uniqueidentifier,
    [DescrizBreve] nvarchar,
    [DescrizBreve_Informazione_Id] uniqueidentifier,
    [RifLinguaDescrizioneBreve_Id] uniqueidentifier,
    [DescrizCompleta] nvarchar,
    [RifLinguaDescrizioneCompleta_Id] uniqueidentifier,
    [ImportoAcquisto] float,
    [ImportoListino] float,
    [CalcType] int NOT NULL,
    [Sconto1] float,
    [Sconto2] float,
    [CurrentCheckout_Id] uniqueidentifier,
    [ArchivedCheckout_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [OfferteTestata] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Status] int,
    [Codice] nvarchar,
    [Descrizione] nvarchar,
    [Oggetto] nvarchar,
    [Annotazioni] nvarchar,
    [LocationsParse] nvarchar,
    [RevSequenza] int,
    [VersionNumber] int,
    [DataCreazione] datetime NOT NULL,
    [DataModifica] datetime,
    [DataLimite] datetime,
    [CrmId] nvarchar,
    [MasterId] uniqueidentifier,
    [Filedwg] nvarchar,
    [FromPQ] bit NOT NULL,
    [Destinazione] nvarchar,
    [DestCountryIsoCode] nvarchar,
    [CadTypeOperation] tinyint,
    [TestoApertura] nvarchar,
    [TestoChiusura] nvarchar,
    [RifUtenteCreazione_Id] uniqueidentifier,
    [RifUtenteModifica_Id] uniqueidentifier,
    [RifLanguage_Id] uniqueidentifier,
    [Valuta_Id] uniqueidentifier,
    [ValutaCambio] float,
    [RifCountry_Id] uniqueidentifier,
    [CountryFrom_Id] uniqueidentifier,
    [AnaCliente_Id] uniqueidentifier,
    [AnaClienteIndirizzo_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [RifConfigurazioneUnitaMisura_Id] uniqueidentifier,
    [StatoOfferta] int,
    [StatoOffertaDescr] nvarchar,
    [StatoOffertaDescr_Informazione_Id] uniqueidentifier,
    [DefAlimentazione] nvarchar,
    [DefAlimentazione_Informazione_Id] uniqueidentifier,
    [DefCommerciale] nvarchar,
    [DefCommerciale_Informazione_Id] uniqueidentifier,
    [DefConsegna] nvarchar,
    [DefConsegna_Informazione_Id] uniqueidentifier,
    [DefConsulente] nvarchar,
    [DefConsulente_Informazione_Id] uniqueidentifier,
    [DefGaranzia] nvarchar,
    [DefGaranzia_Informazione_Id] uniqueidentifier,
    [DefImballo] nvarchar,
    [DefImballo_Informazione_Id] uniqueidentifier,
    [DefInstallazione] nvarchar,
    [DefInstallazione_Informazione_Id] uniqueidentifier,
    [DefLavoroRichiesto] nvarchar,
    [DefLavoroRichiesto_Informazione_Id] uniqueidentifier,
    [DefOneriBancari] nvarchar,
    [DefOneriBancari_Informazione_Id] uniqueidentifier,
    [DefOperatore] nvarchar,
    [DefOperatore_Informazione_Id] uniqueidentifier,
    [DefPagamento] nvarchar,
    [DefPagamento_Informazione_Id] uniqueidentifier,
    [DefPorto] nvarchar,
    [DefPorto_Informazione_Id] uniqueidentifier,
    [DefResa] nvarchar,
    [DefResa_Informazione_Id] uniqueidentifier,
    [DefRicambistica] nvarchar,
    [DefRicambistica_Informazione_Id] uniqueidentifier,
    [DefSupervisione] nvarchar,
    [DefSupervisione_Informazione_Id] uniqueidentifier,
    [DefTipoPrezzo] nvarchar,
    [DefTipoPrezzo_Informazione_Id] uniqueidentifier,
    [DefTrasporto] nvarchar,
    [DefTrasporto_Informazione_Id] uniqueidentifier,
    [Defvalidita] nvarchar,
    [Defvalidita_Informazione_Id] uniqueidentifier,
    [DefPersonalizz1] nvarchar,
    [DefPersonalizz1_Informazione_Id] uniqueidentifier,
    [DefPersonalizz2] nvarchar,
    [DefPersonalizz2_Informazione_Id] uniqueidentifier,
    [DefPersonalizz3] nvarchar,
    [DefPersonalizz3_Informazione_Id] uniqueidentifier,
    [DefPersonalizz4] nvarchar,
    [DefPersonalizz4_Informazione_Id] uniqueidentifier,
    [DefTipoCliente1] nvarchar,
    [DefTipoCliente1_Informazione_Id] uniqueidentifier,
    [DefTipoCliente2] nvarchar,
    [DefTipoCliente2_Informazione_Id] uniqueidentifier,
    [DefPersonalizz1_Etichetta] nvarchar,
    [DefPersonalizz1_InfoEtichetta_Id] uniqueidentifier,
    [DefPersonalizz2_Etichetta] nvarchar,
    [DefPersonalizz2_InfoEtichetta_Id] uniqueidentifier,
    [DefPersonalizz3_Etichetta] nvarchar,
    [DefPersonalizz3_InfoEtichetta_Id] uniqueidentifier,
    [DefPersonalizz4_Etichetta] nvarchar,
    [DefPersonalizz4_InfoEtichetta_Id] uniqueidentifier,
    [AutoNum] int,
    [AutoNumStartFrom] int,
    [AutoNumPrefisso] nvarchar,
    [AutoNumSeparatore] nvarchar,
    [AutoNumSuffisso] nvarchar,
    [AutoNumStyle] int,
    [AutoNumZone] int,
    [AutoNumZonaStartFrom] int,
    [AutoNumPrefissoZona] nvarchar,
    [AutoNumSeparatoreZona] nvarchar,
    [AutoNumSuffissoZona] nvarchar,
    [AutoNumZonaStyle] int,
    [AutoNumAccessori] bit NOT NULL,
    [AutoNumAccStyle] int NOT NULL,
    [Importo] float,
    [ImportoCosto] float,
    [ImportoListino] float,
    [Scontovendita1] float,
    [Scontovendita2] float,
    [Scontovendita3] float,
    [Maggiorazione] float,
    [ScontoCassa] float,
    [AliquotaIva] float,
    [ArrotondaDecimali] float,
    [VisibilitaDecimali] tinyint,
    [CurrentCheckout_Id] uniqueidentifier,
    [ArchivedCheckout_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Permessi] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Codice] nvarchar,
    [Descrizione] nvarchar,
    [DisabilitaAggiornamenti] bit NOT NULL DEFAULT 0,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PermessiRuoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Permesso_Id] uniqueidentifier,
    [Ruolo_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PermessiUtenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Permesso_Id] uniqueidentifier,
    [Utente_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [AccessoConsentito] bit NOT NULL DEFAULT 0,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PermessiUtentiOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [TipoPermesso] int NOT NULL,
    [Permesso_Id] uniqueidentifier,
    [Utente_Id] uniqueidentifier,
    [Offerta_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PreferenzeLegendeAllacciamenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Nome_Id] uniqueidentifier,
    [XmlParse] nvarchar,
    [TipoLegendaAllacciamenti] int NOT NULL,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [LoginUser_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PreferenzeReports] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Codice] nvarchar,
    [XmlParse] nvarchar,
    [Image1] blob,
    [Image2] blob,
    [ReportFileName] nvarchar,
    [ReportFile] blob,
    [AgreementFileName] nvarchar,
    [AgreementFile] blob,
    [TipoReport] int,
    [Workgroup_Id] uniqueidentifier,
    [LoginUser_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PreferenzeUtenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Utente_Id] uniqueidentifier,
    [Chiave] nvarchar,
    [Valore] nvarchar,
    [Tenant_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [PrezziListini] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Listino_Id] uniqueidentifier,
    [Articolo_Id] uniqueidentifier,
    [Prezzo] float,
    [LastUpdateVersion] int,
    [Status] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Proprieta] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Um_Id] uniqueidentifier,
    [Vincolo] nvarchar,
    [InternalName] nvarchar,
    [UsoValoriAmmissibili] int NOT NULL,
    [Obbligatorio] tinyint NOT NULL,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    [System] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaAnagrafiche] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaArticoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaDescrizioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [Lingua_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzaAnagraficas] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Anagrafica_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeAllacciamentiArticoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [AllacciamentoArticolo_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [Status] int,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeAllacciamentiConfigurazioniDettaglio] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [AllacciamentoConfigurazioneDettaglio_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeAllacciamentiRigheOfferta] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [AllacciamentoRigaOfferta_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeArticoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Articolo_Id] uniqueidentifier,
    [LastUpdateVersion] int,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeRigheOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RigaOfferta_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaIstanzeTestateOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [TestataOfferta_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaRevit] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [ValueTypeRevit] int NOT NULL,
    [BuiltInParameterId] int,
    [RevitPropertyGroup] int,
    [ProprietaTipoAllacciamento_Id] uniqueidentifier,
    [IsProjectParam] bit NOT NULL,
    [IqInternalProperty] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaRigheOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaTestateOfferte] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ProprietaTipiAllacciamenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [TipoAllacciamento_Id] uniqueidentifier,
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [RichiesteBrand] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifUser_Id] uniqueidentifier,
    [RifBrand_Id] uniqueidentifier,
    [Data_Richiesta] datetime,
    [RifManager_Id] uniqueidentifier,
    [Stato] int,
    [Status] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [RigheCheckout] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [CheckoutId_Id] uniqueidentifier,
    [Tabella] nvarchar,
    [Chiave] uniqueidentifier NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Ruoli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Scaffali] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifBrand_Id] uniqueidentifier,
    [Profondita] float NOT NULL,
    [Larghezza] float NOT NULL,
    [Altezza] float NOT NULL,
    [CodiceScaffale] nvarchar,
    [RifArticoloMensolaBombata_Id] uniqueidentifier,
    [RifArticoloFianco_Id] uniqueidentifier,
    [RifArticoloCrociera_Id] uniqueidentifier,
    [RifArticoloMensolaLiscia_Id] uniqueidentifier,
    [RifArticoloGiunzione_Id] uniqueidentifier,
    [NumeroRipiani] int,
    [Altezze] nvarchar,
    [LastUpdateVersion] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ScaffaliIstanze] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifBrand_Id] uniqueidentifier,
    [Profondita] float,
    [GraphicId] uniqueidentifier NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ScaffaliIstanzeDettagli] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Larghezza] float,
    [Altezza] float,
    [IsBombato] bit,
    [CodiceScaffale] nvarchar,
    [RifArticoloFianco_Id] uniqueidentifier,
    [RifArticoloCrociera_Id] uniqueidentifier,
    [RifArticoloMensola_Id] uniqueidentifier,
    [RifArticoloGiunzione_Id] uniqueidentifier,
    [Verso] int,
    [NumeroRipiano] int,
    [Ruote] bit,
    [RifScaffaleIstanza_Id] uniqueidentifier,
    [Next_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [StoricoAggiornamenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Versione] nvarchar,
    [DataAggiornamento] datetime,
    [TipoAggiornamento] int,
    PRIMARY KEY ([Id])
);
CREATE TABLE [SweepProfiles] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Name] nvarchar,
    [ProfileType] int NOT NULL,
    [Parent_Id] uniqueidentifier,
    [LoginUser_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [ParametersParse] nvarchar,
    [IsSystem] bit NOT NULL,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Tenants] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Stato] int,
    [DataCancellazione] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [TenantsListini] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Listino_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [TenantsValute] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Valuta_Id] uniqueidentifier,
    [Tenant_Id] uniqueidentifier,
    [RapportoUnita] float NOT NULL,
    [DataModifica] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [TipiAllacciamenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Codice] nvarchar,
    [SuCatalogo] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [TipiAllacciamentiDescrizioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifTipoAllacciamento_Id] uniqueidentifier,
    [RifLanguage_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [UnitaMisura] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Sigla] nvarchar,
    [Descrizione] nvarchar,
    [Grandezza_Id] uniqueidentifier,
    [RapportoUnita] float NOT NULL,
    [System] bit,
    PRIMARY KEY ([Id])
);
CREATE TABLE [UsersAnagraficaWorkgroup] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifUser_Id] uniqueidentifier,
    [RifAnagrafica_Id] uniqueidentifier,
    [RifWorkgroup_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ValoriAmmissibiliProprieta] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Proprieta_Id] uniqueidentifier,
    [ValueType] int NOT NULL,
    [StrValue_Id] uniqueidentifier,
    [DblValue] float,
    [IntValue] int,
    [DateValue] datetime,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ValoriLocalizzati] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [DescrizioneBase] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [ValoriLocalizzatiDescrizioni] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Valore_Id] uniqueidentifier,
    [Lingua_Id] uniqueidentifier,
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Valute] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Sigla] nvarchar,
    [Descrizione] nvarchar,
    PRIMARY KEY ([Id])
);
CREATE TABLE [Workgroups] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [Descrizione] nvarchar,
    [Tenant_Id] uniqueidentifier,
    [SuperId] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [WorkgroupsTenantListini] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [TenantListino_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [WorkgroupsUtenti] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [LoginUser_Id] uniqueidentifier,
    [Workgroup_Id] uniqueidentifier,
    [Ruolo_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [SupportTickets] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [PhoneTicket] int NOT NULL,
    [Subject] nvarchar,
    [Stato] int,
    [Tipo] int,
    [Product] int,
    [Priority] int,
    [PriorityMessage] nvarchar,
    [DataCreazione] datetime NOT NULL,
    [RifUtenteCreazione_Id] uniqueidentifier,
    [DataModifica] datetime,
    [RifUtenteModifica_Id] uniqueidentifier,
    PRIMARY KEY ([Id])
);
CREATE TABLE [SupportTicketDetails] (
    [Id] uniqueidentifier NOT NULL DEFAULT (lower(hex(randomblob(4)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(2)) || '-' || hex(randomblob(6)))),
    [RifSupportTicket_Id] uniqueidentifier,
    [Content] nvarchar,
    [DataCreazione] datetime NOT NULL,
    [RifUtenteCreazione_Id] uniqueidentifier,
    [DataModifica] datetime,
    [RifUtenteModifica_Id] uniqueidentifier,
    [TicketDetailsTypeAttachment] nvarchar,
    PRIMARY KEY ([Id])
);
