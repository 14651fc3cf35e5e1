// Stand-in for I2 Localization's ScriptLocalization: a term's translation in the device's language,
// read from the terms file shipped in Resources (I2Languages.csv: Key,English[,French,...]).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        const string DefaultLanguage = "English";

        static string[] languages;
        static Dictionary<string, string[]> terms;

        /// <summary>The term's text in the current language, in English when that language has none; null for an unknown term.</summary>
        public static string Get(string Term)
        {
            if (Term == null || !Load())
            {
                return null;
            }
            string[] row;
            if (!terms.TryGetValue(Term, out row))
            {
                return null;
            }
            // The language is always taken from Application.systemLanguage here. I2 instead uses
            // LocalizationManager.CurrentLanguage, which a game can change at run time.
            string text = Cell(row, Column(LanguageName(Application.systemLanguage)));
            return string.IsNullOrEmpty(text) ? Cell(row, Column(DefaultLanguage)) : text;
        }

        static string LanguageName(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.ChineseSimplified:
                    return "Chinese (Simplified)";
                case SystemLanguage.ChineseTraditional:
                    return "Chinese (Traditional)";
                case SystemLanguage.Hugarian:
                    return "Hungarian";
                case SystemLanguage.SerboCroatian:
                    return "Serbo-Croatian";
                case SystemLanguage.Unknown:
                    return DefaultLanguage;
            }
            return language.ToString();
        }

        static int Column(string language)
        {
            for (int i = 1; i < languages.Length; i++)
            {
                if (string.Equals(languages[i].Trim(), language, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        static string Cell(string[] row, int column)
        {
            return column > 0 && column < row.Length ? row[column] : null;
        }

        static bool Load()
        {
            if (terms != null)
            {
                return true;
            }
            TextAsset file = Resources.Load("I2Languages") as TextAsset;
            if (file == null)
            {
                return false;
            }
            List<string[]> rows = ParseCsv(file.text.TrimStart('\uFEFF'));
            if (rows.Count == 0)
            {
                return false;
            }
            languages = rows[0];
            terms = new Dictionary<string, string[]>();
            for (int i = 1; i < rows.Count; i++)
            {
                if (rows[i][0].Length > 0)
                {
                    terms[rows[i][0]] = rows[i];
                }
            }
            return true;
        }

        /// <summary>Rows of fields; a field in double quotes may hold commas, line breaks and doubled quotes.</summary>
        static List<string[]> ParseCsv(string text)
        {
            List<string[]> rows = new List<string[]>();
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    EndRow(rows, fields, field);
                }
                else
                {
                    field.Append(c);
                }
            }
            EndRow(rows, fields, field);
            return rows;
        }

        static void EndRow(List<string[]> rows, List<string> fields, StringBuilder field)
        {
            if (fields.Count > 0 || field.Length > 0)
            {
                fields.Add(field.ToString());
                rows.Add(fields.ToArray());
            }
            fields.Clear();
            field.Length = 0;
        }
    }
}
