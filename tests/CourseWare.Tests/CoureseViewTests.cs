/*
 * Tests CoureseView against a real manifest file. The constructor writes a small course, builds
 * the matching tree and loads it; each test then drives the inner TreeLE through selection, its
 * context menu, label editing and drag events. After each action the manifest is read back from
 * disk, so the checks cover what was saved and not only the tree. Dispose removes the form and the
 * folder and resets the static file type in Config.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CourseWare.Control;
using CourseWare.Struct;
using Xunit;

namespace CourseWare.Tests
{
    public class CoureseViewTests : IDisposable
    {
        /// <summary>
        /// Folder F1 holds leaves L1 and L2, which point at resources R1 and R2; F2 is empty, and
        /// only R1 has a resource entry, with file intro.wmv.
        /// </summary>
        private const string Manifest = @"<manifest><organizations><organization identifier='ORG'><title>课程</title>
<item identifier='F1'><title>第一章</title>
<item identifier='L1'><title>Intro</title><item>R1</item></item>
<item identifier='L2'><title>Body</title><item>R2</item></item></item>
<item identifier='F2'><title>第二章</title></item>
</organization></organizations><resources>
<resource identifier='R1' type='webcontent'><metadata><lom><general><title>Intro</title></general></lom></metadata><file>intro.wmv</file></resource>
</resources></manifest>";

        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string xmlFile;
        private readonly CoureseView view = new CoureseView();
        private readonly TreeLE tree;
        private readonly Form form;
        private readonly TreeNode root, f1, l1, l2, f2;

        public CoureseViewTests()
        {
            Directory.CreateDirectory(folder);
            xmlFile = Path.Combine(folder, "imsmanifest.xml");
            File.WriteAllText(xmlFile, Manifest);
            // The host's part: the tree as it stands in the manifest, Tag = identifier, leaves with image 2.
            root = new TreeNode("课程", 0, 0) { Tag = "ORG" };
            f1 = root.Nodes.Add("F1", "第一章", 0, 1);
            f1.Tag = "F1";
            l1 = f1.Nodes.Add("L1", "Intro", 2, 2);
            l1.Tag = "L1";
            l2 = f1.Nodes.Add("L2", "Body", 2, 2);
            l2.Tag = "L2";
            f2 = root.Nodes.Add("F2", "第二章", 0, 1);
            f2.Tag = "F2";
            view.XmlFile = xmlFile;
            view.LoadCourseStructure(root);
            // The tree control is the view's first child, and the tests act on it directly.
            tree = (TreeLE)view.Controls[0];
            form = Ui.Show(view);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
            // Config.CurrentFileType is static, so the value set by the delete test would
            // otherwise reach later tests.
            Config.CurrentFileType = null;
        }

        private string[] ItemsUnder(string identifier)
        {
            var document = new XmlDocument();
            document.Load(xmlFile);
            // Any element with the identifier matches, the organization included, and only child
            // items that have an identifier count, so a leaf's resource reference is left out;
            // results come in document order.
            return document.SelectNodes("//*[@identifier='" + identifier + "']/item[@identifier]").Cast<XmlElement>()
                .Select(item => item.GetAttribute("identifier")).ToArray();
        }

        private string Title(string identifier)
        {
            // Reads through a fresh ImsmanifestXmlClass, so it sees the saved file; gives null
            // when no item has that identifier.
            return new ImsmanifestXmlClass(xmlFile).GetNodeInnerText("//item[@identifier='" + identifier + "']/title");
        }

        private MenuItem Menu(string text)
        {
            // Single fails the test when no item, or more than one, has that text.
            return tree.ContextMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
        }

        [Fact]
        public void SelectingNodesReportsDepthIdentifierAndPlace()
        {
            object depth = null, identifier = null;
            view.ClickNodeArrived += (d, id) => { depth = d; identifier = id; };

            tree.SelectedNode = f2;
            view.SelectRootNode();
            // The root reports depth 1 and its identifier, so a leaf under a folder is at depth 3.
            Assert.Equal(new object[] { 1, "ORG" }, new[] { depth, identifier });
            Assert.Equal(0, view.SelectedNodeType);

            tree.SelectedNode = l1;
            Assert.Equal(new object[] { 3, "L1" }, new[] { depth, identifier });
            Assert.Equal(3, view.SelectNodeNumber);
            // The XPath carries the identifier only on the last step; the ancestors are plain item
            // steps.
            Assert.Equal("/manifest/organizations/organization/item/item[@identifier='L1']", view.SelectNodeXPath);
            Assert.Equal(1, view.SelectedNodeType);
            Assert.Equal("课程/第一章/Intro", view.GroupName);
            Assert.Equal("L1", view.SelectNodeTag);
            Assert.Equal("Intro", view.SelectNodeName);
            Assert.Same(l1, view.SelectedNode);

            view.ChangeSelectedNodeText("Start");
            Assert.Equal("Start", l1.Text);
            view.TreeViewEnabled = false;
            Assert.False(tree.Enabled);
        }

        private void Rename(TreeNode node, string name)
        {
            tree.SelectedNode = node;
            Menu("重命名").PerformClick();
            tree.Controls.OfType<TextBox>().Single().Text = name;
            // EndEdit(false) commits the typed text, as pressing Enter would.
            node.EndEdit(false);
        }

        [Fact]
        public void RenameWritesTheTitleAndRefusesABlankName()
        {
            Rename(f1, " 开始 ");
            // The saved title is trimmed, while the node keeps the text as typed.
            Assert.Equal("开始", Title("F1"));
            Assert.Equal(" 开始 ", f1.Text);

            // A name of spaces only is refused: the title and the node text both stay as they
            // were.
            Assert.Equal(1, Ui.Answer(DialogResult.OK, () => Rename(f2, "  ")));
            Assert.Equal("第二章", Title("F2"));
            Assert.Equal("第二章", f2.Text);

            // A ValidateLabelEdit handler that cancels keeps the edit from being taken.
            tree.ValidateLabelEdit += (s, e) => e.Cancel = e.Label == "x";
            Rename(f2, "x");
            Assert.Equal("第二章", Title("F2"));
            Assert.Equal("第二章", f2.Text);
        }

        [Fact]
        public void DeleteRemovesTheItemAndTheWordMarker()
        {
            string document = Path.Combine(folder, "lesson.htm");
            // Encoding.Default is used for both writing and reading, so the marker text is
            // compared in one encoding.
            File.WriteAllText(document, "a<!--传递引用，显示教案 baojia[G1]-->b", System.Text.Encoding.Default);
            // Marks the current file as EXT_DOC with guid G1, matching the baojia[G1] in the
            // marker.
            Config.CurrentFileType = Config.EXT_DOC;
            Config.CurrentWordGuid = "G1";
            Config.CurrentFilePath = document;
            bool loaded = false;
            view.loadFileEvent += () => loaded = true;

            tree.SelectedNode = l1;
            Assert.Equal(2, Ui.Answer(DialogResult.Yes, () => Menu("删除").PerformClick()));

            Assert.Equal(new[] { "L2" }, ItemsUnder("F1"));
            Assert.Equal(new[] { l2 }, f1.Nodes.Cast<TreeNode>());
            Assert.True(loaded);
            // Deleting the leaf cuts the whole marker comment out of the current file, leaving ab.
            Assert.Equal("ab", File.ReadAllText(document, System.Text.Encoding.Default).TrimEnd());
        }

        [Fact]
        public void TheRootCannotBeDeleted()
        {
            // A point 2 pixels inside the root; OnMouseDown is protected, so it is reached by
            // reflection.
            Point point = root.Bounds.Location + new Size(2, 2);
            typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, point.X, point.Y, 0) });

            Assert.Same(root, tree.SelectedNode);
            Assert.False(Menu("删除").Enabled);
        }

        [Fact]
        public void AddHandsAddingToTheHost()
        {
            bool asked = false;
            view.ClickButtonArrived += (node, e) => asked = true;
            // Add only raises ClickButtonArrived; picking files is left to the handler, as in
            // CourseHost.AddFiles.
            Menu("添加...").PerformClick();
            Assert.True(asked);

            // Two folders added within one second get distinct identifiers.
            tree.SelectedNode = f2;
            // The private folder-adding handler is called by reflection, twice in quick succession
            // on F2.
            MethodInfo addFolder = typeof(CoureseView).GetMethod("menuItemAddFolder_Click", BindingFlags.Instance | BindingFlags.NonPublic);
            Ui.Answer(DialogResult.OK, () => addFolder.Invoke(view, new object[] { null, EventArgs.Empty }));
            Ui.Answer(DialogResult.OK, () => addFolder.Invoke(view, new object[] { null, EventArgs.Empty }));
            Assert.Equal(2, ItemsUnder("F2").Distinct().Count());
        }

        [Fact]
        public void OpenFileImportsEachFileAsALeafOfTheSelectedNode()
        {
            string source = Path.Combine(folder, "source");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.wmv"), "a");
            File.WriteAllText(Path.Combine(source, "b.doc"), "b");
            tree.SelectedNode = f2;

            // Files are copied next to the manifest, and each becomes a child of F2 named by its
            // file name without extension, with matching manifest items in the same order.
            view.OpenFile(new[] { Path.Combine(source, "a.wmv"), Path.Combine(source, "b.doc") });

            Assert.Equal("b", File.ReadAllText(Path.Combine(folder, "b.doc")));
            Assert.Equal(new[] { "a", "b" }, f2.Nodes.Cast<TreeNode>().Select(node => node.Text));
            Assert.Equal(f2.Nodes.Cast<TreeNode>().Select(node => (string)node.Tag), ItemsUnder("F2"));
            Assert.Equal(2, ItemsUnder("F2").Distinct().Count());

            tree.SelectedNode = f2.Nodes[0];
            // The leaf's file is given relative to the manifest folder, and the leaf shows it as
            // one child node with image 3.
            Assert.Equal("a.wmv", view.GetLeafNodeFile);
            TreeNode file = view.SelectNodeChildNodes.Single();
            Assert.Equal("a.wmv", file.Text);
            Assert.Equal(3, file.ImageIndex);
        }

        // Drags node over target at the given share of its height, as the mouse would.
        private void Drag(TreeNode node, TreeNode target, double height)
        {
            tree.SelectedNode = node;
            // The drop place reaches the tree only through Cursor.Position, since the event
            // arguments carry 0, 0; a height of 0.2 aims at the upper part of the target, 0.8 at
            // the lower part and 0.5 at its middle.
            Cursor.Position = tree.PointToScreen(new Point(target.Bounds.Left + 2, target.Bounds.Top + (int)(target.Bounds.Height * height)));
            var e = new DragEventArgs(new DataObject(node), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move);
            // OnDragOver and OnDragDrop are protected and are called in the order a real drag
            // raises them.
            foreach (string step in new[] { "OnDragOver", "OnDragDrop" })
                typeof(System.Windows.Forms.Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { e });
            Application.DoEvents();
        }

        private string[] Tags(TreeNode parent)
        {
            return parent.Nodes.Cast<TreeNode>().Select(node => (string)node.Tag).ToArray();
        }

        [Fact]
        public void DraggingKeepsTheManifestInTheTreesOrder()
        {
            // Dropping L2 on the upper part of L1 puts it before L1.
            Drag(l2, l1, 0.2);
            Assert.Equal(new[] { "L2", "L1" }, Tags(f1));
            Assert.Equal(Tags(f1), ItemsUnder("F1"));

            // Dropping the first leaf on the lower part of the second puts it after, restoring L1,
            // L2.
            Drag(f1.Nodes[0], f1.Nodes[1], 0.8);
            Assert.Equal(new[] { "L1", "L2" }, Tags(f1));
            Assert.Equal(Tags(f1), ItemsUnder("F1"));

            // Dropping on the middle of a folder moves the node into that folder, and the manifest
            // follows.
            Drag(f1.Nodes[0], f2, 0.5);
            Assert.Equal(new[] { "L2" }, Tags(f1));
            Assert.Equal(new[] { "L1" }, Tags(f2));
            Assert.Equal(new[] { "L2" }, ItemsUnder("F1"));
            Assert.Equal(new[] { "L1" }, ItemsUnder("F2"));
        }
    }
}
