namespace iQuoteLibraryImport
{
    /// <summary>
    /// Column names of the offer item table read from the ProQuote database; each member's name is
    /// the column it stands for.
    /// </summary>
    public enum KeyMapping
    {
        Allacciamenti,
        IMBLARGHEZZA,
        IMBPESO,
        IMBVOLUME,
        KWEL,
        KWERF,
        KWGAS,
        KWST,
        Nome_Local_Stampa,
        OpenMarkUpAmount,
        altezza,
        codice,
        collega_sequenza,
        data_riga,
        data_ultima,
        datamanca,
        desrccGruppo,
        desrccLayout,
        fornitore_rif,
        idriferimentoRigaComplessa,
        idriferimento_accessorio,
        larghezza,
        linpri,
        linunq,
        nomeimm_d,
        nomeimm_s,
        offer_id,
        peso_en,
        posizione_riga,
        posizione_valore,
        prdcle,
        prdtyp,
        pricarDiscounts,
        price_cost_en,
        price_sale_en,
        profondita,
        quantity,
        stato,
        testo_completo,
        testo_en,
        text_added,
        tipo,
        unitnetsalepri,
        volume_en
    }
}
