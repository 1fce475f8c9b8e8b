/*
 * Tests the document conversion calls of SwfTool and OfficeToSwf against the converter found in
 * the test binary folder. Each test gets a fresh temporary folder that holds copies of the data
 * files and a minimal PDF, writes its results to an out subfolder, and has it all removed by
 * Dispose. Every test shares the one registry value under Key that points at that converter, so
 * the assembly runs its tests one at a time.
 */
using System;
using System.IO;
using CourseWare.Contact;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CourseWare.Tests
{
    public class ContactTests : IDisposable
    {
        /// <summary>
        /// Deleting this key makes ToSwf return -5, as one test checks; the constructor sets its
        /// default value again before each test.
        /// </summary>
        private const string Key = @"HKEY_CURRENT_USER\Software\PAVCE";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string output;

        public ContactTests()
        {
            output = Path.Combine(folder, "out");
            Directory.CreateDirectory(output);
            // The lesson documents that the tests convert are taken from the data folder beside
            // the test binaries.
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            // Only a header and an end marker, which is enough for the checks that a result begins
            // with %PDF.
            File.WriteAllText(Path.Combine(folder, "lesson.pdf"), "%PDF-1.4\n%%EOF\n");
            // The converter stand-in is built beside the tests.
            Registry.SetValue(Key, "", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Theory]
        [InlineData("docx")]
        [InlineData("xlsx")]
        [InlineData("pptx")]
        [InlineData("pdf")]
        public void ToSwfWritesThePdfOfTheDocumentIntoTheTargetFolder(string extension)
        {
            File.Copy(Path.Combine(folder, "lesson." + extension), Path.Combine(folder, "lesson.v2." + extension));
            // ToSwf returns 1 on success and puts the PDF in the output folder under the source's
            // base name.
            Assert.Equal(1, new SwfTool().ToSwf(folder + "\\lesson." + extension, output));

            string result = Path.Combine(output, "lesson.pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(result));
            // The intermediate PDF beside the source is gone; a PDF source stays.
            Assert.Equal(extension == "pdf", File.Exists(Path.Combine(folder, "lesson.pdf")));

            // A name with two dots keeps everything before the last one.
            Assert.Equal(1, new SwfTool().ToSwf(folder + "\\lesson.v2." + extension, output));
            Assert.True(File.Exists(Path.Combine(output, "lesson.v2.pdf")));
        }

        [Fact]
        public void ToSwfWithoutARegisteredConverterReturnsMinusFive()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\PAVCE");
            Assert.Equal(-5, new SwfTool().ToSwf(folder + "\\lesson.docx", output));
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void ToSwfReturnsMinusTwoWhenTheConverterWritesNothing()
        {
            Assert.Equal(-2, new SwfTool().ToSwf(folder + "\\missing.pdf", output));
            // A missing source and a name without extension both give -2 and write nothing.
            Assert.Equal(-2, new SwfTool().ToSwf(folder + "\\lesson", output));
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void FileConversionTakesKnownFormatsOnly()
        {
            string converter = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexPaperPrinter.exe");
            string target = Path.Combine(output, "a.swf");
            File.WriteAllText(Path.Combine(folder, "lesson.txt"), "text");

            // A .txt source is refused; a .docx is converted, and the target, though named .swf,
            // holds PDF content.
            Assert.False(new OfficeToSwf().FileConversion(Path.Combine(folder, "lesson.txt"), target, converter));
            Assert.True(new OfficeToSwf().FileConversion(Path.Combine(folder, "lesson.docx"), target, converter));
            Assert.StartsWith("%PDF", File.ReadAllText(target));
        }

        [Fact]
        public void ProcessExecRunsTheConverterAndDeletesTheSourceWhenItWritesNothing()
        {
            string converter = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FlexPaperPrinter.exe");
            string source = Path.Combine(folder, "lesson.docx");
            string pdf = Path.Combine(folder, "lesson.pdf");
            var office = new OfficeToSwf();

            Assert.True(office.ProcessExec(source, pdf, Path.Combine(output, "a.swf"), converter));
            // The converter output copied to the .swf target matches the intermediate PDF exactly.
            Assert.Equal(File.ReadAllText(pdf), File.ReadAllText(Path.Combine(output, "a.swf")));

            // When the named PDF never appears, the call fails and the source document itself is
            // deleted.
            Assert.False(office.ProcessExec(source, Path.Combine(folder, "none.pdf"), Path.Combine(output, "b.swf"), converter));
            Assert.False(File.Exists(source));
        }

        [Fact]
        public void PrintWordAndPrintExcelPrintToTheFileBesideTheSource()
        {
            new OfficeToSwf().PrintWord(Path.Combine(folder, "lesson.docx"));
            new OfficeToSwf().PrintExcel(Path.Combine(folder, "lesson.xlsx"));

            // The print file name is the full source name with .prn appended, so the original
            // extension stays in it.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "lesson.docx.prn")));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(folder, "lesson.xlsx.prn")));
        }
    }
}
