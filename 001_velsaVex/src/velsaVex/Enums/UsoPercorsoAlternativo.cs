/*
 * Spento is -1; ComeSecondario is 0 and so the default.
 */
namespace velsaVex.Enums
{
    public enum UsoPercorsoAlternativo
    {
        Spento = -1,
        ComeSecondario = 0,
        ComePrimario = 1,
    }
}
