/*
 * Lists three filter choices; BestValue is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum FilterType
    {
        BestValue,
        MinValue,
        MaxValue
    }
}
