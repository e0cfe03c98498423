// Stand-in for NGUI's Localization: reads Resources/Localization.txt, a CSV "KEY,English,...".
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public static string language = "English";
    static string[] languages;
    static Dictionary<string, string[]> rows;

    public static string Get(string key)
    {
        if (rows == null)
        {
            rows = new Dictionary<string, string[]>();
            var file = (TextAsset)Resources.Load("Localization");
            string[] lines = file == null ? new string[0] : file.text.Replace("\r", "").Split('\n');
            languages = lines.Length > 0 ? lines[0].Split(',') : new string[0];
            // Splits on every comma; NGUI's CSV reader keeps a quoted value with a comma in it
            // whole.
            for (int i = 1; i < lines.Length; i++)
                if (lines[i].Length > 0) rows[lines[i].Split(',')[0]] = lines[i].Split(',');
        }
        int col = System.Array.IndexOf(languages, language);
        return rows.TryGetValue(key, out string[] row) && col > 0 && col < row.Length ? row[col] : key;
    }
}
