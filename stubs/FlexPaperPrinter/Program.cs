// Stand-in for the external converter that SwfTool finds through HKCU\Software\PAVCE. Called as
// FlexPaperPrinter.exe -s flash8 -t "<pdf>" "<output>", it writes the output file from the input
// PDF (a copy); when the input is missing it writes nothing.
using System.IO;

internal static class Program
{
    private static void Main(string[] args)
    {
        string source = args[args.Length - 2].Replace('\\', '/');
        string output = args[args.Length - 1].Replace('\\', '/');
        if (File.Exists(source))
            File.Copy(source, output, true);
    }
}
