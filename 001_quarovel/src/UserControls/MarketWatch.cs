using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class MarketWatch : UserControl
    {
        private static MarketWatch _instance;
        private readonly Main _cygvParent;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private readonly Dictionary<int, StOhlc> _cygvOneMinuteOhlc;
        private readonly Dictionary<int, StBcastData> _cygvLatestBcastdata;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly Logger _cygvLogger;
        private readonly BackendConnection _cygvBackendConnection;
        private DataGridView marketWatchDataGridView;

        private MarketWatch(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<int, StOhlc> cyfvOneMinuteOhlc, Dictionary<int, StBcastData> cyfvLatestBcastdata, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            _cygvParent = cyfvParent;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            _cygvOneMinuteOhlc = cyfvOneMinuteOhlc;
            _cygvLatestBcastdata = cyfvLatestBcastdata;
            _cygvContracts = cyfvContracts;
            _cygvLogger = cyfvLogger;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static MarketWatch GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<int, StOhlc> cyfvOneMinuteOhlc, Dictionary<int, StBcastData> cyfvLatestBcastdata, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new MarketWatch(cyfvParent, cyfvBroadcastReceiver, cyfvOneMinuteOhlc, cyfvLatestBcastdata, cyfvContracts, cyfvLogger, cyfvBackendConnection));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            marketWatchDataGridView = new DataGridView { Name = "marketWatchDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(marketWatchDataGridView);
            Name = "MarketWatch";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
