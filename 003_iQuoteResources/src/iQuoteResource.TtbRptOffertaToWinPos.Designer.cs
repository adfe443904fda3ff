namespace iQuoteResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class iQuoteResource {
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Condensa descrizione al massimo nella stampa.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxDescrizCompleta {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxDescrizCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi firme a RTF.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxEnableThirdParties {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxEnableThirdParties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Abilita aspetto.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxEnableTitle {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxEnableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza formato data gg/mm/aaaa.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxForceDDMMYYYYDateFormat {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxForceDDMMYYYYDateFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fornitore.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxFornitore {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxFornitore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina Introduttiva nella Stampa di Offerta.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxHasFirstPage {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxHasFirstPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importi propri.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxHasImportiPropri {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxHasImportiPropri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista Unica di Caratteristiche Tecniche.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxHasNotKeepTogetherOnTecnicalFeatures {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxHasNotKeepTogetherOnTecnicalFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Logo 1 (in prima pagina).
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxImg1PrimaPagina {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxImg1PrimaPagina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Logo 2 (in prima pagina).
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxImg2PrimaPagina {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxImg2PrimaPagina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Immagine.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxImmagine {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxImmagine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Includi maggiorazioni in lista prezzi.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxIncludeIncreaseInPriceList {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxIncludeIncreaseInPriceList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagina Introduttiva alla stampa di Offerta.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxIntroductiveSheet {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxIntroductiveSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a IVA arrotondata.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxIvaArrotondata {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxIvaArrotondata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mantieni tutto assieme.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxKeepTogether {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxKeepTogether", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxModello {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxNote {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Oggetto.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxOggetto {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxOggetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagebreak prima della posizione.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPageBreakPosizione {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPageBreakPosizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagebreak prima della seconda pagina.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPageBreakPrimaSecondaPagina {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPageBreakPrimaSecondaPagina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagebreak prima della zona.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPageBreakZone {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPageBreakZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Codice non di Catalogo al posto del Codice di Vendita.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPncAlias {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPncAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPosizione {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPosizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzi.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPrezziArticolo {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPrezziArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzo con sconto.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPrezzoConSconto {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPrezzoConSconto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzo di Vendita.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxPrezzoVendita {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxPrezzoVendita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scomposizione sconti in un unico campo.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxScontiUniti {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxScontiUniti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Riassunto fornitori alla fine della Stampa.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxSupplierSummary {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxSupplierSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Testo alla fine della stampa.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTestoApertura {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTestoApertura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotale {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale Ivato.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotaleIvato {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotaleIvato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Totale di Posizione.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotalePrezzoPosizione {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotalePrezzoPosizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Totale di zona.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotalePrezzoZone {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotalePrezzoZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale Tecnico.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotaleTecnico {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotaleTecnico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Totali di SubZona.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotaliSubZone {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotaliSubZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Totali di Zona.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxTotaliZone {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxTotaliZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza descrizione in maiuscolo.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_checkBoxUpperCaseDesc {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_checkBoxUpperCaseDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra data nella pagina introduttiva.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_CheckEditData {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_CheckEditData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra il testo di chiusura alla fine della stampa.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_CheckEditTestoChiusura {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_CheckEditTestoChiusura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Colore Linea.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_colorEditColoreLinea {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_colorEditColoreLinea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Sfondo colore titoli.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_colorEditColoreSfondoTitoli {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_colorEditColoreSfondoTitoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stile etichetta Brand.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboboxEditBrandFieldStyle {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboboxEditBrandFieldStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo di codifica offerta.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboboxEditOfferCodeType {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboboxEditOfferCodeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Font.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboboxEditReportFont {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboboxEditReportFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione tabella.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboboxEditTOSPosition {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboboxEditTOSPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non mostrare.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboBoxPosCliente {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboBoxPosCliente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo data offerta.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_comboBoxPosData {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_comboBoxPosData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa Offerta - Logo 1.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_Img1 {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_Img1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa Offerta - Logo 2.
        /// </summary>
        public static string TTB_RptOffertaSettingsWindow_Img2 {
            get {
                return ResourceManager.GetString("TTB_RptOffertaSettingsWindow_Img2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Template Manager.
        /// </summary>
        public static string TTB_RptPreviewWindow_ButtonOpenTemplateManager {
            get {
                return ResourceManager.GetString("TTB_RptPreviewWindow_ButtonOpenTemplateManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica al file corrente.
        /// </summary>
        public static string TTB_RptPreviewWindowNew_ApplyToCurrent {
            get {
                return ResourceManager.GetString("TTB_RptPreviewWindowNew_ApplyToCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Chiudi.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Template personalizzato.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_ButtonCustomTemplate {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_ButtonCustomTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_ButtonSave {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_ButtonSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva e Chiudi.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_ButtonSaveAndClose {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_ButtonSaveAndClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Codice Articolo.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_checkBoxCodice {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_checkBoxCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Riga Modello.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_checkBoxModello {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_checkBoxModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Codice non di Catalogo.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_checkBoxPnc {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_checkBoxPnc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Font.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_comboboxEditReportFont {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_comboboxEditReportFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gestione Testi lunghi.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_ComboBoxGestioneTestiLunghi {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_ComboBoxGestioneTestiLunghi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore Linea.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_PopupColorEditColoreLinea {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_PopupColorEditColoreLinea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore Sfondo Titoli.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_PopupColorEditCOloreSfondoTitoli {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_PopupColorEditCOloreSfondoTitoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Visualizza in stampa anteprima.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindow_RefreshPreviewButton {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindow_RefreshPreviewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Logo 1.
        /// </summary>
        public static string TTB_RptVenditaSettingsWindowImageEditimg1 {
            get {
                return ResourceManager.GetString("TTB_RptVenditaSettingsWindowImageEditimg1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string TTB_Save {
            get {
                return ResourceManager.GetString("TTB_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva e Chiudi.
        /// </summary>
        public static string TTB_SaveAndClose {
            get {
                return ResourceManager.GetString("TTB_SaveAndClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva Offerta.
        /// </summary>
        public static string TTB_SaveOffer {
            get {
                return ResourceManager.GetString("TTB_SaveOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Nome Configurazione.
        /// </summary>
        public static string TTB_SaveRenameWindow_TextEditConfigurationName {
            get {
                return ResourceManager.GetString("TTB_SaveRenameWindow_TextEditConfigurationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Seleziona.
        /// </summary>
        public static string TTB_ScaffaliSceltaBrandWindow_ButtonApply {
            get {
                return ResourceManager.GetString("TTB_ScaffaliSceltaBrandWindow_ButtonApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Brand.
        /// </summary>
        public static string TTB_ScaffaliSceltaBrandWindow_ComboboxBrand {
            get {
                return ResourceManager.GetString("TTB_ScaffaliSceltaBrandWindow_ComboboxBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Profondità.
        /// </summary>
        public static string TTB_ScaffaliSceltaBrandWindow_ComboboxProfondita {
            get {
                return ResourceManager.GetString("TTB_ScaffaliSceltaBrandWindow_ComboboxProfondita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Aggiungi mensola dopo.
        /// </summary>
        public static string TTB_ScaffaliView_ButtonAddShelfAfter {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ButtonAddShelfAfter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Aggiungi mensola prima.
        /// </summary>
        public static string TTB_ScaffaliView_ButtonAddShelfBefore {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ButtonAddShelfBefore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Annulla.
        /// </summary>
        public static string TTB_ScaffaliView_ButtonCancel {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Cancella mensola.
        /// </summary>
        public static string TTB_ScaffaliView_ButtonDeleteShelf {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ButtonDeleteShelf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Conferma.
        /// </summary>
        public static string TTB_ScaffaliView_ButtonOk {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ButtonOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Ruote.
        /// </summary>
        public static string TTB_ScaffaliView_CheckEditHasWheels {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_CheckEditHasWheels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Selezione numero scaffali.
        /// </summary>
        public static string TTB_ScaffaliView_ComboboxNumeroScaffali {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ComboboxNumeroScaffali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operazione in corso...
        /// </summary>
        public static string TTB_ScaffaliView_ProgressBarprogressBar {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_ProgressBarprogressBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Allineato.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonAllineato {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonAllineato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Da 1.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonAngolo1 {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonAngolo1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Da 2.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonAngolo2 {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonAngolo2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Antiorario.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonAntiorario {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonAntiorario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Bombato.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonBombato {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonBombato", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Liscio.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonLiscio {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonLiscio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Orario.
        /// </summary>
        public static string TTB_ScaffaliView_RadioButtonradioButtonOrario {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_RadioButtonradioButtonOrario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a   Brand.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditBrand {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Codice scaffale.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditCodiceScaffale {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditCodiceScaffale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a   Crociera.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditCrociera {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditCrociera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Fianco.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditFianco {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditFianco", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Giunzioni.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditGiunzioni {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditGiunzioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Mensole.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditMensole {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditMensole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Profondità.
        /// </summary>
        public static string TTB_ScaffaliView_TextEditProfondita {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TextEditProfondita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Numero elementi per scaffale.
        /// </summary>
        public static string TTB_ScaffaliView_TrackBarEditElementi {
            get {
                return ResourceManager.GetString("TTB_ScaffaliView_TrackBarEditElementi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Conferma.
        /// </summary>
        public static string TTB_SceltaOffertaTemplateWindow_ButtonAccept {
            get {
                return ResourceManager.GetString("TTB_SceltaOffertaTemplateWindow_ButtonAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Modelli a disposizione.
        /// </summary>
        public static string TTB_SceltaOffertaTemplateWindow_ComboboxOfferTemplates {
            get {
                return ResourceManager.GetString("TTB_SceltaOffertaTemplateWindow_ComboboxOfferTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona Profondità Sezione.
        /// </summary>
        public static string TTB_SectionViewWindow_ButtonPickDepth {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_ButtonPickDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Abilita Vista Sezione.
        /// </summary>
        public static string TTB_SectionViewWindow_CheckEditEnableView {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_CheckEditEnableView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aspetto Sezione.
        /// </summary>
        public static string TTB_SectionViewWindow_ComboboxSectionAspect {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_ComboboxSectionAspect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Profondità Sezione (massimo 10 metri).
        /// </summary>
        public static string TTB_SectionViewWindow_ComboboxSectionDepth {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_ComboboxSectionDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Simbolo Sezione.
        /// </summary>
        public static string TTB_SectionViewWindow_ComboboxSectionSymbol {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_ComboboxSectionSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Profondità.
        /// </summary>
        public static string TTB_SectionViewWindow_TextEditDepth {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_TextEditDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Nome Sezione.
        /// </summary>
        public static string TTB_SectionViewWindow_TextEditSectionName {
            get {
                return ResourceManager.GetString("TTB_SectionViewWindow_TextEditSectionName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Annulla.
        /// </summary>
        public static string TTB_SelectBrand_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_SelectBrand_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Conferma.
        /// </summary>
        public static string TTB_SelectBrand_ButtonbtnOk {
            get {
                return ResourceManager.GetString("TTB_SelectBrand_ButtonbtnOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Brand Disponibili.
        /// </summary>
        public static string TTB_SelectBrand_ComboboxListaBrandDisponibili {
            get {
                return ResourceManager.GetString("TTB_SelectBrand_ComboboxListaBrandDisponibili", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Annulla.
        /// </summary>
        public static string TTB_SelectRowEditBlock_ButtonbtnAnnulla {
            get {
                return ResourceManager.GetString("TTB_SelectRowEditBlock_ButtonbtnAnnulla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Conferma.
        /// </summary>
        public static string TTB_SelectRowEditBlock_ButtonbtnOk {
            get {
                return ResourceManager.GetString("TTB_SelectRowEditBlock_ButtonbtnOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Aggiungi Cliente.
        /// </summary>
        public static string TTB_SelezioneClienteView_ButtonbtnAggiungi {
            get {
                return ResourceManager.GetString("TTB_SelezioneClienteView_ButtonbtnAggiungi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzo di vendita.
        /// </summary>
        public static string TTB_SellPrice {
            get {
                return ResourceManager.GetString("TTB_SellPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dividi.
        /// </summary>
        public static string TTB_SeparazioneRigheView_ButtonSplit {
            get {
                return ResourceManager.GetString("TTB_SeparazioneRigheView_ButtonSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Parti.
        /// </summary>
        public static string TTB_SeparazioneRigheView_ComboboxParti {
            get {
                return ResourceManager.GetString("TTB_SeparazioneRigheView_ComboboxParti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Apri.
        /// </summary>
        public static string TTB_SezioniView_btnOpenSection {
            get {
                return ResourceManager.GetString("TTB_SezioniView_btnOpenSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Chiudi Nodi Zona.
        /// </summary>
        public static string TTB_SezioniView_CollapseZoneNodesButton {
            get {
                return ResourceManager.GetString("TTB_SezioniView_CollapseZoneNodesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Espandi Nodi Zona.
        /// </summary>
        public static string TTB_SezioniView_ExandZoneNodesButton {
            get {
                return ResourceManager.GetString("TTB_SezioniView_ExandZoneNodesButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione breve.
        /// </summary>
        public static string TTB_ShortDescription {
            get {
                return ResourceManager.GetString("TTB_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra Testo Conclusivo.
        /// </summary>
        public static string TTB_ShowEndingText {
            get {
                return ResourceManager.GetString("TTB_ShowEndingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Aggiungi.
        /// </summary>
        public static string TTB_SicurezzaAddUserWindow_ButtonbtnAggiungi {
            get {
                return ResourceManager.GetString("TTB_SicurezzaAddUserWindow_ButtonbtnAggiungi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi.
        /// </summary>
        public static string TTB_SicurezzaView_AddUserButton {
            get {
                return ResourceManager.GetString("TTB_SicurezzaView_AddUserButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rimuovi.
        /// </summary>
        public static string TTB_SicurezzaView_RemoveUserButton {
            get {
                return ResourceManager.GetString("TTB_SicurezzaView_RemoveUserButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Caratteristiche Tecniche.
        /// </summary>
        public static string TTB_TechnicalFeatures {
            get {
                return ResourceManager.GetString("TTB_TechnicalFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale Tecnico.
        /// </summary>
        public static string TTB_TechnicalTotal {
            get {
                return ResourceManager.GetString("TTB_TechnicalTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Termini di Vendita.
        /// </summary>
        public static string TTB_TermsOfSale {
            get {
                return ResourceManager.GetString("TTB_TermsOfSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore sfondo titoli.
        /// </summary>
        public static string TTB_TitlesBackGroundColor {
            get {
                return ResourceManager.GetString("TTB_TitlesBackGroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale.
        /// </summary>
        public static string TTB_Total {
            get {
                return ResourceManager.GetString("TTB_Total", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totale Ivato.
        /// </summary>
        public static string TTB_TotalWithVAT {
            get {
                return ResourceManager.GetString("TTB_TotalWithVAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maggiorazioni/Sconti uniti.
        /// </summary>
        public static string TTB_United_Discounts {
            get {
                return ResourceManager.GetString("TTB_United_Discounts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prezzi unitari e totali.
        /// </summary>
        public static string TTB_UnitTotalPrices {
            get {
                return ResourceManager.GetString("TTB_UnitTotalPrices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Scarica software.
        /// </summary>
        public static string TTB_VersioniDisponibili_View_DownloadAllbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibili_View_DownloadAllbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Tutti.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_AllUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_AllUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  BackOffice.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_BackOfficeUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_BackOfficeUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Brand.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_BrandUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_BrandUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Toolbox.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_CadUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_CadUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elenco Download.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_DownloadAllSW {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_DownloadAllSW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Chiudi.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_Exitbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_Exitbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  File.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_FileUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_FileUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elenco Installazioni.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_InstallAllBrand {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_InstallAllBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Installa.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_InstallAllbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_InstallAllbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Installa Versioni.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_InstallAllSW {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_InstallAllSW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  iQuote.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_iQuoteUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_iQuoteUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Logout.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_Logoutbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_Logoutbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Aggiorna.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_Refreshbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_Refreshbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Revit.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_RevitUpdatesbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_RevitUpdatesbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Seleziona Tutti.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_SelectAllbtn {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_SelectAllbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Update iQuote.
        /// </summary>
        public static string TTB_VersioniDisponibiliView_UpdateManagement {
            get {
                return ResourceManager.GetString("TTB_VersioniDisponibiliView_UpdateManagement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Versioni.
        /// </summary>
        public static string TTB_Versions {
            get {
                return ResourceManager.GetString("TTB_Versions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a   Conferma.
        /// </summary>
        public static string TTB_winPos_biAccept {
            get {
                return ResourceManager.GetString("TTB_winPos_biAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Annulla.
        /// </summary>
        public static string TTB_winPos_biCancel {
            get {
                return ResourceManager.GetString("TTB_winPos_biCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Prefisso.
        /// </summary>
        public static string TTB_winPos_TextEdittPosPrefisso {
            get {
                return ResourceManager.GetString("TTB_winPos_TextEdittPosPrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Suffisso.
        /// </summary>
        public static string TTB_winPos_TextEdittPosSuffisso {
            get {
                return ResourceManager.GetString("TTB_winPos_TextEdittPosSuffisso", resourceCulture);
            }
        }
    }
}
