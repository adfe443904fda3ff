/*
 * Deletes every ListinoOfferta whose Offerta has the given id, one record at a time.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.ModelBinding;
using velsaVex.Models;
using HttpPostAttribute = System.Web.Http.HttpPostAttribute;
using RoutePrefixAttribute = System.Web.Http.RoutePrefixAttribute;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        internal void ProcessListiniForOfferta(Guid offertaId)
        {
            // Only ids are loaded, and ToList runs the query once before any deletion starts; with
            // no matches the list is empty and nothing is deleted.
            var records = db.ListiniOfferte.Where(r => r.Offerta.Id == offertaId).Select(r => r.Id).ToList();
            foreach (var id in records)
            {
                // Each delete goes through the same path as a single-record delete.
                DeleteListinoOfferta(id);
            }
        }
    }
}
