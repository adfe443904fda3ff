namespace velsaVex.Models
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum BrandName
    {
        Unknown,
        SytavioProfessional,
        Dranetro,
        /// <summary>The name callers use for Unknown: a brand not in this list (FromBrandDescription).</summary>
        NotInList = Unknown,
    }
}
