/*
 * Chooses among Codice, Modello and Entrambi; Codice is 0 and the default.
 */
namespace velsaVex.Models
{
    public enum CampoApplicato
    {
        Codice,
        Modello,
        Entrambi
    }
}
