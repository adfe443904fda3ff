/*
 * Flattens a tree of offer rows into a caller-supplied list in depth-first pre-order, either by
 * walking the in-memory Childrens collections or by querying the database one level at a time.
 * Both methods log exceptions under their own error ID instead of rethrowing, so a failure leaves
 * the list partly filled.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController: ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// The given row is added before its descendants; a child with a non-empty Childrens
        /// collection goes to a recursive call, which adds it and its subtree, while a leaf is
        /// added directly.
        /// </summary>
        internal void AddRowWithDescendants(List<OffertaRiga> offertaRigas, OffertaRiga p_RigaOfferta)
        {
            try
            {
                offertaRigas.Add(p_RigaOfferta);

                foreach (var riga in p_RigaOfferta.Childrens)
                {
                    if ((riga.Childrens is not null) && (riga.Childrens.Count > 0))
                    {
                        this.AddRowWithDescendants(offertaRigas, riga);
                    }
                    else
                    {
                        offertaRigas.Add(riga);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3202, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        private void LoadChildRows(Guid p_ID, ref List<OffertaRiga> offertaRigas)
        {
            try
            {
                // Runs one query per row, eager-loading the article, accessories, brand and
                // description, and fetching only the direct children of p_ID; p_ID's own row is
                // never added.
                var _righeOfferta = this.db.OfferteRighe
                        .Include(i => i.RifArticolo.Accessori.Select(s => s.RifAccessorio))
                        .Include(i => i.RifArticolo.RifBrand.Parent)
                        .Include(i => i.DescrizBreve_Informazione)
                        .Include(i => i.Parent)
                        .Where(s => s.Parent.Id == p_ID)
                        .ToList();

                foreach (var riga in _righeOfferta)
                {
                    offertaRigas.Add(riga);
                    // Recursing right after adding each row places every row's subtree before its
                    // next sibling.
                    this.LoadChildRows(riga.Id, ref offertaRigas);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3203, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }
    }

}
