// Stand-in for I2 Localization: English texts from the CSV resource "I2Languages" (a header line, then Term,English).
using System.Collections.Generic;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        // The term's English text, or null when the term is missing.
        public static string GetTermTranslation(string term)
        {
            // Only English is read here; I2 Localization answers in the current language.
            if (terms == null)
            {
                var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("I2Languages");
                if (asset == null) return null;
                terms = new Dictionary<string, string>();
                var rows = ReadRows(asset.text.TrimStart('\uFEFF'));
                for (int i = 1; i < rows.Count; i++)
                    if (rows[i].Count >= 2) terms[rows[i][0]] = rows[i][1];
            }
            return term != null && terms.TryGetValue(term, out var text) ? text : null;
        }

        // Quoted fields may hold commas, line breaks and "" for a quote.
        static List<List<string>> ReadRows(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < csv.Length && csv[i + 1] == '"') field.Append(csv[i++]);
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',' || c == '\n' || c == '\r')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    if (c == ',') continue;
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n') i++;
                    rows.Add(row);
                    row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
