/*
 * Turns free-text size strings into length, width and height values under the keys "l", "w" and
 * "h". ParseMeasurements looks for marker substrings and sends the text to one of three splitters,
 * each of which strips " (mm)" and trailing spaces first. It then parses the first three pieces to
 * double, using 0 for any piece that is missing or fails to parse. ParseDimensions does the same
 * but only ever splits on 'x'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using velsaVex.DataExchange;
using System.Net.Http;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Every key except the empty-string one comes from StringTable.GetParameterName. Because
        /// the initializer uses indexer assignment, two keys that resolve to the same string would
        /// overwrite each other silently instead of throwing.
        /// </summary>
        Dictionary<string, List<string>> languageColumns = new Dictionary<string, List<string>>
        {
            [StringTable.GetParameterName(1047312)] = new List<string>
            {
                StringTable.GetParameterName(929709), StringTable.GetParameterName(918220), StringTable.GetParameterName(1026816),
            },
            [""] = new List<string>
            {
                StringTable.GetParameterName(918209)
            },
            [StringTable.GetParameterName(1047317)] = new List<string>
            {
                StringTable.GetParameterName(918242)
            },
            [StringTable.GetParameterName(1047320)] = new List<string>
            {
                StringTable.GetParameterName(918264)
            },
            [StringTable.GetParameterName(1047323)] = new List<string>
            {
                StringTable.GetParameterName(918253)
            }
        };

        #region private populate methods
        /// <summary>
        /// Example: "120x80x40 (mm)" becomes "120x80x40" and then l=120, w=80, h=40. Null or empty
        /// input keeps the default "0" pieces, so every value is 0.
        /// </summary>
        private Dictionary<string, double> ParseDimensions(string dimension)
        {
            string[] array = { "0", "0", "0" };
            if (!string.IsNullOrEmpty(dimension))
            {
                // The suffix is removed before trimming so that a space left in front of it is
                // trimmed too. Only the exact text " (mm)" is matched.
                dimension = dimension.Replace(" (mm)", "");
                dimension = dimension.TrimEnd(new char[] { ' ' });
                // The split uses lowercase 'x' only, so "120X80" stays one piece, fails
                // Double.Parse, and gives length 0.
                array = dimension.Split(new char[] { 'x' });
            }
            Dictionary<string, double> result = new Dictionary<string, double>();
            double length;
            // Each axis has its own try block, so one bad or missing piece (an
            // IndexOutOfRangeException when there are fewer than three) zeroes only that axis.
            // Pieces after the third are ignored.
            try
            {
                length = Double.Parse(array[0]);
            }
            catch
            {
                length = 0.0;
            }
            double width;
            try
            {
                width = Double.Parse(array[1]);
            }
            catch
            {
                width = 0.0;
            }
            double height;
            try
            {
                height = Double.Parse(array[2]);
            }
            catch
            {
                height = 0.0;
            }
            result.Add("l", length);
            result.Add("w", width);
            result.Add("h", height);
            return result;
        }

        private Dictionary<string, double> ParseMeasurements(string dimension)
        {
            string[] array = { "0", "0", "0" };
            // Unlike ParseDimensions, input that is only whitespace is treated as empty here.
            if (!string.IsNullOrWhiteSpace(dimension))
            {
                // If a splitter throws, array is never reassigned and keeps its "0" defaults, so
                // the whole result becomes 0,0,0.
                try
                {
                    // The check for "H" is case-sensitive and runs first, so text that matches
                    // both marker groups goes to SplitMixedSizes.
                    if (dimension.Contains(StringTable.GetParameterName(1046422)) || dimension.Contains("H"))
                    {
                        array = SplitMixedSizes(dimension);
                    }
                    else if (dimension.Contains(StringTable.GetParameterName(1046427)) || dimension.Contains(StringTable.GetParameterName(1026665)) || dimension.Contains(StringTable.GetParameterName(1046432)))
                    {
                        array = ParseAssignedSizes(dimension);
                    }
                    else
                    {
                        array = SplitDimensionsByX(dimension);
                    }
                }
                catch
                {
                }
            }

            // SplitMixedSizes can leave null slots. Double.Parse(null) throws, and the catch below
            // turns it into 0.
            Dictionary<string, double> result = new Dictionary<string, double>();
            double length;
            try
            {
                length = Double.Parse(array[0]);
            }
            catch
            {
                length = 0.0;
            }
            double width;
            try
            {
                width = Double.Parse(array[1]);
            }
            catch
            {
                width = 0.0;
            }
            double height;
            try
            {
                height = Double.Parse(array[2]);
            }
            catch
            {
                height = 0.0;
            }
            result.Add("l", length);
            result.Add("w", width);
            result.Add("h", height);
            return result;
        }

        /// <summary>
        /// Pieces containing "H" are split again on 'h' and 'H' and trimmed of spaces and dots. A
        /// fourth non-empty piece overflows newPd and throws, while unfilled slots stay null and
        /// later parse to 0.
        /// </summary>
        private string[] SplitMixedSizes(string dimension)
        {
            string[] pd = { "0", "0", "0" };
            if (!string.IsNullOrEmpty(dimension))
            {
                dimension = dimension.Replace(" (mm)", "");
                dimension = dimension.TrimEnd(new char[] { ' ' });
                pd = dimension.Split(new char[] { 'x' });

                string[] newPd = new string[3];
                int n = 0;
                // Example: "100x50 H30" splits on 'x' into "100" and "50 H30". The second piece
                // holds "H", so it splits into "50 " and "30", which are trimmed. The result is
                // 100, 50, 30.
                foreach (string item in pd)
                {
                    if (!item.Contains("H"))
                    {
                        // Pieces without an uppercase H are copied as they are, without trimming.
                        // Double.Parse still accepts spaces around a number.
                        newPd[n] = item;
                        n++;
                    }
                    else
                    {
                        string[] ps = item.Split(new char[] { 'h', 'H' });
                        foreach (string i in ps)
                        {
                            if (!string.IsNullOrEmpty(i))
                            {
                                newPd[n] = i.Trim(new char[] { ' ', '.' });
                                n++;
                            }
                        }
                    }
                }
                pd = newPd;
            }
            return pd;
        }

        /// <summary>
        /// Each space-separated token is read as name=value and placed by the letter it contains.
        /// Example: "l=200 w=100 h=50" gives 200, 100, 50.
        /// </summary>
        private string[] ParseAssignedSizes(string dimension)
        {
            string[] pd = { "0", "0", "0" };
            if (!string.IsNullOrEmpty(dimension))
            {
                dimension = dimension.Replace(" (mm)", "");
                dimension = dimension.TrimEnd(new char[] { ' ' });
                pd = dimension.Split(new char[] { ' ' });
                // A slot that no token names stays "0" and parses to 0.
                string[] newPd = { "0", "0", "0" };
                int n = 0;
                foreach (string item in pd)
                {
                    // The 'h' test comes before the 'l' test, so a token containing both letters
                    // fills height. Any token with neither letter fills width.
                    if (item.Contains("h"))
                    {
                        // A token without '=' makes ps[1] throw. That includes the empty tokens
                        // produced by double spaces. ParseMeasurements catches the exception and
                        // returns zeros for all three axes.
                        string[] ps = item.Split(new char[] { '=' });
                        newPd[2] = ps[1];
                    }
                    else if (item.Contains("l"))
                    {
                        string[] ps = item.Split(new char[] { '=' });
                        newPd[0] = ps[1];
                    }
                    else
                    {
                        string[] ps = item.Split(new char[] { '=' });
                        newPd[1] = ps[1];
                    }
                    n++;
                }
                pd = newPd;
            }
            return pd;
        }

        /// <summary>
        /// Returns the raw pieces, which may number more or fewer than three. The caller reads only
        /// the first three and turns missing ones into 0.
        /// </summary>
        private string[] SplitDimensionsByX(string dimension)
        {
            string[] pd = { "0", "0", "0" };
            if (!string.IsNullOrEmpty(dimension))
            {
                dimension = dimension.Replace(" (mm)", "");
                dimension = dimension.TrimEnd(new char[] { ' ' });
                pd = dimension.Split(new char[] { 'x' });
            }
            return pd;
        }

        #endregion
    }
}
