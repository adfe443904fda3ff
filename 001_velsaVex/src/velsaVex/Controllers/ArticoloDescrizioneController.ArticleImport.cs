using System;

namespace velsaVex.Controllers
{
    public partial class ArticoloDescrizioneController
    {
        /// <summary>
        /// Fills the technical text (Filetechnics) of a stored description from the description
        /// an import has just written for the same article and language.
        /// </summary>
        internal void UpdateArticoloDescrizioneBlob(Guid idDescrizione, Guid idDescrizioneImportata)
        {
            var descrizione = db.ArticoliDescrizione.Find(idDescrizione);
            var importata = db.ArticoliDescrizione.Find(idDescrizioneImportata);
            if (descrizione == null || importata == null)
                return;
            descrizione.Filetechnics = importata.Filetechnics;
            db.SaveChanges();
        }
    }
}
