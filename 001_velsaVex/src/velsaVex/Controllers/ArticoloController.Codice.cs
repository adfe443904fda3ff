using System.Web;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// An article code as it arrives in a route segment: URL-decoded, and its null token read
        /// as null when checkValue is true.
        /// </summary>
        private static string DecodeCodiceArticolo(string codice, bool checkValue)
        {
            return TranslateNullTokens(codice == null ? null : HttpUtility.UrlDecode(codice), checkValue);
        }
    }
}
