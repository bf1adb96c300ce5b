/*
 * Lists trades, newest on top: on first load it shows every trade already held in the shared trade
 * sets, oldest first, and then each trade the backend's TradeUpdate event brings. Both paths go
 * through DisplayTrade, which skips any trade whose exchange order id and trade id were already
 * shown. One instance is shared through GetInstance and survives its tab being closed.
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
    public class TradeDisplay : UserControl
    {
        private static TradeDisplay _instance;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        /// <summary>
        /// Held by reference, not copied, so the trades read at Load are those the caller holds at
        /// that moment.
        /// </summary>
        private readonly Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> _cygvTradeSets;
        // Each trade is shown once, by its exchange order id and trade id, as Main counts it.
        private readonly HashSet<KeyValuePair<long, uint>> _cygvShownTrades = new HashSet<KeyValuePair<long, uint>>();
        private DataGridView tradeDisplayDataGridView;

        private TradeDisplay(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Logger cyfvLogger)
        {
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            _cygvTradeSets = cyfvTradeSets;
            InitializeComponent();
        }

        /// <summary>
        /// Only the first call's arguments are used; later calls return the same instance.
        /// </summary>
        public static TradeDisplay GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Logger cyfvLogger)
        {
            return _instance ?? (_instance = new TradeDisplay(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvLogger));
        }

        private void TradeDisplay_Load(object sender, EventArgs e)
        {
            // The handler is attached before the kept trades are read, so a trade arriving in
            // between is shown once either way.
            _cygvBackendConnection.TradeUpdate += _cygvBackendConnection_TradeUpdate;
            // Trades are sorted by time, then trade id, and each row goes on top, so the latest
            // ends first: times 100, 100, 90 with ids 5, 3, 1 are shown as 90/1, 100/3, 100/5,
            // leaving 100/5 at the top.
            foreach (CydsTrade cytrade in _cygvTradeSets.Values.SelectMany(cyset => cyset.Values).SelectMany(cytrades => cytrades.Values)
                         .OrderBy(cytrade => cytrade.CyTradeTime).ThenBy(cytrade => cytrade.CyTradeId))
                DisplayTrade(cytrade);
        }

        private void _cygvBackendConnection_TradeUpdate(MessageCode cfvType, CydsTrade cfvTrade)
        {
            // Re-posted to the UI thread when raised on another one.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_TradeUpdate(cfvType, cfvTrade)));
            else
                DisplayTrade(cfvTrade);
        }

        private void DisplayTrade(CydsTrade cfvTrade)
        {
            // Add returns false for a pair already present, so a repeat adds no row.
            if (!_cygvShownTrades.Add(new KeyValuePair<long, uint>(cfvTrade.CyExchangeId, cfvTrade.CyTradeId))) return;

            // A token with no contract under this hash shows as its number.
            int cyhash = UtilityMain.ReturnHashcodeGivenExngToken((int)cfvTrade.CyExchange, (int)cfvTrade.CyToken);
            string cysymbol = cfvTrade.CyToken.ToString();
            if (_cygvContracts[(EXCHANGE)cfvTrade.CyExchange].ContainsKey(cyhash))
                cysymbol = _cygvContracts[(EXCHANGE)cfvTrade.CyExchange][cyhash].UniqueSymbolPerExchange;
            // Trade prices are scaled integers in the scale of order prices, as BackendConnection
            // reads 1021.
            int cydivisor = MarketWatch.OrderPriceScale((EXCHANGE)cfvTrade.CyExchange);
            // CyTradeTime counts seconds since the Unix epoch; ToLocalTime reads the unspecified
            // kind as UTC.
            DateTime cytime = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(cfvTrade.CyTradeTime).ToLocalTime();

            // Each trade goes on top as it arrives.
            tradeDisplayDataGridView.Rows.Insert(0, 1);
            DataGridViewRow cyrow = tradeDisplayDataGridView.Rows[0];
            cyrow.Cells["symbol"].Value = cysymbol;
            cyrow.Cells["side"].Value = cfvTrade.CyOrderType.ToString().ToUpper();
            // Two to four decimals: 123450 over a divisor of 100 shows 1234.50, and 1234567 over
            // 1000 shows 1234.567.
            cyrow.Cells["price"].Value = ((double)cfvTrade.CyTradePrice / cydivisor).ToString("0.00##");
            cyrow.Cells["quantity"].Value = cfvTrade.CyTradeQty;
            // Hours are 24-hour without a leading zero, as in 9:05:07.
            cyrow.Cells["time"].Value = cytime.ToString("H:mm:ss");
            cyrow.Cells["exchangeOrderId"].Value = cfvTrade.CyExchangeId;
            cyrow.Cells["tradeId"].Value = cfvTrade.CyTradeId;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            tradeDisplayDataGridView = new DataGridView { Name = "tradeDisplayDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            tradeDisplayDataGridView.Columns.Add("symbol", "Symbol");
            tradeDisplayDataGridView.Columns.Add("side", "Side");
            tradeDisplayDataGridView.Columns.Add("price", "Price");
            tradeDisplayDataGridView.Columns.Add("quantity", "Quantity");
            tradeDisplayDataGridView.Columns.Add("time", "Time");
            tradeDisplayDataGridView.Columns.Add("exchangeOrderId", "Exchange Order Id");
            tradeDisplayDataGridView.Columns.Add("tradeId", "Trade Id");
            Controls.Add(tradeDisplayDataGridView);
            Name = "TradeDisplay";
            Load += TradeDisplay_Load;
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
