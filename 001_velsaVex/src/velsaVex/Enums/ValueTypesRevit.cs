/*
 * Lists twenty-one Revit value types, numbered 0 to 20.
 */
namespace velsaVex.Enums
{
    public enum ValueTypesRevit
    {
        ELECTRICAL_APPARENT_POWER,
        ELECTRICAL_CURRENT,
        ELECTRICAL_FREQUENCY,
        ELECTRICAL_POTENTIAL,
        ELECTRICAL_WATTAGE,
        FORCE,
        HVAC_AIR_FLOW,
        HVAC_HEAT_GAIN,
        HVAC_PRESSURE,
        INTEGER,
        LENGTH,
        NOOFPOLES,
        NUMBER,
        PIPE_SIZE,
        PIPING_FLOW,
        PIPING_PRESSURE,
        PIPING_TEMPERATURE,
        YESNO,
        /// <summary>
        /// TEXT, IMAGE and PIPE_MASS come after YESNO, out of alphabetical order, so their values
        /// are 18 to 20.
        /// </summary>
        TEXT,
        IMAGE,
        PIPE_MASS,
    }
}
