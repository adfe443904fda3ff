/*
 * Lists four configurators; Shelf is value 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum Configurators
   {
        Shelf,
        SelfService,
        XpModular,
        Therma
   }
}
