/*
 * Part of a partial class derived from DataExchangeBaseController; declares only a constructor.
 */
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Net.Http;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Empty body; only the base class's parameterless constructor runs.
        /// </summary>
        public ArticleDescriptionImporter()
        {
        }
    }
}
