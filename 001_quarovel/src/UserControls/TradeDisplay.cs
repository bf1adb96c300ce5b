using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class TradeDisplay : UserControl
    {
        private static TradeDisplay _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> _cygvTradeSets;
        private readonly Logger _cygvLogger;
        private DataGridView tradeDisplayDataGridView;

        private TradeDisplay(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogicsets = cyfvLogicsets;
            _cygvTradeSets = cyfvTradeSets;
            _cygvLogger = cyfvLogger;
            InitializeComponent();
        }

        public static TradeDisplay GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new TradeDisplay(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvLogger));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            tradeDisplayDataGridView = new DataGridView { Name = "tradeDisplayDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(tradeDisplayDataGridView);
            Name = "TradeDisplay";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
