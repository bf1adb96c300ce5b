using System.Drawing;
using System.Windows.Forms;

namespace quarovel.Forms
{
    public class Aboutus : Form
    {
        public Aboutus(Main cygvParent)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.OK, Location = new Point(185, 70) };
            SuspendLayout();
            Controls.Add(new Label { Name = "appnameLabel", Text = Global.Appname, Font = new Font(Font.FontFamily, 12F, FontStyle.Bold), Location = new Point(12, 12), Size = new Size(250, 25) });
            Controls.Add(new Label { Name = "versionLabel", Text = "Version " + Application.ProductVersion, Location = new Point(12, 42), Size = new Size(250, 20) });
            Controls.Add(closeButton);
            AcceptButton = closeButton;
            CancelButton = closeButton;
            ClientSize = new Size(272, 105);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Aboutus";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + Global.Appname;
            ResumeLayout(false);
        }
    }
}
