using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class Tbtscreen : UserControl
    {
        private static Tbtscreen _instance;
        private readonly Main _cygvParent;
        private readonly BackendConnection _cygvBackendConnection;
        private DataGridView tbtDataGridView;

        private Tbtscreen(Main cyfvParent, BackendConnection cyfvBackendConnection)
        {
            _cygvParent = cyfvParent;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static Tbtscreen GetInstance(Main cyfvParent, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new Tbtscreen(cyfvParent, cyfvBackendConnection));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            tbtDataGridView = new DataGridView { Name = "tbtDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(tbtDataGridView);
            Name = "Tbtscreen";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
