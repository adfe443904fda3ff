using System;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ArticoloDescrizioneController : ControllerBase<ArticoloDescrizione>
    {
        /// <summary>The texts of an article in one language, with the language each came from.</summary>
        public class DescrizioneProdotto
        {
            public string DescrizioneBreve { get; set; }
            public Lingua DescrizioneBreve_Lingua { get; set; }
            public string DescrizioneCompleta { get; set; }
            public Lingua DescrizioneCompleta_Lingua { get; set; }
            public string Technics { get; set; }
        }

        /// <summary>
        /// The short and full description and the technical file of article articoloId in the
        /// language linguaId (with useDefaultLanguage, in the default language when it has none),
        /// read as GetByArticoloAndLanguage reads them; all empty when the article has none.
        /// </summary>
        internal DescrizioneProdotto GetDescrizioneProdottoDACodiceOGuid(Guid articoloId, Guid? linguaId, bool useDefaultLanguage, IQuoteContext db, bool noTracking)
        {
            ArticoloDescrizione descrizione = GetByArticoloAndLanguage(articoloId, linguaId, useDefaultLanguage, db, noTracking).FirstOrDefault();
            return new DescrizioneProdotto
            {
                DescrizioneBreve = descrizione?.DescrizBreve,
                DescrizioneBreve_Lingua = descrizione?.RifLanguage,
                DescrizioneCompleta = descrizione?.DescrizCompleta,
                DescrizioneCompleta_Lingua = descrizione?.RifLanguage,
                Technics = descrizione?.Filetechnics
            };
        }
    }
}
