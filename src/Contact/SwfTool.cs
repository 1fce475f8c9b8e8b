using Microsoft.Win32;

namespace CourseWare.Contact
{
    /// <summary>
    /// Finds the converter through the registry and maps the outcome to a status: 1 converted, -2
    /// failed, -5 no converter registered.
    /// </summary>
    public class SwfTool
    {
        private string GetSwfToolPath()
        {
            // Reads the default value of HKCU\Software\PAVCE; a missing key or value yields "".
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey("Software\\PAVCE"))
            {
                if (reg == null)
                    return "";
                object value = reg.GetValue("");
                if (value == null)
                    return "";
                return value.ToString();
            }
        }
        /// <summary>
        /// Office文件转为Swf文件
        /// </summary>
        /// <param name="doc">Office文件路径（Word:doc，xdoc,Excel:xlsx,xls, Ppt:pptx, pps</param>
        /// <param name="path">要保存的Swf文件路径</param>
        public int ToSwf(string doc, string path)
        {
            // fileName is the name after the last backslash, so "C:\in\a.docx" gives "a.docx"; a
            // path without a backslash is taken whole.
            string fileName = doc.Substring(doc.LastIndexOf("\\") + 1);

            string swftooldir = GetSwfToolPath();
            if (string.IsNullOrEmpty(swftooldir))
            {
                return -5;//没有安装格式转换工具
            }
            swftooldir += "\\FlexPaperPrinter.exe";
            // The name is cut at its last '.', so "a.b.docx" gives "a.b"; a name without a '.' is
            // taken whole.
            string convertStr = string.Format("{0}\\{1}", path, (fileName.LastIndexOf('.') < 0 ? fileName : fileName.Remove(fileName.LastIndexOf('.'))) + ".pdf");//转换过来的新文件地址

            bool result = new OfficeToSwf().FileConversion(doc, convertStr, swftooldir);
            if (result)
            {
                return 1;
            }
            return -2;
        }
    }
}
