/*
 * Shared base for MRZ parsers: holds the field dictionary and splits scanned text into rows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SELVARIA.MRZ
{
	abstract class MRBase : IParser
	{
		protected Dictionary<string, string> _fields = new Dictionary<string, string>();

		public abstract ParserResult Parse(string normalizedText, string scannedText);
		protected static string[] SplitTracks(string text)
		{
			// "\r\n" is tried before "\r" so a CRLF splits once, and "\n\n" swallows a blank line
			// between rows.
			string[] rows = Regex.Split(text, "\r\n|\n\n|\r|\n");
			return Methods.CleanupTracks(rows).ToArray();
		}

		/// <summary>
		/// Only restores the debug indent level.
		/// </summary>
		protected static void Error(int indent, Exception ex)
		{
			System.Diagnostics.Debug.IndentLevel = indent;
		}
	}
}
