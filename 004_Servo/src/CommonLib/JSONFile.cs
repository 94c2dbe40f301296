/*
 * Reads and writes objects as JSON text files with Json.NET. Each method reports success as a bool
 * instead of throwing in the cases it handles.
 */
using System.IO;
using Newtonsoft.Json;

namespace CommonLib
{
    public class JSONFile
    {
        /// <summary>
        /// 读取JSON文件；文件不存在或内容无法解析时保持o不变
        /// </summary>
        public static bool Read<T>(ref T o, string filePath)
        {
            if (!System.IO.File.Exists(filePath)) return false;
            try
            {
                // Only parse errors are caught here, so failures while reading the file propagate
                // to the caller.
                var result = JsonConvert.DeserializeObject<T>(System.IO.File.ReadAllText(filePath));
                // A file holding the literal null deserializes to null for reference types, so o
                // keeps its value.
                if (result == null) return false;
                o = result;
            }
            catch (JsonException)
            {
                return false;
            }
            return true;
        }

        public static bool Write(object o, string filePath)
        {
            try
            {
                // Writes indented JSON and replaces the whole file. Only I/O and permission errors
                // return false; other errors propagate.
                System.IO.File.WriteAllText(filePath, JsonConvert.SerializeObject(o, Formatting.Indented));
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }
    }
}
