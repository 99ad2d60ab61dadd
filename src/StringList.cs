/*
 * Holds the game's localized text as a key-to-string table, filled once per language from three
 * XML files. The code comes from the player profile. Folder files win over the built-in set when
 * the main file exists there. Lookups start the load lazily. They expand the placeholders (n),
 * (game_title) and (1) to (3), and give "[key]" for unknown keys. Strings whose keys contain
 * "loading_hint" also go into a hint list used for random picks. Language codes come from a fixed
 * mapping plus any two-letter main files found in the extra folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;
using Random = UnityEngine.Random;

namespace Planetbase
{
    /// <summary>
    /// Provides easy access to all text strings in the game for translation purposes.
    /// </summary>
    public static class StringList
    {
        private static readonly string DefaultStringsFolder = "Strings";
        /// <summary>
        /// This folder sits under the game's files folder. It can override the built-in strings for
        /// a language and can add new languages.
        /// </summary>
        private static readonly string ExtraStringsFolder = Util.getFilesFolder() + "/Strings";

        //private because I don't want it to be able to be modified
        private static Dictionary<string, string> mStrings;
        /// <summary>
        /// This list holds only values from keys containing "loading_hint", in the order they are
        /// loaded.
        /// </summary>
        private static List<string> mLoadingHints;
        private static bool mInited = false;
        /// <summary>
        /// Some languages have multiple UnityEngine.SystemLanguage values that return the main language,
        /// such as English, which is spoken in many countries around the world.
        /// This dictionary is used to return mappings for these strings.
        /// </summary>
        private static Dictionary<SystemLanguage, string> mSystemLanguages = new Dictionary<SystemLanguage, string>();

        /// <summary>
        /// These four languages are the built-in ones. getAllLanguageCodes always reports them, and
        /// getLanguageCode maps only these. Every other system language falls back to "en".
        /// </summary>
        static StringList()
        {
            mSystemLanguages.Add(SystemLanguage.English, "en");
            mSystemLanguages.Add(SystemLanguage.German, "de");
            mSystemLanguages.Add(SystemLanguage.French, "fr");
            mSystemLanguages.Add(SystemLanguage.Spanish, "es");
        }

        /// <summary>
        /// Call at game start to init all strings.
        /// </summary>
        public static void init()
        {
            mStrings = new Dictionary<string, string>();
            mLoadingHints = new List<string>();
            // The code comes from the profile, so the profile must be ready before the first
            // string is requested.
            string language = Profile.getInstance().getLanguage();
            loadLanguage(language);

            mInited = true;
        }

        /// <summary>
        /// Loads the specified language.
        /// </summary>
        private static void loadLanguage(string code)
        {
            //Load default strings first
            //each are broken into several files for convenience.
            if(File.Exists(ExtraStringsFolder + "/" + code + "_main.xml"))
            {
                // The choice is all-or-nothing. If the extra folder has "<code>_main.xml", the
                // help and tutorial files are read from that folder too.
                loadFile(ExtraStringsFolder + "/" + code + "_main");
                loadFile(ExtraStringsFolder + "/" + code + "_help");
                loadFile(ExtraStringsFolder + "/" + code + "_tutorial");
            }
            else
            {
                loadFile(DefaultStringsFolder + "/" + code + "_main");
                loadFile(DefaultStringsFolder + "/" + code + "_help");
                loadFile(DefaultStringsFolder + "/" + code + "_tutorial");
            }
        }

        /// <summary>
        /// Clears out all strings. Used when refeshing languages.
        /// </summary>
        public static void clear()
        {
            mInited = false;
            mStrings.Clear();
            mLoadingHints.Clear();
        }

        /// <summary>
        /// Loads all the strings from a file.
        /// </summary>
        private static void loadFile(string path)
        {
            //load the file from a text asset 
            //so we won't have to modify the path to make it compatible with Android.
            TextAsset textAsset = Resources.Load(path) as TextAsset;
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities in the files are not fetched.
            document.XmlResolver = null;
            //Both these paths should exist, it should never load nothing, so throw an error explicitly and normally
            //rather than attempt to load a nonexistent file.
            string xml;
            // The file is first loaded as a resource. Only if that fails is "<path>.xml" read from
            // disk, which throws if the file is missing.
            if(textAsset != null)
            {
                xml = textAsset.text;
            }
            else
            {
                xml = File.ReadAllText(path + ".xml");
            }

            if(xml == null)
            {
                Debug.LogError("Could not load text file at path: " + path);
            }
            try
            {
                document.LoadXml(xml);
            }
            catch(XmlException e)
            {
                Debug.LogError("Error loading XML file: " + path + ". Exception: " + e);
            }

            // Only direct "string" children of the root "strings" element are read. Other elements
            // and nested ones are ignored.
            XmlNode root = document["strings"];
            foreach(XmlNode node in root.ChildNodes)
            {
                if(node.Name == "string")
                {
                    // The key comes from the element's first attribute, whatever its name.
                    string key = node.Attributes[0].Value;
                    string value = node.InnerText;

                    //only add unique strings
                    if(!mStrings.ContainsKey(key))
                    {
                        // The first value loaded for a key wins. Since main loads before help and
                        // tutorial, a key from main can't be overridden by the later files.
                        mStrings.Add(key, value);
                        // For example, a key "loading_hint_3" goes into both the table and the
                        // hint list.
                        if(key.Contains("loading_hint"))
                        {
                            mLoadingHints.Add(value);
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Duplicate string: " + key);
                    }
                }
            }

            Debug.Log("Loaded " + mStrings.Count + " strings from " + path);
        }

        /// <summary>
        /// Gets whether a string exists with the specified key.
        /// </summary>
        public static bool exists(string key)
        {
            return mStrings.ContainsKey(key);
        }

        /// <summary>
        /// Gets the string at the specified key.
        /// Returns "[key]" if cannot find key.
        /// </summary>
        public static string get(string key)
        {
            // The first lookup loads the profile's language, so calls made before init still work.
            if(!mInited)
            {
                init();
            }

            if(mStrings.ContainsKey(key))
            {
                string value = mStrings[key];

                //replace "(game_title)" variable to be the game title
                if(value.IndexOf("(") != -1)
                {
                    // The check for "(" skips both replacements when the text has no placeholders.
                    // The title is expanded through a nested lookup of "game_title".
                    value = value.Replace("(game_title)", get("game_title"));
                    value = value.Replace("(n)", "\n");
                }

                return value;
            }

            return "[" + key + "]";
        }
        public static string get(string key, float param1)
        {
            // The number is formatted with the current culture's default float format.
            return get(key, param1.ToString());
        }
        public static string get(string key, string param1)
        {
            if(!mInited)
            {
                init();
            }

            if(mStrings.ContainsKey(key))
            {
                string value = mStrings[key];

                //replace "(params)" variables
                value = value.Replace("(1)", param1);
                // The parameter overloads expand (1) to (3) and (n), but not (game_title).
                value = value.Replace("(n)", "\n");

                return value;
            }

            return "[" + key + "]";
        }
        public static string get(string key, int param1, int param2)
        {
            return get(key, param1.ToString(), param2.ToString());
        }
        public static string get(string key, string param1, string param2)
        {
            if(!mInited)
            {
                init();
            }

            if(mStrings.ContainsKey(key))
            {
                string value = mStrings[key];

                //replace "(params)" variables
                value = value.Replace("(1)", param1);
                value = value.Replace("(2)", param2);
                value = value.Replace("(n)", "\n");

                return value;
            }

            return "[" + key + "]";
        }
        public static string get(string key, string param1, string param2, string param3)
        {
            if(!mInited)
            {
                init();
            }

            if(mStrings.ContainsKey(key))
            {
                string value = mStrings[key];

                //replace "(params)" variables
                value = value.Replace("(1)", param1);
                value = value.Replace("(2)", param2);
                value = value.Replace("(3)", param3);
                value = value.Replace("(n)", "\n");

                return value;
            }

            return "[" + key + "]";
        }

        /// <summary>
        /// Gets a random loading hint.
        /// </summary>
        public static string getRandomLoadingHint()
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
            // be picked. This needs init to have run and at least one hint to be loaded.
            return mLoadingHints[Random.Range(0, mLoadingHints.Count)];
        }

        public static List<string> getAllLanguageCodes()
        {
            List<string> languageCodes = new List<string>();

            //Add languages with hard-coded mappings, these are always supported
            foreach(string code in mSystemLanguages.Values)
            {
                // The built-in codes are listed first, followed by any codes found as main files
                // in the extra folder.
                languageCodes.Add(code);
            }

            //Add any languages that we don't have hard-coded mappings for with a main xml file...
            if(Directory.Exists(ExtraStringsFolder))
            {
                try
                {
                    //If you need to add a language that's not supported by Unity, you can look for the string files
                    //in the directory that can also contain custom language strings files.
                    string[] files = Directory.GetFiles(ExtraStringsFolder, "*.xml");
                    foreach(string file in files)
                    {
                        string code = string.Empty;
                        // For example, "de_main.xml" gives "de". "english_main.xml" or
                        // "de_help.xml" give nothing.
                        if(isMainLanguageFile(Path.GetFileName(file), out code) && !languageCodes.Contains(code))
                        {
                            languageCodes.Add(code);
                        }
                    }
                }
                catch(IOException e)
                {
                    Debug.LogError("Exception trying to enumerate translation files: " + e.Message);
                }
            }

            return languageCodes;
        }

        private static bool isMainLanguageFile(string filename, out string code)
        {
            code = null;
            // The name must be exactly 11 characters with an underscore third and end in
            // "main.xml", so only two-letter codes are accepted.
            if(filename.Length == "en_main.xml".Length && filename[2] == '_' && filename.EndsWith("main.xml"))
            {
                code = filename.Substring(0, 2);
                return true;
            }
            return false;
        }

        #region Get/set
        public static string getLanguageCode(SystemLanguage language)
        {
            string code = "en";
            // If the language is not mapped, TryGetValue sets code to null, so the branch below
            // returns "en" directly.
            if(mSystemLanguages.TryGetValue(language, out code))
            {
                return code;
            }
            else
            {
                return "en";
            }
        }
        #endregion
    }
}
