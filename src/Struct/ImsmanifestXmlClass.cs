/*
 * Wraps one manifest document held in memory: queries run XPath against it, and every change
 * writes the whole document back to the same file at once. Change methods return false and save
 * nothing when an XPath matches no node; otherwise they return what Save returns, which is always
 * true, so a failing write surfaces as an exception. New items are built by AppendItem, which
 * gives each one its identifier and title child, the shape the course tree reads back.
 */
using System.Xml;

namespace CourseWare.Struct
{
	/// <summary>
	/// A course's imsmanifest.xml: loaded from the file given to the constructor and saved after
	/// each change. Items are item elements with an identifier and a title child; a leaf names its
	/// resource by the inner text of an item element inside it.
	/// </summary>
	public class ImsmanifestXmlClass
	{
		private readonly string xmlFile;
		private readonly XmlDocument document = new XmlDocument();

		public ImsmanifestXmlClass(string xmlFile)
		{
			this.xmlFile = xmlFile;
			document.Load(xmlFile);
		}

		public XmlNodeList GetNodesByXPath(string xpath)
		{
			return document.SelectNodes(xpath);
		}

		//第一个节点的内容，没有时为null
		public string GetNodeInnerText(string xpath)
		{
			XmlNode node = document.SelectSingleNode(xpath);
			return node == null ? null : node.InnerText;
		}

		public string GetNodeAtrributeInnerText(string xpath, string attributeName)
		{
			XmlElement element = document.SelectSingleNode(xpath) as XmlElement;
			// Null when nothing matches or the match is not an element; a missing attribute gives
			// an empty string.
			return element == null ? null : element.GetAttribute(attributeName);
		}

		public bool ChangeNodeInnerText(string xpath, string text)
		{
			XmlNode node = document.SelectSingleNode(xpath);
			if (node == null)
				return false;
			// Setting InnerText replaces all children of the node with a single text node.
			node.InnerText = text;
			return Save();
		}

		public bool ChangeParameters(string xpath, string param)
		{
			XmlElement item = document.SelectSingleNode(xpath) as XmlElement;
			if (item == null)
				return false;
			item.SetAttribute("param", param);
			return Save();
		}

		//规则：[0]是否可见，[1]是否只能向前
		public bool[] GetNodeRegulation(string xpath, int cwType)
		{
			XmlElement item = document.SelectSingleNode(xpath) as XmlElement;
			if (item == null)
				return new bool[] { true, false };
			// Absent attributes keep the same defaults as a missing item: visible unless isvisible
			// is exactly "false", and forward-only only when forwardonly is exactly "true".
			return new bool[] { item.GetAttribute("isvisible") != "false", item.GetAttribute("forwardonly") == "true" };
		}

		public bool ChangeNodeRegulation(string xpath, int cwType, bool[] regulation)
		{
			XmlElement item = document.SelectSingleNode(xpath) as XmlElement;
			if (item == null)
				return false;
			// Both attributes are always written, so regulation needs at least two entries.
			item.SetAttribute("isvisible", regulation[0] ? "true" : "false");
			item.SetAttribute("forwardonly", regulation[1] ? "true" : "false");
			return Save();
		}

		public bool AddFolderItemNode(string parentXPath, string identifier, string title)
		{
			return AppendItem(parentXPath, identifier, title) != null && Save();
		}

		public bool AddLeafItemNode(string parentXPath, string identifier, string title, string param, string resourceRef)
		{
			XmlElement item = AppendItem(parentXPath, identifier, title);
			if (item == null)
				return false;
			item.SetAttribute("param", param);
			// The resource reference goes in as a child item without identifier, which is what
			// marks the item as a leaf when the tree is built.
			item.AppendChild(document.CreateElement("item")).InnerText = resourceRef;
			return Save();
		}

		//添加webcontent资源，href为相对课件目录的路径
		public bool AddResourceNode(string identifier, string title, string href)
		{
			XmlNode resources = document.SelectSingleNode("/manifest/resources");
			if (resources == null)
				return false;
			XmlElement resource = document.CreateElement("resource");
			resource.SetAttribute("identifier", identifier);
			resource.SetAttribute("type", "webcontent");
			// The title nests under metadata/lom/general, and the file path goes in a file element
			// after it.
			XmlNode general = resource.AppendChild(document.CreateElement("metadata"))
				.AppendChild(document.CreateElement("lom")).AppendChild(document.CreateElement("general"));
			general.AppendChild(document.CreateElement("title")).InnerText = title;
			resource.AppendChild(document.CreateElement("file")).InnerText = href;
			resources.AppendChild(resource);
			return Save();
		}

		public string getMyTitle(string parentXPath, string titleXPath)
		{
			return GetNodeInnerText(titleXPath);
		}

		public bool RemoveChildItem(string parentXPath, string childXPath)
		{
			XmlNode parent = document.SelectSingleNode(parentXPath);
			XmlNode child = document.SelectSingleNode(childXPath);
			// The child must sit directly under the parent; a deeper match leaves the file
			// untouched.
			if (parent == null || child == null || child.ParentNode != parent)
				return false;
			parent.RemoveChild(child);
			return Save();
		}

		//把item移为父节点的第一个item
		public bool PrependChildItem(string parentXPath, string itemXPath)
		{
			XmlNode parent = document.SelectSingleNode(parentXPath);
			XmlNode item = document.SelectSingleNode(itemXPath);
			if (parent == null || item == null)
				return false;
			// First item child of the parent. Because InsertBefore and AppendChild move a node
			// that is already in the document, the item may come from any other parent; an item
			// that is already first stays in place, but the file is still saved.
			XmlNode first = parent.SelectSingleNode("item");
			if (first == null)
				parent.AppendChild(item);
			else if (first != item)
				parent.InsertBefore(item, first);
			return Save();
		}

		//把item移到参照item之前(before为true)或之后
		public bool InsertItem(string parentXPath, string itemXPath, string refXPath, bool before)
		{
			XmlNode parent = document.SelectSingleNode(parentXPath);
			XmlNode item = document.SelectSingleNode(itemXPath);
			XmlNode reference = document.SelectSingleNode(refXPath);
			// Only the reference must be a direct child, so the item may come from elsewhere; with
			// children A, B, C, moving C before A gives C, A, B, and moving A after C gives B, C,
			// A.
			if (parent == null || item == null || reference == null || reference.ParentNode != parent)
				return false;
			// Moving an item relative to itself changes nothing but still saves.
			if (item == reference)
				return Save();
			if (before)
				parent.InsertBefore(item, reference);
			else
				parent.InsertAfter(item, reference);
			return Save();
		}

		private XmlElement AppendItem(string parentXPath, string identifier, string title)
		{
			XmlNode parent = document.SelectSingleNode(parentXPath);
			if (parent == null)
				return null;
			XmlElement item = document.CreateElement("item");
			item.SetAttribute("identifier", identifier);
			item.AppendChild(document.CreateElement("title")).InnerText = title;
			// The new item goes after all existing children, so it comes last among its siblings.
			return (XmlElement)parent.AppendChild(item);
		}

		private bool Save()
		{
			document.Save(xmlFile);
			return true;
		}
	}
}
