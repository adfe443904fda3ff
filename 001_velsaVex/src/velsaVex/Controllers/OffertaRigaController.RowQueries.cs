using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.Entity.Core.Objects;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        #region [ Read ]
        /// <summary>
        /// Ritorna la lista delle righe di tipo Area dell'offerta, ordinate per ordine di inserimento.
        /// </summary>
        /// <param name="idOfferta">Id dell'offerta da cui partire.</param>
        /// <returns>Lista degli elementi.</returns>
        internal List<OffertaRiga> GetSortedAreaRows(Guid idOfferta)
        {
            try
            {
                // Include loads each row's short description together with the rows, so callers
                // can read it without a further query per row.
                IQueryable<OffertaRiga> result = db.OfferteRighe.Include(q => q.DescrizBreve_Informazione.Descrizione)
                                                                .Where(r => r.RifIdOfferta.Id == idOfferta && r.Tipo == RowType.Area);

                // Where never returns null, so this check always passes and an offerta with no
                // area rows yields an empty list.
                if (result != null) 
                {
                    List<OffertaRiga> dataResult = result.ToList();

                    // Ordering is done in memory after loading, so rows with equal
                    // OrdineInserimento may come back in any relative order; List.Sort is not
                    // stable.
                    dataResult.Sort((x, y) => x.OrdineInserimento.CompareTo(y.OrdineInserimento));

                    return dataResult;
                }

                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including a lost connection, is logged and reported to the caller
                // as null, not as an empty list.
                new DataExchangeWriteLog() { ErrorID = 3128, ErrorMessage = ex.Message }.writeLog();
                return null;
            }
        }


        /// <summary>
        /// Ritorna la lista delle righe con l'id indicato.
        /// </summary>
        /// <param name="idRiga">Id della riga da cercare.</param>
        /// <returns>Lista degli elementi.</returns>
        internal List<OffertaRiga> GetRowsById(Guid idRiga)
        {
            try
            {
                // Id is compared by equality, so an unknown idRiga yields an empty list, not null.
                return db.OfferteRighe.Include(r => r.RifIdOfferta)
                                      .Where(r => r.Id == idRiga)
                                      .ToList();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3129, ErrorMessage = ex.Message }.writeLog();
                return null;
            }
        }
        #endregion
    }
}
