using System.ComponentModel;
using System.Windows.Forms;

namespace CourseWare.Control
{
	/// <summary>
	/// A TreeView that raises ValidateLabelEdit when a label edit ends, before AfterLabelEdit. A
	/// handler that cancels it keeps the edit from being taken.
	/// </summary>
	public class TreeLE : TreeView
	{
		public delegate void ValidateLabelEditEventHandler(object sender, ValidateLabelEditEventArgs e);
		public event ValidateLabelEditEventHandler ValidateLabelEdit;

		//编辑选定节点的名称
		public void BeginEdit()
		{
			if (SelectedNode != null)
				SelectedNode.BeginEdit();
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			if (e.Label != null && ValidateLabelEdit != null)
			{
				ValidateLabelEditEventArgs args = new ValidateLabelEditEventArgs(e.Label);
				ValidateLabelEdit(this, args);
				if (args.Cancel)
				{
					e.CancelEdit = true;
					return;
				}
			}
			base.OnAfterLabelEdit(e);
		}
	}

	public class ValidateLabelEditEventArgs : CancelEventArgs
	{
		public ValidateLabelEditEventArgs(string label)
		{
			Label = label;
		}

		public string Label { get; }
	}
}
