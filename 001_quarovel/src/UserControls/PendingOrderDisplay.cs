/*
 * Shows the backend's order notifications in two grids, one for open orders and one for finished
 * ones, with a single row per reference id that moves between the grids as the status changes. One
 * shared instance is built by GetInstance. Its Load handler loads the column layouts, subscribes
 * to the connection and asks for the pending orders. Clicking a row in either grid selects that
 * order and copies its price and quantity into the header boxes. The Modify and Cancel buttons
 * then send the selected order back through the same connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class PendingOrderDisplay : UserControl
    {
        /// <summary>
        /// Holds the single shared control that GetInstance hands out.
        /// </summary>
        private static PendingOrderDisplay _instance;
        private readonly Main _cygvParent;
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvContracts;
        private readonly BackendConnection _cygvBackendConnection;
        // The latest notification and the grid row of each order, by reference id.
        private readonly Dictionary<long, StOrderResponse> _cygvOrders = new Dictionary<long, StOrderResponse>();
        private readonly Dictionary<long, DataGridViewRow> _cygvOrderRows = new Dictionary<long, DataGridViewRow>();
        /// <summary>
        /// Reference id of the row clicked last. It stays at its default of 0 until a click, and
        /// SelectedOpenOrder looks it up in _cygvOrders before any use.
        /// </summary>
        private long _cygvSelectedRefId;
        private DataGridView pendingOrdersDatagridview;
        private DataGridView completeOrdersDatagridview;
        private Panel headerPanel;
        private TextBox priceTextBox;
        private TextBox quantityTextBox;
        private Button modifyButton;
        private Button cancelButton;

        /// <summary>
        /// The logicsets and logger arguments are accepted but not kept.
        /// </summary>
        private PendingOrderDisplay(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger)
        {
            _cygvParent = cyfvParent;
            _cygvContracts = cyfvContracts;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
        }

        public static PendingOrderDisplay GetInstance(Main cyfvParent, Dictionary<EXCHANGE, Dictionary<int, StContract>> cyfvContracts, BackendConnection cyfvBackendConnection, Dictionary<long, CydsStrategyLogicset> cyfvLogicsets, Logger cyfvLogger)
        {
            // Only the first call constructs the control; the arguments of every later call are
            // ignored.
            return _instance ?? (_instance = new PendingOrderDisplay(cyfvParent, cyfvContracts, cyfvBackendConnection, cyfvLogicsets, cyfvLogger));
        }

        private void PendingOrderDisplay_Load(object sender, EventArgs e)
        {
            pendingOrdersDatagridview.LoadColumnLayout(_cygvParent.AppSettings);
            completeOrdersDatagridview.LoadColumnLayout(_cygvParent.AppSettings);

            // The handlers are attached before the download so that no answer is missed. The
            // pending orders are asked for at each login, and now if the user is logged in.
            _cygvBackendConnection.PendingOrder += _cygvBackendConnection_PendingOrder;
            // Each LoginSuccess starts another download. Rows are keyed by reference id, so an
            // order sent again updates its own row instead of adding a second one.
            _cygvBackendConnection.LoginSuccess += (cfvType, cfvUser) => _cygvBackendConnection.DownloadPendingOrders();
            if (_cygvBackendConnection.ExgLoggedIn) _cygvBackendConnection.DownloadPendingOrders();
        }

        private void _cygvBackendConnection_PendingOrder(MessageCode cfvType, StOrderResponse cfvOrder)
        {
            // Notifications can arrive off the UI thread. BeginInvoke queues the same call on the
            // UI thread without blocking the sender.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_PendingOrder(cfvType, cfvOrder)));
            else
            {
                // An order is shown once, by its reference id, in the grid its status belongs to;
                // a finished order leaves the open grid.
                DataGridView cygrid = IsFinished(cfvOrder) ? completeOrdersDatagridview : pendingOrdersDatagridview;
                DataGridViewRow cyrow;
                // When the status changes the target grid, for example from open to
                // CompletelyFilled, the old row is removed and a new one is made in the other
                // grid.
                if (_cygvOrderRows.TryGetValue(cfvOrder._RefId, out cyrow) && cyrow.DataGridView != cygrid)
                {
                    cyrow.DataGridView.Rows.Remove(cyrow);
                    cyrow = null;
                }
                if (cyrow == null)
                {
                    cyrow = cygrid.Rows[cygrid.Rows.Add()];
                    _cygvOrderRows[cfvOrder._RefId] = cyrow;
                }
                // The stored response is what the click handler and both buttons read later.
                _cygvOrders[cfvOrder._RefId] = cfvOrder;

                // _OrderTime counts seconds from 1970-01-01. ToLocalTime treats that unspecified
                // time as UTC, so 3600 becomes 01:00 UTC shown in local time.
                DateTime cytime = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(cfvOrder._OrderTime).ToLocalTime();
                cyrow.Cells["refId"].Value = cfvOrder._RefId;
                cyrow.Cells["exchangeOrderId"].Value = cfvOrder._ExchangeId;
                cyrow.Cells["exchange"].Value = ((EXCHANGE)cfvOrder._Exchange).ToString();
                cyrow.Cells["symbol"].Value = Symbol(cfvOrder);
                cyrow.Cells["side"].Value = cfvOrder._OrderType.ToString().ToUpper();
                // The order price is a scaled integer. With a scale of 100, the value 12345 shows
                // as "123.45", and the format keeps two to five decimals.
                cyrow.Cells["price"].Value = ((double)cfvOrder._OrderPrice / MarketWatch.OrderPriceScale((EXCHANGE)cfvOrder._Exchange)).ToString("0.00###");
                cyrow.Cells["orderQty"].Value = cfvOrder._OrderQty;
                cyrow.Cells["tradedQty"].Value = cfvOrder._TTQ;
                cyrow.Cells["remQty"].Value = cfvOrder._RemQty;
                cyrow.Cells["status"].Value = ((OrderStatus)cfvOrder._Status).ToString();
                cyrow.Cells["time"].Value = cytime.ToString("H:mm:ss");
            }
        }

        /// <summary>
        /// Only these three statuses count as finished; every other status keeps the order open and
        /// editable.
        /// </summary>
        private static bool IsFinished(StOrderResponse cfvOrder)
        {
            var cystatus = (OrderStatus)cfvOrder._Status;
            return cystatus == OrderStatus.CompletelyFilled || cystatus == OrderStatus.CancelConfirmed || cystatus == OrderStatus.OrderRejected;
        }

        private string Symbol(StOrderResponse cfvOrder)
        {
            // Contracts are keyed per exchange by a hash of exchange and token, the same key used
            // elsewhere for contract lookups.
            int cyhash = UtilityMain.ReturnHashcodeGivenExngToken(cfvOrder._Exchange, (int)cfvOrder._Token);
            if (_cygvContracts[(EXCHANGE)cfvOrder._Exchange].ContainsKey(cyhash))
                return _cygvContracts[(EXCHANGE)cfvOrder._Exchange][cyhash].UniqueSymbolPerExchange;
            // When the exchange's table has no contract for the hash, the raw token is shown
            // instead of a symbol.
            return cfvOrder._Token.ToString();
        }

        private void ordersDatagridview_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on a column header report RowIndex -1.
            if (e.RowIndex < 0) return;
            var cygrid = (DataGridView)sender;
            // Both grids share this handler and the same column names, so the reference id is read
            // the same way from either grid.
            _cygvSelectedRefId = Convert.ToInt64(cygrid.Rows[e.RowIndex].Cells["refId"].Value);
            StOrderResponse cyorder = _cygvOrders[_cygvSelectedRefId];
            // Decimal division keeps the price exact for editing. With a scale of 100, the value
            // 12345 becomes "123.45".
            priceTextBox.Text = ((decimal)cyorder._OrderPrice / MarketWatch.OrderPriceScale((EXCHANGE)cyorder._Exchange)).ToString();
            quantityTextBox.Text = cyorder._OrderQty.ToString();
        }

        /// <summary>
        /// The order clicked last, if it is still open; otherwise says why not and gives false.
        /// </summary>
        private bool SelectedOpenOrder(string cyfvAction, out StOrderResponse cyfvOrder)
        {
            // Covers both the case of no click yet and an id that is not stored.
            if (!_cygvOrders.TryGetValue(_cygvSelectedRefId, out cyfvOrder))
                MessageBox.Show("Select an order to " + cyfvAction + ".", Global.Appname);
            else if (IsFinished(cyfvOrder))
                MessageBox.Show("Order " + cyfvOrder._RefId + " is " + (OrderStatus)cyfvOrder._Status + "; there is nothing left to " + cyfvAction + ".", Global.Appname);
            else
                return true;
            return false;
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            StOrderResponse cyorder;
            uint cyqty;
            decimal cyprice;
            // The order is checked first, then the quantity, then the price, and only one message
            // is shown.
            if (!SelectedOpenOrder("modify", out cyorder)) return;
            // The edited price is scaled back by the same factor: 123.45 × 100 gives 12345. The
            // cast to long drops any digits beyond the scale, and the remaining fields are resent
            // from the stored order.
            if (!uint.TryParse(quantityTextBox.Text.Trim(), out cyqty) || cyqty == 0)
                MessageBox.Show("The quantity must be a whole number above 0.", Global.Appname);
            else if (!decimal.TryParse(priceTextBox.Text.Trim(), out cyprice))
                MessageBox.Show("The price must be a number.", Global.Appname);
            else
                _cygvBackendConnection.ModifyOrder((uint)cyorder._Exchange, cyorder._RefId, new string(cyorder._cyUserID).Trim('\0', ' '), cyorder._ExecutionType,
                    cyorder._UniqueClientId, Symbol(cyorder), cyorder._Token, cyqty, cyorder._DisclosedQty, (long)(cyprice * MarketWatch.OrderPriceScale((EXCHANGE)cyorder._Exchange)), cyorder._TTQ);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            StOrderResponse cyorder;
            // A cancel request sends only the order's identifying fields, with no price or
            // quantity.
            if (SelectedOpenOrder("cancel", out cyorder))
                _cygvBackendConnection.CancelOrder((uint)cyorder._Exchange, cyorder._RefId, new string(cyorder._cyUserID).Trim('\0', ' '), cyorder._ExecutionType,
                    cyorder._UniqueClientId, Symbol(cyorder), cyorder._Token);
        }

        /// <summary>
        /// Both grids get the same column names, because the notification handler and the click
        /// handler address cells by these names.
        /// </summary>
        private static void AddOrderColumns(DataGridView cyfvGrid)
        {
            cyfvGrid.Columns.Add("refId", "Order Id");
            cyfvGrid.Columns.Add("exchangeOrderId", "Exchange Order Id");
            cyfvGrid.Columns.Add("exchange", "Exchange");
            cyfvGrid.Columns.Add("symbol", "Symbol");
            cyfvGrid.Columns.Add("side", "Side");
            cyfvGrid.Columns.Add("price", "Price");
            cyfvGrid.Columns.Add("orderQty", "Quantity");
            cyfvGrid.Columns.Add("tradedQty", "Traded Qty");
            cyfvGrid.Columns.Add("remQty", "Remaining Qty");
            cyfvGrid.Columns.Add("status", "Status");
            cyfvGrid.Columns.Add("time", "Time");
        }

        /// <summary>
        /// Docked controls are laid out from the last one added. The header panel takes the top,
        /// the open-orders grid sits below it, and the finished grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            pendingOrdersDatagridview = new DataGridView { Name = "pendingOrdersDatagridview", Dock = DockStyle.Top, Height = 250, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            completeOrdersDatagridview = new DataGridView { Name = "completeOrdersDatagridview", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddOrderColumns(pendingOrdersDatagridview);
            AddOrderColumns(completeOrdersDatagridview);
            pendingOrdersDatagridview.CellClick += ordersDatagridview_CellClick;
            completeOrdersDatagridview.CellClick += ordersDatagridview_CellClick;

            headerPanel = new Panel { Name = "headerPanel", Dock = DockStyle.Top, Height = 36 };
            priceTextBox = new TextBox { Name = "priceTextBox", Location = new System.Drawing.Point(50, 7), Width = 90 };
            quantityTextBox = new TextBox { Name = "quantityTextBox", Location = new System.Drawing.Point(200, 7), Width = 80 };
            modifyButton = new Button { Name = "modifyButton", Text = "Modify", Location = new System.Drawing.Point(300, 5), Width = 80 };
            cancelButton = new Button { Name = "cancelButton", Text = "Cancel Order", Location = new System.Drawing.Point(390, 5), Width = 100 };
            modifyButton.Click += modifyButton_Click;
            cancelButton.Click += cancelButton_Click;
            headerPanel.Controls.Add(new Label { Text = "Price", Location = new System.Drawing.Point(8, 10), Width = 40 });
            headerPanel.Controls.Add(priceTextBox);
            headerPanel.Controls.Add(new Label { Text = "Qty", Location = new System.Drawing.Point(160, 10), Width = 40 });
            headerPanel.Controls.Add(quantityTextBox);
            headerPanel.Controls.Add(modifyButton);
            headerPanel.Controls.Add(cancelButton);

            Controls.Add(completeOrdersDatagridview);
            Controls.Add(pendingOrdersDatagridview);
            Controls.Add(headerPanel);
            Name = "PendingOrderDisplay";
            Load += PendingOrderDisplay_Load;
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again; the
            // column layout is kept for the next start.
            pendingOrdersDatagridview.SaveColumnLayout(_cygvParent.AppSettings);
            completeOrdersDatagridview.SaveColumnLayout(_cygvParent.AppSettings);
            Hide();
        }
    }
}
