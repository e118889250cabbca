/*
 * Stages source files in one temporary folder and runs two external programs on it. setContext
 * must run first, because every other method reads the static folder path and extension list it
 * stores; setupRootPath then empties or creates that folder. Main fills the folder by copying .cs
 * files from two levels up, runs analyzer.exe there, prints its output and saves it as Anal.dat,
 * then runs PrettyPrint.exe on the folder. getAnalFiles is a filtered, optionally recursive way to
 * fill the folder, but Main does not call it.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;

namespace SweepAnal
{
    public class AnalPrep
    {
        private static string tempPath;
        private static string[] analFileTypes;
        public static void setContext(string path, string[] fileTypes)
        {
            tempPath = path;
            analFileTypes = fileTypes;
        }
        public static void setupRootPath()
        { 
            // Only top-level files are deleted, so subfolders and their contents stay in place.
            if (Directory.Exists(tempPath))
            {
                foreach (string p in Directory.GetFiles(tempPath)) File.Delete(p);// empty!
            }
            else Directory.CreateDirectory(tempPath);
        }

        public static void getAnalFiles(string path, bool recurse)
        {   
            foreach (string d in Directory.GetFiles(path))
            {
                // The lowercased name is used for the checks and the target; the copy reads the
                // name as found.
                string fileName = d.ToLower();
                string ext = "";
                // The dot is searched in the whole lowercased path, so "Src\Form1.Designer.CS"
                // gives ext ".cs" and file "form1.designer.cs", which the designer check below
                // then skips.
                int extIndex = fileName.LastIndexOf('.');
                if (extIndex != -1)
                    ext = fileName.Substring(extIndex);

                string file = Path.GetFileName(fileName);
                if (file.Contains(".g.")) continue;// ignore GUI generated files...
                if (analFileTypes.Contains<string>(ext))
                {
                    // its an anal file, copy to tempPath; skip "designer" files unless they are requested
                    if (file.Contains("designer") && !analFileTypes.Contains<string>(".designer")) continue;
                    // Copy never overwrites. If a file of the same name was already copied, the
                    // IOException is swallowed and the first copy is kept.
                    try { File.Copy(d, tempPath + "/" + file); }
                    catch (IOException) when (File.Exists(tempPath + "/" + file)) { } 
                }
            }
            // Each folder's own files are copied before its subfolders are visited, so on a name
            // clash a parent's file wins over one deeper down.
            if (recurse)
            {
                foreach (string d in Directory.GetDirectories(path))
                    getAnalFiles(d, recurse);
            }
        }

        public static String runAnal(string PathToAnal)
        {
            string RelativePathToAnal = PathToAnal;
            string p = RelativePathToAnal + "/analyzer.exe";
            // The wildcards resolve in the staging folder because WorkingDirectory is set to
            // tempPath below.
            string args = "/c *.cs *.h *.hpp *.c *.cpp";
            ProcessStartInfo psi = new ProcessStartInfo(p, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WorkingDirectory = tempPath;
            psi.CreateNoWindow = true;
            Process p2 = Process.Start(psi);
            // All output is read before WaitForExit, so the child cannot block on a full output
            // pipe while this process waits for it to exit.
            String stdout = p2.StandardOutput.ReadToEnd();
            p2.WaitForExit();
            p2.Dispose();
            // Anal.dat is rewritten on each run, so only the latest output is kept.
            using (StreamWriter sw = new StreamWriter(tempPath + "/Anal.dat"))
            {
                sw.Write(stdout);
            }
            return stdout;
        }

        public static void runPrettyPrint(string PathToAnal)
        {
            string RelativePathToAnal = PathToAnal;
            string p = RelativePathToAnal + "/PrettyPrint.exe";
            string args = tempPath;
            ProcessStartInfo psi = new ProcessStartInfo(p, args);
            psi.UseShellExecute = false;
            Process p2 = Process.Start(psi);
            p2.WaitForExit();
            p2.Dispose();
        }

        static void Main(string[] args)
        {
            // The three optional arguments are the staging folder, the analyzer's folder and the
            // pretty printer's folder, in that order.
            string rootPath = args.Length > 0 ? args[0] : "c:\\temp\\$temp";
            string[] anals = new string[] { ".cs", ".h", ".hpp", ".c", ".cpp" };
            string p1 = args.Length > 1 ? args[1] : @"c:\system";
            string p2 = args.Length > 2 ? args[2] : @"c:\system";
    
            AnalPrep.setContext(rootPath, anals);
            AnalPrep.setupRootPath();
            // This path is relative to the current working directory.
            string[] files = Directory.GetFiles("../../", "*.cs");
            foreach (string f in files)
            {
                // This copy would throw on an existing name, but setupRootPath has just emptied
                // the folder of top-level files.
                File.Copy(f, rootPath + "/" + Path.GetFileName(f));
            }
            string res = AnalPrep.runAnal(p1);
            Console.Write(res);
            AnalPrep.runPrettyPrint(p2);
        }
    }
}
