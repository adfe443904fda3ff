using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Prices one row from the price lists of its offer (offerta when given, else the row's
        /// own), converting with the tenant currencies valute; nothing is saved here. riferimento
        /// is the parent or user the caller works for; the pricing does not depend on it.
        /// </summary>
        internal void RecalculatePrices(List<TenantValuta> valute, OffertaRiga riga, Guid riferimento, OffertaTestata offerta)
        {
            Guid idOfferta = offerta?.Id ?? riga.RifIdOfferta?.Id ?? riga.RifIdOfferta_Id ?? Guid.Empty;
            new OffertaTestataController(db).RecalculateRowPrices(new List<OffertaRiga> { riga }, idOfferta, valute);
        }

        /// <summary>
        /// Writes the row sent by a client onto the stored row id: its values and the keys of its
        /// references, which the callers have already pointed at rows of this context. Returns
        /// the stored row, or null when there is no row id. sessionId names the client session.
        /// </summary>
        internal OffertaRiga EditOffertaRiga(Guid id, OffertaRiga record, Guid? sessionId)
        {
            OffertaRiga riga = db.OfferteRighe.FirstOrDefault(r => r.Id == id);
            if (riga == null)
            {
                return null;
            }
            db.Entry(riga).CurrentValues.SetValues(record);
            db.SaveChanges();
            return riga;
        }

        /// <summary>
        /// The row id with its article and brand, read with or without change tracking; null
        /// when there is none.
        /// </summary>
        internal OffertaRiga GetRiga(Guid id, bool tracking)
        {
            IQueryable<OffertaRiga> query = db.OfferteRighe.Include(r => r.RifArticolo.RifBrand).Where(r => r.Id == id);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        /// <summary>
        /// Copies one row as CopiaRighe copies a list, in this controller's context (tenantName
        /// is its tenant), with no drawing file given and no article code added to the
        /// descriptions.
        /// </summary>
        private IHttpActionResult CopiaRiga(Guid UserId, Guid OffertaRigaId, Guid? RifOffertaRigaId, Guid? RifOffertaTestataId, int BeforeAfterChild, bool FromPreferiti, string tenantName)
        {
            return CopiaRighe(UserId, new List<Guid> { OffertaRigaId }, RifOffertaRigaId, RifOffertaTestataId, BeforeAfterChild, FromPreferiti, null, false);
        }

        /// <summary>
        /// A configuration row is not really a row: once none of its children is left (all
        /// cancelled, or among the rows Elements being deleted), it is cancelled too, and so on up
        /// its parents. Nothing is saved here.
        /// </summary>
        private void EliminaIcReRicorsiva(Guid idPadre, Guid idOfferta, List<Guid> Elements)
        {
            OffertaRiga padre = db.OfferteRighe.Include(r => r.Parent).FirstOrDefault(r => r.Id == idPadre && r.RifIdOfferta.Id == idOfferta);
            if (padre == null || padre.Tipo != RowType.Configuration)
            {
                return;
            }
            List<OffertaRiga> figli = db.OfferteRighe.Where(r => r.Parent.Id == idPadre).ToList();
            if (figli.All(r => r.Status == Stato.Cancellato || Elements.Contains(r.Id)))
            {
                padre.Status = Stato.Cancellato;
                if (padre.Parent != null)
                {
                    EliminaIcReRicorsiva(padre.Parent.Id, idOfferta, Elements);
                }
            }
        }

        /// <summary>
        /// Relinks the chain of the rows under the configuration row idPadre in offer idOfferta
        /// after righeSpostate were moved: in NumeroRiga order each row points to the one before
        /// it (the first to none), the row chain of OffertaTestata; rows moved elsewhere are no
        /// longer among them. Nothing is saved here.
        /// </summary>
        private void SpostaCatena(Guid idPadre, Guid idOfferta, List<Guid> righeSpostate)
        {
            OffertaRiga precedente = null;
            foreach (OffertaRiga riga in db.OfferteRighe.Where(r => r.Parent.Id == idPadre && r.RifIdOfferta.Id == idOfferta).OrderBy(r => r.NumeroRiga).ToList())
            {
                riga.Next = precedente;
                riga.Next_Id = precedente?.Id;
                precedente = riga;
            }
        }

        /// <summary>
        /// Hands the shelf instance of row idRigaOfferta, if it has one, to the shelf instance
        /// controller, which deletes it with its elements once no row refers to it.
        /// </summary>
        private void DoControlIdIstanzaScaffaleDaEliminare(Guid idRigaOfferta)
        {
            Guid? idIstanza = db.OfferteRighe.Where(r => r.Id == idRigaOfferta).Select(r => r.RifScaffaleIstanza_Id).FirstOrDefault();
            if (idIstanza != null)
            {
                new ScaffaleIstanzaController(db.CurrentTenant?.Descrizione).DeleteWithDetails(idIstanza.Value);
            }
        }

        /// <summary>A drawing event that puts an entity in: a copy, a paste, an erase undone.</summary>
        private static bool IsAddEvent(EventDetail evento)
        {
            return evento.Operation == OperationType.Copy || evento.Operation == OperationType.CopyRotate
                || evento.Operation == OperationType.Paste || evento.Operation == OperationType.UnErase;
        }

        /// <summary>A drawing event that takes an entity out: an erase.</summary>
        private static bool IsRemoveEvent(EventDetail evento)
        {
            return evento.Operation == OperationType.Erase;
        }

        /// <summary>
        /// An article connection is copied onto an offer row unless it is cancelled (a null Stato
        /// counts as not cancelled), the rule the offer copies article connections by.
        /// </summary>
        private bool IsAllacciamentoCopiabile(AllacciamentoArticolo allacciamento)
        {
            return allacciamento.Stato.GetValueOrDefault() != Stato.Cancellato;
        }
    }
}
