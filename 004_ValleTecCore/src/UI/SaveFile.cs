using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValleTec.Core.UI
{
    /// <summary>
    /// A project file of a document, stored as XML. Subclasses add the data to store and name the
    /// file type with Name and Extension.
    /// </summary>
    public abstract class SaveFile
    {
        /// <summary>
        /// The name of the file type, shown in file dialogs, e.g. "Project".
        /// </summary>
        [XmlIgnore]
        public abstract string Name { get; }

        /// <summary>
        /// The file extension without its dot, e.g. "prj".
        /// </summary>
        [XmlIgnore]
        public abstract string Extension { get; }

        /// <summary>
        /// Where the file was last read or written; null for a new file.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; set; }

        /// <summary>
        /// Reads a file of the given SaveFile type.
        /// </summary>
        public static SaveFile DeserializeFromXML(Type type, string path)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (FileStream stream = File.OpenRead(path))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    SaveFile file = (SaveFile)serializer.Deserialize(reader);
                    file.FilePath = path;
                    return file;
                }
            }
        }

        /// <summary>
        /// Writes a file to path, replacing what is there.
        /// </summary>
        public static void SerializeToXML(SaveFile file, string path)
        {
            XmlSerializer serializer = new XmlSerializer(file.GetType());
            using (FileStream stream = File.Create(path))
            {
                serializer.Serialize(stream, file);
            }
            file.FilePath = path;
        }
    }
}
