namespace CourseWare.Struct
{
	/// <summary>
	/// Settings of the open course, filled by the host program.
	/// </summary>
	public static class Config
	{
		public const string EXT_DOC = ".doc";
		//当前课件的文件类型
		public static string CurrentFileType;
		//当前Word文档的GUID
		public static string CurrentWordGuid;
		//当前Word文档的路径
		public static string CurrentFilePath;
	}
}
