/*
 * Defines, nested in the brand controller, a closed set of import choices, each pinned to a fixed
 * integer.
 */
namespace velsaVex.Controllers
{
    #region Using Directives

    using velsaVex.Models;

    #endregion

    public partial class BrandController : ControllerBase<Brand>
    {
        #region Enumerators

        public enum ImportBrandOperations
        {
            /// <summary>
            /// Being zero, Import is what any unassigned field of this enum holds by default.
            /// </summary>
            Import = 0,
            Overwrite = 1,
            OverwriteAndKeepName = 2,
            ImportWithDifferentName = 3,
            ImportRemapId = 4
        }

        #endregion
    }
}
