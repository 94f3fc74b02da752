using System;
using System.Collections.Generic;
using System.Linq;

namespace ALLARIA
{
    /// <summary>
    /// In-memory form of the set file: a header count with ID/name pairs, followed by module
    /// sections.
    /// </summary>
    class SetFile
    {
        /// <summary>
        /// Parsed from the header, then decremented for each dictionary that is removed. It is
        /// saved as-is, not recomputed from the list.
        /// </summary>
        public int dictionaryCount;

        /// <summary>
        /// The set of dictionaries, includes the Path.
        /// </summary>
        public List<GPDictionary> dictionaries = new List<GPDictionary>();

        /// <summary>
        /// The lists of modules, each with a set of dictionaries (same as above).
        /// </summary>
        public List<Section> sections = new List<Section>();

    }

    // Each dictionary is defined by an ID and a name, should be retreived from GP.
    [Serializable()]
    public class GPDictionary
    {
        public int dictionaryID;
        public string dictionaryName = string.Empty;
    }

    // Each dictionary is defined by an ID and 3 rows with names, that is paths.
    class DictionaryFile
    {
        public int dictionaryID;

        /// <summary>
        /// Get the lines with the paths of the dictionary (in the Dynamics.set file).
        /// </summary>
        public string[] dictionaryPaths = new string[3];
    }

    /// <summary>
    /// One module block. Its entries follow the header's dictionary order.
    /// </summary>
    class Section
    {
        /// <summary>
        /// Get the row with the module name.
        /// </summary>
        public string sectionName = string.Empty;

        /// <summary>
        /// Get a list with the dictionaries for the module.
        /// </summary>
        public List<DictionaryFile> sectionDictionaries = new List<DictionaryFile>();
    }
}
