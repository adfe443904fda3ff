namespace iQuoteResources {
    public partial class iQuoteResource {
        public static string VM_Impossibile_caricare_offerta {
            get {
                return ResourceManager.GetString("VM_Impossibile_caricare_offerta", resourceCulture);
            }
        }
        public static string VM_Impossibile_effettuare_Checkin_attachment_upload_failed {
            get {
                return ResourceManager.GetString("VM_Impossibile_effettuare_Checkin_attachment_upload_failed", resourceCulture);
            }
        }
        public static string VM_Libreria_Articolo {
            get {
                return ResourceManager.GetString("VM_Libreria_Articolo", resourceCulture);
            }
        }
        public static string VM_Libreria_EliminareArticolo {
            get {
                return ResourceManager.GetString("VM_Libreria_EliminareArticolo", resourceCulture);
            }
        }
        public static string VM_Libreria_EliminareLibreria {
            get {
                return ResourceManager.GetString("VM_Libreria_EliminareLibreria", resourceCulture);
            }
        }
        public static string VM_Libreria_EliminareListino {
            get {
                return ResourceManager.GetString("VM_Libreria_EliminareListino", resourceCulture);
            }
        }
        public static string VM_Libreria_EliminareRamo {
            get {
                return ResourceManager.GetString("VM_Libreria_EliminareRamo", resourceCulture);
            }
        }
        public static string VM_Libreria_Ramo {
            get {
                return ResourceManager.GetString("VM_Libreria_Ramo", resourceCulture);
            }
        }
        public static string VM_LibreriaDettagliViewModel_EliminareAccessorio {
            get {
                return ResourceManager.GetString("VM_LibreriaDettagliViewModel_EliminareAccessorio", resourceCulture);
            }
        }
        public static string VM_LibreriaDettagliViewModel_EliminareAllacciamento {
            get {
                return ResourceManager.GetString("VM_LibreriaDettagliViewModel_EliminareAllacciamento", resourceCulture);
            }
        }
        public static string VM_ListaOfferteViewModel_CancellaAllegato {
            get {
                return ResourceManager.GetString("VM_ListaOfferteViewModel_CancellaAllegato", resourceCulture);
            }
        }
        public static string VM_ListaOfferteViewModel_CancellaAllegatoOrfano {
            get {
                return ResourceManager.GetString("VM_ListaOfferteViewModel_CancellaAllegatoOrfano", resourceCulture);
            }
        }
        public static string VM_ListaOfferteViewModel_CancellaCartella {
            get {
                return ResourceManager.GetString("VM_ListaOfferteViewModel_CancellaCartella", resourceCulture);
            }
        }
        public static string VM_ListaOfferteViewModel_SalvataggioOfferta {
            get {
                return ResourceManager.GetString("VM_ListaOfferteViewModel_SalvataggioOfferta", resourceCulture);
            }
        }
        public static string VM_ListaOfferteViewModel_ScaricaAllegato {
            get {
                return ResourceManager.GetString("VM_ListaOfferteViewModel_ScaricaAllegato", resourceCulture);
            }
        }
        public static string VM_No_versioni_precedenti {
            get {
                return ResourceManager.GetString("VM_No_versioni_precedenti", resourceCulture);
            }
        }
        public static string VM_Nuova_Zona {
            get {
                return ResourceManager.GetString("VM_Nuova_Zona", resourceCulture);
            }
        }
        public static string VM_Offerta_eliminata {
            get {
                return ResourceManager.GetString("VM_Offerta_eliminata", resourceCulture);
            }
        }
        public static string VM_OffertaRigaViewModel_EliminareAllacciamento {
            get {
                return ResourceManager.GetString("VM_OffertaRigaViewModel_EliminareAllacciamento", resourceCulture);
            }
        }
        public static string VM_OffertaTestataViewModel_ConfermaAutoNum {
            get {
                return ResourceManager.GetString("VM_OffertaTestataViewModel_ConfermaAutoNum", resourceCulture);
            }
        }
        public static string VM_Operazione_effettuata_con_errore {
            get {
                return ResourceManager.GetString("VM_Operazione_effettuata_con_errore", resourceCulture);
            }
        }
        public static string VM_Operazione_effettuata_correttamente {
            get {
                return ResourceManager.GetString("VM_Operazione_effettuata_correttamente", resourceCulture);
            }
        }
        public static string VM_Operazione_non_permessa {
            get {
                return ResourceManager.GetString("VM_Operazione_non_permessa", resourceCulture);
            }
        }
        public static string VM_Preferenza_Gia_Inserita {
            get {
                return ResourceManager.GetString("VM_Preferenza_Gia_Inserita", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Descrizione_FormatoDate {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Descrizione_FormatoDate", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Descrizione_Lingua {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Descrizione_Lingua", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Descrizione_Tema {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Descrizione_Tema", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Descrizione_Valuta {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Descrizione_Valuta", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Nome_FormatoDate {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Nome_FormatoDate", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Nome_Lingua {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Nome_Lingua", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Nome_Tema {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Nome_Tema", resourceCulture);
            }
        }
        public static string VM_PreferenzaClient_Nome_Valuta {
            get {
                return ResourceManager.GetString("VM_PreferenzaClient_Nome_Valuta", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Descrizione_LayoutGrid_LibreriaView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Descrizione_LayoutGrid_LibreriaView", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Descrizione_LayoutGrid_ListaOfferteView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Descrizione_LayoutGrid_ListaOfferteView", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Descrizione_LayoutGrid_OffertaTestataView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Descrizione_LayoutGrid_OffertaTestataView", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Nome_LayoutGrid_LibreriaView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Nome_LayoutGrid_LibreriaView", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Nome_LayoutGrid_ListaOfferteView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Nome_LayoutGrid_ListaOfferteView", resourceCulture);
            }
        }
        public static string VM_PreferenzaLocale_Nome_LayoutGrid_OffertaTestataView {
            get {
                return ResourceManager.GetString("VM_PreferenzaLocale_Nome_LayoutGrid_OffertaTestataView", resourceCulture);
            }
        }
        public static string VM_RigaOffertaViewModel_PropagaModifiche {
            get {
                return ResourceManager.GetString("VM_RigaOffertaViewModel_PropagaModifiche", resourceCulture);
            }
        }
        public static string VM_RigaOffertaViewModel_SalvataggioOffertaRiga {
            get {
                return ResourceManager.GetString("VM_RigaOffertaViewModel_SalvataggioOffertaRiga", resourceCulture);
            }
        }
        public static string VM_Righe_offerta_aggiornate {
            get {
                return ResourceManager.GetString("VM_Righe_offerta_aggiornate", resourceCulture);
            }
        }
        public static string VM_Save_Error {
            get {
                return ResourceManager.GetString("VM_Save_Error", resourceCulture);
            }
        }
        public static string VM_StatoOfferta_Aperta {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_Aperta", resourceCulture);
            }
        }
        public static string VM_StatoOfferta_ChiusaNegativa {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_ChiusaNegativa", resourceCulture);
            }
        }
        public static string VM_StatoOfferta_ChiusaPositiva {
            get {
                return ResourceManager.GetString("VM_StatoOfferta_ChiusaPositiva", resourceCulture);
            }
        }
        public static string VM_TestataOffertaViewModel_EliminaRiga {
            get {
                return ResourceManager.GetString("VM_TestataOffertaViewModel_EliminaRiga", resourceCulture);
            }
        }
        public static string VM_TipoAnagrafica_Cliente {
            get {
                return ResourceManager.GetString("VM_TipoAnagrafica_Cliente", resourceCulture);
            }
        }
        public static string VM_TipoAnagrafica_Fornitore {
            get {
                return ResourceManager.GetString("VM_TipoAnagrafica_Fornitore", resourceCulture);
            }
        }
        public static string VM_TipoArrotondamento_Arrotondato {
            get {
                return ResourceManager.GetString("VM_TipoArrotondamento_Arrotondato", resourceCulture);
            }
        }
        public static string VM_TipoArrotondamento_Reale {
            get {
                return ResourceManager.GetString("VM_TipoArrotondamento_Reale", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Alternativo {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Alternativo", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Esistente {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Esistente", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Normale {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Normale", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Nota {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Nota", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Opzionale {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Opzionale", resourceCulture);
            }
        }
        public static string VM_TipoRigaOffertaView_Zona {
            get {
                return ResourceManager.GetString("VM_TipoRigaOffertaView_Zona", resourceCulture);
            }
        }
        public static string VM_ToSave {
            get {
                return ResourceManager.GetString("VM_ToSave", resourceCulture);
            }
        }
        public static string VM_Traduzione_effettuata_correttamente {
            get {
                return ResourceManager.GetString("VM_Traduzione_effettuata_correttamente", resourceCulture);
            }
        }
        public static string VM_UpdateLibrary_NoDifferences {
            get {
                return ResourceManager.GetString("VM_UpdateLibrary_NoDifferences", resourceCulture);
            }
        }
        public static string WarningUploadTooBig {
            get {
                return ResourceManager.GetString("WarningUploadTooBig", resourceCulture);
            }
        }
        public static string WIN_Abi {
            get {
                return ResourceManager.GetString("WIN_Abi", resourceCulture);
            }
        }
        public static string WIN_AbilitaNumAccessori {
            get {
                return ResourceManager.GetString("WIN_AbilitaNumAccessori", resourceCulture);
            }
        }
        public static string WIN_AbilitaNumArticoli {
            get {
                return ResourceManager.GetString("WIN_AbilitaNumArticoli", resourceCulture);
            }
        }
        public static string WIN_AbilitaNumZone {
            get {
                return ResourceManager.GetString("WIN_AbilitaNumZone", resourceCulture);
            }
        }
        public static string WIN_Accessori {
            get {
                return ResourceManager.GetString("WIN_Accessori", resourceCulture);
            }
        }
        public static string WIN_Accessorio_CodPnc {
            get {
                return ResourceManager.GetString("WIN_Accessorio_CodPnc", resourceCulture);
            }
        }
        public static string WIN_Accessorio_DescBreve {
            get {
                return ResourceManager.GetString("WIN_Accessorio_DescBreve", resourceCulture);
            }
        }
        public static string WIN_Accessorio_ImportoListino {
            get {
                return ResourceManager.GetString("WIN_Accessorio_ImportoListino", resourceCulture);
            }
        }
        public static string WIN_Accessorio_ImportoListinoCosto {
            get {
                return ResourceManager.GetString("WIN_Accessorio_ImportoListinoCosto", resourceCulture);
            }
        }
        public static string WIN_Accessorio_Modello {
            get {
                return ResourceManager.GetString("WIN_Accessorio_Modello", resourceCulture);
            }
        }
        public static string WIN_Accessorio_Quantita {
            get {
                return ResourceManager.GetString("WIN_Accessorio_Quantita", resourceCulture);
            }
        }
        public static string WIN_Accessorio_Quantita_Aggiuntiva {
            get {
                return ResourceManager.GetString("WIN_Accessorio_Quantita_Aggiuntiva", resourceCulture);
            }
        }
        public static string WIN_Accessorio_QuantitaPredefinita {
            get {
                return ResourceManager.GetString("WIN_Accessorio_QuantitaPredefinita", resourceCulture);
            }
        }
        public static string WIN_Accetta {
            get {
                return ResourceManager.GetString("WIN_Accetta", resourceCulture);
            }
        }
        public static string WIN_AccettaAggregazioni {
            get {
                return ResourceManager.GetString("WIN_AccettaAggregazioni", resourceCulture);
            }
        }
        public static string WIN_Account_Aggiornato {
            get {
                return ResourceManager.GetString("WIN_Account_Aggiornato", resourceCulture);
            }
        }
        public static string WIN_AddFolder {
            get {
                return ResourceManager.GetString("WIN_AddFolder", resourceCulture);
            }
        }
        public static string WIN_AddingCostNotAllowed {
            get {
                return ResourceManager.GetString("WIN_AddingCostNotAllowed", resourceCulture);
            }
        }
        public static string WIN_AddInOffer {
            get {
                return ResourceManager.GetString("WIN_AddInOffer", resourceCulture);
            }
        }
        public static string WIN_AdditionalInformation {
            get {
                return ResourceManager.GetString("WIN_AdditionalInformation", resourceCulture);
            }
        }
        public static string WIN_AddNewFavorite {
            get {
                return ResourceManager.GetString("WIN_AddNewFavorite", resourceCulture);
            }
        }
        public static string WIN_AddSubFolder {
            get {
                return ResourceManager.GetString("WIN_AddSubFolder", resourceCulture);
            }
        }
        public static string WIN_AddToACustomLibrary {
            get {
                return ResourceManager.GetString("WIN_AddToACustomLibrary", resourceCulture);
            }
        }
        public static string WIN_AddToLibrary {
            get {
                return ResourceManager.GetString("WIN_AddToLibrary", resourceCulture);
            }
        }
        public static string WIN_AgencyCode {
            get {
                return ResourceManager.GetString("WIN_AgencyCode", resourceCulture);
            }
        }
        public static string WIN_AgencyCodeRquest {
            get {
                return ResourceManager.GetString("WIN_AgencyCodeRquest", resourceCulture);
            }
        }
        public static string WIN_AgentCode {
            get {
                return ResourceManager.GetString("WIN_AgentCode", resourceCulture);
            }
        }
        public static string WIN_Aggiorna_Allegato {
            get {
                return ResourceManager.GetString("WIN_Aggiorna_Allegato", resourceCulture);
            }
        }
        public static string WIN_Aggiorna_non_forzate {
            get {
                return ResourceManager.GetString("WIN_Aggiorna_non_forzate", resourceCulture);
            }
        }
        public static string WIN_Aggiorna_tutte {
            get {
                return ResourceManager.GetString("WIN_Aggiorna_tutte", resourceCulture);
            }
        }
        public static string WIN_AggiornaDB {
            get {
                return ResourceManager.GetString("WIN_AggiornaDB", resourceCulture);
            }
        }
        public static string WIN_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Aggiungi", resourceCulture);
            }
        }
        public static string WIN_Aggiungi_Alla_Collezione {
            get {
                return ResourceManager.GetString("WIN_Aggiungi_Alla_Collezione", resourceCulture);
            }
        }
        public static string WIN_Aggiungi_ListingoOfferta {
            get {
                return ResourceManager.GetString("WIN_Aggiungi_ListingoOfferta", resourceCulture);
            }
        }
        public static string WIN_Aggiungi_Righe {
            get {
                return ResourceManager.GetString("WIN_Aggiungi_Righe", resourceCulture);
            }
        }
        public static string WIN_Aggiungi_Utente {
            get {
                return ResourceManager.GetString("WIN_Aggiungi_Utente", resourceCulture);
            }
        }
        public static string WIN_AggregaRighe {
            get {
                return ResourceManager.GetString("WIN_AggregaRighe", resourceCulture);
            }
        }
        public static string WIN_AlertMessages {
            get {
                return ResourceManager.GetString("WIN_AlertMessages", resourceCulture);
            }
        }
        public static string WIN_Allacciamenti {
            get {
                return ResourceManager.GetString("WIN_Allacciamenti", resourceCulture);
            }
        }
        public static string WIN_Allacciamenti_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Allacciamenti_Aggiungi", resourceCulture);
            }
        }
        public static string WIN_Allacciamenti_ConfigurazioneAllacciamenti {
            get {
                return ResourceManager.GetString("WIN_Allacciamenti_ConfigurazioneAllacciamenti", resourceCulture);
            }
        }
        public static string WIN_Allacciamenti_Elimina {
            get {
                return ResourceManager.GetString("WIN_Allacciamenti_Elimina", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Caratteristica_Descrizione {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Caratteristica_Descrizione", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Caratteristica_Valore {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Caratteristica_Valore", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Descrizione {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Descrizione", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Error {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Error", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Esterno {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Esterno", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Interno {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Interno", resourceCulture);
            }
        }
        public static string WIN_Allacciamento_Simbolo {
            get {
                return ResourceManager.GetString("WIN_Allacciamento_Simbolo", resourceCulture);
            }
        }
        public static string WIN_Allegati {
            get {
                return ResourceManager.GetString("WIN_Allegati", resourceCulture);
            }
        }
        public static string WIN_Allegati_Apri {
            get {
                return ResourceManager.GetString("WIN_Allegati_Apri", resourceCulture);
            }
        }
        public static string WIN_Allegati_Cancella {
            get {
                return ResourceManager.GetString("WIN_Allegati_Cancella", resourceCulture);
            }
        }
        public static string WIN_Allegati_Nuovo {
            get {
                return ResourceManager.GetString("WIN_Allegati_Nuovo", resourceCulture);
            }
        }
        public static string WIN_Allegati_Visualization {
            get {
                return ResourceManager.GetString("WIN_Allegati_Visualization", resourceCulture);
            }
        }
        public static string WIN_Allegati_Visualizzazione_Alert {
            get {
                return ResourceManager.GetString("WIN_Allegati_Visualizzazione_Alert", resourceCulture);
            }
        }
        public static string WIN_AllowEditQuantity {
            get {
                return ResourceManager.GetString("WIN_AllowEditQuantity", resourceCulture);
            }
        }
        public static string WIN_AltezzaAbbr {
            get {
                return ResourceManager.GetString("WIN_AltezzaAbbr", resourceCulture);
            }
        }
        public static string WIN_AltezzaImballoAbbr {
            get {
                return ResourceManager.GetString("WIN_AltezzaImballoAbbr", resourceCulture);
            }
        }
        public static string WIN_Altre_proprieta {
            get {
                return ResourceManager.GetString("WIN_Altre_proprieta", resourceCulture);
            }
        }
        public static string WIN_Anagrafica {
            get {
                return ResourceManager.GetString("WIN_Anagrafica", resourceCulture);
            }
        }
        public static string WIN_Anagrafica_Codice {
            get {
                return ResourceManager.GetString("WIN_Anagrafica_Codice", resourceCulture);
            }
        }
        public static string WIN_Anagrafica_KeyAccountCode {
            get {
                return ResourceManager.GetString("WIN_Anagrafica_KeyAccountCode", resourceCulture);
            }
        }
        public static string WIN_Anagrafica_RagioneSociale {
            get {
                return ResourceManager.GetString("WIN_Anagrafica_RagioneSociale", resourceCulture);
            }
        }
        public static string WIN_Anagrafiche {
            get {
                return ResourceManager.GetString("WIN_Anagrafiche", resourceCulture);
            }
        }
        public static string WIN_AnagraficheViewModel_SalvataggioAnagrafica {
            get {
                return ResourceManager.GetString("WIN_AnagraficheViewModel_SalvataggioAnagrafica", resourceCulture);
            }
        }
        public static string WIN_Annotazioni {
            get {
                return ResourceManager.GetString("WIN_Annotazioni", resourceCulture);
            }
        }
        public static string WIN_Annulla {
            get {
                return ResourceManager.GetString("WIN_Annulla", resourceCulture);
            }
        }
        public static string WIN_Annulla_checkout {
            get {
                return ResourceManager.GetString("WIN_Annulla_checkout", resourceCulture);
            }
        }
        public static string WIN_AnteprimaAllegati {
            get {
                return ResourceManager.GetString("WIN_AnteprimaAllegati", resourceCulture);
            }
        }
        public static string WIN_AnteprimaDisabilitata {
            get {
                return ResourceManager.GetString("WIN_AnteprimaDisabilitata", resourceCulture);
            }
        }
        public static string WIN_AnteprimaNonDisponibile {
            get {
                return ResourceManager.GetString("WIN_AnteprimaNonDisponibile", resourceCulture);
            }
        }
        public static string WIN_ApplicaTemplateAnagrafica {
            get {
                return ResourceManager.GetString("WIN_ApplicaTemplateAnagrafica", resourceCulture);
            }
        }
        public static string WIN_ApplicaTemplateAnagrafica_Conferma {
            get {
                return ResourceManager.GetString("WIN_ApplicaTemplateAnagrafica_Conferma", resourceCulture);
            }
        }
        public static string WIN_Application_Name {
            get {
                return ResourceManager.GetString("WIN_Application_Name", resourceCulture);
            }
        }
        public static string WIN_Apri_anagrafica {
            get {
                return ResourceManager.GetString("WIN_Apri_anagrafica", resourceCulture);
            }
        }
        public static string WIN_Apri_dettaglio {
            get {
                return ResourceManager.GetString("WIN_Apri_dettaglio", resourceCulture);
            }
        }
        public static string WIN_Apri_progetto {
            get {
                return ResourceManager.GetString("WIN_Apri_progetto", resourceCulture);
            }
        }
        public static string WIN_Apri_sezione {
            get {
                return ResourceManager.GetString("WIN_Apri_sezione", resourceCulture);
            }
        }
        public static string WIN_ApriCartella {
            get {
                return ResourceManager.GetString("WIN_ApriCartella", resourceCulture);
            }
        }
        public static string WIN_AreaProject {
            get {
                return ResourceManager.GetString("WIN_AreaProject", resourceCulture);
            }
        }
        public static string WIN_Arguments {
            get {
                return ResourceManager.GetString("WIN_Arguments", resourceCulture);
            }
        }
        public static string WIN_Arrotondamento {
            get {
                return ResourceManager.GetString("WIN_Arrotondamento", resourceCulture);
            }
        }
        public static string WIN_ArticleCopied {
            get {
                return ResourceManager.GetString("WIN_ArticleCopied", resourceCulture);
            }
        }
        public static string WIN_ArticleCreated {
            get {
                return ResourceManager.GetString("WIN_ArticleCreated", resourceCulture);
            }
        }
        public static string WIN_ArticleInBranches {
            get {
                return ResourceManager.GetString("WIN_ArticleInBranches", resourceCulture);
            }
        }
        public static string WIN_Articolo_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Articolo_Aggiungi", resourceCulture);
            }
        }
        public static string WIN_Articolo_Altezza {
            get {
                return ResourceManager.GetString("WIN_Articolo_Altezza", resourceCulture);
            }
        }
        public static string WIN_Articolo_AltezzaImballo {
            get {
                return ResourceManager.GetString("WIN_Articolo_AltezzaImballo", resourceCulture);
            }
        }
        public static string WIN_Articolo_Codice {
            get {
                return ResourceManager.GetString("WIN_Articolo_Codice", resourceCulture);
            }
        }
        public static string WIN_Articolo_CodPnc {
            get {
                return ResourceManager.GetString("WIN_Articolo_CodPnc", resourceCulture);
            }
        }
        public static string WIN_Articolo_DescBreve {
            get {
                return ResourceManager.GetString("WIN_Articolo_DescBreve", resourceCulture);
            }
        }
        public static string WIN_Articolo_Elimina {
            get {
                return ResourceManager.GetString("WIN_Articolo_Elimina", resourceCulture);
            }
        }
        public static string WIN_Articolo_Fornitore {
            get {
                return ResourceManager.GetString("WIN_Articolo_Fornitore", resourceCulture);
            }
        }
        public static string WIN_Articolo_ImportoListino {
            get {
                return ResourceManager.GetString("WIN_Articolo_ImportoListino", resourceCulture);
            }
        }
        public static string WIN_Articolo_ImportoListinoCosto {
            get {
                return ResourceManager.GetString("WIN_Articolo_ImportoListinoCosto", resourceCulture);
            }
        }
        public static string WIN_Articolo_KwElettrico {
            get {
                return ResourceManager.GetString("WIN_Articolo_KwElettrico", resourceCulture);
            }
        }
        public static string WIN_Articolo_KwGas {
            get {
                return ResourceManager.GetString("WIN_Articolo_KwGas", resourceCulture);
            }
        }
        public static string WIN_Articolo_KwRefrigerante {
            get {
                return ResourceManager.GetString("WIN_Articolo_KwRefrigerante", resourceCulture);
            }
        }
        public static string WIN_Articolo_KwVapore {
            get {
                return ResourceManager.GetString("WIN_Articolo_KwVapore", resourceCulture);
            }
        }
        public static string WIN_Articolo_Larghezza {
            get {
                return ResourceManager.GetString("WIN_Articolo_Larghezza", resourceCulture);
            }
        }
        public static string WIN_Articolo_LarghezzaImballo {
            get {
                return ResourceManager.GetString("WIN_Articolo_LarghezzaImballo", resourceCulture);
            }
        }
        public static string WIN_Articolo_Modello {
            get {
                return ResourceManager.GetString("WIN_Articolo_Modello", resourceCulture);
            }
        }
        public static string WIN_Articolo_Peso {
            get {
                return ResourceManager.GetString("WIN_Articolo_Peso", resourceCulture);
            }
        }
        public static string WIN_Articolo_PesoImballo {
            get {
                return ResourceManager.GetString("WIN_Articolo_PesoImballo", resourceCulture);
            }
        }
        public static string WIN_Articolo_Profondita {
            get {
                return ResourceManager.GetString("WIN_Articolo_Profondita", resourceCulture);
            }
        }
        public static string WIN_Articolo_ProfonditaImballo {
            get {
                return ResourceManager.GetString("WIN_Articolo_ProfonditaImballo", resourceCulture);
            }
        }
        public static string WIN_Articolo_TotaliPotenza {
            get {
                return ResourceManager.GetString("WIN_Articolo_TotaliPotenza", resourceCulture);
            }
        }
        public static string WIN_Articolo_Volume {
            get {
                return ResourceManager.GetString("WIN_Articolo_Volume", resourceCulture);
            }
        }
        public static string WIN_Articolo_VolumeImballo {
            get {
                return ResourceManager.GetString("WIN_Articolo_VolumeImballo", resourceCulture);
            }
        }
        public static string WIN_ArticoloComeAccessorioEsistente {
            get {
                return ResourceManager.GetString("WIN_ArticoloComeAccessorioEsistente", resourceCulture);
            }
        }
        public static string WIN_ArticoloNonTrovato {
            get {
                return ResourceManager.GetString("WIN_ArticoloNonTrovato", resourceCulture);
            }
        }
        public static string WIN_Assente {
            get {
                return ResourceManager.GetString("WIN_Assente", resourceCulture);
            }
        }
        public static string WIN_AssignOpportunityID {
            get {
                return ResourceManager.GetString("WIN_AssignOpportunityID", resourceCulture);
            }
        }
        public static string WIN_AtBegin {
            get {
                return ResourceManager.GetString("WIN_AtBegin", resourceCulture);
            }
        }
        public static string WIN_Attachment {
            get {
                return ResourceManager.GetString("WIN_Attachment", resourceCulture);
            }
        }
        public static string WIN_Auto {
            get {
                return ResourceManager.GetString("WIN_Auto", resourceCulture);
            }
        }
        public static string WIN_AutoCADApplication {
            get {
                return ResourceManager.GetString("WIN_AutoCADApplication", resourceCulture);
            }
        }
        public static string WIN_AutoCheckin {
            get {
                return ResourceManager.GetString("WIN_AutoCheckin", resourceCulture);
            }
        }
        public static string WIN_AutoNum_PerZona {
            get {
                return ResourceManager.GetString("WIN_AutoNum_PerZona", resourceCulture);
            }
        }
        public static string WIN_AutoNum_PerZona_PrefissoZona {
            get {
                return ResourceManager.GetString("WIN_AutoNum_PerZona_PrefissoZona", resourceCulture);
            }
        }
        public static string WIN_AutoNum_Spento {
            get {
                return ResourceManager.GetString("WIN_AutoNum_Spento", resourceCulture);
            }
        }
        public static string WIN_AutoNum_Totale {
            get {
                return ResourceManager.GetString("WIN_AutoNum_Totale", resourceCulture);
            }
        }
        public static string WIN_AutoNum_Totale_PrefissoZona {
            get {
                return ResourceManager.GetString("WIN_AutoNum_Totale_PrefissoZona", resourceCulture);
            }
        }
        public static string WIN_AutoNum_Totale_ZonaPrefissoZona {
            get {
                return ResourceManager.GetString("WIN_AutoNum_Totale_ZonaPrefissoZona", resourceCulture);
            }
        }
        public static string WIN_AutoNumAccessori {
            get {
                return ResourceManager.GetString("WIN_AutoNumAccessori", resourceCulture);
            }
        }
        public static string WIN_Autorizzazione {
            get {
                return ResourceManager.GetString("WIN_Autorizzazione", resourceCulture);
            }
        }
        public static string WIN_AutoSetDefaultConfiguration {
            get {
                return ResourceManager.GetString("WIN_AutoSetDefaultConfiguration", resourceCulture);
            }
        }
    }
}
