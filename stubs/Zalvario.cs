// Stand-in for the host accounting system's database connector (Zalvario.GPConnNet, FileHandler): the DSN names a folder that holds the format library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Zalvario
{
    public class GPConnObj
    {
        public string sDBName, dbName, dsnName, userName, password;
    }

    /// <summary>
    /// Each table is an index file "&lt;dsn&gt;/&lt;table&gt;.txt" of tab-separated rows (id, file name,
    /// product, archived 0/1); a row's bytes, if any, are in "&lt;dsn&gt;/&lt;table&gt;/&lt;id&gt;.bin".
    /// </summary>
    public class GPConnNet : IDisposable
    {
        public GPConnObj cGPConnObj;
        public object gpConnObject; // the library folder (DirectoryInfo) once connected
        public string CurrentDB;
        string root;

        public bool SetCredentials(string systemDB, string companyDB, string dsn, string user, string password)
        {
            if (!Directory.Exists(dsn)) return false;
            root = dsn;
            cGPConnObj = new GPConnObj { sDBName = systemDB, dbName = companyDB, dsnName = dsn, userName = user, password = password };
            gpConnObject = new DirectoryInfo(dsn);
            CurrentDB = companyDB;
            return true;
        }

        string IndexPath(string table) { return Path.Combine(root, table + ".txt"); }
        string DataPath(string table, string id) { return Path.Combine(root, table, id.ToLowerInvariant() + ".bin"); }
        static bool Is(string[] row, string id) { return string.Equals(row[0], id, StringComparison.OrdinalIgnoreCase); }

        List<string[]> Read(string table)
        {
            string p = IndexPath(table);
            return File.Exists(p) ? File.ReadAllLines(p).Where(l => l.Length > 0).Select(l => l.Split('\t')).ToList() : new List<string[]>();
        }

        void Write(string table, List<string[]> rows) { File.WriteAllLines(IndexPath(table), rows.Select(r => string.Join("\t", r))); }

        string[] Find(string table, string id) { return Read(table).FirstOrDefault(r => Is(r, id)); }

        void Put(string table, string id, string name, string product, string archiveId)
        {
            List<string[]> rows = Read(table);
            rows.RemoveAll(r => Is(r, id));
            foreach (string[] r in rows) if (Is(r, archiveId)) r[3] = "1";
            rows.Add(new[] { id.ToLowerInvariant(), name, product, "0" });
            Write(table, rows);
        }

        public Dictionary<Guid, string> FileListRetrieve(string table)
        {
            return Read(table).Where(r => r[3] != "1").ToDictionary(r => Guid.Parse(r[0]), r => r[1]);
        }

        public bool FileNameExists(string table, string name)
        {
            return Read(table).Any(r => string.Equals(r[1], name, StringComparison.OrdinalIgnoreCase));
        }

        public bool FileExists(string table, string idText) { return Find(table, idText) != null; }

        public bool FileRetrieve(string table, string id, ref byte[] data, ref string name)
        {
            string[] row = Find(table, id);
            if (row == null || !File.Exists(DataPath(table, id))) return false;
            data = File.ReadAllBytes(DataPath(table, id));
            name = row[1];
            return true;
        }

        public Guid CreateGuid(string table) { return Guid.NewGuid(); }

        public bool FileSave(string table, string name, Guid id, byte[] data)
        {
            // A library whose data cannot be written refuses the upload, as the database does.
            try { Directory.CreateDirectory(Path.Combine(root, table)); File.WriteAllBytes(DataPath(table, id.ToString()), data); }
            catch (IOException) { return false; }
            Put(table, id.ToString(), name, "", "");
            return true;
        }

        /// <summary>Records newId as a library entry and marks the entry oldId archived.</summary>
        public bool SaveAttachmentToArchive(string table, string name, Guid newId, Guid oldId, string product)
        {
            Put(table, newId.ToString(), name, product, oldId.ToString());
            return true;
        }

        /// <summary>True, with database true, when the library holds an entry for id.</summary>
        public bool IsFileArchived(string table, Guid id, out bool database)
        {
            database = Find(table, id.ToString()) != null;
            return database;
        }

        public bool FileDelete(string table, string idText)
        {
            List<string[]> rows = Read(table);
            int n = rows.RemoveAll(r => Is(r, idText));
            Write(table, rows);
            File.Delete(DataPath(table, idText));
            return n > 0;
        }

        public bool CheckCurrentODBC() { return root != null && Directory.Exists(root); }

        public void ChangeDB(string name) { CurrentDB = name; }

        public void Dispose()
        {
            gpConnObject = null;
            root = null;
        }

        public static byte[] ByteDataFromXMLString(string xml) { return Encoding.UTF8.GetBytes(xml); }

        public static string XMLStringFromByteData(byte[] data) { return Encoding.UTF8.GetString(data); }
    }

    public class FileHandler
    {
        /// <summary>The user's documents folder; account is empty (no shared account folder).</summary>
        public string GetUserFolder(int id, out string account)
        {
            account = string.Empty;
            string s = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return s.Length > 0 ? s : Environment.GetEnvironmentVariable("HOME");
        }
    }
}
