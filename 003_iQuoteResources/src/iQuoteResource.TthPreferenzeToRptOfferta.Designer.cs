namespace iQuoteResources {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    public partial class iQuoteResource {
        
        /// <summary>
        ///   controlla la proprietà Background dei controlli all'interno del PreferenzaView.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditColorRowLabel {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditColorRowLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia che i dati di personalizzazione dell&apos;agenzia sono del TUTTO cancellati.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditCustomizeAgency {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditCustomizeAgency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia che la connessione è quella di default.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditDefConnConf {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditDefConnConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia di voler utilizzare la personalizzazione dell&apos;email in uscita.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditEnableCustomMail {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditEnableCustomMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione all&apos;espansione automatica delle gromma degli sconti.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditExpandDiscounts {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditExpandDiscounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Evidenzia che la visualizzazione di default delle griglie è &quot;Mostra tutto&quot;.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditIsEsploraViewDefault {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditIsEsploraViewDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia che in presenza di macrogruppi personalizzati è necessario chiedere all&apos;utente se vuole valorizzati i dati del macrogruppo
        ///    oppure lasciarli vuoti.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditMissingDataOnCustomItems {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditMissingDataOnCustomItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia se è stata abilitata la ricalcolazione al cambio di valuta.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditRecalcSpecials {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditRecalcSpecials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   controlla la visualizzazione del tool tip del dettaglio del layour bim.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditToolTipLibreria {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditToolTipLibreria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione all&apos;utilizzo del client mail di default.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditUseDefaultMail {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditUseDefaultMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;utilizzo del file .cwj in locale per la visualizzazione dello help: i file in locale possono essere più recenti di quelli in
        ///    rete.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditUseLocalHelpFile {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditUseLocalHelpFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;utilizzo della valuta impostata a livello di server che fornisce il listino.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditUseServerCurrency {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditUseServerCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia se si deve utilizzare i certificati.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_CheckEditUseSSL {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_CheckEditUseSSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il colore di background del controllo itempicker.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_colorNoItemPicker {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_colorNoItemPicker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il colore di background dei controlli legati al listino.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_colorNotListinoPicker {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_colorNotListinoPicker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il colore di background dei controlli legati al registry.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_colorNotRegistryPicker {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_colorNotRegistryPicker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco dei valori di arrotondamento dei prezzi.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxArrotondamento {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxArrotondamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco delle applicazioni AutoCad installate sul computer.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxAutoCadApplication {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxAutoCadApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco delle unità di misura.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxConfigurazioneUnitaMisura {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxConfigurazioneUnitaMisura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia la lingua scelta dall&apos;utente.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxCurrentLingua {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxCurrentLingua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia la lingua di creazione dle documento.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxCurrentLinguaOfferta {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxCurrentLinguaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco di nomi temi utilizzati per creare l&apos;interfaccia utente.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxCurrentTema {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxCurrentTema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco della opzioni relative alle U.M. decimali.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxDecimalNumberUM {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxDecimalNumberUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco dei valori di precisione della frazione.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxFractionPrecision {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxFractionPrecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco della opzioni relative ai decimali di calcolo delle righe.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxNumeroDecimali {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxNumeroDecimali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco delle applicazioni Revit installate sul computer.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboboxRevitApplication {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboboxRevitApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   contiene l&apos;elenco della valute disponibili al momento della visualizzazione di questa view.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_ComboBoxValute {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_ComboBoxValute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la PasswordBox associata alla Password dell&apos;account iOS.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il percorso del cadTemplatePath.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditCadTemplatePath {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditCadTemplatePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il codice agenzia.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditCodiceAgenzia {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditCodiceAgenzia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce l&apos;indirizzo email client della personalizzazione mail.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditCustomMail {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditCustomMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il TextEdit relativo al testo dell&apos;iva di default.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditIVADefault {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditIVADefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il percorso della cartella dati locale.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditLocalDataPath {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditLocalDataPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la visualizzazione della porta.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditPort {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce l&apos;indirizzo del server smtp.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditSMTP {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditSMTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce l&apos;indirizzo email per il test email.
        /// </summary>
        public static string TTH_PreferenzeUtenteView_TextEditTestMail {
            get {
                return ResourceManager.GetString("TTH_PreferenzeUtenteView_TextEditTestMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiunta&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFavoriteAfter {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFavoriteAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiunta in fondo&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFavoriteAtEnd {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFavoriteAtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiunta Prima&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFavoriteBefore {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFavoriteBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiunta dentro&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFavoriteInside {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFavoriteInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Nuova  Cartella dopo&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFolderAfter {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFolderAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Nuova  Cartella in fondo&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFolderAtEnd {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFolderAtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Nuova  Cartella Prima&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFolderBefore {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFolderBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Nuova  Cartella dentro&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddFolderInside {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddFolderInside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiungi in offerta&quot;.
        /// </summary>
        public static string TTH_PreferitiView_AddInOffer {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_AddInOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiungi preferito&quot;.
        /// </summary>
        public static string TTH_PreferitiView_ButtonAddFavorite {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_ButtonAddFavorite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Aggiungi voce&quot;.
        /// </summary>
        public static string TTH_PreferitiView_ButtonAddSection {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_ButtonAddSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   controlla la proprietà Content del pulsante ButtonCleanPlanimetryLocation.
        /// </summary>
        public static string TTH_PreferitiView_CleanLocations {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_CleanLocations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Cancella Voce&quot;.
        /// </summary>
        public static string TTH_PreferitiView_DeleteNavigazione {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_DeleteNavigazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Duplica Preferito&quot;.
        /// </summary>
        public static string TTH_PreferitiView_DuplicaPreferito {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_DuplicaPreferito", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il Content del controllo ButtonEdit.
        /// </summary>
        public static string TTH_PreferitiView_EditButton {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_EditButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il Content del controllo ButtonEditOfferta.
        /// </summary>
        public static string TTH_PreferitiView_EditOffertaButton {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_EditOffertaButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Apri Dettaglio&quot;.
        /// </summary>
        public static string TTH_PreferitiView_OpenDetails {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_OpenDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Refresh&quot;.
        /// </summary>
        public static string TTH_PreferitiView_RefreshButton {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_RefreshButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce &quot;Salva&quot;.
        /// </summary>
        public static string TTH_PreferitiView_Save {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il Content del controllo UpdateInf.
        /// </summary>
        public static string TTH_PreferitiView_UpdateInfo {
            get {
                return ResourceManager.GetString("TTH_PreferitiView_UpdateInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la proprietà Content del ButtonAccetta all&apos;interno di tutte le view riguardanti la navigazione.
        /// </summary>
        public static string TTH_PreferitoFolderWindow_ButtonAccetta {
            get {
                return ResourceManager.GetString("TTH_PreferitoFolderWindow_ButtonAccetta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la proprietà Content del ButtonAnnulla all&apos;interno di tutte le view riguardanti la navigazione.
        /// </summary>
        public static string TTH_PreferitoFolderWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTH_PreferitoFolderWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la proprietà NullValueText della TextEditNomeSezione all&apos;interno di tutte le view riguardanti la navigazione.
        /// </summary>
        public static string TTH_PreferitoFolderWindow_TextEditNomeCartella {
            get {
                return ResourceManager.GetString("TTH_PreferitoFolderWindow_TextEditNomeCartella", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno dell&apos; ExpandDiscount.
        /// </summary>
        public static string TTH_PrezziView_ExpandDiscount {
            get {
                return ResourceManager.GetString("TTH_PrezziView_ExpandDiscount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno dei radioButton.
        /// </summary>
        public static string TTH_PrezziView_RadioButtonradioCosto {
            get {
                return ResourceManager.GetString("TTH_PrezziView_RadioButtonradioCosto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno dei radioButton.
        /// </summary>
        public static string TTH_PrezziView_RadioButtonradioListino {
            get {
                return ResourceManager.GetString("TTH_PrezziView_RadioButtonradioListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno dei radioButton.
        /// </summary>
        public static string TTH_PrezziView_RadioButtonradioMargine {
            get {
                return ResourceManager.GetString("TTH_PrezziView_RadioButtonradioMargine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditArrotondamento {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditArrotondamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMaggiorazione1 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMaggiorazione1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMaggiorazione2 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMaggiorazione2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMaggiorazione3 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMaggiorazione3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMaggiorazioneArticoloSpeciale {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMaggiorazioneArticoloSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMargineAcquisto {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMargineAcquisto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditMargineVendita {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditMargineVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditQuantita {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditQuantita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditQuantitaAggiuntivaAccessori {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditQuantitaAggiuntivaAccessori", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditQuantitaEx {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditQuantitaEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditSconto1 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditSconto1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditSconto2 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditSconto2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno di TextEdit.
        /// </summary>
        public static string TTH_PrezziView_TextEditSconto3 {
            get {
                return ResourceManager.GetString("TTH_PrezziView_TextEditSconto3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la proprietà Content del ButtonAddProperty all&apos;interno di tutte le view riguardanti la navigazione.
        /// </summary>
        public static string TTH_ProprietaView_AddPropertyButton {
            get {
                return ResourceManager.GetString("TTH_ProprietaView_AddPropertyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce la proprietà Content del ButtonDeleteProperty all&apos;interno di tutte le view riguardanti la navigazione.
        /// </summary>
        public static string TTH_ProprietaView_DeletePropertyButton {
            get {
                return ResourceManager.GetString("TTH_ProprietaView_DeletePropertyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del pulsante di annullamento.
        /// </summary>
        public static string TTH_ProxyView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTH_ProxyView_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del pulsante di conferma.
        /// </summary>
        public static string TTH_ProxyView_ButtonConfirm {
            get {
                return ResourceManager.GetString("TTH_ProxyView_ButtonConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione all&apos;utilizzo di utente e password con il proxy.
        /// </summary>
        public static string TTH_ProxyView_CheckEditRequiresAutentication {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditRequiresAutentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione applicazione della restaurazione delle girglie di CAD.
        /// </summary>
        public static string TTH_ProxyView_CheckEditRestoreCADGrids {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditRestoreCADGrids", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione applicazione della restaurazione layout.
        /// </summary>
        public static string TTH_ProxyView_CheckEditRestoreUsersLayout {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditRestoreUsersLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione applicazione della restaurazione impostazioni utenti.
        /// </summary>
        public static string TTH_ProxyView_CheckEditRestoreUsersSettings {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditRestoreUsersSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione applicazione della restaurazione delle girglie di Iquote.
        /// </summary>
        public static string TTH_ProxyView_CheckEditRestoreWinGrids {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditRestoreWinGrids", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione all&apos;utilizzo del proxy di default di windows.
        /// </summary>
        public static string TTH_ProxyView_CheckEditUseDefaultProxy {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditUseDefaultProxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   evidenzia l&apos;abilitazione all&apos;utilizzo del proxy.
        /// </summary>
        public static string TTH_ProxyView_CheckEditUseProxy {
            get {
                return ResourceManager.GetString("TTH_ProxyView_CheckEditUseProxy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il testo all&apos;interno del TextEdit.
        /// </summary>
        public static string TTH_ProxyView_PasswordBoxEditPassword {
            get {
                return ResourceManager.GetString("TTH_ProxyView_PasswordBoxEditPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il testo all&apos;interno del TextEdit.
        /// </summary>
        public static string TTH_ProxyView_TextEditProxyServer {
            get {
                return ResourceManager.GetString("TTH_ProxyView_TextEditProxyServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il testo all&apos;interno del TextEdit.
        /// </summary>
        public static string TTH_ProxyView_TextEditProxyServerPort {
            get {
                return ResourceManager.GetString("TTH_ProxyView_TextEditProxyServerPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   gestisce il testo all&apos;interno del TextEdit.
        /// </summary>
        public static string TTH_ProxyView_TextEditUsername {
            get {
                return ResourceManager.GetString("TTH_ProxyView_TextEditUsername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la scritta all&apos;interno del pulsante.
        /// </summary>
        public static string TTH_RenumPos_ButtonbiAccept {
            get {
                return ResourceManager.GetString("TTH_RenumPos_ButtonbiAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la scritta all&apos;interno del pulsante.
        /// </summary>
        public static string TTH_RenumPos_ButtonbiCancel {
            get {
                return ResourceManager.GetString("TTH_RenumPos_ButtonbiCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la scritta all&apos;interno del pulsante.
        /// </summary>
        public static string TTH_RenumPos_ButtonFindPosGlobal {
            get {
                return ResourceManager.GetString("TTH_RenumPos_ButtonFindPosGlobal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la scritta all&apos;interno del pulsante.
        /// </summary>
        public static string TTH_RenumPos_ButtonFindPosZone {
            get {
                return ResourceManager.GetString("TTH_RenumPos_ButtonFindPosZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la scritta della check box.
        /// </summary>
        public static string TTH_RenumPos_CheckEditNumerazioneCostante {
            get {
                return ResourceManager.GetString("TTH_RenumPos_CheckEditNumerazioneCostante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il titolo della text edit.
        /// </summary>
        public static string TTH_RenumPos_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTH_RenumPos_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il titolo della text edit.
        /// </summary>
        public static string TTH_RenumPos_TextEditPrefisso {
            get {
                return ResourceManager.GetString("TTH_RenumPos_TextEditPrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il titolo della text edit.
        /// </summary>
        public static string TTH_RenumPos_TextEditStartPosition {
            get {
                return ResourceManager.GetString("TTH_RenumPos_TextEditStartPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il titolo della text edit.
        /// </summary>
        public static string TTH_RenumPos_TextEditSuffisso {
            get {
                return ResourceManager.GetString("TTH_RenumPos_TextEditSuffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la stringa relativa alla finestra di anteprima.
        /// </summary>
        public static string TTH_ReportPreview {
            get {
                return ResourceManager.GetString("TTH_ReportPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il TextEdit nella finestra di configurazione rfa.
        /// </summary>
        public static string TTH_RfaConfigurationWindow_txtRfaType {
            get {
                return ResourceManager.GetString("TTH_RfaConfigurationWindow_txtRfaType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonCancel relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_ButtonCancel {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del buttonCustomReports relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_buttonCustomReports {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_buttonCustomReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonRefresh relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_ButtonRefresh {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_ButtonRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonSave relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_ButtonSave {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonSaveAndClose relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_ButtonSaveAndClose {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_ButtonSaveAndClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del colorEditColoreLinea relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_colorEditColoreLinea {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_colorEditColoreLinea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del colorEditColoreSfondoTitoli relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_colorEditColoreSfondoTitoli {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_colorEditColoreSfondoTitoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del comboboxEditReportFont relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_comboboxEditReportFont {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_comboboxEditReportFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ImageEditimg1 relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptCatalogoSettingsWindow_ImageEditimg1 {
            get {
                return ResourceManager.GetString("TTH_RptCatalogoSettingsWindow_ImageEditimg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonSave relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptInputBoxWindow_ButtonSave {
            get {
                return ResourceManager.GetString("TTH_RptInputBoxWindow_ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del CheckEditIsPrivate relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptInputBoxWindow_CheckEditIsPrivate {
            get {
                return ResourceManager.GetString("TTH_RptInputBoxWindow_CheckEditIsPrivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del TextEditSettingsName relativo all&apos;interfaccia dei settaggi del report catalogo.
        /// </summary>
        public static string TTH_RptInputBoxWindow_TextEditSettingsName {
            get {
                return ResourceManager.GetString("TTH_RptInputBoxWindow_TextEditSettingsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonClona {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonClona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonDeleteTemplate {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonDeleteTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonEditTemplate {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonEditTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonExport {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonImport {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonNewTemplate {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonNewTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce la string all&apos;interno del button.
        /// </summary>
        public static string TTH_RptManageSettings_ButtonRenameTemplate {
            get {
                return ResourceManager.GetString("TTH_RptManageSettings_ButtonRenameTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del buttonAgreement relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_buttonAgreement {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_buttonAgreement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonAnnulla relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_ButtonAnnulla {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_ButtonAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del buttonCustomReports relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_buttonCustomReports {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_buttonCustomReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonRefresh relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_ButtonRefresh {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_ButtonRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonSalva relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_ButtonSalva {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_ButtonSalva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del ButtonSalvaeChiudia relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_ButtonSalvaeChiudia {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_ButtonSalvaeChiudia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxArticoliEsistenti relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxArticoliEsistenti {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxArticoliEsistenti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxAutoscaleEnabled relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxAutoscaleEnabled {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxAutoscaleEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxCatalogueIndex relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxCatalogueIndex {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxCatalogueIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxCliente relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxCliente {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxCliente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxCodice relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxCodice {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxCondizioniVendita relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxCondizioniVendita {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxCondizioniVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxCostiAggiuntivi relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxCostiAggiuntivi {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxCostiAggiuntivi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxDatiTecnici relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxDatiTecnici {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxDatiTecnici", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxDescrizBreve relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxDescrizBreve {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxDescrizBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxDescrizCompleta relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxDescrizCompleta {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxDescrizCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxEnableThirdParties relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxEnableThirdParties {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxEnableThirdParties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxEnableTitle relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxEnableTitle {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxEnableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxForceDDMMYYYYDateFormat relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxForceDDMMYYYYDateFormat {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxForceDDMMYYYYDateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxFornitore relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxFornitore {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxFornitore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxHasFirstPage relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxHasFirstPage {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxHasFirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxHasImportiPropri relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxHasImportiPropri {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxHasImportiPropri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxHasNotKeepTogetherOnTecnicalFeatures relativo all&apos;interfaccia dei settaggi del report
        ///    offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxHasNotKeepTogetherOnTecnicalFeatures {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxHasNotKeepTogetherOnTecnicalFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxImg1PrimaPagina relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxImg1PrimaPagina {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxImg1PrimaPagina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxImg2PrimaPagina relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxImg2PrimaPagina {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxImg2PrimaPagina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxImmagine relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxImmagine {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxImmagine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxIncludeIncreaseInPriceList relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxIncludeIncreaseInPriceList {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxIncludeIncreaseInPriceList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxIntroductiveSheet relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxIntroductiveSheet {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxIntroductiveSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   traduce il testo all&apos;interno del checkBoxIvaArrotondata relativo all&apos;interfaccia dei settaggi del report offerta.
        /// </summary>
        public static string TTH_RptOffertaSettingsWindow_checkBoxIvaArrotondata {
            get {
                return ResourceManager.GetString("TTH_RptOffertaSettingsWindow_checkBoxIvaArrotondata", resourceCulture);
            }
        }
    }
}
