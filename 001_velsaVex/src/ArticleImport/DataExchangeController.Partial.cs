/*
 * Splits recipient text into lines, matches each against linePattern and merges the matches into
 * at most two entries keyed "to" and "cc". Each entry is a four-slot array of descriptions,
 * addresses, numbers and selector, with the first three joined by ", ".
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ArticleImport
{
    internal partial class ArticleConnectionController : velsaVex.DataExchange.DataExchangeBaseController
    {
        public ArticleConnectionController()
        {
        }

        // A line is "[name,]address[,number[,selector]]"; the address may carry a "cc:" prefix.
        private static readonly Regex linePattern = new Regex(
            @"^(?:(?<descr>[^,]*),)?\s*(?<email>(?:\w+:)?\w[-._+\w]*\w@\w[-._\w]*\w\.\w{2,})\s*(?:,(?<no>[^,]*)(?:,(?<selector>[^,]*?))?)?\s*$", RegexOptions.IgnoreCase);

        private Dictionary<string, string[]> ParseLines(string emails)
        {
            var emailSearchDescr = new Dictionary<string, string[]>();

            // Null, empty or the literal "deleted" input yields an empty dictionary.
            if (string.IsNullOrEmpty(emails) || emails == "deleted")
            {
                return emailSearchDescr;
            }

            // Only '\n' splits lines; a trailing '\r' is consumed by the pattern's final \s*.
            // Lines that fail to match are skipped.
            string[] csv = emails.Contains("\n")
                ? emails.Split('\n') // name,email cvs list
                : new[] { emails }; // single plain email

            foreach (var line in csv)
            {
                var match = linePattern.Match(line);
                if (match.Success)
                {
                    var descr = match.Groups["descr"].Value.Trim();
                    var email = match.Groups["email"].Value.Trim();

                    // Any prefix word before the colon counts as cc, and the prefix stays in the
                    // stored address.
                    string recipientType = email.Contains(":") ? "cc" : "to";

                    string no = match.Groups["no"].Success ? match.Groups["no"].Value.Trim() : "";
                    var selector = match.Groups["selector"].Value;

                    if (emailSearchDescr.TryGetValue(recipientType, out var list))
                    {
                        descr    = string.IsNullOrEmpty(list[0]) ? descr    : $"{list[0]}, {descr}";
                        email    = string.IsNullOrEmpty(list[1]) ? email    : $"{list[1]}, {email}";
                        no       = string.IsNullOrEmpty(list[2]) ? no       : $"{list[2]}, {no}";
                        selector = string.IsNullOrEmpty(list[3]) ? selector : list[3];
                    }
                    emailSearchDescr[recipientType] = new[] { descr, email, no, selector };
                }
            }

            return emailSearchDescr;
        }
    }
}
