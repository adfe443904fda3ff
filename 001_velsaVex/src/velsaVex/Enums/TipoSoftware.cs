namespace velsaVex.Enums
{
    /// <summary>
    /// The supported product software application types.
    /// </summary>
    public enum TipoSoftware
    {
        /// <summary>
        /// Single-bit values let several applications combine in one mask, e.g. Win | Revit = 0x09.
        /// </summary>
        Win = 0x01,                 // IQUOTEWIN
        Cad_App = 0x02,             // IQUOTECAD_APP
        Cad_OEM = 0x04,             // IQUOTECAD_OEM
        Revit = 0x08,               // IQUOTECAD_REVIT
        iQuoteCloud = 0x10          // IQUOTECAD_CLOUD
    }
}
