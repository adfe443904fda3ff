/*
 * A single shared instance exposes small one-argument methods whose signatures suit predicate and
 * selector delegates over query-string-like entries (string key, string array value), plain names,
 * DataTables, reflected attributes, descriptions, navigation links and sweep profiles. Most are
 * pure projections or tests: name filters reject strings containing fragments looked up from
 * StringTable, and attribute tests compare an attribute type's simple name case-insensitively. Two
 * members change or emit something: TruncateDescription caps a description's full text at 2000
 * characters in place, and the two logging methods write an exception and its immediate inner
 * exception through DataExchangeWriteLog. No method reads or writes instance state, so which
 * caller uses the shared instance does not affect results.
 */
using ArticleImport;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        protected internal sealed partial class DelegateCache
        {
            /// <summary>
            /// Created once when the type initializes; because no member keeps state, every caller
            /// can share this object and bind its methods as delegates.
            /// </summary>
            internal static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>
            /// Hands back the entry's own array reference, so a caller that modifies the returned
            /// array modifies the array held by the entry.
            /// </summary>
            internal string[] GetValuesFromEntry(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// True when the key starts with the text StringTable returns for 22466; the lookup
            /// runs on every call, and StartsWith with no comparison argument compares
            /// culture-sensitively, while a null key throws.
            /// </summary>
            internal bool KeyHasPrefixOne(KeyValuePair<string, string[]> entry)
            {
                return entry.Key.StartsWith(StringTable.GetParameterName(22466));
            }

            internal string GetKeyFromEntry(KeyValuePair<string, string[]> entry)
            {
                return entry.Key;
            }

            /// <summary>
            /// Same projection as GetValuesFromEntry.
            /// </summary>
            internal string[] GetValuesFromEntryTwo(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// Same test and same lookup as KeyHasPrefixOne.
            /// </summary>
            internal bool KeyHasPrefixTwo(KeyValuePair<string, string[]> entry)
            {
                return entry.Key.StartsWith(StringTable.GetParameterName(22466));
            }

            internal string GetKeyFromEntryTwo(KeyValuePair<string, string[]> entry)
            {
                return entry.Key;
            }

            internal string[] GetValuesFromEntryThree(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// Same shape as KeyHasPrefixOne but with the prefix StringTable returns for 17748.
            /// </summary>
            internal bool KeyHasPrefixThree(KeyValuePair<string, string[]> entry)
            {
                return entry.Key.StartsWith(StringTable.GetParameterName(17748));
            }

            internal string GetKeyFromEntryThree(KeyValuePair<string, string[]> entry)
            {
                return entry.Key;
            }

            internal string[] GetValuesFromEntryFour(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// Identical test to KeyHasPrefixThree.
            /// </summary>
            internal bool KeyHasPrefixFour(KeyValuePair<string, string[]> entry)
            {
                return entry.Key.StartsWith(StringTable.GetParameterName(17748));
            }

            internal string GetKeyFromEntryFour(KeyValuePair<string, string[]> entry)
            {
                return entry.Key;
            }

            internal string[] GetValuesFromEntryFive(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// Prefix test against the text StringTable returns for 20237; otherwise it behaves
            /// like the other prefix tests.
            /// </summary>
            internal bool KeyHasPrefixFive(KeyValuePair<string, string[]> entry)
            {
                return entry.Key.StartsWith(StringTable.GetParameterName(20237));
            }

            internal string GetKeyFromEntryFive(KeyValuePair<string, string[]> entry)
            {
                return entry.Key;
            }

            internal string[] GetValuesFromEntrySix(KeyValuePair<string, string[]> entry)
            {
                return entry.Value;
            }

            /// <summary>
            /// True only when the name contains neither fragment; Contains compares ordinally and
            /// case-sensitively, and because &amp;&amp; short-circuits, a name holding the first
            /// fragment returns false without the second lookup running.
            /// </summary>
            internal bool IsAllowedNameOne(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            /// <summary>
            /// For a path that does not exist, File.GetLastWriteTimeUtc returns a fixed default
            /// time instead of throwing, so callers comparing times see that value rather than an
            /// error.
            /// </summary>
            internal DateTime GetFileWriteTimeUtc(string filePath)
            {
                return File.GetLastWriteTimeUtc(filePath);
            }

            /// <summary>
            /// Projects the key of a string-to-string pair; paired with GetPairValue.
            /// </summary>
            internal string GetPairKey(KeyValuePair<string, string> pair)
            {
                return pair.Key;
            }

            /// <summary>
            /// Projects the value of a string-to-string pair, which may be null.
            /// </summary>
            internal string GetPairValue(KeyValuePair<string, string> pair)
            {
                return pair.Value;
            }

            /// <summary>
            /// Stricter than IsAllowedNameOne: a third fragment (1017389) also disqualifies the
            /// name, so a name passing IsAllowedNameOne can still fail here.
            /// </summary>
            internal bool IsAllowedNameTwo(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566))
                    && !name.Contains(StringTable.GetParameterName(1017389));
            }

            /// <summary>
            /// Same two-fragment test as IsAllowedNameOne.
            /// </summary>
            internal bool IsAllowedNameThree(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameFour(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameFive(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            /// <summary>
            /// Opposite sense to the filters above: true when the name does contain the fragment
            /// for 1232732.
            /// </summary>
            internal bool ContainsMarkerText(string name)
            {
                return name.Contains(StringTable.GetParameterName(1232732));
            }

            /// <summary>
            /// Same two-fragment test as IsAllowedNameOne.
            /// </summary>
            internal bool IsAllowedNameSix(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameSeven(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameEight(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameNine(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            /// <summary>
            /// Strictest name filter: four fragments are checked left to right, and the first one
            /// found ends evaluation with false, so only a name containing none of the four passes.
            /// </summary>
            internal bool IsAllowedNameTen(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566))
                    && !name.Contains(StringTable.GetParameterName(948300))
                    && !name.Contains(StringTable.GetParameterName(1017389));
            }

            internal bool IsAllowedNameEleven(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            /// <summary>
            /// Selects a DataTable's TableName, for example to collect the names of a DataSet's
            /// tables.
            /// </summary>
            internal string GetTableName(DataTable table)
            {
                return table.TableName;
            }

            /// <summary>
            /// Same two-fragment test as IsAllowedNameOne.
            /// </summary>
            internal bool IsAllowedNameTwelve(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            internal bool IsAllowedNameThirteen(string name)
            {
                return !name.Contains(StringTable.GetParameterName(952014))
                    && !name.Contains(StringTable.GetParameterName(926566));
            }

            /// <summary>
            /// True when the fragment for 1232741 is absent; a null name throws.
            /// </summary>
            internal bool LacksSpecialMarker(string name)
            {
                return !name.Contains(StringTable.GetParameterName(1232741));
            }

            /// <summary>
            /// Compares the attribute type's simple Name, without namespace, ignoring case, so any
            /// attribute type whose simple name equals one of the three looked-up names matches.
            /// </summary>
            internal bool IsIgnoredAttributeOne(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeTwo(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeThree(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeFour(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Checks only the first two names; an attribute named by the third lookup (1232876)
            /// returns false here but true in IsIgnoredAttributeOne.
            /// </summary>
            internal bool IsIgnoredAttributeFive(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeSix(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeSeven(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Matches only the third name, the one the two-name checks leave out.
            /// </summary>
            internal bool IsNamedAttributeOnly(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeEight(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeNine(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            internal bool IsIgnoredAttributeTen(CustomAttributeData attribute)
            {
                return attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232790), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232827), StringComparison.OrdinalIgnoreCase)
                    || attribute.AttributeType.Name.Equals(StringTable.GetParameterName(1232876), StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Changes the passed object in place and returns nothing; a 2500-character text
            /// becomes its first 2000 characters, while a 150-character text is rebuilt unchanged
            /// because Substring(0, 150) covers it all.
            /// </summary>
            internal void TruncateDescription(ArticoloDescrizione description)
            {
                // Null or empty text is left as it is, which also keeps Substring from being
                // called on null.
                if (!string.IsNullOrEmpty(description.DescrizCompleta))
                {
                    // The conditional keeps the length argument within range, so Substring never
                    // throws for short text.
                    description.DescrizCompleta = description.DescrizCompleta.Substring(0, description.DescrizCompleta.Length > 2000 ? 2000 : description.DescrizCompleta.Length);
                }
            }

            /// <summary>
            /// Follows one link only; the caller gets the next item's Id, or null when there is no
            /// next item, and a null navigation argument throws.
            /// </summary>
            internal Guid? GetNextNavigationId(Navigazione navigation)
            {
                Navigazione next = navigation.Next;
                if (next == null)
                {
                    return null;
                }
                return next.Id;
            }

            /// <summary>
            /// Exact enum match; Root and Configuration profiles return false here.
            /// </summary>
            internal bool IsFolderProfile(SweepProfile profile)
            {
                return profile.ProfileType == ProfileType.Folder;
            }

            internal Guid GetSweepProfileId(SweepProfile profile)
            {
                return profile.Id;
            }

            /// <summary>
            /// Any profile without Parent_Id counts as true whatever its type; a profile with a
            /// parent counts only when its type is Root or Configuration.
            /// </summary>
            internal bool IsConfigurationOrRootProfile(SweepProfile profile)
            {
                if (!profile.Parent_Id.HasValue)
                {
                    return true;
                }
                if (profile.ProfileType == ProfileType.Root)
                {
                    return true;
                }
                return profile.ProfileType == ProfileType.Configuration;
            }

            internal Guid GetSweepProfileIdTwo(SweepProfile profile)
            {
                return profile.Id;
            }

            /// <summary>
            /// Unlike IsConfigurationOrRootProfile, a profile with no parent and another type
            /// returns false here.
            /// </summary>
            internal bool IsConfigurationProfile(SweepProfile profile)
            {
                return profile.ProfileType == ProfileType.Configuration;
            }

            /// <summary>
            /// Writes two or four entries in order: message, then full ToString text, for the
            /// exception and, when present, its direct inner exception; deeper inner exceptions
            /// appear only inside the ToString texts. RowNumber is -1 throughout.
            /// </summary>
            internal void LogExceptionChain(Exception exception)
            {
                new DataExchangeWriteLog { ProcessName = StringTable.GetParameterName(989239), RowNumber = -1, ErrorMessage = exception.Message }.Write();
                new DataExchangeWriteLog { ProcessName = StringTable.GetParameterName(989304), RowNumber = -1, ErrorMessage = exception.ToString() }.Write();
                // Without this check, reading InnerException.Message would throw a
                // NullReferenceException while the first exception is still being logged.
                if (exception.InnerException != null)
                {
                    new DataExchangeWriteLog { ProcessName = StringTable.GetParameterName(989369), RowNumber = -1, ErrorMessage = exception.InnerException.Message }.Write();
                    new DataExchangeWriteLog { ProcessName = StringTable.GetParameterName(989434), RowNumber = -1, ErrorMessage = exception.InnerException.ToString() }.Write();
                }
            }

            /// <summary>
            /// Same four-entry sequence as LogExceptionChain, but each entry carries its own fixed
            /// ErrorID (5992 to 5995), and both outer entries share one process name while both
            /// inner entries share another.
            /// </summary>
            internal void LogExceptionChainWithIds(Exception exception)
            {
                new DataExchangeWriteLog { ErrorID = 5992, ProcessName = StringTable.GetParameterName(1003417), RowNumber = -1, ErrorMessage = exception.Message }.Write();
                new DataExchangeWriteLog { ErrorID = 5993, ProcessName = StringTable.GetParameterName(1003417), RowNumber = -1, ErrorMessage = exception.ToString() }.Write();
                // The inner entries are skipped entirely when there is no inner exception, so
                // ErrorIDs 5994 and 5995 only appear together with 5992 and 5993.
                if (exception.InnerException != null)
                {
                    new DataExchangeWriteLog { ErrorID = 5994, ProcessName = StringTable.GetParameterName(1232915), RowNumber = -1, ErrorMessage = exception.InnerException.Message }.Write();
                    new DataExchangeWriteLog { ErrorID = 5995, ProcessName = StringTable.GetParameterName(1232915), RowNumber = -1, ErrorMessage = exception.InnerException.ToString() }.Write();
                }
            }
        }
    }
}
