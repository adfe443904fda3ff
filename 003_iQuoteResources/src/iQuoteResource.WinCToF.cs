namespace iQuoteResources
{
    public partial class iQuoteResource
    {
        /// <summary>
        ///   Looks up a localized string similar to Correggi offerta.
        /// </summary>
        public static string WIN_CorreggiOfferta
        {
            // Each getter asks the class's ResourceManager for its key, using resourceCulture as
            // it stands at the moment of the call. The text therefore follows whatever culture is
            // set at that time, and a value copied into a field keeps the language it was read in.
            // GetString returns null when no resource set on the fallback chain holds the key. Key
            // matching is case-sensitive unless IgnoreCase is set on the manager. A misspelt key
            // string still compiles and only shows up as null at runtime. When resourceCulture is
            // null, ResourceManager uses the current UI culture.
            get => ResourceManager.GetString("WIN_CorreggiOfferta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Costi aggiuntivi.
        /// </summary>
        public static string WIN_CostiAggiuntivi
        {
            get => ResourceManager.GetString("WIN_CostiAggiuntivi", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Costo.
        /// </summary>
        public static string WIN_CostiAggiuntivi_Costo
        {
            get => ResourceManager.GetString("WIN_CostiAggiuntivi_Costo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Nome.
        /// </summary>
        public static string WIN_CostiAggiuntivi_Nome
        {
            get => ResourceManager.GetString("WIN_CostiAggiuntivi_Nome", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Vendita.
        /// </summary>
        public static string WIN_CostiAggiuntivi_Vendita
        {
            get => ResourceManager.GetString("WIN_CostiAggiuntivi_Vendita", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Costo.
        /// </summary>
        public static string WIN_Costo
        {
            // WIN_Costo2 and WIN_CostiAggiuntivi_Costo show the same default text under other
            // keys. Changing this entry does not change them.
            get => ResourceManager.GetString("WIN_Costo", resourceCulture);
        }
        /// <summary>
        ///   Looks up a localized string similar to Costo.
        /// </summary>
        public static string WIN_Costo2
        {
            // The default text "Costo" is the same as WIN_Costo, but this is its own key. The two
            // can be translated apart, and editing one in the resource file leaves the other
            // unchanged.
            get => ResourceManager.GetString("WIN_Costo2", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Aggiungi costo aggiuntivo.
        /// </summary>
        public static string WIN_CostoAggiuntivo_Aggiungi
        {
            get => ResourceManager.GetString("WIN_CostoAggiuntivo_Aggiungi", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina costo aggiuntivo.
        /// </summary>
        public static string WIN_CostoAggiuntivo_Elimina
        {
            get => ResourceManager.GetString("WIN_CostoAggiuntivo_Elimina", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Riepilogo costi.
        /// </summary>
        public static string WIN_CostsSummary
        {
            get => ResourceManager.GetString("WIN_CostsSummary", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Paese di origine.
        /// </summary>
        public static string WIN_CountryOri
        {
            get => ResourceManager.GetString("WIN_CountryOri", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to E&apos; avvenuto un errore imprevisto: iQuote è stato chiuso per evitare danni ai dati. 
        ///Inviare una descrizione dell&apos;operazione eseguita e la relativa segnalazione d&apos;errore al supporto tecnico.
        /// </summary>
        public static string WIN_Crash_Descrizione
        {
            // The default text spans two lines. The line break is part of the stored value and
            // comes back as stored. The escaped apostrophes in the doc comment are plain
            // apostrophes at runtime.
            get => ResourceManager.GetString("WIN_Crash_Descrizione", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Crash Report.
        /// </summary>
        public static string WIN_Crash_Report
        {
            get => ResourceManager.GetString("WIN_Crash_Report", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Crea un articolo.
        /// </summary>
        public static string WIN_Crea_articolo
        {
            get => ResourceManager.GetString("WIN_Crea_articolo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Crea un &apos;Modello standard&apos;.
        /// </summary>
        public static string WIN_CreaModello
        {
            get => ResourceManager.GetString("WIN_CreaModello", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Crea un &apos;Modello standard AutoCAD&apos;.
        /// </summary>
        public static string WIN_CreaModelloCad
        {
            get => ResourceManager.GetString("WIN_CreaModelloCad", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Crea un &apos;Modello standard Revit&apos;.
        /// </summary>
        public static string WIN_CreaModelloRevit
        {
            get => ResourceManager.GetString("WIN_CreaModelloRevit", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to CRM Id.
        /// </summary>
        public static string WIN_CRMID
        {
            // The key is "WIN_CRMID" in capitals, while the next entries use "CrmId" and "CrmID".
            // Because lookups are case-sensitive by default, each key string has to keep its own
            // casing.
            get => ResourceManager.GetString("WIN_CRMID", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Codice e CRM Id.
        /// </summary>
        public static string WIN_CodiceECrmId
        {
            // The key uses the casing "CrmId". It is not interchangeable with "WIN_CRMID" or
            // "WIN_CrmIDNonImpostato".
            get => ResourceManager.GetString("WIN_CodiceECrmId", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to CRM Id non impostato.
        /// </summary>
        public static string WIN_CrmIDNonImpostato
        {
            // The key uses the casing "CrmID". Copy it exactly when referring to this resource.
            get => ResourceManager.GetString("WIN_CrmIDNonImpostato", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Cronologia versioni.
        /// </summary>
        public static string WIN_Cronologia_versioni
        {
            get => ResourceManager.GetString("WIN_Cronologia_versioni", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Valori separati da &apos;;&apos; (punto e virgola).
        /// </summary>
        public static string WIN_CSVFormat
        {
            // This value is a label that describes the semicolon format. The property only returns
            // text.
            get => ResourceManager.GetString("WIN_CSVFormat", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Codice cliente.
        /// </summary>
        public static string WIN_CustomerCode
        {
            get => ResourceManager.GetString("WIN_CustomerCode", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string WIN_Date
        {
            get => ResourceManager.GetString("WIN_Date", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dealer.
        /// </summary>
        public static string WIN_Dealer
        {
            get => ResourceManager.GetString("WIN_Dealer", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Attenzione, non esiste alcun file di connessione preesistente: è necessario creare un nuovo file.
        /// </summary>
        public static string WIN_DefaultConnectionConfiguration
        {
            get => ResourceManager.GetString("WIN_DefaultConnectionConfiguration", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Inserire dei dati corretti.
        /// </summary>
        public static string WIN_DefaultCredentials
        {
            get => ResourceManager.GetString("WIN_DefaultCredentials", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Disaccordo Mail.
        /// </summary>
        public static string WIN_DefaultMail
        {
            get => ResourceManager.GetString("WIN_DefaultMail", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Impossibile eliminare.
        /// </summary>
        public static string WIN_DeleteError
        {
            get => ResourceManager.GetString("WIN_DeleteError", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina scaffale.
        /// </summary>
        public static string WIN_DeleteLayout
        {
            get => ResourceManager.GetString("WIN_DeleteLayout", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to La tua configurazione stampa verrà persa definitivamente. L&apos;operazione non è reversibile.
        ///Proseguire?.
        /// </summary>
        public static string WIN_DeleteLayoutMessage
        {
            // The default text spans two lines and already ends with the question also held by
            // WIN_DeleteLayoutQuestion.
            get => ResourceManager.GetString("WIN_DeleteLayoutMessage", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Proseguire?.
        /// </summary>
        public static string WIN_DeleteLayoutQuestion
        {
            get => ResourceManager.GetString("WIN_DeleteLayoutQuestion", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancella stile di testo.
        /// </summary>
        public static string WIN_DeleteTextTemplate
        {
            get => ResourceManager.GetString("WIN_DeleteTextTemplate", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina la riga.
        /// </summary>
        public static string WIN_DeleteTheRow
        {
            get => ResourceManager.GetString("WIN_DeleteTheRow", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dentro.
        /// </summary>
        public static string WIN_Dentro
        {
            get => ResourceManager.GetString("WIN_Dentro", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Profondità.
        /// </summary>
        public static string WIN_Depth
        {
            // WIN_Dimensioni_profondita shows the same default text under another key.
            get => ResourceManager.GetString("WIN_Depth", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Tolleranza profondità.
        /// </summary>
        public static string WIN_DepthTolerance
        {
            get => ResourceManager.GetString("WIN_DepthTolerance", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Descrivi il problema dell&apos;offerta.
        /// </summary>
        public static string WIN_DescribeTheOfferIssue
        {
            get => ResourceManager.GetString("WIN_DescribeTheOfferIssue", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Descriz Comp.
        /// </summary>
        public static string WIN_DescrizCompletaAbbr
        {
            // The default text is the short form "Descriz Comp". WIN_FieldCaption_DescrizCompleta
            // holds the long form under another key.
            get => ResourceManager.GetString("WIN_DescrizCompletaAbbr", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Descriz.
        /// </summary>
        public static string WIN_Descrizione
        {
            // The default text is the short form "Descriz.", the same as WIN_DescrizioneAbbr. Each
            // key is looked up on its own.
            get => ResourceManager.GetString("WIN_Descrizione", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Descriz.
        /// </summary>
        public static string WIN_DescrizioneAbbr
        {
            // The default text "Descriz." is the same as WIN_Descrizione, but the key is distinct.
            // A translation may give each a different length.
            get => ResourceManager.GetString("WIN_DescrizioneAbbr", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Deseleziona Tutto.
        /// </summary>
        public static string WIN_Deseleziona_Tutto
        {
            get => ResourceManager.GetString("WIN_Deseleziona_Tutto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Il paese di destinazione non è impostato.
        /// </summary>
        public static string WIN_DestinationCountNotSet
        {
            get => ResourceManager.GetString("WIN_DestinationCountNotSet", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Destinazione impianto.
        /// </summary>
        public static string WIN_Destinazione_impianto
        {
            get => ResourceManager.GetString("WIN_Destinazione_impianto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dim.
        /// </summary>
        public static string WIN_Dettagli
        {
            // The default text "Dim." is not what the key name suggests. What users see depends
            // only on the resource value stored for this key.
            get => ResourceManager.GetString("WIN_Dettagli", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Importa carrello nel modulo accessori (se disponibile).
        /// </summary>
        public static string WIN_Dettagli_accessorio
        {
            // The default text, about importing a cart into the accessories module, is not what
            // the key name suggests. Only the resource value decides the text shown.
            get => ResourceManager.GetString("WIN_Dettagli_accessorio", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to BANCA.
        /// </summary>
        public static string WIN_Dettagli_banca
        {
            get => ResourceManager.GetString("WIN_Dettagli_banca", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to:.
        /// </summary>
        public static string WIN_Dettagli_Colon
        {
            // This returns only the separator text ":". Because it is a resource, a culture can
            // change the punctuation, or the spacing around it, without code changes.
            get => ResourceManager.GetString("WIN_Dettagli_Colon", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to CONTATTO.
        /// </summary>
        public static string WIN_Dettagli_contatto
        {
            get => ResourceManager.GetString("WIN_Dettagli_contatto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to CONTO.
        /// </summary>
        public static string WIN_Dettagli_conto
        {
            get => ResourceManager.GetString("WIN_Dettagli_conto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to INDIRIZZO.
        /// </summary>
        public static string WIN_Dettagli_indirizzo
        {
            get => ResourceManager.GetString("WIN_Dettagli_indirizzo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dettagli installazione.
        /// </summary>
        public static string WIN_Dettagli_Installazione
        {
            get => ResourceManager.GetString("WIN_Dettagli_Installazione", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to nel Tooltip&apos;.
        /// </summary>
        public static string WIN_Dettagli_Nel_Tooltip
        {
            get => ResourceManager.GetString("WIN_Dettagli_Nel_Tooltip", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Report configurati.
        /// </summary>
        public static string WIN_Dettagli_Report
        {
            get => ResourceManager.GetString("WIN_Dettagli_Report", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dettaglio offerta.
        /// </summary>
        public static string WIN_Dettaglio_Offerta
        {
            get => ResourceManager.GetString("WIN_Dettaglio_Offerta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dettaglio Riga Offerta.
        /// </summary>
        public static string WIN_Dettaglio_Riga_Offerta
        {
            get => ResourceManager.GetString("WIN_Dettaglio_Riga_Offerta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dettagli preferiti.
        /// </summary>
        public static string WIN_DettagliPreferiti
        {
            get => ResourceManager.GetString("WIN_DettagliPreferiti", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dimensione.
        /// </summary>
        public static string WIN_Dimension
        {
            get => ResourceManager.GetString("WIN_Dimension", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Altezza.
        /// </summary>
        public static string WIN_Dimensioni_altezza
        {
            get => ResourceManager.GetString("WIN_Dimensioni_altezza", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dimensioni articolo.
        /// </summary>
        public static string WIN_Dimensioni_articolo
        {
            get => ResourceManager.GetString("WIN_Dimensioni_articolo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dimensioni imballo.
        /// </summary>
        public static string WIN_Dimensioni_imballo
        {
            get => ResourceManager.GetString("WIN_Dimensioni_imballo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Larghezza.
        /// </summary>
        public static string WIN_Dimensioni_larghezza
        {
            get => ResourceManager.GetString("WIN_Dimensioni_larghezza", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Peso.
        /// </summary>
        public static string WIN_Dimensioni_peso
        {
            get => ResourceManager.GetString("WIN_Dimensioni_peso", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Profondità.
        /// </summary>
        public static string WIN_Dimensioni_profondita
        {
            // Same default text as WIN_Depth, under a separate key, so the two can diverge per
            // culture.
            get => ResourceManager.GetString("WIN_Dimensioni_profondita", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Diritti associati:.
        /// </summary>
        public static string WIN_Diritti
        {
            get => ResourceManager.GetString("WIN_Diritti", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Disabilita schede tecniche.
        /// </summary>
        public static string WIN_DisabilitaSchedeTecnicheMancanti
        {
            get => ResourceManager.GetString("WIN_DisabilitaSchedeTecnicheMancanti", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Disegno CAD.
        /// </summary>
        public static string WIN_Disegno_CAD
        {
            get => ResourceManager.GetString("WIN_Disegno_CAD", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Disegno Revit.
        /// </summary>
        public static string WIN_Disegno_Revit
        {
            get => ResourceManager.GetString("WIN_Disegno_Revit", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Distinta Completa.
        /// </summary>
        public static string WIN_DistintaCompleta
        {
            get => ResourceManager.GetString("WIN_DistintaCompleta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Distinta Sintetica.
        /// </summary>
        public static string WIN_DistintaSintetica
        {
            get => ResourceManager.GetString("WIN_DistintaSintetica", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dividi.
        /// </summary>
        public static string WIN_Dividi
        {
            get => ResourceManager.GetString("WIN_Dividi", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dividi righe.
        /// </summary>
        public static string WIN_DividiRighe
        {
            get => ResourceManager.GetString("WIN_DividiRighe", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Non mostrare più questo messaggio.
        /// </summary>
        public static string WIN_DontShowAgain
        {
            get => ResourceManager.GetString("WIN_DontShowAgain", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Dopo.
        /// </summary>
        public static string WIN_Dopo
        {
            get => ResourceManager.GetString("WIN_Dopo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Download completato.
        /// </summary>
        public static string WIN_DownloadComplete
        {
            get => ResourceManager.GetString("WIN_DownloadComplete", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Duplica Articolo.
        /// </summary>
        public static string WIN_Duplica_articolo
        {
            // Matches WIN_DuplicaArticolo except for capitalisation. The keys are separate
            // entries.
            get => ResourceManager.GetString("WIN_Duplica_articolo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Duplica Progetto.
        /// </summary>
        public static string WIN_Duplica_progetto
        {
            get => ResourceManager.GetString("WIN_Duplica_progetto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Duplica articolo.
        /// </summary>
        public static string WIN_DuplicaArticolo
        {
            // Same default wording as WIN_Duplica_articolo, apart from the capital letter. The two
            // keys differ only in underscores and case, and both must be kept exact.
            get => ResourceManager.GetString("WIN_DuplicaArticolo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Duplica modello.
        /// </summary>
        public static string WIN_DuplicaModello
        {
            get => ResourceManager.GetString("WIN_DuplicaModello", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to E&apos; avvenuto un&apos;errore non gestito...
        ///Provo ad aggiornare i dati!.
        /// </summary>
        public static string WIN_Eccezione_Non_Gestita
        {
            // The default text spans two lines. GetString returns the value with its line break
            // unchanged.
            get => ResourceManager.GetString("WIN_Eccezione_Non_Gestita", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Modifica preferito.
        /// </summary>
        public static string WIN_EditFavorite
        {
            get => ResourceManager.GetString("WIN_EditFavorite", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Editor stampa.
        /// </summary>
        public static string WIN_Editor_stampa
        {
            // Same default text as WIN_EditorStampa. Renaming either resource entry affects only
            // its own property.
            get => ResourceManager.GetString("WIN_Editor_stampa", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Editor stampa.
        /// </summary>
        public static string WIN_EditorStampa
        {
            // Same default text as WIN_Editor_stampa, under a key without the underscore. Each key
            // resolves on its own.
            get => ResourceManager.GetString("WIN_EditorStampa", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to I seguenti blocchi non sono inclusi in offerta:.
        /// </summary>
        public static string WIN_ElencoBlocchiNonPresentiInOfferta
        {
            get => ResourceManager.GetString("WIN_ElencoBlocchiNonPresentiInOfferta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina.
        /// </summary>
        public static string WIN_Elimina
        {
            get => ResourceManager.GetString("WIN_Elimina", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina anagrafica.
        /// </summary>
        public static string WIN_Elimina_Anagrafica
        {
            get => ResourceManager.GetString("WIN_Elimina_Anagrafica", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina intera riga.
        /// </summary>
        public static string WIN_Elimina_intera_riga
        {
            get => ResourceManager.GetString("WIN_Elimina_intera_riga", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina listino di costo.
        /// </summary>
        public static string WIN_Elimina_listino_costo
        {
            get => ResourceManager.GetString("WIN_Elimina_listino_costo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina listino di vendita.
        /// </summary>
        public static string WIN_Elimina_listino_vendita
        {
            get => ResourceManager.GetString("WIN_Elimina_listino_vendita", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina preferenza utente.
        /// </summary>
        public static string WIN_Elimina_preferenza_utente
        {
            get => ResourceManager.GetString("WIN_Elimina_preferenza_utente", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Elimina &apos;Modello standard&apos;.
        /// </summary>
        public static string WIN_EliminaModello
        {
            get => ResourceManager.GetString("WIN_EliminaModello", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Eliminare la libreria creata per gestire l&apos;offerta?.
        /// </summary>
        public static string WIN_EliminareLibreriaCOfferta
        {
            get => ResourceManager.GetString("WIN_EliminareLibreriaCOfferta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Eliminare la riga selezionata?.
        /// </summary>
        public static string WIN_EliminaRiga
        {
            get => ResourceManager.GetString("WIN_EliminaRiga", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Impossibile eliminare lo scaffale perchè è l&apos;ultimo disponibile.
        /// </summary>
        public static string WIN_EliminaUltimoScaffale
        {
            get => ResourceManager.GetString("WIN_EliminaUltimoScaffale", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string WIN_Email
        {
            get => ResourceManager.GetString("WIN_Email", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Email:.
        /// </summary>
        public static string WIN_Email_Colon
        {
            // The colon is part of this resource value. Appending WIN_Dettagli_Colon as well would
            // give two separators.
            get => ResourceManager.GetString("WIN_Email_Colon", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Email uso interno.
        /// </summary>
        public static string WIN_Email_Uso_Interno
        {
            get => ResourceManager.GetString("WIN_Email_Uso_Interno", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to ATTENZIONE: nessuna directory configurata è stata impostata come path locale per i dati. Viene utilizzata la
        ///Directory predefinita di Windows. Le preferenze personali e i disegni potrebbero essere perduti.
        ///È consigliabile chiudere la sessione, impostare una directory locale a cui l&apos;utente ha accesso dalla maschera di login e riavviare la sessione.
        /// </summary>
        public static string WIN_EmptyLocalDataPathWarning
        {
            // The default text spans three lines. The breaks are stored in the resource and
            // returned as they are.
            get => ResourceManager.GetString("WIN_EmptyLocalDataPathWarning", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Il progetto specificato non esiste.
        /// </summary>
        public static string WIN_EmptyProject
        {
            get => ResourceManager.GetString("WIN_EmptyProject", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Testo mancante.
        /// </summary>
        public static string WIN_EmptyText
        {
            get => ResourceManager.GetString("WIN_EmptyText", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to La zona specificata non esiste.
        /// </summary>
        public static string WIN_EmptyZone
        {
            get => ResourceManager.GetString("WIN_EmptyZone", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Abilita la vista ad albero.
        /// </summary>
        public static string WIN_EnableTreeView
        {
            get => ResourceManager.GetString("WIN_EnableTreeView", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Entra.
        /// </summary>
        public static string WIN_Entra
        {
            get => ResourceManager.GetString("WIN_Entra", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore durante la creazione di un nuovo scaffale.
        /// </summary>
        public static string WIN_ErrorCreateLayout
        {
            get => ResourceManager.GetString("WIN_ErrorCreateLayout", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore.
        /// </summary>
        public static string WIN_Errore
        {
            get => ResourceManager.GetString("WIN_Errore", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore durante l&apos;aggiornamento dei dati sul server Salesforce.
        /// </summary>
        public static string WIN_Errore_Aggiornamento_SF
        {
            get => ResourceManager.GetString("WIN_Errore_Aggiornamento_SF", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore database: la chiamata non è molto comune, contattare l&apos;amministratore server.
        /// </summary>
        public static string WIN_Errore_Database
        {
            get => ResourceManager.GetString("WIN_Errore_Database", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore: impossibile eliminare le anagrafiche.
        /// </summary>
        public static string WIN_Errore_Eliminazione_Anagrafica
        {
            get => ResourceManager.GetString("WIN_Errore_Eliminazione_Anagrafica", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore nell&apos;importazione dei dati del cliente. Verificare che il file sia stato eseguito correttamente.
        /// </summary>
        public static string WIN_Errore_FileImport
        {
            get => ResourceManager.GetString("WIN_Errore_FileImport", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore nell&apos;autenticazione. Controllare nome utente e password inseriti.
        /// </summary>
        public static string WIN_Errore_Login
        {
            get => ResourceManager.GetString("WIN_Errore_Login", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore durante la lettura delle preferenze da server.
        /// </summary>
        public static string WIN_Errore_Preferenze_Server
        {
            get => ResourceManager.GetString("WIN_Errore_Preferenze_Server", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore durante l&apos;aggiornamento dell&apos;utente nel workgroup file.
        /// </summary>
        public static string WIN_Errore_Utente_WorkGroup
        {
            get => ResourceManager.GetString("WIN_Errore_Utente_WorkGroup", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Impossibile salvare il nuovo scaffale.
        /// </summary>
        public static string WIN_ErrorSaveLayout
        {
            get => ResourceManager.GetString("WIN_ErrorSaveLayout", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Si è verificato un&apos;errore durante l&apos;impostazioni delle credenziali.
        /// </summary>
        public static string WIN_ErrorSettingPassword
        {
            get => ResourceManager.GetString("WIN_ErrorSettingPassword", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Impossibile aggiornare lo scaffale.
        /// </summary>
        public static string WIN_ErrorUpdateLayout
        {
            get => ResourceManager.GetString("WIN_ErrorUpdateLayout", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esci.
        /// </summary>
        public static string WIN_Esci
        {
            get => ResourceManager.GetString("WIN_Esci", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esegui.
        /// </summary>
        public static string WIN_Esegui
        {
            get => ResourceManager.GetString("WIN_Esegui", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esistente senza prezzo.
        /// </summary>
        public static string WIN_Esistente_SenzaPrezzo
        {
            get => ResourceManager.GetString("WIN_Esistente_SenzaPrezzo", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Espandi tutti i nodi.
        /// </summary>
        public static string WIN_EspandiNodi
        {
            get => ResourceManager.GetString("WIN_EspandiNodi", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta elenco.
        /// </summary>
        public static string WIN_Esporta_elenco
        {
            get => ResourceManager.GetString("WIN_Esporta_elenco", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta offerta.
        /// </summary>
        public static string WIN_Esporta_offerta
        {
            // Same default text as WIN_EsportaOfferta, under a separate key.
            get => ResourceManager.GetString("WIN_Esporta_offerta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta progetto.
        /// </summary>
        public static string WIN_Esporta_progetto
        {
            get => ResourceManager.GetString("WIN_Esporta_progetto", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta i file allegati alle righe della distinta.
        /// </summary>
        public static string WIN_EsportaAllegati
        {
            get => ResourceManager.GetString("WIN_EsportaAllegati", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta per archiviazione e invio a server.
        /// </summary>
        public static string WIN_EsportaArchivia
        {
            get => ResourceManager.GetString("WIN_EsportaArchivia", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta costi.
        /// </summary>
        public static string WIN_EsportaCosti
        {
            get => ResourceManager.GetString("WIN_EsportaCosti", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta file.
        /// </summary>
        public static string WIN_EsportaFile
        {
            get => ResourceManager.GetString("WIN_EsportaFile", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta griglia in CAD.
        /// </summary>
        public static string WIN_EsportaGrigliaInCAD
        {
            get => ResourceManager.GetString("WIN_EsportaGrigliaInCAD", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta offerta.
        /// </summary>
        public static string WIN_EsportaOfferta
        {
            // Same default text as WIN_Esporta_offerta, under a separate key.
            get => ResourceManager.GetString("WIN_EsportaOfferta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Etichetta.
        /// </summary>
        public static string WIN_Etichetta
        {
            get => ResourceManager.GetString("WIN_Etichetta", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to File excel.
        /// </summary>
        public static string WIN_ExcelFormat
        {
            get => ResourceManager.GetString("WIN_ExcelFormat", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to File eseguibile.
        /// </summary>
        public static string WIN_Executable
        {
            get => ResourceManager.GetString("WIN_Executable", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Ricerca o seleziona un&apos;anagrafica esistente:.
        /// </summary>
        public static string WIN_ExistingAccount
        {
            get => ResourceManager.GetString("WIN_ExistingAccount", resourceCulture);
        }
        /// <summary>
        ///   Looks up a localized string similar to Usa anagrafica esistente.
        /// </summary>
        public static string WIN_SelezioneCliente_UsaEsistente
        {
            // The next three keys begin with "WIN_SelezioneCliente" yet sit in this part of the
            // partial class. Moving a property to another part changes nothing at runtime. Only
            // the key string matters.
            get => ResourceManager.GetString("WIN_SelezioneCliente_UsaEsistente", resourceCulture);
        }
        /// <summary>
        ///   Looks up a localized string similar to L&apos;anagrafica cliente verrà creata al termine dell&apos;inserimento dei dati dell&apos;offerta.
        /// </summary>
        public static string WIN_SelezioneCliente_CreazioneNuova
        {
            // The default text is a full sentence with escaped apostrophes in the doc comment. At
            // runtime the value holds plain apostrophes.
            get => ResourceManager.GetString("WIN_SelezioneCliente_CreazioneNuova", resourceCulture);
        }
        /// <summary>
        ///   Looks up a localized string similar to Non è stata selezionata nessuna anagrafica.
        /// </summary>
        public static string WIN_SelezioneCliente_NessunaAnagraficaSelezionata
        {
            // This is a separate key from WIN_DefaultCredentials and WIN_Errore_Login, so each
            // message can be worded on its own.
            get => ResourceManager.GetString("WIN_SelezioneCliente_NessunaAnagraficaSelezionata", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Listini mancanti, premere per riaggiornarli.
        /// </summary>
        public static string WIN_ExistingPricelists
        {
            get => ResourceManager.GetString("WIN_ExistingPricelists", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to SCADUTO.
        /// </summary>
        public static string WIN_Expired
        {
            // The default text is stored in capitals. Nothing here changes case, so each
            // translation sets its own.
            get => ResourceManager.GetString("WIN_Expired", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Il listino non è aggiornato, per sincronizzarlo premere il pulsante &apos;Aggiorna&apos; e riavviare una sessione.
        /// </summary>
        public static string WIN_ExpiredPricelist
        {
            // The default text quotes a button caption, 'Aggiorna'. A translation should quote the
            // caption as it appears in that culture, since the two are stored separately.
            get => ResourceManager.GetString("WIN_ExpiredPricelist", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to SCADENZA.
        /// </summary>
        public static string WIN_Expiring
        {
            // The default text is stored in capitals, like WIN_Expired. Translations keep whatever
            // casing they store.
            get => ResourceManager.GetString("WIN_Expiring", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esplora.
        /// </summary>
        public static string WIN_ExploreView
        {
            get => ResourceManager.GetString("WIN_ExploreView", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta.
        /// </summary>
        public static string WIN_Export
        {
            get => ResourceManager.GetString("WIN_Export", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta marca.
        /// </summary>
        public static string WIN_ExportBrand
        {
            get => ResourceManager.GetString("WIN_ExportBrand", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Non è stato possibile completare l&apos;operazione...
        ///Verificare che tutte le maschere di Autodesk Inventor siano chiuse.
        /// </summary>
        public static string WIN_ExportBrandError
        {
            // The default text spans two lines and names a product. Translations must supply their
            // own wording, because nothing here substitutes values into the string.
            get => ResourceManager.GetString("WIN_ExportBrandError", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esportazione completata.
        /// </summary>
        public static string WIN_ExportComplete
        {
            get => ResourceManager.GetString("WIN_ExportComplete", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta DWG.
        /// </summary>
        public static string WIN_ExportDwg
        {
            get => ResourceManager.GetString("WIN_ExportDwg", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Non è stato possibile eseguire l&apos;esportazione.
        /// </summary>
        public static string WIN_ExportError
        {
            get => ResourceManager.GetString("WIN_ExportError", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Errore: Impossibile eseguire l&apos;intervento perchè l&apos;offerta non risulta l&apos;ultima disponibile.
        /// </summary>
        public static string WIN_ExportErrorNoLatest
        {
            get => ResourceManager.GetString("WIN_ExportErrorNoLatest", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta file scheda tecnica.
        /// </summary>
        public static string WIN_ExportFileTechnics
        {
            get => ResourceManager.GetString("WIN_ExportFileTechnics", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Formato di esportazione.
        /// </summary>
        public static string WIN_ExportFormat
        {
            get => ResourceManager.GetString("WIN_ExportFormat", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta immagini.
        /// </summary>
        public static string WIN_ExportImages
        {
            get => ResourceManager.GetString("WIN_ExportImages", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esportazione Marca..
        /// </summary>
        public static string WIN_ExportingBrand
        {
            // The default text ends with two dots: one is part of the text and one comes from the
            // summary's sentence ending.
            get => ResourceManager.GetString("WIN_ExportingBrand", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Opzioni di esportazione.
        /// </summary>
        public static string WIN_ExportOptions
        {
            get => ResourceManager.GetString("WIN_ExportOptions", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Percorso in cui esportare i dati.
        /// </summary>
        public static string WIN_ExportPath
        {
            get => ResourceManager.GetString("WIN_ExportPath", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta RFA.
        /// </summary>
        public static string WIN_ExportRfa
        {
            get => ResourceManager.GetString("WIN_ExportRfa", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta in Gest Plus.
        /// </summary>
        public static string WIN_ExportToGest
        {
            get => ResourceManager.GetString("WIN_ExportToGest", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta a HD.
        /// </summary>
        public static string WIN_ExportToHelpdesk
        {
            get => ResourceManager.GetString("WIN_ExportToHelpdesk", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esporta in SAP.
        /// </summary>
        public static string WIN_ExportToSAP
        {
            get => ResourceManager.GetString("WIN_ExportToSAP", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Esterno.
        /// </summary>
        public static string WIN_ExternalShort
        {
            get => ResourceManager.GetString("WIN_ExternalShort", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Preferito.
        /// </summary>
        public static string WIN_Favorite
        {
            get => ResourceManager.GetString("WIN_Favorite", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Nome del preferito.
        /// </summary>
        public static string WIN_FavoriteName
        {
            get => ResourceManager.GetString("WIN_FavoriteName", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Sovrascrivi preferiti.
        /// </summary>
        public static string WIN_FavoriteOverwrite
        {
            get => ResourceManager.GetString("WIN_FavoriteOverwrite", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Preferiti.
        /// </summary>
        public static string WIN_Favorites
        {
            get => ResourceManager.GetString("WIN_Favorites", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Fax.
        /// </summary>
        public static string WIN_Fax
        {
            get => ResourceManager.GetString("WIN_Fax", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to CentroCosto.
        /// </summary>
        public static string WIN_FieldCaption_Accessori_Codice
        {
            // The default text "CentroCosto" is not what the key name suggests. The text shown
            // comes only from the resource value for this key.
            get => ResourceManager.GetString("WIN_FieldCaption_Accessori_Codice", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to TipoOrdine.
        /// </summary>
        public static string WIN_FieldCaption_Accessori_Modello
        {
            // The default text "TipoOrdine" is not what the key name suggests. The text shown
            // comes only from the resource value for this key.
            get => ResourceManager.GetString("WIN_FieldCaption_Accessori_Modello", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Altezza.
        /// </summary>
        public static string WIN_FieldCaption_Altezza
        {
            // Same default text "Altezza" as WIN_Dimensioni_altezza, under a separate key.
            get => ResourceManager.GetString("WIN_FieldCaption_Altezza", resourceCulture);
        }

        /// <summary>
        ///   Looks up a localized string similar to Altezza imballo.
        /// </summary>
        public static string WIN_FieldCaption_AltezzaImballo
        {
            get => ResourceManager.GetString("WIN_FieldCaption_AltezzaImballo", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Note.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Annotazioni
        {
            // The property name uses an underscore, but the key keeps a dot:
            // "WIN_FieldCaption_Anagrafica.Annotazioni". A dot cannot appear in a C# identifier,
            // so the property name and the key must differ here. The property can be renamed
            // freely. The key string must match the resource entry character for character, dot
            // included, or the getter returns null.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Annotazioni", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Codice.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Codice
        {
            // The key has a dot after "Anagrafica", unlike the property name.
            // WIN_FieldCaption_Codice shows the same default text "Codice" under its own key, so
            // the two captions can be translated apart.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Codice", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Codice fiscale.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Codicefiscale
        {
            // The key has a dot after "Anagrafica". Replacing it with an underscore to match the
            // property name would make the lookup return null.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Codicefiscale", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Email.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Email
        {
            // The key has a dot after "Anagrafica". WIN_Email and WIN_Email_Colon are separate
            // keys, so this caption does not change when those do.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Email", resourceCulture);
        }

        /// <summary>
        ///   Similar to: KeyAccount.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_KeyAccountCode
        {
            // The key has a dot after "Anagrafica". The default text "KeyAccount" differs from the
            // "KeyAccountCode" suffix. Only the key string ties this property to its resource.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.KeyAccountCode", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Partita IVA.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Partitaiva
        {
            // The key has a dot after "Anagrafica", as for the other Anagrafica captions.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Partitaiva", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Ragione sociale.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Ragionesociale
        {
            // The key has a dot after "Anagrafica", as for the other Anagrafica captions.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Ragionesociale", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Telefax.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Telefax
        {
            // The key has a dot after "Anagrafica". WIN_Fax is a separate key with its own text,
            // so the two can differ.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Telefax", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Telefono.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Telefono
        {
            // The key has a dot after "Anagrafica", as for the other Anagrafica captions.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Telefono", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Sito web.
        /// </summary>
        public static string WIN_FieldCaption_Anagrafica_Website
        {
            // The key has a dot after "Anagrafica", as for the other Anagrafica captions.
            get => ResourceManager.GetString("WIN_FieldCaption_Anagrafica.Website", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Note.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Annotazioni
        {
            // The key is "WIN_FieldCaption_AnagraficaIndirizzo.Annotazioni", with a dot, following
            // the same rule as the Anagrafica group. Its default text "Note" is the same as
            // WIN_FieldCaption_Anagrafica_Annotazioni, but the keys are distinct. A note caption
            // on an address and one on an account can therefore be translated differently.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Annotazioni", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Cap.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Cap
        {
            // The key has a dot after "AnagraficaIndirizzo". Keep it when copying this entry.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Cap", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Indirizzo.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Indirizzo
        {
            // The key has a dot after "AnagraficaIndirizzo". WIN_Dettagli_indirizzo is a separate
            // key whose default text is in capitals.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Indirizzo", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Intestazione.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Intestazione
        {
            // The key has a dot after "AnagraficaIndirizzo", as for the other address captions.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Intestazione", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Località.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Localita
        {
            // The key has a dot after "AnagraficaIndirizzo". The accented default text is returned
            // exactly as stored.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Localita", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Nominativo.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Nominativo
        {
            // The key has a dot after "AnagraficaIndirizzo", as for the other address captions.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Nominativo", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Provincia.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Provincia
        {
            // The key has a dot after "AnagraficaIndirizzo", as for the other address captions.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Provincia", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Sigla.
        /// </summary>
        public static string WIN_FieldCaption_AnagraficaIndirizzo_Sigla
        {
            // The key has a dot after "AnagraficaIndirizzo", as for the other address captions.
            get => ResourceManager.GetString("WIN_FieldCaption_AnagraficaIndirizzo.Sigla", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Annotazioni.
        /// </summary>
        public static string WIN_FieldCaption_Annotazioni
        {
            // This key has no dot and no group. Its default text "Annotazioni" differs from the
            // "Note" shown by the two grouped Annotazioni captions.
            get => ResourceManager.GetString("WIN_FieldCaption_Annotazioni", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Costi arrotondamenti.
        /// </summary>
        public static string WIN_FieldCaption_Arrotondamento
        {
            get => ResourceManager.GetString("WIN_FieldCaption_Arrotondamento", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Descrizione allacciamenti.
        /// </summary>
        public static string WIN_FieldCaption_Articolo_Allacciamenti_Descrizione
        {
            get => ResourceManager.GetString("WIN_FieldCaption_Articolo_Allacciamenti_Descrizione", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Codice.
        /// </summary>
        public static string WIN_FieldCaption_Codice
        {
            // Same default text "Codice" as the Anagrafica code caption. This key has no dot.
            get => ResourceManager.GetString("WIN_FieldCaption_Codice", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Codice richiesta speciale.
        /// </summary>
        public static string WIN_FieldCaption_CodiceRichiestaSpeciale
        {
            get => ResourceManager.GetString("WIN_FieldCaption_CodiceRichiestaSpeciale", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Cod. PNC.
        /// </summary>
        public static string WIN_FieldCaption_CodPnc
        {
            get => ResourceManager.GetString("WIN_FieldCaption_CodPnc", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Descrizione breve.
        /// </summary>
        public static string WIN_FieldCaption_DescrizBreve
        {
            get => ResourceManager.GetString("WIN_FieldCaption_DescrizBreve", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Descrizione completa.
        /// </summary>
        public static string WIN_FieldCaption_DescrizCompleta
        {
            get => ResourceManager.GetString("WIN_FieldCaption_DescrizCompleta", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Descrizione breve.
        /// </summary>
        public static string WIN_FieldCaption_Descrizioni_DescrizBreve
        {
            // Same default text as WIN_FieldCaption_DescrizBreve, under a separate key.
            get => ResourceManager.GetString("WIN_FieldCaption_Descrizioni_DescrizBreve", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Descrizione completa.
        /// </summary>
        public static string WIN_FieldCaption_Descrizioni_DescrizCompleta
        {
            // Same default text as WIN_FieldCaption_DescrizCompleta, under a separate key.
            get => ResourceManager.GetString("WIN_FieldCaption_Descrizioni_DescrizCompleta", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Importo acquisto.
        /// </summary>
        public static string WIN_FieldCaption_ImportoAcquisto
        {
            get => ResourceManager.GetString("WIN_FieldCaption_ImportoAcquisto", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Importo listino.
        /// </summary>
        public static string WIN_FieldCaption_ImportoListino
        {
            get => ResourceManager.GetString("WIN_FieldCaption_ImportoListino", resourceCulture);
        }

        /// <summary>
        ///   Similar to: Importo totale.
        /// </summary>
        public static string WIN_FieldCaption_ImportoTotale
        {
            get => ResourceManager.GetString("WIN_FieldCaption_ImportoTotale", resourceCulture);
        }
    }
}
