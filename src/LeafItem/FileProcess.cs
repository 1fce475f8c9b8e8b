using System;
using System.IO;
using CourseWare.Struct;

namespace CourseWare.LeafItem
{
	/// <summary>
	/// Imports files into a course: each is copied into the course folder and added to its
	/// imsmanifest.xml as a webcontent resource and a leaf item under the given parent.
	/// </summary>
	public class FileProcess
	{
		public delegate void AddFileHandle(object itemIdentifiers, object titles);
		public event AddFileHandle AddFileArrivedEvent;

		public void OpenFile(string courseFolder, string parentXPath, string[] files)
		{
			ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(Path.Combine(courseFolder, "imsmanifest.xml"));
			// The hour, minute and second, unpadded; a number is added while the identifier is
			// taken.
			string timestr = DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
			string[] identifiers = new string[files.Length];
			string[] titles = new string[files.Length];
			for (int i = 0, n = 0; i < files.Length; i++)
			{
				string fileName = Path.GetFileName(files[i]);
				string target = Path.Combine(courseFolder, fileName);
				if (Path.GetFullPath(files[i]) != Path.GetFullPath(target))
					File.Copy(files[i], target, true);
				identifiers[i] = "SCO" + timestr;
				while (manifest.GetNodesByXPath("//*[@identifier='" + identifiers[i] + "']").Count > 0)
					identifiers[i] = "SCO" + timestr + "_" + (++n);
				titles[i] = Path.GetFileNameWithoutExtension(fileName);
				string resourceRef = "RES" + identifiers[i];
				if (!manifest.AddResourceNode(resourceRef, titles[i], fileName)
					|| !manifest.AddLeafItemNode(parentXPath, identifiers[i], titles[i], "", resourceRef))
					return;
			}
			if (AddFileArrivedEvent != null)
				AddFileArrivedEvent(identifiers, titles);
		}
	}
}
