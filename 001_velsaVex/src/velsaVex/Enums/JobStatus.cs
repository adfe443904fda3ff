/*
 * Lists three job states in order: Wait (0), InProgress (1), Terminate (2).
 */
namespace velsaVex.Enums
{
    public enum JobStatus
    {
        Wait,
        InProgress,
        Terminate
    }
}
