namespace iQuoteResources {
    public partial class iQuoteResource {
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sicuro.
        /// </summary>
        public static string WIN_Legenda_Sicuro {
            get {
                return ResourceManager.GetString("WIN_Legenda_Sicuro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Legenda allacci.
        /// </summary>
        public static string WIN_LegendaAllacci {
            get {
                return ResourceManager.GetString("WIN_LegendaAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore: riparazione della libreria non Disponibile.
        /// </summary>
        public static string WIN_LibraryRepairError {
            get {
                return ResourceManager.GetString("WIN_LibraryRepairError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Libreria.
        /// </summary>
        public static string WIN_Libreria {
            get {
                return ResourceManager.GetString("WIN_Libreria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Articoli.
        /// </summary>
        public static string WIN_Libreria_Articoli {
            get {
                return ResourceManager.GetString("WIN_Libreria_Articoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi un articolo.
        /// </summary>
        public static string WIN_Libreria_Articolo_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Libreria_Articolo_Aggiungi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina un articolo.
        /// </summary>
        public static string WIN_Libreria_Articolo_Elimina {
            get {
                return ResourceManager.GetString("WIN_Libreria_Articolo_Elimina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Brand.
        /// </summary>
        public static string WIN_Libreria_Brand {
            get {
                return ResourceManager.GetString("WIN_Libreria_Brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dettaglio.
        /// </summary>
        public static string WIN_Libreria_Dettaglio {
            get {
                return ResourceManager.GetString("WIN_Libreria_Dettaglio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listini.
        /// </summary>
        public static string WIN_Libreria_Listini {
            get {
                return ResourceManager.GetString("WIN_Libreria_Listini", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listino Costo.
        /// </summary>
        public static string WIN_Libreria_ListinoCosto {
            get {
                return ResourceManager.GetString("WIN_Libreria_ListinoCosto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listino Vendita.
        /// </summary>
        public static string WIN_Libreria_ListinoVendita {
            get {
                return ResourceManager.GetString("WIN_Libreria_ListinoVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rami.
        /// </summary>
        public static string WIN_Libreria_Rami {
            get {
                return ResourceManager.GetString("WIN_Libreria_Rami", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi un ramo.
        /// </summary>
        public static string WIN_Libreria_Ramo_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Libreria_Ramo_Aggiungi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione ramo.
        /// </summary>
        public static string WIN_Libreria_Ramo_Descrizione {
            get {
                return ResourceManager.GetString("WIN_Libreria_Ramo_Descrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina un ramo.
        /// </summary>
        public static string WIN_Libreria_Ramo_Elimina {
            get {
                return ResourceManager.GetString("WIN_Libreria_Ramo_Elimina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Default.
        /// </summary>
        public static string WIN_LibreriaEsploraViewDefault {
            get {
                return ResourceManager.GetString("WIN_LibreriaEsploraViewDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua.
        /// </summary>
        public static string WIN_Lingua {
            get {
                return ResourceManager.GetString("WIN_Lingua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua testi offerta.
        /// </summary>
        public static string WIN_Lingua_testi_offerta {
            get {
                return ResourceManager.GetString("WIN_Lingua_testi_offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua.
        /// </summary>
        public static string WIN_LinguaiQuote {
            get {
                return ResourceManager.GetString("WIN_LinguaiQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua offerta.
        /// </summary>
        public static string WIN_LinguaOfferte {
            get {
                return ResourceManager.GetString("WIN_LinguaOfferte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingue.
        /// </summary>
        public static string WIN_Lingue {
            get {
                return ResourceManager.GetString("WIN_Lingue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Collega testo alla riga.
        /// </summary>
        public static string WIN_LinkItemToRow {
            get {
                return ResourceManager.GetString("WIN_LinkItemToRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista librerie.
        /// </summary>
        public static string WIN_ListaLibrerie {
            get {
                return ResourceManager.GetString("WIN_ListaLibrerie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista brand.
        /// </summary>
        public static string WIN_ListaLibrerie_Brand {
            get {
                return ResourceManager.GetString("WIN_ListaLibrerie_Brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Un file col nome stesso nome esiste già all&apos;interno dell&apos;offerta. Verrà aggiunto il file selezionato con il nome modificato in {0}. Confermi?.
        /// </summary>
        public static string WIN_ListaOfferteView_AddAttachmentFileExistsMessage {
            get {
                return ResourceManager.GetString("WIN_ListaOfferteView_AddAttachmentFileExistsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Allegato file offerta.
        /// </summary>
        public static string WIN_ListaOfferteView_AddAttachmentTitle {
            get {
                return ResourceManager.GetString("WIN_ListaOfferteView_AddAttachmentTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listini.
        /// </summary>
        public static string WIN_Listini {
            get {
                return ResourceManager.GetString("WIN_Listini", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sono presenti ad alcuni scaffali dei listini associati.
        /// </summary>
        public static string WIN_ListiniAssociatiScaffali {
            get {
                return ResourceManager.GetString("WIN_ListiniAssociatiScaffali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Questa operazione modificherà dei listini scegliere l&apos;operazione corretta.
        /// </summary>
        public static string WIN_ListiniModificati {
            get {
                return ResourceManager.GetString("WIN_ListiniModificati", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi un listino.
        /// </summary>
        public static string WIN_Listino_Aggiungi {
            get {
                return ResourceManager.GetString("WIN_Listino_Aggiungi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Brand.
        /// </summary>
        public static string WIN_Listino_Brand {
            get {
                return ResourceManager.GetString("WIN_Listino_Brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Costo.
        /// </summary>
        public static string WIN_Listino_Costo {
            get {
                return ResourceManager.GetString("WIN_Listino_Costo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data validità.
        /// </summary>
        public static string WIN_Listino_DataValidita {
            get {
                return ResourceManager.GetString("WIN_Listino_DataValidita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string WIN_Listino_Descrizione {
            get {
                return ResourceManager.GetString("WIN_Listino_Descrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina un listino.
        /// </summary>
        public static string WIN_Listino_Elimina {
            get {
                return ResourceManager.GetString("WIN_Listino_Elimina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maggiorazione 1.
        /// </summary>
        public static string WIN_Listino_Maggior1 {
            get {
                return ResourceManager.GetString("WIN_Listino_Maggior1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maggiorazione 2.
        /// </summary>
        public static string WIN_Listino_Maggior2 {
            get {
                return ResourceManager.GetString("WIN_Listino_Maggior2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maggiorazione 3.
        /// </summary>
        public static string WIN_Listino_Maggior3 {
            get {
                return ResourceManager.GetString("WIN_Listino_Maggior3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Margine.
        /// </summary>
        public static string WIN_Listino_Margine {
            get {
                return ResourceManager.GetString("WIN_Listino_Margine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string WIN_Listino_Nome {
            get {
                return ResourceManager.GetString("WIN_Listino_Nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parent.
        /// </summary>
        public static string WIN_Listino_Parent {
            get {
                return ResourceManager.GetString("WIN_Listino_Parent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzo.
        /// </summary>
        public static string WIN_Listino_Prezzo {
            get {
                return ResourceManager.GetString("WIN_Listino_Prezzo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 1.
        /// </summary>
        public static string WIN_Listino_Sconto1 {
            get {
                return ResourceManager.GetString("WIN_Listino_Sconto1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 2.
        /// </summary>
        public static string WIN_Listino_Sconto2 {
            get {
                return ResourceManager.GetString("WIN_Listino_Sconto2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 3.
        /// </summary>
        public static string WIN_Listino_Sconto3 {
            get {
                return ResourceManager.GetString("WIN_Listino_Sconto3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo.
        /// </summary>
        public static string WIN_Listino_Tipo {
            get {
                return ResourceManager.GetString("WIN_Listino_Tipo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Validità.
        /// </summary>
        public static string WIN_Listino_Validita {
            get {
                return ResourceManager.GetString("WIN_Listino_Validita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valuta.
        /// </summary>
        public static string WIN_Listino_Valuta {
            get {
                return ResourceManager.GetString("WIN_Listino_Valuta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valuta costo.
        /// </summary>
        public static string WIN_Listino_ValutaCosto {
            get {
                return ResourceManager.GetString("WIN_Listino_ValutaCosto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Valuta vendita.
        /// </summary>
        public static string WIN_Listino_ValutaVendita {
            get {
                return ResourceManager.GetString("WIN_Listino_ValutaVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vendita.
        /// </summary>
        public static string WIN_Listino_Vendita {
            get {
                return ResourceManager.GetString("WIN_Listino_Vendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I seguenti brand non sono stati creati perchè già presenti nella libreria {0}: {1}.
        /// </summary>
        public static string WIN_ListOfItemsNoBrandsFound {
            get {
                return ResourceManager.GetString("WIN_ListOfItemsNoBrandsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La finestra di aggiornamento in tempo reale sembra essere già aperta, nascondere tutte le finestre e provare a premere Live Update.
        /// </summary>
        public static string WIN_LiveUpdateAlreadyOpen {
            get {
                return ResourceManager.GetString("WIN_LiveUpdateAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Live Update è in caricamento attendere.
        /// </summary>
        public static string WIN_LiveUpdateIsLoading {
            get {
                return ResourceManager.GetString("WIN_LiveUpdateIsLoading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tutte offerte.
        /// </summary>
        public static string WIN_LoadAllOffers {
            get {
                return ResourceManager.GetString("WIN_LoadAllOffers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il caricamento di tutte le offerte può comportare una lunga attesa. &lt;br&gt; Sei sicuro di voler procedere?.
        /// </summary>
        public static string WIN_LoadAllOffersWarning {
            get {
                return ResourceManager.GetString("WIN_LoadAllOffersWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sto caricando le connessioni.
        /// </summary>
        public static string WIN_LoadConnections {
            get {
                return ResourceManager.GetString("WIN_LoadConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file caricato non è un file di configurazione oppure presenta degli errori.
        /// </summary>
        public static string WIN_LoadFileError {
            get {
                return ResourceManager.GetString("WIN_LoadFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a La cartella non esiste, procedo a crearla.
        /// </summary>
        public static string WIN_LocalCustomFolderCreation {
            get {
                return ResourceManager.GetString("WIN_LocalCustomFolderCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Percorso dati locali.
        /// </summary>
        public static string WIN_LocalDataPath {
            get {
                return ResourceManager.GetString("WIN_LocalDataPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Percorso libreria installazione locale.
        /// </summary>
        public static string WIN_LocalDimension {
            get {
                return ResourceManager.GetString("WIN_LocalDimension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Località.
        /// </summary>
        public static string WIN_Localita {
            get {
                return ResourceManager.GetString("WIN_Localita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login automatico.
        /// </summary>
        public static string WIN_Login_Automatico {
            get {
                return ResourceManager.GetString("WIN_Login_Automatico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore durante la connessione con il server.
        /// </summary>
        public static string WIN_Login_ServerError {
            get {
                return ResourceManager.GetString("WIN_Login_ServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Login.
        /// </summary>
        public static string WIN_LoginView_Title {
            get {
                return ResourceManager.GetString("WIN_LoginView_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Logo.
        /// </summary>
        public static string WIN_Logo {
            get {
                return ResourceManager.GetString("WIN_Logo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione estesa.
        /// </summary>
        public static string WIN_LongDescription {
            get {
                return ResourceManager.GetString("WIN_LongDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lunghezza password.
        /// </summary>
        public static string WIN_LunghezzaPassword {
            get {
                return ResourceManager.GetString("WIN_LunghezzaPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mail.
        /// </summary>
        public static string WIN_Mail {
            get {
                return ResourceManager.GetString("WIN_Mail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Configurazione mail.
        /// </summary>
        public static string WIN_MailSettings {
            get {
                return ResourceManager.GetString("WIN_MailSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mail inviata con successo.
        /// </summary>
        public static string WIN_MailSuccess {
            get {
                return ResourceManager.GetString("WIN_MailSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gestione hardware.
        /// </summary>
        public static string WIN_Main {
            get {
                return ResourceManager.GetString("WIN_Main", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Margine di zona.
        /// </summary>
        public static string WIN_MargineZona {
            get {
                return ResourceManager.GetString("WIN_MargineZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Medio.
        /// </summary>
        public static string WIN_Medium {
            get {
                return ResourceManager.GetString("WIN_Medium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Unisci file.
        /// </summary>
        public static string WIN_MergeFiles {
            get {
                return ResourceManager.GetString("WIN_MergeFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Messaggio.
        /// </summary>
        public static string WIN_Message {
            get {
                return ResourceManager.GetString("WIN_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dettaglio.
        /// </summary>
        public static string WIN_MessageDetails {
            get {
                return ResourceManager.GetString("WIN_MessageDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerta già esistente.
        /// </summary>
        public static string WIN_Messaggio_Offerta_Esistente {
            get {
                return ResourceManager.GetString("WIN_Messaggio_Offerta_Esistente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerta in checkout.
        /// </summary>
        public static string WIN_Messaggio_Offerta_In_Checkout {
            get {
                return ResourceManager.GetString("WIN_Messaggio_Offerta_In_Checkout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Crea offerta.
        /// </summary>
        public static string WIN_Messaggio_Offerta_Nuova {
            get {
                return ResourceManager.GetString("WIN_Messaggio_Offerta_Nuova", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Metodo di aggiornamento.
        /// </summary>
        public static string WIN_Metodo_aggiornamento {
            get {
                return ResourceManager.GetString("WIN_Metodo_aggiornamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a MicroServer.
        /// </summary>
        public static string WIN_MicroServer {
            get {
                return ResourceManager.GetString("WIN_MicroServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore.
        /// </summary>
        public static string WIN_Microserver_Errore {
            get {
                return ResourceManager.GetString("WIN_Microserver_Errore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Avviso.
        /// </summary>
        public static string WIN_Microserver_Successo {
            get {
                return ResourceManager.GetString("WIN_Microserver_Successo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista telefoni mobili.
        /// </summary>
        public static string WIN_Mobile {
            get {
                return ResourceManager.GetString("WIN_Mobile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia a margine dei gruppi superiori.
        /// </summary>
        public static string WIN_ModalitaCopia {
            get {
                return ResourceManager.GetString("WIN_ModalitaCopia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sposta contenuto alla posizione esatta.
        /// </summary>
        public static string WIN_ModalitaSposta {
            get {
                return ResourceManager.GetString("WIN_ModalitaSposta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sposta spostando anche gli elementi più in basso.
        /// </summary>
        public static string WIN_ModalitaSpostaShift {
            get {
                return ResourceManager.GetString("WIN_ModalitaSpostaShift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello.
        /// </summary>
        public static string WIN_Modello {
            get {
                return ResourceManager.GetString("WIN_Modello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello attivo.
        /// </summary>
        public static string WIN_ModelloAttivo {
            get {
                return ResourceManager.GetString("WIN_ModelloAttivo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello di sistema.
        /// </summary>
        public static string WIN_ModelloDiSistema {
            get {
                return ResourceManager.GetString("WIN_ModelloDiSistema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello legenda allacci.
        /// </summary>
        public static string WIN_ModelloLegendaAllacci {
            get {
                return ResourceManager.GetString("WIN_ModelloLegendaAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello per stampa con prefisso e suffisso.
        /// </summary>
        public static string WIN_ModelWithPrefixSuffix {
            get {
                return ResourceManager.GetString("WIN_ModelWithPrefixSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiorna.
        /// </summary>
        public static string WIN_Modifica {
            get {
                return ResourceManager.GetString("WIN_Modifica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica posizione.
        /// </summary>
        public static string WIN_Modifica_Posizione {
            get {
                return ResourceManager.GetString("WIN_Modifica_Posizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica riga offerta.
        /// </summary>
        public static string WIN_Modifica_Riga_Offerta {
            get {
                return ResourceManager.GetString("WIN_Modifica_Riga_Offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica sezione.
        /// </summary>
        public static string WIN_Modifica_Sezione {
            get {
                return ResourceManager.GetString("WIN_Modifica_Sezione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica zone per margini.
        /// </summary>
        public static string WIN_Modifica_Zone {
            get {
                return ResourceManager.GetString("WIN_Modifica_Zone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica modello.
        /// </summary>
        public static string WIN_ModificaModello {
            get {
                return ResourceManager.GetString("WIN_ModificaModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica Salesforce.
        /// </summary>
        public static string WIN_ModificheSalesforce_Applica {
            get {
                return ResourceManager.GetString("WIN_ModificheSalesforce_Applica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra offerta completa.
        /// </summary>
        public static string WIN_Mostra_offerta_completa {
            get {
                return ResourceManager.GetString("WIN_Mostra_offerta_completa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra tutte le versioni.
        /// </summary>
        public static string WIN_Mostra_Tutte_Versioni {
            get {
                return ResourceManager.GetString("WIN_Mostra_Tutte_Versioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra solo questa sezione.
        /// </summary>
        public static string WIN_MostraSoloQuestaSezione {
            get {
                return ResourceManager.GetString("WIN_MostraSoloQuestaSezione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Muovi al gruppo.
        /// </summary>
        public static string WIN_Muovi_Al_Gruppo {
            get {
                return ResourceManager.GetString("WIN_Muovi_Al_Gruppo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione, nome già in uso. Inserire un nome diverso.
        /// </summary>
        public static string WIN_NameAlreadyExists {
            get {
                return ResourceManager.GetString("WIN_NameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Navigazione.
        /// </summary>
        public static string WIN_Navigazione {
            get {
                return ResourceManager.GetString("WIN_Navigazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nazione.
        /// </summary>
        public static string WIN_Nazione {
            get {
                return ResourceManager.GetString("WIN_Nazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è stata modificata da diversi utenti dall&apos;ultimo aggiornamento, esegui l&apos;aggiornamento obbligatorio.
        /// </summary>
        public static string WIN_NeedUpdate {
            get {
                return ResourceManager.GetString("WIN_NeedUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nego.
        /// </summary>
        public static string WIN_Nega {
            get {
                return ResourceManager.GetString("WIN_Nega", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a nessun avviso.
        /// </summary>
        public static string WIN_NessunAvviso {
            get {
                return ResourceManager.GetString("WIN_NessunAvviso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna zona.
        /// </summary>
        public static string WIN_NessunaZona {
            get {
                return ResourceManager.GetString("WIN_NessunaZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun programma trovato.
        /// </summary>
        public static string WIN_NessunProgrammaTrovato {
            get {
                return ResourceManager.GetString("WIN_NessunProgrammaTrovato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun template.
        /// </summary>
        public static string WIN_NessunTemplate {
            get {
                return ResourceManager.GetString("WIN_NessunTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo brand.
        /// </summary>
        public static string WIN_NewBrand {
            get {
                return ResourceManager.GetString("WIN_NewBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo codice.
        /// </summary>
        public static string WIN_NewItemCode {
            get {
                return ResourceManager.GetString("WIN_NewItemCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo formato.
        /// </summary>
        public static string WIN_NewLayout {
            get {
                return ResourceManager.GetString("WIN_NewLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova libreria.
        /// </summary>
        public static string WIN_NewLibrary {
            get {
                return ResourceManager.GetString("WIN_NewLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stai caricando la versione {0}, aggiorna il brand. Continuare?.
        /// </summary>
        public static string WIN_NewRevisionQuestion {
            get {
                return ResourceManager.GetString("WIN_NewRevisionQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna associazione trovata in questo nodo.
        /// </summary>
        public static string WIN_NoAssociationScheme {
            get {
                return ResourceManager.GetString("WIN_NoAssociationScheme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna applicazione cad selezionata.
        /// </summary>
        public static string WIN_NoCADApplicationSelected {
            get {
                return ResourceManager.GetString("WIN_NoCADApplicationSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna tipologia di calcolo selezionata.
        /// </summary>
        public static string WIN_NoCalcTypeSelected {
            get {
                return ResourceManager.GetString("WIN_NoCalcTypeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna libreria custom presenti su questo pc.
        /// </summary>
        public static string WIN_NoCustomBrands {
            get {
                return ResourceManager.GetString("WIN_NoCustomBrands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna informazione.
        /// </summary>
        public static string WIN_NoInformation {
            get {
                return ResourceManager.GetString("WIN_NoInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string WIN_Nome {
            get {
                return ResourceManager.GetString("WIN_Nome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome preferenza.
        /// </summary>
        public static string WIN_Nome_preferenza {
            get {
                return ResourceManager.GetString("WIN_Nome_preferenza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il nome macchina utilizzato per la descrizione del brand è già stato usato da te per un&apos;altra libreria in questo pc. Vuoi aggiungerlo comunque?.
        /// </summary>
        public static string WIN_NomeBrandInUso {
            get {
                return ResourceManager.GetString("WIN_NomeBrandInUso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione, è obbligatorio inserire un Nome.
        /// </summary>
        public static string WIN_NomeBrandVuoto {
            get {
                return ResourceManager.GetString("WIN_NomeBrandVuoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome impostazioni.
        /// </summary>
        public static string WIN_NomeImpostazioni {
            get {
                return ResourceManager.GetString("WIN_NomeImpostazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome modello.
        /// </summary>
        public static string WIN_NomeModello {
            get {
                return ResourceManager.GetString("WIN_NomeModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nominativo.
        /// </summary>
        public static string WIN_Nominativo {
            get {
                return ResourceManager.GetString("WIN_Nominativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non aggiornare.
        /// </summary>
        public static string WIN_Non_aggiornare {
            get {
                return ResourceManager.GetString("WIN_Non_aggiornare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a non appartiene al listino.
        /// </summary>
        public static string WIN_Non_Appartiene_Listino {
            get {
                return ResourceManager.GetString("WIN_Non_Appartiene_Listino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a non contiene il brand.
        /// </summary>
        public static string WIN_Non_Contiene_Brand {
            get {
                return ResourceManager.GetString("WIN_Non_Contiene_Brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a non in checkout.
        /// </summary>
        public static string WIN_Non_In_Chekout {
            get {
                return ResourceManager.GetString("WIN_Non_In_Chekout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non presente in anagrafica.
        /// </summary>
        public static string WIN_Non_Presente_Anagrafica {
            get {
                return ResourceManager.GetString("WIN_Non_Presente_Anagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuno.
        /// </summary>
        public static string WIN_None {
            get {
                return ResourceManager.GetString("WIN_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna riga selezionata.
        /// </summary>
        public static string WIN_NoOfferRowSelected {
            get {
                return ResourceManager.GetString("WIN_NoOfferRowSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun&apos;offerta selezionata oppure offerta e revisione selezionata non coincidono.
        /// </summary>
        public static string WIN_NoOfferSelected {
            get {
                return ResourceManager.GetString("WIN_NoOfferSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun template per l&apos;offerta trovato.
        /// </summary>
        public static string WIN_NoOfferTemplatesAvailable {
            get {
                return ResourceManager.GetString("WIN_NoOfferTemplatesAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna pagina da stampare trovata.
        /// </summary>
        public static string WIN_NoPageToPrint {
            get {
                return ResourceManager.GetString("WIN_NoPageToPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non hai il permesso di effettuare il checkout.
        /// </summary>
        public static string WIN_NoPermessoCheckout {
            get {
                return ResourceManager.GetString("WIN_NoPermessoCheckout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non hai il permesso per creare nuove offerte.
        /// </summary>
        public static string WIN_NoPermessoNuovaOfferta {
            get {
                return ResourceManager.GetString("WIN_NoPermessoNuovaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun&apos;applicazione revit selezionata.
        /// </summary>
        public static string WIN_NoRevitApplicationSelected {
            get {
                return ResourceManager.GetString("WIN_NoRevitApplicationSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna riga da aggregare.
        /// </summary>
        public static string WIN_NoRigheDaAggregare {
            get {
                return ResourceManager.GetString("WIN_NoRigheDaAggregare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listino non disponibile.
        /// </summary>
        public static string WIN_NotAvailablePricelist {
            get {
                return ResourceManager.GetString("WIN_NotAvailablePricelist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note.
        /// </summary>
        public static string WIN_Note {
            get {
                return ResourceManager.GetString("WIN_Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note.
        /// </summary>
        public static string WIN_Notes {
            get {
                return ResourceManager.GetString("WIN_Notes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun template trovato per questa tipologia di offerta.
        /// </summary>
        public static string WIN_NoTextTemplates {
            get {
                return ResourceManager.GetString("WIN_NoTextTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elementi non mappati.
        /// </summary>
        public static string WIN_NotMappedElements {
            get {
                return ResourceManager.GetString("WIN_NotMappedElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} non è un file valido. Sono consentiti solo file {1}.
        /// </summary>
        public static string WIN_NotValidFile {
            get {
                return ResourceManager.GetString("WIN_NotValidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} non è un file iQuote valido.
        /// </summary>
        public static string WIN_NotValidFileIQL {
            get {
                return ResourceManager.GetString("WIN_NotValidFileIQL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} non è un file valido.
        /// </summary>
        public static string WIN_NotValidTxtFile {
            get {
                return ResourceManager.GetString("WIN_NotValidTxtFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il valore da cercare non è valido.
        /// </summary>
        public static string WIN_NotValidValue {
            get {
                return ResourceManager.GetString("WIN_NotValidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} non è un file xlsx valido.
        /// </summary>
        public static string WIN_NotValidXlsxFile {
            get {
                return ResourceManager.GetString("WIN_NotValidXlsxFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non esiste nessun foglio prezziario nel file caricato.
        /// </summary>
        public static string WIN_PriceListSheetNotFound {
            get {
                return ResourceManager.GetString("WIN_PriceListSheetNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna zona impostata.
        /// </summary>
        public static string WIN_NoZone {
            get {
                return ResourceManager.GetString("WIN_NoZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string WIN_Numerazione_descrizione {
            get {
                return ResourceManager.GetString("WIN_Numerazione_descrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero di cifre decimali.
        /// </summary>
        public static string WIN_Numero_cifre_decimali {
            get {
                return ResourceManager.GetString("WIN_Numero_cifre_decimali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cifre dec..
        /// </summary>
        public static string WIN_Numero_cifre_decimali_Short {
            get {
                return ResourceManager.GetString("WIN_Numero_cifre_decimali_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riga.
        /// </summary>
        public static string WIN_NumeroRiga {
            get {
                return ResourceManager.GetString("WIN_NumeroRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova anagrafica.
        /// </summary>
        public static string WIN_Nuova_anagrafica {
            get {
                return ResourceManager.GetString("WIN_Nuova_anagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova banca.
        /// </summary>
        public static string WIN_Nuova_banca {
            get {
                return ResourceManager.GetString("WIN_Nuova_banca", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova offerta.
        /// </summary>
        public static string WIN_Nuova_Offerta {
            get {
                return ResourceManager.GetString("WIN_Nuova_Offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova preferenza utente.
        /// </summary>
        public static string WIN_Nuova_preferenza_utente {
            get {
                return ResourceManager.GetString("WIN_Nuova_preferenza_utente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova Anagrafica.
        /// </summary>
        public static string WIN_NuovaAnagrafica {
            get {
                return ResourceManager.GetString("WIN_NuovaAnagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova password.
        /// </summary>
        public static string WIN_NuovaPassword {
            get {
                return ResourceManager.GetString("WIN_NuovaPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova password ripetuta.
        /// </summary>
        public static string WIN_NuovaPasswordRipetuta {
            get {
                return ResourceManager.GetString("WIN_NuovaPasswordRipetuta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo cliente.
        /// </summary>
        public static string WIN_Nuovo_Cliente {
            get {
                return ResourceManager.GetString("WIN_Nuovo_Cliente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo contatto.
        /// </summary>
        public static string WIN_Nuovo_contatto {
            get {
                return ResourceManager.GetString("WIN_Nuovo_contatto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo indirizzo.
        /// </summary>
        public static string WIN_Nuovo_indirizzo {
            get {
                return ResourceManager.GetString("WIN_Nuovo_indirizzo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data dell&apos;offerta.
        /// </summary>
        public static string WIN_Offer_Date {
            get {
                return ResourceManager.GetString("WIN_Offer_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è già sotto checkout.
        /// </summary>
        public static string WIN_OfferAlreadyDuringCheckOut {
            get {
                return ResourceManager.GetString("WIN_OfferAlreadyDuringCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è già in checkout a nome di {0}.
        /// </summary>
        public static string WIN_OfferAlreadyDuringCheckOutBy {
            get {
                return ResourceManager.GetString("WIN_OfferAlreadyDuringCheckOutBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è la prima offerta sotto Checkout non ci sono offerte attive da sostituire.
        /// </summary>
        public static string WIN_OfferAlreadyExists {
            get {
                return ResourceManager.GetString("WIN_OfferAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è già stata posta in checkout esiste già un&apos;offerta con lo stesso codice.
        /// </summary>
        public static string WIN_OfferAlreadyInCheckOut {
            get {
                return ResourceManager.GetString("WIN_OfferAlreadyInCheckOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è già stata posta in checkout da {0} e non esiste nessuna offerta sotto checkout con il suo stesso codice.
        /// </summary>
        public static string WIN_OfferAlreadyInCheckOutBy {
            get {
                return ResourceManager.GetString("WIN_OfferAlreadyInCheckOutBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice offerta.
        /// </summary>
        public static string WIN_OfferCodeField {
            get {
                return ResourceManager.GetString("WIN_OfferCodeField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intestazione offerte.
        /// </summary>
        public static string WIN_OfferHeaderFilename {
            get {
                return ResourceManager.GetString("WIN_OfferHeaderFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Etichetta offerta.
        /// </summary>
        public static string WIN_OfferLabelField {
            get {
                return ResourceManager.GetString("WIN_OfferLabelField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzato.
        /// </summary>
        public static string WIN_Custom {
            get {
                return ResourceManager.GetString("WIN_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice offerta.
        /// </summary>
        public static string WIN_OfferCodeCustomLabel {
            get {
                return ResourceManager.GetString("WIN_OfferCodeCustomLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Creazione offerta (Lista).
        /// </summary>
        public static string WIN_OfferListsFilename {
            get {
                return ResourceManager.GetString("WIN_OfferListsFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riga offerta.
        /// </summary>
        public static string WIN_OfferRowFileName {
            get {
                return ResourceManager.GetString("WIN_OfferRowFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Righe di offerta.
        /// </summary>
        public static string WIN_OfferRows {
            get {
                return ResourceManager.GetString("WIN_OfferRows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Attenzione:le seguenti offerte sono state modificate da tempo, esegui l&apos;aggiornamento obbligatorio.
        /// </summary>
        public static string WIN_OffersEditedBefore {
            get {
                return ResourceManager.GetString("WIN_OffersEditedBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione offerta.
        /// </summary>
        public static string WIN_OfferSelection {
            get {
                return ResourceManager.GetString("WIN_OfferSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerta sincronizzata correttamente con l&apos;Helpdesk.
        /// </summary>
        public static string WIN_OfferSentToHelpDesk {
            get {
                return ResourceManager.GetString("WIN_OfferSentToHelpDesk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerta.
        /// </summary>
        public static string WIN_Offerta {
            get {
                return ResourceManager.GetString("WIN_Offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Utente checkout.
        /// </summary>
        public static string WIN_Offerta_CheckoutBy {
            get {
                return ResourceManager.GetString("WIN_Offerta_CheckoutBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data checkout.
        /// </summary>
        public static string WIN_Offerta_CheckoutDate {
            get {
                return ResourceManager.GetString("WIN_Offerta_CheckoutDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stato checkout.
        /// </summary>
        public static string WIN_Offerta_CheckoutState {
            get {
                return ResourceManager.GetString("WIN_Offerta_CheckoutState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Classificazione tipologia cliente.
        /// </summary>
        public static string WIN_Offerta_ClassificazioneTipologiaCliente_1 {
            get {
                return ResourceManager.GetString("WIN_Offerta_ClassificazioneTipologiaCliente_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri.
        /// </summary>
        public static string WIN_Offerta_ClassificazioneTipologiaCliente_2 {
            get {
                return ResourceManager.GetString("WIN_Offerta_ClassificazioneTipologiaCliente_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice.
        /// </summary>
        public static string WIN_Offerta_Codice {
            get {
                return ResourceManager.GetString("WIN_Offerta_Codice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Consulente.
        /// </summary>
        public static string WIN_Offerta_Consulente {
            get {
                return ResourceManager.GetString("WIN_Offerta_Consulente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Costo.
        /// </summary>
        public static string WIN_Offerta_Costo {
            get {
                return ResourceManager.GetString("WIN_Offerta_Costo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Creata il.
        /// </summary>
        public static string WIN_Offerta_DataCreazione {
            get {
                return ResourceManager.GetString("WIN_Offerta_DataCreazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modificata il.
        /// </summary>
        public static string WIN_Offerta_DataModifica {
            get {
                return ResourceManager.GetString("WIN_Offerta_DataModifica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data scadenza.
        /// </summary>
        public static string WIN_Offerta_DataScadenza {
            get {
                return ResourceManager.GetString("WIN_Offerta_DataScadenza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string WIN_Offerta_Descrizione {
            get {
                return ResourceManager.GetString("WIN_Offerta_Descrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a L&apos;offerta è già stata sincronizzata con l&apos;Helpdesk.
        /// </summary>
        public static string WIN_Offerta_Gia_Sincronizzata {
            get {
                return ResourceManager.GetString("WIN_Offerta_Gia_Sincronizzata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lingua offerta.
        /// </summary>
        public static string WIN_Offerta_LinguaOfferta {
            get {
                return ResourceManager.GetString("WIN_Offerta_LinguaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Costo maggiorazioni.
        /// </summary>
        public static string WIN_Offerta_MaggiorazioniCosto {
            get {
                return ResourceManager.GetString("WIN_Offerta_MaggiorazioniCosto", resourceCulture);
            }
        }
    }
}
