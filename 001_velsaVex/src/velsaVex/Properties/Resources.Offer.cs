namespace velsaVex.Properties
{
    internal static partial class Resources
    {
        /// <summary>Key of the text logged when a background task is cancelled.</summary>
        internal const string RequestedTaskToCancel = "RequestedTaskToCancel";
    }
}
