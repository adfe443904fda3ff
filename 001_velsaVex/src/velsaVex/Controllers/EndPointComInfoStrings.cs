namespace velsaVex.Controllers
{
    /// <summary>
    /// Process names the endpoints write in their log entries.
    /// </summary>
    public static class EndPointComInfoStrings
    {
        public const string ActiveProcessNameStr = "api/Log/AddLogToDB";
    }
}
