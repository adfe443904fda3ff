/*
 * Each weekday has its own bit, so days combine, for example Monday | Friday = 34.
 */
namespace velsaVex.Models
{
    public enum Days
    {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }
}
