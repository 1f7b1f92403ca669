/*
 * Collects items of type T from a list of paths as a background job. Each directory path is
 * scanned only when IsRecursive is set, and each file that the subclass's CanAddFile accepts is
 * turned into an item by GetItemFromPath and appended to ItemList. Two counters drive the progress
 * text shown through UpdateTitle.
 */
using System;
using System.IO;

namespace ValleTec.Core
{
    public abstract class AddFilesJob<T> : BytesChangedJob
    {
        /// <summary>
        /// Total shown in the progress title; it starts at Paths.Length and grows by every file
        /// listed in each scanned folder, whether addable or not.
        /// </summary>
        private int m_BaseFileCount;
        /// <summary>
        /// Counts top-level paths processed plus the addable files found inside folders.
        /// </summary>
        private int m_CurrentFileIndex;
        public bool IsRecursive { get; set; }
        public String[] Paths { get; set; }
        public ThreadSafeObservableCollection<T> ItemList { get; set; }

        protected AddFilesJob()
            : base()
        {

        }

        protected abstract T GetItemFromPath(String path);
        protected abstract bool CanAddFile(String path);

        protected override void OnStart()
        {
            base.OnStart();
            m_BaseFileCount = Paths.Length;

            for (int i = 0; i < Paths.Length; i++)
            {
                // A directory path with IsRecursive false adds nothing but is still counted below.
                if (Directory.Exists(Paths[i]))
                {
                    //Path to a directory
                    if (IsRecursive)
                    {
                        // This call is not wrapped in try, so if the top-level folder can't be
                        // listed, the exception leaves OnStart and Job records it as the job's
                        // error.
                        AddFilesFromFolder(Paths[i]);
                    }
                }
                else if (CanAddFile(Paths[i]))
                {
                    //Path to a file
                    try
                    {
                        // A failure to build an item drops only this path, and the loop goes on.
                        ItemList.Add(GetItemFromPath(Paths[i]));
                    }
                    catch
                    {
                    }
                }

                m_CurrentFileIndex++;
                // E.g. two paths where the first is a folder of 5 addable files: the title then
                // reads Title plus ": 6 - 7". The title changes once per top-level path, so a
                // folder's progress shows only after the whole folder is scanned.
                UpdateTitle(Title + String.Format(": {0} - {1}", m_CurrentFileIndex, m_BaseFileCount));
            }
        }

        /// <summary>
        /// Subclasses may override this to filter or reorder the listing; the default returns the
        /// files directly in the folder.
        /// </summary>
        protected virtual String[] GetFileList(String directory)
        {
            return Directory.GetFiles(directory);
        }

        protected virtual void AddFilesFromFolder(String directory)
        {
            String[] files = GetFileList(directory);

            m_BaseFileCount += files.Length;
            for (int i = 0; i < files.Length; i++)
            {
                //Intentionally ignoring errors in case the directory can't be accessed, we don't want all the songs to do down the process
                if (CanAddFile(files[i]))
                {
                    try
                    {
                        ItemList.Add(GetItemFromPath(files[i]));
                    }
                    catch { }
                    m_CurrentFileIndex++;
                }
            }

            if (IsRecursive)
            {
                // Find subdirectories
                String[] subDirectories = Directory.GetDirectories(directory);
                for (int i = 0; i < subDirectories.Length; i++)
                {
                    //Intentionally ignoring errors in case the directory can't be accessed, we don't want all the songs to do down the process
                    try
                    {
                        // A subfolder that throws is skipped along with everything beneath it.
                        AddFilesFromFolder(subDirectories[i]);
                    }
                    catch { }
                }
            }
        }
    }
}
