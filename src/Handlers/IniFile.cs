/*
 * Reads and writes single keys of an INI file in managed code. Section and key names match
 * without regard to case. Read returns an empty string for a missing file, section or key.
 * Write changes the key where it stands, or adds it at the end of its section, adding the section
 * at the end of the file when it is missing; every other line is kept as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CynoTo.Handlers
{
    public class IniFile
    {
        private readonly string path;

        // Without a path the program's own .ini beside it is used
        public IniFile(string iniPath = null)
        {
            path = Path.GetFullPath(iniPath ?? Path.Combine(AppContext.BaseDirectory, AppDomain.CurrentDomain.FriendlyName + ".ini"));
        }

        public string Read(string key, string section)
        {
            if (!File.Exists(path)) { return ""; }
            string current = null;
            foreach (string line in File.ReadLines(path))
            {
                string name = SectionOf(line);
                if (name != null) { current = name; }
                else if (SameName(current, section) && SameName(KeyOf(line), key))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }

        public void Write(string key, string value, string section)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            string current = null;
            int insertAt = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string name = SectionOf(lines[i]);
                if (name != null) { current = name; }
                if (!SameName(current, section)) { continue; }
                if (name == null && SameName(KeyOf(lines[i]), key))
                {
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines);
                    return;
                }
                if (lines[i].Trim().Length > 0) { insertAt = i + 1; }
            }
            if (insertAt < 0)
            {
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(path, lines);
        }

        private static string SectionOf(string line)
        {
            string t = line.Trim();
            return t.StartsWith("[") && t.EndsWith("]") ? t.Substring(1, t.Length - 2).Trim() : null;
        }

        private static string KeyOf(string line)
        {
            string t = line.Trim();
            int equals = t.IndexOf('=');
            return equals > 0 && !t.StartsWith(";") ? t.Substring(0, equals).Trim() : null;
        }

        private static bool SameName(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
