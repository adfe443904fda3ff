namespace velsaVex.Models
{
    /// <summary>How an imported field is written.</summary>
    public enum DataExchangeAzioneCampo
    {
        Upsert
    }
}
