/*
 * Lists the backend's users in a grid and edits one at a time in a panel below it. On Load it
 * subscribes to three backend events and requests the user list and the logged-in user's status.
 * User records arrive one at a time off the UI thread and are moved onto it. Each id is kept in
 * two dictionaries, so a record that comes again rewrites its row instead of adding one. Selecting
 * a row fills the edit boxes from the held record; Save sends a NUL-padded record built from the
 * boxes and then downloads the list again. Activate and Deactivate send requests, and their
 * success message triggers a fresh status request that updates the label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CortexUtility;
using Nevron.UI.WinForm.Controls;
using quarovel.Forms;

namespace quarovel.UserControls
{
    /// <summary>
    /// The backend's users (5008 records until 5009); a user is added or edited and saved whole,
    /// keyed by its id. The status shown and changed below is the logged-in user's own: the
    /// status requests carry no user id.
    /// </summary>
    public class FrmAddUser : UserControl
    {
        /// <summary>
        /// Shared by every GetInstance call; later calls get this control and their arguments are
        /// ignored.
        /// </summary>
        private static FrmAddUser _instance;
        private readonly BackendConnection _cygvBackendConnection;
        // The record and grid row of each user id, so a record downloaded again updates its row.
        private readonly Dictionary<string, CydsUsers> _cygvUsers = new Dictionary<string, CydsUsers>();
        /// <summary>
        /// Rows are only added or rewritten, never removed, so a user missing from a later download
        /// keeps its old row.
        /// </summary>
        private readonly Dictionary<string, DataGridViewRow> _cygvUserRows = new Dictionary<string, DataGridViewRow>();
        /// <summary>
        /// Declared as the standard grid but built as an NDataGridView in InitializeComponent.
        /// </summary>
        private DataGridView usersDataGridView;
        private NUIPanel panelEdit;
        private NTextBox userIdTBox;
        private NTextBox userNameTBox;
        private NTextBox brokerIdTBox;
        private NTextBox ctclIdTBox;
        private NTextBox passwordTBox;
        private NTextBox userTypeTBox;
        private NTextBox proCliTBox;
        private NTextBox accountTBox;
        /// <summary>
        /// Its items are the UserStatus names, so status is selected and parsed by name.
        /// </summary>
        private ComboBox statusCbox;
        private NButton saveBtn;
        private NButton reloadBtn;
        private Label ownStatusLbl;
        private NButton activateBtn;
        private NButton deactivateBtn;

        /// <summary>
        /// Backend events are attached in Load, not here, so nothing arrives before the grid
        /// exists.
        /// </summary>
        private FrmAddUser(Main cyfvParent, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static FrmAddUser GetInstance(Main cyfvParent, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new FrmAddUser(cyfvParent, cyfvLogger, cyfvBackendConnection));
        }

        private void FrmAddUser_Load(object sender, EventArgs e)
        {
            // Handlers are attached before the downloads start so that no early reply is missed.
            _cygvBackendConnection.UsersUpdate += _cygvBackendConnection_UsersUpdate;
            _cygvBackendConnection.UserStatus += _cygvBackendConnection_UserStatus;
            _cygvBackendConnection.MsgUpdate += _cygvBackendConnection_MsgUpdate;
            // Each downloaded user comes back through UsersUpdate; a failure comes back as
            // UsersDownloadFailure through MsgUpdate.
            _cygvBackendConnection.DownloadUsers();
            _cygvBackendConnection.GetUserStatus();
        }

        /// <summary>
        /// A successful activate or deactivate is not shown directly; the status is requested
        /// again, and its reply reaches the label through UserStatus.
        /// </summary>
        private void _cygvBackendConnection_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            if (InvokeRequired)
            {
                // Not once the window is gone: the link reports its end as the program closes.
                if (IsHandleCreated) BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_MsgUpdate(cfvType, cfvMessage)));
            }
            else if (cfvType == MessageCode.UsersDownloadFailure)
                MessageBox.Show("Unable to browse users.", Global.Appname);
            else if (cfvType == MessageCode.UserStateChangeToActiveSuccess || cfvType == MessageCode.UserStateChangeToIdleSuccess)
                _cygvBackendConnection.GetUserStatus();
        }

        /// <summary>
        /// The status is shown by its enum name.
        /// </summary>
        private void _cygvBackendConnection_UserStatus(UserStatus cfvStatus)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_UserStatus(cfvStatus)));
            else
                ownStatusLbl.Text = "Own status : " + cfvStatus;
        }

        private void _cygvBackendConnection_UsersUpdate(MessageCode cfvType, CydsUsers cfvUser)
        {
            // Raised on the backend's reader thread; the grid is changed on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_UsersUpdate(cfvType, cfvUser)));
                return;
            }
            // The id text, cut at the first NUL and trimmed, is the key for both dictionaries and
            // the grid cell.
            var userId = CharsText(cfvUser.CyUserId);
            DataGridViewRow row;
            if (!_cygvUserRows.TryGetValue(userId, out row))
            {
                // Rows.Add() returns the index of the new empty row.
                row = usersDataGridView.Rows[usersDataGridView.Rows.Add()];
                _cygvUserRows.Add(userId, row);
            }
            // The indexer overwrites, so the newest record for an id is what selection and Save
            // read.
            _cygvUsers[userId] = cfvUser;
            row.Cells["slNo"].Value = cfvUser.CySlno;
            row.Cells["userId"].Value = userId;
            row.Cells["userName"].Value = CharsText(cfvUser.CyUserName);
            row.Cells["brokerId"].Value = CharsText(cfvUser.CyBrokerId);
            row.Cells["ctclId"].Value = CharsText(cfvUser.CyCtclId);
            row.Cells["userType"].Value = cfvUser.CyUserType;
            row.Cells["proCli"].Value = cfvUser.CyProCliType;
            row.Cells["accountNum"].Value = CharsText(cfvUser.CyAccountNum);
            row.Cells["status"].Value = (UserStatus) cfvUser.CyStatus;
            // The row is selected as it is added, before its cells are set.
            if (row == usersDataGridView.CurrentRow)
                usersDataGridView_SelectionChanged(usersDataGridView, EventArgs.Empty);
        }

        // Char arrays arrive NUL-padded: "AB12" plus NULs reads as "AB12".
        private static string CharsText(char[] cyfvChars)
        {
            // Text after the first NUL is dropped: "AB" NUL "CD" reads as "AB", and an all-NUL
            // array gives "".
            return new string(cyfvChars).Split('\0')[0].Trim();
        }

        private void usersDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            CydsUsers cyUser;
            // Rows.Add makes the new row current before its userId cell is set; the empty id then
            // matches no user and this returns, so UsersUpdate calls it again after filling the
            // cells.
            if (usersDataGridView.CurrentRow == null || !_cygvUsers.TryGetValue(Convert.ToString(usersDataGridView.CurrentRow.Cells["userId"].Value), out cyUser))
                return;
            userIdTBox.Text = CharsText(cyUser.CyUserId);
            userNameTBox.Text = CharsText(cyUser.CyUserName);
            brokerIdTBox.Text = CharsText(cyUser.CyBrokerId);
            ctclIdTBox.Text = CharsText(cyUser.CyCtclId);
            passwordTBox.Text = CharsText(cyUser.CyPassword);
            // The user type is a single char; a NUL or space type shows as an empty box.
            userTypeTBox.Text = cyUser.CyUserType.ToString().Trim('\0', ' ');
            proCliTBox.Text = cyUser.CyProCliType.ToString();
            accountTBox.Text = CharsText(cyUser.CyAccountNum);
            // Set by name, which matches because the items are the UserStatus names.
            statusCbox.SelectedItem = ((UserStatus) cyUser.CyStatus).ToString();
        }

        private void reloadBtn_Click(object sender, EventArgs e)
        {
            // The records downloaded again update their users' rows. The rows are not cleared:
            // Mono's grid keeps the current cell of cleared rows, and the next click on it throws.
            _cygvBackendConnection.DownloadUsers();
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            // A null refusal means the user was sent; the click on Reload then downloads the list
            // so the row shows what the backend holds.
            var refusal = SaveUser();
            if (refusal != null)
                MessageBox.Show(refusal, Global.Appname);
            else
                reloadBtn.PerformClick();
        }

        /// <summary>
        /// Sends the user of the edit boxes, added or replacing the one with its id; nothing is
        /// sent without an id and a password or with a pro/cli that is not a number, and the text
        /// that says why is returned.
        /// </summary>
        private string SaveUser()
        {
            // The trimmed id is both the record's id and the key for finding its held serial
            // number.
            var userId = userIdTBox.Text.Trim();
            // Fields are checked trimmed, so an id or password of only spaces counts as empty.
            if (userId == "" || passwordTBox.Text.Trim() == "")
                return "A user needs a user id and a password.";
            int proCli;
            // "1" passes and is sent as 1; an empty box or "P" is refused with the text shown.
            if (!int.TryParse(proCliTBox.Text.Trim(), out proCli))
                return "Pro/Cli is not a number: " + proCliTBox.Text;
            CydsUsers held;
            // When the id is held, its serial number goes into the new record, so an edit keeps
            // the record's serial.
            _cygvUsers.TryGetValue(userId, out held);
            // Text fields are NUL-padded to fixed widths (name 64, password 20, ids and account
            // 11); "AB12" becomes AB12 plus seven NULs. PadRight never shortens, and each box's
            // MaxLength keeps its text within its width. The type is the first character of the
            // trimmed box, or a space when it is empty.
            _cygvBackendConnection.SaveUsers(new CydsUsers
            {
                CySlno = held.CySlno,
                CyUserName = userNameTBox.Text.Trim().PadRight(64, '\0').ToCharArray(),
                CyUserId = userId.PadRight(11, '\0').ToCharArray(),
                CyBrokerId = brokerIdTBox.Text.Trim().PadRight(11, '\0').ToCharArray(),
                CyCtclId = ctclIdTBox.Text.Trim().PadRight(11, '\0').ToCharArray(),
                CyPassword = passwordTBox.Text.Trim().PadRight(20, '\0').ToCharArray(),
                CyUserType = userTypeTBox.Text.Trim().Length > 0 ? userTypeTBox.Text.Trim()[0] : ' ',
                CyProCliType = proCli,
                CyAccountNum = accountTBox.Text.Trim().PadRight(11, '\0').ToCharArray(),
                CyStatus = (int) (UserStatus) Enum.Parse(typeof(UserStatus), statusCbox.Text)
            });
            return null;
        }

        private void activateBtn_Click(object sender, EventArgs e)
        {
            // The request carries no user id; on success MsgUpdate asks for the status again,
            // which updates the label.
            _cygvBackendConnection.ActivateUser();
        }

        private void deactivateBtn_Click(object sender, EventArgs e)
        {
            _cygvBackendConnection.DeactivateUser();
        }

        /// <summary>
        /// The column names set here are the cell keys used by UsersUpdate and the selection
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            usersDataGridView = new NDataGridView { Name = "usersDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            foreach (var cyColumn in new[]
            {
                new[] { "slNo", "Serial No" }, new[] { "userId", "User Id" }, new[] { "userName", "Name" }, new[] { "brokerId", "Broker Id" },
                new[] { "ctclId", "CTCL Id" }, new[] { "userType", "Type" }, new[] { "proCli", "Pro/Cli" }, new[] { "accountNum", "Account" },
                new[] { "status", "Status" }
            })
                usersDataGridView.Columns.Add(new DataGridViewTextBoxColumn { Name = cyColumn[0], HeaderText = cyColumn[1] });
            usersDataGridView.SelectionChanged += usersDataGridView_SelectionChanged;

            panelEdit = new NUIPanel { Name = "panelEdit", Dock = DockStyle.Bottom, Size = new Size(900, 130) };
            // Ids and the password are at most 10 characters, as the login carries them.
            userIdTBox = AddField("User Id :", 0, 0, 10);
            userNameTBox = AddField("Name :", 0, 1, 64);
            brokerIdTBox = AddField("Broker Id :", 0, 2, 11);
            ctclIdTBox = AddField("CTCL Id :", 1, 0, 11);
            passwordTBox = AddField("Password :", 1, 1, 10);
            passwordTBox.PasswordChar = '*';
            userTypeTBox = AddField("Type (A/T) :", 1, 2, 1);
            userTypeTBox.CharacterCasing = CharacterCasing.Upper;
            proCliTBox = AddField("Pro/Cli :", 2, 0, 11);
            accountTBox = AddField("Account :", 2, 1, 11);
            panelEdit.Controls.Add(new Label { Text = "Status :", Location = new Point(580, 68), Size = new Size(90, 20), TextAlign = ContentAlignment.MiddleRight });
            statusCbox = new ComboBox { Name = "statusCbox", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(675, 66), Size = new Size(170, 23) };
            statusCbox.Items.AddRange(Enum.GetNames(typeof(UserStatus)));
            statusCbox.SelectedIndex = 0;
            panelEdit.Controls.Add(statusCbox);

            saveBtn = AddButton("saveBtn", "Save", 675, 98, saveBtn_Click);
            reloadBtn = AddButton("reloadBtn", "Reload", 760, 98, reloadBtn_Click);
            ownStatusLbl = new Label { Name = "ownStatusLbl", Text = "Own status :", Location = new Point(10, 102), Size = new Size(220, 20) };
            panelEdit.Controls.Add(ownStatusLbl);
            activateBtn = AddButton("activateBtn", "Activate", 235, 98, activateBtn_Click);
            deactivateBtn = AddButton("deactivateBtn", "Deactivate", 320, 98, deactivateBtn_Click);

            Controls.Add(usersDataGridView);
            Controls.Add(panelEdit);
            Name = "FrmAddUser";
            Size = new Size(900, 420);
            Load += FrmAddUser_Load;
            ResumeLayout(false);
        }

        private NTextBox AddField(string cyfvLabel, int cyfvLine, int cyfvColumn, int cyfvMaxLength)
        {
            panelEdit.Controls.Add(new Label { Text = cyfvLabel, Location = new Point(cyfvColumn * 290, 8 + cyfvLine * 30), Size = new Size(90, 20), TextAlign = ContentAlignment.MiddleRight });
            var cyBox = new NTextBox { Location = new Point(95 + cyfvColumn * 290, 6 + cyfvLine * 30), Size = new Size(170, 20), MaxLength = cyfvMaxLength };
            panelEdit.Controls.Add(cyBox);
            return cyBox;
        }

        /// <summary>
        /// Adds a fixed-size button with its click handler to the edit panel.
        /// </summary>
        private NButton AddButton(string cyfvName, string cyfvText, int cyfvX, int cyfvY, EventHandler cyfvClick)
        {
            var cyButton = new NButton { Name = cyfvName, Text = cyfvText, Location = new Point(cyfvX, cyfvY), Size = new Size(80, 25) };
            cyButton.Click += cyfvClick;
            panelEdit.Controls.Add(cyButton);
            return cyButton;
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
