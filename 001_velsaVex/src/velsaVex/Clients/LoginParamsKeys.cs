namespace velsaVex.Clients
{
    /// <summary>
    /// Keys of the login dictionary a client is built from.
    /// </summary>
    public static class LoginParamsKeys
    {
        public const string Work = "Work";
        public const string Username = "Username";
        public const string Password = "Password";
    }
}
