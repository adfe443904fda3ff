namespace velsaVex.Models
{
    /// <summary>
    /// stato articolo
    /// </summary>
    public enum Stato : int
    {
        /// <summary>Indefinito (0)</summary>
        Indefinito = 0,
        /// <summary>Attivo (1)</summary>
        Attivo = 1,
        /// <summary>Impegnato (2)</summary>
        Impegnato = 2,
        /// <summary>Bloccato (3)</summary>
        Bloccato = 3,
        /// <summary>Revisionato (4)</summary>
        Revisionato = 4,
        /// <summary>Archiviato (5)</summary>
        Archiviato = 5,
        /// <summary>Cancellato (6)</summary>
        Cancellato = 6,
        /// <summary>Sospeso (7)</summary>
        Sospeso = 7,
        /// <summary>Gestione remota (8)</summary>
        GestioneRemota = 8,
        /// <summary>Gestione storico delle operazioni - Undelete/Undo</summary>
        GestioneUndeleteUndo = 9,
        /// <summary>Gestione storico delle operazioni - Undelete/Redo</summary>
        GestioneUndeleteRedo = 10,
        /// <summary>Gestione storico delle operazioni - Undelete/Delete</summary>
        GestioneUndeleteDelete = 11,
        /// <summary>Nascosto</summary>
        Nascosto = 12,
        /// <summary>Template</summary>
        Template = 13,
        /// <summary>Preferito</summary>
        Preferito = 14,
        /// <summary>Visibile Sempre</summary>
        Specchiato = 15,
        /// <summary>States the library import tool reads from ProQuote codes; the last three are names it uses for existing states.</summary>
        Invalido, ProntaPerInviare, Ripristinato, Rinominato, Confermato, TopOfferta, Ordinata, RioffertaAccettata, RiofferarConferma,
        Lavorazione, Annullata, DaOrdinare, DaSpedire, FontePerduta, Persa, Sviluppo, Rilasciato, DaApprovare, Obsoleto, DaChiudere,
        Convenzione, Proposto, Accettato, Sospesa = Sospeso, Revisionata = Revisionato, Eliminato = Cancellato,
        /// <summary>The Sytavio listing's active status (ATTIVO).</summary>
        Approvato = Attivo,
    }
    /// <summary>
    /// stato offerta
    /// </summary>
    public enum StatoOfferta : int
    {
        // Aperta
        Aperta = 0,
        // Chiusa Positiva
        ChiusaPositiva = 1,
        // Chiusa Negativa
        ChiusaNegativa = 2,
        /// <summary>Names the offer export uses: an offer in progress is open, a confirmed one closed positive.</summary>
        InLavorazione = Aperta,
        Confermata = ChiusaPositiva,
        Bloccata = 3
    }
    /// <summary>
    /// tipo anagrafica
    /// </summary>
    public enum TipoAnagrafica : int
    {
        // Cliente
        Cliente = 0,
        // Fornitore
        Fornitore = 1,
        // Temporaneo
        Temporaneo = 2,
        /// <summary>
        /// Uncommented but explicit, so the value stays 3 even if members are reordered.
        /// </summary>
        WorkGroup = 3,
        /// <summary>The name callers use for Cliente (a customer account, as opposed to Temporaneo).</summary>
        Account = Cliente
    }

    /// <summary>
    /// tipo listino
    /// </summary>
    public enum TipoListino : int
    {
        // Listino prezzi
        Prezzo = 0,
        // Listino costi
        Costo = 1,
        // Listino Dummy
        Dummy = 2,
        /// <summary>Names callers use: the sales (standard) list is Prezzo, the purchase list Costo.</summary>
        Vendita = Prezzo,
        Standard = Prezzo,
        Acquisto = Costo,
        CostoUnitario = Costo,
        Prezzo_Netto = Prezzo,
        /// <summary>Names callers use for the list that is not a price list (left out of the brand's lists).</summary>
        Variazione = Dummy,
        ScontoSuCludes = Dummy,
        /// <summary>Names the catalogue uses: the official list is the price list; the commercial offer list is left out of the brand's lists like Dummy.</summary>
        Ufficiale = Prezzo,
        OFFERTA_COMMERCIALE = Dummy,
    }
    /// <summary>Tipo report</summary>
    public enum TipoReport
    {
        /// <summary>Report offerte aperte/Chiuse (0)</summary>
        Offerta,
        /// <summary>Report analisi di vendita</summary>
        AnalisiVendita,
        /// <summary>Report catalogo di vendita</summary>
        Catalogo,
        /// <summary>
        /// This and the following members take implicit values counting on from Catalogo = 2, so
        /// this is 3 and SytavioExportLayout is 4. Inserting or reordering members renumbers every
        /// later kind, and stored numbers would then point to a different kind.
        /// </summary>
        LayoutOffertaTestataExport,
        SytavioExportLayout,
        /// <summary>TestoApertura</summary>
        TestoApertura,
        /// <summary>TestoChiusura</summary>
        TestoChiusura,
        /// <summary>LayoutOffertaTestata</summary>
        LayoutOffertaTestata,
        /// <summary>WebClientMainPageLayout</summary>
        WebClientMainPageLayout,
        /// <summary>WebClientOfferLayout</summary>
        WebClientOfferLayout,
        /// <summary>Articolo</summary>
        Articolo,
        /// <summary>LayoutListaOfferte</summary>
        LayoutListaOfferte,
        /// <summary>WebQuotationReport</summary>
        WebQuotationReport,
        /// <summary>WebSellAnalysisReport</summary>
        WebSellAnalysisReport,
        /// <summary>WebCatalogueReport</summary>
        WebCatalogueReport,
        /// <summary>WebLayoutQuotationExport</summary>
        WebLayoutQuotationExport,
        /// <summary>WebLayoutQuotation</summary>
        WebLayoutQuotation,
        /// <summary>WebLayoutQuotationList</summary>
        WebLayoutQuotationList,
        /// <summary>LayoutListaOfferteExport</summary>
        LayoutListaOfferteExport,
        /// <summary>LayoutConfrontaOfferte</summary>
        LayoutConfrontaOfferte
        

    }

    /// <summary>tipo indirizzo</summary>
    public enum TipoIndirizzo : int
    {
        /// <summary>
        /// principale
        /// </summary>
        Principale = 0,
        /// <summary>
        /// secondario
        /// </summary>
        Secondario = 1,
        /// <summary>Names the offer export uses: the head office is the main address, a shipping one secondary.</summary>
        Sede = Principale,
        Spedizione = Secondario,
        Distribuzione
    }
    /// <summary>tipo log</summary>
    public enum TipoLog : int
    {
        /// <summary>Problema duplicaè</summary>
        PrezziDuplicati = 0,
    }
    /// <summary>
    /// The values are implicit (OneTime 0, Hourly 1, Weekly 2), so a new kind must go at the end to
    /// keep stored numbers valid.
    /// </summary>
    public enum ScheduleType
    {
        OneTime,
        Hourly,
        Weekly
    }
    /// <summary>tipo legenda allacciamenti</summary>
    public enum TipoLegendaAllacciamenti : int
    {
        /// <summary>
        /// Both values are fixed explicitly and stay valid however the members are reordered.
        /// </summary>
        Cad = 0,
        Revit = 1
    }
    /// <summary>tipo livello</summary>
    public enum TipoLivello : int
    {
        /// <summary>
        /// Levels run from widest (System 0) to narrowest (Workgroup 2). An unset field defaults to
        /// System.
        /// </summary>
        System = 0,
        Tenant = 1,
        Workgroup = 2,
        /// <summary>Names callers use: the product-wide base level is System, the company level Tenant.</summary>
        IQUOTE = System,
        Base = System,
        Azienda = Tenant
    }
}
