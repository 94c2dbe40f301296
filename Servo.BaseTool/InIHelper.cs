/*
 * Looks up one key in an INI-style file by scanning its lines from the top. It returns the trimmed
 * value of the first match, or the default when the file, the section or the key is missing.
 */
using System;
using System.IO;

namespace Servo.BaseTool
{
    /// <summary>
    /// Reads [section] key=value files; names compare without case, ';' starts a comment.
    /// </summary>
    public static class InIHelper
    {
        public static string ReadString(string section, string key, string defaultValue, string path)
        {
            // A null or empty path, or a file that does not exist, yields the default without
            // reading anything.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return defaultValue;
            string current = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Records the section that the following lines belong to; lines before the
                    // first header have a null section.
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                var eq = line.IndexOf('=');
                // Lines with no '=', or with '=' first, are skipped, and so are keys outside the
                // wanted section.
                if (eq <= 0 || !string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    continue;
                // Only the first '=' splits the line, so a value may itself contain '='. The first
                // matching key wins.
                if (string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(eq + 1).Trim();
            }
            return defaultValue;
        }
    }
}
