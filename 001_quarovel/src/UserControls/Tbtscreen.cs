/*
 * Shows a trade-by-trade snapshot of one contract: the Snapshot button asks the backend for the
 * contract picked in the ContractSearch. The backend's TbtUpdate event then fills a last-trade
 * line and a bid/ask depth grid, while a TbtUpdateNotFound message clears them and shows the
 * backend's text. One instance is shared through GetInstance and survives its tab being closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CortexUtility;
using quarovel.Forms;

namespace quarovel.UserControls
{
    public class Tbtscreen : UserControl
    {
        private static Tbtscreen _instance;
        private readonly Main _cygvParent;
        private readonly BackendConnection _cygvBackendConnection;
        private DataGridView tbtDataGridView;
        private ContractSearch tbtContractSearch;
        private Button snapshotButton;
        private Label lastTradeLabel;
        private Label messageLabel;

        private Tbtscreen(Main cyfvParent, BackendConnection cyfvBackendConnection)
        {
            _cygvParent = cyfvParent;
            _cygvBackendConnection = cyfvBackendConnection;
            InitializeComponent();
            // Must follow InitializeComponent, which creates the picker.
            tbtContractSearch.Init(_cygvParent);
            // Since Dispose only hides the control, these handlers keep receiving updates while
            // its tab is closed.
            _cygvBackendConnection.TbtUpdate += _cygvBackendConnection_TbtUpdate;
            _cygvBackendConnection.MsgUpdate += _cygvBackendConnection_MsgUpdate;
        }

        /// <summary>
        /// Only the first call's arguments are used; later calls return the same instance.
        /// </summary>
        public static Tbtscreen GetInstance(Main cyfvParent, BackendConnection cyfvBackendConnection)
        {
            return _instance ?? (_instance = new Tbtscreen(cyfvParent, cyfvBackendConnection));
        }

        /// <summary>
        /// Asks the backend for the snapshot of the picked contract; returns the refusal text when
        /// no contract is picked, null once the request is sent.
        /// </summary>
        private string RequestSnapshot()
        {
            StContract clvContract = tbtContractSearch.Contract;
            // EXCHANGE.None means no contract is picked, so nothing is sent.
            if (clvContract.Exchange == EXCHANGE.None) return "Select a contract first.";
            messageLabel.Text = "";
            _cygvBackendConnection.TtbRefreshRequest(new TbtNotifyRequest { _exchange = (int)clvContract.Exchange, _token1 = clvContract.Token });
            return null;
        }

        private void snapshotButton_Click(object sender, EventArgs e)
        {
            string refusal = RequestSnapshot();
            if (refusal != null) MessageBox.Show(refusal, Global.Appname);
        }

        private void _cygvBackendConnection_MsgUpdate(MessageCode cfvType, string cfvMessage)
        {
            if (cfvType != MessageCode.TbtUpdateNotFound) return;
            // The backend may raise this on another thread, so the call is re-posted to the UI
            // thread with the same arguments.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_MsgUpdate(cfvType, cfvMessage)));
            else
            {
                // The depth of an earlier snapshot is cleared so it is not taken for this contract's.
                tbtDataGridView.Rows.Clear();
                lastTradeLabel.Text = "";
                messageLabel.Text = cfvMessage;
            }
        }

        /// <summary>
        /// Shows the snapshot: prices are scaled integers, divided by the contract's divisor; bids
        /// and asks come best first, one level a row.
        /// </summary>
        private void _cygvBackendConnection_TbtUpdate(MessageCode cfvType, TbtSnapquote snapquote)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => _cygvBackendConnection_TbtUpdate(cfvType, snapquote)));
            else
            {
                // The contract comes from the snapshot's own exchange and token, not from the
                // picker, so the scale matches the quote even if the pick has changed since the
                // request.
                StContract clvContract = _cygvParent.GeneralContracts[(EXCHANGE)snapquote._exchange][snapquote._token1];
                // For example, 123450 with a Divisor of 100 gives 1234.5 before CurDivisorFormat
                // is applied.
                Func<int, string> price = p => ((double)p / clvContract.Divisor).ToString(clvContract.CurDivisorFormat);
                messageLabel.Text = clvContract.UniqueSymbolPerExchange;
                lastTradeLabel.Text = "LTP: " + price(snapquote._lastTradePrice) + "   LTQ: " + snapquote._lastTradeQuantity + "   Total Qty: " + snapquote._totalTradeQuantity;
                tbtDataGridView.Rows.Clear();
                // Rows are capped at the bid array's length: a depth of 10 with 5-entry arrays
                // gives 5 rows.
                for (int i = 0; i < Math.Min(snapquote._depth, snapquote._bestBidPrice.Length); i++)
                {
                    int row = tbtDataGridView.Rows.Add();
                    // A level with zero quantity leaves its side of the row blank, while the other
                    // side still shows.
                    if (snapquote._bestBidQuantity[i] > 0)
                    {
                        tbtDataGridView.Rows[row].Cells["BidQty"].Value = snapquote._bestBidQuantity[i];
                        tbtDataGridView.Rows[row].Cells["BidPrice"].Value = price(snapquote._bestBidPrice[i]);
                    }
                    if (snapquote._bestAskQuantity[i] > 0)
                    {
                        tbtDataGridView.Rows[row].Cells["AskPrice"].Value = price(snapquote._bestAskPrice[i]);
                        tbtDataGridView.Rows[row].Cells["AskQty"].Value = snapquote._bestAskQuantity[i];
                    }
                }
            }
        }

        /// <summary>
        /// Column names are the keys TbtUpdate writes cells by. The flow break puts the two labels
        /// on a second line. The grid is added first, so it sits at the front of the z-order, is
        /// docked last and fills what the top panel leaves.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            tbtContractSearch = new ContractSearch { Name = "tbtContractSearch" };
            snapshotButton = new Button { Name = "snapshotButton", Text = "Snapshot", Size = new Size(80, 23) };
            snapshotButton.Click += snapshotButton_Click;
            lastTradeLabel = new Label { Name = "lastTradeLabel", AutoSize = true };
            messageLabel = new Label { Name = "messageLabel", AutoSize = true };
            // The contract picker scales with the font, so the controls flow after it.
            var topPanel = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 55 };
            topPanel.Controls.AddRange(new Control[] { tbtContractSearch, snapshotButton, lastTradeLabel, messageLabel });
            topPanel.SetFlowBreak(snapshotButton, true);
            tbtDataGridView = new DataGridView { Name = "tbtDataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            tbtDataGridView.Columns.Add("BidQty", "Bid Qty");
            tbtDataGridView.Columns.Add("BidPrice", "Bid Price");
            tbtDataGridView.Columns.Add("AskPrice", "Ask Price");
            tbtDataGridView.Columns.Add("AskQty", "Ask Qty");
            Controls.Add(tbtDataGridView);
            Controls.Add(topPanel);
            Name = "Tbtscreen";
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Closing the tab only hides the control, so GetInstance can show it again.
            Hide();
        }
    }
}
