namespace velsaVex.Models
{
    public enum AutoNum
    {
        /// <summary>
        /// Positive values number across the whole set, negative ones per zone; 0 turns numbering
        /// off.
        /// </summary>
        Spento = 0,
        Totale = 1,
        Totale_PrefissoZona = 2,
        PerZona = -1,
        PerZona_PrefissoZona = -2,
        /// <summary>The offer export's name for numbering across the set with the zone prefix.</summary>
        PrefissoEProgressivo = Totale_PrefissoZona
    }
}
