/*
 * Has explicit values 0 to 4; Sovrascrivi is 0 and the default.
 */
namespace velsaVex.Models
{
    public enum DisposizioneDoppioneAnagrafica
    {
        Sovrascrivi = 0,
        Ignora = 1,
        Duplica = 2,
        Chiedi = 3,
        SovrascriviEPromuovi = 4
    }
}
