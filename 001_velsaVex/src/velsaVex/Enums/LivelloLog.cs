/*
 * Off is -1, below VeryHigh (0), High (1) and Normal (2).
 */
namespace velsaVex.Enums
{
    public enum LivelloLog
    {
        Off = -1,
        VeryHigh = 0,
        High = 1,
        Normal = 2,
    }
}
