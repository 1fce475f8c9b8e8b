// Stand-in for Microsoft Office (Word, Excel, PowerPoint), a host program that this machine lacks.
// It holds only the types, members and enum values that src/Contact/OfficeToSwf.cs calls. Every
// export to PDF and every print to a file is handed to LibreOffice (soffice --headless), which
// writes a PDF at the path the caller named.
using System;
using System.Diagnostics;
using System.IO;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0 }
}

namespace Microsoft.Office.Interop
{
    internal static class LibreOffice
    {
        // Converts source to PDF in a scratch folder, then moves the PDF to target. The callers
        // build paths with '\', which soffice does not take.
        internal static void ExportPdf(string source, string target)
        {
            source = source.Replace('\\', '/');
            target = target.Replace('\\', '/');
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var start = new ProcessStartInfo("soffice", string.Format("--headless --convert-to pdf --outdir \"{0}\" \"{1}\"", folder, source));
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                using (Process process = Process.Start(start))
                {
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }
                string pdf = Path.Combine(folder, Path.GetFileNameWithoutExtension(source) + ".pdf");
                if (File.Exists(pdf))
                {
                    File.Delete(target);
                    File.Move(pdf, target);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat { wdExportFormatPDF = 17 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0 }
    public enum WdExportRange { wdExportAllDocument = 0 }
    public enum WdExportItem { wdExportDocumentContent = 0 }
    public enum WdExportCreateBookmarks { wdExportCreateWordBookmarks = 2 }
    public enum WdPrintOutRange { wdPrintAllDocument = 0 }

    public class ApplicationClass
    {
        public Documents Documents { get; } = new Documents();
        /// <summary>
        /// Quit does nothing here, unlike Word, where it ends the application; each export has
        /// already run soffice to completion.
        /// </summary>
        public void Quit() { }
        public void Quit(ref object saveChanges, ref object format, ref object route) { }
    }

    public class Documents
    {
        public Document Open(ref object fileName, ref object a1, ref object a2, ref object a3, ref object a4,
            ref object a5, ref object a6, ref object a7, ref object a8, ref object a9, ref object a10,
            ref object a11, ref object a12, ref object a13, ref object a14, ref object a15)
        {
            // No file is opened and its existence is not checked, unlike Word, which raises an
            // error for a missing file; all options are ignored.
            return new Document((string)fileName);
        }

        public Document OpenNoRepairDialog(object fileName, object confirmConversions, object readOnly)
        {
            return new Document((string)fileName);
        }
    }

    public class Document
    {
        private readonly string fileName;
        internal Document(string fileName) { this.fileName = fileName; }

        public void ExportAsFixedFormat(string targetPath, WdExportFormat format, bool openAfterExport,
            WdExportOptimizeFor optimizeFor, WdExportRange range, int startPage, int endPage, WdExportItem item,
            bool includeDocProps, bool keepIRM, WdExportCreateBookmarks bookmarks, bool docStructureTags,
            bool bitmapMissingFonts, bool useISO19005_1, ref object extension)
        {
            // Only the target path is used: range, pages, bookmarks and the other options that
            // Word honours have no effect here.
            LibreOffice.ExportPdf(fileName, targetPath);
        }

        public void Close(ref object saveChanges, ref object format, ref object route) { }

        // Prints to the named file; this stand-in has no printer.
        public void printOut(bool background, bool append, WdPrintOutRange range, string outputFileName)
        {
            // The named file receives a PDF, whereas Word prints the printer's own output into it.
            LibreOffice.ExportPdf(fileName, outputFileName);
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType { xlTypePDF = 0 }
    public enum XlFixedFormatQuality { xlQualityStandard = 0 }

    public class ApplicationClass
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string fileName, object a1, object a2, object a3, object a4, object a5, object a6,
            object a7, object a8, object a9, object a10, object a11, object a12, object a13, object a14)
        {
            return new Workbook(fileName);
        }

        // Open with the arguments after ReadOnly left out, as a late-bound call passes them.
        public Workbook Open(object fileName, object updateLinks, object readOnly)
        {
            return new Workbook((string)fileName);
        }
    }

    public class Workbook
    {
        private readonly string fileName;
        internal Workbook(string fileName) { this.fileName = fileName; }

        public void ExportAsFixedFormat(XlFixedFormatType type, object targetPath, XlFixedFormatQuality quality,
            bool includeDocProperties, bool ignorePrintAreas, object from, object to, object openAfterPublish, object extension)
        {
            LibreOffice.ExportPdf(fileName, (string)targetPath);
        }

        public void Close(object saveChanges, object targetPath, object route) { }

        // Only printing to a file is possible here; this stand-in has no printer.
        public void PrintOut(object from, object to, object copies, object preview, object printer,
            object printToFile, object collate, object printFileName)
        {
            if (true.Equals(printToFile))
                LibreOffice.ExportPdf(fileName, (string)printFileName);
        }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using Microsoft.Office.Core;

    public enum PpSaveAsFileType { ppSaveAsPDF = 32 }

    public class ApplicationClass
    {
        public Presentations Presentations { get; } = new Presentations();
        public void Quit() { }
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            return new Presentation(fileName);
        }
    }

    public class Presentation
    {
        private readonly string fileName;
        internal Presentation(string fileName) { this.fileName = fileName; }

        public void SaveAs(string targetPath, PpSaveAsFileType type, MsoTriState embedFonts)
        {
            LibreOffice.ExportPdf(fileName, targetPath);
        }

        public void Close() { }
    }
}
