/*
 * Lists eight user kinds, BrandManager (0) to Invisible (7).
 */
namespace velsaVex.Enums
{
    public enum TipoUser
    {
        BrandManager,
        Customer,
        SuperUser,
        /// <summary>
        /// BrandManagerDranedex is 3. BrandManagerApice shares that value, so either name may come
        /// back from 3.
        /// </summary>
        BrandManagerDranedex,
        TicketUser,
        BrandManagerAdministrator,
        CustomerAdministrator,
        Invisible,
        /// <summary>The name other callers use for BrandManagerDranedex.</summary>
        BrandManagerApice = BrandManagerDranedex
    }
}
