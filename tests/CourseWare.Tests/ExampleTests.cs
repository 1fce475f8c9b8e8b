/*
 * Opens the sample course manifest in a CourseHost and checks the tree that its CoureseView shows.
 * The manifest is first copied into a fresh temporary folder, and the test reads the resulting
 * root node, its single child and the selected node tag.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CourseWare.Control;
using CourseWare.Examples;
using Xunit;

namespace CourseWare.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void TheExampleOpensOnTheSampleCourseShowingItsTree()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The manifest comes from a course folder beside the test binaries, so it must be
            // copied to the build output.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "course", "imsmanifest.xml"), Path.Combine(folder, "imsmanifest.xml"));
            using (var host = new CourseHost(Path.Combine(folder, "imsmanifest.xml")))
            {
                host.Show();
                // DoEvents lets the shown form process its pending messages before the tree is
                // read.
                Application.DoEvents();
                var view = host.Controls.OfType<CoureseView>().Single();
                TreeNode root = ((TreeView)view.Controls[0]).Nodes.Cast<TreeNode>().Single();
                Assert.Equal("示例课程", root.Text);
                Assert.Equal("第一章", root.Nodes.Cast<TreeNode>().Single().Text);
                Assert.Equal("ORG", view.SelectNodeTag);
            }
            Directory.Delete(folder, true);
        }
    }
}
