using System;
using System.Xml.Serialization;
using System.ComponentModel;
namespace velsaVex.DataExchange.KCL.Models
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    public enum EnumUtilRemarkType
    {
        Category,
        Electrical,
        Plumbing,
        HVAC,
        Equip,
        Refrigeration,
        Electrical2,
        Plumbing2,
        HVAC2,
        Data,
        UserElectrical,
        UserPlumbing,
        UserHVAC,
        UserEquip,
        UserRefrigeration,
        UserElectrical2,
        UserPlumbing2,
        UserHVAC2,
        UserData,
    }
}
