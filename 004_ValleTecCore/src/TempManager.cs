using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Threading;

namespace ValleTec.Core
{
    /// <summary>
    /// Temp Manager class used to utilize temporary files
    /// </summary>
    public static class TempManager
    {
        /// <summary>
        /// The default temporary files path
        /// </summary>
        public static readonly SettingProperty DefaultTempPathProperty = SettingProperty.Register("DefaultTempPath", typeof(string), Path.GetTempPath());

        /// <summary>
        /// Gets or sets default temporary folder
        /// </summary>
        public static string DefaultTempPath
        {
            // Callers append a file name straight onto this value, so it has to end with a
            // directory separator. The default from Path.GetTempPath already does.
            get { return (String)SettingManager.GetSettingValue(TempManager.DefaultTempPathProperty); }
            set { SettingManager.SetSettingValue(TempManager.DefaultTempPathProperty, value); }
        }

        /// <summary>
        /// Temp XML File location
        /// </summary>
        private static readonly string TEMP_XML_FILE = FileUtil.FixFolderPath(System.AppDomain.CurrentDomain.BaseDirectory) + "TempList_" + FileUtil.FixFilePath(Environment.UserName) + ".xml";

        /// <summary>
        /// XML doc for holding all temp information.
        /// </summary>
        private static XmlDocument m_TempList;

        /// <summary>
        /// Initialize the temp manager
        /// </summary>
        public static void Init()
        {
            // The list must be loaded before the clear starts, because the clear thread locks and
            // reads m_TempList. Paths left listed from an earlier run are deleted here.
            LoadXML();
            ClearTempFiles();
        }

        /// <summary>
        /// DeInitialize the temp manager
        /// </summary>
        public static void DeInit()
        {
            // This only starts the delete thread and returns without waiting. The thread is a
            // foreground thread, so the process does not exit until it finishes.
            ClearTempFiles();
        }

        /// <summary>
        /// Clears the temp files and folders
        /// </summary>
        public static void ClearTempFiles()
        {
            // Each call starts a new thread. Overlapping runs take turns through the lock on
            // m_TempList.
            System.Threading.Thread t = new System.Threading.Thread(new  ThreadStart(ClearTempFilesThread));
            t.Start();
        }

