// Stand-in for the outside analyzer.exe, which can't be had here. For each file in the current
// folder that matches a pattern given (switches such as /c are skipped), prints a line: its name,
// its line count and the types it declares.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

class Analyzer
{
    static void Main(string[] args)
    {
        foreach (string pattern in args.Where(a => !a.StartsWith("/")))
            foreach (string f in Directory.GetFiles(".", pattern))
            {
                string[] lines = File.ReadAllLines(f);
                var types = Regex.Matches(string.Join("\n", lines), @"\b(?:class|struct|interface|enum)\s+(\w+)").Cast<Match>().Select(m => m.Groups[1].Value);
                Console.WriteLine("{0}: {1} lines; types: {2}", Path.GetFileName(f), lines.Length, string.Join(", ", types));
            }
    }
}
