namespace iQuoteResources {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    public partial class iQuoteResource {
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ult.Prezzo.
        /// </summary>
        public static string WIN_FieldCaption_ImportoUnitario {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_ImportoUnitario", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Ele. Primario.
        /// </summary>
        public static string WIN_FieldCaption_KwElettrico {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_KwElettrico", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Gas.
        /// </summary>
        public static string WIN_FieldCaption_KwGas {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_KwGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Acqua.
        /// </summary>
        public static string WIN_FieldCaption_KwRefrigerante {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_KwRefrigerante", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Vapore.
        /// </summary>
        public static string WIN_FieldCaption_KwVapore {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_KwVapore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larghezza.
        /// </summary>
        public static string WIN_FieldCaption_Larghezza {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Larghezza", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larg.Imballo.
        /// </summary>
        public static string WIN_FieldCaption_LarghezzaImballo {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_LarghezzaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data sostituzione.
        /// </summary>
        public static string WIN_FieldCaption_Maggiorazione1 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Maggiorazione1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Note sostituzione.
        /// </summary>
        public static string WIN_FieldCaption_Maggiorazione2 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Maggiorazione2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sostituisce il prodotto.
        /// </summary>
        public static string WIN_FieldCaption_Maggiorazione3 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Maggiorazione3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a %Offerta.
        /// </summary>
        public static string WIN_FieldCaption_MaggiorazioneArticoloSpeciale {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_MaggiorazioneArticoloSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Descrizione.
        /// </summary>
        public static string WIN_FieldCaption_Modello {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Modello", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Aliquota %IVA.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_AliquotaIva {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.AliquotaIva", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Annotazioni.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Annotazioni {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Annotazioni", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Codice {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Codice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Progetto legato al CRM.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_CrmId {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.CrmId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Descrizione {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Descrizione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importo.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Importo {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Importo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Costo.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_ImportoCosto {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.ImportoCosto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Listino.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_ImportoListino {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.ImportoListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Maggiorazione.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Maggiorazione {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Maggiorazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Titolo.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Oggetto {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Oggetto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto cassa.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_ScontoCassa {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.ScontoCassa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto Vendita 1.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Scontovendita1 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Scontovendita1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto vendita 2.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Scontovendita2 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Scontovendita2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto Vendita 3.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Scontovendita3 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Scontovendita3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stato.
        /// </summary>
        public static string WIN_FieldCaption_OffertaTestata_Status {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_OffertaTestata.Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso (m³).
        /// </summary>
        public static string WIN_FieldCaption_Peso {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Peso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Peso Imballo.
        /// </summary>
        public static string WIN_FieldCaption_PesoImballo {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_PesoImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pos. prefisso.
        /// </summary>
        public static string WIN_FieldCaption_PosizionePrefisso {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_PosizionePrefisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pos. suffisso.
        /// </summary>
        public static string WIN_FieldCaption_PosizioneSuffisso {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_PosizioneSuffisso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pos. valore.
        /// </summary>
        public static string WIN_FieldCaption_PosizioneValore {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_PosizioneValore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Profondità.
        /// </summary>
        public static string WIN_FieldCaption_Profondita {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Profondita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prof.Imballo.
        /// </summary>
        public static string WIN_FieldCaption_ProfonditaImballo {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_ProfonditaImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fornitore.
        /// </summary>
        public static string WIN_FieldCaption_RifFornitore_Ragionesociale {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_RifFornitore_Ragionesociale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 1.
        /// </summary>
        public static string WIN_FieldCaption_Sconto1 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Sconto1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 2.
        /// </summary>
        public static string WIN_FieldCaption_Sconto2 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Sconto2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sconto 3.
        /// </summary>
        public static string WIN_FieldCaption_Sconto3 {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Sconto3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Volume.
        /// </summary>
        public static string WIN_FieldCaption_Volume {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_Volume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Volume Imballo.
        /// </summary>
        public static string WIN_FieldCaption_VolumeImballo {
            get {
                return ResourceManager.GetString("WIN_FieldCaption_VolumeImballo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File.
        /// </summary>
        public static string WIN_File {
            get {
                return ResourceManager.GetString("WIN_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File creato in da operatore: .
        /// </summary>
        public static string WIN_File_Creato_Percorso {
            get {
                return ResourceManager.GetString("WIN_File_Creato_Percorso", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} è già in uso da un altro processo.
        /// </summary>
        public static string WIN_FileAlreadyUsedByAnotherProcess {
            get {
                return ResourceManager.GetString("WIN_FileAlreadyUsedByAnotherProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File creato.
        /// </summary>
        public static string WIN_FileCreated {
            get {
                return ResourceManager.GetString("WIN_FileCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File Dwg.
        /// </summary>
        public static string WIN_Filedwg {
            get {
                return ResourceManager.GetString("WIN_Filedwg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dwg.
        /// </summary>
        public static string WIN_FiledwgAbbr {
            get {
                return ResourceManager.GetString("WIN_FiledwgAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File {0} già in uso. Chiudere l&apos;applicazione che lo utilizza e riprovare..
        /// </summary>
        public static string WIN_FileInUse {
            get {
                return ResourceManager.GetString("WIN_FileInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impossibile accoprire il percorso.
        ///Il percorso selezionato è troppo lungo (nome file da archivio + antenati = 239 caratteri inclusi gli spazi).
        ///Provare a spostare/copiare l&apos; archivio in un percorso più breve..
        /// </summary>
        public static string WIN_FileNameTooLong {
            get {
                return ResourceManager.GetString("WIN_FileNameTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file non contiene un listino valido..
        /// </summary>
        public static string WIN_FileNotContainsPricelist {
            get {
                return ResourceManager.GetString("WIN_FileNotContainsPricelist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Pdf.
        /// </summary>
        public static string WIN_FilePdf {
            get {
                return ResourceManager.GetString("WIN_FilePdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Phot.
        /// </summary>
        public static string WIN_FilephotoAbbr {
            get {
                return ResourceManager.GetString("WIN_FilephotoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File Revit.
        /// </summary>
        public static string WIN_FileRevit {
            get {
                return ResourceManager.GetString("WIN_FileRevit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File Rfa.
        /// </summary>
        public static string WIN_Filerfa {
            get {
                return ResourceManager.GetString("WIN_Filerfa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a RFA.
        /// </summary>
        public static string WIN_FileRfaAbbr {
            get {
                return ResourceManager.GetString("WIN_FileRfaAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File schede tecniche.
        /// </summary>
        public static string WIN_Filetechnics {
            get {
                return ResourceManager.GetString("WIN_Filetechnics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scheda tecnica.
        /// </summary>
        public static string WIN_FiletechnicsAbbr {
            get {
                return ResourceManager.GetString("WIN_FiletechnicsAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filiale.
        /// </summary>
        public static string WIN_Filiale {
            get {
                return ResourceManager.GetString("WIN_Filiale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tolleranza profondit&amp;#224;.
        /// </summary>
        public static string WIN_FilterDepthTolerance {
            get {
                return ResourceManager.GetString("WIN_FilterDepthTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Filtri.
        /// </summary>
        public static string WIN_FilterEditor {
            get {
                return ResourceManager.GetString("WIN_FilterEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tolleranza larghezza.
        /// </summary>
        public static string WIN_FilterWidthTolerance {
            get {
                return ResourceManager.GetString("WIN_FilterWidthTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Solo Articoli collegati.
        /// </summary>
        public static string WIN_FiltraSenzaAllacci {
            get {
                return ResourceManager.GetString("WIN_FiltraSenzaAllacci", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Brand:.
        /// </summary>
        public static string WIN_Filtro_brand {
            get {
                return ResourceManager.GetString("WIN_Filtro_brand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cartella.
        /// </summary>
        public static string WIN_Folder {
            get {
                return ResourceManager.GetString("WIN_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire il nome della cartella:.
        /// </summary>
        public static string WIN_FolderName {
            get {
                return ResourceManager.GetString("WIN_FolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire il nome della cartella..
        /// </summary>
        public static string WIN_FolderNameEmpty {
            get {
                return ResourceManager.GetString("WIN_FolderNameEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Font.
        /// </summary>
        public static string WIN_Font {
            get {
                return ResourceManager.GetString("WIN_Font", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Piè di pagina.
        /// </summary>
        public static string WIN_Footer {
            get {
                return ResourceManager.GetString("WIN_Footer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ho dimenticato la mia password.
        /// </summary>
        public static string WIN_ForgotPassword {
            get {
                return ResourceManager.GetString("WIN_ForgotPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Editor di formule.
        /// </summary>
        public static string WIN_FormulaEditor {
            get {
                return ResourceManager.GetString("WIN_FormulaEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Fornitore.
        /// </summary>
        public static string WIN_Fornitore {
            get {
                return ResourceManager.GetString("WIN_Fornitore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Precisione frazioni.
        /// </summary>
        public static string WIN_FractionPrecision {
            get {
                return ResourceManager.GetString("WIN_FractionPrecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Spazio libero.
        /// </summary>
        public static string WIN_FreeSpace {
            get {
                return ResourceManager.GetString("WIN_FreeSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Da File.
        /// </summary>
        public static string WIN_FromFile {
            get {
                return ResourceManager.GetString("WIN_FromFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Da Stampa Unificata.
        /// </summary>
        public static string WIN_FromTemplate {
            get {
                return ResourceManager.GetString("WIN_FromTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generale.
        /// </summary>
        public static string WIN_Generale {
            get {
                return ResourceManager.GetString("WIN_Generale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni generali.
        /// </summary>
        public static string WIN_GeneralSettings {
            get {
                return ResourceManager.GetString("WIN_GeneralSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ci sono articoli che non hanno schede tecniche.
        ///Vuoi generare le schede tecniche mancanti ?.
        /// </summary>
        public static string WIN_GeneraSchedeTecnicheMancanti {
            get {
                return ResourceManager.GetString("WIN_GeneraSchedeTecnicheMancanti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Generazione scheda tecnica.
        /// </summary>
        public static string WIN_GenerateDataSheet {
            get {
                return ResourceManager.GetString("WIN_GenerateDataSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anagrafiche.
        /// </summary>
        public static string WIN_Gestione_anagrafiche {
            get {
                return ResourceManager.GetString("WIN_Gestione_anagrafiche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerta.
        /// </summary>
        public static string WIN_Gestione_offerta {
            get {
                return ResourceManager.GetString("WIN_Gestione_offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Progetti.
        /// </summary>
        public static string WIN_Gestione_progetti {
            get {
                return ResourceManager.GetString("WIN_Gestione_progetti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Globale.
        /// </summary>
        public static string WIN_Global {
            get {
                return ResourceManager.GetString("WIN_Global", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Globale:.
        /// </summary>
        public static string WIN_GlobalDots {
            get {
                return ResourceManager.GetString("WIN_GlobalDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Globale per ogni reparto.
        /// </summary>
        public static string WIN_GlobalForAllWorkgroups {
            get {
                return ResourceManager.GetString("WIN_GlobalForAllWorkgroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Globale.
        /// </summary>
        public static string WIN_GlobalLayout {
            get {
                return ResourceManager.GetString("WIN_GlobalLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Globale/Reparto/Utente.
        /// </summary>
        public static string WIN_GlobalWorkgroupUser {
            get {
                return ResourceManager.GetString("WIN_GlobalWorkgroupUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimensione.
        /// </summary>
        public static string WIN_GrigliaAllegati_Dimensione {
            get {
                return ResourceManager.GetString("WIN_GrigliaAllegati_Dimensione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dwg appoggio.
        /// </summary>
        public static string WIN_GrigliaAllegati_DWGAppoggio {
            get {
                return ResourceManager.GetString("WIN_GrigliaAllegati_DWGAppoggio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Icona.
        /// </summary>
        public static string WIN_GrigliaAllegati_Icona {
            get {
                return ResourceManager.GetString("WIN_GrigliaAllegati_Icona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome file.
        /// </summary>
        public static string WIN_GrigliaAllegati_NomeFile {
            get {
                return ResourceManager.GetString("WIN_GrigliaAllegati_NomeFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File.
        /// </summary>
        public static string WIN_GrigliaAllegati_TipoFile {
            get {
                return ResourceManager.GetString("WIN_GrigliaAllegati_TipoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Alternativo.
        /// </summary>
        public static string WIN_GrigliatoAlternativo {
            get {
                return ResourceManager.GetString("WIN_GrigliatoAlternativo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Alternativo Speciale.
        /// </summary>
        public static string WIN_GrigliatoAlternativoSpeciale {
            get {
                return ResourceManager.GetString("WIN_GrigliatoAlternativoSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esistente.
        /// </summary>
        public static string WIN_GrigliatoEsistente {
            get {
                return ResourceManager.GetString("WIN_GrigliatoEsistente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzionale.
        /// </summary>
        public static string WIN_GrigliatoOpzionale {
            get {
                return ResourceManager.GetString("WIN_GrigliatoOpzionale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzionale Speciale.
        /// </summary>
        public static string WIN_GrigliatoOpzionaleSpeciale {
            get {
                return ResourceManager.GetString("WIN_GrigliatoOpzionaleSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Speciale.
        /// </summary>
        public static string WIN_GrigliatoSpeciale {
            get {
                return ResourceManager.GetString("WIN_GrigliatoSpeciale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gruppo:.
        /// </summary>
        public static string WIN_GroupDots {
            get {
                return ResourceManager.GetString("WIN_GroupDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gruppi Utenti.
        /// </summary>
        public static string WIN_GruppiUtenti {
            get {
                return ResourceManager.GetString("WIN_GruppiUtenti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Gruppo.
        /// </summary>
        public static string WIN_Gruppo {
            get {
                return ResourceManager.GetString("WIN_Gruppo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ha locazioni.
        /// </summary>
        public static string WIN_HasLocation {
            get {
                return ResourceManager.GetString("WIN_HasLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Totalizzazione Forn..
        /// </summary>
        public static string WIN_HasSupplierSummary {
            get {
                return ResourceManager.GetString("WIN_HasSupplierSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intestazione.
        /// </summary>
        public static string WIN_Header {
            get {
                return ResourceManager.GetString("WIN_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a File intestazione.
        /// </summary>
        public static string WIN_HeaderFile {
            get {
                return ResourceManager.GetString("WIN_HeaderFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nascosto.
        /// </summary>
        public static string WIN_Hidden {
            get {
                return ResourceManager.GetString("WIN_Hidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerte nascoste.
        /// </summary>
        public static string WIN_HiddenOffers {
            get {
                return ResourceManager.GetString("WIN_HiddenOffers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I prezzi nascosti sono visibili in stampa.
        /// </summary>
        public static string WIN_HiddenPricesVisibleInPrint {
            get {
                return ResourceManager.GetString("WIN_HiddenPricesVisibleInPrint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nascondi.
        /// </summary>
        public static string WIN_Hide {
            get {
                return ResourceManager.GetString("WIN_Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica Costo abilitata.
        /// </summary>
        public static string WIN_HideCostPrices {
            get {
                return ResourceManager.GetString("WIN_HideCostPrices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Modifica Prezzo abilitata.
        /// </summary>
        public static string WIN_HideSellPrices {
            get {
                return ResourceManager.GetString("WIN_HideSellPrices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colonne Totalizzazione Aree abilitata.
        /// </summary>
        public static string WIN_HideZones {
            get {
                return ResourceManager.GetString("WIN_HideZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona.
        /// </summary>
        public static string WIN_Highlight {
            get {
                return ResourceManager.GetString("WIN_Highlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Home.
        /// </summary>
        public static string WIN_Home {
            get {
                return ResourceManager.GetString("WIN_Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci.
        /// </summary>
        public static string WIN_HtmlEditor_InsertField {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_InsertField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Condizioni di vendita.
        /// </summary>
        public static string WIN_HtmlEditor_TermsOfSale {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_TermsOfSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nota Personalizzata 1.
        /// </summary>
        public static string WIN_HtmlEditor_Custom1 {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_Custom1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nota Personalizzata 2.
        /// </summary>
        public static string WIN_HtmlEditor_Custom2 {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_Custom2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nota Personalizzata 3.
        /// </summary>
        public static string WIN_HtmlEditor_Custom3 {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_Custom3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nota Personalizzata 4.
        /// </summary>
        public static string WIN_HtmlEditor_Custom4 {
            get {
                return ResourceManager.GetString("WIN_HtmlEditor_Custom4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Iban.
        /// </summary>
        public static string WIN_Iban {
            get {
                return ResourceManager.GetString("WIN_Iban", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dimensione immagini:.
        /// </summary>
        public static string WIN_ImageDimensionsDots {
            get {
                return ResourceManager.GetString("WIN_ImageDimensionsDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa Listino.
        /// </summary>
        public static string WIN_ImportaListino {
            get {
                return ResourceManager.GetString("WIN_ImportaListino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa Listino .iql.
        /// </summary>
        public static string WIN_ImportaListinoIQL {
            get {
                return ResourceManager.GetString("WIN_ImportaListinoIQL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa &apos;Reparto-Utente Specifico&apos;.
        /// </summary>
        public static string WIN_ImportBrand {
            get {
                return ResourceManager.GetString("WIN_ImportBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa “Reparto-Utente Specifico “ da file .puz.
        /// </summary>
        public static string WIN_ImportBrandFromZip {
            get {
                return ResourceManager.GetString("WIN_ImportBrandFromZip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a %s.
        ///Bisogna ricordarsi di &apos;Applica&apos; alla fine del reparto-utente specifico per non perdere le modifiche.
        ///L’importazione potrebbe generare conflitti con il brand attivo, se contiene prefissi , suffissi, valori, gruppi o articoli .
        ///Proseguire l’importazione?.
        /// </summary>
        public static string WIN_ImportBrandFromZipConfirm {
            get {
                return ResourceManager.GetString("WIN_ImportBrandFromZipConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore in importazione VdV.
        /// </summary>
        public static string WIN_ImportBrandError {
            get {
                return ResourceManager.GetString("WIN_ImportBrandError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore in importazione.
        /// </summary>
        public static string WIN_ImportError {
            get {
                return ResourceManager.GetString("WIN_ImportError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ci sono operazioni di import/export in esecuzione.
        ///Si consiglia di chiudere tutte le altre finestre prima di avviare una nuova operazione.
        ///Procedere comunque?.
        /// </summary>
        public static string WIN_ImportExportOperationsAreRunning {
            get {
                return ResourceManager.GetString("WIN_ImportExportOperationsAreRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione in corso di: %s.
        /// </summary>
        public static string WIN_ImportingBrand {
            get {
                return ResourceManager.GetString("WIN_ImportingBrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione dell&apos;offerta in corso: %s.
        /// </summary>
        public static string WIN_ImportingOffer {
            get {
                return ResourceManager.GetString("WIN_ImportingOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione codici in corso: %s.
        /// </summary>
        public static string WIN_ImportingCodes {
            get {
                return ResourceManager.GetString("WIN_ImportingCodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa molteplici articoli.
        /// </summary>
        public static string WIN_ImportItemsFromCodesList {
            get {
                return ResourceManager.GetString("WIN_ImportItemsFromCodesList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ult. costo.
        /// </summary>
        public static string WIN_Importo_acquisto {
            get {
                return ResourceManager.GetString("WIN_Importo_acquisto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Imp. acquisto zona.
        /// </summary>
        public static string WIN_Importo_acquisto_zona {
            get {
                return ResourceManager.GetString("WIN_Importo_acquisto_zona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Imp. listino.
        /// </summary>
        public static string WIN_Importo_listino {
            get {
                return ResourceManager.GetString("WIN_Importo_listino", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Imp. offerta.
        /// </summary>
        public static string WIN_Importo_offerta {
            get {
                return ResourceManager.GetString("WIN_Importo_offerta", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Ac..
        /// </summary>
        public static string WIN_ImportoAcquistoAbbr {
            get {
                return ResourceManager.GetString("WIN_ImportoAcquistoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione successiva su STANDARD PLUS.
        ///L&apos;offerta verrà aggiunta al progetto selezionato: %s
        ///Continuare?.
        /// </summary>
        public static string WIN_ImportOfferFromSP {
            get {
                return ResourceManager.GetString("WIN_ImportOfferFromSP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Li..
        /// </summary>
        public static string WIN_ImportoListinoAbbr {
            get {
                return ResourceManager.GetString("WIN_ImportoListinoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Imp. di acquisto zona.
        /// </summary>
        public static string WIN_ImportoZona {
            get {
                return ResourceManager.GetString("WIN_ImportoZona", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione listino non riuscita . Per le possibili cause consultare il log di sistema..
        /// </summary>
        public static string WIN_ImportPricelistError {
            get {
                return ResourceManager.GetString("WIN_ImportPricelistError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impossibile effettuare check-in.
        ///Contattare uno dei proprietari per chiedere il rilascio..
        /// </summary>
        public static string WIN_Impossibile_Effettuare_Checkin {
            get {
                return ResourceManager.GetString("WIN_Impossibile_Effettuare_Checkin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impossibile inserire quì.
        /// </summary>
        public static string WIN_Impossibile_Inserire_Qua {
            get {
                return ResourceManager.GetString("WIN_Impossibile_Inserire_Qua", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vigente.
        /// </summary>
        public static string WIN_In_corso_di_validita {
            get {
                return ResourceManager.GetString("WIN_In_corso_di_validita", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incolla.
        /// </summary>
        public static string WIN_Incolla {
            get {
                return ResourceManager.GetString("WIN_Incolla", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Incolla righe.
        /// </summary>
        public static string WIN_IncollaRiga {
            get {
                return ResourceManager.GetString("WIN_IncollaRiga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzi.
        /// </summary>
        public static string WIN_Indirizzi {
            get {
                return ResourceManager.GetString("WIN_Indirizzi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo.
        /// </summary>
        public static string WIN_Indirizzo {
            get {
                return ResourceManager.GetString("WIN_Indirizzo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a In fondo.
        /// </summary>
        public static string WIN_InFondo {
            get {
                return ResourceManager.GetString("WIN_InFondo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserimento percorso cartella di input CAD non valido..
        /// </summary>
        public static string WIN_InserimentoPercorsoCAD {
            get {
                return ResourceManager.GetString("WIN_InserimentoPercorsoCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire i brand mancanti..
        /// </summary>
        public static string WIN_Inserire_Brand_Mancanti {
            get {
                return ResourceManager.GetString("WIN_Inserire_Brand_Mancanti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire il nome:.
        /// </summary>
        public static string WIN_InserireNome {
            get {
                return ResourceManager.GetString("WIN_InserireNome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire la password corrente..
        /// </summary>
        public static string WIN_InserirePasswordCorrente {
            get {
                return ResourceManager.GetString("WIN_InserirePasswordCorrente", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci note.
        /// </summary>
        public static string WIN_Inserisci_note {
            get {
                return ResourceManager.GetString("WIN_Inserisci_note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci riga dopo.
        /// </summary>
        public static string WIN_Inserisci_Riga_Dopo {
            get {
                return ResourceManager.GetString("WIN_Inserisci_Riga_Dopo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci riga prima.
        /// </summary>
        public static string WIN_Inserisci_Riga_Prima {
            get {
                return ResourceManager.GetString("WIN_Inserisci_Riga_Prima", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci sezione.
        /// </summary>
        public static string WIN_Inserisci_sezione {
            get {
                return ResourceManager.GetString("WIN_Inserisci_sezione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci articolo.
        /// </summary>
        public static string WIN_InserisciArticolo {
            get {
                return ResourceManager.GetString("WIN_InserisciArticolo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci configurazione.
        /// </summary>
        public static string WIN_InserisciConfigurazione {
            get {
                return ResourceManager.GetString("WIN_InserisciConfigurazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci da codice.
        /// </summary>
        public static string WIN_InserisciDaCodice {
            get {
                return ResourceManager.GetString("WIN_InserisciDaCodice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci scaffale.
        /// </summary>
        public static string WIN_InserisciScaffale {
            get {
                return ResourceManager.GetString("WIN_InserisciScaffale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire il nome..
        /// </summary>
        public static string WIN_InsertAName {
            get {
                return ResourceManager.GetString("WIN_InsertAName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci una descrizione per l&apos;intestazione.
        /// </summary>
        public static string WIN_InsertDescription {
            get {
                return ResourceManager.GetString("WIN_InsertDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire un valore non vuoto nella tabella alias.
        ///In alternativa eliminare le righe non significative..
        /// </summary>
        public static string WIN_InsertNotEmptyValue {
            get {
                return ResourceManager.GetString("WIN_InsertNotEmptyValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci qui un indirizzo mail per effettuare un&apos;invio di prova.
        /// </summary>
        public static string WIN_InsertTestMail {
            get {
                return ResourceManager.GetString("WIN_InsertTestMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inter..
        /// </summary>
        public static string WIN_InternalShort {
            get {
                return ResourceManager.GetString("WIN_InternalShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intestazione 1.
        /// </summary>
        public static string WIN_Intestazione {
            get {
                return ResourceManager.GetString("WIN_Intestazione", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Intestazione 2.
        /// </summary>
        public static string WIN_Intestazione2 {
            get {
                return ResourceManager.GetString("WIN_Intestazione2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il file {0} non contiene un Template Word valido. Non è stato possibile procedere con la stampa personalizzata..
        /// </summary>
        public static string WIN_InvalidTemplate {
            get {
                return ResourceManager.GetString("WIN_InvalidTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invia &apos;crash report&apos;.
        /// </summary>
        public static string WIN_Invia_Report {
            get {
                return ResourceManager.GetString("WIN_Invia_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a iQuote.
        /// </summary>
        public static string WIN_iQuote {
            get {
                return ResourceManager.GetString("WIN_iQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a %s.
        ///iQuote è stato chiuso inattentamente. Ci scuasiamo per l&apos;inconveniente. Per poterti aiutare puoi invare un &apos;crash report&apos;. Il &apos;crash report&apos; è un messaggio con il quale inviamo informazioni utili per aiutarci a capire il problema, senza dati personali o sensibili. Premi &apos;Si&apos; per accettare di mandare uno o più &apos;crash report&apos;..
        /// </summary>
        public static string WIN_IQuote_Chiusura_Inaspettata {
            get {
                return ResourceManager.GetString("WIN_IQuote_Chiusura_Inaspettata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a %s.
        ///&apos;Crash report&apos; è un messaggio con il quale inviamo informazioni utili per aiutarci a capire il problema, senza dati personali o sensibili. Accetti di aiutarci?.
        /// </summary>
        public static string WIN_iQuote_Crash_Report {
            get {
                return ResourceManager.GetString("WIN_iQuote_Crash_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mostra avviso.
        /// </summary>
        public static string WIN_IQuote_Invito_Report {
            get {
                return ResourceManager.GetString("WIN_IQuote_Invito_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a End User Licence Agreement per l’utilizzo del software iQuote.
        /// </summary>
        public static string WIN_iQuoteEULA {
            get {
                return ResourceManager.GetString("WIN_iQuoteEULA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a iQuote è già attivo..
        /// </summary>
        public static string WIN_iQuoteWinAlreadyOpen {
            get {
                return ResourceManager.GetString("WIN_iQuoteWinAlreadyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione avvenuta con successo .
        /// </summary>
        public static string WIN_ItemAddedToLibrary {
            get {
                return ResourceManager.GetString("WIN_ItemAddedToLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a non hanno associato un marchio nell&apos;impostazione dell&apos;articolo, ciò comporta che non saranno visibili nel brand selezionato. Si consiglia di associarli..
        /// </summary>
        public static string WIN_ItemsDoesNotHaveABrand {
            get {
                return ResourceManager.GetString("WIN_ItemsDoesNotHaveABrand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a IVA.
        /// </summary>
        public static string WIN_IVA {
            get {
                return ResourceManager.GetString("WIN_IVA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Ele. Primario.
        /// </summary>
        public static string WIN_KwElettricoAbbr {
            get {
                return ResourceManager.GetString("WIN_KwElettricoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Acqua.
        /// </summary>
        public static string WIN_KwRefrigerant {
            get {
                return ResourceManager.GetString("WIN_KwRefrigerant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Kw Acqua.
        /// </summary>
        public static string WIN_KwRefrigeranteAbbr {
            get {
                return ResourceManager.GetString("WIN_KwRefrigeranteAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larghezza.
        /// </summary>
        public static string WIN_LargColonna {
            get {
                return ResourceManager.GetString("WIN_LargColonna", resourceCulture);
            }
        }
        
        public static string WIN_MaxCaratteri {
            get {
                return ResourceManager.GetString("WIN_MaxCaratteri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larg.
        /// </summary>
        public static string WIN_LarghezzaAbbr {
            get {
                return ResourceManager.GetString("WIN_LarghezzaAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Larg.Imbal.
        /// </summary>
        public static string WIN_LarghezzaImballoAbbr {
            get {
                return ResourceManager.GetString("WIN_LarghezzaImballoAbbr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esiste già un layout con stesso codice.
        ///Se vuoi, potrai sceglierne uno dalla lista..
        /// </summary>
        public static string WIN_LayoutAlreadyExists {
            get {
                return ResourceManager.GetString("WIN_LayoutAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome Layout:.
        /// </summary>
        public static string WIN_LayoutName {
            get {
                return ResourceManager.GetString("WIN_LayoutName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome layout:.
        /// </summary>
        public static string WIN_LayoutNameDots {
            get {
                return ResourceManager.GetString("WIN_LayoutNameDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire un nome per il layout.
        /// </summary>
        public static string WIN_LayoutNameMessage {
            get {
                return ResourceManager.GetString("WIN_LayoutNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il layout non esiste più.
        ///Scegli un&apos;altro layout..
        /// </summary>
        public static string WIN_LayoutNoLongerExists {
            get {
                return ResourceManager.GetString("WIN_LayoutNoLongerExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Layout:.
        /// </summary>
        public static string WIN_LayoutsDots {
            get {
                return ResourceManager.GetString("WIN_LayoutsDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Impostazioni layout.
        /// </summary>
        public static string WIN_LayoutSettings {
            get {
                return ResourceManager.GetString("WIN_LayoutSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Layout %s.
        /// </summary>
        public static string WIN_LayoutWithCode {
            get {
                return ResourceManager.GetString("WIN_LayoutWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Legenda Colori.
        /// </summary>
        public static string WIN_Legenda_Colori {
            get {
                return ResourceManager.GetString("WIN_Legenda_Colori", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Legenda Descrizione Allaccio.
        /// </summary>
        public static string WIN_Legenda_Descrizione_Allaccio {
            get {
                return ResourceManager.GetString("WIN_Legenda_Descrizione_Allaccio", resourceCulture);
            }
        }
    }
}