        /// <summary>
        /// Deletes temp files from XML data in a background thread
        /// </summary>
        public static void ClearTempFilesThread()
        {
            // Holding the document lock keeps two clear runs from walking and emptying the lists
            // at the same time.
            lock (m_TempList)
            {

                List<String> failedFiles = new List<String>();
                List<String> failedFolders = new List<String>();

                Logger.WriteLine("Begin Deleting Temp Files");

                //First we'll delete all the temp files in our list.
                for (int i = 0; i < m_TempList["TempList"]["Files"].ChildNodes.Count; i++)
                {
                    String path = m_TempList["TempList"]["Files"].ChildNodes[i].Attributes["Path"].Value;
                    try
                    {
                        // A path that no longer exists is treated as done and is dropped from the
                        // list.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                    catch
                    {
                        // Paths that could not be deleted, for example because they are still in
                        // use, are kept so they can be tried again.
                        failedFiles.Add(path);
                    }
                }

                //Then we'll delete all the temp folders in our list.
                for (int i = 0; i < m_TempList["TempList"]["Folders"].ChildNodes.Count; i++)
                {
                    String path = m_TempList["TempList"]["Folders"].ChildNodes[i].Attributes["Path"].Value;
                    try
                    {
                        if (Directory.Exists(path))
                        {
                            // The delete is recursive, so everything inside a listed folder is
                            // removed with it.
                            Directory.Delete(path, true);
                        }
                    }
                    catch
                    {
                        failedFolders.Add(path);
                    }
                }

                //Finally clear out the lists.
                m_TempList["TempList"]["Files"].RemoveAll();
                m_TempList["TempList"]["Folders"].RemoveAll();

                // Failed entries are appended again after both lists are emptied, so the next
                // clear retries them.
                for (int i = 0; i < failedFolders.Count; i++)
                {
                    AddTempFolder(failedFolders[i], false);
                }

                for (int i = 0; i < failedFiles.Count; i++)
                {
                    AddTempFile(failedFiles[i], false);
                }
            }
        }

        /// <summary>
        /// Gets a temporary file with the desired extension
        /// </summary>
        /// <param name="ext">The desired extension</param>
        /// <returns>A new temporary file path</returns>
        public static String GetTempFile(String ext)
        {
            // The extension works with or without a leading dot. Both "mp4" and ".mp4" give
            // ".mp4".
            if (!ext.StartsWith("."))
            {
                ext = "." + ext;
            }
            // A random name plus the extension, e.g. "abcdefgh.ijk" + ".dat" gives
            // "<temp>abcdefgh.ijk.dat". Only the path is made here; the file is not created.
            String theNewFile = DefaultTempPath + Path.GetRandomFileName();
            theNewFile += ext;
            // The path is registered before it is returned, so it is cleaned up even if the caller
            // never uses it.
            AddTempFile(theNewFile, true);
            return theNewFile;
        }

        /// <summary>
        /// Gets a temporary file with a default ext of .dat
        /// </summary>
        /// <returns>A new temporary file path</returns>
        public static String GetTempFile()
        {
            return GetTempFile(".dat");
        }

        /// <summary>
        /// Gets a temporary folder
        /// </summary>
        /// <returns>A new temporary folder</returns>
        public static String GetTempFolder()
        {
            String theNewFolder = DefaultTempPath + Path.GetRandomFileName();

            theNewFolder = FileUtil.FixFolderPath(theNewFolder);

            try
            {
                // A new random name is drawn until it is unused, so an existing folder is never
                // taken over and later deleted recursively.
                while (Directory.Exists(theNewFolder))
                {
                    theNewFolder = DefaultTempPath;
                    theNewFolder += Path.GetRandomFileName();
                    theNewFolder = FileUtil.FixFolderPath(theNewFolder);
                }

                // The folder is registered before it is created, so a folder left half-made by a
                // failed create is still cleared.
                AddTempFolder(theNewFolder, true);

                Directory.CreateDirectory(theNewFolder);
            }
            catch (Exception e)
            {
                Logger.WriteLine("Error getting temp folder");
                Logger.WriteLine(e);
                // The original exception is kept as the inner exception, under a localized
                // message.
                throw new Exception(Lang.GetText("TEXT_CORE_ERROR_TEMPFOLDER"), e);
            }

            return theNewFolder;
        }

        /// <summary>
        /// Adds a new file
        /// </summary>
        public static void AddNewTempFile(String file)
        {
            AddTempFile(file, true);
        }

        /// <summary>
        /// Adds a new file into the XML file list
        /// </summary>
        /// <param name="file">the file to add</param>
        private static void AddTempFile(String file,bool toSave)
        {
            try
            {
                XmlAttribute newAttr = null;
                // The entry is stored as <TempFile Path="..."/> under TempList/Files, the shape
                // ClearTempFilesThread reads back.
                XmlNode tempNode = m_TempList.CreateNode(XmlNodeType.Element, "TempFile", "");
                newAttr = m_TempList.CreateAttribute("Path");
                newAttr.Value = file;
                tempNode.Attributes.Append(newAttr);
                // Taken so an entry added while a clear runs is not emptied out with the list.
                lock (m_TempList)
                {
                    m_TempList["TempList"]["Files"].AppendChild(tempNode);

                    // The list is written to disk after every file that is added.
                    SaveXML();
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("Error adding a temp file");
                Logger.WriteLine(e);
            }
        }

        /// <summary>
        /// Adds a new folder
        /// </summary>
        public static void AddNewTempFolder(String folder)
        {
            AddTempFolder(folder, true);
        }

        /// <summary>
        /// Adds a new folder into the XML Folder list
        /// </summary>
        /// <param name="folder">the folder to add</param>
        private static void AddTempFolder(String folder, bool toSave)
        {
            try
            {
                XmlAttribute newAttr = null;
                XmlNode tempNode = m_TempList.CreateNode(XmlNodeType.Element, "TempFolder", "");
                newAttr = m_TempList.CreateAttribute("Path");
                newAttr.Value = folder;
                tempNode.Attributes.Append(newAttr);
                lock (m_TempList)
                {
                    m_TempList["TempList"]["Folders"].AppendChild(tempNode);

                    // Callers that add many entries at once pass false and skip the write for each
                    // one.
                    if (toSave)
                    {
                        SaveXML();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine("Error adding a temp folder");
                Logger.WriteLine(e);
            }
        }

        /// <summary>
        /// Saves out the data for the temp manager
        /// </summary>
        private static void SaveXML()
        {
            try
            {
                // A failed save is only logged. The in-memory list goes on being used.
                m_TempList.Save(TEMP_XML_FILE);
            }
            catch (Exception e)
            {
                Logger.WriteLine("Error saving out the xml data for the temp manager");
                Logger.WriteLine(e);
            }
        }


        /// <summary>
        /// Loads out the data for the temp manager
        /// </summary>
        private static void LoadXML()
        {
            try
            {
                m_TempList = new XmlDocument();
                // With no resolver, no external DTDs or entities are fetched while the file is
                // loaded.
                m_TempList.XmlResolver = null;
                if (File.Exists(TEMP_XML_FILE))
                {
                    m_TempList.Load(TEMP_XML_FILE);
                }
                else
                {
                    // A new document gets the TempList root with empty Files and Folders nodes,
                    // which every other method expects.
                    m_TempList.AppendChild(m_TempList.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

                    XmlNode baseNode = m_TempList.CreateNode(XmlNodeType.Element, "TempList", "");

                    baseNode.AppendChild(m_TempList.CreateNode(XmlNodeType.Element, "Files", ""));
                    baseNode.AppendChild(m_TempList.CreateNode(XmlNodeType.Element, "Folders", ""));

                    m_TempList.AppendChild(baseNode);
                }
            }
            catch (Exception e)
            {
                // An unreadable file is replaced by an empty list. Paths that were listed in it
                // are not cleaned.
                Logger.WriteLine("Unable to load the xml data for the temp manager, creating new data.");
                Logger.WriteLine(e);
                m_TempList = new XmlDocument();
                
                m_TempList.AppendChild(m_TempList.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

                XmlNode baseNode = m_TempList.CreateNode(XmlNodeType.Element, "TempList", "");

                baseNode.AppendChild(m_TempList.CreateNode(XmlNodeType.Element, "Files", ""));
                baseNode.AppendChild(m_TempList.CreateNode(XmlNodeType.Element, "Folders", ""));

                m_TempList.AppendChild(baseNode);

            }
        }


    }
}
