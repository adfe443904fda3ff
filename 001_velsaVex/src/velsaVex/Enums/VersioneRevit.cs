/*
 * NONE is 0; R2021 to R2027 take values 1 to 7.
 */
namespace velsaVex.Enums
{
    public enum VersioneRevit
    {
        NONE,
        R2021,
        R2022,                      
        R2023,
        R2024,                      
        R2025,
        R2026,
        R2027
    }
}
