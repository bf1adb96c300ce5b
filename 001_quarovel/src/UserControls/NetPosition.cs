using System;
using System.Collections.Generic;
using System.Linq;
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
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        /// <summary>
        /// One grid row per instrument, keyed by exchange and token; the contracts of these keys
        /// are registered with the receiver, so their live price reaches Main's records.
        /// </summary>
        private readonly Dictionary<string, DataGridViewRow> _cygvRows = new Dictionary<string, DataGridViewRow>();
        private readonly HashSet<string> _cygvRegistered = new HashSet<string>();
        private DataGridView instrumentWiseReportDataGridView;
        private Timer refreshTimer;

        private NetPosition(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            InitializeComponent();
            // Main's trade and broadcast handlers fill the records on the backend and feed threads,
            // so the grid and Main's totals are rebuilt from them on the UI thread by the timer,
            // also while the tab is hidden.
            refreshTimer.Tick += (s, e) => DisplayNetPosition();
            refreshTimer.Start();
        }

        public static NetPosition GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>> cyfvTradeSets, Dictionary<long, CydsBadla> cyfvBadla, Logger cyfvLogger, BroadcastReceiver cyfvBroadcastReceiver)
        {
            return _instance ?? (_instance = new NetPosition(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvTradeSets, cyfvBadla, cyfvLogger, cyfvBroadcastReceiver));
        }

        /// <summary>
        /// Values are price × quantity × multiplier in the contract's scaled price units, so an
        /// average price is value / (quantity × multiplier) / divisor. The matched quantity is
        /// realized at the average sell less the average buy price; the open quantity is valued
        /// against the live price once one has arrived. Cost is the exchange's cost per crore of
        /// turnover from the settings.
        /// </summary>
        private void DisplayNetPosition()
        {
            if (_cygvParent.CygvInstrumentRecords == null) return;

            double cyRealized = 0, cyUnrealized = 0;
            uint cyBuyQty = 0, cySellQty = 0;
            decimal cyCost = 0;
            SerializableDictionary<string, decimal> cyCostTable = _cygvParent.AppSettings.StrategySettings.Cost;
            var cySeen = new HashSet<string>();

            // ToArray copies without enumerating, so records written meanwhile by the other
            // threads cannot break the loop.
            foreach (var cyExchangeRecords in _cygvParent.CygvInstrumentRecords.ToArray())
            {
                foreach (CydsInstrumentRecord cyRecord in cyExchangeRecords.Value.Values.ToArray())
                {
                    string cyKey = cyRecord.CyExchange + "_" + cyRecord.CyToken;
                    StContract cyContract = _cygvContracts[cyRecord.CyExchange][UtilityMain.ReturnHashcodeGivenExngToken((int)cyRecord.CyExchange, (int)cyRecord.CyToken)];
                    if (!_cygvRegistered.Contains(cyKey))
                    {
                        _cygvBroadcastReceiver.RegisterSymbol(new[] { cyContract });
                        _cygvRegistered.Add(cyKey);
                    }

                    double cyDivisor = cyContract.Divisor;
                    int cyMultiplier = cyContract.Multiplier;
                    double cyAvgBuy = cyRecord.CyTotalBuyQty == 0 ? 0 : cyRecord.CyTotalBuyValue / ((double)cyRecord.CyTotalBuyQty * cyMultiplier) / cyDivisor;
                    double cyAvgSell = cyRecord.CyTotalSellQty == 0 ? 0 : cyRecord.CyTotalSellValue / ((double)cyRecord.CyTotalSellQty * cyMultiplier) / cyDivisor;
                    long cyNetQty = (long)cyRecord.CyTotalBuyQty - cyRecord.CyTotalSellQty;
                    double cyRealizedPl = Math.Min(cyRecord.CyTotalBuyQty, cyRecord.CyTotalSellQty) * (cyAvgSell - cyAvgBuy) * cyMultiplier;
                    double cyUnrealizedPl = cyRecord.CyLtp == 0 || cyNetQty == 0 ? 0 : cyNetQty * (cyRecord.CyLtp / cyDivisor - (cyNetQty > 0 ? cyAvgBuy : cyAvgSell)) * cyMultiplier;

                    cyRealized += cyRealizedPl;
                    cyUnrealized += cyUnrealizedPl;
                    cyBuyQty += cyRecord.CyTotalBuyQty;
                    cySellQty += cyRecord.CyTotalSellQty;
                    if (cyCostTable != null && cyCostTable.ContainsKey(cyRecord.CyExchange.ToString()))
                        cyCost += cyCostTable[cyRecord.CyExchange.ToString()] * (decimal)((cyRecord.CyTotalBuyValue + cyRecord.CyTotalSellValue) / cyDivisor) / 10000000;

                    cySeen.Add(cyKey);
                    DataGridViewRow cyRow;
                    if (!_cygvRows.TryGetValue(cyKey, out cyRow))
                    {
                        cyRow = instrumentWiseReportDataGridView.Rows[instrumentWiseReportDataGridView.Rows.Add()];
                        _cygvRows.Add(cyKey, cyRow);
                    }
                    cyRow.Cells["symbol_NPDGV"].Value = cyContract.UniqueSymbolPerExchange;
                    cyRow.Cells["buyQty_NPDGV"].Value = cyRecord.CyTotalBuyQty;
                    cyRow.Cells["avgBuyPrice_NPDGV"].Value = cyAvgBuy.ToString(cyContract.CurDivisorFormat);
                    cyRow.Cells["sellQty_NPDGV"].Value = cyRecord.CyTotalSellQty;
                    cyRow.Cells["avgSellPrice_NPDGV"].Value = cyAvgSell.ToString(cyContract.CurDivisorFormat);
                    cyRow.Cells["netQty_NPDGV"].Value = cyNetQty;
                    cyRow.Cells["ltp_NPDGV"].Value = (cyRecord.CyLtp / cyDivisor).ToString(cyContract.CurDivisorFormat);
                    cyRow.Cells["realizedPl_NPDGV"].Value = cyRealizedPl.ToString("N2");
                    cyRow.Cells["unrealizedPl_NPDGV"].Value = cyUnrealizedPl.ToString("N2");
                }
            }

            // Main clears the records at each login, so rows of instruments no longer held go.
            foreach (string cyKey in _cygvRows.Keys.Where(k => !cySeen.Contains(k)).ToList())
            {
                instrumentWiseReportDataGridView.Rows.Remove(_cygvRows[cyKey]);
                _cygvRows.Remove(cyKey);
            }

            _cygvParent.RealizedProfit = cyRealized;
            _cygvParent.UnRealizedProfit = cyUnrealized;
            _cygvParent.TotalBuyQty = cyBuyQty;
            _cygvParent.TotalSellQty = cySellQty;
            _cygvParent.TotalCost = cyCost;
            _cygvParent.Mtm = cyRealized + cyUnrealized - (double)cyCost;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            instrumentWiseReportDataGridView = new DataGridView { Name = "instrumentWiseReportDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            instrumentWiseReportDataGridView.Columns.Add("symbol_NPDGV", "Symbol");
            instrumentWiseReportDataGridView.Columns.Add("buyQty_NPDGV", "Buy Qty");
            instrumentWiseReportDataGridView.Columns.Add("avgBuyPrice_NPDGV", "Avg Buy Price");
            instrumentWiseReportDataGridView.Columns.Add("sellQty_NPDGV", "Sell Qty");
            instrumentWiseReportDataGridView.Columns.Add("avgSellPrice_NPDGV", "Avg Sell Price");
            instrumentWiseReportDataGridView.Columns.Add("netQty_NPDGV", "Net Qty");
            instrumentWiseReportDataGridView.Columns.Add("ltp_NPDGV", "LTP");
            instrumentWiseReportDataGridView.Columns.Add("realizedPl_NPDGV", "Realized P/L");
            instrumentWiseReportDataGridView.Columns.Add("unrealizedPl_NPDGV", "Unrealized P/L");
            refreshTimer = new Timer { Interval = 1000 };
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
