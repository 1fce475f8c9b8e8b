/*
 * Builds small modal dialogs on one base: each subclass constructor adds its fields through
 * AddField, which stacks them 30 pixels apart, and OnLoad then places OK and Cancel under the last
 * field and sizes the window to fit. Callers read the entered values through the subclass
 * properties after ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace CourseWare.Control
{
	/// <summary>
	/// A plain dialog: labelled fields one under another, then OK and Cancel.
	/// </summary>
	public class SettingDialog : Form
	{
		/// <summary>
		/// Top of the next field; AddField advances it and OnLoad reads it.
		/// </summary>
		private int top = 12;

		public SettingDialog(string caption)
		{
			Text = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
		}

		protected T AddField<T>(string label, T field) where T : System.Windows.Forms.Control
		{
			// The label sits 3 pixels lower so its text lines up with the field's, and each field
			// keeps its own height.
			Controls.Add(new Label { Text = label, Left = 12, Top = top + 3, Width = 90 });
			field.SetBounds(106, top, 200, field.Height);
			Controls.Add(field);
			top += 30;
			return field;
		}

		protected override void OnLoad(EventArgs e)
		{
			// Buttons are added at load rather than in the constructor, because subclass
			// constructors add their fields after the base constructor has run; with two fields
			// top is 72, so the buttons sit at 78 and the client area is 112 high.
			Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Left = 150, Top = top + 6 };
			Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Left = 231, Top = top + 6 };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(318, top + 40);
			base.OnLoad(e);
		}
	}

	//设置名称
	public class SetCourseName : SettingDialog
	{
		private readonly TextBox name;

		public SetCourseName(int type) : base("设置名称")
		{
			name = AddField("名称", new TextBox());
		}

		/// <summary>
		/// Surrounding spaces are dropped, so a name of spaces only gives an empty string.
		/// </summary>
		public string CourseName { get { return name.Text.Trim(); } }
	}

	//添加叶子节点: titleList与resourceList一一对应
	public class AddLeafItem : SettingDialog
	{
		private readonly TextBox title;
		private readonly TextBox param;
		private readonly ComboBox resource;
		private readonly XmlNodeList resourceList;

		public AddLeafItem(XmlNodeList titleList, XmlNodeList resourceList) : base("添加")
		{
			this.resourceList = resourceList;
			title = AddField("标题", new TextBox());
			param = AddField("参数", new TextBox());
			resource = AddField("资源", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
			foreach (XmlNode node in titleList)
				resource.Items.Add(node.InnerText);
		}

		public string Title { get { return title.Text; } }
		public string Param { get { return param.Text; } }
		public string ResourceRef
		{
			// No choice gives an empty string; otherwise the selected index picks the element at
			// the same place in resourceList, e.g. choosing the second title yields the identifier
			// of resourceList[1].
			get { return resource.SelectedIndex < 0 ? "" : ((XmlElement)resourceList[resource.SelectedIndex]).GetAttribute("identifier"); }
		}
	}

	//设置规则
	public class SetCourseWareReguration : SettingDialog
	{
		private readonly CheckBox visible;
		private readonly CheckBox forwardOnly;

		public SetCourseWareReguration(string name, bool isVisible, bool isForwardOnly, int cwType) : base("设置规则 " + name)
		{
			visible = AddField("", new CheckBox { Text = "可见", Checked = isVisible });
			forwardOnly = AddField("", new CheckBox { Text = "只能向前", Checked = isForwardOnly });
		}

		public bool IsVisible { get { return visible.Checked; } }
		public bool ForwardOnly { get { return forwardOnly.Checked; } }
	}

	//设置参数
	public class SetParam : SettingDialog
	{
		private readonly TextBox param;

		public SetParam() : base("设置参数")
		{
			param = AddField("参数", new TextBox());
		}

		public string Param
		{
			get { return param.Text; }
			// Lets the caller fill in the current value before the dialog is shown.
			set { param.Text = value; }
		}
	}
}
