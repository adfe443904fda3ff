namespace velsaVex.Models
{
    /// <summary>TIPO INFORMAZIONE TESTO PREDEFINITO</summary>
    public enum TipoInformazione : int
    {
        /// <summary>indefinito</summary>
        nonDefinita = 0,
        /// <summary>zone layout</summary>
        ZoneLayout = 8,
        /// <summary>porto</summary>
        Porto = 10,
        /// <summary>garanzia</summary>
        Garanzia = 11,
        /// <summary>trasporto</summary>
        Trasporto = 12,
        /// <summary>consegna</summary>
        Consegna = 13,
        /// <summary>imballaggio</summary>
        Imballaggio = 14,
        /// <summary>Tipo prezzo generale</summary>
        TipoPrezzo = 15,
        /// <summary>pagamento</summary>
        Pagamento = 16,
        /// <summary>installazione</summary>
        Installazione = 17,
        /// <summary>Resa</summary>
        Resa = 18,
        /// <summary>costi aggiuntivi</summary>
        CostiAggiuntivi = 19,
        /// <summary>Personalizzazione 1</summary>
        Personalizz1 = 20,
        /// <summary>Personalizzazione 2</summary>
        Personalizz2 = 21,
        /// <summary>Personalizzazione 3</summary>
        Personalizz3 = 22,
        /// <summary>Personalizzazione 4</summary>
        Personalizz4 = 23,
        /// <summary>Validità dell'offerta</summary>
        ValiditaOfferta = 24,
        /// <summary>Oneri Bancari</summary>
        OneriBancari = 25,
        /// <summary>Supervizione</summary>
        Supervisione = 26,
        /// <summary>Ricambistica</summary>
        Ricambistica = 27,
        /// <summary>alimentazione</summary>
        Alimentazione = 28,
        /// <summary>operatore assegnato </summary>
        OperatoreAssegnato = 30,
        /// <summary>Responsabile Commerciale</summary>
        RespCommerciale = 31,
        /// <summary>Tipologia lavoro </summary>
        TipologiaLavoro = 32,
        /// <summary>Descrizione dello stato offerta</summary>
        DescrStatoOfferta = 33,
        /// <summary>Tipo cliente 3.0</summary>
        TipoCliente1 = 34,
        /// <summary>tipo cliente 3.0 secondario</summary>
        TipoCliente2 = 35,
        /// <summary>Personalizzazione 1-Etichetta</summary>
        Personalizz1_Etichetta = 36,
        /// <summary>Personalizzazione 2-Etichetta</summary>
        Personalizz2_Etichetta = 37,
        /// <summary>Personalizzazione 3-Etichetta</summary>
        Personalizz3_Etichetta = 38,
        /// <summary>Personalizzazione 4-Etichetta</summary>
        Personalizz4_Etichetta = 39,
        /// <summary>Consulente</summary>
        Consulente = 40,
        /// <summary>Tag</summary>
        Tag = 41
    };
    /// <summary>Tipo allegato</summary>
    public enum TipoAllegato
    {
        /// <summary>alllegato (0)</summary>
        Allegato,
        /// <summary>progetto principale (1)</summary>
        ProgettoPrincipale,
        /// <summary>progetto zone (2)</summary>
        ProgettoZone,
        /// <summary>Visualizzazione (3)</summary>
        Visualizzazione,
        /// <summary>Presente solo in fase di visualizzazione - dichiarato per retro-compatibilità con iQ1</summary>
        ProgettoRevitPrincipale,
        /// <summary>Presente solo in fase di visualizzazione - dichiarato per retro-compatibilità con iQ1</summary>
        ProgettoRevitZone,
        /// <summary>Cartella</summary>
        Cartella,
        /// <summary>No kind (the offer export's attachments)</summary>
        Nessuno,
        Attachment = Allegato
    }
}
