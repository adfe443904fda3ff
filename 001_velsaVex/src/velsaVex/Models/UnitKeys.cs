namespace velsaVex.Models
{
    /// <summary>
    /// Chiavi della configurazione unità di misura (ConfigurazioneUnitaMisuraItem.Chiave) per le
    /// grandezze delle righe offerta; sono le stesse chiavi che i report leggono dalla StringTable.
    /// </summary>
    public static class StringsResource
    {
        public static string LarghezzaProfonditaAltezza => ArticleImport.StringTable.GetParameterName(3576);
        public static string LarghezzaProfondita => ArticleImport.StringTable.GetParameterName(3576);
        public static string Peso => ArticleImport.StringTable.GetParameterName(3632);
        public static string VolumeImballo => ArticleImport.StringTable.GetParameterName(4261);
        public static string Potenza => ArticleImport.StringTable.GetParameterName(3668);
    }

    /// <summary>
    /// Filtri riusabili su righe offerta e allegati.
    /// </summary>
    public class PropertyFilters
    {
        public static readonly PropertyFilters Instance = new PropertyFilters();

        public bool IsAlternativeOrZone(OffertaRiga riga)
        {
            return riga.IsAlternativo || riga.Tipo == RowType.Area;
        }

        public bool IsMainProjectAttachment(Allegato allegato)
        {
            return allegato.TipoAllegato == TipoAllegato.ProgettoPrincipale;
        }

        public bool IsPrimaryProjectAttachment(Allegato allegato)
        {
            return allegato.TipoAllegato == TipoAllegato.ProgettoPrincipale && allegato.Parent == null;
        }

        public bool IsRevitMainProjectAttachment(Allegato allegato)
        {
            return allegato.TipoAllegato == TipoAllegato.ProgettoRevitPrincipale;
        }

        public bool IsRevitPrimaryAttachment(Allegato allegato)
        {
            return allegato.TipoAllegato == TipoAllegato.ProgettoRevitPrincipale && allegato.Parent == null;
        }
    }
}
