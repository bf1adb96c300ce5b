using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class NetPosition : UserControl
    {
        private static NetPosition _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> _cygvTradeSets;
        private readonly Dictionary<long, CydsBadla> _cygvBadla;
        private readonly Logger _cygvLogger;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private DataGridView instrumentWiseReportDataGridView;

        private NetPosition(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogicsets = cyfvLogicsets;
            _cygvTradeSets = cyfvTradeSets;
            _cygvBadla = cyfvBadla;
            _cygvLogger = cyfvLogger;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();
        }

        public static NetPosition GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new NetPosition(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvBadla, cyfvLogger, cyfvBroadcastReceiver));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            instrumentWiseReportDataGridView = new DataGridView { Name = "instrumentWiseReportDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(instrumentWiseReportDataGridView);
            Name = "NetPosition";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
