/*
 * Writes the DWG and RVT project file names onto an offer row, then recursively onto every row
 * below it, found by querying rows whose Parent is that row. Exceptions are logged with error code
 * 3116, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        private void PropagateProjectFiles(OffertaRiga obj, string strFileDwgProgetto, string strFileRvtProgetto)
        {
            try
            {

                obj.FileDwgProgetto = strFileDwgProgetto;
                obj.FileRvtProgetto = strFileRvtProgetto;

                // Each call runs one query for direct children only, so the recursion issues one
                // query per visited row.
                List<Models.OffertaRiga> lst = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == obj.Id).ToList();

                if (lst != null)
                {
                    foreach (Models.OffertaRiga item in lst)
                        PropagateProjectFiles(item, strFileDwgProgetto, strFileRvtProgetto);
                }
            }
            catch (Exception e)
            {
                // Because each recursive call has its own catch, a failure stops only that row's
                // subtree while the caller's loop continues with its siblings.
                DataExchangeWriteLog Log = new DataExchangeWriteLog() { ErrorID = 3116, ErrorMessage = e.Message };
                Log.Write();
            }
        }
    }
}
