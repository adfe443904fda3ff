using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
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
