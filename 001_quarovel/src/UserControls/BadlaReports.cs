/*
 * Shows each badla record the backend sends as a new row at the top of a grid, so the newest is
 * first. GetInstance builds a single control, whose constructor subscribes to the backend's badla
 * event. Each record is moved to the UI thread and stored in the caller's dictionary by its
 * exchange id. Its leg tokens are then resolved to contracts, its badla values are scaled by the
 * first leg's divisor, and its exchange time in seconds since 1970 is shown as local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class BadlaReports : UserControl
    {
        /// <summary>
        /// Shared by every GetInstance call; once it is set, later calls get this control and their
        /// arguments are ignored.
        /// </summary>
        private static BadlaReports _instance;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        /// <summary>
        /// Owned by the caller and filled here; an exchange id already in it, even from before this
        /// control existed, makes the handler return without showing a row.
        /// </summary>
        private readonly Dictionary<long, CydsBadla> _cygvBadla;
        private DataGridView strategyWiseReportDataGridView;

        private BadlaReports(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvBadla = cyfvBadla;
            InitializeComponent();
            // The control is only hidden when closed, so this subscription stays for the life of
            // the program.
            _cygvBackendConnection.BadlaNotification += _cygvBackendConnection_BadlaNotification;
        }

        public static BadlaReports GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new BadlaReports(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvBadla, cyfvLogger, cyfvBroadcastReceiver));
        }

        /// <summary>
        /// Raised off the UI thread, live or by a badla download; a record already held (same
        /// exchange id) is not shown twice.
        /// </summary>
        private void _cygvBackendConnection_BadlaNotification(CydsBadla cfvBadla)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once; there
                // InvokeRequired is false and the record is handled.
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_BadlaNotification(cfvBadla)));
                return;
            }
            // Checked before Add, which would throw on a duplicate key; a repeat from a second
            // download is dropped here.
            if (_cygvBadla.ContainsKey(cfvBadla.CyExchangeId)) return;
            _cygvBadla.Add(cfvBadla.CyExchangeId, cfvBadla);

            // CyLogicset reads "tok1,tok2,": the legs' tokens, each followed by a comma.
            var legs = new string(cfvBadla.CyLogicset).Trim(' ', '\0').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => _cygvContracts[(EXCHANGE)cfvBadla.CyExchange][Convert.ToInt32(t)]).ToList();
            // Badla is a scaled integer like a price, by the first leg's divisor.
            double divisor = legs[0].Divisor;
            // The date built is treated as UTC by ToLocalTime, so 3600 seconds on a machine at
            // UTC+5:30 shows as 6:30:00.
            var time = new DateTime(1970, 1, 1).AddSeconds(cfvBadla.CyExchangeTime).ToLocalTime();

            // A new row at index 0 pushes older rows down, so the next line reaches the row just
            // inserted.
            strategyWiseReportDataGridView.Rows.Insert(0, new DataGridViewRow());
            var row = strategyWiseReportDataGridView.Rows[0];
            row.Cells["logicset_SRDGV"].Value = cfvBadla.CyLsidx;
            row.Cells["strategy_SRDGV"].Value = ((Strategy)cfvBadla.CyStrategy).ToString();
            row.Cells["exchange_SRDGV"].Value = ((EXCHANGE)cfvBadla.CyExchange).ToString();
            row.Cells["legs_SRDGV"].Value = string.Join(", ", legs.Select(c => c.UniqueSymbolPerExchange));
            // Only 'b' or 'B' reads as Buy; any other character, a NUL included, shows Sell.
            row.Cells["side_SRDGV"].Value = char.ToUpper(cfvBadla.CyOrderType) == 'B' ? "Buy" : "Sell";
            // Executed badla 1250 with a divisor of 100 shows as 12.50; N2 also adds the culture's
            // group separators.
            row.Cells["executedBadla_SRDGV"].Value = (cfvBadla.CyExecutedBadla / divisor).ToString("N2");
            row.Cells["userdefBadla_SRDGV"].Value = (cfvBadla.CyUserdefBadla / divisor).ToString("N2");
            row.Cells["qty_SRDGV"].Value = cfvBadla.CyTotalTradeQty;
            row.Cells["time_SRDGV"].Value = time.ToString("H:mm:ss");
        }

        /// <summary>
        /// The column names set here are the keys the notification handler writes its cells by.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            strategyWiseReportDataGridView = new DataGridView { Name = "strategyWiseReportDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            foreach (var column in new[] {
                new[] { "logicset_SRDGV", "Logicset" }, new[] { "strategy_SRDGV", "Strategy" }, new[] { "exchange_SRDGV", "Exchange" },
                new[] { "legs_SRDGV", "Legs" }, new[] { "side_SRDGV", "Side" }, new[] { "executedBadla_SRDGV", "Executed Badla" },
                new[] { "userdefBadla_SRDGV", "User Badla" }, new[] { "qty_SRDGV", "Quantity" }, new[] { "time_SRDGV", "Time" } })
                strategyWiseReportDataGridView.Columns.Add(column[0], column[1]);
            strategyWiseReportDataGridView.Columns["legs_SRDGV"].Width = 250;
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
