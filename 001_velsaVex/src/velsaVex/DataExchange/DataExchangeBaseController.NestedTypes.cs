/*
 * Nested helpers for the controller: a key/value upsert against the context's PreferenzeUtenti
 * set, two comparers that order strings and Navigazione records by their numeric content, and
 * plain property carriers. The comparers keep no state, so one instance can serve any sort call,
 * while UpsertPreference works only through the context it is handed.
 */
using System;
using velsaVex.Models;
using System.Linq;
using System.Net.Configuration;
using System.Net.Http;
using System.Web.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Collections.Generic;
using System.Xml.XPath;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json.Linq;
using System.Data.Entity;
using System.Text.RegularExpressions;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Looks up the first preference whose Chiave matches and either adds a new entry or
        /// overwrites Valore in place; nothing here commits the change, so the caller's context
        /// must still be saved.
        /// </summary>
        private static void UpsertPreference(string cpref_Chiave, string cpref_Valore, ref DAL.IQuoteContext iqEntity)
        {
            PreferenzeUtente wPref =
                (from p in iqEntity.PreferenzeUtenti
                 where p.Chiave.Equals(cpref_Chiave)
                 select p).FirstOrDefault();
            if (wPref == null)
            {
                iqEntity.PreferenzeUtenti.Add(
                    new PreferenzeUtente { Chiave = cpref_Chiave, Valore = cpref_Valore });
            }
            else
            {
                wPref.Valore = cpref_Valore;
            }
        }

        public class PubblicaVersioneRequest
        {
            public string VersioneBackoffice { get; set; }
            public string VersioneClient { get; set; }
            public bool Test { get; set; }
        }

        /// <summary>
        /// Orders integer strings numerically ahead of every non-integer string, and compares
        /// non-integers case-insensitively, e.g. "9" &lt; "10" &lt; "abc" and "abc" &lt; "ABD".
        /// </summary>
        internal class NumericAwareStringComparer : IComparer<string>
        {
            /// <summary>
            /// Only FormatException is caught, so a value outside the Int32 range throws
            /// OverflowException to the caller instead of returning false.
            /// </summary>
            public static bool IsInteger(object value)
            {
                try
                {
                    int i = Convert.ToInt32(value.ToString());
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            public int Compare(string s1, string s2)
            {
                if (IsInteger(s1)){
                    if (IsInteger(s2)){
                        // Both sides parse, so they are compared as numbers: "10" vs "9" gives 1
                        // even though "10" sorts first as text.
                        if (Convert.ToInt32(s1)>Convert.ToInt32(s2)){
                            return 1;
                        }else if (Convert.ToInt32(s1) < Convert.ToInt32(s2))
                        {
                            return -1;
                        }
                        else if (Convert.ToInt32(s1) == Convert.ToInt32(s2))
                        {
                            return 0;
                        }
                    }
                }
                // Mixed case: an integer always precedes a non-integer, so "7" vs "abc" gives -1
                // and the reverse gives 1.
                if (IsInteger(s1))
                {
                    if (!IsInteger(s2)) { 
                        return -1;
                    }
                }
                if (!IsInteger(s1))
                {
                    if (IsInteger(s2))
                    {
                        return 1;
                    }
                }
                // Reached only when neither side parses as an integer.
                return String.Compare(s1, s2, true);
            }
        }

        internal class NavigationComparer : IComparer<Navigazione>
        {


            /// <summary>
            /// Compares the first run of digits in each IdSupplier, treating null as empty; if
            /// either side has no digits the pair counts as equal. Example: "S12" vs "A3" gives 12
            /// vs 3, a positive result.
            /// </summary>
            public int Compare(Navigazione x, Navigazione y)
            {
                int result = 0;
                if (result == 0)
                {
                    Regex regexObj = new Regex("\\d+");
                    Match matchResults = regexObj.Match(x.IdSupplier != null ? x.IdSupplier : "");
                    Match matchResults2 = regexObj.Match(y.IdSupplier != null ? y.IdSupplier : "");
                    if (matchResults.Success)
                    {
                        if (matchResults2.Success)
                        {
                            int i = int.Parse(matchResults.Groups[0].Value);
                            result = i.CompareTo(int.Parse(matchResults2.Groups[0].Value));
                            // Equal numbers fall back to comparing the whole IdSupplier text, so
                            // "S12" and "T12" are still told apart.
                            if (result == 0)
                            {
                                result = (x.IdSupplier != null ? x.IdSupplier : "").CompareTo(y.IdSupplier != null ? y.IdSupplier : "");
                            }
                        }
                    }

                }
                return result;
            }
        }

        /// <summary>
        /// Carries a file name, its hash and a CommonFilesRequired value with no logic of its own.
        /// </summary>
        public class FileHashUpsertItem
        {
            string _FileName;
            public string FileName
            {
                get
                {
                    return _FileName;
                }
                set
                {
                    _FileName = value;
                }
            }
            string _FileHash;
            public string FileHash
            {
                get
                {
                    return _FileHash;
                }
                set
                {
                    _FileHash = value;
                }
            }

            string _CommonFilesRequired;
            public string CommonFilesRequired
            {
                get
                {
                    return _CommonFilesRequired;
                }
                set
                {
                    _CommonFilesRequired = value;
                }
            }
        }
    }

}
