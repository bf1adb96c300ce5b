using System;
using System.Drawing;
using System.Windows.Forms;

namespace quarovel.Forms
{
    /// <summary>
    /// Connects to the trading backend and logs in, or logs out when a user is logged in.
    /// </summary>
    public class BackendLogin : Form
    {
        private readonly Main _cygvParent;
        private readonly BackendConnection _cgvBackendConnection;
        private TextBox ipAddressTextBox;
        private TextBox portTextBox;
        private TextBox userIdTextBox;
        private TextBox passwordTextBox;
        private TextBox newPasswordTextBox;
        private Button loginButton;
        private Button logoutButton;
        private Button cancelButton;

        public BackendLogin(Main cygvParent, BackendConnection cgvBackendConnection)
        {
            _cygvParent = cygvParent;
            _cgvBackendConnection = cgvBackendConnection;
            InitializeComponent();
            ipAddressTextBox.Text = _cgvBackendConnection.IpAddress;
            if (_cgvBackendConnection.Port != 0) portTextBox.Text = _cgvBackendConnection.Port.ToString();
            userIdTextBox.Text = _cgvBackendConnection.ExgUserId;
            // A logged-in user is offered Logout only: a second Login would start a second session.
            loginButton.Enabled = !_cgvBackendConnection.ExgLoggedIn;
            logoutButton.Enabled = _cgvBackendConnection.ExgLoggedIn;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            int port;
            if (userIdTextBox.Text.Trim() == "" || passwordTextBox.Text == "")
            {
                MessageBox.Show("Enter the user id and the password.", Global.Appname);
                return;
            }
            if (!int.TryParse(portTextBox.Text.Trim(), out port))
            {
                MessageBox.Show("The port must be a number.", Global.Appname);
                return;
            }

            _cgvBackendConnection.IpAddress = ipAddressTextBox.Text.Trim();
            _cgvBackendConnection.Port = port;
            _cgvBackendConnection.ExgUserId = userIdTextBox.Text.Trim();
            _cgvBackendConnection.Passwd = passwordTextBox.Text;
            _cgvBackendConnection.NewPasswd = newPasswordTextBox.Text;
            try
            {
                _cgvBackendConnection.Connect();
                _cgvBackendConnection.Login();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Global.Appname);
                return;
            }
            _cygvParent.ExngUserId = _cgvBackendConnection.ExgUserId;
            _cygvParent.UserPasswrd = newPasswordTextBox.Text != "" ? newPasswordTextBox.Text : passwordTextBox.Text;
            Close();
        }

        private void logoutButton_Click(object sender, EventArgs e)
        {
            _cgvBackendConnection.Logout();
            Close();
        }

        private void InitializeComponent()
        {
            ipAddressTextBox = new TextBox();
            portTextBox = new TextBox();
            userIdTextBox = new TextBox();
            passwordTextBox = new TextBox { UseSystemPasswordChar = true };
            newPasswordTextBox = new TextBox { UseSystemPasswordChar = true };
            loginButton = new Button { Text = "Login" };
            logoutButton = new Button { Text = "Logout" };
            cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            SuspendLayout();
            var labels = new[] { "Server address", "Port", "User id", "Password", "New password" };
            var boxes = new[] { ipAddressTextBox, portTextBox, userIdTextBox, passwordTextBox, newPasswordTextBox };
            for (var i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + 30 * i), Size = new Size(100, 20) });
                boxes[i].Location = new Point(120, 12 + 30 * i);
                boxes[i].Size = new Size(160, 20);
                Controls.Add(boxes[i]);
            }
            loginButton.Location = new Point(12, 165);
            logoutButton.Location = new Point(107, 165);
            cancelButton.Location = new Point(202, 165);
            loginButton.Click += loginButton_Click;
            logoutButton.Click += logoutButton_Click;
            Controls.Add(loginButton);
            Controls.Add(logoutButton);
            Controls.Add(cancelButton);
            AcceptButton = loginButton;
            CancelButton = cancelButton;
            ClientSize = new Size(295, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BackendLogin";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Login";
            ResumeLayout(false);
        }
    }
}
