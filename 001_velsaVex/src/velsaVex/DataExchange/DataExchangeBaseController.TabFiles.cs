/*
 * Rewrites a tab-separated file in place, read as ASCII, with trailing spaces cut from each field.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace velsaVex.DataExchange
{
    /// <summary>The tab file routine of the price list import, moved out of DataExchangeBaseController.ExportBrandData2 (out).</summary>
    public partial class DataExchangeBaseController
    {
        private void NormalizeTabFile(string sFile)
        {
            try
            {
                IEnumerable<string> fileContents = ReadLines(sFile, Encoding.ASCII);
                List<string> fileContentsTrimmed = new List<string>();
                foreach (string line in fileContents)
                {
                    string[] fields = line.Split('\t');
                    string newLine = "";
                    for (int f = 0; f < fields.Length; f++)
                    {           
                        // Only trailing spaces are cut; leading spaces are kept.
                        fields[f] = fields[f].TrimEnd(' ');
                        newLine += "\t" + fields[f];
                    }
                    // Removes every leading tab, so leading empty fields are dropped too. "\tx "
                    // becomes "x", and "a \t\tb " becomes "a\t\tb".
                    newLine = newLine.TrimStart('\t');
                    fileContentsTrimmed.Add(String.Format(@"{0}", newLine));
                }
                // WriteAllLines without an encoding writes UTF-8.
                System.IO.File.WriteAllLines(sFile, fileContentsTrimmed);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
