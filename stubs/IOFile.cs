// Stand-in for the IOFile of the LanraNor.Utilities library, which can't be had here:
// reads and writes a whole text file as UTF-8.
using System;
using System.IO;
using System.Text;

namespace LanraNor.Utilities.IO
{
	/// <summary>
	/// Whole text file reads and writes.
	/// </summary>
	public class IOFile
	{
		public string ReadFileToString(string path)
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}

		public void WriteStringToFile(string content, string path)
		{
			File.WriteAllText(path, content, new UTF8Encoding(false));
		}
	}
}
