namespace iQuoteResources
{
    /// <summary>
    ///   Classe di risorsa fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    public partial class iQuoteResource
    {

        /// <summary>
        ///   Cerca una stringa localizzata simile a In quota comparirà come paese.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxCountry
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxCountry", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo cliente1.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxDefTipoCliente1
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxDefTipoCliente1", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo cliente2.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxDefTipoCliente2
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxDefTipoCliente2", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Garanzia.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxGaranzia
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxGaranzia", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Imballaggio.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxImballaggio
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxImballaggio", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Installazione.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxInstallazione
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxInstallazione", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Con quale lingua comparira’ in quota.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxLanguage
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxLanguage", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Motivazione perdita offerta.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxMotivazionePerditaOfferta
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxMotivazionePerditaOfferta", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Numero decimali.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxNumeroDecimali
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxNumeroDecimali", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Oneri bancari.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxOneriBancari
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxOneriBancari", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Operatore assegnato.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxOperatoreAssegnato
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxOperatoreAssegnato", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Pagamento.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPagamento
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPagamento", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata 1.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata1
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata1", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata1 etichettaCombo.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata1EtichettaCombo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata1EtichettaCombo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata 2.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata2
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata2", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata2 etichettaCombo.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata2EtichettaCombo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata2EtichettaCombo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata 3.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata3
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata3", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata3 etichettaCombo.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata3EtichettaCombo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata3EtichettaCombo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata 4.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata4
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata4", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Personalizzata4 etichettaCombo.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxPersonalizzata4EtichettaCombo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxPersonalizzata4EtichettaCombo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Chi fa le veci del responsabile commerciale.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxResponsabileCommerciale
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxResponsabileCommerciale", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricambistica.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxRicambistica
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxRicambistica", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Stato offerta.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxStatoOfferta
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxStatoOfferta", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Supervisione.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxSupervisione
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxSupervisione", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo lavoro richiesto.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxTipoLavoroRichiesto
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxTipoLavoroRichiesto", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Tipo prezzo.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxTipoPrezzo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxTipoPrezzo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Trasporto.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxTrasporto
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxTrasporto", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Validita’ giori.
        /// </summary>
        public static string TTH_ListaOfferteView_ComboboxValidita
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ComboboxValidita", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Consente la creazione di un nuovo utente gestionale con
        ///   password provvisoria.
        /// </summary>
        public static string TTH_ListaOfferteView_CreaNuovoUtenteTempo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_CreaNuovoUtenteTempo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a ID CRM.
        /// </summary>
        public static string TTH_ListaOfferteView_CRMID
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_CRMID", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi impostare la data limite per la consegna dell&apos;offerta in area utente.
        /// </summary>
        public static string TTH_ListaOfferteView_DateEditDataLimite
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_DateEditDataLimite", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il paese relativo a questa offerta.
        ///I dati inseriti sul cliente vengono compilati automatricamente dopo aver confermato.
        ///Le aliquote IVA e Ritenuta d’acconto vengono aggiornate di conseguenza.
        /// </summary>
        public static string TTH_ListaOfferteView_LookUpEditCountries
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_LookUpEditCountries", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserisci qui il codice&apos;Nome del progetto&apos; del CRM.
        /// </summary>
        public static string TTH_ListaOfferteView_ProjectName
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_ProjectName", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi aprire il gruppo di campi in cui vengono inseriti i dati per il testo di inizio (Apertura) e fine (Chiusura) offerta
        ///È possibile impostare il testo da stampare in quota.
        ///Il testo aperto valori la prima parte del testo, mentre quello di chiusura valorizza l’ultima parte del testo.
        /// </summary>
        public static string TTH_ListaOfferteView_RTTestoEdit
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_RTTestoEdit", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Preview.
        /// </summary>
        public static string TTH_ListaOfferteView_RTTestoPreview
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_RTTestoPreview", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Ripristina testo da documento.
        /// </summary>
        public static string TTH_ListaOfferteView_RTTestoReset
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_RTTestoReset", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza l’esportazione manuale dei dati verso Salesforce.
        /// </summary>
        public static string TTH_ListaOfferteView_SalesForceExport
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalesForceExport", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza l’importazione manuale dei dati dello StoreFront da Salesforce.
        /// </summary>
        public static string TTH_ListaOfferteView_SalesForceImport
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalesForceImport", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Abilita la modalità di selezione per l&apos;invio di offerte a Salesforce.
        /// </summary>
        public static string TTH_ListaOfferteView_SalesForceSelectQuote
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalesForceSelectQuote", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi importare i dati compilati dell’anagrafica offerta come dati cliente.
        ///Questi sono visibili e gestibili come anagrafica cliente in gestione anagrafiche.
        /// </summary>
        public static string TTH_ListaOfferteView_SalvaComeCliente
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalvaComeCliente", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi memorizzare il testo di apertura all’interno del documento dell’offerta.
        /// </summary>
        public static string TTH_ListaOfferteView_SalvaTestoApertura
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalvaTestoApertura", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi memorizzare il testo di chiusura all’interno del documento dell’offerta.
        /// </summary>
        public static string TTH_ListaOfferteView_SalvaTestoChiusura
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SalvaTestoChiusura", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Search.
        /// </summary>
        public static string TTH_ListaOfferteView_SearchOffersButton
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SearchOffersButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Permette di svuotare la rif. anagrafica.
        /// </summary>
        public static string TTH_ListaOfferteView_SvuotaAnagraficaCliente
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_SvuotaAnagraficaCliente", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aliquota IVA.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAliquotaIva
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAliquotaIva", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Email.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAnaClienteEmail
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAnaClienteEmail", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAnaClienteIndirizzo
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAnaClienteIndirizzo", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome provincia.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAnaclienteProvincia
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAnaclienteProvincia", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Sigla provincia.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAnaClienteSiglaProvincia
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAnaClienteSiglaProvincia", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Annotazioni.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditAnnotazioni
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditAnnotazioni", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Cap.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditCap
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditCap", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Citta.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditCitta
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditCitta", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Rif. cliente.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditCustomerRif
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditCustomerRif", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi inserire la destinazione di consegna.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditDestinazione
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditDestinazione", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Referente.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditInternalRef
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditInternalRef", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Qui puoi inserire l’oggetto d’intestazione dell’offerta.
        ///È possibile impostare il testo da stampare in quota.
        ///Il testo aperto valori la prima parte del testo, mentre quello di chiusura valorizza l’ultima parte del testo.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditIntestazione
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditIntestazione", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Codice KeyAccount.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditKeyAccountCode
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditKeyAccountCode", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Mobile.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditMobile
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditMobile", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Oggetto.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditOggetto
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditOggetto", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Partita Iva.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditPartitaIva
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditPartitaIva", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a PEC.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditPec
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditPec", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Ragione sociale.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditRagioneSociale
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditRagioneSociale", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Sdi.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditSdi
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditSdi", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Fax.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditTelefax
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditTelefax", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Telefono.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditTelephone
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditTelephone", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Testo Apertura.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditTestoApertura
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditTestoApertura", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Testo Chiusura.
        /// </summary>
        public static string TTH_ListaOfferteView_TextEditTestoChiusura
        {
            get
            {
                return ResourceManager.GetString("TTH_ListaOfferteView_TextEditTestoChiusura", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a ANNULLA.
        /// </summary>
        public static string TTH_LocalizzazioneTestiWindow_ButtonbtnAnnulla
        {
            get
            {
                return ResourceManager.GetString("TTH_LocalizzazioneTestiWindow_ButtonbtnAnnulla", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a OK.
        /// </summary>
        public static string TTH_LocalizzazioneTestiWindow_ButtonbtnOK
        {
            get
            {
                return ResourceManager.GetString("TTH_LocalizzazioneTestiWindow_ButtonbtnOK", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a VALIDA.
        /// </summary>
        public static string TTH_LocalizzazioneTestiWindow_ButtonbtnVal
        {
            get
            {
                return ResourceManager.GetString("TTH_LocalizzazioneTestiWindow_ButtonbtnVal", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Automatico.
        /// </summary>
        public static string TTH_Login_AutomaticLogin
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_AutomaticLogin", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiorna.
        /// </summary>
        public static string TTH_Login_ButtonRefresh
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_ButtonRefresh", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Esci.
        /// </summary>
        public static string TTH_Login_CancelButton
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_CancelButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo Server.
        /// </summary>
        public static string TTH_Login_ComboboxServerUrl
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_ComboboxServerUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Workgroup.
        /// </summary>
        public static string TTH_Login_ComboboxWorkgroup
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_ComboboxWorkgroup", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Accedi.
        /// </summary>
        public static string TTH_Login_LoginButton
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_LoginButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Password.
        /// </summary>
        public static string TTH_Login_PasswordBoxEditPassword
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_PasswordBoxEditPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Proxy.
        /// </summary>
        public static string TTH_Login_ProxyButton
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_ProxyButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome utente.
        /// </summary>
        public static string TTH_Login_TextEditUtente
        {
            get
            {
                return ResourceManager.GetString("TTH_Login_TextEditUtente", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a OK.
        /// </summary>
        public static string TTH_LoginView_ButtonAcceptBtn
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_ButtonAcceptBtn", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Proxy.
        /// </summary>
        public static string TTH_LoginView_ButtonProxyButton
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_ButtonProxyButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla.
        /// </summary>
        public static string TTH_LoginView_CancelButton
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_CancelButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Mantieni l&apos;accesso.
        /// </summary>
        public static string TTH_LoginView_CheckEditMantieniAccesso
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_CheckEditMantieniAccesso", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Password.
        /// </summary>
        public static string TTH_LoginView_PasswordBoxEditPassword
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_PasswordBoxEditPassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Indirizzo Server.
        /// </summary>
        public static string TTH_LoginView_TextEditServerUrl
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_TextEditServerUrl", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nome utente.
        /// </summary>
        public static string TTH_LoginView_TextEditUsername
        {
            get
            {
                return ResourceManager.GetString("TTH_LoginView_TextEditUsername", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Scarica log.
        /// </summary>
        public static string TTH_LogsViewerView_btn_Download
        {
            get
            {
                return ResourceManager.GetString("TTH_LogsViewerView_btn_Download", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi oggetto dopo.
        /// </summary>
        public static string TTH_MainFrame_AddArticleAfterButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddArticleAfterButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi oggetto prima.
        /// </summary>
        public static string TTH_MainFrame_AddArticleBeforeButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddArticleBeforeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi oggetto all&apos;inizio.
        /// </summary>
        public static string TTH_MainFrame_AddArticleButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddArticleButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi oggetto nel figlio.
        /// </summary>
        public static string TTH_MainFrame_AddArticleChildButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddArticleChildButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi oggetto in fondo.
        /// </summary>
        public static string TTH_MainFrame_AddArticleEndButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddArticleEndButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi configurazione dopo.
        /// </summary>
        public static string TTH_MainFrame_AddConfigurationAfterButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddConfigurationAfterButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi configurazione prima.
        /// </summary>
        public static string TTH_MainFrame_AddConfigurationBeforeButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddConfigurationBeforeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi configurazione all&apos;inizio.
        /// </summary>
        public static string TTH_MainFrame_AddConfigurationButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddConfigurationButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi configurazione nel figlio.
        /// </summary>
        public static string TTH_MainFrame_AddConfigurationChildButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddConfigurationChildButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi configurazione in fondo.
        /// </summary>
        public static string TTH_MainFrame_AddConfigurationEndButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddConfigurationEndButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi nota dopo.
        /// </summary>
        public static string TTH_MainFrame_AddNoteAfterButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddNoteAfterButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi nota prima.
        /// </summary>
        public static string TTH_MainFrame_AddNoteBeforeButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddNoteBeforeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi nota all&apos;inizio.
        /// </summary>
        public static string TTH_MainFrame_AddNoteButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddNoteButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi nota nel figlio.
        /// </summary>
        public static string TTH_MainFrame_AddNoteChildButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddNoteChildButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi nota in fondo.
        /// </summary>
        public static string TTH_MainFrame_AddNoteEndButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddNoteEndButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi sezione dopo.
        /// </summary>
        public static string TTH_MainFrame_AddSectionAfterButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddSectionAfterButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi sezione prima.
        /// </summary>
        public static string TTH_MainFrame_AddSectionBeforeButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddSectionBeforeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi sezione nel figlio.
        /// </summary>
        public static string TTH_MainFrame_AddSectionChildButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddSectionChildButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi sezione in fondo.
        /// </summary>
        public static string TTH_MainFrame_AddSectionEndButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddSectionEndButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi scaffale dopo.
        /// </summary>
        public static string TTH_MainFrame_AddShelfAfterButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddShelfAfterButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi scaffale prima.
        /// </summary>
        public static string TTH_MainFrame_AddShelfBeforeButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddShelfBeforeButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi scaffale all&apos;inizio.
        /// </summary>
        public static string TTH_MainFrame_AddShelfButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddShelfButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi scaffale nel figlio.
        /// </summary>
        public static string TTH_MainFrame_AddShelfChildButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddShelfChildButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiungi scaffale in fondo.
        /// </summary>
        public static string TTH_MainFrame_AddShelfEndButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AddShelfEndButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggrega righe.
        /// </summary>
        public static string TTH_MainFrame_AggregaRigheButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_AggregaRigheButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Sito di amministrazione.
        /// </summary>
        public static string TTH_MainFrame_ButtonAdministrationSite
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonAdministrationSite", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Cambia la password.
        /// </summary>
        public static string TTH_MainFrame_ButtonChangePassword
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonChangePassword", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta listini.
        /// </summary>
        public static string TTH_MainFrame_ButtonExportPriceLists
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonExportPriceLists", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa listini.
        /// </summary>
        public static string TTH_MainFrame_ButtonImportPriceLists
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonImportPriceLists", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa nuovi listini da file.
        /// </summary>
        public static string TTH_MainFrame_ButtonImportPriceListsFromIQL
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonImportPriceListsFromIQL", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni.
        /// </summary>
        public static string TTH_MainFrame_ButtonInformations
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonInformations", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Librerie.
        /// </summary>
        public static string TTH_MainFrame_ButtonLibraries
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonLibraries", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Logout.
        /// </summary>
        public static string TTH_MainFrame_ButtonLogout
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonLogout", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Log.
        /// </summary>
        public static string TTH_MainFrame_ButtonLogs
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonLogs", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Opzioni.
        /// </summary>
        public static string TTH_MainFrame_ButtonOptions
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonOptions", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Records.
        /// </summary>
        public static string TTH_MainFrame_ButtonRecords
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonRecords", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Aggiorna dati.
        /// </summary>
        public static string TTH_MainFrame_ButtonUpdateDB
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonUpdateDB", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Utenti.
        /// </summary>
        public static string TTH_MainFrame_ButtonUser
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonUser", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Novità.
        /// </summary>
        public static string TTH_MainFrame_ButtonWhatsNew
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ButtonWhatsNew", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla.
        /// </summary>
        public static string TTH_MainFrame_CancelButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CancelButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Annulla checkin.
        /// </summary>
        public static string TTH_MainFrame_CancelCheckinButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CancelCheckinButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Checkin.
        /// </summary>
        public static string TTH_MainFrame_CheckinButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CheckinButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Checkout.
        /// </summary>
        public static string TTH_MainFrame_CheckoutButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CheckoutButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Scegli modello di stampa.
        /// </summary>
        public static string TTH_MainFrame_ChoosePrintButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ChoosePrintButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Consolida.
        /// </summary>
        public static string TTH_MainFrame_CleanVersionsButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CleanVersionsButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Comprimi nodi.
        /// </summary>
        public static string TTH_MainFrame_CollapseNodesButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CollapseNodesButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Copia.
        /// </summary>
        public static string TTH_MainFrame_CopyButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CopyButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Taglia.
        /// </summary>
        public static string TTH_MainFrame_CutButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_CutButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Sincronizza dati.
        /// </summary>
        public static string TTH_MainFrame_DataSyncButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_DataSyncButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Elimina.
        /// </summary>
        public static string TTH_MainFrame_DeleteButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_DeleteButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Duplica.
        /// </summary>
        public static string TTH_MainFrame_DuplicaButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_DuplicaButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Espandi nodi.
        /// </summary>
        public static string TTH_MainFrame_ExpandNodesButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ExpandNodesButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta Ageluxionworks.
        /// </summary>
        public static string TTH_MainFrame_ExportAgeluxButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ExportAgeluxButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta.
        /// </summary>
        public static string TTH_MainFrame_ExportButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ExportButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Esporta lista offerta.
        /// </summary>
        public static string TTH_MainFrame_ExportListButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ExportListButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Offerte nascoste.
        /// </summary>
        public static string TTH_MainFrame_HiddenOffersViewButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_HiddenOffersViewButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa lista articoli.
        /// </summary>
        public static string TTH_MainFrame_ImportArticlesFromList
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ImportArticlesFromList", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa.
        /// </summary>
        public static string TTH_MainFrame_ImportButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ImportButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Importa anagrafica cliente.
        /// </summary>
        public static string TTH_MainFrame_ImportAnagraficaButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ImportAnagraficaButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Compila/Visualizza terms form.
        /// </summary>
        public static string TTH_MainFrame_ImportOfferFormSP
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ImportOfferFormSP", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a KCL.
        /// </summary>
        public static string TTH_MainFrame_KCL
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_KCL", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Legenda allacci.
        /// </summary>
        public static string TTH_MainFrame_LegendaAllacciButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_LegendaAllacciButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a New Brand.
        /// </summary>
        public static string TTH_MainFrame_NewBrand
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_NewBrand", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuovo.
        /// </summary>
        public static string TTH_MainFrame_NewButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_NewButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova offerta da modello.
        /// </summary>
        public static string TTH_MainFrame_NewOfferFromTemplateButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_NewOfferFromTemplateButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Nuova anagrafica.
        /// </summary>
        public static string TTH_MainFrame_NuovaAnagrafica
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_NuovaAnagrafica", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Apri.
        /// </summary>
        public static string TTH_MainFrame_OpenButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_OpenButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Incolla.
        /// </summary>
        public static string TTH_MainFrame_PasteButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_PasteButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa analisi vendita.
        /// </summary>
        public static string TTH_MainFrame_PrintAnalisiVenditaButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_PrintAnalisiVenditaButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa.
        /// </summary>
        public static string TTH_MainFrame_PrintButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_PrintButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa a lista.
        /// </summary>
        public static string TTH_MainFrame_PrintAListinoButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_PrintAListinoButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Stampa catalogo.
        /// </summary>
        public static string TTH_MainFrame_PrintCatalogoButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_PrintCatalogoButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Ricarica.
        /// </summary>
        public static string TTH_MainFrame_ReloadGridButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ReloadGridButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Riposiziona.
        /// </summary>
        public static string TTH_MainFrame_RenumberPositionsButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_RenumberPositionsButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Azzera righe.
        /// </summary>
        public static string TTH_MainFrame_ResetPositionsButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ResetPositionsButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Conferta versioni.
        /// </summary>
        public static string TTH_MainFrame_ConfrontaVersioniButton
        {
            get
            {
                return ResourceManager.GetString("TTH_MainFrame_ConfrontaVersioniButton", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Confronta versioni.
        /// </summary>
        public static string TTB_MainFrame_ConfrontaVersioniButton
        {
            get
            {
                return ResourceManager.GetString("TTB_MainFrame_ConfrontaVersioniButton", resourceCulture);
            }
        }
    }
}
