/*
 * Scripts are reached by compile-time member names rather than by lookup: the nested static class
 * holds one instance per version from 21 to 34, and each instance exposes script slots _0 to _30
 * through the shared VersionScripts type. Every version therefore offers the same 31 slots. The
 * two procedure scripts sit directly on Resources instead.
 */
namespace velsaVex.DAL
{
    /// <summary>
    /// Migration SQL scripts that IQuoteDbVersioning runs by version (Resources.IQuoteDbVersioning._N._i is
    /// script i of version N), and the stored procedure scripts of versions 123 and later. The scripts are not
    /// among these sources: each reads back null, so RunCommand fails on it and the migration step reports the
    /// error through its own log and returns false.
    /// </summary>
    internal static class Resources
    {
        internal static string Resource126_spJobListOfDocuments => null;
        internal static string Resource129_spCheckBackofficeUserPermission => null;

        /// <summary>
        /// Each field is static readonly, so it is created once when the class is first used and is
        /// never replaced. A script is read as IQuoteDbVersioning._N._i, for example _23._4 for
        /// script 4 of version 23.
        /// </summary>
        internal static class IQuoteDbVersioning
        {
            internal static readonly VersionScripts _21 = new VersionScripts();
            internal static readonly VersionScripts _22 = new VersionScripts();
            internal static readonly VersionScripts _23 = new VersionScripts();
            internal static readonly VersionScripts _24 = new VersionScripts();
            internal static readonly VersionScripts _25 = new VersionScripts();
            internal static readonly VersionScripts _26 = new VersionScripts();
            internal static readonly VersionScripts _27 = new VersionScripts();
            internal static readonly VersionScripts _28 = new VersionScripts();
            internal static readonly VersionScripts _29 = new VersionScripts();
            internal static readonly VersionScripts _30 = new VersionScripts();
            internal static readonly VersionScripts _31 = new VersionScripts();
            internal static readonly VersionScripts _32 = new VersionScripts();
            internal static readonly VersionScripts _33 = new VersionScripts();
            internal static readonly VersionScripts _34 = new VersionScripts();
        }

        /// <summary>
        /// The class keeps no fields, and each property is an expression-bodied getter with a fixed
        /// result, so all fourteen instances give identical values for the same index.
        /// </summary>
        internal class VersionScripts
        {
            /// <summary>
            /// The slots stop at _30, and there is no indexer or collection, so code cannot loop
            /// over the scripts by number and must name each slot.
            /// </summary>
            internal string _0 => null;
            internal string _1 => null;
            internal string _2 => null;
            internal string _3 => null;
            internal string _4 => null;
            internal string _5 => null;
            internal string _6 => null;
            internal string _7 => null;
            internal string _8 => null;
            internal string _9 => null;
            internal string _10 => null;
            internal string _11 => null;
            internal string _12 => null;
            internal string _13 => null;
            internal string _14 => null;
            internal string _15 => null;
            internal string _16 => null;
            internal string _17 => null;
            internal string _18 => null;
            internal string _19 => null;
            internal string _20 => null;
            internal string _21 => null;
            internal string _22 => null;
            internal string _23 => null;
            internal string _24 => null;
            internal string _25 => null;
            internal string _26 => null;
            internal string _27 => null;
            internal string _28 => null;
            internal string _29 => null;
            internal string _30 => null;
        }
    }
}
