namespace velsaVex.Enums
{
    /// <summary>
    /// Add-Ins esterni abilitabili in base al tenant, indipendentemente dal tipo di licenza del workgroup
    /// </summary>
    public enum AddIns
    {
        /// <summary>
        /// Values are distinct powers of two, so several add-ins combine in one int, e.g.
        /// ExportToSAP | TCode = 12.
        /// </summary>
        SalesForceImport = 1,
        ExportAgSoldenix = 2,
        ExportToSAP = 4,
        TCode = 8
    }
}
