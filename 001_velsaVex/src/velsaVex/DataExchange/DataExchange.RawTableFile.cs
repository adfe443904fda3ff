/*
 * Serializes a DataExchange instance to a JSON file in a per-thread folder under the system temp
 * path, and holds a nested set of ninety-six substring tests over resource terms. WriteXmlPartial
 * builds both folder and file names from idThread, so distinct idThread values keep their folders
 * apart. It writes with Json.NET and returns the path for the caller to collect. The ContainsTerm
 * methods each look up one term by numeric id in ResourceStrings.StringTable and test whether a
 * given text contains it; they share no state.
 */
using Newtonsoft.Json;
using System.IO;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        /// <summary>
        /// Writes this instance (one table, as WriteXmlPartial builds them) as raw JSON into the
        /// raw-files folder under the temp path and returns the file's path: tableName plus the
        /// thread id. The archive writer deletes that folder once the files are zipped.
        /// </summary>
        public string WriteXmlPartial(string tableName, string idThread)
        {
            // The folder name is DataExchangeRaw followed by idThread exactly as given: idThread
            // "7" yields DataExchangeRaw7 under the temp path. A null idThread concatenates as
            // nothing, so every such call shares the folder DataExchangeRaw.
            string folder = Path.Combine(Path.GetTempPath(), "DataExchangeRaw" + idThread);
            // CreateDirectory does nothing when the folder already exists, so later calls for
            // other tables of the same thread reuse it.
            Directory.CreateDirectory(folder);
            // idThread is repeated after tableName, so table Orders with idThread 7 gives
            // Orders7.json. Nothing is escaped, so tableName must be usable inside a file name,
            // and a second call with the same pair overwrites the earlier file.
            string file = Path.Combine(folder, tableName + idThread + ".json");

            // File.CreateText creates or truncates the file and writes UTF-8. The using block
            // flushes and closes the writer before the path is returned, so the file is complete
            // by the time a caller reads or zips it.
            using (var sw = File.CreateText(file))
            {
                // PreserveReferencesHandling.Objects tags each object with $id and writes $ref for
                // later occurrences, so a shared object is written once; a reader needs a matching
                // setting to rebuild those links. Null members are omitted, so a reader sees them
                // as missing rather than null.
                var serializer = new JsonSerializer
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore
                };
                // The current instance is serialized as a whole, with every member Json.NET picks
                // up by its default rules.
                serializer.Serialize(sw, this);
            }
            // Only the path comes back; the folder and file stay on disk for the caller to handle.
            return file;
        }
        /// <summary>
        /// The per-table reader of ReadXmlPartial finds each table's file by the name
        /// WriteXmlPartial gives that table.
        /// </summary>
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// From here to ContainsTerm96 every method has the same shape: fetch the string
            /// GetParameterName returns for a fixed numeric id, then test text with
            /// String.Contains. The comparison is ordinal and case-sensitive, and it matches
            /// anywhere in the text, including inside longer words.
            /// </summary>
            internal bool ContainsTerm01(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(980760));
            internal bool ContainsTerm02(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(980841));
            internal bool ContainsTerm03(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(980898));
            internal bool ContainsTerm04(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(980955));
            internal bool ContainsTerm05(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981004));
            internal bool ContainsTerm06(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981073));
            internal bool ContainsTerm07(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981098));
            internal bool ContainsTerm08(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981127));
            internal bool ContainsTerm09(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981166));
            internal bool ContainsTerm10(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981211));
            internal bool ContainsTerm11(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981258));
            internal bool ContainsTerm12(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981283));
            /// <summary>
            /// A null text throws NullReferenceException when Contains is called on it. A null term
            /// from GetParameterName makes Contains throw ArgumentNullException.
            /// </summary>
            internal bool ContainsTerm13(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981320));
            internal bool ContainsTerm14(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981367));
            internal bool ContainsTerm15(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981434));
            internal bool ContainsTerm16(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981491));
            internal bool ContainsTerm17(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981543));
            internal bool ContainsTerm18(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981582));
            internal bool ContainsTerm19(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981635));
            internal bool ContainsTerm20(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981684));
            internal bool ContainsTerm21(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981709));
            internal bool ContainsTerm22(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981768));
            internal bool ContainsTerm23(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981807));
            internal bool ContainsTerm24(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981830));
            /// <summary>
            /// If the looked-up term is empty, Contains returns true for every non-null text.
            /// </summary>
            internal bool ContainsTerm25(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981873));
            internal bool ContainsTerm26(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981904));
            internal bool ContainsTerm27(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981939));
            internal bool ContainsTerm28(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981966));
            internal bool ContainsTerm29(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(981999));
            internal bool ContainsTerm30(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982052));
            internal bool ContainsTerm31(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982067));
            internal bool ContainsTerm32(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982100));
            internal bool ContainsTerm33(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982123));
            internal bool ContainsTerm34(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982156));
            internal bool ContainsTerm35(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982187));
            internal bool ContainsTerm36(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982208));
            /// <summary>
            /// The lookup runs again on every call; nothing in these methods keeps the term between
            /// calls, so each test pays for one GetParameterName call.
            /// </summary>
            internal bool ContainsTerm37(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982231));
            internal bool ContainsTerm38(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982276));
            internal bool ContainsTerm39(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982319));
            internal bool ContainsTerm40(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982356));
            internal bool ContainsTerm41(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982371));
            internal bool ContainsTerm42(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982400));
            internal bool ContainsTerm43(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982457));
            internal bool ContainsTerm44(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982494));
            internal bool ContainsTerm45(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982521));
            internal bool ContainsTerm46(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982580));
            internal bool ContainsTerm47(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982611));
            internal bool ContainsTerm48(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982656));
            /// <summary>
            /// The ids rise from method to method, but each method holds its own literal. Changing
            /// one id affects only the method that contains it.
            /// </summary>
            internal bool ContainsTerm49(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982687));
            internal bool ContainsTerm50(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982724));
            internal bool ContainsTerm51(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982749));
            internal bool ContainsTerm52(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982784));
            internal bool ContainsTerm53(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982821));
            internal bool ContainsTerm54(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982872));
            internal bool ContainsTerm55(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982941));
            internal bool ContainsTerm56(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(982982));
            internal bool ContainsTerm57(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983023));
            internal bool ContainsTerm58(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983058));
            internal bool ContainsTerm59(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983085));
            internal bool ContainsTerm60(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983138));
            /// <summary>
            /// These methods read no field of DelegateCache; the result depends only on text and
            /// the looked-up term.
            /// </summary>
            internal bool ContainsTerm61(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983185));
            internal bool ContainsTerm62(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983228));
            internal bool ContainsTerm63(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983277));
            internal bool ContainsTerm64(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983360));
            internal bool ContainsTerm65(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983473));
            internal bool ContainsTerm66(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983562));
            internal bool ContainsTerm67(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983623));
            internal bool ContainsTerm68(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983680));
            internal bool ContainsTerm69(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983743));
            internal bool ContainsTerm70(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983812));
            internal bool ContainsTerm71(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983849));
            internal bool ContainsTerm72(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983898));
            /// <summary>
            /// As members of a private nested class, these methods can be reached only from code
            /// inside DataExchange.
            /// </summary>
            internal bool ContainsTerm73(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(983953));
            internal bool ContainsTerm74(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984014));
            internal bool ContainsTerm75(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984041));
            internal bool ContainsTerm76(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984078));
            internal bool ContainsTerm77(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984111));
            internal bool ContainsTerm78(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984130));
            internal bool ContainsTerm79(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984155));
            internal bool ContainsTerm80(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984194));
            internal bool ContainsTerm81(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984251));
            internal bool ContainsTerm82(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984288));
            internal bool ContainsTerm83(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984329));
            internal bool ContainsTerm84(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984364));
            /// <summary>
            /// The number in each method name follows declaration order only; it is not the id
            /// passed to GetParameterName.
            /// </summary>
            internal bool ContainsTerm85(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984399));
            internal bool ContainsTerm86(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984446));
            internal bool ContainsTerm87(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984479));
            internal bool ContainsTerm88(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984500));
            internal bool ContainsTerm89(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984535));
            internal bool ContainsTerm90(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984568));
            internal bool ContainsTerm91(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984611));
            internal bool ContainsTerm92(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984676));
            internal bool ContainsTerm93(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984707));
            internal bool ContainsTerm94(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984762));
            internal bool ContainsTerm95(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984823));
            /// <summary>
            /// As with the others, this returns false when text is shorter than the term, since
            /// Contains needs the whole term to appear in one piece.
            /// </summary>
            internal bool ContainsTerm96(string text) => text.Contains(ResourceStrings.StringTable.GetParameterName(984866));
        }
    }
}
