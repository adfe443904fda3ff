namespace velsaVex.Controllers
{
    /// <summary>
    /// Error codes the offer controller logs and answers with.
    /// </summary>
    public enum EXCEPTION
    {
        CreaNuovaOffertaController = 6001,
        AreaCreator = 6002,
        NumeratoreOffertaTestata = 6003,
        OffertaTestataNotFound = 6004
    }

    /// <summary>
    /// Outcome of the offer template operations.
    /// </summary>
    public enum TemplateActionResult
    {
        OK = 0,
        Error = 1,
        DuplicateDescription = 2,
        OnlyCodeUniqueness = 3
    }

    /// <summary>
    /// Error codes of the connection controller; each value is the number in its name.
    /// </summary>
    public enum ErrorIDList
    {
        JSONBadRequest2911 = 2911,
        JSONBadRequest2912 = 2912,
        JSONNotFound2913 = 2913,
        JSONNotFound2914 = 2914,
        JSONInvalid5912 = 5912,
        JSONInvalid5914 = 5914
    }

    /// <summary>
    /// Error codes of the offer header properties controller.
    /// </summary>
    public enum Errori
    {
        Errore_Caricamento_Lista_Proprieta_Testata_Offerta = 6011,
        Errore_Caricamento_Proprieta_Testata_Offerta = 6012,
        Errore_Inserimento_Proprieta_Testata_Offerta = 6013,
        Errore_Modifica_Proprieta_Testata_Offerta = 6014,
        Errore_Cancellazione_Proprieta_Testata_Offerta = 6015,
        Errore_Ricerca_Proprieta_Testata_Offerta = 6016,
        Errore_Verifica_Proprieta_Testata_Offerta = 6017
    }
}
