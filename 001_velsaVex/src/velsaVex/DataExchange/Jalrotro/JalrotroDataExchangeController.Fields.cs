using velsaVex.Models;

namespace velsaVex.DataExchange.Jalrotro
{
    public partial class JalrotroDataExchangeController
    {
        private sealed partial class NavigationFilter
        {
            /// <summary>The parent node whose children MatchesParent selects.</summary>
            public Navigazione ParentNavigazione;
        }
    }
}
