/*
 * Copies from the input's current position to its end in 8 KB chunks, and stops when Read returns
 * 0.
 */
using System.IO;

namespace Solterix.Common
{
	public class StreamHelper
	{
		public static void Copy(Stream input, Stream output)
		{
			byte[] buffer = new byte[8192];
			int len;
			while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, len);
			}
		}
	}
}
