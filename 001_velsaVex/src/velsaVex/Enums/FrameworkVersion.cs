/*
 * Values rise from NoFramework (0) to Framework_4_7_1_OrLater (8) in the order of the versions in
 * their names.
 */
namespace velsaVex.Enums
{
    public enum FrameworkVersion
    {
        NoFramework,
        Framework_4_5,
        Framework_4_5_1,
        Framework_4_5_2,
        Framework_4_6,
        Framework_4_6_1,
        Framework_4_6_2,
        Framework_4_7,
        Framework_4_7_1_OrLater
    }
}
