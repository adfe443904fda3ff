/*
 * Lists seven profile kinds; Folder is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum ProfileType
    {
        Folder,
        Configuration,
        AcadProfile,
        RevitProfile,
        AcadCuttingProfile,
        RevitCuttingProfile,
        Root
    }
}
