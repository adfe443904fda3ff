namespace velsaVex.DAL
{
    /// <summary>
    /// Migration SQL scripts that IQuoteDbVersioning runs by version (IQuoteDbVersioning._N._i is script i
    /// of version N), and the stored procedure scripts of versions 123 and later. The scripts are not among these
    /// sources: each reads back null, so RunCommand fails on it and the migration step reports the error
    /// through its own log and returns false.
    /// </summary>
    internal static class Resources
    {
        internal static string Resource126_spJobListOfDocuments => null;
        internal static string Resource129_spCheckBackofficeUserPermission => null;

        internal static class IQuoteDbVersioning
        {
            internal static class _21
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
            }
            internal static class _22
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
                internal static string _4 => null;
                internal static string _5 => null;
                internal static string _6 => null;
            }
            internal static class _23
            {
                internal static string _0 => null;
            }
            internal static class _24
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
                internal static string _4 => null;
                internal static string _5 => null;
                internal static string _6 => null;
                internal static string _7 => null;
                internal static string _8 => null;
                internal static string _9 => null;
                internal static string _10 => null;
                internal static string _11 => null;
                internal static string _12 => null;
                internal static string _13 => null;
                internal static string _14 => null;
                internal static string _15 => null;
                internal static string _16 => null;
                internal static string _17 => null;
                internal static string _18 => null;
                internal static string _19 => null;
                internal static string _20 => null;
                internal static string _21 => null;
                internal static string _22 => null;
                internal static string _23 => null;
                internal static string _24 => null;
                internal static string _25 => null;
                internal static string _26 => null;
                internal static string _27 => null;
                internal static string _28 => null;
                internal static string _29 => null;
                internal static string _30 => null;
            }
            internal static class _25
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
                internal static string _4 => null;
                internal static string _5 => null;
                internal static string _6 => null;
                internal static string _7 => null;
                internal static string _8 => null;
                internal static string _9 => null;
                internal static string _10 => null;
                internal static string _11 => null;
                internal static string _12 => null;
                internal static string _13 => null;
                internal static string _14 => null;
                internal static string _15 => null;
            }
            internal static class _26
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
            }
            internal static class _27
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
                internal static string _4 => null;
                internal static string _5 => null;
                internal static string _6 => null;
            }
            internal static class _28
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
            }
            internal static class _29
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
            }
            internal static class _30
            {
                internal static string _0 => null;
            }
            internal static class _31
            {
                internal static string _0 => null;
                internal static string _1 => null;
            }
            internal static class _32
            {
                internal static string _0 => null;
            }
            internal static class _33
            {
                internal static string _0 => null;
                internal static string _1 => null;
                internal static string _2 => null;
                internal static string _3 => null;
                internal static string _4 => null;
                internal static string _5 => null;
                internal static string _6 => null;
                internal static string _7 => null;
                internal static string _8 => null;
                internal static string _9 => null;
                internal static string _10 => null;
                internal static string _11 => null;
            }
            internal static class _34
            {
                internal static string _0 => null;
            }
        }
    }
}
