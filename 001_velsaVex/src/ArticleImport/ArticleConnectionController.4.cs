using velsaVex.DataExchange;
using velsaVex.Models;
using System.Web.Http;

namespace ArticleImport
{ 
    internal partial class ArticleConnectionController : DataExchangeBaseController
    {        
    }
}
