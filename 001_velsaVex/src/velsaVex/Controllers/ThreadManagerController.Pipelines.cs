namespace velsaVex.Controllers
{
    public partial class ThreadManagerController
    {
        /// <summary>The brand import pipelines take their brand out of the import registry under this name.</summary>
        internal static void RemoveThread(string brandLabel) => UnregisterBrandImport(brandLabel);
    }
}
