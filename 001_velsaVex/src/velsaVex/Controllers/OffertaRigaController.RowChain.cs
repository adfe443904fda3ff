/*
 * Walks the rows of one offer, which are linked by Parent and Next. LoadOfferRowTree reads an
 * offer's rows, and WalkRowChain visits them recursively, passing each reached row to
 * TrySaveRowById. ProcessFirstRowAfter deletes a row that has no offer and whose Next is the given
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using velsaVex;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {

        void ProcessFirstRowAfter(Guid idRow)
        {
            try
            {
                // Only the first row whose Next is idRow and that has no offer is deleted.
                OffertaRiga newRow = db.OfferteRighe.Include(r => r.RifIdOfferta).Include(r => r.Next).Where(r => r.Next.Id == idRow && r.RifIdOfferta == null).FirstOrDefault();
                if (newRow != null)
                {
                    DeleteRowCascade(newRow.Id);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown. The inner exception gets a separate entry
                // under the same code.
                velsaVex.DataExchange.DataExchangeWriteLog writelog = new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 5105,
                    ErrorMessage = ex.Message
                };
                writelog.WriteLogEntry();

                if (ex.InnerException != null)
                {
                    writelog = new velsaVex.DataExchange.DataExchangeWriteLog()
                    {
                        ErrorID = 5105,
                        ErrorMessage = ex.InnerException.Message
                    };
                    writelog.WriteLogEntry();
                }
            }

        }

        internal void LoadOfferRowTree(Guid idSource)
        {
            // Only Id, Parent and Next are projected, so the walk works on the links alone.
            var _list = db.OfferteRighe.Where(r => r.RifIdOfferta.Id == idSource)
                    .Select(r => new
                    {
                        Id = r.Id,
                        Parent = r.Parent,
                        Next = r.Next
                    }).AsEnumerable()
                    .Select(r => new OffertaRiga
                    {
                        Id = r.Id,
                        Parent = r.Parent,
                        Next = r.Next
                    }).ToList();

            WalkRowChain(_list, null, null);
        }

        void WalkRowChain(List<OffertaRiga> _list, Guid? parentId = null, Guid? nextId = null)
        {
            // The first call passes null for both, which picks the top-level row with no Next.
            OffertaRiga _source = _list.FirstOrDefault(r => r.Parent?.Id == parentId && r.Next?.Id == nextId);
            if (_source != null)
            {
                if (_list.Any(r => r.Parent != null && r.Parent.Id == _source.Id))
                {
                    WalkRowChain(_list, _source.Id, null);
                }

                WalkRowChain(_list, parentId, _source.Id);

                // Saving comes after both recursive calls. For chain A then B, with C under A, the
                // save order is C, B, A.
                TrySaveRowById(_source.Id, true);
            }
        }
    }
}
