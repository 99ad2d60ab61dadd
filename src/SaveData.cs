using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Saved game metadata
    /// </summary>
    public class SaveData
    {
        public static readonly string FolderName = Util.getFilesFolder() + "/Saves";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">Path of save file</param>
        /// <param name="date">Save timestamp</param>
        public SaveData(string path, DateTime date)
        {
            mName = Path.GetFileName(path);
            mPath = path;
            mDate = date;

            mValid = Serialization.getVersionNumber(path) == Definitions.SavegameVersion;
        }

        /// <summary>
        /// Compare descending save dates
        /// </summary>
        private class DescendedDateComparer : IComparer<SaveData>
        {
            public DescendedDateComparer()
            {
            }

            public int Compare(SaveData x, SaveData y)
            {
                return 0 - Comparer<DateTime>.Default.Compare(x.getDate(), y.getDate());
            }
        }

        /// <summary>
        /// Get path of next free save file
        /// </summary>
        public static string getSavePath()
        {
            string path = FolderName + "/save1.sav";
            int index = 1;
            while (File.Exists(path))
            {
                ++index;
                path = FolderName + "/save" + index + ".sav";
            }

            return path;
        }

        /// <summary>
        /// Get quicksave path.
        /// </summary>
        public static string getQuicksavePath()
        {
            return getPrestsavePath("quick");
        }

        /// <summary>
        /// Get autosave path.
        /// </summary>
        public static string getAutosavePath()
        {
            return getPrestsavePath("auto");
        }

        /// <summary>
        /// Get a path for a preset save, with the given prefix.
        /// </summary>
        /// <param name="prefix">The prefix of the preset save</param>
        public static string getPrestsavePath(string prefix)
        {
            // Find the oldest preset save, or first one available.
            string oldestPath = getPresetsavePath(prefix, 1);
            if (!File.Exists(oldestPath))
            {
                return oldestPath;
            }

            DateTime oldestTime = File.GetLastWriteTime(oldestPath);
            for (int i = 2; i <= 3; ++i)
            {
                string path = getPresetsavePath(prefix, i);

                if (File.Exists(path))
                {
                    DateTime time = File.GetLastWriteTime(path);
                    if (time < oldestTime)
                    {
                        oldestTime = time;
                        oldestPath = path;
                    }
                }
                else
                {
                    return path;
                }
            }

            return oldestPath;
        }

        /// <summary>
        /// Create a path for a preset save, with the given prefix and index.
        /// </summary>
        /// <param name="prefix">The prefix of the preset save</param>
        /// <param name="index">The preset save index</param>
        private static string getPresetsavePath(string prefix, int index)
        {
            return FolderName + "/" + prefix + index + ".sav";
        }

        /// <summary>
        /// Get file name
        /// </summary>
        public string getName()
        {
            return mName;
        }

        /// <summary>
        /// Get file path
        /// </summary>
        public string getPath()
        {
            return mPath;
        }

        /// <summary>
        /// Get description (only loaded on first call)
        /// </summary>
        public string getDescription()
        {
            if (!mMetadataLoaded)
            {
                mMetadataLoaded = true;
                if (!Serialization.getMetadata(mPath, out mBaseName, out mPlanetIndex))
                {
                    mValid = false;
                }
            }

            string description = mBaseName + " - " + mName.Replace(".sav", string.Empty) + " - " + mDate.ToString("dd MMM H:mm");

            if (!mValid)
            {
                description += " (not valid)";
            }

            return description;
        }

        /// <summary>
        /// Get date
        /// </summary>
        public DateTime getDate()
        {
            return mDate;
        }

        /// <summary>
        /// Get screenshot (only loaded on first call).
        /// </summary>
        public Texture2D getScreenshot()
        {
            if (!mScreenshotLoaded)
            {
                mScreenshotLoaded = true;
                Serialization.getScreenshot(mPath, out mScreenshot);
            }
            return mScreenshot;
        }

        public string getBaseName()
        {
            if (!mMetadataLoaded)
            {
                mMetadataLoaded = true;
                if (!Serialization.getMetadata(mPath, out mBaseName, out mPlanetIndex))
                {
                    mValid = false;
                }
            }

            return mBaseName;
        }

        public int getPlanetIndex()
        {
            if (!mMetadataLoaded)
            {
                mMetadataLoaded = true;
                if (!Serialization.getMetadata(mPath, out mBaseName, out mPlanetIndex))
                {
                    mValid = false;
                }
            }

            return mPlanetIndex;
        }

        /// <summary>
        /// Delete save
        /// </summary>
        public void delete()
        {
            try
            {
                File.Delete(mPath);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Could not dele file: " + mPath + ": " + e);
            }
        }

        /// <summary>
        /// Test save format validity
        /// </summary>
        public bool isValid()
        {
            return mValid;
        }

        /// <summary>
        /// Take a screenshot.
        /// </summary>
        public static void saveScreenshot(string path)
        {
            Application.CaptureScreenshot(Directory.GetCurrentDirectory() + "/" + path);
        }

        /// <summary>
        /// Get the path for the most recent savegame
        /// </summary>
        /// <param name="planetIndex">The index of the planet of the most recent save game(if any)</param>
        /// <return>The path to the most recent savegame; or null if none was found</return>
        public static string getMostRecentSave(out int planetIndex)
        {
            List<SaveData> saveList = loadAll();
            if (saveList.Count > 0)
            {
                int count = saveList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (saveList[i].mValid)
                    {
                        planetIndex = saveList[i].getPlanetIndex();
                        return saveList[i].getPath();
                    }
                }
            }

            planetIndex = 0;
            return null;
        }

        /// <summary>
        /// Test for saved games
        /// </summary>
        /// <return>True if saved games are found</return>
        public static bool anySaveGames()
        {
            int planetIndex;
            return getMostRecentSave(out planetIndex) != null;
        }

        /// <summary>
        /// Load all save game metadata, sorted by date
        /// </summary>
        public static List<SaveData> loadAll()
        {
            List<SaveData> saveList = new List<SaveData>();

            if (Directory.Exists(FolderName))
            {
                string[] pathList = Directory.GetFiles(FolderName);
                foreach (string path in pathList)
                {
                    if (path.Contains(".sav"))
                    {
                        DateTime date = File.GetLastWriteTime(path);
                        saveList.Add(new SaveData(path, date));
                    }
                }
            }

            saveList.Sort(new DescendedDateComparer());
            return saveList;
        }

        private string mName;
        private string mBaseName;
        private int mPlanetIndex;
        private string mPath;
        private DateTime mDate;
        private Texture2D mScreenshot;
        private bool mValid;
        private bool mMetadataLoaded;
        private bool mScreenshotLoaded;
    };
}
