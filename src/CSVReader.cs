/*
 * Parses CSV text into one dictionary per data row, keyed by the column names on the first line.
 * Lines split on any newline form, and fields split on commas that sit outside double quotes. Each
 * field loses its surrounding quotes and all backslashes. A column name that appears more than
 * once collects its non-empty values into a List<string>, while other columns hold a plain string.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class CSVReader
{
	/// <summary>
	/// A comma matches only when an even number of quotes follows it, so a comma inside a quoted
	/// field does not split the field.
	/// </summary>
	static string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
	static char[] TRIM_CHARS = { '\"' };
	static string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";

	public static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> Read (string file)
	{
		var list = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> ();
		var lines = Regex.Split (file, LINE_SPLIT_RE);

		// Header-only or empty text yields an empty list.
		if (lines.Length <= 1)
			return list;

		var header = Regex.Split (lines [0], SPLIT_RE);
		for (var i = 1; i < lines.Length; i++) {

			var values = Regex.Split (lines [i], SPLIT_RE);
			// Rows whose first field is empty, such as a trailing blank line, are skipped
			// entirely.
			if (values.Length == 0 || values [0] == "")
				continue;

			var entry = new System.Collections.Generic.Dictionary <string, object> ();
			// Extra values or extra headers are dropped, e.g. 3 headers and 5 values keep 3
			// entries.
			for (var j = 0; j < header.Length && j < values.Length; j++) {
				// The second value under a repeated header turns the stored string into a list,
				// and empty values are left out of that list.
				if (entry.ContainsKey (header [j]) && entry [header [j]] is string) {
					var prevVal = (string)entry [header [j]];
					var repeatedValues = new System.Collections.Generic.List<string> ();
					addToList (repeatedValues, prevVal);
					addToList (repeatedValues, getFinalValue (values [j]));
					entry [header [j]] = repeatedValues;
				} else if (entry.ContainsKey (header [j]) && entry [header [j]] is System.Collections.Generic.List<string>) {
					var prevVal = (System.Collections.Generic.List<string>)entry [header [j]];
					addToList (prevVal, getFinalValue (values [j]));
				} else {
					entry [header [j]] = getFinalValue (values [j]);
				}
				
			}
			list.Add (entry);
		}
		return list;
	}

	private static string getFinalValue (string value)
	{
		return value.TrimStart (TRIM_CHARS).TrimEnd (TRIM_CHARS).Replace ("\\", "");
	}

	private static void addToList (System.Collections.Generic.List<string> list, string value)
	{
		if (!string.IsNullOrEmpty (value)) {
			list.Add (value);
		}
	}
}
