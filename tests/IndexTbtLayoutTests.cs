/*
 * Drives the Index Watch, index window, Tbt and docking screens the way the running program would,
 * and checks what each one shows. Index records are pushed through a BroadcastReceiver that is
 * built here and put into Main's private field, and they are raised from a worker thread. Tbt
 * tests start a backend process, log in, place orders and ask for a snapshot. The layout test
 * closes one Main and checks that a second Main restores the same tabs. Reflection reaches private
 * singletons and fields, and WaitFor polls for grid changes that the screens make asynchronously.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using CortexUtility;
using DataReceiver;
using Nevron.UI.WinForm.Docking;
using quarovel;
using quarovel.Forms;
using quarovel.UserControls;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Mono's WinForms (fonts, file dialogs) breaks when windows are built on several threads at
    /// once, so these screens are built while no other test runs.
    /// </summary>
    [CollectionDefinition("screens alone", DisableParallelization = true)]
    public class ScreensAlone
    {
    }

    /// <summary>
    /// Index Watch and the index window on the feed's index values, the Tbt snapshot against the
    /// backend stand-in, and the docked tabs saved on close and restored at the next start.
    /// </summary>
    [Collection("screens alone")]
    public class IndexTbtLayoutTests
    {
        static void ResetInstance(System.Type screen)
        {
            // Clears the screen's static _instance so that the next screen is built for this
            // test's Main rather than taken from an earlier one. If the field is not found,
            // GetField returns null and SetValue throws.
            screen.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        static void SetField(object target, string field, object value)
        {
            // GetField with Instance|NonPublic only finds private fields declared on the runtime
            // type itself, so a private field of a base class is not found and this throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static BroadcastReceiver Receiver(Main main)
        {
            // Uses Main's own contract tables and empty price, spread and OHLC maps. The remaining
            // arguments are passed as they stand.
            var receiver = new BroadcastReceiver(main.GeneralContracts, main.SpreadContracts, new Dictionary<int, StBcastData>(), new Dictionary<long, StBcastSpread>(), new Dictionary<int, StOhlc>(), 3, new RuntimeVariables[3], null, false);
            // Main's screens subscribe to whatever sits in _broadcastReceiver when they open, so
            // this has to happen before any menu click or GetInstance call.
            SetField(main, "_broadcastReceiver", receiver);
            return receiver;
        }

        /// <summary>An index record as MulticastReceiver raises it, on a thread of its own.</summary>
        static void RaiseIndex(BroadcastReceiver receiver, string name, int value, int close)
        {
            // Prices are hundredths with divisor 100. For value 2610000 and close 2600000, the
            // high is 2620000, the low is 2590000, and the percentage is 10000*10000/2600000 = 38
            // by integer division, which the grid shows as 0.38.
            var index = new StBcastIndex { CyIndexName = name, CyIndexValue = value, CyHighIndexValue = value + 10000, CyLowIndexValue = close - 10000, CyOpeningIndex = close, CyClosingIndex = close,
                                           CyPercentageChange = (value - close) * 10000 / close, CyNetChangeIndicator = value >= close ? '+' : '-', CyIndexDivisor = 100 };
            // The Wait only ensures that the handler has returned. The grid change it posts to the
            // UI thread can still be pending, which is why the callers poll with WaitFor.
            Task.Run(() => TestHost.Call(receiver, "OnIndexUpdate", index)).Wait();
        }

        static object[] Row(DataGridView grid, int row)
        {
            // Cell values in column order, so the expected arrays follow the grid's column layout.
            return grid.Rows[row].Cells.Cast<DataGridViewCell>().Select(c => c.Value).ToArray();
        }

        [Fact]
        public void IndexValueFromTheFeedFillsOneIndexWatchRowPerIndex()
        {
            ResetInstance(typeof (IndexWatch));
            var main = TestHost.NewMain();
            var receiver = Receiver(main);
            TestHost.Call(main, "indexToolStripMenuItem_Click", null, null);
            var watch = TestHost.Field<IndexWatch>(main, "_indexWatch");
            // Reading Handle creates the window handle. Without it, the handler on the worker
            // thread would have nothing to marshal the grid update onto.
            Assert.NotEqual(System.IntPtr.Zero, watch.Handle);
            var grid = TestHost.Field<DataGridView>(watch, "indexWatchDataGridView");

            RaiseIndex(receiver, "Nifty 50", 2610000, 2600000);
            Assert.True(TestHost.WaitFor(() => grid.Rows.Count == 1));
            // Every figure is the raw value divided by 100: 2610000 becomes 26100.00, and the net
            // change 10000 becomes 100.00.
            Assert.Equal(new object[] {"Nifty 50", "26100.00", "26200.00", "25900.00", "26000.00", "26000.00", "100.00", "0.38"}, Row(grid, 0));
            // The net change indicator '+' (value at or above close) colours the row blue.
            Assert.Equal(Color.Blue, grid.Rows[0].DefaultCellStyle.ForeColor);

            // The same index name updates the existing row in place and adds no second row. A
            // value below close gives indicator '-' and change -10000, shown as -100.00 in red.
            RaiseIndex(receiver, "Nifty 50", 2590000, 2600000);
            Assert.True(TestHost.WaitFor(() => (string)grid.Rows[0].Cells["Value"].Value == "25900.00"));
            Assert.Equal(1, grid.Rows.Count);
            Assert.Equal("-100.00", grid.Rows[0].Cells["Change"].Value);
            Assert.Equal(Color.Red, grid.Rows[0].DefaultCellStyle.ForeColor);
        }

        [Fact]
        public void IndexWindowShowsOnlyTheIndicesPickedInSettings()
        {
            var main = TestHost.NewMain();
            var receiver = Receiver(main);
            // SelectIndexList is static and is shared by every test, so the finally block removes
            // the entry again.
            IndexSettings.SelectIndexList.Add("Nifty Bank");
            var window = frmIndexDisplay.GetInstance(main, receiver, main.GeneralContracts, null);
            try
            {
                var grid = TestHost.Field<DataGridView>(window, "indexDisplayDataGridView");
                Assert.NotEqual(System.IntPtr.Zero, window.Handle);
                RaiseIndex(receiver, "Nifty 50", 2610000, 2600000);
                RaiseIndex(receiver, "Nifty Bank", 5500000, 5520000);
                // Both records are raised, but only Nifty Bank is in the selection, so exactly one
                // row must appear.
                Assert.True(TestHost.WaitFor(() => grid.Rows.Count == 1));
                // 5500000/100 gives 55000.00. Only the name and value columns are compared.
                Assert.Equal(new object[] {"Nifty Bank", "55000.00"}, Row(grid, 0).Take(2));
            }
            finally
            {
                IndexSettings.SelectIndexList.Remove("Nifty Bank");
                window.Close();
                window.Dispose();
            }
        }

        /// <summary>A Tbt screen on a connection logged in to the backend stand-in as trader1.</summary>
        static Tbtscreen TbtScreen(Main main, int port, out BackendConnection connection)
        {
            ResetInstance(typeof (Tbtscreen));
            // Connects as trader1 with an empty NewPasswd, so the login changes no password.
            connection = new BackendConnection(main.GeneralContracts) {IpAddress = "127.0.0.1", Port = port, ExgUserId = "trader1", Passwd = "trade123", NewPasswd = ""};
            var loggedIn = false;
            connection.LoginSuccess += (c, u) => loggedIn = true;
            connection.Connect();
            connection.Login();
            // Screens are built only after LoginSuccess, so requests made from them go to a
            // logged-in session.
            Assert.True(TestHost.WaitFor(() => loggedIn));
            var screen = Tbtscreen.GetInstance(main, connection);
            Assert.NotEqual(System.IntPtr.Zero, screen.Handle);
            return screen;
        }

        [Fact]
        public void SnapshotShowsTheDepthOfTheBackendsOpenOrdersBestFirst()
        {
            int port;
            var backend = TestHost.StartBackend(out port);
            try
            {
                var main = TestHost.NewMain();
                BackendConnection connection;
                var screen = TbtScreen(main, port, out connection);
                var confirmed = 0;
                connection.PendingOrder += (c, o) => confirmed++;
                // Token 35001 in NSEFO gets three buys (65 at 2611000, 130 at 2612000, 65 at
                // 2612000) and one sell (65 at 2613000).
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 1, "NIFTY", 35001, 'b', 65, 0, 2611000);
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 2, "NIFTY", 35001, 'b', 130, 0, 2612000);
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 3, "NIFTY", 35001, 'b', 65, 0, 2612000);
                connection.PlaceNormalOrder((uint)EXCHANGE.NSEFO, "trader1", 'l', 4, "NIFTY", 35001, 's', 65, 0, 2613000);
                // PendingOrder counts the backend's confirmations. Waiting for all four makes sure
                // the snapshot sees every order.
                Assert.True(TestHost.WaitFor(() => confirmed == 4));

                TestHost.Field<ContractSearch>(screen, "tbtContractSearch").Contract = main.GeneralContracts[EXCHANGE.NSEFO][35001];
                // RequestSnapshot returns null once the request is sent, and a message string when
                // it refuses.
                Assert.Null(TestHost.Call(screen, "RequestSnapshot"));

                var grid = TestHost.Field<DataGridView>(screen, "tbtDataGridView");
                Assert.True(TestHost.WaitFor(() => grid.Rows.Count == 2));
                // The two buys at 2612000 are summed into 195 at 26120.00 on the best row, beside
                // the one sell of 65 at 26130.00. Columns run buy quantity, buy price, sell price,
                // sell quantity.
                Assert.Equal(new object[] {195, "26120.00", "26130.00", 65}, Row(grid, 0));
                // The lower bid, 65 at 26110.00, comes second. No sell is left for that row, so
                // its sell cells stay null.
                Assert.Equal(new object[] {65, "26110.00", null, null}, Row(grid, 1));
            }
            finally
            {
                // The backend process is killed even when an assertion fails, so it never outlives
                // the test.
                backend.Kill();
            }
        }

        [Fact]
        public void SnapshotIsRefusedWithoutAContractAndReportsAContractWithoutOrders()
        {
            int port;
            var backend = TestHost.StartBackend(out port);
            try
            {
                var main = TestHost.NewMain();
                BackendConnection connection;
                var screen = TbtScreen(main, port, out connection);
                var message = TestHost.Field<Label>(screen, "messageLabel");

                // With no contract picked, the refusal is returned at once and nothing is sent.
                Assert.Equal("Select a contract first.", TestHost.Call(screen, "RequestSnapshot"));

                TestHost.Field<ContractSearch>(screen, "tbtContractSearch").Contract = main.GeneralContracts[EXCHANGE.NSEFO][35002];
                Assert.Null(TestHost.Call(screen, "RequestSnapshot"));
                // Token 35002 has no orders at the backend. The reply arrives asynchronously as
                // label text, and no rows are added.
                Assert.True(TestHost.WaitFor(() => message.Text == "Instrument Not Handled at Backend."));
                Assert.Equal(0, TestHost.Field<DataGridView>(screen, "tbtDataGridView").Rows.Count);
            }
            finally
            {
                backend.Kill();
            }
        }

        [Fact]
        public void TabsOpenAtCloseComeBackWithTheirScreensAtTheNextStart()
        {
            ResetInstance(typeof (IndexWatch));
            ResetInstance(typeof (Tbtscreen));
            var first = TestHost.NewMain();
            Receiver(first);
            // The Tbt menu item needs a connection on Main. An unconnected one is enough to open
            // the screen.
            SetField(first, "_cgvBackendConnection", new BackendConnection(first.GeneralContracts));
            TestHost.Call(first, "indexToolStripMenuItem_Click", null, null);
            TestHost.Call(first, "tbtSnapshotMenuItem_Click", null, null);
            TestHost.Call(first, "sessionLogsToolStripMenuItem_Click", null, null);
            // Disposing the first Main is what writes the Layout file that the second Main reads.
            // The finally block deletes that file so later starts begin without it.
            first.Dispose();
            try
            {
                // The singletons still point at screens of the disposed Main and must be cleared
                // before the restore.
                ResetInstance(typeof (IndexWatch));
                ResetInstance(typeof (Tbtscreen));
                var next = TestHost.NewMain();
                Receiver(next);
                SetField(next, "_cgvBackendConnection", new BackendConnection(next.GeneralContracts));
                next.PerformLoadAndUpdateLayout();

                var documents = TestHost.Field<NDocumentManager>(next, "m_DocMan").Documents;
                // Tabs come back in the order they were opened, with their titles.
                Assert.Equal(new[] {"Index Watch", "Tbt Screen", "Session Logs"}, documents.Select(d => d.Text));
                // Each restored tab holds the very screen instance that Main keeps in its field,
                // not a separate copy.
                Assert.Same(TestHost.Field<IndexWatch>(next, "_indexWatch"), documents[0].Client);
                Assert.Same(TestHost.Field<Tbtscreen>(next, "_tbtScreen"), documents[1].Client);
                Assert.Same(LogsDisplay.GetInstance(), documents[2].Client);
            }
            finally
            {
                File.Delete("Layout");
            }
        }
    }
}
