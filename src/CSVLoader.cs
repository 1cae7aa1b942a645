/*
 * Reads the "Local" text resource as rows split on newlines and fields split on semicolons. The
 * first row names the columns and the first field of every row is a key. GetDictionatyValues turns
 * one column into a key-to-text map, while Add, Remove and Edit change Assets/Resources/Local.csv
 * directly on disk. LoadCSV must run before GetDictionatyValues, because that method reads the
 * csvFile that LoadCSV stores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CSVLoader
{
    /// <summary>
    /// Set only by LoadCSV, and must be loaded before GetDictionatyValues reads its text.
    /// </summary>
    private TextAsset csvFile;
    private char lineSeperator = '\n';
    private string[] fieldSeperator = { ";" };

    public void LoadCSV()
    {
        // Resources.Load gives null when no text asset named Local exists under a Resources
        // folder, so the split on the next line needs that asset.
        csvFile = Resources.Load<TextAsset>("Local");
        string[] lines = csvFile.text.Split(lineSeperator);

        foreach (string line in lines)
        {
            string[] fields = line.Split(fieldSeperator, StringSplitOptions.None);

            if (fields[0] == "LangName")
            {
                for (int i = 1; i < fields.Length; i++)
                {

                }
            }
        }
    }

    /// <summary>
    /// Builds a key-to-text map for one language column. Example: with header key;ru;en, asking for
    /// "en" picks column 2, so the row start;A;B gives start -&gt; B.
    /// </summary>
    public Dictionary<string, string> GetDictionatyValues(string attributed)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        string[] lines = csvFile.text.Split(lineSeperator);

        // определяем в какой колонке хранится значение атрибута attributed
        int attributeIndex = -1;
        string[] headers = lines[0].Split(fieldSeperator, StringSplitOptions.None);

        for (int i = 0; i < headers.Length; i++)
        {
            // This is a substring match, so the first header that merely contains the name wins,
            // and header order decides between overlapping names.
            if (headers[i].Contains(attributed))
            {
                attributeIndex = i;
                break;
            }
        }
        Regex regex = new Regex(",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))");

        // получаем все ключи и их значения для атрибута атрибута attributed
        for (int i = 1; i < lines.Length; i++)
        {
            string[] fields = lines[i].Split(fieldSeperator, StringSplitOptions.None);
            for (int j = 0; j < fields.Length; j++)
            {
            }

            // If no header matched, attributeIndex stays -1 and every row maps to "NotFound" below.
            if (attributeIndex > -1 && fields.Length > attributeIndex)
            {
                var key = fields[0];
                // Only the first row with a given key is kept; later rows with the same key are
                // ignored.
                if (dictionary.ContainsKey(key) == false)
                {
                    var value = fields[attributeIndex];
                    dictionary.Add(key, value);
                }
            }
            else
            {
                // Also reached when a row has too few fields to reach the column, so short rows
                // map to "NotFound" as well.
                var key = fields[0];
                if (dictionary.ContainsKey(key) == false)
                {
                    dictionary.Add(key, "NotFound");
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Appends one row as key;ru;en. The leading newline starts it on its own line, and the two
    /// values land in columns 1 and 2 whatever the header names there. csvFile keeps its old text
    /// until LoadCSV runs again.
    /// </summary>
    public void Add(string key, string ru, string en)
    {
        var newLine = string.Format("\n{0};{1};{2}", key, ru, en);
        File.AppendAllText("Assets/Resources/Local.csv", newLine);
    }

    public void Remove(string key)
    {
        // Read from the file itself, so rows appended since the last load are kept.
        string[] lines = File.ReadAllText("Assets/Resources/Local.csv").Split(lineSeperator);
        // The keys include the header row's first field, since every line is split the same way.
        string[] keys = new string[lines.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            string[] fields = line.Split(fieldSeperator, StringSplitOptions.None);
            keys[i] = fields[0];
        }
        int targetIndex = -1;
        for (int i = 0; i < keys.Length; i++)
        {
            // The first row whose key is the given key is removed.
            if (keys[i] == key)
            {
                targetIndex = i;
                break;
            }
        }
        if(targetIndex > -1)
        {
            // Filters by whole line text, so every line identical to the matched one is dropped,
            // not only the first.
            string[] newLines = lines.Where(w => w != lines[targetIndex]).ToArray();
            // Rejoins with '\n', so the remaining lines keep their original order.
            string newCsvFileText = string.Join(lineSeperator.ToString(), newLines);
            File.WriteAllText("Assets/Resources/Local.csv", newCsvFileText);
        }
    }

    /// <summary>
    /// Removing and then appending moves the edited row to the end of the file; when the key is
    /// absent this acts like Add.
    /// </summary>
    public void Edit(string key, string ru, string en)
    {
        Remove(key);
        Add(key, ru, en);
    }
}
