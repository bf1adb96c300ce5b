using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace quarovel.Forms
{
    /// <summary>
    /// Asks the logged-in user for the password after the idle limit, ends the live session and
    /// logs in again on a new connection.
    /// </summary>
    public class UserInactiveReLogin : Form
    {
        private readonly Main _cygvParent;
        private readonly BackendConnection _cgvBackendConnection;
        private TextBox passwordTextBox;
        private Button loginButton;

        public UserInactiveReLogin(Main cygvParent, BackendConnection cgvBackendConnection)
        {
            _cygvParent = cygvParent;
            _cgvBackendConnection = cgvBackendConnection;
            InitializeComponent();
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            if (passwordTextBox.Text == "")
            {
                MessageBox.Show("Enter the password.", Global.Appname);
                return;
            }
            _cgvBackendConnection.Passwd = passwordTextBox.Text;
            _cgvBackendConnection.NewPasswd = "";
            try
            {
                // The backend refuses a second session: the live one ends first, as the Login/Logout
                // dialog's logout ends it, and its answer is awaited.
                if (_cgvBackendConnection.ExgLoggedIn)
                {
                    _cgvBackendConnection.Logout();
                    for (var i = 0; i < 100 && _cgvBackendConnection.ExgLoggedIn; i++) Thread.Sleep(50);
                }
                _cgvBackendConnection.Connect();
                _cgvBackendConnection.Login();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Global.Appname);
                return;
            }
            _cygvParent.UserPasswrd = passwordTextBox.Text;
            Close();
        }

        private void InitializeComponent()
        {
            passwordTextBox = new TextBox { UseSystemPasswordChar = true, Location = new Point(120, 42), Size = new Size(160, 20) };
            loginButton = new Button { Text = "Login", Location = new Point(205, 75) };
            SuspendLayout();
            Controls.Add(new Label { Text = "Idle too long: enter the password of " + _cgvBackendConnection.ExgUserId + ".", Location = new Point(12, 12), Size = new Size(270, 20) });
            Controls.Add(new Label { Text = "Password", Location = new Point(12, 45), Size = new Size(100, 20) });
            Controls.Add(passwordTextBox);
            loginButton.Click += loginButton_Click;
            Controls.Add(loginButton);
            AcceptButton = loginButton;
            ClientSize = new Size(295, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UserInactiveReLogin";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Login again";
            ResumeLayout(false);
        }
    }
}
