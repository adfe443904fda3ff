namespace velsaVex.Models
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public enum ConnectionType
    {
        Coldwater,
        Compressedair,
        Condensation,
        Connection,
        Decalccoldwater,
        Decalchotwater,
        Drain,
        Drain1,
        Drain2,
        Electricity1,
        Electricity2,
        Electricity3,
        Fms,
        Fumesoutlet,
        Gas,
        Hotwater,
        Interconnection,
        Refgasin,
        Refgasout,
        Refliquidin,
        Refliquidout,
        Refwaterin,
        Refwaterout,
        Steam,
        Ventilation,
    }
}
