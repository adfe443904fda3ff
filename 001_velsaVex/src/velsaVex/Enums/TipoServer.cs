/*
 * Values start at 1, so 0 matches no server kind. ApiceServer and ApiceCloudServer are second
 * names for 1 and 4.
 */
namespace velsaVex.Enums
{
    public enum TipoServer
    {
        DranedexServer = 1,
        CustomerServer = 2,
        CustomerMicroserver = 3,
        DranedexCloudServer = 4,
        ApiceServer = DranedexServer,
        ApiceCloudServer = DranedexCloudServer
    }
}
