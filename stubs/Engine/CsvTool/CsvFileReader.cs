// Stand-in for the CsvFileReader of the CSV library the game shipped (only its EmptyLineBehavior enum is in the tree).
// Reads comma-separated rows with quoted fields ("" inside quotes is a quote; a quoted field may span lines).
// The enum lives in the game's assembly, so it comes in as an Enum and is read by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CsvTool
{
	public class CsvFileReader : IDisposable
	{
		readonly StreamReader _reader;
		readonly string _emptyLineBehavior;

		public CsvFileReader(Stream stream, Enum emptyLineBehavior)
		{
			_reader = new StreamReader(stream, Encoding.UTF8, true);
			_emptyLineBehavior = emptyLineBehavior.ToString();
		}

		/// <summary>Reads the next row into <paramref name="columns"/>; false at the end of the file.</summary>
		public bool ReadRow(List<string> columns)
		{
			if (columns == null) throw new ArgumentNullException(nameof(columns));
			columns.Clear();
			string line;
			while ((line = _reader.ReadLine()) != null && line.Length == 0)
			{
				switch (_emptyLineBehavior)
				{
					case "NoColumns": return true;
					case "EmptyColumn": columns.Add(""); return true;
					case "EndOfFile": return false;
				}
			}
			if (line == null) return false;
			var field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; ; i++)
			{
				if (i == line.Length)
				{
					if (!quoted) break;
					string next = _reader.ReadLine();
					if (next == null) break;
					field.Append('\n');
					line = next;
					i = -1;
					continue;
				}
				char c = line[i];
				if (quoted)
				{
					if (c != '"') field.Append(c);
					else if (i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',')
				{
					columns.Add(field.ToString());
					field.Clear();
				}
				else field.Append(c);
			}
			columns.Add(field.ToString());
			return true;
		}

		public void Dispose() { _reader.Dispose(); }
	}
}
