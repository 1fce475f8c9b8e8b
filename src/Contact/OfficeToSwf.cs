/*
 * Converts Word, Excel and PowerPoint files, or an existing PDF, in two stages. First, Office
 * automation exports the source to a PDF beside it. Then an external program is run with "-s
 * flash8" arguments to turn that PDF into the target path. FileConversion picks the stage-one
 * converter from the file extension, runs ProcessExec only when that step reports success, and
 * then deletes the intermediate PDF. Each converter starts its own Office application, closes the
 * document and quits the application in finally, and forces garbage collection so the COM wrappers
 * are released. Success is judged throughout by whether the expected output file exists on disk.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Office.Core;
using word = Microsoft.Office.Interop.Word;

namespace CourseWare.Contact
{
    public class OfficeToSwf
    {
        /// <summary>
        /// Opens sourcePath in a fresh Word instance and exports the whole document to targetPath
        /// in exportFormat. It returns true only if targetPath exists afterwards. If Open yields
        /// null, no export happens and the result rests on whether a file was already at
        /// targetPath.
        /// </summary>
        private bool WordConvert(string sourcePath, string targetPath, word.WdExportFormat exportFormat)
        {
            bool result = false;

            // Missing.Value passed by ref leaves each optional COM parameter at Word's default.
            object oMissing = System.Reflection.Missing.Value;
            word.ApplicationClass wordApplication = new word.ApplicationClass();
            word.Document document = null;
            try
            {
                object paramFileName = sourcePath;
                bool paramOpenAfterExport = false;
                word.WdExportOptimizeFor paramExportOptimizeFor = word.WdExportOptimizeFor.wdExportOptimizeForPrint;
                word.WdExportRange paramExportRange = word.WdExportRange.wdExportAllDocument;
                // Page bounds are only read by Word when the range is a page span, so these zeros
                // have no effect with wdExportAllDocument.
                int paramStartPage = 0;
                int paramEndPage = 0;
                word.WdExportItem paramExportItem = word.WdExportItem.wdExportDocumentContent;
                bool paramIncludeDocProps = true;
                bool paramKeepIRM = true;
                word.WdExportCreateBookmarks paramCreateBookmarks = word.WdExportCreateBookmarks.wdExportCreateWordBookmarks;
                bool paramDocStructureTags = true;
                bool paramBitmapMissingFonts = true;
                // False means a standard PDF is written rather than PDF/A.
                bool paramUseISO19005_1 = false;

                document = wordApplication.Documents.Open(ref paramFileName, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                                        ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                if (document != null)
                    document.ExportAsFixedFormat(targetPath, exportFormat,
                  paramOpenAfterExport, paramExportOptimizeFor,
                  paramExportRange, paramStartPage, paramEndPage, paramExportItem,
                  paramIncludeDocProps, paramKeepIRM, paramCreateBookmarks,
                  paramDocStructureTags, paramBitmapMissingFonts, paramUseISO19005_1,
                  ref oMissing);
                if (File.Exists(targetPath))
                    result = true;
            }
            catch (Exception ex)
            {
                // The original exception is wrapped in a plain Exception whose message is its full
                // text, including the stack trace, so callers see only the base type.
                throw (new Exception(ex.ToString()));
            }
            finally
            {
                if (document != null)
                {
                    document.Close(ref oMissing, ref oMissing, ref oMissing);
                    document = null;
                }
                if (wordApplication != null)
                {
                    wordApplication.Quit(ref oMissing, ref oMissing, ref oMissing);
                    wordApplication = null;
                }
                // Collecting twice with a finalizer wait in between lets the COM wrappers'
                // finalizers run, so the Office process can exit after Quit.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }

        /// <summary>
        /// Excel counterpart of WordConvert. It opens the workbook in a new Excel instance, exports
        /// it with ExportAsFixedFormat, and returns true only if targetPath then exists.
        /// </summary>
        private bool ExcelConvert(string sourcePath, string targetPath, Microsoft.Office.Interop.Excel.XlFixedFormatType targetType)
        {
            bool result = false;
            object oMissing = System.Type.Missing;
            Microsoft.Office.Interop.Excel.ApplicationClass excelApplication = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkBook = null;
            try
            {
                excelApplication = new Microsoft.Office.Interop.Excel.ApplicationClass();
                
                excelWorkBook = excelApplication.Workbooks.Open(
                                              sourcePath,
                                               oMissing, oMissing, oMissing, oMissing,
                                               oMissing, oMissing, oMissing, oMissing, oMissing,
                                              oMissing, oMissing, oMissing,
                                              oMissing, oMissing);

                // In order, the arguments are standard quality, include document properties, and
                // honour print areas (IgnorePrintAreas false). The page range and
                // open-after-publish are left at their defaults.
                excelWorkBook.ExportAsFixedFormat(targetType, targetPath, Microsoft.Office.Interop.Excel.XlFixedFormatQuality.xlQualityStandard,
                                                true, false, oMissing, oMissing, oMissing, oMissing);
                if (File.Exists(targetPath))
                    result = true;
            }
            catch (Exception ex)
            {
                result = false;
                throw (new Exception(ex.ToString()));
            }
            finally
            {
                if (excelWorkBook != null)
                {
                    // False closes without saving, so the source workbook is never written back.
                    excelWorkBook.Close(false, oMissing, oMissing);
                    excelWorkBook = null;
                }
                if (excelApplication != null)
                {
                    excelApplication.Quit();
                    excelApplication = null;
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return result;
        }
        /// <summary>
        /// PowerPoint counterpart. It opens the presentation read-only, not untitled and without a
        /// window, then saves it as targetFileType.
        /// </summary>
        private bool PPTConvert(string sourcePath, string targetPath, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType targetFileType)
        {
            bool result = false;
            object oMissing = System.Type.Missing;

            Microsoft.Office.Interop.PowerPoint.ApplicationClass pptApplication = null;
            Microsoft.Office.Interop.PowerPoint.Presentation pptPresentation = null;
            try
            {
                pptApplication = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();

                pptPresentation = pptApplication.Presentations.Open(sourcePath,
                MsoTriState.msoTrue,
               MsoTriState.msoFalse,
                MsoTriState.msoFalse);

                // The last argument embeds TrueType fonts in the saved file.
                pptPresentation.SaveAs(targetPath, targetFileType, MsoTriState.msoTrue);

                if (File.Exists(targetPath))
                    result = true;
            }
            catch (Exception ex)
            {
                result = false;
                throw (new Exception(ex.ToString()));
            }
            finally
            {
                if (pptPresentation != null)
                {
                    pptPresentation.Close();
                    pptPresentation = null;
                }
                if (pptApplication != null)
                {
                    pptApplication.Quit();
                    pptApplication = null;
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return result;
        }

        // 直接打印word
        public void PrintWord(string wordfile)
        {
            var _wordApplicationClass = new Microsoft.Office.Interop.Word.ApplicationClass();
            var _wordApplicationtype = _wordApplicationClass.GetType();
            // Word is quit in finally, so a failed open or print leaves no hidden Word running.
            try
            {
                var _documents = _wordApplicationClass.Documents;
                var _documentsType = _documents.GetType();
                var _document = _documentsType.InvokeMember("OpenNoRepairDialog",
                    BindingFlags.InvokeMethod, null,
                    _documents, new object[] { wordfile, true, true });//使用C#打开文档
                var _documentType = _document.GetType();
                // These are positional PrintOut arguments: Background false, so the call returns
                // only after printing; Append false; the whole document; and an output name of the
                // file path plus ".prn".
                var _printOutParams = new object[]
            {
                false,
                false,
                Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintAllDocument,
                wordfile + ".prn"
            };
                _documentType.InvokeMember("printOut",
                   BindingFlags.InvokeMethod, null, _document, _printOutParams);
            }
            finally
            {
                _wordApplicationtype.InvokeMember("Quit", BindingFlags.InvokeMethod, null, _wordApplicationClass, null);
            }

        }

        // 直接打印excel文件
        public void PrintExcel(string execlfile)
        {
            // Opens the workbook in a new Excel instance with UpdateLinks true and ReadOnly true,
            // then prints it to a file.
            var _excelApplicationClass = new Microsoft.Office.Interop.Excel.ApplicationClass();
            var _excelApplicationType = _excelApplicationClass.GetType();
            // Excel is quit in finally, so a failed open or print leaves no hidden Excel running.
            try
            {
                var _books = _excelApplicationClass.Workbooks;
                var _booksType = _books.GetType();
                var _book = (Microsoft.Office.Interop.Excel.Workbook)_booksType.InvokeMember("Open",
                    BindingFlags.InvokeMethod, null, _books, new object[] { execlfile, true, true });

                var missing = Type.Missing;

                // The positional slots are From, To, Copies, Preview, ActivePrinter, PrintToFile,
                // Collate and PrToFileName. For "C:\a.xlsx" the output is "C:\a.xlsx.prn".
                _book.PrintOut(
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        true,//打印到文件
                        missing,
                        execlfile + ".prn");
            }
            finally
            {
                _excelApplicationType.InvokeMember("Quit",
                   BindingFlags.InvokeMethod, null, _excelApplicationClass, null);
            }

        }

        /// <summary>
        /// Runs the external converter on sourceFileName and returns true if outPutFileName exists
        /// once it exits. FileConversion passes the original source as oldFilePath, so a failed run
        /// deletes that original file.
        /// </summary>
        public bool ProcessExec(string oldFilePath, string sourceFileName, string outPutFileName, string flashPrinter)
        {
            bool result = false;
            System.Diagnostics.Process process = new System.Diagnostics.Process();/* 外部调用程序 */
            process.StartInfo.FileName = flashPrinter;
            // For "C:\c\Lesson.pdf" and "D:\out\Lesson.pdf" this gives: -s flash8 -t
            // "C:\c\Lesson.pdf" "D:\out\Lesson.pdf".
            process.StartInfo.Arguments = string.Format("-s flash8 -t \"{0}\" \"{1}\"", sourceFileName, outPutFileName);

            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = false;
            process.StartInfo.RedirectStandardOutput = false;
            process.StartInfo.CreateNoWindow = true; //不显示dos命令行窗口
            try
            {
                process.Start();//启动
                // This blocks with no timeout until the converter exits.
                process.WaitForExit();//等待完成
                process.Close();
                if (File.Exists(outPutFileName))//转换成功
                {
                    result = true;
                }
                else//转换失败
                {
                    File.Delete(oldFilePath);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return result;

        }

        /// <summary>
        /// Dispatches on the lower-cased extension and returns true only when both stages succeed.
        /// An exception from any stage propagates before the cleanup below, so the intermediate PDF
        /// is then left in place.
        /// </summary>
        public bool FileConversion(string sourcePath, string targetPath, string swfToolPath)
        {
            bool result = false;
            // For example, "C:\c\Lesson.DOCX" gives format "docx" and intermediate
            // "C:\c\Lesson.pdf". A path without a '.' is taken whole as its format, which no case
            // below takes.
            string format = sourcePath.Remove(0, sourcePath.LastIndexOf('.') + 1).ToLower();// 文件格式
            // The extension is swapped for ".pdf", so "C:\c\Lesson.docx" gives "C:\c\Lesson.pdf".
            // A path with no '.' just gets ".pdf" appended.
            string pdfFilePath = (sourcePath.LastIndexOf('.') < 0 ? sourcePath : sourcePath.Remove(sourcePath.LastIndexOf('.'))) + ".pdf";
            switch (format)
            {
                case "doc":
                case "docx":
                    // If the Word export reports failure, the external converter is skipped and
                    // result stays false.
                    if (WordConvert(sourcePath, pdfFilePath, word.WdExportFormat.wdExportFormatPDF))
                       result = ProcessExec(sourcePath, pdfFilePath, targetPath, swfToolPath);
                    break;
                case "xls":
                case "xlsx":
                    if (ExcelConvert(sourcePath, pdfFilePath, Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF))
                       result = ProcessExec(sourcePath, pdfFilePath, targetPath, swfToolPath);
                    break;
                case "ppt":
                case "pptx":
                    if (PPTConvert(sourcePath, pdfFilePath, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsPDF))
                       result = ProcessExec(sourcePath, pdfFilePath, targetPath, swfToolPath);
                    break;
                case "pdf":
                    // A PDF needs no Office step. Its own path, with the extension rewritten as
                    // ".pdf", goes straight to the converter.
                    result = ProcessExec(sourcePath, pdfFilePath, targetPath, swfToolPath);
                    break;
                // Unknown extensions do no work, delete nothing and return false.
                default://不做处理
                    return result;
            }
            // The intermediate PDF is deleted whether or not the converter succeeded. A PDF source
            // is its own intermediate and stays.
            if (format != "pdf" && File.Exists(pdfFilePath))
                File.Delete(pdfFilePath);
            // The result is true only when the external converter's output file was found.
            return result;
        }
    }
}
