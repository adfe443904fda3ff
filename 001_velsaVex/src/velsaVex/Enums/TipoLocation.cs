/*
 * Lists three location kinds; None is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum TipoLocation
    {
        None,
        Replacement,
        HiddenItem
    }

}
