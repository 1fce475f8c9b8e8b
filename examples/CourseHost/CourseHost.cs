/*
 * Hosts a course tree and a video player in one window: the constructor loads the manifest named
 * on the command line, turns its organization into tree nodes and wires the tree's events.
 * Choosing Add in the tree reaches AddFiles, which hands the picked files back to the tree, and
 * selecting a leaf reaches LoadLeaf, which plays that leaf's file from the manifest's folder. The
 * record button sets up capture from the first devices, and the stop button goes straight to the
 * player.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CourseWare.Control;
using CourseWare.Control.DirectX.Capture;

namespace CourseWare.Examples
{
    /// <summary>
    /// Does the host program's part for the course tree and the video control: builds the tree
    /// from the manifest, imports files, plays the selected leaf and records from the first devices.
    /// </summary>
    public class CourseHost : Form
    {
        private readonly CoureseView courseView = new CoureseView();
        private readonly VideoPlay videoPlay = new VideoPlay();
        private readonly string courseFolder;

        public CourseHost(string xmlFile)
        {
            // Relative manifest paths resolve against the current directory, once, here; every
            // file the host plays or records lives under this folder.
            courseFolder = Path.GetDirectoryName(Path.GetFullPath(xmlFile));
            Text = "CourseWare";
            ClientSize = new Size(640, 400);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            var record = new Button { Text = "录制" };
            var stop = new Button { Text = "停止" };
            buttons.Controls.AddRange(new System.Windows.Forms.Control[] { record, stop });
            courseView.Dock = DockStyle.Left;
            courseView.Width = 240;
            videoPlay.Dock = DockStyle.Fill;
            // WinForms docks from the end of the collection, so the button bar takes the full
            // bottom width and the tree the left of what remains; the player, added first, fills
            // the rest.
            Controls.AddRange(new System.Windows.Forms.Control[] { videoPlay, courseView, buttons });

            var manifest = new XmlDocument();
            manifest.Load(xmlFile);
            courseView.XmlFile = xmlFile;
            courseView.LoadCourseStructure(BuildNode((XmlElement)manifest.SelectSingleNode("/manifest/organizations/organization")));
            courseView.SelectRootNode();
            // Handlers are attached after SelectRootNode, so the initial root selection never
            // reaches LoadLeaf.
            courseView.ClickButtonArrived += AddFiles;
            courseView.ClickNodeArrived += LoadLeaf;
            record.Click += Record;
            stop.Click += videoPlay.StopCaptureEvent;
        }

        // The organization and its items, Tag = identifier. An item that holds a resource
        // reference (an item without identifier) is a leaf, with image 2.
        private static TreeNode BuildNode(XmlElement element)
        {
            // A leaf is told apart by a child item without identifier, the form AddLeafItemNode
            // writes; folders get image 0 and selected image 1.
            bool leaf = element.SelectSingleNode("item[not(@identifier)]") != null;
            var node = new TreeNode(element.SelectSingleNode("title").InnerText, leaf ? 2 : 0, leaf ? 2 : 1);
            node.Tag = element.GetAttribute("identifier");
            foreach (XmlElement item in element.SelectNodes("item[@identifier]"))
                node.Nodes.Add(BuildNode(item));
            return node;
        }

        private void AddFiles(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    courseView.OpenFile(dialog.FileNames);
            }
        }

        private void LoadLeaf(object depth, object identifier)
        {
            // Type 1 is a leaf (the view tests show 0 for the root); the view gives the file
            // relative to the manifest folder, e.g. a.wmv.
            if (courseView.SelectedNodeType == 1)
                videoPlay.LoadVideo(Path.Combine(courseFolder, courseView.GetLeafNodeFile));
        }

        private void Record(object sender, EventArgs e)
        {
            videoPlay.SerchFilters();
            videoPlay.capture = new Capture(videoPlay.Filterss.VideoInputDevices[0], videoPlay.Filterss.AudioInputDevices[0]);
            // The file name carries the time of day to the second, e.g. a start at 9:05:07 gives
            // capture090507.wmv.
            videoPlay.PrepareCapture(Path.Combine(courseFolder, "capture" + DateTime.Now.ToString("HHmmss") + ".wmv"));
            videoPlay.BeginCaptureEvent(sender, e);
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.Run(new CourseHost(args[0]));
        }
    }
}
