using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits CSV text into rows of fields: a row per line (LF or CRLF), fields split on commas, a
/// quoted field kept whole with its commas, line breaks and doubled quotes. Row 0 is the header,
/// which the table loaders skip. No empty row is returned for a trailing line break.
/// </summary>
public static class CsvParser2
{
	public static string[][] Parse(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool rowHasData = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else if (c == '"') quoted = false;
				else field.Append(c);
				continue;
			}
			if (c == '"') { quoted = true; rowHasData = true; }
			else if (c == ',') { fields.Add(field.ToString()); field.Length = 0; rowHasData = true; }
			else if (c == '\r' || c == '\n')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				if (rowHasData || field.Length > 0)
				{
					fields.Add(field.ToString());
					rows.Add(fields.ToArray());
				}
				fields.Clear(); field.Length = 0; rowHasData = false;
			}
			else { field.Append(c); rowHasData = true; }
		}
		if (rowHasData || field.Length > 0)
		{
			fields.Add(field.ToString());
			rows.Add(fields.ToArray());
		}
		return rows.ToArray();
	}
}
