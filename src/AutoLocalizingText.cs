using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Texts of the game by key, read from the "Localization" CSV in Resources: the first column is the
/// key and there is one column per language, named in the header row as SystemLanguage names
/// ("Key,English,Spanish..."). GetText answers in Data.Language, or in English where that language
/// has no column or an empty cell.
/// </summary>
public static class AutoLocalizingText
{
	private static string tableName = "Localization";
	private static string defaultLanguage = "English";

	private static List<string> languages;
	private static Dictionary<string, List<string>> texts;

	/// <summary>
	/// Loads the table once; later calls do nothing.
	/// </summary>
	public static void Inicialize()
	{
		if (texts != null)
		{
			return;
		}

		TextAsset table = Resources.Load<TextAsset>(tableName);
		List<List<string>> rows = ParseCsv(table.text);

		languages = rows[0];
		texts = new Dictionary<string, List<string>>();
		for (int i = 1; i < rows.Count; i++)
		{
			// Blank lines give a row with one empty key and are skipped.
			if (rows[i][0] != string.Empty)
			{
				texts[rows[i][0]] = rows[i];
			}
		}
	}

	/// <summary>
	/// A key missing from the table is returned as is, so it shows on screen.
	/// </summary>
	public static string GetText(string key)
	{
		// Scenes opened without the splash scene never called Inicialize.
		Inicialize();

		List<string> row;
		if (!texts.TryGetValue(key, out row))
		{
			return key;
		}

		int column = languages.IndexOf(Data.Language);
		if (column > 0 && column < row.Count && row[column] != string.Empty)
		{
			return row[column];
		}
		return row[languages.IndexOf(defaultLanguage)];
	}

	/// <summary>
	/// Splits CSV text into rows of fields. A field in double quotes may hold commas and line
	/// breaks, and "" inside it stands for one quote.
	/// </summary>
	private static List<List<string>> ParseCsv(string csv)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool inQuotes = false;

		for (int i = 0; i < csv.Length; i++)
		{
			char c = csv[i];
			if (inQuotes)
			{
				if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"')
				{
					field.Append('"');
					i++;
				}
				else if (c == '"')
				{
					inQuotes = false;
				}
				else
				{
					field.Append(c);
				}
			}
			else if (c == '"')
			{
				inQuotes = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else if (c != '\r')
			{
				field.Append(c);
			}
		}

		// The last line may have no line break after it.
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
