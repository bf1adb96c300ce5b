using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class PendingOrderDisplay : UserControl
    {
        private static PendingOrderDisplay _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Logger _cygvLogger;
        private DataGridView pendingOrdersDatagridview;
        private DataGridView completeOrdersDatagridview;

        private PendingOrderDisplay(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogicsets = cyfvLogicsets;
            _cygvLogger = cyfvLogger;
            InitializeComponent();
        }

        public static PendingOrderDisplay GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new PendingOrderDisplay(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvLogger));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            pendingOrdersDatagridview = new DataGridView { Name = "pendingOrdersDatagridview", Dock = DockStyle.Top, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            completeOrdersDatagridview = new DataGridView { Name = "completeOrdersDatagridview", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(completeOrdersDatagridview);
            Controls.Add(pendingOrdersDatagridview);
            Name = "PendingOrderDisplay";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
