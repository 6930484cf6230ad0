/*
 * Reads a CSV text asset from Resources and splits each line into fields, returning either the
 * whole table or one field from every line, with double quotes stripped after splitting.
 */
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;
using System;

namespace Assets.Scripts
{
	public class StringReader
	{
		/// <summary>
		/// Matches a comma only when an even number of double quotes follows it to the end of the
		/// line, so commas inside quoted fields do not split.
		/// </summary>
		private static string pattern = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

		public static string[,] LoadCSV(string sFilePath)
		{
			TextAsset data = Resources.Load<TextAsset>(sFilePath);
			// Splits on CRLF or LF line endings, whichever the file was saved with.
			string[] lines = data.ToString().Split(new[] {"\r\n", "\n"}, StringSplitOptions.None);
			string[,] result = null;
			
			for (int y = 0; y < lines.Length; y++)
			{
				var values = Regex.Split(lines[y].Substring(0, lines[y].Length), pattern);

				if (y == 0)
				{
					result = new string[lines.Length, values.Length];
				}
				
				for (int x = 0; x < values.Length; x++)
				{
					result[y, x] = values[x].Replace("\"", string.Empty);
				}
			}
			return result;
		}

		/// <summary>
		/// Despite its name, line is a field index: the result holds that field from every line,
		/// e.g. 1 gives the second column.
		/// </summary>
		public static string[] LoadCSV(string sFilePath, int line)
		{
			TextAsset data = Resources.Load<TextAsset>(sFilePath);
			string[] lines = data.ToString().Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			string[] result = new string[lines.Length];

			for (int y = 0; y < lines.Length; y++)
			{
				var values = Regex.Split(lines[y].Substring(0, lines[y].Length), pattern);
				result[y] = values[line].Replace("\"", string.Empty);
			}
			return result;
		}

	}
}
