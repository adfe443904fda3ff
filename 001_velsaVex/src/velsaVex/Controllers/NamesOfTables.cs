namespace velsaVex.Enums
{
    /// <summary>
    /// Names of tables: the table a checkout row (RigaCheckout.Tabella) refers to, and the keys
    /// under which the request carries the caller's workgroup and login name.
    /// </summary>
    public static class NamesOfTables
    {
        public const string OffertaTestata = "OffertaTestata";
        public static readonly string Workgroup = ResourceStrings.StringTable.GetParameterName(26334);
        public static readonly string LoginUsers = ResourceStrings.StringTable.GetParameterName(25028);
    }
}
