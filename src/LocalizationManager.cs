using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the texts of one language, loaded from texts.tsv beside the program: a KEY column, then
/// one column per language named as a SystemLanguage, English first. A "\n" in a cell is a line
/// break.
/// </summary>
public class LocalizationManager
{
    public static readonly LocalizationManager i = new LocalizationManager();

    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>
    /// Loads the column of that language, or English when the table has no such column.
    /// </summary>
    public void init(string language)
    {
        string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "texts.tsv"));
        int column = Array.IndexOf(lines[0].Split('\t'), language);
        if (column < 1)
        {
            column = 1;
        }
        texts.Clear();
        for (int j = 1; j < lines.Length; j++)
        {
            string[] cells = lines[j].Split('\t');
            if (cells.Length > column)
            {
                texts[cells[0]] = cells[column].Replace("\\n", "\n");
            }
        }
    }

    /// <summary>
    /// A key the table lacks gives the key itself.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public static SystemLanguage GetApplicationSystemLanguage()
    {
        return Application.systemLanguage;
    }
}
