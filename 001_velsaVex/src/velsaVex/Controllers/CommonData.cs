using System.Configuration;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Ids of records every installation has. The default units-of-measure configuration is not among the
    /// sources: its id is given by the appSettings entry of the same name.
    /// </summary>
    internal static class CommonData
    {
        internal static string RecordPredefinitoConfUnitaMisura => ConfigurationManager.AppSettings["RecordPredefinitoConfUnitaMisura"];
    }
}
