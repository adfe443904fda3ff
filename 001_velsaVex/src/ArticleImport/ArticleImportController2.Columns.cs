using System;
using System.Collections.Generic;

namespace ArticleImport
{
    /// <summary>
    /// The columns of the back office catalogue sheets (ImportArticles) and the names under which
    /// this importer calls the base class's conversions.
    /// </summary>
    internal partial class ArticleImportController2
    {
        /// <summary>Columns of the article and family sheets; each column is named after its member.</summary>
        private enum Backoffice
        {
            ITM_CODE, Width, Depth, Height, PckWidth, PckDepth, PckHeight, ItemWG, PckWG, Elek_rating, GasKW, SteamKW, F2, Filename
        }

        /// <summary>Column names of the Backoffice members, built once.</summary>
        private static class EnumCache
        {
            private static readonly Dictionary<Backoffice, string> names = new Dictionary<Backoffice, string>();

            internal static string Col(Backoffice column)
            {
                lock (names)
                {
                    if (!names.TryGetValue(column, out string name))
                        names[column] = name = Enum.GetName(typeof(Backoffice), column);
                    return name;
                }
            }
        }

        private double ConvertToDouble_Local(string value) => ParseDouble(value);
        private double Convert_Gramms(string value) => ParseWeight(value);
        private byte ConvertToByte(string value) => ParseByte(value);
        private int ConvertToInt(string value) => ParseInt(value);
    }
}
