/*
 * Lists three update targets; DataBase is 0 and the default.
 */
namespace velsaVex.Enums
{
    public enum TipoAggiornamento
    {
        DataBase,
        Backoffice,
        Client
    }
}
