/*
 * Declares a partial controller class whose shown part adds nothing beyond
 * DataExchangeBaseController.
 */
using System.Net.Http;
using System.Web.Http;
using velsaVex.DataExchange;


namespace ArticleImport
{
    internal partial class ArticleImportController : DataExchangeBaseController
    {
        /// <summary>
        /// The empty body leaves all setup to the base class's parameterless constructor.
        /// </summary>
        public ArticleImportController()
        {
        }
    }
}
