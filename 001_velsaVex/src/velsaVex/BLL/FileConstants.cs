namespace velsaVex.BLL
{
    /// <summary>Folders under LibPath that hold the connection symbols' files (see GetSymbolFiles).</summary>
    internal static class FolderNameConstants
    {
        internal const string AllacciamentoSimboli = "AllacciamentoSimboli";
        internal const string Images = "Images";
        internal const string Blocks = "Blocks";
    }

    /// <summary>Extensions of the connection symbols' image and block files.</summary>
    internal static class ExtensionsConstants
    {
        internal const string Png = ".png";
        internal const string Dxf = ".dxf";
    }
}
