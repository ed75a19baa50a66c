/*
 * Builds a fixed-size tool window titled with the product name, showing the slogan in a centered
 * label that fills it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WebUtils
{
    /// <summary>
    /// A small window that shows the slogan it is given.
    /// </summary>
    public class SloganForm : Form
    {
        public SloganForm(string slogan)
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = slogan;
            Controls.Add(label);
            Text = Application.ProductName;
            Size = new Size(360, 120);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // CenterParent takes effect when the form is shown modally with an owner.
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
