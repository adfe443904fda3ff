namespace velsaVex.Enums
{
    public enum TipoCondivisioneBrand
    {
        /// <summary>
        /// Free is 0, so brands share freely unless UnderRequest is set.
        /// </summary>
        Free,
        UnderRequest,
        /// <summary>Names callers use for Free (freely downloadable).</summary>
        FreeDownload = Free,
        FreeScaricabile = Free,
        /// <summary>Not shared (brands the library import creates).</summary>
        Nessuno = 2
    }
}
