/*
 * Splits delimited text into fields and joins fields back into one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Solterix.Common.Text
{
    public class Utils
    {
        public static string[] SplitCSV(string expression, string delimiter = ",", string qualifier = "\"", bool ignoreCase = false)
        {
            /*
             * DELIM = Valid delimiter
             * QUAL = Qualifiers for text that may contain DELIM
             * 
             * The Regex will ignore delimiters if they are:
             * - within a pair of QUAL
             * */
            const string Pattern = @"{0}(?=(?:[^{1}]*{1}[^{1}]*{1})*(?![^{1}]*{1}))";

            var options = RegexOptions.Multiline | RegexOptions.Compiled;

            if (ignoreCase)
            {
                options = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled;
            }

            // The delimiter and qualifier are escaped, so characters such as | or . match
            // literally. A delimiter splits only when the rest of the text holds balanced
            // qualifiers: a,"b,c",d gives a, "b,c" and d, with the qualifiers kept.
            var pattern = String.Format(Pattern, Regex.Escape(delimiter), Regex.Escape(qualifier));
            var rx = new Regex(pattern, options);
            return rx.Split(expression);
        }

        public static string WriteCSV(List<string> dataList, char delimiter = ',')
        {
            // A delimiter inside a value gets a backslash in front of it, and no qualifiers are
            // added. For example, a and b,c join to a,b\,c.
            string[] modifiedData = dataList.Select(c => c.Contains(delimiter) ? c.Replace(delimiter.ToString(), @"\" + delimiter.ToString()) : c).ToArray();
            return String.Join(delimiter.ToString(), modifiedData);
        }
    }
}
