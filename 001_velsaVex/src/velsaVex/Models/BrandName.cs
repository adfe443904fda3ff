namespace velsaVex.Models
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum BrandName
    {
        Unknown,
        SytavioProfessional,
        Dranetro,
    }
}
