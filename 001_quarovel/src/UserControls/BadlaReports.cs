using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class BadlaReports : UserControl
    {
        private static BadlaReports _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> _cygvTradeSets;
        private readonly Dictionary<long, CydsBadla> _cygvBadla;
        private readonly Logger _cygvLogger;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private DataGridView strategyWiseReportDataGridView;

        private BadlaReports(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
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

        public static BadlaReports GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new BadlaReports(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvBadla, cyfvLogger, cyfvBroadcastReceiver));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            strategyWiseReportDataGridView = new DataGridView { Name = "strategyWiseReportDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(strategyWiseReportDataGridView);
            Name = "BadlaReports";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
