// Stand-in for the print engine (ZalvarioPE.CalreTec): it appends what it is sent for a check to its log file as plain text.
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalvarioPE
{
    public class CalreTec : IDisposable
    {
        string log, level, companyDB, category, field;
        readonly List<string> values = new List<string>();

        public void Initialize(string logPath, string traceLevel, string option, bool flag)
        {
            log = logPath.Replace('\\', Path.DirectorySeparatorChar);
            level = traceLevel;
        }

        public void SetCredentials(string systemDB, string companyDB, string dsn, string user, string password)
        {
            this.companyDB = companyDB;
        }

        public void ClearQueue(int queue) { values.Clear(); }

        public void BeginCheck(int queue, int check) { values.Clear(); category = field = ""; }

        public void SendCategory(string name) { category = name; }

        public void SendField(string name) { field = name; }

        public void SendValue(string value) { values.Add(category + "::" + field + "=" + value); }

        public void SendDateValue(string month, string day, string year) { SendValue(month + "/" + day + "/" + year); }

        public void PrintCheck(int queue, int check, string product, string s1, string s2, string stubId, string s3, string s4, string s5, string voidText)
        {
            Record("Print", product, stubId);
        }

        public void PreviewCheck(int queue, string product, string stubId, string s1, bool flag, string voidText)
        {
            Record("Preview", product, stubId);
        }

        void Record(string what, string product, string stubId)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.AppendAllText(log, what + " " + product + " stub " + stubId + " db " + companyDB + " (" + level + ")" + Environment.NewLine
                + string.Join(Environment.NewLine, values) + Environment.NewLine);
        }

        public void Dispose() { values.Clear(); }
    }
}
