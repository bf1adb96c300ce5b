using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class StrategyWatch : UserControl
    {
        private static StrategyWatch _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        private readonly Dictionary<long, CydsStrategyLogicset> _cygvLogicsets;
        private readonly Logger _cygvLogger;
        private readonly Dictionary<string, List<string>> _cygvInstrumentWiseListOfSymbols;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private DataGridView logicsetDataGridView;

        private StrategyWatch(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger, Dictionary<string, List<string>> cyfvInstrumentWiseListOfSymbols, BroadcastReceiver cyfvBroadcastReceiver)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvLogicsets = cyfvLogicsets;
            _cygvLogger = cyfvLogger;
            _cygvInstrumentWiseListOfSymbols = cyfvInstrumentWiseListOfSymbols;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();
        }

        public static StrategyWatch GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger, Dictionary<string, List<string>> cyfvInstrumentWiseListOfSymbols, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new StrategyWatch(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvLogger, cyfvInstrumentWiseListOfSymbols, cyfvBroadcastReceiver));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            logicsetDataGridView = new DataGridView { Name = "logicsetDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(logicsetDataGridView);
            Name = "StrategyWatch";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
