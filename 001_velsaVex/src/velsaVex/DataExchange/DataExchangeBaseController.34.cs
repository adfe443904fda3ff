using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {


        internal string BuildFilePath(string fileName, string fileExtension, string dbTarget, string year)
        {
            // An empty year omits the year folder: LibPath\db\<dbTarget>\<fileName>.<ext>. A null
            // year throws on Equals.
            if (!year.Equals(""))
            {
                return Path.Combine(IQuoteContext.LibPath, "db", year, dbTarget, fileName + "." + fileExtension);
            }
            return Path.Combine(IQuoteContext.LibPath, "db", dbTarget, fileName + "." + fileExtension);
        }

        internal string BuildFilePath(string fileName, string fileExtension, string dbTarget)
        {
            return Path.Combine(IQuoteContext.LibPath, "db", dbTarget, fileName + "." + fileExtension);
        }


        internal bool CanReplaceRow(DataRow row, DataRow[] targetList, int rowNumber, string initials)
        {
            // The compared column is built from rowNumber: 2 reads "T2_Azienda". Only the first
            // target with the same CodiceAzienda is considered.
            Func<DataRow, bool> p = u => u.Field<string>("CodiceAzienda") == row.Field<string>("T" + rowNumber.ToString() + "_Azienda");

            var match = targetList.Where(p).FirstOrDefault();
            if (match == null)
                return true;
            // Replacing is allowed when no target matches, or when the matching target's
            // CodiceAnagrafica begins with initials.
            if (match.Field<string>("CodiceAnagrafica").StartsWith(initials))
                return true;
            return false;
        }

    }
}
