/*
 * Lists chosen contracts with their live quotes and places orders for the selected one. A contract
 * is added either from the picker and the Add button, or by typing in the search box and choosing
 * from a floating list. AddContract gives each contract a row tagged with the contract, keys the
 * row by a hash of exchange and token, and registers the contract with the quote receiver. Quotes
 * arrive on the receiver's thread, move to the UI thread and find their row by the same hash. Buy
 * and Sell check the quantity and login, then scale the price and send one of three order kinds.
 * Column widths are saved to the parent's settings whenever one changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    /// <summary>
    /// Picked contracts with their live quotes, one row each, and order entry on the selected row.
    /// </summary>
    public class MarketWatch : UserControl
    {
        /// <summary>
        /// Shared by every GetInstance call; later calls get this control and their arguments are
        /// ignored.
        /// </summary>
        private static MarketWatch _instance;
        /// <summary>
        /// The parent supplies the settings for the column layout, the picker's setup and the
        /// contract lookup used by search.
        /// </summary>
        private readonly Main _cygvParent;
        private readonly BroadcastReceiver _cygvBroadcastReceiver;
        /// <summary>
        /// The last quote per contract hash, read when a row is added so it is not blank until the
        /// next quote; nothing here writes it.
        /// </summary>
        private readonly Dictionary<int, StBcastData> _cygvLatestBcastdata;
        /// <summary>
        /// Contracts per exchange, keyed by token; the keys fill the search exchange box and the
        /// search list reads them.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        /// <summary>
        /// The row of each added contract, keyed by the exchange and token hash the quotes carry.
        /// </summary>
        private readonly Dictionary<int, DataGridViewRow> _cygvContractRows = new Dictionary<int, DataGridViewRow>();
        /// <summary>
        /// A separate window, placed under the search box in screen coordinates.
        /// </summary>
        private readonly SearchListBox _cygvSearchListBox = new SearchListBox();
        private DataGridView marketWatchDataGridView;
        private ContractSearch contractSearch;
        private Button addButton;
        private ComboBox searchExchangeComboBox;
        private TextBox searchTextBox;
        private ComboBox orderTypeComboBox;
        private NumericUpDown priceNumericUpDown;
        private NumericUpDown quantityNumericUpDown;
        private NumericUpDown disclosedQtyNumericUpDown;
        private Button buyButton;
        private Button sellButton;

        /// <summary>
        /// InitializeComponent runs first, since the steps after it fill and wire the controls it
        /// creates.
        /// </summary>
        private MarketWatch(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<int, StOhlc> cyfvOneMinuteOhlc, Dictionary<int, StBcastData> cyfvLatestBcastdata, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            _cygvParent = cyfvParent;
            _cygvBroadcastReceiver = cyfvBroadcastReceiver;
            _cygvLatestBcastdata = cyfvLatestBcastdata;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();

            foreach (var exchange in _cygvContracts.Keys) searchExchangeComboBox.Items.Add(exchange);
            searchExchangeComboBox.SelectedItem = EXCHANGE.NSECASH;
            // Index 0 is Normal, which SendOrder handles as its default case.
            orderTypeComboBox.SelectedIndex = 0;
            contractSearch.Init(_cygvParent);

            // The saved layout is applied before the width handler is attached, so loading it does
            // not write the settings file back once per column.
            marketWatchDataGridView.LoadColumnLayout(_cygvParent.AppSettings);
            // Each width change saves the whole layout.
            marketWatchDataGridView.ColumnWidthChanged += (s, e) => marketWatchDataGridView.SaveColumnLayout(_cygvParent.AppSettings);

            _cygvSearchListBox.KeyUp += searchListBox_KeyUp;
            // The control is only hidden when closed, so this subscription stays for the life of
            // the program.
            _cygvBroadcastReceiver.BcastDataUpdate += _cygvBroadcastReceiver_BcastDataUpdate;
        }

        public static MarketWatch GetInstance(Main cyfvParent, BroadcastReceiver cyfvBroadcastReceiver, Dictionary<int, StOhlc> cyfvOneMinuteOhlc, Dictionary<int, StBcastData> cyfvLatestBcastdata, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, Logger cyfvLogger, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new MarketWatch(cyfvParent, cyfvBroadcastReceiver, cyfvOneMinuteOhlc, cyfvLatestBcastdata, cyfvContracts, cyfvLogger, cyfvBackendConnection));
        }

        /// <summary>
        /// Raised on the receiver's thread for registered contracts only; the row changes on the UI
        /// thread.
        /// </summary>
        private void _cygvBroadcastReceiver_BcastDataUpdate(StBcastData cyfvBcast)
        {
            // BeginInvoke queues the same call on the UI thread; there InvokeRequired is false and
            // the row is updated.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBroadcastReceiver_BcastDataUpdate(cyfvBcast)));
            else
            {
                DataGridViewRow row;
                // The same hash as AddContract uses; a quote whose hash has no row is dropped.
                if (_cygvContractRows.TryGetValue(UtilityMain.ReturnHashcodeGivenExngToken((int)cyfvBcast.Exchange, cyfvBcast.Token), out row))
                    UpdateRow(row, cyfvBcast);
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // The picker leaves its contract at the default (no exchange) until a trade symbol is
            // chosen.
            var contract = contractSearch.Contract;
            // Checked first, so an unpicked contract gets the prompt whatever its spread token.
            if (contract.Exchange == EXCHANGE.None)
                MessageBox.Show("Select a contract first.", Global.Appname);
            else if (contract.Tokenspd != 0)
                MessageBox.Show("Spreads are not shown in the market watch.", Global.Appname);
            else
                AddContract(contract);
        }

        /// <summary>
        /// A contract already listed only gets its row selected. A new one is registered for quotes
        /// and shows the last quote received for it, if any; until the feed gives one, its Close is
        /// the bhavcopy's (Utility > Browse bhavcopy), if one was loaded.
        /// </summary>
        private void AddContract(StContract cyfvContract)
        {
            // The key quotes are matched by, so it must be built the same way as in the quote
            // handler.
            var hashcode = UtilityMain.ReturnHashcodeGivenExngToken((int)cyfvContract.Exchange, cyfvContract.Token);
            DataGridViewRow row;
            if (!_cygvContractRows.TryGetValue(hashcode, out row))
            {
                // The row carries its contract before it joins the grid, whose selection handler
                // reads it.
                row = new DataGridViewRow { Tag = cyfvContract };
                // Values fill the first three cells in column order: exchange, symbol, token.
                row.CreateCells(marketWatchDataGridView, cyfvContract.ExchangeString, cyfvContract.UniqueSymbolPerExchange, cyfvContract.Token);
                marketWatchDataGridView.Rows.Add(row);
                _cygvContractRows.Add(hashcode, row);
                // Registered only once per contract, because a second add finds the hash and skips
                // this block.
                _cygvBroadcastReceiver.RegisterSymbol(new[] { cyfvContract });

                StBcastData lastQuote;
                // The stored quote fills every quote cell at once; with none, only Close is set,
                // e.g. a closing price of 250000 with divisor 100 shows 2500.00 in a two-decimal
                // format.
                if (_cygvLatestBcastdata.TryGetValue(hashcode, out lastQuote))
                    UpdateRow(row, lastQuote);
                else if (cyfvContract.ClosingPrice != 0)
                    row.Cells["close_MWDGV"].Value = ((double)cyfvContract.ClosingPrice / cyfvContract.Divisor).ToString(cyfvContract.CurDivisorFormat);
            }
            // The selection is cleared first so only the row of this contract ends up selected;
            // making a cell current also scrolls to the row, for a new or an existing contract.
            marketWatchDataGridView.ClearSelection();
            marketWatchDataGridView.CurrentCell = row.Cells["symbol_MWDGV"];
        }

        /// <summary>
        /// Prices are shown in rupees with the contract's divisor and format, e.g. 250000 paise as
        /// 2500.00. Bid and ask take the depth colours the receiver set against the previous quote;
        /// the last price cell turns green when it rises.
        /// </summary>
        private static void UpdateRow(DataGridViewRow cyfvRow, StBcastData cyfvBcast)
        {
            // The Tag was set in AddContract before the row joined the grid.
            var contract = (StContract)cyfvRow.Tag;
            // Converts a raw price to its display form with the contract's divisor and format.
            Func<double, string> price = p => (p / contract.Divisor).ToString(contract.CurDivisorFormat);
            var cells = cyfvRow.Cells;
            // Index 0 of the depth arrays is the best level.
            cells["bidQty_MWDGV"].Value = cyfvBcast.BestbuyQty[0];
            cells["bidPrice_MWDGV"].Value = price(cyfvBcast.BestbuyPrice[0]);
            cells["bidPrice_MWDGV"].Style.ForeColor = cyfvBcast.BestBuyColor[0];
            cells["askPrice_MWDGV"].Value = price(cyfvBcast.BestsellPrice[0]);
            cells["askPrice_MWDGV"].Style.ForeColor = cyfvBcast.BestSellColor[0];
            cells["askQty_MWDGV"].Value = cyfvBcast.BestsellQty[0];
            cells["totalBidQty_MWDGV"].Value = cyfvBcast.TotalBuyQty;
            cells["totalAskQty_MWDGV"].Value = cyfvBcast.TotalSellQty;
            cells["ltp_MWDGV"].Value = price(cyfvBcast.LastTradePrice);
            cells["ltq_MWDGV"].Value = cyfvBcast.LastTradeQty;
            cells["volume_MWDGV"].Value = cyfvBcast.VolumeTradedToday;
            cells["open_MWDGV"].Value = price(cyfvBcast.OpenPrice);
            cells["high_MWDGV"].Value = price(cyfvBcast.HighPrice);
            cells["low_MWDGV"].Value = price(cyfvBcast.LowPrice);
            cells["close_MWDGV"].Value = price(cyfvBcast.ClosePrice);
            // The change is the last price less the close, in percent of the close.
            cells["change_MWDGV"].Value = price(cyfvBcast.LastTradePrice - cyfvBcast.ClosePrice);
            // The raw units cancel, so no divisor is needed: a last price of 255000 against a
            // close of 250000 gives 2.00; a zero close gives an empty cell instead of a division
            // by zero.
            cells["changePercent_MWDGV"].Value = cyfvBcast.ClosePrice == 0 ? "" : ((cyfvBcast.LastTradePrice - cyfvBcast.ClosePrice) * 100.0 / cyfvBcast.ClosePrice).ToString("0.00");
            cells["oi_MWDGV"].Value = cyfvBcast.OpenInterest;
            // Greeks are written only for series starting with OPT; for other contracts these
            // cells stay empty.
            if (contract.Series.StartsWith("OPT"))
            {
                cells["iv_MWDGV"].Value = cyfvBcast.ImpliedVol.ToString("0.0000");
                cells["delta_MWDGV"].Value = cyfvBcast.Delta.ToString("0.0000");
                cells["gamma_MWDGV"].Value = cyfvBcast.Gamma.ToString("0.000000");
                cells["vega_MWDGV"].Value = cyfvBcast.Vega.ToString("0.0000");
                cells["theta_MWDGV"].Value = cyfvBcast.Theta.ToString("0.0000");
                cells["rho_MWDGV"].Value = cyfvBcast.Rho.ToString("0.0000");
            }
        }

        private void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            var exchange = (EXCHANGE)searchExchangeComboBox.SelectedItem;
            // Fewer than three non-space characters closes the list: "RE" closes it, "REL"
            // searches.
            if (searchTextBox.Text.Trim().Length < 3)
            {
                _cygvSearchListBox.CloseSearchListBox();
                return;
            }
            // Matches come only from the exchange chosen in the box beside the search text.
            _cygvSearchListBox.searchmatch_add_data_to_listBox(_cygvContracts[exchange], searchTextBox.Text, exchange);
            // The list is its own window, so its location is the search box's bottom-left corner
            // in screen coordinates.
            _cygvSearchListBox.Location = searchTextBox.PointToScreen(new Point(0, searchTextBox.Height));
            _cygvSearchListBox.Show();
            // Focus returns to the text box so typing goes on while the list is shown.
            searchTextBox.Focus();
        }

        /// <summary>
        /// Down moves into the list of matches; Enter adds the match picked in the list, or else
        /// the first.
        /// </summary>
        private void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // While the list is hidden, Down and Enter behave as usual in the text box.
            if (!_cygvSearchListBox.Visible) return;
            if (e.KeyCode == Keys.Down)
            {
                _cygvSearchListBox.Activate();
                _cygvSearchListBox.searchmatch_select_first_element();
            }
            else if (e.KeyCode == Keys.Enter)
            {
                // With nothing picked in the list, Enter takes the first match.
                if (_cygvSearchListBox.SelectedString == "") _cygvSearchListBox.searchmatch_select_first_element();
                AddSearchedContract();
                // Stops the Enter key from also reaching the text box.
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Enter pressed inside the list adds the picked match the same way.
        /// </summary>
        private void searchListBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) AddSearchedContract();
        }

        private void AddSearchedContract()
        {
            var exchange = (EXCHANGE)searchExchangeComboBox.SelectedItem;
            // The lookup key is the exchange's name, an underscore and the list's selected text.
            var key = exchange + "_" + _cygvSearchListBox.SelectedString;
            _cygvSearchListBox.CloseSearchListBox();
            // An unknown key adds nothing and leaves the search text as typed.
            if (_cygvParent.ExchangeWiseContractDictionary[exchange.ToString()].ContainsKey(key))
            {
                AddContract(_cygvParent.ExchangeWiseContractDictionary[exchange.ToString()][key]);
                searchTextBox.Clear();
            }
        }

        private void marketWatchDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // The price box takes the contract's precision; a precision of 4 allows four decimals.
            if (marketWatchDataGridView.CurrentRow != null)
                priceNumericUpDown.DecimalPlaces = ((StContract)marketWatchDataGridView.CurrentRow.Tag).Precision;
        }

        private void buyButton_Click(object sender, EventArgs e)
        {
            // The side goes out in lower case: 'b' here, 's' for Sell.
            PlaceOrder('b');
        }

        private void sellButton_Click(object sender, EventArgs e)
        {
            PlaceOrder('s');
        }

        private void PlaceOrder(char cyfvSide)
        {
            var refusal = SendOrder(cyfvSide);
            // Nothing is shown when the order was sent.
            if (refusal != null) MessageBox.Show(refusal, Global.Appname);
        }

        /// <summary>
        /// Sends the entered order for the selected row as a new order of the chosen type, or
        /// returns why it is refused. The price goes out as the backend's scaled integer, e.g.
        /// 2500.05 as 250005 for a contract priced in paise.
        /// </summary>
        private string SendOrder(char cyfvSide)
        {
            // Each later step reads the contract from the selected row's Tag.
            if (marketWatchDataGridView.CurrentRow == null) return "Select a contract in the market watch.";
            var contract = (StContract)marketWatchDataGridView.CurrentRow.Tag;
            // The quantity box has no decimals and starts at zero, so the cast keeps the whole
            // number entered.
            var quantity = (uint)quantityNumericUpDown.Value;
            // Cash contracts carry no lot size; they trade in single shares.
            var lotSize = Math.Max(contract.LotSize, 1);
            if (quantity == 0) return "Enter a quantity.";
            // With a lot of 50, a quantity of 75 is refused and 100 is sent.
            if (quantity % lotSize != 0) return "The quantity must be a multiple of the lot size " + lotSize + ".";
            // Login is checked after the inputs, so input mistakes are reported even when logged
            // out.
            if (!_cygvBackendConnection.ExgLoggedIn) return "Log in to place orders.";

            // Decimal rounding here goes to even at a midpoint; 123.45 on BSE cash becomes
            // 1234500.
            var price = (long)Math.Round(priceNumericUpDown.Value * OrderPriceScale(contract.Exchange));
            var disclosedQty = (uint)disclosedQtyNumericUpDown.Value;
            // Interlocked.Increment gives each order a distinct id from the shared counter even if
            // other threads increment it too; the value after the increment is used.
            var uniqueClientId = Interlocked.Increment(ref BackendConnection.UserOrderId);
            // Index 1 sends an after-market order and 2 a pre-open order; any other index, none
            // selected included, sends a normal order.
            switch (orderTypeComboBox.SelectedIndex)
            {
                case 1:
                    _cygvBackendConnection.PlaceAmoOrder((uint)contract.Exchange, _cygvBackendConnection.ExgUserId, 'l', uniqueClientId, contract.UniqueSymbolPerExchange, (uint)contract.Token, cyfvSide, quantity, disclosedQty, price);
                    break;
                case 2:
                    _cygvBackendConnection.PlacePreopenOrder((uint)contract.Exchange, _cygvBackendConnection.ExgUserId, 'l', uniqueClientId, contract.UniqueSymbolPerExchange, (uint)contract.Token, cyfvSide, quantity, disclosedQty, price);
                    break;
                default:
                    _cygvBackendConnection.PlaceNormalOrder((uint)contract.Exchange, _cygvBackendConnection.ExgUserId, 'l', uniqueClientId, contract.UniqueSymbolPerExchange, (uint)contract.Token, cyfvSide, quantity, disclosedQty, price);
                    break;
            }
            return null;
        }

        /// <summary>
        /// The scale of order prices on the backend link, as BackendConnection reads them back in
        /// order notifications: BSE cash and NSE currency in 1/10000, MCX F&amp;O in 1/100000, the
        /// rest in paise. The order book reads them back with it.
        /// </summary>
        internal static int OrderPriceScale(EXCHANGE cyfvExchange)
        {
            // 2500.05 on NSE currency goes out as 25000500, and on MCX F&O as 250005000.
            if (cyfvExchange == EXCHANGE.BSECASH || cyfvExchange == EXCHANGE.NSECUR) return 10000;
            return cyfvExchange == EXCHANGE.MCXFO ? 100000 : 100;
        }

        /// <summary>
        /// The column names are the cell keys used by AddContract and UpdateRow; only the LTP
        /// column uses the colour cell. The grid is added before the two panels so it fills only
        /// the space they leave, since docking lays out the last-added controls first.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            marketWatchDataGridView = new DataGridView { Name = "marketWatchDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, RowHeadersVisible = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            var columns = new[]
            {
                new[] { "exchange_MWDGV", "Exchange" }, new[] { "symbol_MWDGV", "Symbol" }, new[] { "token_MWDGV", "Token" },
                new[] { "bidQty_MWDGV", "Bid Qty" }, new[] { "bidPrice_MWDGV", "Bid" }, new[] { "askPrice_MWDGV", "Ask" }, new[] { "askQty_MWDGV", "Ask Qty" },
                new[] { "totalBidQty_MWDGV", "Total Bid Qty" }, new[] { "totalAskQty_MWDGV", "Total Ask Qty" },
                new[] { "ltp_MWDGV", "LTP" }, new[] { "ltq_MWDGV", "LTQ" }, new[] { "volume_MWDGV", "Volume" },
                new[] { "open_MWDGV", "Open" }, new[] { "high_MWDGV", "High" }, new[] { "low_MWDGV", "Low" }, new[] { "close_MWDGV", "Close" },
                new[] { "change_MWDGV", "Change" }, new[] { "changePercent_MWDGV", "% Change" }, new[] { "oi_MWDGV", "OI" },
                new[] { "iv_MWDGV", "IV" }, new[] { "delta_MWDGV", "Delta" }, new[] { "gamma_MWDGV", "Gamma" }, new[] { "vega_MWDGV", "Vega" },
                new[] { "theta_MWDGV", "Theta" }, new[] { "rho_MWDGV", "Rho" }
            };
            foreach (var column in columns)
            {
                var gridColumn = column[0] == "ltp_MWDGV"
                    ? new DataGridViewColumn(new DataGridViewTextBoxColorCell())
                    : new DataGridViewTextBoxColumn();
                gridColumn.Name = column[0];
                gridColumn.HeaderText = column[1];
                gridColumn.Width = column[0] == "symbol_MWDGV" ? 150 : 70;
                gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                marketWatchDataGridView.Columns.Add(gridColumn);
            }
            marketWatchDataGridView.SelectionChanged += marketWatchDataGridView_SelectionChanged;

            var topPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            contractSearch = new ContractSearch();
            addButton = new Button { Text = "Add" };
            addButton.Click += addButton_Click;
            searchExchangeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Size = new Size(90, 21) };
            searchTextBox = new TextBox { Size = new Size(200, 21) };
            searchTextBox.TextChanged += searchTextBox_TextChanged;
            searchTextBox.KeyDown += searchTextBox_KeyDown;
            topPanel.Controls.AddRange(new Control[] { contractSearch, addButton, NewLabel("Search"), searchExchangeComboBox, searchTextBox });
            topPanel.SetFlowBreak(addButton, true);

            var orderPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            orderTypeComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Size = new Size(100, 21) };
            orderTypeComboBox.Items.AddRange(new object[] { "Normal", "After market", "Pre-open" });
            priceNumericUpDown = new NumericUpDown { Size = new Size(100, 21), Maximum = 100000000, DecimalPlaces = 2 };
            quantityNumericUpDown = new NumericUpDown { Size = new Size(80, 21), Maximum = 100000000 };
            disclosedQtyNumericUpDown = new NumericUpDown { Size = new Size(80, 21), Maximum = 100000000 };
            buyButton = new Button { Text = "Buy", BackColor = Color.RoyalBlue, ForeColor = Color.White };
            buyButton.Click += buyButton_Click;
            sellButton = new Button { Text = "Sell", BackColor = Color.Firebrick, ForeColor = Color.White };
            sellButton.Click += sellButton_Click;
            orderPanel.Controls.AddRange(new Control[] { orderTypeComboBox, NewLabel("Price"), priceNumericUpDown, NewLabel("Qty"), quantityNumericUpDown, NewLabel("Disc. qty"), disclosedQtyNumericUpDown, buyButton, sellButton });

            Controls.Add(marketWatchDataGridView);
            Controls.Add(topPanel);
            Controls.Add(orderPanel);
            Name = "MarketWatch";
            ResumeLayout(false);
        }

        /// <summary>
        /// The top margin of 7 lowers each label beside the inputs in the flow panels.
        /// </summary>
        private static Label NewLabel(string cyfvText)
        {
            return new Label { Text = cyfvText, AutoSize = true, Margin = new Padding(6, 7, 0, 0) };
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
