using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class IndexWatch : UserControl
    {
        private static IndexWatch _instance;
        private readonly Main _cygvParent;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly Logger _cygvLogger;
        private DataGridView indexWatchDataGridView;

        private IndexWatch(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            _cygvContracts = cyfvContracts;
            _cygvLogger = cyfvLogger;
            InitializeComponent();
        }

        public static IndexWatch GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new IndexWatch(cyfvParent, cyfvBroadcastReceiver, cyfvContracts, cyfvLogger));
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            indexWatchDataGridView = new DataGridView { Name = "indexWatchDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            Controls.Add(indexWatchDataGridView);
            Name = "IndexWatch";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
