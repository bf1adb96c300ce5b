/*
 * Runs the order book, trade book, order errors and download screens against a backend process,
 * through a Desk that assembles a logged-in Main for each test. Orders go out with
 * PlaceNormalOrder and fills are asked for by writing commands to the backend's standard input.
 * Results come back as connection events that Desk forwards to Main's private handlers. Screens
 * are opened through Main's menu handlers and hosted in a shown form. Checks poll, because updates
 * arrive off the test thread. Refusals are checked through the message boxes that TestHost.Boxes
 * captures and by counting MsgUpdate events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CortexUtility;
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    // Mono's WinForms is not safe with windows on several threads at once: these run alone.
    [CollectionDefinition("order book", DisableParallelization = true)]
    public class OrderBookCollection { }

    /// <summary>
    /// Order Book, Trade Book, Downloads and Order Errors against the backend stand-in.
    /// </summary>
    [Collection("order book")]
    public class OrderBookTests
    {
        /// <summary>
        /// A Main joined to a logged-in BackendConnection as main_Load joins them, with the screens
        /// opened through its menu handlers and shown in a window of their own.
        /// </summary>
        sealed class Desk : IDisposable
        {
            /// <summary>
            /// The field initializer runs before the constructor body, so Main exists when Conn is
            /// built over its contract tables.
            /// </summary>
            public readonly Main Main = TestHost.NewMain();
            public readonly BackendConnection Conn;
            public readonly Process Backend;
            /// <summary>
            /// Screens are added to this form, which is shown so they are created and laid out as
            /// in the program.
            /// </summary>
            readonly Form _host = new Form();

            public Desk()
            {
                int port;
                // Starts the backend process first, so its port can be applied before Connect.
                Backend = TestHost.StartBackend(out port);
                Conn = new BackendConnection(Main.GeneralContracts);
                // Main's tables start empty, and the forwarded handlers add to them.
                Main.CygvLogicsets = new Dictionary<long, CydsStrategyLogicset>();
                Main.CygvInstrumentRecords = new Dictionary<EXCHANGE, Dictionary<int, CydsInstrumentRecord>>();
                Main.CygvTradeSets = new Dictionary<int, Dictionary<long, Dictionary<uint, CydsTrade>>>();
                Main.Trades = new Dictionary<long, Dictionary<uint, CydsTrade>>();
                Main.CygvOrderErrorSets = new Dictionary<long, Dictionary<long, StOrderResponse>>();
                // Sets Main's private connection field, so Main's own handlers, such as the
                // download menu, use this connection.
                typeof(Main).GetField("_cgvBackendConnection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Main, Conn);
                Conn.TradeUpdate += (c, t) => TestHost.Call(Main, "_cgvBackendConnection_TradeUpdate", c, t);
                Conn.OrderError += (c, o) => TestHost.Call(Main, "_cgvBackendConnection_OrderError", c, o);
                // Each of the three screens keeps a static _instance. Clearing them stops a screen
                // from an earlier test, bound to another Main, from being reused.
                foreach (var screen in new[] { typeof(PendingOrderDisplay), typeof(TradeDisplay), typeof(OrderErrorsDisplay) })
                    screen.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

                bool loggedIn = false;
                Conn.LoginSuccess += (c, u) => loggedIn = true;
                Conn.IpAddress = "127.0.0.1";
                Conn.Port = port;
                Conn.ExgUserId = "trader1";
                Conn.Passwd = "trade123";
                Conn.NewPasswd = "";
                Conn.Connect();
                Conn.Login();
                // The constructor returns only after login succeeds, so every test starts logged
                // in.
                Assert.True(TestHost.WaitFor(() => loggedIn));
            }

            public T Open<T>(string menuHandler, string field) where T : Control
            {
                // The menu handler creates the screen and stores it in the named private field of
                // Main.
                TestHost.Call(Main, menuHandler, null, EventArgs.Empty);
                var screen = TestHost.Field<T>(Main, field);
                _host.Controls.Add(screen);
                _host.Show();
                return screen;
            }

            public void Order(uint token, uint qty, long price, EXCHANGE exchange = EXCHANGE.NSEFO)
            {
                // Always sends a buy, with the token number as its symbol text. The price is in
                // hundredths, so 2512550 is 25125.50.
                Conn.PlaceNormalOrder((uint)exchange, "trader1", 'N', 1, token.ToString(), token, 'b', qty, 0, price);
            }

            public void Dispose()
            {
                // Dispose runs at the end of each using block, so the backend process is killed
                // whether or not the test's asserts passed.
                _host.Hide();
                Backend.Kill();
            }
        }

        static DataGridView Grid(Control screen, string name)
        {
            return TestHost.Field<DataGridView>(screen, name);
        }

        static DataGridViewRow Row(DataGridView grid, long refId)
        {
            // Matches on refId converted to long, so the cell may hold any numeric type. Returns
            // null if no row has that refId.
            return grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Convert.ToInt64(r.Cells["refId"].Value) == refId);
        }

        static string Cell(DataGridView grid, long refId, string column)
        {
            var row = Row(grid, refId);
            // Returns null when the row is absent, which lets waits check that an order has left a
            // grid.
            return row == null ? null : Convert.ToString(row.Cells[column].Value);
        }

        static void Select(PendingOrderDisplay screen, DataGridView grid, long refId)
        {
            // Simulates a click on the first cell of the order's row, which loads the order into
            // the edit boxes. The row must be present.
            TestHost.Call(screen, "ordersDatagridview_CellClick", grid, new DataGridViewCellEventArgs(0, Row(grid, refId).Index));
        }

        [Fact]
        public void AnOpenOrderIsDownloadedIntoTheOpenGridAndItsFillMovesItToTheFinishedOne()
        {
            using (var desk = new Desk())
            {
                bool confirmed = false;
                desk.Conn.PendingOrder += (c, o) => confirmed = true;
                // Places a buy of 130 at 25125.50 on token 35001.
                desk.Order(35001, 130, 2512550);
                Assert.True(TestHost.WaitFor(() => confirmed));
                // The screen is opened only after the confirmation, so the row has to come from a
                // download of open orders rather than from a live event.
                var screen = desk.Open<PendingOrderDisplay>("pendingOrdersToolStripMenuItem_Click", "_pendingOrderDisplay");
                var open = Grid(screen, "pendingOrdersDatagridview");
                var done = Grid(screen, "completeOrdersDatagridview");

                Assert.True(TestHost.WaitFor(() => Row(open, 1) != null));
                Assert.Equal(desk.Main.GeneralContracts[EXCHANGE.NSEFO][35001].UniqueSymbolPerExchange, Cell(open, 1, "symbol"));
                Assert.Equal("B", Cell(open, 1, "side"));
                Assert.Equal("25125.50", Cell(open, 1, "price"));
                Assert.Equal("OrderConfirmed", Cell(open, 1, "status"));

                // "fill 1 65" fills 65 of the 130, leaving 65 and keeping the order open.
                desk.Backend.StandardInput.WriteLine("fill 1 65");
                Assert.True(TestHost.WaitFor(() => Cell(open, 1, "status") == "PartiallyFilled"));
                Assert.Equal("65", Cell(open, 1, "remQty"));
                desk.Backend.StandardInput.WriteLine("fill 1");
                // "fill 1" without a quantity fills the rest. The order then moves from the open
                // grid to the finished one, with 130 traded.
                Assert.True(TestHost.WaitFor(() => Cell(done, 1, "status") == "CompletelyFilled"));
                Assert.Null(Row(open, 1));
                Assert.Equal("130", Cell(done, 1, "tradedQty"));
            }
        }

        [Fact]
        public void TheOrderBookAsksForThePendingOrdersAtLoginNotBefore()
        {
            using (var desk = new Desk())
            {
                bool confirmed = false, disconnected = false;
                var refused = new List<string>();
                desk.Conn.PendingOrder += (c, o) => confirmed = true;
                desk.Conn.MsgUpdate += (c, m) =>
                {
                    if (c == MessageCode.UserDisconnected) disconnected = true;
                    // LoginFailure messages are collected; none may appear while the screen opens
                    // logged out.
                    if (c == MessageCode.LoginFailure) lock (refused) refused.Add(m);
                };
                desk.Order(35001, 130, 2512550);
                Assert.True(TestHost.WaitFor(() => confirmed));
                desk.Conn.Logout();
                Assert.True(TestHost.WaitFor(() => disconnected));

                // As at a start that restores the tab before a login.
                var screen = desk.Open<PendingOrderDisplay>("pendingOrdersToolStripMenuItem_Click", "_pendingOrderDisplay");
                var open = Grid(screen, "pendingOrdersDatagridview");
                // Lets the screen process its queued messages, so anything it sends on opening has
                // gone out before the check.
                Application.DoEvents();
                lock (refused) Assert.Empty(refused);

                desk.Conn.Connect();
                desk.Conn.Login();
                // The order placed earlier appears only after this login, so the screen asks for
                // open orders once logged in.
                Assert.True(TestHost.WaitFor(() => Row(open, 1) != null));
                Assert.Equal("OrderConfirmed", Cell(open, 1, "status"));
            }
        }

        [Fact]
        public void ModifyAndCancelOfTheSelectedOrderReachTheStandInAndComeBack()
        {
            using (var desk = new Desk())
            {
                var screen = desk.Open<PendingOrderDisplay>("pendingOrdersToolStripMenuItem_Click", "_pendingOrderDisplay");
                var open = Grid(screen, "pendingOrdersDatagridview");
                var done = Grid(screen, "completeOrdersDatagridview");
                // Two open orders of one lot each, with refIds 1 and 2.
                desk.Order(35001, 65, 2500000);
                desk.Order(35002, 65, 2510000);
                Assert.True(TestHost.WaitFor(() => Row(open, 1) != null && Row(open, 2) != null));

                Select(screen, open, 1);
                Assert.Equal("65", TestHost.Field<TextBox>(screen, "quantityTextBox").Text);
                // Sets the new price 25010.25 and quantity 130, which the screen reads from the
                // text boxes when Modify is clicked.
                TestHost.Field<TextBox>(screen, "priceTextBox").Text = "25010.25";
                TestHost.Field<TextBox>(screen, "quantityTextBox").Text = "130";
                TestHost.Field<Button>(screen, "modifyButton").PerformClick();
                // The modified order stays in the open grid with its new price and quantity.
                Assert.True(TestHost.WaitFor(() => Cell(open, 1, "status") == "OrderModified"));
                Assert.Equal("25010.25", Cell(open, 1, "price"));
                Assert.Equal("130", Cell(open, 1, "orderQty"));

                Select(screen, open, 2);
                TestHost.Field<Button>(screen, "cancelButton").PerformClick();
                // Cancel moves order 2 from the open grid to the finished one.
                Assert.True(TestHost.WaitFor(() => Cell(done, 2, "status") == "CancelConfirmed"));
                Assert.Null(Row(open, 2));
            }
        }

        [Fact]
        public void ModifyIsRefusedForQuantityZeroAndModifyOrCancelForAFinishedOrder()
        {
            using (var desk = new Desk())
            {
                var screen = desk.Open<PendingOrderDisplay>("pendingOrdersToolStripMenuItem_Click", "_pendingOrderDisplay");
                var open = Grid(screen, "pendingOrdersDatagridview");
                var done = Grid(screen, "completeOrdersDatagridview");
                desk.Order(35001, 65, 2500000);
                desk.Order(35002, 65, 2510000);
                Assert.True(TestHost.WaitFor(() => Row(open, 1) != null && Row(open, 2) != null));
                desk.Backend.StandardInput.WriteLine("fill 1");
                Assert.True(TestHost.WaitFor(() => Row(done, 1) != null));
                var sent = new List<MessageCode>();
                // Subscribed only after setup, so only messages caused by the refused actions
                // below would be counted.
                desk.Conn.MsgUpdate += (c, m) => sent.Add(c);

                Select(screen, open, 2);
                TestHost.Field<TextBox>(screen, "quantityTextBox").Text = "0";
                // Boxes returns the text of the message boxes shown while the action runs.
                var zero = TestHost.Boxes(() => TestHost.Field<Button>(screen, "modifyButton").PerformClick());
                // The selection comes from the finished grid, so both buttons must refuse and name
                // the order's status.
                Select(screen, done, 1);
                var finished = TestHost.Boxes(() =>
                {
                    TestHost.Field<Button>(screen, "modifyButton").PerformClick();
                    TestHost.Field<Button>(screen, "cancelButton").PerformClick();
                });

                Assert.Equal(new[] { Global.Appname + ": The quantity must be a whole number above 0." }, zero);
                Assert.Equal(new[] { Global.Appname + ": Order 1 is CompletelyFilled; there is nothing left to modify.", Global.Appname + ": Order 1 is CompletelyFilled; there is nothing left to cancel." }, finished);
                // No message reached the connection, and order 2 keeps its status.
                Assert.Empty(sent);
                Assert.Equal("OrderConfirmed", Cell(open, 2, "status"));
            }
        }

        [Fact]
        public void ADownloadedTradeLandsInTheTradeBook()
        {
            using (var desk = new Desk())
            {
                bool confirmed = false;
                desk.Conn.PendingOrder += (c, o) => confirmed = true;
                // Places a cash buy of 10 at 2500.50.
                desk.Order(2885, 10, 250050, EXCHANGE.NSECASH);
                Assert.True(TestHost.WaitFor(() => confirmed));
                desk.Backend.StandardInput.WriteLine("fill 1");
                Assert.True(TestHost.WaitFor(() => desk.Main.Trades.Count == 1));
                var trade = desk.Main.Trades.Values.Single().Values.Single();
                // As after a restart: the program holds no trades until it downloads them.
                desk.Main.Trades.Clear();
                desk.Main.CygvTradeSets.Clear();
                var screen = desk.Open<TradeDisplay>("tradeInformationToolStripMenuItem_Click", "_tradeDisplay");
                var grid = Grid(screen, "tradeDisplayDataGridView");
                // The trade book starts empty because both trade tables were cleared.
                Assert.Equal(0, grid.RowCount);

                // The download menu opens a modal dialog. WhileModal runs the callback on it while
                // it is open, and closing the dialog lets the menu handler return.
                TestHost.WhileModal(() => TestHost.Call(desk.Main, "downldToolStripMenuItem_Click", null, EventArgs.Empty), dialog =>
                {
                    TestHost.Field<Button>(dialog, "tradeHistoryButton").PerformClick();
                    dialog.Close();
                });

                Assert.True(TestHost.WaitFor(() => grid.RowCount == 1));
                var row = grid.Rows[0];
                Assert.Equal(desk.Main.GeneralContracts[EXCHANGE.NSECASH][2885].UniqueSymbolPerExchange, row.Cells["symbol"].Value);
                Assert.Equal("B", row.Cells["side"].Value);
                Assert.Equal("2500.50", row.Cells["price"].Value);
                Assert.Equal(10u, row.Cells["quantity"].Value);
                // The exchange order id and trade id match the trade recorded before the clear.
                Assert.Equal(trade.CyExchangeId, row.Cells["exchangeOrderId"].Value);
                Assert.Equal(trade.CyTradeId, row.Cells["tradeId"].Value);
            }
        }

        [Fact]
        public void DownloadsRefuseARangeEndingBeforeItStarts()
        {
            var main = TestHost.NewMain();
            var conn = new BackendConnection(main.GeneralContracts);
            var sent = new List<MessageCode>();
            conn.MsgUpdate += (c, m) => sent.Add(c);
            // No backend is started here; the empty MsgUpdate list shows that no request was
            // attempted.
            using (var dialog = new Downloader(main, conn, null))
            {
                dialog.Show();
                // Sets the end one second before the start, which each of the three download
                // buttons must refuse.
                TestHost.Field<DateTimePicker>(dialog, "toDateTimePicker").Value = TestHost.Field<DateTimePicker>(dialog, "fromDateTimePicker").Value.AddSeconds(-1);
                var boxes = TestHost.Boxes(() =>
                {
                    TestHost.Field<Button>(dialog, "tradeHistoryButton").PerformClick();
                    TestHost.Field<Button>(dialog, "orderErrorsButton").PerformClick();
                    TestHost.Field<Button>(dialog, "badlaHistoryButton").PerformClick();
                });
                Assert.Equal(3, boxes.Count);
                Assert.All(boxes, b => Assert.Equal(Global.Appname + ": The end of the time range is before its start.", b));
                Assert.Empty(sent);
            }
        }

        [Fact]
        public void RejectedOrdersShowInOrderErrors()
        {
            using (var desk = new Desk())
            {
                var orders = new List<StOrderResponse>();
                desk.Conn.PendingOrder += (c, o) => orders.Add(o);
                desk.Order(35001, 65, 2500000);
                Assert.True(TestHost.WaitFor(() => orders.Count == 1));
                // Cancels the confirmed order; its reply is the second PendingOrder event.
                desk.Conn.CancelOrder((uint)EXCHANGE.NSEFO, 1, "trader1", 'N', 1, "", 35001);
                Assert.True(TestHost.WaitFor(() => orders.Count == 2));
                // A second cancel of the cancelled order is refused under its exchange order id;
                // an order of quantity 0 is refused without one.
                desk.Conn.CancelOrder((uint)EXCHANGE.NSEFO, 1, "trader1", 'N', 1, "", 35001);
                desk.Order(2885, 0, 250000, EXCHANGE.NSECASH);
                // The repeated cancel and the zero-quantity order give two entries in Main's order
                // error sets.
                Assert.True(TestHost.WaitFor(() => desk.Main.CygvOrderErrorSets.Count == 2));

                var screen = desk.Open<OrderErrorsDisplay>("orderErrorsToolStripMenuItem_Click", "_orderErrorsDisplay");
                var grid = Grid(screen, "orderErrorsDisplayDataGridView");
                Assert.True(TestHost.WaitFor(() => grid.RowCount == 2));
                var shown = grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["symbol_OEDDGV"].Value + "|" + r.Cells["orderStatus_OEDDGV"].Value).ToList();
                // The symbol column joins the underlying name with the contract's expiry.
                Assert.Contains("NIFTY " + desk.Main.GeneralContracts[EXCHANGE.NSEFO][35001].ExpiryDt + "|CancelRejected", shown);
                Assert.Contains("RELIANCE " + desk.Main.GeneralContracts[EXCHANGE.NSECASH][2885].ExpiryDt + "|OrderRejected", shown);

                // A third rejected order reaches the screen while it is open, adding a row without
                // reopening it.
                desk.Order(35002, 0, 2500000);
                Assert.True(TestHost.WaitFor(() => grid.RowCount == 3));
                Assert.Equal("OrderRejected", grid.Rows[0].Cells["orderStatus_OEDDGV"].Value);
            }
        }
    }
}
