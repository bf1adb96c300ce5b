/*
 * Shows order-error notifications in a read-only grid, newest row on top, and lets the user filter
 * them by exchange, strategy, series and instrument. GetInstance creates a single cached control.
 * Its constructor fills the grid from the parent form's error sets and subscribes to the backend's
 * OrderError event, whose handler moves to the UI thread and appends each new error unless a
 * filter is active. On load, choosing the exchange lists its strategies; picking a strategy lists
 * series and selects the first, which in turn lists instruments. DISPLAY rebuilds the grid from
 * matching errors and turns the filter on, while DISPLAY ALL clears the grid and reloads every
 * error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public partial class OrderErrorsDisplay : UserControl
    {
        private readonly BackendConnection _cgvBackendConnetion;
        private readonly Logger _cygvLogger;
        /// <summary>
        /// Contracts per exchange, keyed by the index ReturnHashcodeGivenExngToken derives from
        /// exchange and token. Every grid row reads its symbol and expiry from here, and the series
        /// handler reads series and symbol.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<Int32, StContract>> _cygvContracts;
        private readonly Main _cygvParent;
        /// <summary>
        /// Set to true when DISPLAY builds a filtered view and to false by DISPLAY ALL. While it is
        /// true, live errors from the backend are not appended, so the filtered grid only holds
        /// matching rows.
        /// </summary>
        private bool _isFilterOn;

        // We keep the reference to the instance returned so that we can use the same instance 
        // and not allow the multiple instantiation
        private OrderErrorsDisplay(Main cyfvParent,
        Dictionary<EXCHANGE, Dictionary<Int32, StContract>> cygvContracts,
        BackendConnection cgvBackendConnetion,
        Dictionary<Int64, CydsStrategyLogicset> cfvLogicSets,
        Dictionary<Int64, Dictionary<Int64, StOrderResponse>> cfvOrderErrorSets,
        Logger cyfvlogger)
        {
            // The grid and its named columns must exist before the initial load below writes cells
            // by column name.
            InitializeComponent();
            _cygvContracts = cygvContracts;
            _cygvParent = cyfvParent;
            
            _cgvBackendConnetion = cgvBackendConnetion;
            // Subscribed once for the life of the single instance; each later error reaches the
            // grid through this handler.
            _cgvBackendConnetion.OrderError += _cgvBackendConnetion_OrderError;

            _cygvLogger = cyfvlogger;

            // Loads the errors the parent form already holds, so the grid is filled before the
            // control is first shown.
            DisplayOrderErrorsOnDataGrid();
        }

        void _cgvBackendConnetion_OrderError(MessageCode cfvtype, StOrderResponse cfvorder)
        {
            // The backend may raise OrderError off the UI thread. BeginInvoke queues the same call
            // onto the control's thread without blocking the raiser, and that second pass takes
            // the else branch.
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => _cgvBackendConnetion_OrderError(cfvtype, cfvorder)));
            }
            else
            {
                if (_isFilterOn == false)
                    DisplayOrderErrorsOnDataGrid(cfvorder);
            }
        }

        public static OrderErrorsDisplay GetInstance(Main cyfvParent,
            Dictionary<EXCHANGE, Dictionary<Int32, StContract>> cygvContracts,
            BackendConnection cgvBackendConnetion,
            Dictionary<Int64, CydsStrategyLogicset> cfvLogicSets,
            Dictionary<Int64, Dictionary<Int64, StOrderResponse>> cfvOrderErrorSets,
            Logger cyfvlogger)
        {
            // Creates the control on the first call only. Later calls return the cached instance
            // and ignore all their arguments.
            return _instance ?? (_instance = new OrderErrorsDisplay(cyfvParent,
            cygvContracts, cgvBackendConnetion, cfvLogicSets, cfvOrderErrorSets, cyfvlogger));
        }

        /// <summary>
        /// Appends every error in the parent's nested sets and skips sets whose inner dictionary is
        /// null. Each row is inserted at index 0, so the last error read ends up at the top.
        /// </summary>
        private void DisplayOrderErrorsOnDataGrid()
        {
            Dictionary<long, Dictionary<long, StOrderResponse>> cygvOrderErrorSets;
            cygvOrderErrorSets = _cygvParent.CygvOrderErrorSets;

            foreach (KeyValuePair<Int64, Dictionary<Int64, StOrderResponse>> cyOrderErrorSet in cygvOrderErrorSets)
            {
                // The inner dictionary is keyed by exchange order id, so its orders are read by
                // position from a list of its values.
                List<StOrderResponse> cyorder = cyOrderErrorSet.Value == null ? null : new List<StOrderResponse>(cyOrderErrorSet.Value.Values);

                if (cyorder == null)
                    continue;

                for (int cyindexOrder = 0; cyindexOrder < cyorder.Count; cyindexOrder++)
                {
                    int cyindex = UtilityMain.ReturnHashcodeGivenExngToken(cyorder[cyindexOrder]._Exchange,
                        (int)cyorder[cyindexOrder]._Token);

                    #region Trade Notification in Order Error

                    var cyrow = new DataGridViewRow();
                    cyrow.Height = 20;

                    orderErrorsDisplayDataGridView.Rows.Insert(0, cyrow);

                    // With AllowUserToAddRows off, RowCount holds only real rows, so the first
                    // insert gets 0 and each later one gets one more. After three inserts the top
                    // row shows 2 and the bottom row shows 0.
                    int cyslNo = orderErrorsDisplayDataGridView.RowCount - 1;

                    orderErrorsDisplayDataGridView.Rows[0].Cells["slNumber_OEDDGV"].Value = cyslNo;
                    orderErrorsDisplayDataGridView.Rows[0].Cells["exgId_OEDDGV"].Value = cyorder[cyindexOrder]._ExchangeId;
                    orderErrorsDisplayDataGridView.Rows[0].Cells["exg_OEDDGV"].Value = ((EXCHANGE)cyorder[cyindexOrder]._Exchange).ToString();
                    orderErrorsDisplayDataGridView.Rows[0].Cells["strategy_OEDDGV"].Value =
                        ((Strategy)((int)cyorder[cyindexOrder]._Strategy)).ToString();

                    // Symbol and expiry are joined by one space; a missing exchange or index in
                    // the contract table throws here.
                    orderErrorsDisplayDataGridView.Rows[0].Cells["symbol_OEDDGV"].Value = (_cygvContracts[(EXCHANGE)cyorder[cyindexOrder]._Exchange][cyindex].Symbol) + " " +
                        (_cygvContracts[(EXCHANGE)cyorder[cyindexOrder]._Exchange][cyindex].ExpiryDt);

                    orderErrorsDisplayDataGridView.Rows[0].Cells["orderType_OEDDGV"].Value = (cyorder[cyindexOrder]._OrderType).ToString().ToUpper();
                    orderErrorsDisplayDataGridView.Rows[0].Cells["orderStatus_OEDDGV"].Value = ((OrderStatus)cyorder[cyindexOrder]._Status).ToString();
                    orderErrorsDisplayDataGridView.Rows[0].Cells["orderQty_OEDDGV"].Value = cyorder[cyindexOrder]._OrderQty;

                    // The price is held in hundredths: 12345 shows as 123.45, and N2 also groups
                    // thousands, so 1234567 shows as 12,345.67 in a comma-grouping culture.
                    orderErrorsDisplayDataGridView.Rows[0].Cells["orderPrice_OEDDGV"].Value = (cyorder[cyindexOrder]._OrderPrice / 100.0).ToString("N2");
                    orderErrorsDisplayDataGridView.Rows[0].Cells["remQty_OEDDGV"].Value = cyorder[cyindexOrder]._RemQty;

                    DateTime cytime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    // The order time is seconds since the Unix epoch. The epoch value has
                    // Unspecified kind, which ToLocalTime treats as UTC, so 3600 becomes 01:00:00
                    // UTC shifted to local time. The H:mm:ss format then drops the date.
                    cytime = (cytime.AddSeconds(cyorder[cyindexOrder]._OrderTime)).ToLocalTime();

                    orderErrorsDisplayDataGridView.Rows[0].Cells["orderTime_OEDDGV"].Value = cytime.ToString("H:mm:ss");

                    #endregion
                }
            }
        }

        /// <summary>
        /// Adds one order error as the new top row, with the same cell layout as the bulk loader.
        /// It is used both for live events and for each match found by the DISPLAY filter.
        /// </summary>
        private void DisplayOrderErrorsOnDataGrid(StOrderResponse cfvorder)
        {
            int cyindex = UtilityMain.ReturnHashcodeGivenExngToken(cfvorder._Exchange, (int)cfvorder._Token);

                #region Trade Notification in Order Error

                var cyrow = new DataGridViewRow();
                cyrow.Height = 20;

                orderErrorsDisplayDataGridView.Rows.Insert(0, cyrow);

                // The serial number counts the rows already shown, so after a filtered rebuild
                // clears the grid, numbering starts again from 0.
                int cyslNo = orderErrorsDisplayDataGridView.RowCount - 1;

                orderErrorsDisplayDataGridView.Rows[0].Cells["slNumber_OEDDGV"].Value = cyslNo;
                orderErrorsDisplayDataGridView.Rows[0].Cells["exgId_OEDDGV"].Value = cfvorder._ExchangeId;
                orderErrorsDisplayDataGridView.Rows[0].Cells["exg_OEDDGV"].Value = ((EXCHANGE)cfvorder._Exchange).ToString();
                orderErrorsDisplayDataGridView.Rows[0].Cells["strategy_OEDDGV"].Value =
                    ((Strategy)((int)cfvorder._Strategy)).ToString();

                // The symbol comes from the order's own exchange table; a missing exchange or
                // index throws KeyNotFoundException.
                orderErrorsDisplayDataGridView.Rows[0].Cells["symbol_OEDDGV"].Value = (_cygvContracts[(EXCHANGE)cfvorder._Exchange][cyindex].Symbol) + " " +
                    (_cygvContracts[(EXCHANGE)cfvorder._Exchange][cyindex].ExpiryDt);

                orderErrorsDisplayDataGridView.Rows[0].Cells["orderType_OEDDGV"].Value = (cfvorder._OrderType).ToString().ToUpper();
                orderErrorsDisplayDataGridView.Rows[0].Cells["orderStatus_OEDDGV"].Value = ((OrderStatus)cfvorder._Status).ToString();
                orderErrorsDisplayDataGridView.Rows[0].Cells["orderQty_OEDDGV"].Value = cfvorder._OrderQty;

                orderErrorsDisplayDataGridView.Rows[0].Cells["orderPrice_OEDDGV"].Value = (cfvorder._OrderPrice / 100.0).ToString("N2");
                orderErrorsDisplayDataGridView.Rows[0].Cells["remQty_OEDDGV"].Value = cfvorder._RemQty;

                DateTime cytime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                cytime = cytime.AddSeconds(cfvorder._OrderTime).ToLocalTime();
                orderErrorsDisplayDataGridView.Rows[0].Cells["orderTime_OEDDGV"].Value = cytime.ToString("H:mm:ss");

                #endregion
        }

        /// <summary>
        /// Handlers are attached here rather than in the constructor, so combo changes made before
        /// load do not fire them.
        /// </summary>
        private void OrderErrorsDisplay_Load(object sender, EventArgs e)
        {
            #region Event Hooking

            exchangeOEDCB.SelectedIndexChanged += exchangeOEDCB_SelectedIndexChanged;
            strategyOEDCB.SelectedIndexChanged += strategyOEDCB_SelectedIndexChanged;
            seriesOEDCB.SelectedIndexChanged += seriesOEDCB_SelectedIndexChanged;

            OEDButton.Click += OEDButton_Click;
            OEDAllButton.Click += OEDAllButton_Click;

            #endregion

            exchangeOEDCB.Items.Add(EXCHANGE.NSEFO.ToString());
            // Setting the index fires the exchange handler attached just above, which lists the
            // strategies of the NSEFO logic sets.
            exchangeOEDCB.SelectedIndex = 0;
        }

        private void OEDAllButton_Click(object sender, EventArgs e)
        {
            // The loader only inserts rows, so the grid is cleared first to keep rows from
            // doubling.
            orderErrorsDisplayDataGridView.Rows.Clear();
            // Turns live appends from the backend handler back on.
            _isFilterOn = false;

            DisplayOrderErrorsOnDataGrid();
        }

        private void OEDButton_Click(object sender, EventArgs e)
        {
            // Filtering is refused until at least one order error has arrived.
            if (_cygvParent.CygvOrderErrorSets.Count == 0)
                _cygvLogger.Write("Not received any Order Error Notification from Server!!", Logger.LogFlag.Error);
            else if (exchangeOEDCB.Text.Trim() == "")
                _cygvLogger.Write("No EXCHANGE is Selected. Could not display Trades !!!", Logger.LogFlag.Error);
            else
            {
                string cyexchangeName = exchangeOEDCB.Text.Trim();
                string cystrategyName = strategyOEDCB.Text.Trim();
                string cyinstrumentName = instrumentOEDCB.Text.Trim();

                _isFilterOn = true;

                // The grid is rebuilt from scratch, so serial numbers cover only the filtered set.
                orderErrorsDisplayDataGridView.Rows.Clear();

                Dictionary<long, Dictionary<long, StOrderResponse>> cygvOrderSets;
                cygvOrderSets = _cygvParent.CygvOrderErrorSets;

                foreach (KeyValuePair<Int64, Dictionary<Int64, StOrderResponse>> cyOrder in cygvOrderSets)
                {
                    List<StOrderResponse> cyorder = cyOrder.Value == null ? null : new List<StOrderResponse>(cyOrder.Value.Values);

                    if (cyorder == null)
                        continue;
                    // Same positional read of the values as the bulk loader.
                    for (int cyindexOrder = 0; cyindexOrder < cyorder.Count; cyindexOrder++)
                    {
                        // The exchange must match. An empty strategy accepts every strategy, and a
                        // named one must match exactly. Within that, an empty instrument accepts
                        // every symbol, and a named one must equal the contract symbol. For
                        // example, NSEFO with a blank strategy shows every NSEFO error, whatever
                        // the instrument.
                        if (((EXCHANGE)cyorder[cyindexOrder]._Exchange).ToString() == cyexchangeName)
                        {
                            if (cystrategyName != "" && ((Strategy)((int)cyorder[cyindexOrder]._Strategy)).ToString() == cystrategyName)
                            {
                                int cyindex = UtilityMain.ReturnHashcodeGivenExngToken(cyorder[cyindexOrder]._Exchange,
                                        (int)cyorder[cyindexOrder]._Token);

                                if (cyinstrumentName != "" && _cygvContracts[(EXCHANGE)cyorder[cyindexOrder]._Exchange][cyindex].Symbol == cyinstrumentName)
                                    DisplayOrderErrorsOnDataGrid(cyorder[cyindexOrder]);
                                else if (cyinstrumentName == "")
                                    DisplayOrderErrorsOnDataGrid(cyorder[cyindexOrder]);
                            }
                            else if (cystrategyName == "")
                                DisplayOrderErrorsOnDataGrid(cyorder[cyindexOrder]);
                        }
                    }

                }
            }
        }

        private void seriesOEDCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Populate Instruments given Series

            if (_cygvParent.CygvLogicsets != null)
            {
                string cystrategyName = strategyOEDCB.Text.Trim();
                // Enum.Parse throws ArgumentException when the strategy text is empty or not a
                // Strategy name, so a strategy must be selected before a series.
                var cystrategy = (Strategy)Enum.Parse(typeof(Strategy), cystrategyName);

                foreach (KeyValuePair<Int64, CydsStrategyLogicset> cylogicset in _cygvParent.CygvLogicsets)
                {
                    if (cylogicset.Value.CyStrategy == (uint)cystrategy)
                    {
                        // Only the first token of each logic set decides its contract, and so its
                        // series and symbol.
                        int cyindex = UtilityMain.ReturnHashcodeGivenExngToken((Int32)cylogicset.Value.CyExchange,
                      (Int32)cylogicset.Value.CyTokens[0]);

                        StContract cycontract = _cygvContracts[(EXCHANGE)cylogicset.Value.CyExchange][cyindex];

                        if (seriesOEDCB.Text.Trim() == cycontract.Series)
                        {
                            // Several logic sets can share a symbol; the Contains check lists each
                            // symbol once.
                            if (instrumentOEDCB.Items.Contains(cycontract.Symbol))
                                continue;
                            instrumentOEDCB.Items.Add(cycontract.Symbol);
                        }
                    }
                }
            }

            #endregion
        }

        private void strategyOEDCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cygvParent.CygvOrderErrorSets != null)
            {
                // Series lists are fixed by exchange and strategy name rather than read from the
                // contracts, and the names are compared exactly as written.
                if (exchangeOEDCB.Text.Trim() == "NSEFO" && strategyOEDCB.Text.Trim() == "SPREAD_2LIOC")
                {
                    seriesOEDCB.Items.Add("FUTIDX");
                    seriesOEDCB.Items.Add("FUTSTK");

                    // Selecting the first series fires the series handler, which fills the
                    // instrument list.
                    seriesOEDCB.SelectedIndex = 0;
                }
                else if (exchangeOEDCB.Text.Trim() == "NSEFO" &&
                         (strategyOEDCB.Text.Trim() == "Traingle" || strategyOEDCB.Text.Trim() == "BUTTERFLY_3LIOC"))
                {
                    seriesOEDCB.Items.Add("OPTIDX");
                    seriesOEDCB.Items.Add("OPTSTK");

                    seriesOEDCB.SelectedIndex = 0;
                }
            }
        }

        private void exchangeOEDCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Populate Strategies given Exchange

            if (_cygvParent.CygvLogicsets != null)
            {
                string cyexchangeName = exchangeOEDCB.Text.Trim();
                // Parses the exchange name back to EXCHANGE so it can be compared with each logic
                // set's numeric exchange.
                var cyexchange = (EXCHANGE)Enum.Parse(typeof(EXCHANGE), cyexchangeName);

                foreach (KeyValuePair<Int64, CydsStrategyLogicset> cylogicset in _cygvParent.CygvLogicsets)
                {
                    if (cylogicset.Value.CyExchange == (uint)cyexchange)
                    {
                        // GetName returns null for a number that is not a defined Strategy, and
                        // such logic sets are skipped.
                        string cystrategyName = Enum.GetName(typeof(Strategy), cylogicset.Value.CyStrategy);

                        if (cystrategyName == null) continue;

                        // Many logic sets can share a strategy, so each name is listed once.
                        if (strategyOEDCB.Items.Contains(cystrategyName))
                            continue;
                        strategyOEDCB.Items.Add(cystrategyName);
                    }
                }
            }

            #endregion
        }
    }
}
