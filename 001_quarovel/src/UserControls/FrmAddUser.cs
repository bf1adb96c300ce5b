using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class FrmAddUser : UserControl
    {
        private static FrmAddUser _instance;
        private readonly Main _cygvParent;
        private readonly Logger _cygvLogger;
        private readonly BackendConnection _cygvBackendConnection;
        private DataGridView usersDataGridView;

        private FrmAddUser(Main cyfvParent, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            _cygvParent = cyfvParent;
            _cygvLogger = cyfvLogger;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static FrmAddUser GetInstance(Main cyfvParent, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new FrmAddUser(cyfvParent, cyfvLogger, cyfvBackendConnection));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            usersDataGridView = new DataGridView { Name = "usersDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(usersDataGridView);
            Name = "FrmAddUser";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
