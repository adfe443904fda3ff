/*
 * Workgroup is 0 and the default; Tenant is 1.
 */
namespace velsaVex.Models
{
    public enum AmbitoImportAnagrafica
    {
        Workgroup = 0,
        Tenant = 1,
    }

}
