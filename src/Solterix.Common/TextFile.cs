using System;
using System.IO;

namespace Solterix.Common
{
    public class TextFile
    {
        /// <summary>
        /// Get content of text file
        /// </summary>
        /// <param name="filename">filename of file</param>
        /// <param name="maxSize">maximum size to load</param>
        /// <returns></returns>
        public static string GetText(string filename, long maxSize = Int64.MaxValue)
        {
            string ret = "";
            using (StreamReader reader = new StreamReader(filename))
            {
                // Compares byte length, not characters. An oversized file yields "", the same as
                // an empty file.
                if (reader.BaseStream.Length <= maxSize)
                {
                    ret = reader.ReadToEnd();
                }
            }
            return ret;
        }
    }
}
