using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Globalization;

namespace ALLARIA
{
    class Program
    {
        enum ExitCode : int
        {
            Success = 0,
            InvalidMEKDicFile = 1,
            InvalidFilename = 2,
            InvalidFileAccess = 3,
            InvalidSetFile = 4,
            UnknownError = 10
        }

        #region Initialization

        /// <summary>
        /// Invariant culture keeps ID text and timestamps independent of the machine's locale.
        /// </summary>
        internal static CultureInfo appCulture = CultureInfo.InvariantCulture;
        internal static StringComparison appStringComparison = StringComparison.OrdinalIgnoreCase;

        static int Main(string[] args)
        {
            // Get the current path
            string applicationPath = Assembly.GetExecutingAssembly().Location;

            // Get the path to the default Dynamics.set file.
            string defaultFilePath = Path.GetDirectoryName(applicationPath);
            // The default set file is looked for in the parent of the executable's folder.
            defaultFilePath = Directory.GetParent(defaultFilePath).FullName;
            defaultFilePath = defaultFilePath + "\\Dynamics.set";

            // Determine default file path to use.
            string textFilePath = string.Empty;

            // If arg is given, first check if it is a file, or check the default location.
            if ((args.Length > 0) && File.Exists(args[0]))
            {
                // A first argument that is not an existing file still counts as argument 0, so IDs
                // to keep always begin at args[1].
                textFilePath = args[0];
            }
            else if (File.Exists(defaultFilePath))
            {
                textFilePath = defaultFilePath;
            }

            // Determine if the text file is given or found.
            if (string.IsNullOrEmpty(textFilePath))
            {
                return (int)ExitCode.InvalidFilename;
            }

            // Copy input Dynamics.set file.
            string savedFilePath = CopyFile(textFilePath);

            // Open Dynamics.set file.
            SetFile mSetFile = OpenFile(textFilePath);

            // Defines the MEKDic Path.
            // This is a file that should be in the working directory.
            // It must have this format.
            /*
            <ArrayOfGPDictionary>
                <GPDictionary>
                  <dictionaryID>2017</dictionaryID>
                  <dictionaryName>SalesList.dic</dictionaryName>
                </GPDictionary>
                <GPDictionary>
                  <dictionaryID>2020</dictionaryID>
                  <dictionaryName>OrderList.dic</dictionaryName>
                </GPDictionary>
             </ArrayOfGPDictionary>
            */
            string MEKDicPath = "mekdic.xml";

            // Get the MEKDictionaries.
            List<GPDictionary> deletedDictionaries = GetMEKDictionaries(MEKDicPath, args);

            // Remove the dictionaries from the set file.
            RemoveDictionaries(ref mSetFile, deletedDictionaries);

            // Save the text file to a new file.
            SaveSetFile(textFilePath, mSetFile, savedFilePath);

            return (int)ExitCode.Success;
        }


        #endregion



        #region Helpers

