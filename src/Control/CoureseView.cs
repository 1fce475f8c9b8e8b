/*
 * Shows a course outline as an editable tree and mirrors every structural edit into a manifest XML
 * file whose items sit under /manifest/organizations/organization. Each tree node's Tag holds an
 * item identifier and its depth sets how many /item steps lead to it, so GetNodeXPath can turn any
 * node into an XPath in that file. The add, rename, delete and drag-move handlers call
 * ImsmanifestXmlClass first and change the tree only when that call reports success. DragOver
 * encodes the prospective drop position as an index path in NodeMap and draws marker lines, and
 * DragDrop later reads that path back to place the node. Leaf nodes are the ones with image index
 * 2, and XmlFile must be set before any edit because each handler opens the manifest from that
 * path.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CourseWare.Struct;
using CourseWare.LeafItem;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Management;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Collections.Generic;
namespace CourseWare.Control
{
	/// <summary>
	/// Summary description for CoureseView.
	/// </summary>
	public class CoureseView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Only the starting capacity of NewNodeMap; the builder grows if a deep tree needs a
		/// longer index path.
		/// </summary>
		private const int MAPSIZE = 128;
		private TreeLE treeView1;
        /// <summary>
        /// Raised from AfterSelect with the selected node's depth (boxed int, root = 1) and its Tag
        /// as a string.
        /// </summary>
        public delegate void ClickNodeHandler(object node, object val);
        public event ClickNodeHandler ClickNodeArrived;
        /// <summary>
        /// Raised when the "添加..." menu item is clicked, forwarding the menu item as sender; the
        /// host decides what to add.
        /// </summary>
        public delegate void ClickButtonHandler(object node, EventArgs val);
        public event ClickButtonHandler ClickButtonArrived;
        private Container components = null;
		private ImageList imageList1;

		/// <summary>
		/// Full path of the manifest file; every handler builds a fresh ImsmanifestXmlClass from
		/// it, and OpenFile uses its directory.
		/// </summary>
		private string xmlFile;
		private ContextMenu contextMenu1;
		private MenuItem menuItemEditName;
		private MenuItem menuItemDelete;
		private HTMLEditorControl.HtmlEditor htmlEditor1;
        public ToolTip toolTip1;
		/// <summary>
		/// Index path of the drop position last drawn during DragOver, e.g. "0|2|1"; "" or null
		/// means there is no valid drop target and DragDrop ignores the drop.
		/// </summary>
		private string NodeMap;
		/// <summary>
		/// Text after the last "(" of a leaf label, removed in BeforeLabelEdit and put back in
		/// AfterLabelEdit so the user edits only the name part.
		/// </summary>
		private string timeStr="";
		private MenuItem menuItemAdd;
		/// <summary>
		/// Scratch buffer where SetNewNodeMap builds the candidate path that SetMapsEqual compares
		/// with NodeMap.
		/// </summary>
		private StringBuilder NewNodeMap = new StringBuilder(MAPSIZE);
        public delegate void loadFileHandler();
        /// <summary>
        /// Raised after a node has been removed from both the manifest and the tree.
        /// </summary>
        public event loadFileHandler loadFileEvent;
		public CoureseView()
		{
			InitializeComponent();

			// Adds 3 pixels to row height and indent; the placeholder drawing reads Bounds and
			// icon widths, so it follows these values.
			treeView1.ItemHeight += 3;
			treeView1.Indent += 3;
            treeView1.ValidateLabelEdit += new TreeLE.ValidateLabelEditEventHandler(treeView1_ValidateLabelEdit);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoureseView));
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemEditName = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.treeView1 = new CourseWare.Control.TreeLE();
            this.SuspendLayout();
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAdd,
            this.menuItemEditName,
            this.menuItemDelete});
            // 
            // menuItemEditName
            // 
            this.menuItemEditName.Index = 1;
            this.menuItemEditName.Text = "重命名";
            this.menuItemEditName.Click += new System.EventHandler(this.menuItemEditName_Click);
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 2;
            this.menuItemDelete.Text = "删除";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Index = 0;
            this.menuItemAdd.Text = "添加...";
            this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.ContextMenu = this.contextMenu1;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.LabelEdit = true;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(144, 43);
            this.treeView1.TabIndex = 0;
            this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_BeforeLabelEdit);
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
            this.treeView1.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            this.treeView1.MouseEnter += new System.EventHandler(this.treeView1_MouseEnter);
            // 
            // CoureseView
            // 
            this.Controls.Add(this.treeView1);
            this.Name = "CoureseView";
            this.Size = new System.Drawing.Size(144, 43);
            this.ResumeLayout(false);

		}
		#endregion

		//加载课程结构树
		public void LoadCourseStructure(System.Windows.Forms.TreeNode rootNode)
		{
			// The given node becomes treeView1.Nodes[0], which MouseDown, ItemDrag and
			// SelectRootNode treat as the root that may not be deleted or dragged.
			treeView1.Nodes.Clear();
			treeView1.Nodes.Add(rootNode);
			treeView1.ExpandAll();			
		}
		//获取选定节点的编号(从1开始，根节点编号为0)
		private int GetNodeNum()
		{
			// Counts the selected node and every ancestor, so the root gives 1, a child of the
			// root gives 2, and no selection gives 0.
			System.Windows.Forms.TreeNode tn = treeView1.SelectedNode;
			int nodeNum = 0;
			while(tn != null)
			{
				tn = tn.Parent;
				nodeNum++;
			}
			return nodeNum;
		}
		//选中根节点
		public void SelectRootNode()
		{
			// Needs a loaded tree, since Nodes[0] on an empty collection throws; changing the
			// selection raises AfterSelect and therefore ClickNodeArrived.
			treeView1.SelectedNode = treeView1.Nodes[0];
		}
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
      
			int nodeNum = GetNodeNum();
			#region 单击节点事件
            
			// Relies on every node carrying a Tag, because ToString is called on it without a null
			// check.
			string eventData = treeView1.SelectedNode.Tag.ToString();
			if (ClickNodeArrived != null)
				ClickNodeArrived(nodeNum,eventData );
			#endregion
		}
		//更改选定节点的显示
		public void ChangeSelectedNodeText(string newText)
		{
			treeView1.SelectedNode.Text = newText;
		}
		//根据节点级数和节点值获取XPATH
		private string GetNodeXPath(int number,string identifier)
		{
			// Depth 1 maps to the organization element itself; each further level adds one /item,
			// so depth 3 with identifier "X" gives
			// /manifest/organizations/organization/item/item[@identifier='X'].
			string nodeXPath = "/manifest/organizations/organization";
		
				const string xpath = "/item";
				for(int i=0;i<number - 1;i++)
					nodeXPath +=  xpath;
			
			// The identifier predicate binds only to the last step, so the path matches by depth
			// and identifier, not by the specific ancestors.
			nodeXPath += "[@identifier=" + "'" + identifier + "'" + "]";
			return nodeXPath;
		
		}
		#region treeViewControl的事件
		//鼠标点击事件
		private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any button press selects the node under the cursor first, so the context menu and
			// the later drag both act on the node that was clicked.
			if(treeView1.GetNodeAt(e.X,e.Y) != null)
			{
				treeView1.ContextMenu = contextMenu1;
				treeView1.SelectedNode = treeView1.GetNodeAt(e.X,e.Y);
				if(SelectedNodeType == 0)
				{

			
					menuItemDelete.Enabled = true;
					// The root folder cannot be deleted, because deletion needs a parent node to
					// build the parent XPath; leaf nodes can always be deleted.
					if (treeView1.SelectedNode == treeView1.Nodes[0])
					{
						menuItemDelete.Enabled = false;
					}
				}
				else
				{
						menuItemDelete.Enabled = true;
				}
			}
			else
			{
				// With no node under the cursor the menu is detached, so a click on empty space
				// shows nothing.
				treeView1.ContextMenu = null;
				
			}
		}

		private void treeView1_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// MouseDown has already made the pressed node the selection, so this blocks dragging
			// the root and leaves SelectedNode pointing at the dragged node for DragDrop.
			if (treeView1.SelectedNode!=treeView1.Nodes[0])
			{
				DoDragDrop(e.Item, DragDropEffects.Move);
			}
		}

		private void treeView1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Every drag is accepted as a move at entry; whether a drop does anything is decided
			// by NodeMap in DragDrop.
			e.Effect = System.Windows.Forms.DragDropEffects.Move;
		}

		private void treeView1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Acts only when DragOver left a non-empty NodeMap; a drop over an invalid spot, such
			// as inside the dragged node's own subtree, changes nothing.
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", false) && (NodeMap != null) && (NodeMap != ""))
			{
				TreeNode nodeMove = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
				string[] NodeIndexes = NodeMap.Split('|');
				TreeNodeCollection tnLocation = treeView1.Nodes;
				string dragDropParent = "";
				// Walks every index except the last, ending on the child collection that receives
				// the node; the last index is the insertion position within it.
				for (int i = 0; i < NodeIndexes.Length - 1; i++)
				{
					if (i ==  NodeIndexes.Length - 2)
					{
						// At the second-to-last step it records the XPath of the future parent.
						// Example: map "0|2|1" gives GetNodeXPath(2, tag of root.Nodes[2]), and
						// the node is inserted at index 1 of that node's children.
						dragDropParent = GetNodeXPath(NodeIndexes.Length - 1, tnLocation[int.Parse(NodeIndexes[i])].Tag.ToString());
					}
					tnLocation = tnLocation[int.Parse(NodeIndexes[i])].Nodes;	
				}
				if (tnLocation != null)
				{
					// The dragged node is still selected here, so SelectNodeXPath gives the source
					// item's XPath for the manifest move.
					ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
					
					// Three placements: into an empty collection, after the last child (index
					// equals Count), or relative to the child that currently holds the target
					// index.
					if (tnLocation.Count == 0)
					{
						if (manifest.PrependChildItem(dragDropParent,this.SelectNodeXPath))
						{
							// A clone is inserted before the original is removed, so the indexes
							// in NodeMap, which were computed with the original still in place,
							// stay valid during the insert.
							tnLocation.Insert(int.Parse(NodeIndexes[NodeIndexes.Length - 1]), (TreeNode)nodeMove.Clone());
							treeView1.SelectedNode = tnLocation[int.Parse(NodeIndexes[NodeIndexes.Length - 1])];
							nodeMove.Remove();
						}
					}
					else
					{
						// The anchor is the current last sibling with the flag false; in the other
						// branch the anchor is the sibling at the target index with the flag true.
						if (int.Parse(NodeIndexes[NodeIndexes.Length -1]) == tnLocation.Count)    
						{
							string dragDropID = GetNodeXPath(NodeIndexes.Length, tnLocation[tnLocation.Count - 1].Tag.ToString());
							if(manifest.InsertItem(dragDropParent,this.SelectNodeXPath,dragDropID,false))
							{
								tnLocation.Insert(int.Parse(NodeIndexes[NodeIndexes.Length - 1]), (TreeNode)nodeMove.Clone());
								treeView1.SelectedNode = tnLocation[int.Parse(NodeIndexes[NodeIndexes.Length - 1])];
								nodeMove.Remove();
							}
						}
						else
						{
							string dragDropID = GetNodeXPath(NodeIndexes.Length, tnLocation[int.Parse(NodeIndexes[NodeIndexes.Length - 1])].Tag.ToString());
							if(manifest.InsertItem(dragDropParent,this.SelectNodeXPath,dragDropID,true))
							{
								tnLocation.Insert(int.Parse(NodeIndexes[NodeIndexes.Length - 1]), (TreeNode)nodeMove.Clone());
								treeView1.SelectedNode = tnLocation[int.Parse(NodeIndexes[NodeIndexes.Length - 1])];
								nodeMove.Remove();
							}

						}
					}
				}
				// Cleared after each drop so the next drop needs a fresh DragOver position.
				NodeMap = "";

			}
		}

		private void treeView1_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// The cursor is converted to tree coordinates because GetNodeAt works in client
			// coordinates.
			TreeNode NodeOver = treeView1.GetNodeAt(treeView1.PointToClient(Cursor.Position));
			TreeNode NodeMoving = (System.Windows.Forms.TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
			if (NodeOver != null)
			{
				// Hovering over the dragged node itself is allowed only when it is the last child,
				// so it can still be dropped out to a shallower level below its own row.
				if (((NodeOver != NodeMoving) || (NodeOver.Parent != null && NodeOver.Index == NodeOver.Parent.Nodes.Count - 1)))
				{
					// Vertical offset of the cursor inside the hovered row; it picks above, below
					// or into the node.
					int OffsetY = treeView1.PointToClient(Cursor.Position).Y - NodeOver.Bounds.Top;
					// Over a leaf, the top half means "insert before" and the bottom half means
					// "insert after"; a leaf can never receive children.
					if (NodeOver.ImageIndex == 2)
					{
						if (OffsetY < (NodeOver.Bounds.Height / 2))
						{
							// Do not allow dropping a node above itself or on itself:
							TreeNode tnParentNodes = NodeOver;
							// If the dragged node is an ancestor of the hovered node, the drop
							// would move a node into its own subtree, so the position is cleared
							// and nothing is drawn.
							while (tnParentNodes.Parent != null)
							{
								if (tnParentNodes.Parent == NodeMoving)
								{
									NodeMap = "";
									return;
								}
								tnParentNodes = tnParentNodes.Parent;
							}
							//Set current placeholder state and refresh the tree view only if needed:
							SetNewNodeMap(NodeOver, false);
							// Drawing is skipped while the cursor stays on the same target, so the
							// tree is refreshed only when the drop position actually changes.
							if (SetMapsEqual())
							{
								//No need to refresh
								return;
							}
							// Refresh repaints the tree and erases the markers drawn for the
							// previous position before new ones are drawn.
							this.Refresh();

							//Draw the appropriate placeholders for a possible leaf node drop:
							DrawLeafTopPlaceholders(NodeOver);
							
						}
						else
						{
							// Do not allow dropping a node above itself or on itself:
							TreeNode tnParentNodes = NodeOver;
							while (tnParentNodes.Parent != null)
							{
								if (tnParentNodes.Parent == NodeMoving)
								{
									NodeMap = "";
									return;
								}
								tnParentNodes = tnParentNodes.Parent;
							}
							TreeNode ParentDragDrop = null;
							// On the bottom half of a last child, moving the cursor left of the
							// node's text retargets the drop to after its parent, and moving
							// further left than the parent's icon retargets to after the
							// grandparent.
							if (NodeOver.Parent != null && NodeOver.Index == NodeOver.Parent.Nodes.Count - 1)
							{
								int pt = treeView1.PointToClient(Cursor.Position).X;
								if (pt < NodeOver.Bounds.Left)
								{
									ParentDragDrop = NodeOver.Parent;
									if (pt < (ParentDragDrop.Bounds.Left - treeView1.ImageList.Images[ParentDragDrop.ImageIndex].Size.Width))
									{
										if (ParentDragDrop.Parent != null)
											ParentDragDrop = ParentDragDrop.Parent;
									}

								}
							}
							//Set current placeholder state and refresh the tree view only if needed:
							SetNewNodeMap((ParentDragDrop == null ? NodeOver : ParentDragDrop), true);
							// ParentDragDrop, when set, is the node the drop goes after, so the
							// map is built for it rather than for the hovered leaf.
							if (SetMapsEqual())
							{
								//No need to refresh
								return;
							}
							this.Refresh();

							//Draw the appropriate placeholders for a possible leaf node drop:
							DrawLeafBottomPlaceholders(NodeOver, ParentDragDrop);
						}
					}
					else
					{
						// Folder rows are split into thirds: the top third inserts before the
						// folder, the bottom third of a first child inserts after it, and the rest
						// targets the folder itself.
						if (OffsetY < (NodeOver.Bounds.Height / 3))
						{
							// Do not allow dropping a node above itself or on itself:
							TreeNode tnParentNodes = NodeOver;
							while (tnParentNodes.Parent != null)
							{
								if (tnParentNodes.Parent == NodeMoving)
								{
									NodeMap = "";
									return;
								}
								tnParentNodes = tnParentNodes.Parent;
							}
							//Set current placeholder state and refresh the tree view only if needed:
							SetNewNodeMap(NodeOver, false);
							if (SetMapsEqual())
							{
								//No need to refresh
								return;
							}
							this.Refresh();

							//Draw the appropriate placeholders for a possible folder node drop:
							DrawFolderTopPlaceholders(NodeOver);
						}
						else
						{
							// Applies only to a folder that is the first child of its parent; its
							// bottom third maps to the slot just after it (Index + 1).
							if ((NodeOver.Parent != null && NodeOver.Index == 0))
							{
								if (OffsetY > (NodeOver.Bounds.Height - (NodeOver.Bounds.Height / 3)))
								{
									// Do not allow dropping a node above itself or on itself:
									TreeNode tnParentNodes = NodeOver;
									while (tnParentNodes.Parent != null)
									{
										if (tnParentNodes.Parent == NodeMoving)
										{
											NodeMap = "";
											return;
										}
										tnParentNodes = tnParentNodes.Parent;
									}
									//Set current placeholder state and refresh the tree view only if needed:
									SetNewNodeMap(NodeOver, true);
									if (SetMapsEqual())
									{
										//No need to refresh
										return;
									}
									this.Refresh();

									//Draw the appropriate placeholders for a possible folder node drop:
									DrawFolderTopPlaceholders(NodeOver);
									return;
								}
							}
							// A folder that already has children is only expanded, and the drop
							// position is left as it was; the user then aims at one of its
							// children.
							if (NodeOver.Nodes.Count > 0)
							{
								//Expand the node that will receive the drop and finish:
								NodeOver.Expand();
							}
							else
							{
								// Hovering over the dragged folder itself offers no target.
								if (NodeMoving == NodeOver)
								{
									return;
								}
								// Do not allow dropping a node above itself or on itself:
								TreeNode tnParentNodes = NodeOver;
								while (tnParentNodes.Parent != null)
								{
									if (tnParentNodes.Parent == NodeMoving)
									{
										NodeMap = "";
										return;
									}
									tnParentNodes = tnParentNodes.Parent;
								}
								//Set current placeholder state and refresh the tree view only if needed:
								SetNewNodeMap(NodeOver, false);
								// Appending "|0" turns the folder's own path into its first child
								// slot, e.g. "0|3" becomes "0|3|0", which DragDrop handles as an
								// empty target collection.
								NewNodeMap = NewNodeMap.Insert(NewNodeMap.Length, "|0");
								if (SetMapsEqual())
								{
									//No need to refresh
									return;
								}
								this.Refresh();

								//Draw the appropriate placeholders for a possible folder node drop:
								DrawAddToFolderPlaceholder(NodeOver);
							}

						}
					}
				}
			}
		}

		//绘制向叶子节点拖动的位置符
		private void DrawLeafTopPlaceholders(TreeNode NodeOver)
		{
			// Drawing on a Graphics from CreateGraphics is not kept, so the markers last until the
			// next Refresh or repaint.
			Graphics g = treeView1.CreateGraphics();
			int rightPos, leftPos;
			Point[] LeftTriangle, RightTriangle;
        
			// The line starts 8 pixels left of the node's icon; for a node with Bounds.Left 40 and
			// a 16-pixel icon, leftPos is 16.
			int constant = treeView1.ImageList.Images[NodeOver.ImageIndex].Size.Width + 8;
			leftPos = NodeOver.Bounds.Left - constant;
			rightPos = treeView1.Width - 4;
			// Small filled arrowheads at both ends of the line, centred on the node's top edge and
			// pointing inward.
			LeftTriangle = new Point[5] {new Point(leftPos, NodeOver.Bounds.Top - 4),
										 new Point(leftPos, NodeOver.Bounds.Top + 4),
										 new Point(leftPos + 4, NodeOver.Bounds.Y),
										 new Point(leftPos + 4, (NodeOver.Bounds.Top - 1)),
										 new Point(leftPos, NodeOver.Bounds.Top-5)
										};
        
			RightTriangle = new Point[5] {new Point(rightPos, NodeOver.Bounds.Top - 4),
											 new Point(rightPos, NodeOver.Bounds.Top + 4),
											 new Point(rightPos - 4, NodeOver.Bounds.Y),
											 new Point(rightPos - 4, NodeOver.Bounds.Top - 1),
											 new Point(rightPos, NodeOver.Bounds.Top - 5)
											};

			g.FillPolygon(System.Drawing.Brushes.Black, LeftTriangle);
			g.FillPolygon(System.Drawing.Brushes.Black, RightTriangle);
			using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2))
				g.DrawLine(pen, new System.Drawing.Point(leftPos, NodeOver.Bounds.Top), new System.Drawing.Point(rightPos, NodeOver.Bounds.Top));
			g.Dispose();
		}

		//绘制在叶子节点之后的位置符
		private void DrawLeafBottomPlaceholders(TreeNode NodeOver, TreeNode ParentDragDrop)
		{
			Graphics g = treeView1.CreateGraphics();
			int rightPos, leftPos;
			Point[] LeftTriangle, RightTriangle;
        
			int constant = treeView1.ImageList.Images[NodeOver.ImageIndex].Size.Width + 8;
			// When the drop is retargeted to an ancestor, the line starts at that ancestor's
			// indent, so its length shows the level the node will land on.
			if(ParentDragDrop != null)
				leftPos = ParentDragDrop.Bounds.Left - (treeView1.ImageList.Images[ParentDragDrop.ImageIndex].Size.Width + 8);
			else
				leftPos = NodeOver.Bounds.Left - constant;
			rightPos = treeView1.Width - 4;
			LeftTriangle = new Point[5] {new Point(leftPos, NodeOver.Bounds.Bottom - 4),
											new Point(leftPos, NodeOver.Bounds.Bottom + 4),
											new Point(leftPos + 4, NodeOver.Bounds.Bottom),
											new Point(leftPos + 4, NodeOver.Bounds.Bottom - 1),
											new Point(leftPos, NodeOver.Bounds.Bottom - 5)
										   };
        
			RightTriangle = new Point[5] {new Point(rightPos, NodeOver.Bounds.Bottom - 4),
											 new Point(rightPos, NodeOver.Bounds.Bottom + 4),
											 new Point(rightPos - 4, NodeOver.Bounds.Bottom),
											 new Point(rightPos - 4, NodeOver.Bounds.Bottom - 1),
											 new Point(rightPos, NodeOver.Bounds.Bottom - 5)
											};
			g.FillPolygon(System.Drawing.Brushes.Black, LeftTriangle);
			g.FillPolygon(System.Drawing.Brushes.Black, RightTriangle);
			using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2))
				g.DrawLine(pen, new System.Drawing.Point(leftPos, NodeOver.Bounds.Bottom), new System.Drawing.Point(rightPos, NodeOver.Bounds.Bottom));
			g.Dispose();
		}

		//绘制向文件夹拖动的位置符
		private void DrawFolderTopPlaceholders(TreeNode NodeOver)
		{
			Graphics g = treeView1.CreateGraphics();
			int rightPos, leftPos;
			Point[] LeftTriangle, RightTriangle;
        
			int constant = treeView1.ImageList.Images[NodeOver.ImageIndex].Size.Width + 8;
			leftPos = NodeOver.Bounds.Left - constant;
			rightPos = treeView1.Width - 4;
			LeftTriangle = new Point[5] {new Point(leftPos, NodeOver.Bounds.Top - 4),
											 new Point(leftPos, NodeOver.Bounds.Top + 4),
											 new Point(leftPos + 4, NodeOver.Bounds.Y),
											 new Point(leftPos + 4, (NodeOver.Bounds.Top - 1)),
											 new Point(leftPos, NodeOver.Bounds.Top-5)
										};
        
			RightTriangle = new Point[5] {new Point(rightPos, NodeOver.Bounds.Top - 4),
											 new Point(rightPos, NodeOver.Bounds.Top + 4),
											 new Point(rightPos - 4, NodeOver.Bounds.Y),
											 new Point(rightPos - 4, NodeOver.Bounds.Top - 1),
											 new Point(rightPos, NodeOver.Bounds.Top - 5)
										 };
			g.FillPolygon(System.Drawing.Brushes.Black, LeftTriangle);
			g.FillPolygon(System.Drawing.Brushes.Black, RightTriangle);
			using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2))
				g.DrawLine(pen, new System.Drawing.Point(leftPos, NodeOver.Bounds.Top), new System.Drawing.Point(rightPos, NodeOver.Bounds.Top));
			g.Dispose();
		}

		//绘制拖动文件夹的目标符
		private void DrawAddToFolderPlaceholder(TreeNode NodeOver)
		{
			// Draw a left pointing arrow to the right of the current node.
			Graphics g = treeView1.CreateGraphics();
			int rightPos;
			Point[] RightTriangle;
			// A single arrowhead 6 pixels right of the folder's text, vertically centred, marks a
			// drop into the folder.
			rightPos = NodeOver.Bounds.Right + 6;
			RightTriangle = new Point[5] {new Point(rightPos, NodeOver.Bounds.Y + (NodeOver.Bounds.Height / 2) + 4),
											 new Point(rightPos, NodeOver.Bounds.Y + (NodeOver.Bounds.Height / 2) + 4),
											 new Point(rightPos - 4, NodeOver.Bounds.Y + (NodeOver.Bounds.Height / 2)),
											 new Point(rightPos - 4, NodeOver.Bounds.Y + (NodeOver.Bounds.Height / 2) - 1),
											 new Point(rightPos, NodeOver.Bounds.Y + (NodeOver.Bounds.Height / 2) - 5)
										 };
			//Need to refresh or the previously drawn triangles will be filled:
			this.Refresh();
			g.FillPolygon(System.Drawing.Brushes.Black, RightTriangle);
			g.Dispose();
		}

		//设置新节点地图
		private void SetNewNodeMap(TreeNode tnNode, bool boolBelowNode)
		{
			// Resets the buffer and writes the slot index in the node's own collection, which is
			// Index + 1 when the drop goes below the node.
			NewNodeMap.Length = 0;
			if (boolBelowNode)
			{
				NewNodeMap.Insert(0, tnNode.Index + 1);
			}
			else
			{
				NewNodeMap.Insert(0, tnNode.Index);
			}
			TreeNode tnCurNode = tnNode;
			// Prepends each ancestor's Index followed by "|", up to and including the root's index
			// in treeView1.Nodes. Example: a node below the third child of the root's second child
			// gives "0|1|3".
			while (tnCurNode.Parent != null)
			{
				tnCurNode = tnCurNode.Parent;
				if ((NewNodeMap.Length == 0) && (boolBelowNode != false))
				{
					NewNodeMap.Insert(0, (tnCurNode.Index + 1) +"|");
				}
				else
				{
					NewNodeMap.Insert(0, tnCurNode.Index + "|");
				}
			}

		}
		private bool SetMapsEqual()
		{
			// Returns true when the candidate matches the stored map; otherwise it stores the
			// candidate as the new NodeMap and returns false.
			if (NewNodeMap.ToString() == NodeMap)
			{
				return true;
			}
			else
			{
				NodeMap = NewNodeMap.ToString();
				return false;
			}
		}
		#endregion

		#region ContextMenu菜单事件
		
		private void menuItemAddFolder_Click(object sender, System.EventArgs e)
		{
			// The new folder is written to the manifest first; the tree node is added only if
			// AddFolderItemNode succeeds.
			SetCourseName settingName = new SetCourseName(1);
			if (settingName.ShowDialog() == DialogResult.OK)
			{
				string timestr;
				string nodeTag;
                // The tag is the date and time to the millisecond, so 2026-12-14 9:05:07.250 gives
                // "SORG20261214090507250" and no two adds share it.
                timestr = DateTime.Now.ToString("yyyyMMddHHmmssfff");
				nodeTag = "SORG" + timestr;
				string nodeTitle = settingName.CourseName;
				ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
				if (!manifest.AddFolderItemNode(SelectNodeXPath,nodeTag,nodeTitle))
					return;
				#region 更改树图结构
				// No ImageIndex is set, so the node uses the tree's default image 0 and
				// SelectedNodeType reports it as a folder.
				TreeNode tn = new TreeNode();
				tn.Tag = nodeTag;
				tn.Text = nodeTitle;
				treeView1.SelectedNode.Nodes.Add(tn);
				#endregion
				treeView1.SelectedNode.Expand();
				treeView1.Refresh();
			}
		
		}

		private void menuItemAddLeafItem_Click(object sender, System.EventArgs e)
		{
			ImsmanifestXmlClass manifestClass = new ImsmanifestXmlClass(xmlFile);
			// Titles and resource elements of every webcontent resource are read so the dialog can
			// offer existing resources to link the leaf to.
			string titleXPath = "/manifest/resources/resource[@type=\"webcontent\"]/metadata/lom/general/title";
			string htmlXPath = "/manifest/resources/resource[@type=\"webcontent\"]";
			XmlNodeList titleList = manifestClass.GetNodesByXPath(titleXPath);
			XmlNodeList resourceList = manifestClass.GetNodesByXPath(htmlXPath);

			AddLeafItem addLeafItem = new AddLeafItem(titleList,resourceList);
			if (addLeafItem.ShowDialog() == DialogResult.OK)
			{
				string timestr;
				string nodeTag;
                // Same time as for folders, so 2026-12-14 9:05:07.250 gives "SCO20261214090507250".
                timestr = DateTime.Now.ToString("yyyyMMddHHmmssfff");
				nodeTag = "SCO" +timestr;
				string title = addLeafItem.Title;
				string param = addLeafItem.Param;
				string resourceref = addLeafItem.ResourceRef;
				ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
				// The leaf item is written under the selected node with the chosen title,
				// parameter and resource reference; the tree changes only on success.
				if(manifest.AddLeafItemNode(SelectNodeXPath,nodeTag,title,param,resourceref))
				{
					TreeNode tnleaf = new TreeNode();
					tnleaf.Text = title;
					tnleaf.Tag = nodeTag;
					// Image index 2 is what SelectedNodeType and the drag logic use to recognise a
					// leaf.
					tnleaf.ImageIndex = 2;
					tnleaf.SelectedImageIndex = 2;
					treeView1.SelectedNode.Nodes.Add(tnleaf);
					treeView1.SelectedNode.Expand();
					treeView1.Refresh();
				}

			}
		
		}

		private void menuItemImportFile_Click(object sender, System.EventArgs e)
		{
		}


		public void OpenFile(string[] DocFiles)
		{
            // The target XPath is captured at call time; the arrival handler adds its nodes under
            // whatever node is selected when the event fires.
            FileProcess fileProcess = new FileProcess();
            string newSelectNodeXPath = SelectNodeXPath;
            fileProcess.AddFileArrivedEvent += new FileProcess.AddFileHandle(AddFileArrivedEvent);
			fileProcess.OpenFile(Path.GetDirectoryName(xmlFile),newSelectNodeXPath, DocFiles);
		
		}

        private void AddFileArrivedEvent(object itemIdentifiers, object titles)
        {
            // The two arrays are parallel: identifier i goes with title i, and the loop runs over
            // the titles, so the identifier array must be at least as long.
            string[] identifierArray = (string[])itemIdentifiers;
            string[] titleArray = (string[])titles;
            for (int i = 0; i < titleArray.Length; i++)
            {
                TreeNode tn = new TreeNode();
                tn.Tag = identifierArray[i];
                tn.Text = titleArray[i];
                tn.ImageIndex = 2;
                tn.SelectedImageIndex = 2;
                treeView1.SelectedNode.Nodes.Add(tn);
            }
            treeView1.SelectedNode.Expand();

        }
		//编辑节点名
		private void menuItemEditName_Click(object sender, System.EventArgs e)
		{
            // Starts label editing on the selected node, which runs BeforeLabelEdit and then
            // AfterLabelEdit.
            treeView1.BeginEdit();
		}

		//重命名结束后引发的事件
		private void treeView1_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// A null Label means the edit ended without a new value, so the manifest is left
			// unchanged.
			if (e.Label != null)
			{
				if(e.Label.Trim() == "")
				{
					MessageBox.Show("名称不能为空,且不允许全由空字符组成!","提示",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
					e.CancelEdit = true;
				}
				else
				{
				// Depth of the edited node, counted the same way as GetNodeNum, so the XPath
				// points at the item's title element.
				int nodeNum = 0;
				TreeNode tn = e.Node;
				while(tn != null)
				{
					tn = tn.Parent;
					nodeNum++;
				}
				TreeNode tnSelected = treeView1.SelectedNode;
				string xpath = GetNodeXPath(nodeNum,e.Node.Tag.ToString()) + "/title";
				ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
				// The manifest gets the trimmed label; if writing fails the edit is cancelled and
				// the old text stays.
				if (!manifest.ChangeNodeInnerText(xpath, e.Label.Trim()))
                {
                    e.CancelEdit = true;
				}
                else
                {

                    // Re-attaches the suffix saved in BeforeLabelEdit: "Intro(12:30)" was cut to
                    // "Intro" with timeStr "12:30)", so a new name "Start" becomes "Start(12:30)".
                    if (this.SelectedNodeType == 1 && timeStr != "")
                    {
                        tnSelected.Text = e.Label + "(" + timeStr;
                    }
                    else
                    {
                        tnSelected.Text = e.Label;
                    }

                   
                }
				}
				
			}
			// An edit that is not taken gets back the suffix cut off in BeforeLabelEdit.
			if ((e.Label == null || e.CancelEdit) && timeStr != "")
			{
				e.Node.Text = e.Node.Text + "(" + timeStr;
			}
			// Cleared so a later edit of a node without a suffix does not pick up this one.
			timeStr = "";
		}

		private void treeView1_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Only leaves carry the "(" suffix; for folders the whole text is editable.
			if(SelectedNodeType == 1)
			{
				TreeNode tn = treeView1.SelectedNode;
				string oldText = tn.Text;
				if(oldText.IndexOf("(") != -1)
				{
					// Uses the last "(" so "A(b)(c)" keeps "A(b)" as the editable name and "c)" as
					// the suffix.
					timeStr = oldText.Substring(oldText.LastIndexOf("(")+1);
					tn.Text = oldText.Substring(0,oldText.LastIndexOf("("));
				}
				else
				{
					timeStr = "";
				}
			}
			else
			{
				timeStr = "";
			}
		}

		//修改节点的规则、参数和内容
		private void menuItemRegulation_Click(object sender, System.EventArgs e)
		{
			if (treeView1.SelectedNode != null)
			{
				// cwType 1 for a leaf, 0 for a folder; it selects which rule set the manifest
				// reads and writes.
				int cwType = 0;
				if (treeView1.SelectedNode.ImageIndex == 2)
				{
					cwType = 1;
				}
				ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
				// Element 0 is the visibility flag and element 1 the forward-only flag, matching
				// the order the dialog receives and returns them.
				bool[] nodeRegulation = manifest.GetNodeRegulation(this.SelectNodeXPath, cwType);
				SetCourseWareReguration settingReguration = new SetCourseWareReguration(treeView1.SelectedNode.Text,nodeRegulation[0],nodeRegulation[1],cwType);
				if (settingReguration.ShowDialog() == DialogResult.OK)
				{
					nodeRegulation[0] = settingReguration.IsVisible;
					nodeRegulation[1] = settingReguration.ForwardOnly;
					manifest.ChangeNodeRegulation(this.SelectNodeXPath,cwType,nodeRegulation);
				}
			}
		}


		//删除节点
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("您确定要删除当前节点吗？","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Information) == DialogResult.Yes)
			{
				ImsmanifestXmlClass manifestxml = new ImsmanifestXmlClass(xmlFile);
				// Counting starts at the parent, so the result is the parent's depth; deleting a
				// child of the root gives 1 and the organization XPath.
				int nodeNum = 0;
				TreeNode tn = treeView1.SelectedNode.Parent;
				while(tn != null)
				{
					tn = tn.Parent;
					nodeNum++;
				}
				string parentXPath = GetNodeXPath(nodeNum, treeView1.SelectedNode.Parent.Tag.ToString());
				#region 如果当前选择的是Word型文档中某一章节，那么删除时先去掉Word内容中与该章节关联的标记
				string currentXPath = this.SelectNodeXPath;//当前待删除的item节点的XPath
				// For Word-type courses, the marker linked to this chapter is removed from the
				// document file before the item is deleted.
				if (Config.CurrentFileType == Config.EXT_DOC)
				{
					if (!string.IsNullOrEmpty(Config.CurrentWordGuid))
					{
						string title = manifestxml.getMyTitle(parentXPath, currentXPath + @"/title");//取和当前待删除的章节有关联的标题名
						tirmDocDes(title, Config.CurrentFilePath);
					}
				}
				#endregion
				// The tree node is removed only after the manifest removal succeeds, keeping the
				// two in step.
				if (manifestxml.RemoveChildItem(parentXPath,currentXPath))
				{
					treeView1.SelectedNode.Remove();
					
					if (loadFileEvent != null)
					{
						//激发删除文件的事件
						this.loadFileEvent();
					}
					MessageBox.Show("章节删除成功!","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}

			}
		}
		private void tirmDocDes(string title, string filePath)
		{
			try
			{
				string text = "";
				// The file is read and rewritten with the system default encoding, so a file saved
				// in another encoding may change on rewrite.
				Encoding encoding = Encoding.Default;
				using (StreamReader sr = new StreamReader(filePath, encoding))
				{
					text = sr.ReadToEnd();
					sr.Close();
				}
				if (string.IsNullOrEmpty(text))
				{
					return;
				}
				else
				{
					// The marker is built from the current Word GUID, and every occurrence of it
					// is removed.
					string baojiaStr = "<!--传递引用，显示教案 baojia[" + Config.CurrentWordGuid + "]-->";
					if (string.IsNullOrEmpty(baojiaStr))
					{
						return;
					}
					text = text.Replace(baojiaStr, "");
					using (StreamWriter sw = new StreamWriter(filePath, false, encoding))
					{
						// WriteLine adds a line break at the end of the rewritten text.
						sw.WriteLine(text);
						sw.Close();
					}
				}
			}
			catch (System.Exception ex)
			{
				// Errors are shown to the user and not rethrown, so the caller continues with the
				// item removal either way.
				MessageBox.Show(ex.Message.ToString(), "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		//设置参数
		private void menuItemParam_Click(object sender, System.EventArgs e)
		{
			SetParam settingParam = new SetParam();
			ImsmanifestXmlClass manifest = new ImsmanifestXmlClass(xmlFile);
			// Reads the selected item's "param" attribute to prefill the dialog.
			string param = manifest.GetNodeAtrributeInnerText(SelectNodeXPath,"param");
			settingParam.Param = param;
			// An empty parameter is not saved, so this dialog cannot clear an existing value.
			if ((settingParam.ShowDialog() == DialogResult.OK) && (settingParam.Param != ""))
			{
				manifest.ChangeParameters(this.SelectNodeXPath,settingParam.Param);
			}
			
		}
		#endregion

		#region 属性
		//当前级次的全称(以"/"分隔)
		public string GroupName
			{
			get
			{
				if (treeView1.SelectedNode != null)
				{
					// Joins texts from the root down: root "Course", child "Ch1", selected "Sec"
					// gives "Course/Ch1/Sec".
					string groupName = "";
					TreeNode tn = treeView1.SelectedNode;
					groupName = tn.Text;
					while (tn.Parent != null)
					{
						tn = tn.Parent;
						groupName = tn.Text + "/" + groupName;
					}
					return groupName;
				}
				else
					return "";
			}
		}
		//获得选定节点的Tag属性值
		public object SelectNodeTag
		{
			get
			{
				if (treeView1.SelectedNode != null)
				{
					return treeView1.SelectedNode.Tag;
				}
				else
					return null;

			}
		}
		//获得选定的节点类型(1:表示当前节点为子节点;0:表示当前节点为中间节点或根节点,-1:表示没有选中任一节点)
		public int SelectedNodeType
		{
			get
			{
				if (treeView1.SelectedNode != null)
				{
					// Image index 2 marks a leaf; every other index, including the root's, counts
					// as an intermediate node.
					if (treeView1.SelectedNode.ImageIndex == 2)
					{
						return 1;
					}
					else
						return 0;
				}
				else
					return -1;
			}
		}
		//获得或编辑选定节点的名称
		public string SelectNodeName
		{
			get
			{
				if (treeView1.SelectedNode != null)
					return treeView1.SelectedNode.Text;
				return "";
			}
			set
			{
				if (treeView1.SelectedNode != null)
					treeView1.SelectedNode.Text = value;
			}
		}

		//获取选定节点中子节点中所有节点
		public TreeNode[] SelectNodeChildNodes
		{
			get
			{
				if (treeView1.SelectedNode != null)
				{
					if (treeView1.SelectedNode.Nodes.Count != 0)
					{
						// Returns new TreeNode objects carrying the same text, Tag reference and
						// images, so callers can place them in another tree without detaching the
						// originals.
						TreeNode[] tnChilds = new TreeNode[treeView1.SelectedNode.Nodes.Count];
						int i = 0;
						foreach (TreeNode tnNode in treeView1.SelectedNode.Nodes)
						{
							TreeNode tnChild = new TreeNode();
							tnChild.Text = tnNode.Text;
							tnChild.Tag = tnNode.Tag;
							tnChild.ImageIndex = tnNode.ImageIndex;
							tnChild.SelectedImageIndex = tnNode.SelectedImageIndex;
							tnChilds.SetValue(tnChild,i);
							i++;
						}
						return tnChilds;
					}
					else
					{
						// A leaf with no children yields one synthetic node holding its linked
						// resource file path; a folder with no children yields null.
						if (this.SelectedNodeType == 1)
						{
							ImsmanifestXmlClass manifestxml = new ImsmanifestXmlClass(xmlFile);
							// The inner text found under the leaf's XPath plus //item is used as
							// the resource identifier.
							string identifierRefXPath = this.SelectNodeXPath + "//item";
							string identifierRefStr = manifestxml.GetNodeInnerText(identifierRefXPath);//获得当前选定的子节点链接的资源项ID
							if (identifierRefStr == null)
								return null;
							string xPath = "//*/resource[@type='webcontent'][@identifier='" + identifierRefStr + "']/file";
							string href = manifestxml.GetNodeInnerText(xPath);//获得其链接的资源文件的相对路径
							if (href == null)
								return null;
							TreeNode tnChild = new TreeNode();
							tnChild.Text = href;
							// Image index 3 marks this entry as a resource file rather than a
							// course item.
							tnChild.ImageIndex = 3;
							tnChild.SelectedImageIndex = 3;
							TreeNode[] tnChilds = new TreeNode[1];
							tnChilds[0] = tnChild;
							return tnChilds;

						}
					}
				}
				return null;
			}
		}
		//获得子节点所链接的资源文件路径
		public string GetLeafNodeFile
		{
			get
			{
				#region 如果当前选定的是子节点
				if (this.SelectedNodeType == 1)
				{
					ImsmanifestXmlClass manifestxml = new ImsmanifestXmlClass(xmlFile);
					string identifierRefXPath = this.SelectNodeXPath + "//item";
					string identifierRefStr = manifestxml.GetNodeInnerText(identifierRefXPath);//获得当前选定的子节点链接的资源项ID
					if (identifierRefStr == null)
						return null;
					string xPath = "//*/resource[@type='webcontent'][@identifier='" + identifierRefStr + "']/file";
					string href = manifestxml.GetNodeInnerText(xPath);//获得其链接的资源文件的相对路径
					if (href == null)
						return null;
					// Turns the manifest's forward slashes into Windows separators, e.g.
					// "res/a.htm" becomes "res\a.htm".
					string leafFile = href.Replace(@"/", @"\");//记录如果所选取节点是文件时，其指向文件的相对路径
					return leafFile;
				}
				#endregion
				return null;
			}
		}

		//选定节点的XPath
		public string SelectNodeXPath
		{
			get
			{
				string nodeXPath = "";
				if (treeView1.SelectedNode != null)
				{

					// Returns "" when nothing is selected, otherwise the XPath built from the
					// node's depth and Tag.
					return this.GetNodeXPath(this.SelectNodeNumber, treeView1.SelectedNode.Tag.ToString());
				}
				
				return nodeXPath;
			}
		}
		//获取选定节点的级次
		public int SelectNodeNumber
		{
			get
			{
				return this.GetNodeNum();
			}
		}
		//树形控件的Enabled属性(获取或设置树形控件的Enable属性值:true可用; false不可用)
		public bool TreeViewEnabled 
		{
			get
			{
				return treeView1.Enabled;
			}
			set
			{
				treeView1.Enabled = value;
			}
		}
		//设置Xml课件文件的父目录
		public string XmlFile
		{
			set
			{
				// Write-only; it must be set before any handler that opens the manifest, since
				// none of them check for a null path.
				xmlFile = value;
			}
		}
        //返回当前选择的节点对象
        public TreeNode SelectedNode
        {
            get
            {
                if (treeView1.SelectedNode != null)
                    return treeView1.SelectedNode;
                return null;
            }
        }
		#endregion

        private void treeView1_ValidateLabelEdit(object sender, ValidateLabelEditEventArgs e)
        {
        }

        private void treeView1_MouseEnter(object sender, EventArgs e)
        {
        }

        private void menuItemAdd_Click(object sender, EventArgs e)
        {
            // The add menu only forwards the click; nothing is added to the tree or the manifest
            // here.
            if (ClickButtonArrived != null)
                ClickButtonArrived(sender, e);
        }
    }

}
