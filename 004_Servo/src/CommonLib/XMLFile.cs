/*
 * Saves objects to XML and loads them back with XmlSerializer, either as plain files or as entries
 * inside a zip archive opened with Ionic.Zip. Each method builds the serializer from the runtime
 * type of o. When reading, o must therefore already be a non-null instance of the target type, and
 * the result replaces it through ref. Errors inside the try blocks come back as a false return.
 * The path-based Read checks that the file exists and then hands a reader to the stream-based
 * Read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Ionic.Zip;
using System.Windows.Forms;

namespace CommonLib
{
    public class XMLFile
    {
        #region Read
        /// <summary>
        /// XMLファイルからオブジェクトをロードする
        /// </summary>
        public static bool Read(ref object o, StreamReader myReader)
        {
            try
            {
                // If o is null, GetType throws and false is returned.
                Type objectType = o.GetType();
                XmlSerializer mySerializer = new XmlSerializer(objectType);

                //読み込んだXMLファイルをデシリアライズしてリストに格納
                o = mySerializer.Deserialize(myReader);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                // This method owns myReader and closes it on both success and failure, so the
                // caller must not use it afterwards.
                myReader.Close();
            }

            return true;
        }
        #endregion

        #region Read
        /// <summary>
        /// XMLファイルからのロード
        /// </summary>
        /// <param name="o"></param>
        /// <param name="FilePath"></param>
        /// <param name="fileName"></param>
        public static bool ReadZips(ref object o, string FilePath, string fileName)
        {
            try
            {
                StreamReader myReader;
                ZipFile zip = new ZipFile(FilePath);
                System.IO.Stream s = new MemoryStream();
                Type objectType = o.GetType();
                XmlSerializer mySerializer = new XmlSerializer(objectType);
                // A missing entry makes this lookup fail, so the method returns false. Extract
                // copies the entry's bytes into the memory stream.
                zip[fileName].Extract(s);
                // Extract leaves the stream at its end; rewinding lets the reader see the XML from
                // the first byte.
                s.Seek(0, SeekOrigin.Begin);
                myReader = new StreamReader(s);
                //読み込んだXMLファイルをデシリアライズしてリストに格納
                o = (object)mySerializer.Deserialize(myReader);
                myReader.Close();
                zip.Dispose();
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Tries the fixed entry pGroup.xml inside the archive first. If opening or extracting
        /// fails, FilePath is read as a plain XML file instead, so one call handles both zipped and
        /// unzipped files.
        /// </summary>
        public static bool ReadZip(ref object o, string FilePath)
        {
            StreamReader myReader;
            try
            {
                ZipFile zip = new ZipFile(FilePath);
                System.IO.Stream s = new MemoryStream();
                zip["pGroup.xml"].Extract(s);
                s.Seek(0, SeekOrigin.Begin);
                myReader = new StreamReader(s);
                // The XML is already copied into memory, so the archive can be released before
                // deserializing.
                zip.Dispose();
            }
            catch
            {
                myReader = new StreamReader(FilePath);
            }
            try
            {
                Type objectType = o.GetType();
                XmlSerializer mySerializer = new XmlSerializer(objectType);

                //読み込んだXMLファイルをデシリアライズしてリストに格納
                o = mySerializer.Deserialize(myReader);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                myReader.Close();
            }

            return true;
        }
        public static bool Read(ref object o, string FilePath)
        {
            // A missing file returns false and leaves o unchanged.
            if (System.IO.File.Exists(FilePath) == false) return false;
            return Read(ref o, new StreamReader(FilePath));
        }
        #endregion

        #region Write

        /// <summary>
        /// XMLファイルへの書き込みの実装
        /// </summary>
        /// <param name="o">書き込むインスタンス</param>
        /// <param name="FilePath">ファイルのパス</param>
        public static bool Write(object o, string FilePath)
        {
            // Creates or overwrites FilePath before serialization starts.
            StreamWriter myWriter = new StreamWriter(FilePath);

            try
            {
                Type objectType = o.GetType();
                XmlSerializer mySerializer = new XmlSerializer(objectType);

                //指定したファイルに、指定したインスタンスへとシリアライズ
                mySerializer.Serialize(myWriter, o);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                myWriter.Close();
            }
            return true;
        }
        /// <summary>
        /// Serializes o into memory, adds it as entry filename to the archive at FilePath, and
        /// saves the archive.
        /// </summary>
        public static bool WriteZip(object o, string FilePath, string filename)
        {
            MemoryStream myWriter = new MemoryStream();
            ZipFile zip =new ZipFile(FilePath);
            
            try
            {
                Type objectType = o.GetType();
                XmlSerializer mySerializer = new XmlSerializer(objectType);

                //指定したファイルに、指定したインスタンスへとシリアライズ
                mySerializer.Serialize(myWriter, o);
                // The stream is rewound so the entry's data is read from its start rather than
                // from the end left by Serialize.
                myWriter.Seek(0, SeekOrigin.Begin);

                // If an entry with this name already exists, AddEntry throws, and the method
                // returns false.
                zip.AddEntry(filename, myWriter);
                zip.Save();
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                // Releases the archive whether or not the save succeeded.
                zip.Dispose();
            }
            return true;
        }
        #endregion
    }
}
