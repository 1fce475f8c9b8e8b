// Stand-in for the third-party HTML editor control, of which CoureseView only declares a field.
namespace HTMLEditorControl
{
    public class HtmlEditor : System.Windows.Forms.UserControl
    {
    }
}
