using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// The informations of kind tipoInformazione (the information page's query string) seen from the current
        /// tenant, with their descriptions in the language of LCID LanguageID; null on error.
        /// </summary>
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public System.Collections.Generic.List<Informazione> GetInformazioni(int tipoInformazione, int LanguageID)
        {
            return new Controllers.InformazioneController().ListInformazioni((TipoInformazione)tipoInformazione, true, LanguageID);
        }

        /// <summary>The information whose description is this localized value, with its owners; null when none.</summary>
        public Informazione GetInformazioneByValoreLocalizzatoId(Guid valoreLocalizzatoId)
        {
            using (IQuoteContext db = new IQuoteContext())
            {
                return db.Informazioni.Include(i => i.Tenant).Include(i => i.Workgroup).AsNoTracking()
                    .FirstOrDefault(i => i.Descrizione_Id == valoreLocalizzatoId);
            }
        }
    }
}
