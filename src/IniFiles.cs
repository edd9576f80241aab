/*
 * Looks up and stores key=value settings in Instrument.ini, in the program's base directory, and
 * reads the whole file again on each call. ReadLines loads the trimmed lines and Find locates a
 * key inside a bracketed section. Both the read and the write method use that pair, and the writer
 * then rewrites the whole file. A missing file reads as empty, so a read returns the default and
 * the first write creates the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Utility
{
    /// <summary>Reads and writes Instrument.ini beside the program.</summary>
    public static class IniFiles
    {
        private static string InstrumentIniPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Instrument.ini"); }
        }

        public static string ReadInstrumentIni(string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = Find(lines, section, key);
            // Only the first '=' splits the line, so a value may itself contain '='. For "Zoom =
            // 3" the text after index 5 is " 3", which trims to "3".
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public static void WriteInstrumentIni(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            int index = Find(lines, section, key);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else
            {
                int header = lines.IndexOf("[" + section + "]");
                if (header < 0)
                {
                    lines.Add("[" + section + "]");
                    header = lines.Count - 1;
                }
                // A new key goes right after its header, ahead of the section's existing keys, and
                // a new section is appended at the end of the file.
                lines.Insert(header + 1, key + "=" + value);
            }
            File.WriteAllLines(InstrumentIniPath, lines);
        }

        private static List<string> ReadLines()
        {
            List<string> lines = new List<string>();
            if (File.Exists(InstrumentIniPath))
            {
                foreach (string line in File.ReadAllLines(InstrumentIniPath))
                {
                    lines.Add(line.Trim());
                }
            }
            return lines;
        }

        /// <summary>The line of key in section, or -1.</summary>
        private static int Find(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                // Any line starting with '[' ends the current section, so a key is found only
                // between its exact header and the next header. Section and key matches are
                // case-sensitive.
                if (lines[i].StartsWith("["))
                {
                    inSection = lines[i] == "[" + section + "]";
                }
                else if (inSection && lines[i].Contains("=") && lines[i].Substring(0, lines[i].IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