        private static List<GPDictionary> GetMEKDictionaries(string mekDicFile, string[] args)
        {
            List<GPDictionary> MEKDictionaries = new List<GPDictionary>();

            try
            {
                // Get the Path to the file with Dictionaries to delete.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<GPDictionary>));

                // Deserialize the xml and keep the objects in a list.
                using (FileStream fs = new FileStream(mekDicFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    MEKDictionaries = (List<GPDictionary>)xmlSerializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(appCulture, Properties.Resources.ErrorCouldntRead, mekDicFile, ex.Message));
                // Environment.Exit ends the process here, so the caller never sees the empty list.
                Environment.Exit((int)ExitCode.InvalidMEKDicFile);
            }


            #region Option: Removing the given IDs

            // Check if any additional arguments were inputted.

            for (int i = 1; i < args.Length; i++)
            {
                // The IDs are compared as invariant-culture decimal text, so an argument such as
                // "02017" does not match 2017. Arguments with no matching entry are ignored.
                if (MEKDictionaries.Exists(x => x.dictionaryID.ToString(appCulture) == args[i]))
                {
                    GPDictionary currentDictionary = MEKDictionaries.Find(x => x.dictionaryID.ToString(appCulture) == args[i]);

                    MEKDictionaries.Remove(currentDictionary);
                }
            }

            #endregion

            return MEKDictionaries;
        }


        /// <summary>
        /// Writes the count line, then the ID/name pairs, then each section name followed by three
        /// path lines per entry. Blank and comment lines from the input are not reproduced, and the
        /// backup is kept alongside the rewritten file.
        /// </summary>
        private static void SaveSetFile(string filePath, SetFile mSetFile, string savedFilePath)
        {
            // A list of strings for the Lines of the set file.
            List<string> lines = new List<string>();

            // Add the lines to the Set file.
            lines.Add(mSetFile.dictionaryCount.ToString(appCulture));

            foreach (GPDictionary dictionary in mSetFile.dictionaries)
            {
                lines.Add(dictionary.dictionaryID.ToString(appCulture));
                lines.Add(dictionary.dictionaryName);
            }

            foreach (Section section in mSetFile.sections)
            {
                lines.Add(section.sectionName);

                foreach (DictionaryFile dictionary in section.sectionDictionaries)
                {
                    // Each entry must have exactly three paths. Any null slot is written as an
                    // empty line.
                    lines.Add(dictionary.dictionaryPaths[0]);
                    lines.Add(dictionary.dictionaryPaths[1]);
                    lines.Add(dictionary.dictionaryPaths[2]);
                }
            }

            // Save the file.
            try
            {
                // Try to write the new file from the array of lines.
                File.WriteAllLines(filePath, lines.ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(appCulture, Properties.Resources.ErrorSaveFile, filePath, ex.Message));
                Environment.Exit((int)ExitCode.InvalidFileAccess);
            }
        }


        private static void RemoveDictionaries(ref SetFile oSetFile, List<GPDictionary> rDictionaries)
        {
            // The dictionaries to remove.
            foreach (GPDictionary dic in rDictionaries)
            {
                if (oSetFile.dictionaries.Exists(x => x.dictionaryID == dic.dictionaryID))
                {
                    // Reduce the new dictionaryCount
                    oSetFile.dictionaryCount--;

                    // Remove from the dictionary list:
                    GPDictionary deletedDictionaries = oSetFile.dictionaries.Find(x => x.dictionaryID == dic.dictionaryID);

                    oSetFile.dictionaries.Remove(deletedDictionaries);

                    // Remove each dictionary from its corresponding section.
                    // The new entries are not enclosed in quotes "
                    foreach (Section section in oSetFile.sections)
                    {
                        DictionaryFile deletedFile = section.sectionDictionaries.Find(x => x.dictionaryID == dic.dictionaryID);

                        // Removes the entry with the matching ID, which is the section's entry for
                        // that header pair whatever its paths say. Only a section with no entry
                        // for the ID falls back to the first entry whose path mentions the
                        // dictionary name.
                        if (deletedFile != null)
                        {
                            section.sectionDictionaries.Remove(deletedFile);
                        }
                        else 
                        {
                            // The existing entries are enclosed in quotes "
                            foreach (DictionaryFile dictionary in section.sectionDictionaries)
                            {
                                if (dictionary.dictionaryPaths.Any(x => x.IndexOf(dic.dictionaryName, appStringComparison) >= 0))
                                {
                                    // The break is required, because removing from a list while a
                                    // foreach runs over it would throw on the next iteration. Only
                                    // the first matching entry in each section is removed.
                                    section.sectionDictionaries.Remove(dictionary);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }


        private static string CopyFile(string textFilePath)
        {
            // Make a copy of the original file to a new file
            string savedFilePath = Path.ChangeExtension(textFilePath, null);
            // The timestamp has minute resolution. A second run within the same minute makes
            // File.Copy throw because the target exists, which exits with InvalidFileAccess before
            // the set file is touched.
            savedFilePath = savedFilePath + DateTime.Now.ToString("yyyyMMdd", appCulture) + "_" + DateTime.Now.ToString("HHmm", appCulture) + Path.GetExtension(textFilePath);

            try
            {
                File.Copy(textFilePath, savedFilePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(appCulture, Properties.Resources.ErrorCouldntCopy, textFilePath, ex.Message));
                Environment.Exit((int)ExitCode.InvalidFileAccess);
            }

            return savedFilePath;
        }


        private static SetFile OpenFile(string textFilePath)
        {
            // Create a new SetFile instance, to be populated later.
            SetFile mSetFile = new SetFile();

            // This will contain the lines of the input Dynamics.set file.
            string[] oDictionaryLines = null;

            try
            {
                // Load the content of the file into the data collections.
                oDictionaryLines = File.ReadAllLines(textFilePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format(appCulture, Properties.Resources.ErrorCouldntRead, textFilePath, ex.Message));
                // On an empty file the later block is skipped and an empty SetFile is returned.
                Environment.Exit((int)ExitCode.InvalidFilename);
            }

            // Check if there are any lines in the Dynamics.set file.
            if ((oDictionaryLines != null) && (oDictionaryLines.Length > 0))
            {
                try
                {
                    // Start reading the Dynamics.set file.
                    for (int i = 0; i < oDictionaryLines.Length; i++)
                    {
                        #region Validity check.

                        // Check if the current line needs to be handled. Skip empty lines and comment lines.
                        if (string.IsNullOrEmpty(oDictionaryLines[i]) || oDictionaryLines[i].StartsWith("#", appStringComparison))
                        {
                            continue;
                        }

                        #endregion

                        #region Reading dictionaries:

                        // The first line in the Dynamics.set file is the dictionaryCount
                        // Then there are dictionaryCount lines with dictionary names and IDs.

                        int dictionaryID;

                        // A header count of 0 looks the same as "not read yet", so a second parse
                        // would run on the next non-comment line.
                        if (mSetFile.dictionaryCount == 0)
                        {
                            if (int.TryParse(oDictionaryLines[i], out dictionaryID))
                            {
                                mSetFile.dictionaryCount = dictionaryID;

                                // Skip to filepath
                                // Assume that dictionary name cannot be a number, that case this becomes a bit messy.
                                i++;
                            }
                            else
                            {
                                // The header must start with an integer count. If it does not, the
                                // process exits without printing a message.
                                Environment.Exit((int)ExitCode.InvalidSetFile);
                            }
                        }

                        // Once dictionaryCount ID/name pairs have been read, a numeric line is
                        // treated as a section name. With a count of 2, for example, lines 1 to 4
                        // after the count are pairs and the next non-comment line starts a
                        // section.
                        if (int.TryParse(oDictionaryLines[i], out dictionaryID) && (mSetFile.dictionaries.Count < mSetFile.dictionaryCount))
                        {
                            // Move to the file path row.
                            i++;

                            GPDictionary mDictionary = new GPDictionary();

                            mDictionary.dictionaryID = dictionaryID;
                            mDictionary.dictionaryName = oDictionaryLines[i];

                            mSetFile.dictionaries.Add(mDictionary);
                        }
                        else
                        // Read the sections:
                        {
                            Section currentSection = new Section();

                            currentSection.sectionName = oDictionaryLines[i];

                            // The section layout depends on the header list, so every pair must be
                            // read before any section.
                            foreach (GPDictionary dictionary in mSetFile.dictionaries)
                            {
                                DictionaryFile currentDictionary = new DictionaryFile();

                                currentDictionary.dictionaryID = dictionary.dictionaryID;

                                // Each section holds exactly three path lines per header
                                // dictionary, in header order. If the file runs short, an
                                // IndexOutOfRangeException is raised and mapped to InvalidSetFile.
                                for (int c = 0; c < 3; c++)
                                {
                                    // Move to the next one.
                                    i++;

                                    currentDictionary.dictionaryPaths[c] = oDictionaryLines[i];
                                }

                                currentSection.sectionDictionaries.Add(currentDictionary);
                            }

                            mSetFile.sections.Add(currentSection);
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(string.Format(appCulture, Properties.Resources.ErrorInvalidSetFile, textFilePath, ex.Message));
                    Environment.Exit((int)ExitCode.InvalidSetFile);
                }
            }

            return mSetFile;
        }

        #endregion

    }
}
