/*
 * Runs ALLARIA against a set file in the test's folder, adding a mekdic.xml where a case needs
 * one, then checks the exit code, the standard output and the set file the program leaves behind.
 * The tests show two results. Each id listed in mekdic.xml loses its entry in the set file unless
 * that id is passed as an argument. The original file is kept as a time-stamped backup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// ALLARIA ends with Environment.Exit on its error paths, so each test runs a copy of the
    /// built exe as its own process, in a temp folder: dir/bin/ALLARIA.exe, so the default set
    /// file is dir/Dynamics.set, with dir as the working directory.
    /// </summary>
    public class AllariaTests : IDisposable
    {
        /// <summary>
        /// The first line counts the dictionaries (3). A 0, the base DYNAMICS.DIC and each id with
        /// its name follow. Then come a Windows and a Server section, each with three paths per
        /// dictionary.
        /// </summary>
        static readonly string[] Set = {
            "3", "0", "DYNAMICS.DIC", "2017", "SalesList.dic", "2020", "OrderList.dic",
            "Windows", "w/Dynamics.dic", "w/FORMS.DIC", "w/REPORTS.DIC", "w/SalesList.dic", "w/F2017.DIC", "w/R2017.DIC", "w/OrderList.dic", "w/F2020.DIC", "w/R2020.DIC",
            "Server", "s/Dynamics.dic", "s/FORMS.DIC", "s/REPORTS.DIC", "s/SalesList.dic", "s/F2017.DIC", "s/R2017.DIC", "s/OrderList.dic", "s/F2020.DIC", "s/R2020.DIC" };
        const string Mekdic = "<ArrayOfGPDictionary>" +
            "<GPDictionary><dictionaryID>2017</dictionaryID><dictionaryName>SalesList.dic</dictionaryName></GPDictionary>" +
            "<GPDictionary><dictionaryID>2020</dictionaryID><dictionaryName>OrderList.dic</dictionaryName></GPDictionary>" +
            "</ArrayOfGPDictionary>";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "allaria_" + Guid.NewGuid().ToString("N"));

        public AllariaTests() { Directory.CreateDirectory(Path.Combine(dir, "bin")); }
        public void Dispose() { Directory.Delete(dir, true); }

        (int code, string output) Run(params string[] args)
        {
            string exe = Path.Combine(dir, "bin", "ALLARIA.exe");
            File.Copy(typeof(ALLARIA.GPDictionary).Assembly.Location, exe);
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            // Quoting each argument keeps one that holds spaces whole; under Mono the exe path
            // goes first, as mono's own first argument.
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var psi = new ProcessStartInfo(windows ? exe : "mono", windows ? quoted : "\"" + exe + "\" " + quoted)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true
            };
            // Makes Mono match file names without regard to case, as Windows does.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // The output is read to its end before waiting, so the child cannot stall on a
                // full pipe while the test waits for it to exit.
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "ALLARIA did not exit");
                return (p.ExitCode, output);
            }
        }

        [Fact]
        public void RemovesListedDictionaryKeepsArgumentAndBacksUp()
        {
            File.WriteAllLines(Path.Combine(dir, "Dynamics.set"), Set);
            File.WriteAllText(Path.Combine(dir, "mekdic.xml"), Mekdic);

            Assert.Equal(0, Run("Dynamics.set", "2020").code);

            // The count 3 becomes 2, and every line naming 2017 or SalesList goes: the id, its
            // name and its three paths in each section, eight lines in all. 2020 stays because it
            // was the argument.
            string[] expected = new[] { "2" }.Concat(Set.Skip(1).Where(l => !l.Contains("2017") && !l.Contains("SalesList"))).ToArray();
            Assert.Equal(expected, File.ReadAllLines(Path.Combine(dir, "Dynamics.set")));
            // The pattern Dynamics2*.set leaves out Dynamics.set itself, and Assert.Single needs
            // exactly one backup.
            string backup = Assert.Single(Directory.GetFiles(dir, "Dynamics2*.set"));
            Assert.Matches(@"Dynamics\d{8}_\d{4}\.set$", backup);
            Assert.Equal(Set, File.ReadAllLines(backup));
        }

        [Fact]
        public void RemovesEachIdsOwnEntryWhateverItsPathsName()
        {
            // 2017's paths name another file, and 2020's entry has a path that mentions SalesList.dic.
            File.WriteAllLines(Path.Combine(dir, "Dynamics.set"), Set.Select(l => l == "w/SalesList.dic" ? "w/Sales.dic" : l == "w/F2020.DIC" ? "w/OldSalesList.dic" : l));
            File.WriteAllText(Path.Combine(dir, "mekdic.xml"), Mekdic);

            Assert.Equal(0, Run("Dynamics.set").code);

            // Only the count 1, the base lines and the section headers remain, so w/Sales.dic and
            // w/OldSalesList.dic went with their ids' entries.
            Assert.Equal(new[] { "1", "0", "DYNAMICS.DIC", "Windows", "w/Dynamics.dic", "w/FORMS.DIC", "w/REPORTS.DIC", "Server", "s/Dynamics.dic", "s/FORMS.DIC", "s/REPORTS.DIC" },
                File.ReadAllLines(Path.Combine(dir, "Dynamics.set")));
        }

        [Theory]
        [InlineData(null, false, "", 2, "")]
        [InlineData(null, false, "missing.set", 2, "")]
        [InlineData("ok", false, "Dynamics.set", 1, "Could not read file mekdic.xml: ")]
        [InlineData("short", true, "Dynamics.set", 4, "Invalid set file Dynamics.set: ")]
        public void ErrorExits(string set, bool mekdic, string args, int code, string message)
        {
            // Any value but ok writes the set without its last line, one Server path short.
            if (set != null)
                File.WriteAllLines(Path.Combine(dir, "Dynamics.set"), set == "ok" ? Set : Set.Take(Set.Length - 1).ToArray());
            if (mekdic)
                File.WriteAllText(Path.Combine(dir, "mekdic.xml"), Mekdic);

            // RemoveEmptyEntries turns an empty string into no arguments at all. The first two
            // cases expect an empty message, so they check only the exit code.
            var (exit, output) = Run(args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));

            Assert.Equal(code, exit);
            Assert.Contains(message, output);
        }
    }
}
