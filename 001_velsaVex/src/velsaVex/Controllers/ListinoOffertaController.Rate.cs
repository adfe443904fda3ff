using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        /// <summary>
        /// A rate as it arrives in a route segment: its null token read as null when checkValue is
        /// true, and a decimal comma turned into the dot the invariant culture parses.
        /// </summary>
        private static string TransformDecimalLocale(string value, bool checkValue)
        {
            return TranslateNullTokens(value, checkValue)?.Replace(',', '.');
        }
    }
}
