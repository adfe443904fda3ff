namespace velsaVex.Enums
{
    /// <summary>Error ids the catalogue synchronisation logs (DataExchangeWriteLog.ErrorID).</summary>
    public enum ErrorCode
    {
        DataMigration_ConnectionCloud = 4320,
        DataMigration_TableVersion = 4321,
    }
}
