using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class IndexWatch : UserControl
    {
        private static IndexWatch _instance;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        private DataGridView indexWatchDataGridView;

        private IndexWatch(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();
            _cygvBroadcastReceiver.IndexUpdate += _cygvBroadcastReceiver_IndexUpdate;
        }

        public static IndexWatch GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new IndexWatch(cyfvParent, cyfvBroadcastReceiver, cyfvContracts, cyfvLogger));
        }

        /// <summary>
        /// The feed raises this on its receiver thread; the row is changed on the UI thread.
        /// </summary>
        private void _cygvBroadcastReceiver_IndexUpdate(StBcastIndex cyfvIndex)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBroadcastReceiver_IndexUpdate(cyfvIndex)));
            else
                ShowIndex(indexWatchDataGridView, cyfvIndex);
        }

        internal static void AddIndexColumns(DataGridView cyfvGrid)
        {
            foreach (var name in new[] { "Index", "Value", "High", "Low", "Open", "Close", "Change", "% Change" })
                cyfvGrid.Columns.Add(name, name);
        }

        /// <summary>
        /// One row per index name: the first value adds the row, later ones overwrite it. Values are
        /// scaled by the index divisor; the change is against the close, and the row is red when the
        /// index is down on it, blue otherwise.
        /// </summary>
        internal static void ShowIndex(DataGridView cyfvGrid, StBcastIndex cyfvIndex)
        {
            var row = cyfvGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["Index"].Value == cyfvIndex.CyIndexName);
            if (row == null) row = cyfvGrid.Rows[cyfvGrid.Rows.Add(cyfvIndex.CyIndexName)];
            double divisor = cyfvIndex.CyIndexDivisor;
            row.Cells["Value"].Value = (cyfvIndex.CyIndexValue / divisor).ToString("0.00");
            row.Cells["High"].Value = (cyfvIndex.CyHighIndexValue / divisor).ToString("0.00");
            row.Cells["Low"].Value = (cyfvIndex.CyLowIndexValue / divisor).ToString("0.00");
            row.Cells["Open"].Value = (cyfvIndex.CyOpeningIndex / divisor).ToString("0.00");
            row.Cells["Close"].Value = (cyfvIndex.CyClosingIndex / divisor).ToString("0.00");
            row.Cells["Change"].Value = ((cyfvIndex.CyIndexValue - cyfvIndex.CyClosingIndex) / divisor).ToString("0.00");
            row.Cells["% Change"].Value = (cyfvIndex.CyPercentageChange / divisor).ToString("0.00");
            row.DefaultCellStyle.ForeColor = cyfvIndex.CyNetChangeIndicator == '-' ? Color.Red : Color.Blue;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            indexWatchDataGridView = new DataGridView { Name = "indexWatchDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddIndexColumns(indexWatchDataGridView);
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
