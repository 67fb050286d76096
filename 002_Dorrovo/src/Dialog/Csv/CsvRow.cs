/*
 * One parsed CSV line. The first column is the row type and the rest are trimmed fields, so field
 * indexes start after the type.
 */
namespace Dorrovo.Dialog.Csv
{
    public readonly struct CsvRow
    {
        public readonly string RowType;
        public readonly string[] Fields;

        private CsvRow(string rowType, string[] fields)
        {
            RowType = rowType;
            Fields = fields;
        }

        /// <summary>
        /// An index past the end returns an empty string, so short rows read their missing columns
        /// as "".
        /// </summary>
        public string Get(int fieldIndex)
        {
            if (fieldIndex >= Fields.Length)
                return string.Empty;
            return Fields[fieldIndex];
        }

        /// <summary>
        /// For example, `LINE, l1 ,hero,"Hi, you"` gives RowType "LINE" and Fields ["l1", "hero",
        /// "Hi, you"].
        /// </summary>
        public static CsvRow Parse(string rawLine)
        {
            var parts = SplitCsvLine(rawLine);
            var type = parts.Length > 0 ? parts[0].Trim() : string.Empty;
            // Max keeps the array length at zero or more. The splitter always returns at least one
            // part, so this gives zero fields for a type-only line.
            var fields = new string[System.Math.Max(0, parts.Length - 1)];
            for (int i = 1; i < parts.Length; i++)
                fields[i - 1] = parts[i].Trim();
            return new CsvRow(type, fields);
        }

        /// <summary>
        /// Quote characters are dropped and only switch the quoted mode. A doubled quote therefore
        /// adds nothing. An empty line gives one empty field.
        /// </summary>
        private static string[] SplitCsvLine(string line)
        {
            // Simple CSV split that handles quoted fields with commas
            var fields = new System.Collections.Generic.List<string>();
            bool inQuotes = false;
            var current = new System.Text.StringBuilder();

            foreach (char c in line)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    continue;
                }

                if (c == ',' && !inQuotes)
                {
                    fields.Add(current.ToString());
                    current.Clear();
                    continue;
                }

                current.Append(c);
            }

            fields.Add(current.ToString());
            return fields.ToArray();
        }
    }
}
