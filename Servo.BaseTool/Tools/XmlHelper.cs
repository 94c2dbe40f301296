/*
 * Reads and writes objects as XML through XmlSerializer, turning any exception into a logged error
 * and a default or false result. The path loader opens the file and hands the stream to the stream
 * loader, and the list loaders are the same calls with List<T> as the root type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Servo.BaseTool.Tools
{
    /// <summary>
    /// Loads and saves objects as XmlSerializer documents; a failed load gives default(T).
    /// </summary>
    public static class XmlHelper
    {
        public static T LoadXml<T>(string path)
        {
            try
            {
                // A missing file is logged as info rather than as an error, yet still gives
                // default(T), so a caller can't tell it from a broken file by the result.
                if (!File.Exists(path))
                {
                    LogHelper.Info($"xml file not found: {path}");
                    return default;
                }
                using var stream = File.OpenRead(path);
                return LoadXml<T>(stream);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return default;
            }
        }

        public static T LoadXml<T>(Stream stream)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return default;
            }
        }

        public static List<T> LoadList<T>(string path) => LoadXml<List<T>>(path);

        public static List<T> LoadList<T>(Stream stream) => LoadXml<List<T>>(stream);

        public static bool WriteXml<T>(T obj, string path)
        {
            try
            {
                // The full path is used so that a relative name still yields its folder, which is
                // created first because File.Create fails when the folder is missing.
                var dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                // The runtime type is written, so a derived config keeps its own members.
                var serializer = new XmlSerializer(obj?.GetType() ?? typeof(T));
                using var stream = File.Create(path);
                serializer.Serialize(stream, obj);
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return false;
            }
        }
    }
}
