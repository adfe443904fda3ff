namespace iQuoteResources {
    public partial class iQuoteResource {

        /// <summary>
        ///   Cerca una stringa localizzata simile a Conovento Minimo più basso.
        /// </summary>
        public static string TTH_LayoutView_TextEditConoMinFaretto {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditConoMinFaretto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Conovento Minimo sinistro.
        /// </summary>
        public static string TTH_LayoutView_TextEditConoMinSinistra {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditConoMinSinistra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Conovento Minimo più basso dei Spigoli.
        /// </summary>
        public static string TTH_LayoutView_TextEditConoMinSpigoli {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditConoMinSpigoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità alto.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaAlto {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaAlto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità basso.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaBasso {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaBasso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità centro.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaCentro {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaCentro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità destra.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaDestra {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaDestra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità Faretto.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaFaretto {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaFaretto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità Lampadina.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaLampadina {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaLampadina", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità Luci.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaLuci {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaLuci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità sinistra.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaSinistra {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaSinistra", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intensità Spigoli.
        /// </summary>
        public static string TTH_LayoutView_TextEditIntensitaSpigoli {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditIntensitaSpigoli", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lampadina Altezza.
        /// </summary>
        public static string TTH_LayoutView_TextEditLampadinaAltezza {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditLampadinaAltezza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lente mm sotto la griglia.
        /// </summary>
        public static string TTH_LayoutView_TextEditLentemm {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditLentemm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Margine Squadratura.
        /// </summary>
        public static string TTH_LayoutView_TextEditMargineSquadratura {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditMargineSquadratura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Margine X.
        /// </summary>
        public static string TTH_LayoutView_TextEditMargineX {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditMargineX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Margine Y.
        /// </summary>
        public static string TTH_LayoutView_TextEditMargineY {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditMargineY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Omni diametro mm.
        /// </summary>
        public static string TTH_LayoutView_TextEditOmniDiameter {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditOmniDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Quota Solaio.
        /// </summary>
        public static string TTH_LayoutView_TextEditQuotaSolaio {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditQuotaSolaio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rotazione.
        /// </summary>
        public static string TTH_LayoutView_TextEditRotation {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra solo livelli da 0 a 3.
        /// </summary>
        public static string TTH_LayoutView_TextEditShowOnly3DLayers {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditShowOnly3DLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spaziatura mm.
        /// </summary>
        public static string TTH_LayoutView_TextEditSpaziatura {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditSpaziatura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Rapporto di gap dalla parete.
        /// </summary>
        public static string TTH_LayoutView_TextEditWallGap {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditWallGap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a X Squadratura.
        /// </summary>
        public static string TTH_LayoutView_TextEditXSquadratura {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditXSquadratura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Y Squadratura.
        /// </summary>
        public static string TTH_LayoutView_TextEditYSquadratura {
            get {
                return ResourceManager.GetString("TTH_LayoutView_TextEditYSquadratura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Toggle camera.
        /// </summary>
        public static string TTH_LayoutView_ToggleButtontoggleCamera {
            get {
                return ResourceManager.GetString("TTH_LayoutView_ToggleButtontoggleCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Toggle luci.
        /// </summary>
        public static string TTH_LayoutView_ToggleButtontoggleLights {
            get {
                return ResourceManager.GetString("TTH_LayoutView_ToggleButtontoggleLights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi modello.
        /// </summary>
        public static string TTH_LegendaView_btnAddModel {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnAddModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina modello.
        /// </summary>
        public static string TTH_LegendaView_btnDeleteModel {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnDeleteModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Duplica modello.
        /// </summary>
        public static string TTH_LegendaView_btnDuplicateModel {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnDuplicateModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita modello.
        /// </summary>
        public static string TTH_LegendaView_btnEditModel {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnEditModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta in CAD.
        /// </summary>
        public static string TTH_LegendaView_btnExportInCad {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnExportInCad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta in CAD Sintesi.
        /// </summary>
        public static string TTH_LegendaView_btnExportSynthInCad {
            get {
                return ResourceManager.GetString("TTH_LegendaView_btnExportSynthInCad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricarica.
        /// </summary>
        public static string TTH_LegendaView_ButtonRefreshLegendaSintetica {
            get {
                return ResourceManager.GetString("TTH_LegendaView_ButtonRefreshLegendaSintetica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricarica griglia.
        /// </summary>
        public static string TTH_LegendaView_ButtonRicaricaGriglia {
            get {
                return ResourceManager.GetString("TTH_LegendaView_ButtonRicaricaGriglia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa distinta.
        /// </summary>
        public static string TTH_LegendaView_ButtonStampaDistinta {
            get {
                return ResourceManager.GetString("TTH_LegendaView_ButtonStampaDistinta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa distinta sintetica.
        /// </summary>
        public static string TTH_LegendaView_ButtonStampaDistintaSintetica {
            get {
                return ResourceManager.GetString("TTH_LegendaView_ButtonStampaDistintaSintetica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Accessori.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkAccessori {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkAccessori", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Alternativi.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkAlternativi {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkAlternativi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colora zone.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkColoraZone {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkColoraZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esistente.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkEsistente {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkEsistente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtra se senza allacci.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkFiltraSeSenzaAllacci {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkFiltraSeSenzaAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Normali.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkNormali {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkNormali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkNote {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzionali.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkOpzionali {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkOpzionali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Raggruppa allacci.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkRaggruppaAllacci {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkRaggruppaAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Raggruppa per zona.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkRaggruppaPerZona {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkRaggruppaPerZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Includi colonna zona.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkLegendaSinteticaIncludiZona {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkLegendaSinteticaIncludiZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Speciali.
        /// </summary>
        public static string TTH_LegendaView_CheckEditchkSpeciali {
            get {
                return ResourceManager.GetString("TTH_LegendaView_CheckEditchkSpeciali", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Articoli.
        /// </summary>
        public static string TTH_LegendaView_RadArticoliAllacci {
            get {
                return ResourceManager.GetString("TTH_LegendaView_RadArticoliAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string TTH_LegendaView_TextEditDescription {
            get {
                return ResourceManager.GetString("TTH_LegendaView_TextEditDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella accessorio.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonDeleteAccessorio {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonDeleteAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina allaccimento.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonDeleteAllaciamento {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonDeleteAllaciamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonDeleteCustomDescBreve {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonDeleteCustomDescBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonDeleteCustomDescCompleta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonDeleteCustomDescCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita DWG.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonEditFileDwg {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonEditFileDwg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita PDF.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonEditFilePdf {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonEditFilePdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita File RFA.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonEditFileRfa {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonEditFileRfa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita File Technics.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonEditFileTechnics {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonEditFileTechnics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Carica.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonLoadCustomDescBreve {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonLoadCustomDescBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Carica.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonLoadCustomDescCompleta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonLoadCustomDescCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo accessorio.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonNewAccessorio {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonNewAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo Allacciamento.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonNewAllacciamento {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonNewAllacciamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri accessorio.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonOpenAccessorio {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonOpenAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripristina.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonRestoreCustomDescBreve {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonRestoreCustomDescBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripristina.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonRestoreCustomDescCompleta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonRestoreCustomDescCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonSaveCustomDescBreve {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonSaveCustomDescBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ButtonSaveCustomDescCompleta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ButtonSaveCustomDescCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Speciale.
        /// </summary>
        public static string TTH_LibreriaDettagliView_CheckEditSpeciale {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_CheckEditSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona un valore di Tag:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ComboboxTipoRigaOfferta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ComboboxTipoRigaOfferta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Foto Accessorio:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ImageEditCurrentFilephotoAccessorio {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ImageEditCurrentFilephotoAccessorio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Foto Articolo:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ImageEditExCurrentFilephoto {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ImageEditExCurrentFilephoto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata.
        /// </summary>
        public static string TTH_LibreriaDettagliView_ImageLinkFileTechnics {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_ImageLinkFileTechnics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona un valore dalla lista.
        /// </summary>
        public static string TTH_LibreriaDettagliView_LookUpEditFornitore {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_LookUpEditFornitore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva.
        /// </summary>
        public static string TTH_LibreriaDettagliView_SavePropertiesClick {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_SavePropertiesClick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Altezza(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditAltezza {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditAltezza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Altezza imballo(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditAltezzaImballo {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditAltezzaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annotazioni:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditCodice {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice Prezzo speciale:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditCodiceRichiestaSpeciale {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditCodiceRichiestaSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice PNC:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditCodPnc {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditCodPnc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione Breve:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditDescrizioneBreve {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditDescrizioneBreve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione Completa:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditDescrizioneCompleta {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditDescrizioneCompleta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a KW Elettrico:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditKwElettrico {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditKwElettrico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a KW Gas:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditKwGas {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditKwGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a KW Refrigerante:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditKwRefrigerante {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditKwRefrigerante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a KW vapore:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditKwVapore {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditKwVapore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larghezza(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditLarghezza {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditLarghezza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larghezza imballo(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditLarghezzaImballo {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditLarghezzaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modello:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditModello {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditModello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso(Kg):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditPeso {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditPeso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso imballo(Kg):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditPesoImballo {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditPesoImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione Prefisso:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditPosizionePrefisso {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditPosizionePrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione Suffisso:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditPosizioneSuffisso {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditPosizioneSuffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Posizione Valore:.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditPosizioneValore {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditPosizioneValore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Profondità(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditProfondita {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditProfondita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Profondità imballo(mm):.
        /// </summary>
        public static string TTH_LibreriaDettagliView_TextEditProfonditaImballo {
            get {
                return ResourceManager.GetString("TTH_LibreriaDettagliView_TextEditProfonditaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi articolo dalla libreria locale.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonAddLibreriaArticolo {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonAddLibreriaArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi listino dalla libreria locale.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonAddLibreriaListino {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonAddLibreriaListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi ramo dalla libreria locale.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonAddLibreriaRamo {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonAddLibreriaRamo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella Listino.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonDeleteLibreriaListino {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonDeleteLibreriaListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella Ramo.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonDeleteLibreriaRamo {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonDeleteLibreriaRamo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella Articolo.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonDeleteLireriaArticolo {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonDeleteLireriaArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita Descrizione.
        /// </summary>
        public static string TTH_LibreriaRwView_ButtonEditRamoDescrizione {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ButtonEditRamoDescrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita logo brand.
        /// </summary>
        public static string TTH_LibreriaRwView_ImageEditWithPathLogoBrand {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_ImageEditWithPathLogoBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Brand:.
        /// </summary>
        public static string TTH_LibreriaRwView_TextEditBrandName {
            get {
                return ResourceManager.GetString("TTH_LibreriaRwView_TextEditBrandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indietro.
        /// </summary>
        public static string TTH_LibreriaView_BackButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_BackButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cerca.
        /// </summary>
        public static string TTH_LibreriaView_ButtonSearch {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_ButtonSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il listino.
        /// </summary>
        public static string TTH_LibreriaView_ComboboxListini {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_ComboboxListini", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Clear.
        /// </summary>
        public static string TTH_LibreriaView_DeleteSearch {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_DeleteSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esplora.
        /// </summary>
        public static string TTH_LibreriaView_ExploreViewButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_ExploreViewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Home.
        /// </summary>
        public static string TTH_LibreriaView_HomeButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_HomeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi come accessorio.
        /// </summary>
        public static string TTH_LibreriaView_InsertAsAccessoryButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_InsertAsAccessoryButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi.
        /// </summary>
        public static string TTH_LibreriaView_InsertButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_InsertButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sezioni:.
        /// </summary>
        public static string TTH_LibreriaView_LookUpEditSectionLookup {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_LookUpEditSectionLookup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricerca su Libreria Brand:.
        /// </summary>
        public static string TTH_LibreriaView_MultiBrandSearch {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_MultiBrandSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiorna Libreria.
        /// </summary>
        public static string TTH_LibreriaView_RefreshLibraryButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_RefreshLibraryButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci qui ciò che vuoi cercare nella{0} descrizione (Max 5 Brand) .
        /// </summary>
        public static string TTH_LibreriaView_SearchAmongDescription {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_SearchAmongDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Albero.
        /// </summary>
        public static string TTH_LibreriaView_TreeViewButton {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_TreeViewButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Usa Tags:.
        /// </summary>
        public static string TTH_LibreriaView_UseTag {
            get {
                return ResourceManager.GetString("TTH_LibreriaView_UseTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Demo.
        /// </summary>
        public static string TTH_LicenseRequestView_RadioButtonDemoRBtn {
            get {
                return ResourceManager.GetString("TTH_LicenseRequestView_RadioButtonDemoRBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice temporaneo.
        /// </summary>
        public static string TTH_LicenseRequestView_RadioButtonTemporaryCodeRBtn {
            get {
                return ResourceManager.GetString("TTH_LicenseRequestView_RadioButtonTemporaryCodeRBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il seriale da disattivare.
        /// </summary>
        public static string TTH_LicenseRequestView_TextEditSerialNumber {
            get {
                return ResourceManager.GetString("TTH_LicenseRequestView_TextEditSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Accetta.
        /// </summary>
        public static string TTH_LicenseRequestWindow_ButtonAcceptBtn {
            get {
                return ResourceManager.GetString("TTH_LicenseRequestWindow_ButtonAcceptBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla.
        /// </summary>
        public static string TTH_LicenseRequestWindow_ButtonCancelBtn {
            get {
                return ResourceManager.GetString("TTH_LicenseRequestWindow_ButtonCancelBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore.
        /// </summary>
        public static string TTH_LinesColor {
            get {
                return ResourceManager.GetString("TTH_LinesColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta brand.
        /// </summary>
        public static string TTH_ListaLibrerie_ButtonExportBrand {
            get {
                return ResourceManager.GetString("TTH_ListaLibrerie_ButtonExportBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa brand.
        /// </summary>
        public static string TTH_ListaLibrerie_ButtonImportBrand {
            get {
                return ResourceManager.GetString("TTH_ListaLibrerie_ButtonImportBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa brand ZIP.
        /// </summary>
        public static string TTH_ListaLibrerie_ButtonImportBrandFromZip {
            get {
                return ResourceManager.GetString("TTH_ListaLibrerie_ButtonImportBrandFromZip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il tipo di arrotondamento.
        /// </summary>
        public static string TTH_ListaOfferte_ComboboxArrotondamento {
            get {
                return ResourceManager.GetString("TTH_ListaOfferte_ComboboxArrotondamento", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Best Fit.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_BestFitButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_BestFitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella layout.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_DeleteLayoutButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_DeleteLayoutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_ExportButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_ExportButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva layout.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_SaveLayoutButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_SaveLayoutButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Salva layout con nome.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_SaveLayoutWithNameButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_SaveLayoutWithNameButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra tutte le colonne.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_ShowAllColumnsButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_ShowAllColumnsButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra scelta colonne.
        /// </summary>
        public static string TTH_ListaOfferteExportGridView_ShowColumnChooserButton {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteExportGridView_ShowColumnChooserButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Applica template.
        /// </summary>
        public static string TTH_ListaOfferteView_ApplicaTemplateAnagrafica {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ApplicaTemplateAnagrafica", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona.
        /// </summary>
        public static string TTH_ListaOfferteView_ApriSelezioneClienti {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ApriSelezioneClienti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a 2- Aggiorna riferimento file.
        /// </summary>
        public static string TTH_ListaOfferteView_btnAggiornaFile {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnAggiornaFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina allegato.
        /// </summary>
        public static string TTH_ListaOfferteView_btnDeleteAttachment {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnDeleteAttachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edita zona.
        /// </summary>
        public static string TTH_ListaOfferteView_btnEditZone {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnEditZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a 1- Apri allegato.
        /// </summary>
        public static string TTH_ListaOfferteView_btnOpenAttachment {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnOpenAttachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri cartella riferimento file.
        /// </summary>
        public static string TTH_ListaOfferteView_btnOpenFolder {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnOpenFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anteprima DWG.
        /// </summary>
        public static string TTH_ListaOfferteView_btnPreviewDWG {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_btnPreviewDWG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtra.
        /// </summary>
        public static string TTH_ListaOfferteView_ButtonAdvancedFilter {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ButtonAdvancedFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cancella filtri.
        /// </summary>
        public static string TTH_ListaOfferteView_ButtonAdvancedFilterClear {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ButtonAdvancedFilterClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Carica testo.
        /// </summary>
        public static string TTH_ListaOfferteView_CaricaTestoApertura {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_CaricaTestoApertura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Carica testo.
        /// </summary>
        public static string TTH_ListaOfferteView_CaricaTestoChiusura {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_CaricaTestoChiusura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Iserisci il tipo di fonte di alimentazione.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxAlimentazione {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxAlimentazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezione unità di misura impostate nelle configurazioni utente.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxConfigurazioniUnitaMisura {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxConfigurazioniUnitaMisura", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci il tipo di consegna.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxConsegna {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxConsegna", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il consulente di riferimento.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxConsulente {
            get {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxConsulente", resourceCulture);
            }
        }
    }
}
