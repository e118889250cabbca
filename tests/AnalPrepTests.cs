/*
 * Tests the AnalPrep program and its static steps in temporary folders. One test runs the built
 * AnalPrep.exe twice and checks its report file and console output. The others call setContext and
 * setupRootPath first, since getAnalFiles and runAnal act on the folder and extensions set there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SweepAnal;
using Xunit;

public class AnalPrepTests
{
    /// <summary>
    /// Three folders above the test's base directory: the folder holding src, stubs and tests.
    /// </summary>
    static readonly string root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../");
    static string NewFolder() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Lists only top-level file names, sorted and joined by spaces; an empty folder gives "".
    /// </summary>
    static string Arrived(string dir) => string.Join(" ", Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));

    [Fact]
    public void ProgramReportsSavesAndPrettyPrints()
    {
        string work = NewFolder(), stubs = root + "stubs/bin";
        // The second run into the same folder must give the same result.
        for (int run = 0; run < 2; run++)
        {
            var psi = new ProcessStartInfo(root + "src/bin/Debug/AnalPrep.exe", $"{work} {stubs} {stubs}")
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = root + "src/bin/Debug" };
            var p = Process.Start(psi);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            string report = File.ReadAllText(work + "/Anal.dat");
            Assert.StartsWith("AnalPrep.cs: ", report);
            Assert.StartsWith(report, output);
            // Carriage returns are dropped so the pattern holds on Windows; Anal.dat comes before
            // AnalPrep.cs because '.' sorts before 'P' ordinally.
            Assert.Matches("==== Anal.dat\n   1 AnalPrep.cs: [^\n]*\n==== AnalPrep.cs\n   1 using System;", output.Substring(report.Length).Replace("\r", ""));
        }
    }

    [Fact]
    public void GetAnalFilesCopiesTheWantedTypes()
    {
        string src = NewFolder() + "/Src", work = NewFolder();
        Directory.CreateDirectory(src + "/Sub");
        foreach (string f in new[] { "Top.CS", "Notes.txt", "Form.g.cs", "Form.Designer.cs", "Sub/Top.CS", "Sub/Deep.H", "Main.C", "Sub/Lib.HPP" })
            File.WriteAllText(src + "/" + f, f);
        AnalPrep.setContext(work, new[] { ".cs", ".h", ".hpp", ".c" });
        AnalPrep.setupRootPath();
        AnalPrep.getAnalFiles(src, true);
        // Names arrive lower-cased and without subfolders, the .g.cs and .Designer.cs files are
        // left out, and the kept top.cs holds the top-level file's text.
        Assert.Equal("deep.h lib.hpp main.c top.cs", Arrived(work));
        Assert.Equal("Top.CS", File.ReadAllText(work + "/top.cs"));
        string report = AnalPrep.runAnal(root + "stubs/bin");
        foreach (string f in new[] { "deep.h", "lib.hpp", "main.c", "top.cs" }) Assert.Contains(f + ": 1 lines", report);

        AnalPrep.setContext(work, new[] { ".cs", ".designer" });
        AnalPrep.setupRootPath();
        AnalPrep.getAnalFiles(src, false);
        // The earlier files are gone because setupRootPath emptied the folder.
        Assert.Equal("form.designer.cs top.cs", Arrived(work));
    }

    [Fact]
    public void SetupRootPathCreatesOrEmptiesTheTopLevel()
    {
        string work = NewFolder();
        AnalPrep.setContext(work, new string[0]);
        AnalPrep.setupRootPath();
        Assert.True(Directory.Exists(work));
        Directory.CreateDirectory(work + "/Sub");
        File.WriteAllText(work + "/a.cs", "");
        File.WriteAllText(work + "/Sub/b.cs", "");
        AnalPrep.setupRootPath();
        // Top-level files are cleared, but subfolders and their files stay.
        Assert.Equal("", Arrived(work));
        Assert.True(File.Exists(work + "/Sub/b.cs"));
    }
}
