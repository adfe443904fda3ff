namespace velsaVex.DataExchange.ImportSPecial
{
    /// <summary>
    /// A product row of the special brand registry: the importers read its columns by these
    /// property names, every value as text.
    /// </summary>
    internal class Product
    {
        public string Supplier { get; set; }
        public string Code { get; set; }
        public string Model { get; set; }
        public string ExplainCode { get; set; }
        public string AccessoryType { get; set; }
        public string OutProduction { get; set; }
        public string Height { get; set; }
        public string Width { get; set; }
        public string Depth { get; set; }
        public string Weight { get; set; }
        public string Volume { get; set; }
        public string PackageHeight { get; set; }
        public string PackageWidth { get; set; }
        public string PackageDepth { get; set; }
        public string PackageWeight { get; set; }
        public string DWG { get; set; }
        public string Image { get; set; }
        public string RevitItem { get; set; }
    }
}
