/*
 * Lists three access scopes; Global is value 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum AccessScope
    {
        Global,
        Workgroup,
        User
    }
}
