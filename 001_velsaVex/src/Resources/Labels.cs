// Texts of the CRM update of an offer (OffertaTestataController.EditOpportunityNetSuite); the
// resources holding them are not in the sources, so each takes its own name as its value.
namespace iQuoteResources
{
    internal static class Labels
    {
        internal const string G_DEALNOTPRESENT = "G_DEALNOTPRESENT";
        internal const string G_ERRORINFORETREIVE = "G_ERRORINFORETREIVE";
        internal const string G_UPD = "G_UPD";
    }
}

namespace velsaVex.Resources
{
    internal static class Labels
    {
        internal const string OFFERTA_AGGIORNACL = "OFFERTA_AGGIORNACL";
    }
}
