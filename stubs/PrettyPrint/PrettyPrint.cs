// Stand-in for the outside PrettyPrint.exe, which can't be had here. Prints each file of the
// folder given under a header line with its name, its lines numbered.
using System;
using System.IO;

class PrettyPrint
{
    static void Main(string[] args)
    {
        string[] files = Directory.GetFiles(args[0]);
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string f in files)
        {
            Console.WriteLine("==== " + Path.GetFileName(f));
            string[] lines = File.ReadAllLines(f);
            for (int i = 0; i < lines.Length; i++) Console.WriteLine("{0,4} {1}", i + 1, lines[i]);
        }
    }
}
