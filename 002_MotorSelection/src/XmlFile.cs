/*
 * Saves an object to an XML file and loads it back with XmlSerializer for its runtime type,
 * reporting failure as false instead of throwing.
 */
namespace MotorSelection
{
	using System.IO;
	using System.Xml.Serialization;

	internal class XmlFile
	{
		internal static bool Read(ref object o, StreamReader myReader)
		{
			try
			{
				// The caller passes an instance of the expected type; on failure it is left
				// unchanged.
				XmlSerializer myXmlSerializer = new XmlSerializer(o.GetType());
				o = myXmlSerializer.Deserialize(myReader);
			}
			catch (System.Exception ) { return false; }
			finally { myReader.Close(); }

			return true;
		}

		internal static bool Read(ref object o, string filePath)
		{
			if (!File.Exists(filePath)) return false;
			var myReader = new StreamReader(filePath);
			return Read(ref o, myReader);
		}

		internal static bool Write(object o, string filePath)
		{
			var myWriter = new StreamWriter(filePath);
			try
			{
				XmlSerializer mySerializer = new XmlSerializer(o.GetType());
				mySerializer.Serialize(myWriter, o);
			}
			catch (System.Exception ) { return false; }
			finally { myWriter.Close(); }

			return true;
		}
	}
}
