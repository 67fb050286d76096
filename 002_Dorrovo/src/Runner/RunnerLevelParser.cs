/*
 * Turns a tab-separated text asset into RunnerLevelRow objects, one for each non-blank line after
 * the header. A line needs at least four columns: two strings kept as trimmed text and two
 * integers. A wrong column count or a bad integer drops the whole line with a warning. An optional
 * fifth column holds semicolon-separated object entries of five colon-separated fields. Each entry
 * is parsed on its own, so one malformed entry is skipped while the rest of the row is kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Dorrovo.Runner
{
    public static class RunnerLevelParser
    {
        private const char COLUMN_SEPARATOR = '\t';

        public static List<RunnerLevelRow> Parse(TextAsset csv)
        {
            List<RunnerLevelRow> rows = new List<RunnerLevelRow>();

            // Splitting on '\n' alone leaves a trailing '\r' on Windows line endings, which the
            // TrimEnd below removes. Warnings report i + 1 as the 1-based line number in the file.
            string[] lines = csv.text.Split('\n');

            // Row 0 is the header; skip it.
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (string.IsNullOrWhiteSpace(line))
                    continue;

                string[] columns = line.Split(COLUMN_SEPARATOR);

                // Only the minimum is checked; columns past the fifth are ignored.
                if (columns.Length < 4)
                {
                    Debug.LogWarning($"[RunnerLevelParser] Line {i + 1} has {columns.Length} columns, expected 4 — skipped.");
                    continue;
                }

                if (!int.TryParse(columns[2].Trim(), out int floorTileShift))
                {
                    Debug.LogWarning($"[RunnerLevelParser] Line {i + 1}: invalid FloorTileShift '{columns[2]}' — skipped.");
                    continue;
                }

                if (!int.TryParse(columns[3].Trim(), out int cameraColumn))
                {
                    Debug.LogWarning($"[RunnerLevelParser] Line {i + 1}: invalid CameraColumn '{columns[3]}' — skipped.");
                    continue;
                }

                List<RunnerTileObjectData> objects = new List<RunnerTileObjectData>();
                // A line with exactly four columns, or with a blank fifth column, still gets an
                // empty, non-null Objects list.
                if (columns.Length >= 5 && !string.IsNullOrWhiteSpace(columns[4]))
                {
                    string[] entries = columns[4].Trim().Split(';');
                    foreach (string rawEntry in entries)
                    {
                        if (string.IsNullOrWhiteSpace(rawEntry))
                            continue;

                        string[] parts = rawEntry.Trim().Split(':');
                        if (parts.Length != 5)
                        {
                            Debug.LogWarning($"[RunnerLevelParser] Line {i + 1}: invalid object entry '{rawEntry}' (expected prefabId:x:y:height:scale) — skipped.");
                            continue;
                        }

                        // If any one of the four numbers fails, the entry is rejected. For
                        // example, 'crate:1,5:0:2:1' gives X 1.5, Y 0, Height 2 and Scale 1, while
                        // 'crate:1:0:2' has only four parts and is skipped earlier.
                        if (!TryParseFloat(parts[1].Trim(), out float objX) ||
                            !TryParseFloat(parts[2].Trim(), out float objY) ||
                            !TryParseFloat(parts[3].Trim(), out float objHeight) ||
                            !TryParseFloat(parts[4].Trim(), out float objScale))
                        {
                            Debug.LogWarning($"[RunnerLevelParser] Line {i + 1}: invalid numbers in '{rawEntry}' — skipped.");
                            continue;
                        }

                        objects.Add(new RunnerTileObjectData
                        {
                            PrefabId = parts[0].Trim(),
                            X = objX,
                            Y = objY,
                            Height = objHeight,
                            Scale = objScale,
                        });
                    }
                }

                rows.Add(new RunnerLevelRow
                {
                    N = columns[0].Trim(),
                    FloorTile = columns[1].Trim(),
                    FloorTileShift = floorTileShift,
                    CameraColumn = cameraColumn,
                    Objects = objects,
                });
            }

            return rows;
        }

        /// <summary>
        /// Commas become dots and parsing uses the invariant culture, so '2,5' and '2.5' both read
        /// as 2.5 whatever the device locale.
        /// </summary>
        private static bool TryParseFloat(string s, out float value)
        {
            return float.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
