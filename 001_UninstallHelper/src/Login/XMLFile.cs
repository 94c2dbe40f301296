using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
namespace Login
{
    //封装类 可以把 xml 文件生成  object 对象  
    public class XMLFile
    {
        #region common part
        /// <summary>
        /// Returns false on any failure and leaves o unchanged; the reader is always closed, even
        /// on success.
        /// </summary>
        static public bool Read(ref object o, StreamReader myReader)
        {
            try
            {
                // Create an instance of the XmlSerializer specifying 
                // type and namespace.
                Type oType = o.GetType();
                XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(oType);
                // Use the Deserialize method to restore the object's state with
                // data from the XML document.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader xmlReader = XmlReader.Create(myReader, settings))
                {
                    o = mySerializer.Deserialize(xmlReader);
                }

            }
            catch (Exception)
            {
                return false;   //something wrong occur
            }
            finally
            {
                // Close the stream
                myReader.Close();
            }
            return true;
        }

        static public bool Read(ref object o, string FilePath)
        {
            // A missing file returns false without throwing, leaving o untouched.
            if (!System.IO.File.Exists(FilePath))
                return false;
            return Read(ref o, new StreamReader(FilePath));
        }

        static public bool Write(object o, string FilePath)
        {
            // Create an instance of the XmlSerializer class;
            // specify the type of object to serialize.
            StreamWriter myWriter = new System.IO.StreamWriter(FilePath);
            try
            {

                Type oType = o.GetType();
                XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(oType);
                // Serialize the object.
                mySerializer.Serialize(myWriter, o);


            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                myWriter.Close();
            }

            return true;
        }
        #endregion

    }
}
