/*
 * Developer is -1; Rent is 0 and so the default.
 */
namespace velsaVex.Enums
{
    public enum TipoLicenza
    {
        Developer = -1,
        Rent = 0,
        Property_w_Maintainance = 1,
        Property = 2
    }
}
