/*
 * Lists three brand-manager operations: Add (0, the default), Remove and Refuse.
 */
namespace velsaVex.Enums
{
    public enum BrandManagerOperation
    {
        Add,
        Remove,
        Refuse
    }
}
