using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class RmLimits : UserControl
    {
        private static RmLimits _instance;
        private readonly Main _cygvParent;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Logger _cygvLogger;
        private DataGridView rmLimitsDataGridView;

        private RmLimits(Main cyfvParent, BackendConnection cyfvBackendConnection, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogger = cyfvLogger;
            InitializeComponent();
        }

        public static RmLimits GetInstance(Main cyfvParent, BackendConnection cyfvBackendConnection, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new RmLimits(cyfvParent, cyfvBackendConnection, cyfvLogger));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            rmLimitsDataGridView = new DataGridView { Name = "rmLimitsDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(rmLimitsDataGridView);
            Name = "RmLimits";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
