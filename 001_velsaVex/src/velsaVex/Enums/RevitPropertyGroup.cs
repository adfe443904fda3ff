/*
 * Every group has an explicit value from 1 to 17 and none is 0.
 */
namespace velsaVex.Enums
{
    public enum RevitPropertyGroup
    {
        /// <summary>
        /// A default-initialised RevitPropertyGroup (0) matches no named member.
        /// </summary>
        Identity_Data = 1,
        Status = 2,
        Electrical = 3,
        Cold_Water = 4,
        Chilled_Water = 5,
        Filtered_Water = 6,
        Hot_Water = 7,
        Waste = 8,
        Gas = 9,
        Steam = 10,
        CO2 = 11,
        Ventilation_Exhaust = 12,
        Ventilation_Make_Up_Air = 13,
        Compressed_Air = 14,
        Remarks = 15,
        Connection_Types = 16,
        Refrigerent = 17,
    }
}
