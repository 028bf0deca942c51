/*
 * Turns a CSV file into one string array per line. ReadFile streams lines lazily and passes each
 * to SplitLine, a small state machine that tracks whether it is inside a quoted field. Because
 * ReadFile is an iterator, the file is opened only when enumeration starts and is closed when
 * enumeration ends or is disposed.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalriTra.KzdLib.CSV
{
    //  簡易CSVリーダー
    public class SimpleCsvReader
    {
        //  path : CSVファイルのパス名
        //  1行ずつカンマで区切った配列を返す
        public IEnumerable<string[]> ReadFile(string path)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Each line is split on its own, so a quoted field cannot span a line break.
                    yield return SplitLine(line);
                }
            }
        }

        //  1行をカンマで区切る。ダブルクォートで囲んだフィールドはカンマを含められ、""は"となる
        private static string[] SplitLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append(c);
                        i++;
                    }
                    else
                    {
                        // This is the closing quote; any characters after it, up to the next
                        // comma, join the same field, so "ab"c yields abc.
                        quoted = false;
                    }
                }
                else if (c == '"' && field.Length == 0)
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            // The last field is always added, so an empty line gives one empty string and "a,"
            // gives ["a", ""].
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }

}
