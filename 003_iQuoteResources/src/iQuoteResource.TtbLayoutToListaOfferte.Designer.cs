namespace iQuoteResources {
    public partial class iQuoteResource {
        
        public static string TTB_LayoutView_TextEditAltezzaCentro {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaCentro", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaPuntoMiraViste {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaPuntoMiraViste", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltezzaSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltezzaSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAltPuntMiraFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAltPuntMiraFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngEsterno {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngEsterno", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngoloAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngoloAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngoloBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngoloBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngoloDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngoloDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngoloSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngoloSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditAngoloSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditAngoloSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMaxSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMaxSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditConoMinSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditConoMinSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaAlto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaAlto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaBasso {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaBasso", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaCentro {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaCentro", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaDestra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaDestra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaFaretto {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaFaretto", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaLampadina {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaLampadina", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaLuci {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaLuci", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaSinistra {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaSinistra", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditIntensitaSpigoli {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditIntensitaSpigoli", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditLampadinaAltezza {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditLampadinaAltezza", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditLentemm {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditLentemm", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditMargineSquadratura {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditMargineSquadratura", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditMargineX {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditMargineX", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditMargineY {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditMargineY", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditOmniDiameter {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditOmniDiameter", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditQuotaSolaio {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditQuotaSolaio", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditRotation {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditRotation", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditShowOnly3DLayers {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditShowOnly3DLayers", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditSpaziatura {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditSpaziatura", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditWallGap {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditWallGap", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditXSquadratura {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditXSquadratura", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_TextEditYSquadratura {
            get {
                return ResourceManager.GetString("TTB_LayoutView_TextEditYSquadratura", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ToggleButtontoggleCamera {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ToggleButtontoggleCamera", resourceCulture);
            }
        }
        
        public static string TTB_LayoutView_ToggleButtontoggleLights {
            get {
                return ResourceManager.GetString("TTB_LayoutView_ToggleButtontoggleLights", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnAddModel {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnAddModel", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnDeleteModel {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnDeleteModel", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnDuplicateModel {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnDuplicateModel", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnEditModel {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnEditModel", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnExportInCad {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnExportInCad", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_btnExportSynthInCad {
            get {
                return ResourceManager.GetString("TTB_LegendaView_btnExportSynthInCad", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_ButtonRefreshLegendaSintetica {
            get {
                return ResourceManager.GetString("TTB_LegendaView_ButtonRefreshLegendaSintetica", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_ButtonRicaricaGriglia {
            get {
                return ResourceManager.GetString("TTB_LegendaView_ButtonRicaricaGriglia", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_ButtonStampaDistinta {
            get {
                return ResourceManager.GetString("TTB_LegendaView_ButtonStampaDistinta", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_ButtonStampaDistintaSintetica {
            get {
                return ResourceManager.GetString("TTB_LegendaView_ButtonStampaDistintaSintetica", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkAccessori {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkAccessori", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkAlternativi {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkAlternativi", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkColoraZone {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkColoraZone", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkEsistente {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkEsistente", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkFiltraSeSenzaAllacci {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkFiltraSeSenzaAllacci", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkNormali {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkNormali", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkNote {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkNote", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkOpzionali {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkOpzionali", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkRaggruppaAllacci {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkRaggruppaAllacci", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkRaggruppaPerZona {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkRaggruppaPerZona", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkLegendaSinteticaIncludiZona {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkLegendaSinteticaIncludiZona", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_CheckEditchkSpeciali {
            get {
                return ResourceManager.GetString("TTB_LegendaView_CheckEditchkSpeciali", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_RadArticoliAllacci {
            get {
                return ResourceManager.GetString("TTB_LegendaView_RadArticoliAllacci", resourceCulture);
            }
        }
        
        public static string TTB_LegendaView_TextEditDescription {
            get {
                return ResourceManager.GetString("TTB_LegendaView_TextEditDescription", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonDeleteAccessorio {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonDeleteAccessorio", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonDeleteAllaciamento {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonDeleteAllaciamento", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonEditFileDwg {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonEditFileDwg", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonEditFilePdf {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonEditFilePdf", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonEditFileRfa {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonEditFileRfa", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonEditFileTechnics {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonEditFileTechnics", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonNewAccessorio {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonNewAccessorio", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonNewAllacciamento {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonNewAllacciamento", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ButtonOpenAccessorio {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ButtonOpenAccessorio", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_CheckEditSpeciale {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_CheckEditSpeciale", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ComboboxTipoRigaOfferta {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ComboboxTipoRigaOfferta", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ImageEditCurrentFilephotoAccessorio {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ImageEditCurrentFilephotoAccessorio", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ImageEditExCurrentFilephoto {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ImageEditExCurrentFilephoto", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_ImageLinkFileTechnics {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_ImageLinkFileTechnics", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_LookUpEditFornitore {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_LookUpEditFornitore", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_SavePropertiesClick {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_SavePropertiesClick", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditAltezza {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditAltezza", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditAltezzaImballo {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditAltezzaImballo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditAnnotazioni {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditAnnotazioni", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditCodice {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditCodice", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditCodiceRichiestaSpeciale {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditCodiceRichiestaSpeciale", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditCodPnc {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditCodPnc", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditDescrizioneBreve {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditDescrizioneBreve", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditDescrizioneCompleta {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditDescrizioneCompleta", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditKwElettrico {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditKwElettrico", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditKwGas {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditKwGas", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditKwRefrigerante {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditKwRefrigerante", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditKwVapore {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditKwVapore", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditLarghezza {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditLarghezza", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditLarghezzaImballo {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditLarghezzaImballo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditModello {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditModello", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditPeso {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditPeso", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditPesoImballo {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditPesoImballo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditPosizionePrefisso {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditPosizionePrefisso", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditPosizioneSuffisso {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditPosizioneSuffisso", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditPosizioneValore {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditPosizioneValore", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditProfondita {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditProfondita", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaDettagliView_TextEditProfonditaImballo {
            get {
                return ResourceManager.GetString("TTB_LibreriaDettagliView_TextEditProfonditaImballo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonAddLibreriaArticolo {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonAddLibreriaArticolo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonAddLibreriaListino {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonAddLibreriaListino", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonAddLibreriaRamo {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonAddLibreriaRamo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonDeleteLibreriaListino {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonDeleteLibreriaListino", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonDeleteLibreriaRamo {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonDeleteLibreriaRamo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonDeleteLireriaArticolo {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonDeleteLireriaArticolo", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ButtonEditRamoDescrizione {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ButtonEditRamoDescrizione", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_ImageEditWithPathLogoBrand {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_ImageEditWithPathLogoBrand", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaRwView_TextEditBrandName {
            get {
                return ResourceManager.GetString("TTB_LibreriaRwView_TextEditBrandName", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_BackButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_BackButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_ButtonSearch {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_ButtonSearch", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_ComboboxListini {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_ComboboxListini", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_DeleteSearch {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_DeleteSearch", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_ExploreViewButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_ExploreViewButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_HomeButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_HomeButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_InsertAsAccessoryButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_InsertAsAccessoryButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_InsertButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_InsertButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_LookUpEditSectionLookup {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_LookUpEditSectionLookup", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_MultiBrandSearch {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_MultiBrandSearch", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_RefreshLibraryButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_RefreshLibraryButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_SearchAmongDescription {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_SearchAmongDescription", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_TreeViewButton {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_TreeViewButton", resourceCulture);
            }
        }
        
        public static string TTB_LibreriaView_UseTag {
            get {
                return ResourceManager.GetString("TTB_LibreriaView_UseTag", resourceCulture);
            }
        }
        
        public static string TTB_LicenseRequestView_RadioButtonDemoRBtn {
            get {
                return ResourceManager.GetString("TTB_LicenseRequestView_RadioButtonDemoRBtn", resourceCulture);
            }
        }
        
        public static string TTB_LicenseRequestView_RadioButtonTemporaryCodeRBtn {
            get {
                return ResourceManager.GetString("TTB_LicenseRequestView_RadioButtonTemporaryCodeRBtn", resourceCulture);
            }
        }
        
        public static string TTB_LicenseRequestView_TextEditSerialNumber {
            get {
                return ResourceManager.GetString("TTB_LicenseRequestView_TextEditSerialNumber", resourceCulture);
            }
        }
        
        public static string TTB_LicenseRequestWindow_ButtonAcceptBtn {
            get {
                return ResourceManager.GetString("TTB_LicenseRequestWindow_ButtonAcceptBtn", resourceCulture);
            }
        }
        
        public static string TTB_LicenseRequestWindow_ButtonCancelBtn {
            get {
                return ResourceManager.GetString("TTB_LicenseRequestWindow_ButtonCancelBtn", resourceCulture);
            }
        }
        
        public static string TTB_LinesColor {
            get {
                return ResourceManager.GetString("TTB_LinesColor", resourceCulture);
            }
        }
        
        public static string TTB_ListaLibrerie_ButtonExportBrand {
            get {
                return ResourceManager.GetString("TTB_ListaLibrerie_ButtonExportBrand", resourceCulture);
            }
        }
        
        public static string TTB_ListaLibrerie_ButtonImportBrand {
            get {
                return ResourceManager.GetString("TTB_ListaLibrerie_ButtonImportBrand", resourceCulture);
            }
        }
        
        public static string TTB_ListaLibrerie_ButtonImportBrandFromZip {
            get {
                return ResourceManager.GetString("TTB_ListaLibrerie_ButtonImportBrandFromZip", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferte_ComboboxArrotondamento {
            get {
                return ResourceManager.GetString("TTB_ListaOfferte_ComboboxArrotondamento", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_BestFitButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_BestFitButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_DeleteLayoutButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_DeleteLayoutButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_ExportButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_ExportButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_SaveLayoutButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_SaveLayoutButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_SaveLayoutWithNameButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_SaveLayoutWithNameButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_ShowAllColumnsButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_ShowAllColumnsButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteExportGridView_ShowColumnChooserButton {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteExportGridView_ShowColumnChooserButton", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteView_ApplicaTemplateAnagrafica {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteView_ApplicaTemplateAnagrafica", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteView_ApriSelezioneClienti {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteView_ApriSelezioneClienti", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteView_btnAggiornaFile {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteView_btnAggiornaFile", resourceCulture);
            }
        }
        
        public static string TTB_ListaOfferteView_btnDeleteAttachment {
            get {
                return ResourceManager.GetString("TTB_ListaOfferteView_btnDeleteAttachment", resourceCulture);
            }
        }
    }
}
