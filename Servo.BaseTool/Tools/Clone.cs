using System.IO;
using System.Text.Json;
using System.Xml.Serialization;

namespace Servo.BaseTool.Tools
{
    public static class Clone
    {
        private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

        /// <summary>
        /// Copy through JSON of the object's runtime type (fields included), so members typed by
        /// an interface keep their class.
        /// </summary>
        public static T SerialClone<T>(T obj)
        {
            if (obj == null) return default;
            var type = obj.GetType();
            return (T)JsonSerializer.Deserialize(JsonSerializer.Serialize(obj, type, Options), type, Options);
        }

        /// <summary>
        /// Copy through XmlSerializer.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            if (obj == null) return default;
            var serializer = new XmlSerializer(typeof(T));
            using var ms = new MemoryStream();
            serializer.Serialize(ms, obj);
            ms.Position = 0;
            return (T)serializer.Deserialize(ms);
        }
    }
}
